#!/usr/bin/env bash
# Builds the TRANS2QUIK stand-in libraries into each directory given (default: the test output), one file per DLL name
# the QUIK slots load: TRANS2QUIK.DLL and TRANS2QUIK_N.DLL (older interface), TRANS2QUIK_N_64.DLL (N = 0..9).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dirs=("$@")
[ ${#dirs[@]} -gt 0 ] || dirs=("$here/../../tests/BackEnd.Tests/bin/Release")
command -v gcc >/dev/null 2>&1 || { export DEBIAN_FRONTEND=noninteractive; apt-get install -y -q gcc >/dev/null || { apt-get update -q >/dev/null && apt-get install -y -q gcc >/dev/null; }; }
tmp=$(mktemp -d)
gcc -shared -fPIC -O2 -Wall -o "$tmp/old.so" "$here/trans2quik.c" -DT2Q_OLD_API -lpthread
gcc -shared -fPIC -O2 -Wall -o "$tmp/new.so" "$here/trans2quik.c" -lpthread
for d in "${dirs[@]}"; do
  mkdir -p "$d"
  cp "$tmp/old.so" "$d/libTRANS2QUIK.DLL.so"
  for n in 0 1 2 3 4 5 6 7 8 9; do
    cp "$tmp/old.so" "$d/libTRANS2QUIK_$n.DLL.so"
    cp "$tmp/new.so" "$d/libTRANS2QUIK_${n}_64.DLL.so"
  done
done
rm -rf "$tmp"
