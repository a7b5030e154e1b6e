/* Stand-in for autoreplyprint.dll, the vendor's native library for TC35/A9 receipt and label
 * printers, which drives a physical printer and cannot be had here. It plays one USB printer
 * attached to this machine: the file named by PRINTER_STUB_DEVICE, which is also the printer's
 * name. Every command received on the open handle appends one line, "Function arg,arg,...".
 * Unset or empty: no printer is attached. Calls return 1 on success and 0 on failure. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static uintptr_t open_handle, last_handle;

static const char *device_name(void)
{
    const char *path = getenv("PRINTER_STUB_DEVICE");
    return path && *path ? path : NULL;
}

/* Appends one line to the device file when the handle is the open one; 0 otherwise. */
static int put(uintptr_t handle, const char *format, ...)
{
    FILE *device = handle && handle == open_handle && device_name() ? fopen(device_name(), "a") : NULL;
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

int CP_Port_EnumUsb(char *buffer, int length)
{
    const char *name = device_name();
    if (!name || (int)strlen(name) + 2 > length)
        return 0;
    memset(buffer, 0, length);
    strcpy(buffer, name);
    return 1;
}

uintptr_t CP_Port_OpenUsb(const char *name, int autoreply_mode)
{
    if (!device_name() || !name || strcmp(name, device_name()) != 0)
        return 0;
    open_handle = ++last_handle;
    put(open_handle, "CP_Port_OpenUsb %s,%d", name, autoreply_mode);
    return open_handle;
}

int CP_Port_Close(uintptr_t h)
{
    int result = put(h, "CP_Port_Close");
    if (h == open_handle)
        open_handle = 0;
    return result;
}

int CP_Pos_SetMultiByteMode(uintptr_t h) { return put(h, "CP_Pos_SetMultiByteMode"); }
int CP_Pos_SetMultiByteEncoding(uintptr_t h, int encoding) { return put(h, "CP_Pos_SetMultiByteEncoding %d", encoding); }
int CP_Pos_KickOutDrawer(uintptr_t h, int drawer, int on_ms, int off_ms) { return put(h, "CP_Pos_KickOutDrawer %d,%d,%d", drawer, on_ms, off_ms); }
int CP_Page_SelectPageModeEx(uintptr_t h, int hu, int vu, int x, int y, int w, int ht) { return put(h, "CP_Page_SelectPageModeEx %d,%d,%d,%d,%d,%d", hu, vu, x, y, w, ht); }
int CP_Page_DrawBox(uintptr_t h, int x, int y, int w, int ht, int border, int color) { return put(h, "CP_Page_DrawBox %d,%d,%d,%d,%d,%d", x, y, w, ht, border, color); }
int CP_Page_DrawTextInUTF8(uintptr_t h, int x, int y, const char *text) { return put(h, "CP_Page_DrawTextInUTF8 %d,%d,%s", x, y, text); }
int CP_Page_PrintPage(uintptr_t h) { return put(h, "CP_Page_PrintPage"); }
int CP_Page_ExitPageMode(uintptr_t h) { return put(h, "CP_Page_ExitPageMode"); }
int CP_Label_PageBegin(uintptr_t h, int x, int y, int w, int ht, int rotation) { return put(h, "CP_Label_PageBegin %d,%d,%d,%d,%d", x, y, w, ht, rotation); }
int CP_Label_DrawBox(uintptr_t h, int x, int y, int w, int ht, int border, int color) { return put(h, "CP_Label_DrawBox %d,%d,%d,%d,%d,%d", x, y, w, ht, border, color); }
int CP_Label_DrawText(uintptr_t h, int x, int y, int size, int style, const char *text) { return put(h, "CP_Label_DrawText %d,%d,%d,%d,%s", x, y, size, style, text); }

int CP_Label_DrawBarcode(uintptr_t h, int x, int y, int type, int text_position, int height, int unit_width, int rotation, const char *barcode)
{
    return put(h, "CP_Label_DrawBarcode %d,%d,%d,%d,%d,%d,%d,%s", x, y, type, text_position, height, unit_width, rotation, barcode);
}

/* The image is written as its byte count, with the box that it is drawn in. */
int CP_Label_DrawImageFromData(uintptr_t h, int x, int y, int w, int ht, const unsigned char *data, int size, int binarization, int compression)
{
    return put(h, "CP_Label_DrawImageFromData %d,%d,%d,%d,%d,%d,%d", x, y, w, ht, size, binarization, compression);
}

int CP_Label_PagePrint(uintptr_t h, int copies) { return put(h, "CP_Label_PagePrint %d", copies); }
