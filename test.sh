#!/usr/bin/env bash
# Builds every part and runs all tests (under Mono).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# The null-modem stand-in lets Mono's SerialPort open the AT-50 simulator's pseudo-terminal.
gcc -shared -fPIC -o stubs/AT50/libnullmodem.so stubs/AT50/nullmodem.c -ldl
export LD_PRELOAD="$PWD/stubs/AT50/libnullmodem.so"
# The Windows Installer stand-in.
export PATH="$PWD/stubs/msiexec:$PATH"
dotnet build RalvaLia.slnx
dotnet test RalvaLia.slnx --no-build
