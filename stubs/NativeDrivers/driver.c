/* Stand-in support, not the project's code: the PM1610Drv_* calls that the PM1610drv.dll and
 * PM1211drv.dll stand-ins answer alike, and the simulated dosimeter behind them (driver.h).
 * Parameters are kept as "param" lines named after the call (Display, MeasUnits, DeviceMode,
 * Factor0..3, HistoryMode, HistoryStep in seconds, Locks, PCBID, Version, ManufactureDate,
 * CalibrationDate); a switched-off device has "param Power off" and no longer answers. */
#include "driver.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char _SERIAL[64];
static char _ERROR[256];

/* What LoadDefaultSettings takes back to the device's defaults. */
static const char *const _SETTINGS[] = {
    "Lang", "Sound", "Contrast", "Light", "Vibro", "Display", "Backlight", "MeasUnits", "DeviceMode",
    "HistoryMode", "HistoryStep", "HistoryDelay", "Locks", "TurnOffLock", "DERThresh1", "DERThresh2",
    "DEThresh1", "DEThresh2", "DERThresh1State", "DERThresh2State", "DEThresh1State", "DEThresh2State"};

int drv_error(const char *text)
{
    snprintf(_ERROR, sizeof(_ERROR), "%s", text);
    return 0;
}

sim_device *drv_device(sim_state *state)
{
    sim_load(state);
    if (!_SERIAL[0])
    {
        drv_error("Port is not open");
        return NULL;
    }
    sim_device *device = sim_find(state, DRV_MODEL, _SERIAL);
    if (!device)
    {
        drv_error("The device does not answer");
        sim_free(state);
    }
    return device;
}

int drv_done(sim_state *state, int changed)
{
    if (changed)
        sim_save(state);
    sim_free(state);
    return 1;
}

int drv_init_port(const char *port)
{
    sim_state state;
    sim_load(&state);
    _SERIAL[0] = 0;
    for (int d = 0; d < state.count; d++)
        if (strcmp(state.devices[d].model, DRV_MODEL) == 0 && strcmp(sim_param(&state.devices[d], "Power", "on"), "off") != 0)
        {
            snprintf(_SERIAL, sizeof(_SERIAL), "%s", state.devices[d].serial);
            break;
        }
    sim_free(&state);
    if (!_SERIAL[0])
    {
        snprintf(_ERROR, sizeof(_ERROR), "No %s answers on %s", DRV_MODEL, port);
        return 0;
    }
    return 1;
}

int drv_set_serial(const char *serial)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    snprintf(device->serial, sizeof(device->serial), "%s", serial);
    snprintf(_SERIAL, sizeof(_SERIAL), "%s", serial);
    return drv_done(&state, 1);
}

static int EVENT_CODE(const char *type)
{
    for (int code = 0; code < DRV_EVENT_COUNT; code++)
        if (strcasecmp(DRV_EVENT_NAMES[code], type) == 0)
            return code;
    return -1;
}

int drv_events(const sim_device *device, drv_event **events)
{
    *events = calloc(device->record_count + 1, sizeof(drv_event));
    int count = 0;
    double dose = 0, rate = 0;
    for (int r = 0; r < device->record_count; r++)
    {
        const sim_record *record = &device->records[r];
        int is_dose = strcasecmp(record->type, "dose") == 0, is_rate = strcasecmp(record->type, "rate") == 0;
        int code = is_dose || is_rate ? DRV_BACKGROUND : EVENT_CODE(record->type);
        if (code < 0)
            continue;
        if (is_dose)
            dose = record->value;
        if (is_rate)
            rate = record->value;
        /* A dose and a rate of the same moment make one measurement. */
        drv_event *last = count > 0 ? &(*events)[count - 1] : NULL;
        if (!last || last->time != record->time || last->code != DRV_BACKGROUND || code != DRV_BACKGROUND)
            last = &(*events)[count++];
        last->time = record->time;
        last->code = code;
        last->dose = dose;
        last->rate = rate;
    }
    return count;
}

int drv_get_int(const char *name, int by_default, int *value)
{
    double result = by_default;
    int done = drv_get_double(name, by_default, &result);
    *value = (int)result;
    return done;
}

int drv_set_int(const char *name, int value)
{
    return drv_set_double(name, value);
}

int drv_get_double(const char *name, double by_default, double *value)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    *value = sim_param_double(device, name, by_default);
    return drv_done(&state, 0);
}

int drv_set_double(const char *name, double value)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    sim_set_param_double(device, name, value);
    return drv_done(&state, 1);
}

int drv_get_text(const char *name, const char *by_default, char *text)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    snprintf(text, 256, "%s", sim_param(device, name, by_default));
    return drv_done(&state, 0);
}

int drv_set_text(const char *name, const char *text)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    sim_set_param(device, name, text);
    return drv_done(&state, 1);
}

/* Dates are kept as "yyyy-MM-ddTHH:mm:ss" (UTC); a date never set is the first of 2020. */
int drv_get_date(const char *name, long long *filetime)
{
    char text[256];
    if (!drv_get_text(name, "2020-01-01T00:00:00", text))
        return 0;
    *filetime = sim_filetime(sim_parse_time(text));
    return 1;
}

int drv_set_date(const char *name, long long filetime)
{
    char text[24];
    sim_format_time(sim_unix_time(filetime), text);
    return drv_set_text(name, text);
}

