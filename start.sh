#!/usr/bin/env bash
# Starts the application server stand-in on 127.0.0.1 (port and database in its Settings.xml), then the
# workflow designer under Mono. Run ./test.sh (or dotnet build) first. Without a display it uses Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all TEMP="${TEMP:-/tmp}"
server=stubs/WorkFlowServer/bin/Debug/net48
(cd "$server" && exec mono WorkFlowServer.exe < /dev/null) &
trap 'kill $! 2>/dev/null' EXIT
sleep 3
cd obsaNo.WorkFlow/bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then mono obsaNo.WorkFlow.exe; else xvfb-run -a mono obsaNo.WorkFlow.exe; fi
