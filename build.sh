#!/usr/bin/env bash
# Builds every part of the solution and runs the tests under Mono (see README.md).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# Native stand-ins of the driver DLLs (stubs/NativeDrivers): Mono finds PM1610drv.dll as libPM1610drv.so
# beside the assembly that calls it (bin/; the tests find them through LD_LIBRARY_PATH).
mkdir -p bin
native() { out=$1; shift; gcc -shared -fPIC -O2 -Wall -fvisibility=hidden -Istubs/SimulatedDevices -o "bin/$out" "$@" stubs/SimulatedDevices/device_state.c; }
native libPM1610drv.so stubs/NativeDrivers/PM1610drv.c stubs/NativeDrivers/driver.c
native libPM1211drv.so stubs/NativeDrivers/PM1211drv.c stubs/NativeDrivers/driver.c
native libRFReader.so stubs/NativeDrivers/RFReader.c
dotnet build RadiationDoseTracker.sln -nologo -v q
# The tests' database server listens beside the default port, so a connection that drops MySQLPort fails.
export RDT_DB_PORT="${RDT_DB_PORT:-3307}"
db/start-db.sh
# The tests share one process: RDT_DEVICES and the registry (a fresh one) are process-wide.
registry=$(mktemp -d)
trap 'rm -rf "$registry"' EXIT
LD_LIBRARY_PATH="$PWD/bin" MONO_REGISTRY_PATH="$registry" xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/RadiationDoseTracker.Tests.dll -noshadow -parallel none "$@"
