#!/usr/bin/env bash
# Builds every part and runs all tests (under Mono).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet test RalvaLia.slnx
