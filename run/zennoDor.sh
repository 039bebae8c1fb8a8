#!/usr/bin/env bash
# Installs (run/install.sh) and starts the zennoDor Bundle, which opens GalsaLio's converter: run/zennoDor.sh [base]
set -e
here=$(cd "$(dirname "$0")/.." && pwd)
base=${1:-$HOME/ZENNODOR}
bash "$here/run/install.sh" "$base"
cd "$base/iFDConvert"
MONO_IOMAP=all exec mono "$base/zennoDor/zennoDor.exe"
