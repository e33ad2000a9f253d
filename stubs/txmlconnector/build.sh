#!/usr/bin/env bash
# Builds the Transaq Connector stand-in into each directory given (default: the test output), with its data file, one
# library per connector slot: txmlconnector64.dll (TXmlConnector) and txmlconnector64_N.dll (TXmlConnectorN, N = 2..10).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dirs=("$@")
[ ${#dirs[@]} -gt 0 ] || dirs=("$here/../../tests/BackEnd.Tests/bin/Release")
command -v gcc >/dev/null 2>&1 || { export DEBIAN_FRONTEND=noninteractive; apt-get install -y -q gcc >/dev/null || { apt-get update -q >/dev/null && apt-get install -y -q gcc >/dev/null; }; }
tmp=$(mktemp -d)
gcc -shared -fPIC -O2 -Wall -o "$tmp/lib.so" "$here/txmlconnector.c" -lpthread -ldl
for d in "${dirs[@]}"; do
  mkdir -p "$d"
  cp "$here/txmlconnector-data.txt" "$d/"
  cp "$tmp/lib.so" "$d/libtxmlconnector64.dll.so"
  for n in 2 3 4 5 6 7 8 9 10; do cp "$tmp/lib.so" "$d/libtxmlconnector64_$n.dll.so"; done
done
rm -rf "$tmp"
