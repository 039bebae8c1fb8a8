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
	xvfb-run -a mono "$runner" "$tests" -noshadow -parallel none | tee /tmp/zennodor-tests.log || status=1
	grep -E 'Total: [0-9]+' /tmp/zennodor-tests.log | tail -1 | sed -E 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/echo "$((\1-\3-\2-\4)) passed, \3 failed, \4 skipped"/e'
done
exit $status
