#!/usr/bin/env bash
# Starts the server stand-ins on 127.0.0.1, points the app at them and runs the start program.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${SERVERS_PORT:-5080}"
dotnet build examples/Start/Start.csproj -v q -nologo -clp:ErrorsOnly
dotnet build stubs/Servers/Servers.csproj -v q -nologo -clp:ErrorsOnly
env "Logging__LogLevel__Microsoft.Hosting.Lifetime=Warning" dotnet stubs/Servers/bin/Debug/net10.0/Servers.dll "$PORT" &
SERVERS=$!
trap 'kill $SERVERS 2>/dev/null' EXIT
for _ in $(seq 50); do (echo > /dev/tcp/127.0.0.1/"$PORT") 2>/dev/null && break; sleep 0.2; done
export WELRERIO_BASE_URL="http://127.0.0.1:$PORT/"
export WELRERIO_CHAT_HUB_URL="http://127.0.0.1:$PORT/chathub"
export WELRERIO_CHAT_URL="http://127.0.0.1:$PORT"
export WELRERIO_VIDEO_URL="http://127.0.0.1:$PORT/ConnectorSuite.svc/GetVideoURL"
dotnet examples/Start/bin/Debug/net10.0/Start.dll
