#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb and the xauth that xvfb-run needs), builds every project and runs all tests.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v Xvfb >/dev/null || ! command -v xauth >/dev/null; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq mono-complete xvfb xauth >/dev/null
fi
export MONO_IOMAP=all TEMP="${TEMP:-/tmp}" DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
dotnet build obsaNoWorkFlow.slnx -nologo -v q
# The designer tests open forms, so they need a display; Xvfb gives one where there is none.
if [ -z "${DISPLAY:-}" ]; then run="xvfb-run -a"; else run=""; fi
$run dotnet test obsaNoWorkFlow.slnx --no-build -nologo
