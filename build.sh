#!/usr/bin/env bash
# Builds every part of the solution and runs the tests under Mono (see README.md).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build RadiationDoseTracker.sln -nologo -v q
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/RadiationDoseTracker.Tests.dll -noshadow -parallel none "$@"
