/* Stand-in support, not the project's code: reads and writes the RDT_DEVICES file for the native
 * driver stand-ins, the same format as DeviceState.cs (see device_state.h and README.md). */
#define _GNU_SOURCE
#include "device_state.h"
#include <locale.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

static const char *FILE_PATH(void)
{
    const char *path = getenv("RDT_DEVICES");
    return path && *path ? path : NULL;
}

/* Numbers in the file always use the invariant form (a point), whatever the process locale. */
static locale_t C_LOCALE(void)
{
    static locale_t c;
    if (!c)
        c = newlocale(LC_ALL_MASK, "C", (locale_t)0);
    return c;
}

/* The shortest text that reads back as the same double, like .NET's "R". */
static void FORMAT_DOUBLE(double value, char *text, size_t size)
{
    for (int digits = 15; digits <= 17; digits++)
    {
        snprintf(text, size, "%.*g", digits, value);
        if (strtod(text, NULL) == value)
            return;
    }
}

static void COPY(char *target, size_t size, const char *source)
{
    snprintf(target, size, "%s", source);
}

static sim_device *ADD_DEVICE(sim_state *state, const char *model, const char *serial)
{
    state->devices = realloc(state->devices, sizeof(sim_device) * (state->count + 1));
    sim_device *device = &state->devices[state->count++];
    memset(device, 0, sizeof(*device));
    COPY(device->model, sizeof(device->model), model);
    COPY(device->serial, sizeof(device->serial), serial);
    return device;
}

void sim_load(sim_state *state)
{
    memset(state, 0, sizeof(*state));
    const char *path = FILE_PATH();
    FILE *file = path ? fopen(path, "r") : NULL;
    if (!file)
        return;
    locale_t previous = uselocale(C_LOCALE());
    sim_device *device = NULL;
    char line[4096];
    while (fgets(line, sizeof(line), file))
    {
        char *hash = strchr(line, '#');
        if (hash)
            *hash = 0;
        char *fields[128];
        int count = 0;
        char *rest = NULL;
        for (char *token = strtok_r(line, " \t\r\n", &rest); token && count < 128; token = strtok_r(NULL, " \t\r\n", &rest))
            fields[count++] = token;
        if (count == 0)
            continue;
        if (strcmp(fields[0], "device") == 0 && count >= 3)
            device = ADD_DEVICE(state, fields[1], fields[2]);
        else if (!device || count < 2)
            continue;
        else if (strcmp(fields[0], "dose") == 0)
            device->dose = strtod(fields[1], NULL);
        else if (strcmp(fields[0], "clock") == 0)
            device->clock = strtod(fields[1], NULL);
        else if (strcmp(fields[0], "param") == 0)
        {
            char value[960] = "";
            for (int i = 2; i < count; i++)
            {
                if (i > 2)
                    strncat(value, " ", sizeof(value) - strlen(value) - 1);
                strncat(value, fields[i], sizeof(value) - strlen(value) - 1);
            }
            sim_set_param(device, fields[1], value);
        }
        else if (strcmp(fields[0], "record") == 0 && count >= 3)
        {
            device->records = realloc(device->records, sizeof(sim_record) * (device->record_count + 1));
            sim_record *record = &device->records[device->record_count++];
            record->time = sim_parse_time(fields[1]);
            COPY(record->type, sizeof(record->type), fields[2]);
            record->value = count > 3 ? strtod(fields[3], NULL) : 0;
        }
    }
    uselocale(previous);
    fclose(file);
}

