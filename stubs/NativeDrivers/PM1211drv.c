/* Stand-in for PM1211drv.dll, the native driver that 020_PM1610wrap calls (PM1610Drv_*), built as
 * bin/libPM1211drv.so. Behind it a simulated PM1211: the first switched-on "device PM1211 ..." in
 * the RDT_DEVICES file answers on any port. Record types: dose (accumulated uSv), rate (uSv/h) and
 * the driver's event names (DeviceReset, Background, RateAlarm1_Excess, ..., OverloadRate; see
 * DRV_EVENT_NAMES). Parameters beside driver.c's: DERThresh1/2 and DEThresh1/2 as the module writes
 * them (its screen: mR/h and mR), DoseTime (minutes), UtcHour, UtcMin, DstHour, DstMin (the zone the
 * device was set to). Doses come out in uSv, the unit of the program's history (module 018 compares
 * the dose it reads with the doses of the records). */
#include "driver.h"
#include <stdint.h>
#include <stdio.h>
#include <string.h>

const char *const DRV_MODEL = "PM1211";
const char *const DRV_EVENT_NAMES[] = {
    "DeviceReset", "Background", "RateAlarm1_Excess", "RateAlarm1_Descent", "RateAlarm2_Excess",
    "RateAlarm2_Descent", "DoseAlarm1_Excess", "DoseAlarm2_Excess", "SetRateAlarm1", "SetRateAlarm2",
    "SetDoseAlarm1", "SetDoseAlarm2", "SetTime", "ResetDose", "LowVoltage", "USBStart", "USBStop",
    "HistoryWipe", "OverloadRate"};
const int DRV_EVENT_COUNT = sizeof(DRV_EVENT_NAMES) / sizeof(DRV_EVENT_NAMES[0]);
const int DRV_BACKGROUND = 1;

/* The wrapper's CCEventData. The wrapper divides the rate by 10 and module 018 divides dose and rate
 * by 1000 into the program's uSv and uSv/h: so nSv and nSv/h * 10 here. */
typedef struct
{
    int32_t number;
    char code;
    int32_t history_type;
    int64_t time;
    double rate, variation, dose;
    int32_t dose_time;
    double latitude, longitude;
    int32_t satellites, voltage, temperature;
    int8_t utc;
    uint8_t dst;
} record;

_Static_assert(sizeof(record) == 88, "record layout of the wrapper");
const int DRV_RECORD_SIZE = sizeof(record);

void drv_fill_record(void *target, int number, const drv_event *event, const sim_device *device)
{
    record *r = target;
    *r = (record){.number = number, .code = (char)event->code, .time = sim_filetime(event->time),
                  .rate = event->rate * 10000, .dose = event->dose * 1000,
                  .utc = (int8_t)sim_param_double(device, "UtcHour", 0), .dst = (uint8_t)sim_param_double(device, "DstHour", 0)};
}

EXPORT int PM1610Drv_SetLogFileName(const char *name)
{
    return 1; /* the simulated device keeps no log */
}

EXPORT int PM1610Drv_InitPort(const char *port, unsigned int baud_rate)
{
    return drv_init_port(port ? port : "");
}

EXPORT int PM1610Drv_SetDeviceID(const char *serial) { return drv_set_serial(serial); }
EXPORT int PM1610Drv_SetPCBID(const char *pcbid) { return drv_set_text("PCBID", pcbid); }

/* The firmware's CRC: CRC-16/CCITT of its version text, in hex. */
EXPORT int PM1610Drv_GetDeviceCrc(char *text)
{
    char version[256];
    if (!drv_get_text("Version", "1.0", version))
        return 0;
    unsigned int crc = 0xFFFF;
    for (const char *c = version; *c; c++)
    {
        crc ^= (unsigned int)(unsigned char)*c << 8;
        for (int bit = 0; bit < 8; bit++)
            crc = crc & 0x8000 ? (crc << 1) ^ 0x1021 : crc << 1;
    }
    snprintf(text, 256, "%04x", crc & 0xFFFF);
    return 1;
}

/* Sets the device's clock from the machine's, in the given zone. */
EXPORT int PM1610Drv_SetDeviceTime(int utc_hour, int utc_min, int dst_hour, int dst_min)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    device->clock = 0;
    sim_set_param_double(device, "UtcHour", utc_hour);
    sim_set_param_double(device, "UtcMin", utc_min);
    sim_set_param_double(device, "DstHour", dst_hour);
    sim_set_param_double(device, "DstMin", dst_min);
    return drv_done(&state, 1);
}

EXPORT int PM1610Drv_GetDeviceTime(long long *time, int *utc_hour, int *utc_min, int *dst_hour, int *dst_min)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    *time = sim_filetime(sim_now(device));
    *utc_hour = (int)sim_param_double(device, "UtcHour", 0);
    *utc_min = (int)sim_param_double(device, "UtcMin", 0);
    *dst_hour = (int)sim_param_double(device, "DstHour", 0);
    *dst_min = (int)sim_param_double(device, "DstMin", 0);
    return drv_done(&state, 0);
}

/* Threshold num (1 or 2) of the dose rate ("DER", Sv/h) or dose ("DE", Sv). */
static int THRESHOLD_NAME(const char *kind, int num, char *name)
{
    snprintf(name, 32, "%sThresh%d", kind, num);
    return num == 1 || num == 2 ? 1 : drv_error("No such threshold");
}

EXPORT int PM1610Drv_SetDERThresh(int num, double value)
{
    char name[32];
    return THRESHOLD_NAME("DER", num, name) && drv_set_double(name, value);
}

EXPORT int PM1610Drv_GetDERThresh(int num, double *value)
{
    char name[32];
    return THRESHOLD_NAME("DER", num, name) && drv_get_double(name, 0.12 * num, value);
}

EXPORT int PM1610Drv_SetDEThresh(int num, double value)
{
    char name[32];
    return THRESHOLD_NAME("DE", num, name) && drv_set_double(name, value);
}

EXPORT int PM1610Drv_GetDEThresh(int num, double *value)
{
    char name[32];
    return THRESHOLD_NAME("DE", num, name) && drv_get_double(name, 100 * num, value);
}

EXPORT int PM1610Drv_GetDose(double *dose, long long *minutes)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    *dose = device->dose;
    *minutes = (long long)sim_param_double(device, "DoseTime", 0);
    return drv_done(&state, 0);
}
