#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono inside Xvfb with the xunit
# console runner, with no AppDomain of its own (Mono can abort while unloading one). Mono can also
# die of a signal (exit status over 128) in its own shutdown after the runner has printed its
# summary; the summary is then the result.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build src
dotnet build tests
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
log=$(mktemp)
rc=0
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/bin/Debug/GalraNo.Faxing.FaxRoutingSvcManager.Tests.dll -noshadow -noappdomain 2>&1 | tee "$log" || rc=${PIPESTATUS[0]}
if [ "$rc" -gt 128 ] && grep -q 'Total: [0-9]*, Errors: 0, Failed: 0, Skipped: 0' "$log"; then
    rc=0
fi
exit "$rc"
