#!/bin/sh
# Starts LanraRio under the stand-ins: builds what changed, starts the server and the board on 127.0.0.1,
# points the app's settings at them and runs the host (type "help" there). Arguments go to the board
# (its options: stubs/Board/Program.cs), e.g. ./run.sh --vin VIN123456789 --dtc 0123
set -e
cd "$(dirname "$0")"
data=${LANRARIO_DATA:-${TMPDIR:-/tmp}/LanraRio}
mkdir -p "$data/server/logs"
for project in stubs/LanraRioServer/LanraRioServer.csproj stubs/Board/Board.csproj stubs/Android/Host/Host.csproj; do
	dotnet build "$project" -nologo -v q >"$data/build.out" || { cat "$data/build.out" >&2; exit 1; }
done
mono stubs/LanraRioServer/bin/Debug/net48/LanraRioServer.exe 0 "$data/server/logs" "$data/server/accounts" </dev/null >"$data/server/out" 2>&1 &
server=$!
mono stubs/Board/bin/Debug/net48/Board.exe --port 0 "$@" </dev/null >"$data/board.out" 2>&1 &
board=$!
trap 'kill $server $board 2>/dev/null' EXIT INT TERM
listening() {
	until grep -q '^listening ' "$1"; do
		kill -0 "$2" 2>/dev/null || { cat "$1" >&2; exit 1; }
		sleep 0.2
	done
	sed -n 's/^listening //p' "$1"
}
LANRARIO_SERVER_URL=$(listening "$data/server/out" $server)
LANRARIO_BLUETOOTH="LanraRio=127.0.0.1:$(listening "$data/board.out" $board)"
echo "server $LANRARIO_SERVER_URL, board $LANRARIO_BLUETOOTH, data $data" >&2
LANRARIO_DATA=$data LANRARIO_APP=$PWD/LanraRio LANRARIO_SERVER_URL=$LANRARIO_SERVER_URL LANRARIO_BLUETOOTH=$LANRARIO_BLUETOOTH \
	mono stubs/Android/Host/bin/Debug/net48/Host.exe
