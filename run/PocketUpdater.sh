#!/usr/bin/env bash
# Starts PocketUpdater as the device runs it, from the root folder: run/PocketUpdater.sh measures write|overwrite
# Installing on the device: the first start makes \Program Files\ZENNODOR\GalsaLio\measures.sdf from data/measures.sql.
set -e
here=$(cd "$(dirname "$0")/.." && pwd)
sdf="/Program Files/ZENNODOR/GalsaLio/measures.sdf"
if [ ! -f "$sdf" ]; then
	mkdir -p "$(dirname "$sdf")"
	sqlite3 "$sdf" < "$here/data/measures.sql"
fi
cd /
MONO_IOMAP=all exec mono "$here/PocketUpdater/src/PocketUpdater/bin/Debug/net48/PocketUpdater.exe" "$@"
