#!/usr/bin/env bash
# Serves src/ at http://127.0.0.1:8080/ until stopped.
cd "$(dirname "$0")"
[ -f src/App_Data/EvreTix.db ] || sqlite3 src/App_Data/EvreTix.db < src/App_Data/EvreTix.sql
[ -f src/App_Data/UserState.key ] || head -c 32 /dev/urandom | base64 -w0 > src/App_Data/UserState.key
trap 'kill $(jobs -p) 2>/dev/null' EXIT
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf -g "daemon off;" &
wait -n
