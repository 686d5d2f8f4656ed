/* Stand-in for PM1610drv.dll, the native driver that 013_PM1610wrap calls (PM1610Drv_*), built as
 * bin/libPM1610drv.so. Behind it a simulated PM1610: the first switched-on "device PM1610 ..." in
 * the RDT_DEVICES file answers on any port. Record types: dose (accumulated uSv), rate (uSv/h) and
 * the driver's event names (DeviceReset, Background, RateAlarm1_Excess, ..., OnInstrument; see
 * DRV_EVENT_NAMES). Parameters beside driver.c's: Lang, Sound, Contrast, Light, Vibro, Backlight,
 * HistoryDelay (seconds), TurnOffLock, NextCalibrationDate, DoseTime (minutes), TotalDose (uSv),
 * DERThresh1/2 and DEThresh1/2 as the module writes them (its screen: uR/h and uR), each with a
 * ...State (1 on, 0 off). Doses come out in uSv, the unit of the program's history (module 010
 * compares the dose it reads with the doses of the records). Strings come in as UTF-16 where the
 * wrapper marks them LPWStr. */
#include "driver.h"
#include <stdint.h>
#include <stdio.h>

const char *const DRV_MODEL = "PM1610";
const char *const DRV_EVENT_NAMES[] = {
    "DeviceReset", "Background", "RateAlarm1_Excess", "RateAlarm1_Descent", "RateAlarm2_Excess",
    "RateAlarm2_Descent", "DoseAlarm1_Excess", "DoseAlarm2_Excess", "ManualStatisticsReset",
    "AutomaticStatisticsReset", "SetTime", "SetHistoryMode", "SetRateAlarm1", "SetRateAlarm2",
    "SetDoseAlarm1", "SetDoseAlarm2", "ResetDose", "ResetTotalDose", "LowVoltage", "USBStart", "USBStop",
    "ChargeStart", "ChargeStop", "LowTemperature", "HighTemperature", "HVMalfunction",
    "DetectorMalfunction", "HistoryWipe", "OverloadRate", "OverloadDose", "UserRequest", "OffInstrument",
    "OnInstrument"};
const int DRV_EVENT_COUNT = sizeof(DRV_EVENT_NAMES) / sizeof(DRV_EVENT_NAMES[0]);
const int DRV_BACKGROUND = 1;

/* The wrapper's CCEventData. The wrapper divides the doses by 100 and module 010 divides doses and
 * rate by 1000 into the program's uSv and uSv/h: so nSv * 100 and nSv/h here. Times in minutes. */
typedef struct
{
    int32_t number;
    char code;
    int64_t time;
    double rate, variation, dose, total_dose;
    int32_t dose_time, total_dose_time;
    double threshold;
    int32_t voltage, temperature, history_type;
} record;

_Static_assert(sizeof(record) == 80, "record layout of the wrapper");
const int DRV_RECORD_SIZE = sizeof(record);

void drv_fill_record(void *target, int number, const drv_event *event, const sim_device *device)
{
    record *r = target;
    *r = (record){.number = number, .code = (char)event->code, .time = sim_filetime(event->time), .rate = event->rate * 1000,
                  .dose = event->dose * 100000, .total_dose = event->dose * 100000,
                  .threshold = sim_param_double(device, "DERThresh1", 120)};
}

/* The wrapper's LPWStr strings: UTF-16, kept as ASCII here. */
static void ASCII(const uint16_t *wide, char *text, size_t size)
{
    size_t i = 0;
    for (; wide && wide[i] && i + 1 < size; i++)
        text[i] = wide[i] < 128 ? (char)wide[i] : '?';
    text[i] = 0;
}

EXPORT int PM1610Drv_SetLogFileName(const uint16_t *name)
{
    return 1; /* the simulated device keeps no log */
}

EXPORT int PM1610Drv_InitPort(const uint16_t *port, unsigned int baud_rate)
{
    char name[64];
    ASCII(port, name, sizeof(name));
    return drv_init_port(name);
}

EXPORT int PM1610Drv_SetDeviceID(const uint16_t *serial)
{
    char text[64];
    ASCII(serial, text, sizeof(text));
    return drv_set_serial(text);
}

EXPORT int PM1610Drv_SetPCBID(const uint16_t *pcbid)
{
    char text[256];
    ASCII(pcbid, text, sizeof(text));
    return drv_set_text("PCBID", text);
}

