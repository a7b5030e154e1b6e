/* Stand-in for YkPosdll.dll, the vendor's native library for YK receipt printers, which drives a
 * physical printer and cannot be had here. It plays one printer attached to this machine: the file
 * named by PRINTER_STUB_DEVICE, to which every command received on the open device appends one
 * line, "Function arg,arg,...". Unset or empty: no printer is attached and every call fails.
 * Every function returns 0 on success and -1 on failure. */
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

#define SEND(...) (opened && put(__VA_ARGS__) ? 0 : -1)

int YkOpenDevice(int iport, int baud)
{
    opened = put("YkOpenDevice %d,%d", iport, baud);
    return opened ? 0 : -1;
}

int YkCloseDevice(void)
{
    int result = SEND("YkCloseDevice");
    opened = 0;
    return result;
}

int YkIsConnected(void) { return SEND("YkIsConnected"); }
int YkInitPrinter(void) { return SEND("YkInitPrinter"); }
int YkPrintStr(const char *pstr) { return SEND("YkPrintStr %s", pstr); }
int YkFeedPaper(void) { return SEND("YkFeedPaper"); }
int YkGetStatus(unsigned char n) { return SEND("YkGetStatus %d", n); }
int YkGetPrinterStatus(unsigned char n) { return SEND("YkGetPrinterStatus %d", n); }
int YkPrintRasterBmp(const char *file) { return SEND("YkPrintRasterBmp %s", file); }
int YkPrintBitmap(const char *file, int m) { return SEND("YkPrintBitmap %s,%d", file, m); }
int YkPrintBarCode(int m, int n, const char *barcode) { return SEND("YkPrintBarCode %d,%d,%s", m, n, barcode); }
int YkCutPaper(int m, int n) { return SEND("YkCutPaper %d,%d", m, n); }
int YkSetCashBoxDriveMode(int m, int t1, int t2) { return SEND("YkSetCashBoxDriveMode %d,%d,%d", m, t1, t2); }
