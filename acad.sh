#!/bin/bash
# Runs the AutoCAD stand-in (stubs/AutoCAD, acad.exe) with the named plug-ins and a script.
# Usage: ./acad.sh PLUGIN... [SCRIPT]    PLUGIN: AGE or MELROVAN; SCRIPT: a file, else standard input.
# Builds what is out of date, prepares run/ (see stubs/AutoCAD/prepare-run.sh), runs under xvfb-run when there is no DISPLAY.
set -e
root=$(cd "$(dirname "$0")" && pwd)
declare -A proj=([AGE]=AGE/AGE.csproj [MELROVAN]=MELROVAN/MELROVAN.csproj)
declare -A dll=([AGE]=AGE/bin/Debug/net48/AGE.dll [MELROVAN]=MELROVAN/bin/Debug/net48/MELROVAN.dll)
plugins=(); script=
for a in "$@"; do
    u=${a^^}
    if [ -n "${proj[$u]}" ]; then plugins+=("$u")
    elif [ -z "$script" ]; then script=$(cd "$(dirname "$a")" && pwd)/$(basename "$a")
    else echo "usage: $0 PLUGIN... [SCRIPT]   (PLUGIN: ${!proj[*]})" >&2; exit 2
    fi
done
[ ${#plugins[@]} -gt 0 ] || { echo "usage: $0 PLUGIN... [SCRIPT]   (PLUGIN: ${!proj[*]})" >&2; exit 2; }

# newer sources than the output means a build
stale() { local out=$1; shift; [ ! -f "$out" ] || [ -n "$(find "$@" -newer "$out" \( -name '*.cs' -o -name '*.CS' -o -name '*.csproj' -o -name '*.resx' \) -not -path '*/obj/*' -not -path '*/bin/*' 2>/dev/null | head -1)" ]; }
acad=$root/stubs/AutoCAD/bin/Debug/net48/acad.exe
if stale "$acad" "$root/stubs/AutoCAD"; then dotnet build "$root/stubs/AutoCAD/AutoCAD.csproj" -nologo -v q >&2; fi
args=()
for p in "${plugins[@]}"; do
    dirs=("$root/$(dirname "${proj[$p]}")" "$root/AGE" "$root/GarraTix" "$root/Teltano.Shapefile" "$root/Teltano.GeoAPI" "$root/Teltano" "$root/stubs")
    existing=(); for d in "${dirs[@]}"; do [ -d "$d" ] && existing+=("$d"); done
    if stale "$root/${dll[$p]}" "${existing[@]}"; then dotnet build "$root/${proj[$p]}" -nologo -v q >&2; fi
    args+=(--plugin "$root/${dll[$p]}")
done
[ -n "$script" ] && args+=("$script")

. "$root/stubs/AutoCAD/prepare-run.sh" "$root/run"
cd "$WINPATH_ROOT"
if [ -z "$DISPLAY" ]; then exec xvfb-run -a mono "$acad" "${args[@]}"; else exec mono "$acad" "${args[@]}"; fi