EXPORT int PM1610Drv_GetLastError(char *text)
{
    snprintf(text, 256, "%s", _ERROR);
    return _ERROR[0] != 0;
}

EXPORT void PM1610Drv_ClosePort(void)
{
    _SERIAL[0] = 0;
}

EXPORT int PM1610Drv_GetDeviceID(char *serial)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    snprintf(serial, 256, "%s", device->serial);
    return drv_done(&state, 0);
}

EXPORT int PM1610Drv_GetDeviceVersion(char *version)
{
    return drv_get_text("Version", "1.0", version);
}

EXPORT int PM1610Drv_GetPCBID(char *pcbid)
{
    return drv_get_text("PCBID", "", pcbid);
}

EXPORT int PM1610Drv_GetManufactureDate(long long *date)
{
    return drv_get_date("ManufactureDate", date);
}

EXPORT int PM1610Drv_SetManufactureDate(long long date)
{
    return drv_set_date("ManufactureDate", date);
}

EXPORT int PM1610Drv_GetCalibrationDate(long long *date)
{
    return drv_get_date("CalibrationDate", date);
}

EXPORT int PM1610Drv_SetCalibrationDate(long long date)
{
    return drv_set_date("CalibrationDate", date);
}

EXPORT int PM1610Drv_SetDisplay(int display) { return drv_set_int("Display", display); }
EXPORT int PM1610Drv_GetDisplay(int *display) { return drv_get_int("Display", 1, display); }
EXPORT int PM1610Drv_SetMeasUnits(int roentgen) { return drv_set_int("MeasUnits", roentgen); }
EXPORT int PM1610Drv_GetMeasUnits(int *roentgen) { return drv_get_int("MeasUnits", 0, roentgen); }
EXPORT int PM1610Drv_SetDeviceMode(int mode) { return drv_set_int("DeviceMode", mode); }
EXPORT int PM1610Drv_GetDeviceMode(int *mode) { return drv_get_int("DeviceMode", 0, mode); }
EXPORT int PM1610Drv_SetHistoryMode(int mode) { return drv_set_int("HistoryMode", mode); }
EXPORT int PM1610Drv_GetHistoryMode(int *mode) { return drv_get_int("HistoryMode", 0, mode); }
EXPORT int PM1610Drv_SetHistoryStep(int seconds) { return drv_set_int("HistoryStep", seconds); }
EXPORT int PM1610Drv_GetHistoryStep(int *seconds) { return drv_get_int("HistoryStep", 60, seconds); }

EXPORT int PM1610Drv_SetFactor(int number, double factor)
{
    char name[16];
    snprintf(name, sizeof(name), "Factor%d", number);
    return drv_set_double(name, factor);
}

EXPORT int PM1610Drv_GetFactor(int number, double *factor)
{
    char name[16];
    snprintf(name, sizeof(name), "Factor%d", number);
    return drv_get_double(name, 1, factor);
}

EXPORT int PM1610Drv_SetLocks(unsigned char locks, unsigned char mask)
{
    int current;
    if (!drv_get_int("Locks", 0, &current))
        return 0;
    return drv_set_int("Locks", (current & ~mask) | (locks & mask));
}

EXPORT int PM1610Drv_GetLocks(unsigned char *locks, unsigned char mask)
{
    int current;
    if (!drv_get_int("Locks", 0, &current))
        return 0;
    *locks = (unsigned char)(current & mask);
    return 1;
}

EXPORT int PM1610Drv_GetHistoryCount(int *count)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    drv_event *events;
    *count = drv_events(device, &events);
    free(events);
    return drv_done(&state, 0);
}

/* Fills the caller's buffer, sized for *count records, from record number first on. */
EXPORT int PM1610Drv_GetHistory(int first, int *count, void **buffer)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    drv_event *events;
    int total = drv_events(device, &events), written = 0;
    for (int number = first; number < total && written < *count; number++, written++)
        drv_fill_record((char *)*buffer + written * DRV_RECORD_SIZE, number, &events[number], device);
    *count = written;
    free(events);
    return drv_done(&state, 0);
}

EXPORT int PM1610Drv_GetReadHistoryProgress(void)
{
    return 0; /* the whole history is read at once */
}

EXPORT int PM1610Drv_ClearHistory(void)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    device->record_count = 0;
    return drv_done(&state, 1);
}

/* The dose since the last reset; TotalDose keeps counting (it starts as the dose). */
EXPORT int PM1610Drv_ResetDose(void)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    sim_set_param_double(device, "TotalDose", sim_param_double(device, "TotalDose", device->dose));
    device->dose = 0;
    return drv_done(&state, 1);
}

EXPORT int PM1610Drv_StartBootLoader(void)
{
    return drv_error("The simulated device has no boot loader");
}

EXPORT int PM1610Drv_LoadDefaultSettings(void)
{
    sim_state state;
    sim_device *device = drv_device(&state);
    if (!device)
        return 0;
    for (size_t s = 0; s < sizeof(_SETTINGS) / sizeof(_SETTINGS[0]); s++)
        sim_remove_param(device, _SETTINGS[s]);
    return drv_done(&state, 1);
}

EXPORT int PM1610Drv_TurnOff(void)
{
    if (!drv_set_text("Power", "off"))
        return 0;
    _SERIAL[0] = 0;
    return 1;
}
