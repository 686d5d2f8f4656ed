#!/usr/bin/env bash
# Builds every part of the solution and runs the tests under Mono (see README.md).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build RadiationDoseTracker.sln -nologo -v q
# The tests' database server listens beside the default port, so a connection that drops MySQLPort fails.
export RDT_DB_PORT="${RDT_DB_PORT:-3307}"
db/start-db.sh
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/RadiationDoseTracker.Tests.dll -noshadow -parallel none "$@"