void sim_save(const sim_state *state)
{
    const char *path = FILE_PATH();
    FILE *file = path ? fopen(path, "w") : NULL;
    if (!file)
        return;
    locale_t previous = uselocale(C_LOCALE());
    char number[40], time_text[24];
    for (int d = 0; d < state->count; d++)
    {
        const sim_device *device = &state->devices[d];
        fprintf(file, "device %s %s\n", device->model, device->serial);
        FORMAT_DOUBLE(device->dose, number, sizeof(number));
        fprintf(file, "dose %s\n", number);
        FORMAT_DOUBLE(device->clock, number, sizeof(number));
        fprintf(file, "clock %s\n", number);
        for (int p = 0; p < device->param_count; p++)
            fprintf(file, "param %s %s\n", device->params[p].name, device->params[p].value);
        for (int r = 0; r < device->record_count; r++)
        {
            sim_format_time(device->records[r].time, time_text);
            FORMAT_DOUBLE(device->records[r].value, number, sizeof(number));
            fprintf(file, "record %s %s %s\n", time_text, device->records[r].type, number);
        }
        fprintf(file, "\n");
    }
    uselocale(previous);
    fclose(file);
}

void sim_free(sim_state *state)
{
    for (int d = 0; d < state->count; d++)
    {
        free(state->devices[d].records);
        free(state->devices[d].params);
    }
    free(state->devices);
    memset(state, 0, sizeof(*state));
}

sim_device *sim_find(sim_state *state, const char *model, const char *serial)
{
    for (int d = 0; d < state->count; d++)
        if (strcmp(state->devices[d].model, model) == 0 && (!serial || strcmp(state->devices[d].serial, serial) == 0))
            return &state->devices[d];
    return NULL;
}

const char *sim_param(const sim_device *device, const char *name, const char *by_default)
{
    for (int p = 0; p < device->param_count; p++)
        if (strcmp(device->params[p].name, name) == 0)
            return device->params[p].value;
    return by_default;
}

double sim_param_double(const sim_device *device, const char *name, double by_default)
{
    const char *value = sim_param(device, name, NULL);
    if (!value)
        return by_default;
    locale_t previous = uselocale(C_LOCALE());
    double result = strtod(value, NULL);
    uselocale(previous);
    return result;
}

void sim_set_param(sim_device *device, const char *name, const char *value)
{
    int p = 0;
    while (p < device->param_count && strcmp(device->params[p].name, name) != 0)
        p++;
    if (p == device->param_count)
    {
        device->params = realloc(device->params, sizeof(sim_parameter) * ++device->param_count);
        COPY(device->params[p].name, sizeof(device->params[p].name), name);
    }
    COPY(device->params[p].value, sizeof(device->params[p].value), value);
}

void sim_set_param_double(sim_device *device, const char *name, double value)
{
    char number[40];
    locale_t previous = uselocale(C_LOCALE());
    FORMAT_DOUBLE(value, number, sizeof(number));
    uselocale(previous);
    sim_set_param(device, name, number);
}

void sim_remove_param(sim_device *device, const char *name)
{
    for (int p = 0; p < device->param_count; p++)
        if (strcmp(device->params[p].name, name) == 0)
        {
            memmove(&device->params[p], &device->params[p + 1], sizeof(sim_parameter) * (device->param_count - p - 1));
            device->param_count--;
            return;
        }
}

long long sim_now(const sim_device *device)
{
    return (long long)time(NULL) + (long long)device->clock;
}

long long sim_filetime(long long unix_time)
{
    return (unix_time + 11644473600LL) * 10000000LL;
}

long long sim_unix_time(long long filetime)
{
    return filetime / 10000000LL - 11644473600LL;
}

long long sim_parse_time(const char *text)
{
    struct tm tm;
    memset(&tm, 0, sizeof(tm));
    if (sscanf(text, "%d-%d-%dT%d:%d:%d", &tm.tm_year, &tm.tm_mon, &tm.tm_mday, &tm.tm_hour, &tm.tm_min, &tm.tm_sec) != 6)
        return 0;
    tm.tm_year -= 1900;
    tm.tm_mon -= 1;
    return (long long)timegm(&tm);
}

void sim_format_time(long long unix_time, char *text)
{
    time_t t = (time_t)unix_time;
    struct tm tm;
    gmtime_r(&t, &tm);
    strftime(text, 20, "%Y-%m-%dT%H:%M:%S", &tm);
}
