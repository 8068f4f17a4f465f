#!/bin/bash
# Stand-in for the update server (not the real one): serves version.txt as
# VERSION|http://127.0.0.1:PORT/update.zip and update.zip, a zip of FOLDER's contents.
# Usage: stubs/update-server.sh VERSION FOLDER [PORT]
set -e
version=$1 port=${3:-8765}
dir=$(mktemp -d)
(cd "$2" && python3 -m zipfile -c "$dir/update.zip" ./*)
printf '%s|http://127.0.0.1:%s/update.zip' "$version" "$port" > "$dir/version.txt"
cd "$dir" && exec python3 -m http.server "$port" --bind 127.0.0.1
