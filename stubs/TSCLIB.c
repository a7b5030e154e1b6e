/* Stand-in for TSCLIB.dll, the vendor's native library for TSC label printers, which drives a
 * physical printer and cannot be had here. It plays one printer attached to this machine: the file
 * named by PRINTER_STUB_DEVICE, to which every command received on the open port appends one line,
 * "Function arg,arg,...". Unset or empty: no printer is attached. Calls return 1 on success and 0
 * on failure. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>

static int opened;

/* Appends one line to the device file; 0 when no printer is attached. */
static int put(const char *format, ...)
{
    const char *path = getenv("PRINTER_STUB_DEVICE");
    FILE *device = path && *path ? fopen(path, "a") : NULL;
    va_list args;
    if (!device)
        return 0;
    va_start(args, format);
    vfprintf(device, format, args);
    va_end(args);
    fputc('\n', device);
    fclose(device);
    return 1;
}

#define SEND(...) (opened && put(__VA_ARGS__))

/* Opens the attached printer and records the name it was asked for. */
int openport(const char *printer_name)
{
    opened = put("openport %s", printer_name ? printer_name : "");
    return opened;
}

int closeport(void)
{
    int result = SEND("closeport");
    opened = 0;
    return result;
}

int setup(const char *width, const char *height, const char *speed, const char *density, const char *sensor, const char *vertical, const char *offset)
{
    return SEND("setup %s,%s,%s,%s,%s,%s,%s", width, height, speed, density, sensor, vertical, offset);
}

int clearbuffer(void) { return SEND("clearbuffer"); }
int sendcommand(const char *command) { return SEND("sendcommand %s", command); }

int windowsfont(int x, int y, int font_height, int rotation, int font_style, int font_underline, const char *face_name, const char *content)
{
    return SEND("windowsfont %d,%d,%d,%d,%d,%d,%s,%s", x, y, font_height, rotation, font_style, font_underline, face_name, content);
}

int barcode(const char *x, const char *y, const char *type, const char *height, const char *readable, const char *rotation, const char *narrow, const char *wide, const char *code)
{
    return SEND("barcode %s,%s,%s,%s,%s,%s,%s,%s,%s", x, y, type, height, readable, rotation, narrow, wide, code);
}

int printlabel(const char *sets, const char *copies) { return SEND("printlabel %s,%s", sets, copies); }
