#!/usr/bin/env bash
# Installs (run/install.sh) and starts the desktop converter alone (VelteZa.CalcMeasures): run/GalsaLio.NET.sh [base]
set -e
here=$(cd "$(dirname "$0")/.." && pwd)
base=${1:-$HOME/ZENNODOR}
bash "$here/run/install.sh" "$base"
cd "$base/iFDConvert"
MONO_IOMAP=all exec mono "$base/iFDConvert/galsaLio.exe"
