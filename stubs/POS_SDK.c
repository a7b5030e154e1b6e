/* Stand-in for POS_SDK.dll, the vendor's native library for SPRT receipt printers, which drives a
 * physical printer and cannot be had here. It plays one printer attached to this machine: the file
 * named by PRINTER_STUB_DEVICE, to which every command received on the open handle appends one
 * line, "Function arg,arg,...". Unset or empty: no printer is attached. Calls return the SDK's
 * codes: 0 for success, -1 for a bad argument, -2 for a handle that is not open, -10000 when the
 * printer takes no data (the file cannot be written, as /dev/full). */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>

#define SDK_SUCCESS 0
#define PARAMERR -1
#define NOPORT -2
#define OTHERERR -10000

static int open_handle = -1, last_handle = -1;

/* Appends one line to the device file when the handle is the open one and the file takes it. */
static int put(int handle, const char *format, ...)
{
    const char *path = getenv("PRINTER_STUB_DEVICE");
    FILE *device = handle >= 0 && handle == open_handle && path && *path ? fopen(path, "a") : NULL;
    va_list args;
    if (!device)
        return NOPORT;
    va_start(args, format);
    vfprintf(device, format, args);
    va_end(args);
    fputc('\n', device);
    return fclose(device) == 0 ? SDK_SUCCESS : OTHERERR;
}

/* Opens the port string of the given type; a handle of 0 or more, or a negative code. */
int POS_Port_OpenA(const char *port, int type, int to_file, const char *file_path)
{
    const char *path = getenv("PRINTER_STUB_DEVICE");
    if (!port)
        return PARAMERR;
    if (!path || !*path)
        return NOPORT;
    open_handle = ++last_handle;
    put(open_handle, "POS_Port_OpenA %s,%d,%d,%s", port, type, to_file, file_path ? file_path : "");
    return open_handle;
}

int POS_Port_Close(int printer)
{
    int result = put(printer, "POS_Port_Close");
    if (result == SDK_SUCCESS)
        open_handle = -1;
    return result;
}

int POS_Control_SetRotaryPrint(int printer, int rotary) { return put(printer, "POS_Control_SetRotaryPrint %d", rotary); }
int POS_Control_OppositeColor(int printer, int opposite) { return put(printer, "POS_Control_OppositeColor %d", opposite); }
int POS_Control_SetInvertedPrint(int printer, int inverted) { return put(printer, "POS_Control_SetInvertedPrint %d", inverted); }
int POS_Control_AlignType(int printer, int align) { return put(printer, "POS_Control_AlignType %d", align); }
int POS_Control_SetPrintFontC(int printer, int italic, int tilt, int bold_width) { return put(printer, "POS_Control_SetPrintFontC %d,%d,%d", italic, tilt, bold_width); }
int POS_Control_ReSet(int printer) { return put(printer, "POS_Control_ReSet"); }

int POS_Output_PrintFontStringA(int printer, int font_type, int x, int y, int align, int length, const char *text)
{
    if (!text || length < 0)
        return PARAMERR;
    return put(printer, "POS_Output_PrintFontStringA %d,%d,%d,%d,%d,%s", font_type, x, y, align, length, text);
}
