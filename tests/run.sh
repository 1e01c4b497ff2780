#!/usr/bin/env bash
# Builds the program and runs it, as a caller does, against processes this script starts.
cd "$(dirname "$0")/.." || exit 1
tmp=$(mktemp -d)
dotnet build src -c Release -o "$tmp" -nologo -v q >/dev/null || exit 1
app="$tmp/ModuleAddrX86Delegate"
# Built with -no-pie, this executable maps below 2 GiB, so its base fits in 32 bits.
printf '#include <unistd.h>\nint main(void) { for (;;) pause(); }\n' > "$tmp/low.c"
gcc -no-pie -o "$tmp/low" "$tmp/low.c" || exit 1
"$tmp/low" & low=$!
trap 'kill $low; rm -rf "$tmp"' EXIT
until [ "$(readlink /proc/$low/exe)" = "$tmp/low" ]; do sleep 0.1; done
base=$((16#$(head -1 /proc/$low/maps | cut -d- -f1)))

pass=0 fail=0
check() { # expected output, expected exit code, then the program's arguments
    out=$("$app" "${@:3}"); rc=$?
    if [ "$out" = "$1" ] && [ $rc = "$2" ]; then pass=$((pass + 1))
    else fail=$((fail + 1)); echo "FAIL: ${*:3} -> '$out', exit $rc (expected '$1', exit $2)"; fi
}

# Main module, and a module named exactly like the executable: the same base; no such name: 0.
check "$base" 0 $low
check "$base" 0 $low low
check 0 0 $low no.such.module
# A module above 32 bits, no arguments, a pid that is not a number, a pid with no process: E.
check E 1 $low libc.so.6
check E 1
check E 1 abc
check E 1 999999999

echo "$pass passed, $fail failed"
[ $fail = 0 ]
