#!/bin/bash
# Stands in for the Windows drives the plug-ins' fixed paths name: prepares the run folder (c:, C:, d: -> drive folders; c:\teltano -> teltano/ at the root).
# Usage: stubs/AutoCAD/prepare-run.sh [RUN_DIR]   (default: run/ at the root; git-ignored)
# Sourced (". prepare-run.sh"), it also exports what a Mono process needs to see those paths:
#   WINPATH_ROOT (the run folder), LD_PRELOAD (winpath.so, which maps c:\... paths case-insensitively; Mono 6 ignores
#   MONO_IOMAP), MONO_IOMAP=all and LC_ALL=C.UTF-8 (the invariant language, whose translations ship as
#   teltano/agrocad/interface/languages/.txt).
_here=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
_root=$(cd "$_here/../.." && pwd)
_run=${1:-$_root/run}
mkdir -p "$_run/drive_c" "$_run/drive_d"
_run=$(cd "$_run" && pwd)
ln -sfn "$_root/teltano" "$_run/drive_c/teltano"
for _d in c C; do ln -sfn drive_c "$_run/$_d:"; done
for _d in d D; do ln -sfn drive_d "$_run/$_d:"; done
if [ ! -f "$_run/winpath.so" ] || [ "$_here/winpath.c" -nt "$_run/winpath.so" ]; then
    gcc -shared -fPIC -O2 -o "$_run/winpath.so" "$_here/winpath.c" -ldl || { echo "prepare-run: gcc failed building winpath.so" >&2; return 1 2>/dev/null || exit 1; }
fi
export WINPATH_ROOT="$_run" LD_PRELOAD="$_run/winpath.so" MONO_IOMAP=all LC_ALL=C.UTF-8
unset _here _root _run _d
