#!/usr/bin/env bash
# Starts the game as a player runs it: builds, runs the data build, starts the data server and the
# game server stand-in on loopback, runs the Player (its commands come on stdin), and stops both
# servers when the Player ends. Options after the script's name go to the Player.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${DATA_PORT:-8000}

dotnet build stubs/Player/Player.csproj -v q -nologo >/dev/null
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo >/dev/null
dotnet run --project data/DataBuild -- --out build --port "$PORT" --data data >/dev/null

python3 -m http.server --bind 127.0.0.1 "$PORT" --directory build/www >build/data-server.log 2>&1 &
DATA=$!
dotnet run --no-build --project stubs/GameServer -- --listen 127.0.0.1 --listen 127.0.0.2 --data data >build/game-server.log 2>&1 &
GAME=$!
trap 'kill $DATA $GAME 2>/dev/null' EXIT
sleep 2

dotnet run --no-build --project stubs/Player -- --streaming build/streaming --persistent build/persistent "$@"