EXPORT int PM1610Drv_GetNextCalibrationDate(long long *date) { return drv_get_date("NextCalibrationDate", date); }
EXPORT int PM1610Drv_SetNextCalibrationDate(long long date) { return drv_set_date("NextCalibrationDate", date); }
EXPORT int PM1610Drv_SetLang(int language) { return drv_set_int("Lang", language); }
EXPORT int PM1610Drv_GetLang(int *language) { return drv_get_int("Lang", 0, language); }
EXPORT int PM1610Drv_GetSound(int *level) { return drv_get_int("Sound", 3, level); }
EXPORT int PM1610Drv_SetSound(int level) { return drv_set_int("Sound", level); }
EXPORT int PM1610Drv_GetContrast(int *contrast) { return drv_get_int("Contrast", 5, contrast); }
EXPORT int PM1610Drv_SetContrast(int contrast) { return drv_set_int("Contrast", contrast); }
EXPORT int PM1610Drv_GetLight(int *light) { return drv_get_int("Light", 1, light); }
EXPORT int PM1610Drv_SetLight(int light) { return drv_set_int("Light", light); }
EXPORT int PM1610Drv_GetVibro(int *vibro) { return drv_get_int("Vibro", 1, vibro); }
EXPORT int PM1610Drv_SetVibro(int vibro) { return drv_set_int("Vibro", vibro); }
EXPORT int PM1610Drv_SetBacklight(int backlight) { return drv_set_int("Backlight", backlight); }
EXPORT int PM1610Drv_GetBacklight(int *backlight) { return drv_get_int("Backlight", 1, backlight); }
EXPORT int PM1610Drv_SetHistoryDelay(int seconds) { return drv_set_int("HistoryDelay", seconds); }
EXPORT int PM1610Drv_GetHistoryDelay(int *seconds) { return drv_get_int("HistoryDelay", 60, seconds); }
EXPORT int PM1610Drv_GetTurnOffLock(int *locked) { return drv_get_int("TurnOffLock", 0, locked); }
EXPORT int PM1610Drv_SetTurnOffLock(int locked) { return drv_set_int("TurnOffLock", locked); }

/* Sets the device's clock from the machine's. */
EXPORT int PM1610Drv_SetDeviceTime(void)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    device->clock = 0;
    return drv_done(&state, 1);
}

EXPORT int PM1610Drv_GetDeviceTime(long long *time)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    *time = sim_filetime(sim_now(device));
    return drv_done(&state, 0);
}

/* Threshold num (1 or 2) of the dose rate ("DER") or dose ("DE") with its on/off state. */
static int SET_THRESHOLD(const char *kind, int num, double value, int state)
{
    char name[32];
    snprintf(name, sizeof(name), "%sThresh%d", kind, num);
    if (num < 1 || num > 2 || !drv_set_double(name, value))
        return drv_error("No such threshold");
    snprintf(name, sizeof(name), "%sThresh%dState", kind, num);
    return drv_set_int(name, state > 0);
}

static int GET_THRESHOLD(const char *kind, int num, double by_default, double *value, int *state)
{
    char name[32];
    snprintf(name, sizeof(name), "%sThresh%d", kind, num);
    if (num < 1 || num > 2 || !drv_get_double(name, by_default * num, value))
        return drv_error("No such threshold");
    snprintf(name, sizeof(name), "%sThresh%dState", kind, num);
    return drv_get_int(name, 1, state);
}

EXPORT int PM1610Drv_SetDERThresh(int num, double value, int state) { return SET_THRESHOLD("DER", num, value, state); }
EXPORT int PM1610Drv_GetDERThresh(int num, double *value, int *state) { return GET_THRESHOLD("DER", num, 120, value, state); }
EXPORT int PM1610Drv_SetDEThresh(int num, double value, int state) { return SET_THRESHOLD("DE", num, value, state); }
EXPORT int PM1610Drv_GetDEThresh(int num, double *value, int *state) { return GET_THRESHOLD("DE", num, 100000, value, state); }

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

EXPORT int PM1610Drv_GetTotalDose(double *dose, long long *minutes)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    *dose = sim_param_double(device, "TotalDose", device->dose);
    *minutes = (long long)sim_param_double(device, "DoseTime", 0);
    return drv_done(&state, 0);
}

EXPORT int PM1610Drv_ResetTotalDose(void)
{
    return drv_set_double("TotalDose", 0);
}
