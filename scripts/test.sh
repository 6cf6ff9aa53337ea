#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono inside Xvfb with the xunit
# console runner, with no AppDomain of its own (Mono can abort while unloading one).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build src
dotnet build tests
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/bin/Debug/GalraNo.Faxing.FaxRoutingSvcManager.Tests.dll -noshadow -noappdomain
