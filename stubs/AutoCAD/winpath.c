/* Stands in for Windows path handling under Mono (what MONO_IOMAP did before Mono 6): an LD_PRELOAD library mapping c:\... paths into the run folder. */
/*
 * A path holding a backslash or a drive ("c:") has its backslashes turned into slashes; everything up to and
 * including the drive becomes $WINPATH_ROOT/drive_<letter>; each part is then matched without regard to case.
 * Other paths pass unchanged.
 * Build: gcc -shared -fPIC -O2 -o winpath.so winpath.c -ldl
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/statfs.h>
#include <sys/statvfs.h>
#include <sys/time.h>
#include <sys/types.h>
#include <unistd.h>
#include <utime.h>

#define REAL(name) static __typeof__(name) *real_##name; if (!real_##name) real_##name = dlsym(RTLD_NEXT, #name)

static int real_exists(const char *p)
{
    static int (*ls)(const char *, struct stat *);
    struct stat st;
    if (!ls) ls = dlsym(RTLD_NEXT, "lstat");
    return ls(p, &st) == 0;
}

/* Appends one part to out (which ends with '/'), choosing the directory entry equal to it but for case. */
static void add_part(char *out, size_t cap, const char *part, size_t n)
{
    size_t len = strlen(out);
    if (len + n + 2 >= cap) return;
    memcpy(out + len, part, n); out[len + n] = 0;
    if (real_exists(out)) return;
    static DIR *(*od)(const char *);
    if (!od) od = dlsym(RTLD_NEXT, "opendir");
    char dir[PATH_MAX];
    memcpy(dir, out, len); dir[len] = 0;
    if (len > 1) dir[len - 1] = 0;
    DIR *d = od(len ? dir : ".");
    if (!d) return;
    struct dirent *e;
    while ((e = readdir(d)) != NULL)
        if (strlen(e->d_name) == n && strncasecmp(e->d_name, part, n) == 0) { memcpy(out + len, e->d_name, n); break; }
    closedir(d);
}

static const char *map(const char *in, char *buf)
{
    if (!in) return in;
    const char *root = getenv("WINPATH_ROOT");
    if (!root || !*root) return in;
    int slash = strchr(in, '\\') != NULL;
    /* find a drive part: "x:" at the start or right after a separator, followed by a separator or the end */
    const char *drive = NULL;
    for (const char *p = in; *p; p++)
        if ((p == in || p[-1] == '/' || p[-1] == '\\') && ((p[0] >= 'a' && p[0] <= 'z') || (p[0] >= 'A' && p[0] <= 'Z')) && p[1] == ':' && (p[2] == 0 || p[2] == '/' || p[2] == '\\'))
        { drive = p; break; }
    if (!slash && !drive) return in;
    char tmp[PATH_MAX];
    const char *rest = in;
    if (drive)
    {
        snprintf(buf, PATH_MAX, "%s/drive_%c/", root, (drive[0] | 0x20));
        rest = drive + 2;
    }
    else if (in[0] == '/' || in[0] == '\\') strcpy(buf, "/");
    else buf[0] = 0;
    size_t i = 0;
    for (; *rest && i < sizeof tmp - 1; rest++) tmp[i++] = *rest == '\\' ? '/' : *rest;
    tmp[i] = 0;
    char *s = tmp;
    while (*s)
    {
        while (*s == '/') s++;
        if (!*s) break;
        char *e = s; while (*e && *e != '/') e++;
        size_t n = (size_t)(e - s);
        if (!(n == 1 && s[0] == '.'))
        {
            if (drive) add_part(buf, PATH_MAX, s, n);
            else { size_t l = strlen(buf); if (l + n + 2 < PATH_MAX) { memcpy(buf + l, s, n); buf[l + n] = 0; } }
            if (*e) strcat(buf, "/");
        }
        s = e;
    }
    /* keep a trailing separator off, except for a bare root */
    size_t l = strlen(buf);
    if (l > 1 && buf[l - 1] == '/') buf[l - 1] = 0;
    return buf;
}

