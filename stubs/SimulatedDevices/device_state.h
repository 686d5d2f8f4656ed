/* Stand-in support, not the project's code: the C twin of DeviceState.cs for the native driver
 * stand-ins (PM1610drv, PM1211drv, RFReader). It reads and writes the RDT_DEVICES file in the same
 * format (README.md); every change is written straight back, so a second read shows it. */
#ifndef DEVICE_STATE_H
#define DEVICE_STATE_H

typedef struct
{
    long long time; /* seconds since 1970, UTC */
    char type[32];
    double value;
} sim_record;

typedef struct
{
    char name[64];
    char value[960];
} sim_parameter;

typedef struct
{
    char model[32];
    char serial[64];
    double dose;  /* accumulated dose, uSv */
    double clock; /* seconds the device's clock is ahead of the machine's */
    int param_count;
    sim_parameter *params;
    int record_count;
    sim_record *records;
} sim_device;

typedef struct
{
    int count;
    sim_device *devices;
} sim_state;

/* Reads the file named by RDT_DEVICES; an unset variable or a missing file gives no devices. */
void sim_load(sim_state *state);
/* Writes every device back to the file. */
void sim_save(const sim_state *state);
void sim_free(sim_state *state);
/* The device with this model and serial, or with serial NULL the first one of the model. */
sim_device *sim_find(sim_state *state, const char *model, const char *serial);
const char *sim_param(const sim_device *device, const char *name, const char *by_default);
double sim_param_double(const sim_device *device, const char *name, double by_default);
void sim_set_param(sim_device *device, const char *name, const char *value);
void sim_set_param_double(sim_device *device, const char *name, double value);
void sim_remove_param(sim_device *device, const char *name);
/* The device's clock, seconds since 1970, UTC. */
long long sim_now(const sim_device *device);
/* Seconds since 1970 as a Windows FILETIME (100 ns steps since 1601, UTC) and back. */
long long sim_filetime(long long unix_time);
long long sim_unix_time(long long filetime);
/* "yyyy-MM-ddTHH:mm:ss" (UTC) to seconds since 1970 and back; buffer of 20 chars or more. */
long long sim_parse_time(const char *text);
void sim_format_time(long long unix_time, char *text);

#endif
