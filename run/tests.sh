#!/usr/bin/env bash
# Builds every program of the suite and runs all tests under mono on a virtual display.
set -eo pipefail
cd "$(dirname "$0")/.."
dotnet build ZENNODOR.sln -nologo -v q
export MONO_IOMAP=all
# every run starts on a fresh registry, as a new machine does
export MONO_REGISTRY_PATH=$(mktemp -d)
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
status=0
for tests in tests/*/bin/Debug/net48/*.Tests.dll; do
	xvfb-run -a mono "$runner" "$tests" -noshadow -noappdomain -parallel none | tee -a "$MONO_REGISTRY_PATH/tests.log" || status=1
done
grep -E 'Total: [0-9]+' "$MONO_REGISTRY_PATH/tests.log" | sed -E 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/' |
	awk '{t+=$1; e+=$2; f+=$3; s+=$4} END {print t-e-f-s " passed, " f+e " failed, " s " skipped"}'
exit $status
