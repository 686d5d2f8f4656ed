/* Stand-in support, not the project's code: what the two dosimeter driver stand-ins (PM1610drv.c,
 * PM1211drv.c) share. Both answer the PM1610Drv_* calls of their wrapper from a simulated
 * dosimeter in the RDT_DEVICES file; driver.c holds the calls that are alike in both. */
#ifndef DRIVER_H
#define DRIVER_H

#include "device_state.h"

#define EXPORT __attribute__((visibility("default")))

/* Set by each driver: the model it simulates, its event names in code order (the record types it
 * understands, beside "dose" and "rate"), the code of a periodic measurement, the size of one
 * history record and how to fill it. */
extern const char *const DRV_MODEL;
extern const char *const DRV_EVENT_NAMES[];
extern const int DRV_EVENT_COUNT;
extern const int DRV_BACKGROUND;
extern const int DRV_RECORD_SIZE;

/* One history record as the device keeps it: dose uSv and rate uSv/h counted up to that time. */
typedef struct
{
    long long time;
    int code;
    double dose;
    double rate;
} drv_event;

void drv_fill_record(void *record, int number, const drv_event *event, const sim_device *device);

/* Loads the state and returns the device on the open port; NULL, with the error text set, when no
 * port is open or the device is gone. */
sim_device *drv_device(sim_state *state);
/* Writes the state back when changed, frees it and returns 1. */
int drv_done(sim_state *state, int changed);
int drv_error(const char *text);
/* Opens the port: the first switched-on device of the model answers on it. */
int drv_init_port(const char *port);
/* Gives the device on the open port another serial number. */
int drv_set_serial(const char *serial);
/* The device's records in driver form; the caller frees the list. */
int drv_events(const sim_device *device, drv_event **events);
int drv_get_int(const char *name, int by_default, int *value);
int drv_set_int(const char *name, int value);
int drv_get_double(const char *name, double by_default, double *value);
int drv_set_double(const char *name, double value);
int drv_get_text(const char *name, const char *by_default, char *text);
int drv_set_text(const char *name, const char *text);
int drv_get_date(const char *name, long long *filetime);
int drv_set_date(const char *name, long long filetime);

#endif
