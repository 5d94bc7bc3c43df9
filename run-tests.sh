#!/bin/bash
# Builds everything and runs all tests under Mono; the last line reads "N passed, N failed".
cd "$(dirname "$0")"
# The tests of forms need an X display.
if [ -z "$DISPLAY" ] && command -v xvfb-run >/dev/null; then exec xvfb-run -a -s "-screen 0 1280x1024x24" "$0" "$@"; fi
set -o pipefail
dotnet build RALSAVELUpdate.sln -nologo -v q -clp:ErrorsOnly || exit 1
export MONO_IOMAP=all MONO_EVENTLOG_TYPE="local:$PWD/tests/bin/Debug/eventlog"
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
out=tests/bin/Debug/xunit.xml
tests/bin/Debug/mono-tests "$runner" tests/bin/Debug/Tests.dll -parallel none -noshadow -xml "$out" "$@"
rc=$?
total=$(grep -o 'total="[0-9]*"' "$out" | head -1 | grep -o '[0-9]*')
failed=$(grep -o 'failed="[0-9]*"' "$out" | head -1 | grep -o '[0-9]*')
errors=$(grep -o 'errors="[0-9]*"' "$out" | head -1 | grep -o '[0-9]*')
skipped=$(grep -o 'skipped="[0-9]*"' "$out" | head -1 | grep -o '[0-9]*')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ $rc -eq 0 ] && [ $((failed + errors)) -eq 0 ]
