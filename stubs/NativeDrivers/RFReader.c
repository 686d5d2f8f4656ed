/* Stand-in for RFReader.dll, the native library of the radio reader that reads PM1610 dosimeters
 * (003 RF/RfDetector.cs and RF2.RFReader), built as bin/libRFReader.so. The reader is there while
 * the RDT_DEVICES file exists; it reaches the PM1610s that carry an RF tag ("param RFID"), so a
 * PM1610 without one is only read through its USB driver. A tag is read when it has a reading that
 * the reader has not reported yet: the first time, and again once its dose or its last "rate"
 * record has changed; otherwise the read finds no tag. Each reading takes the next such
 * "device PM1610 ..." in the file, in turn: its serial number, its RFID, its dose and the rate of
 * its last "rate" record (0 without one), in tenths of uSv and uSv/h (RfDetector.writeRF divides them
 * by 10 into the program's units). Strings are 8-bit (CharSet.Auto under Mono); the RF2 buffers are
 * StringBuilders of the default capacity, so at most 15 characters. */
#include "device_state.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

static int _NEXT;

/* RF.RfDeviceData */
typedef struct
{
    char device_number[255];
    double dose_rate;
    double dose;
} rf_device_data;

/* What the reader last reported of each tag (serial number and RFID). */
typedef struct
{
    char serial[64], rfid[64];
    double dose, rate;
    long long rate_time;
} reported;

static reported _REPORTED[256];
static int _REPORTED_COUNT;

/* 1 when the tag has a reading that was not reported yet, which is then noted as reported. */
static int NEW_READING(const sim_device *device, const char *rfid, const sim_record *rate)
{
    reported now;
    memset(&now, 0, sizeof(now));
    snprintf(now.serial, sizeof(now.serial), "%s", device->serial);
    snprintf(now.rfid, sizeof(now.rfid), "%s", rfid);
    now.dose = device->dose;
    now.rate = rate ? rate->value : 0;
    now.rate_time = rate ? rate->time : 0;
    int i = 0;
    while (i < _REPORTED_COUNT && (strcmp(_REPORTED[i].serial, now.serial) != 0 || strcmp(_REPORTED[i].rfid, now.rfid) != 0))
        i++;
    if (i < _REPORTED_COUNT && _REPORTED[i].dose == now.dose && _REPORTED[i].rate == now.rate && _REPORTED[i].rate_time == now.rate_time)
        return 0;
    if (i == _REPORTED_COUNT && _REPORTED_COUNT < (int)(sizeof(_REPORTED) / sizeof(_REPORTED[0])))
        _REPORTED_COUNT++;
    if (i < _REPORTED_COUNT)
        _REPORTED[i] = now;
    return 1;
}

/* The next PM1610 in turn with a reading not yet reported; 0 when there is none. */
static int READ(char *serial, size_t serial_size, char *rfid, size_t rfid_size, double *rate, double *dose)
{
    sim_state state;
    sim_load(&state);
    int found = 0;
    for (int tries = 0; tries < state.count && !found; tries++)
    {
        sim_device *device = &state.devices[_NEXT++ % state.count];
        if (strcmp(device->model, "PM1610") != 0 || !sim_param(device, "RFID", NULL))
            continue;
        const sim_record *last_rate = NULL;
        for (int r = 0; r < device->record_count; r++)
            if (strcasecmp(device->records[r].type, "rate") == 0)
                last_rate = &device->records[r];
        if (!NEW_READING(device, sim_param(device, "RFID", ""), last_rate))
            continue;
        snprintf(serial, serial_size, "%s", device->serial);
        if (rfid)
            snprintf(rfid, rfid_size, "%s", sim_param(device, "RFID", ""));
        *dose = device->dose * 10;
        *rate = last_rate ? last_rate->value * 10 : 0;
        found = 1;
    }
    sim_free(&state);
    return found;
}

static int READER_PRESENT(void)
{
    const char *path = getenv("RDT_DEVICES");
    return path && access(path, R_OK) == 0;
}

EXPORT void RFReader_InitLibrary(void)
{
    _NEXT = 0;
}

EXPORT void RFReader_CloseLibrary(void)
{
}

EXPORT int RFReader_GetDeviceData(rf_device_data *data)
{
    memset(data, 0, sizeof(*data));
    return READER_PRESENT() && READ(data->device_number, sizeof(data->device_number), NULL, 0, &data->dose_rate, &data->dose);
}

EXPORT int OpenDevice(void)
{
    return READER_PRESENT();
}

EXPORT int CloseDevice(void)
{
    return 1;
}

EXPORT int GetDeviceData(char *serial, char *rfid, double *rate, double *dose)
{
    *rate = *dose = -1;
    serial[0] = rfid[0] = 0;
    return READER_PRESENT() && READ(serial, 16, rfid, 16, rate, dose);
}
