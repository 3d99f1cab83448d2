#!/bin/sh
# The start: builds, starts the stand-in game server in the background and the hall in the
# foreground, reading its screen commands from this terminal. The server's operator console
# reads .run/server.in (e.g. echo "users" > .run/server.in); its output goes to .run/server.log.
cd "$(dirname "$0")/.." || exit 1
dotnet build Hall.slnx -nologo -v q >/dev/null || { echo "build failed: dotnet build Hall.slnx"; exit 1; }
mkdir -p .run && rm -f .run/server.in && mkfifo .run/server.in
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll < .run/server.in > .run/server.log 2>&1 &
server=$!
exec 3> .run/server.in
dotnet start/bin/Debug/net10.0/start.dll install 2> .run/hall.log
kill $server
