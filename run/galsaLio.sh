#!/usr/bin/env bash
# Starts the Pocket PC converter (galsaLio.MainForm) from its install folder: galsaLio.exe, Resources.dll, Languages/.
here=$(cd "$(dirname "$0")/.." && pwd)
MONO_IOMAP=all exec mono "$here/galsaLio/src/bin/Debug/net48/galsaLio.exe" "$@"
