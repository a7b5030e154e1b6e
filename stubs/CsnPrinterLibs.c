/* Stand-in for CsnPrinterLibs.dll, the vendor's native library for Csn receipt printers, which
 * drives a physical printer and cannot be had here. It plays one USB printer attached to this
 * machine: the file named by PRINTER_STUB_DEVICE, which is also the printer's name. Every command
 * received on the selected open port appends one line, "Function arg,arg,...". Unset or empty: no
 * printer is attached. */
#include <iconv.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static int open_port, last_port, selected_port;

static const char *device_name(void)
{
    const char *path = getenv("PRINTER_STUB_DEVICE");
    return path && *path ? path : NULL;
}

/* Appends one line to the device file when the port is the open one; 0 otherwise. */
static int put(int port, const char *format, ...)
{
    FILE *device = port && port == open_port && device_name() ? fopen(device_name(), "a") : NULL;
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

/* Writes the attached printer's name, NUL-separated, and returns the count of names. */
int Port_EnumUSB(char *buffer, int length)
{
    const char *name = device_name();
    if (!name || (int)strlen(name) + 2 > length)
        return 0;
    memset(buffer, 0, length);
    strcpy(buffer, name);
    return 1;
}

int Port_OpenUSBIO(const char *name)
{
    if (!device_name() || !name || strcmp(name, device_name()) != 0)
        return 0;
    open_port = ++last_port;
    put(open_port, "Port_OpenUSBIO %s", name);
    return open_port;
}

int Port_SetPort(int port)
{
    if (!put(port, "Port_SetPort %d", port))
        return 0;
    selected_port = port;
    return 1;
}

int Port_ClosePort(int port)
{
    int result = put(port, "Port_ClosePort %d", port);
    if (port == open_port)
        open_port = 0;
    return result;
}

int Pos_Reset(void) { return put(selected_port, "Pos_Reset"); }
int Pos_Align(int align) { return put(selected_port, "Pos_Align %d", align); }
int Pos_Feed_N_Line(int lines) { return put(selected_port, "Pos_Feed_N_Line %d", lines); }
int Pos_FullCutPaper(void) { return put(selected_port, "Pos_FullCutPaper"); }
int Pos_KiskOutDrawer(int drawer, int on_time, int off_time) { return put(selected_port, "Pos_KiskOutDrawer %d,%d,%d", drawer, on_time, off_time); }

/* The text comes as a zero-terminated UTF-16 string and is written as UTF-8. */
int Pos_Text(const unsigned short *text, int encoding, int x, int width_times, int height_times, int font_type, int font_style)
{
    size_t length = 0, left;
    char *in = (char *)text, *utf8, *out;
    iconv_t converter = iconv_open("UTF-8", "UTF-16LE");
    int result;
    while (text[length])
        length++;
    length *= 2;
    left = length * 2;
    out = utf8 = calloc(left + 1, 1);
    iconv(converter, &in, &length, &out, &left);
    iconv_close(converter);
    result = put(selected_port, "Pos_Text %s,%d,%d,%d,%d,%d,%d", utf8, encoding, x, width_times, height_times, font_type, font_style);
    free(utf8);
    return result;
}
