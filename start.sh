#!/usr/bin/env bash
# Starts the program as a user runs it (README.md, "Start"): the database server, the update server
# stand-in and the simulated dosimeters, then the program itself. Needs ./build.sh to have run.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
db/start-db.sh
# Simulated dosimeters: a working copy of the example, kept between starts.
export RDT_DEVICES="${RDT_DEVICES:-$HOME/.rdt-devices.txt}"
[ -f "$RDT_DEVICES" ] || cp examples/devices.txt "$RDT_DEVICES"
export RDT_PM1605_EXCHANGE="SimulatedPM1605.DeviceExchange, SimulatedPM1605"
export RDT_PM1300_EXCHANGE="SimulatedPM1300.SimulatedExchange, SimulatedPM1300"
# The PM1610 and PM1211 drivers find their USB serial port in the registry, as Windows lists it.
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$HOME/.rdt-registry}"
usb() {
    local dir="$MONO_REGISTRY_PATH/LocalMachine/system/currentcontrolset/enum/usb/vid_$1&pid_$2/1/device parameters"
    mkdir -p "$dir" "$MONO_REGISTRY_PATH/LocalMachine/hardware/devicemap/serialcomm"
    printf '<values>\n<value name="PortName"\ntype="string">%s</value>\n</values>\n' "$3" > "$dir/values.xml"
}
usb 04d8 ff46 COM7
usb 04d8 f1ef COM8
printf '<values>\n<value name="\\Device\\USBSERCOM7"\ntype="string">COM7</value>\n<value name="\\Device\\USBSERCOM8"\ntype="string">COM8</value>\n</values>\n' \
    > "$MONO_REGISTRY_PATH/LocalMachine/hardware/devicemap/serialcomm/values.xml"
# The update check reaches the update server stand-in as its HTTP proxy. Like the database server it
# stays up when the program ends, so the program's own restarts (language, options, import) find it.
port="${RDT_UPDATE_PORT:-8471}"
if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    nohup mono bin/UpdateServer.exe "$port" "${RDT_UPDATES:-examples/updates.txt}" >/dev/null 2>&1 &
fi
export http_proxy="http://127.0.0.1:$port"
cd bin
mono RadiationDoseTracker.exe "$@"
