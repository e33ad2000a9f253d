#!/usr/bin/env bash
# Builds the DDEML stand-in (user32.dll's DDE functions) into each directory given (default: the test output) as libuser32.dll.so.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dirs=("$@")
[ ${#dirs[@]} -gt 0 ] || dirs=("$here/../../tests/BackEnd.Tests/bin/Release")
command -v gcc >/dev/null 2>&1 || { export DEBIAN_FRONTEND=noninteractive; apt-get install -y -q gcc >/dev/null || { apt-get update -q >/dev/null && apt-get install -y -q gcc >/dev/null; }; }
for d in "${dirs[@]}"; do
  mkdir -p "$d"
  gcc -shared -fPIC -O2 -Wall -o "$d/libuser32.dll.so" "$here/dde.c" -lpthread
done