int open(const char *path, int flags, ...)
{
    REAL(open); char b[PATH_MAX]; mode_t m = 0;
    if (flags & (O_CREAT | O_TMPFILE)) { va_list a; va_start(a, flags); m = va_arg(a, int); va_end(a); }
    return real_open(map(path, b), flags, m);
}
int open64(const char *path, int flags, ...)
{
    REAL(open64); char b[PATH_MAX]; mode_t m = 0;
    if (flags & (O_CREAT | O_TMPFILE)) { va_list a; va_start(a, flags); m = va_arg(a, int); va_end(a); }
    return real_open64(map(path, b), flags, m);
}
int openat(int fd, const char *path, int flags, ...)
{
    REAL(openat); char b[PATH_MAX]; mode_t m = 0;
    if (flags & (O_CREAT | O_TMPFILE)) { va_list a; va_start(a, flags); m = va_arg(a, int); va_end(a); }
    return real_openat(fd, map(path, b), flags, m);
}
int creat(const char *path, mode_t m) { REAL(creat); char b[PATH_MAX]; return real_creat(map(path, b), m); }
FILE *fopen(const char *path, const char *mode) { REAL(fopen); char b[PATH_MAX]; return real_fopen(map(path, b), mode); }
FILE *fopen64(const char *path, const char *mode) { REAL(fopen64); char b[PATH_MAX]; return real_fopen64(map(path, b), mode); }
int stat(const char *path, struct stat *st) { REAL(stat); char b[PATH_MAX]; return real_stat(map(path, b), st); }
int lstat(const char *path, struct stat *st) { REAL(lstat); char b[PATH_MAX]; return real_lstat(map(path, b), st); }
int stat64(const char *path, struct stat64 *st) { REAL(stat64); char b[PATH_MAX]; return real_stat64(map(path, b), st); }
int lstat64(const char *path, struct stat64 *st) { REAL(lstat64); char b[PATH_MAX]; return real_lstat64(map(path, b), st); }
int fstatat(int fd, const char *path, struct stat *st, int fl) { REAL(fstatat); char b[PATH_MAX]; return real_fstatat(fd, map(path, b), st, fl); }
int access(const char *path, int m) { REAL(access); char b[PATH_MAX]; return real_access(map(path, b), m); }
int faccessat(int fd, const char *path, int m, int fl) { REAL(faccessat); char b[PATH_MAX]; return real_faccessat(fd, map(path, b), m, fl); }
DIR *opendir(const char *path) { REAL(opendir); char b[PATH_MAX]; return real_opendir(map(path, b)); }
int mkdir(const char *path, mode_t m) { REAL(mkdir); char b[PATH_MAX]; return real_mkdir(map(path, b), m); }
int rmdir(const char *path) { REAL(rmdir); char b[PATH_MAX]; return real_rmdir(map(path, b)); }
int unlink(const char *path) { REAL(unlink); char b[PATH_MAX]; return real_unlink(map(path, b)); }
int rename(const char *a, const char *z) { REAL(rename); char b[PATH_MAX], c[PATH_MAX]; return real_rename(map(a, b), map(z, c)); }
int link(const char *a, const char *z) { REAL(link); char b[PATH_MAX], c[PATH_MAX]; return real_link(map(a, b), map(z, c)); }
int symlink(const char *a, const char *z) { REAL(symlink); char c[PATH_MAX]; return real_symlink(a, map(z, c)); }
ssize_t readlink(const char *path, char *out, size_t n) { REAL(readlink); char b[PATH_MAX]; return real_readlink(map(path, b), out, n); }
char *realpath(const char *path, char *out) { REAL(realpath); char b[PATH_MAX]; return real_realpath(map(path, b), out); }
int chdir(const char *path) { REAL(chdir); char b[PATH_MAX]; return real_chdir(map(path, b)); }
int chmod(const char *path, mode_t m) { REAL(chmod); char b[PATH_MAX]; return real_chmod(map(path, b), m); }
int utime(const char *path, const struct utimbuf *t) { REAL(utime); char b[PATH_MAX]; return real_utime(map(path, b), t); }
int utimes(const char *path, const struct timeval t[2]) { REAL(utimes); char b[PATH_MAX]; return real_utimes(map(path, b), t); }
int truncate(const char *path, off_t n) { REAL(truncate); char b[PATH_MAX]; return real_truncate(map(path, b), n); }
int statfs(const char *path, struct statfs *s) { REAL(statfs); char b[PATH_MAX]; return real_statfs(map(path, b), s); }
int statvfs(const char *path, struct statvfs *s) { REAL(statvfs); char b[PATH_MAX]; return real_statvfs(map(path, b), s); }
