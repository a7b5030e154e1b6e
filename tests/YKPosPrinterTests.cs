/*
 * Checks YKPosPrinter against the device log. A receipt opens the device, prints, cuts and closes;
 * the cash drawer opens only with a device attached; barcode and bitmap calls reach a device
 * opened beforehand; and status calls return 0 while open and -1 after closing.
 */
using System.Text;
using RennoFen.Retail.Printer.YKPos;
using Xunit;

namespace RennoFen.Retail.Printer.Tests
{
    public class YKPosPrinterTests : StubDevice
    {
        private readonly YKPosPrinter printer = YKPosPrinter.GetInstance();

        [Fact]
        public void PrintText_OpensPrintsCutsAndCloses()
        {
            string message = null;
            Assert.True(printer.PrintText(new StringBuilder("Total 12.50\r\nThanks"), 9, ref message));
            Assert.Equal("打印完成", message);
            // The CRLF in the text splits the YkPrintStr entry over two log lines.
            Assert.Equal(new[] { "YkOpenDevice 13,0", "YkPrintStr Total 12.50", "Thanks", "YkCutPaper 66,0", "YkCloseDevice" }, Sent);
        }

        [Fact]
        public void OpenCashDrawerEx_OpensOnlyWithPrinter()
        {
            string message = null;
            Assert.True(printer.OpenCashDrawerEx(ref message));
            Assert.Equal("打开钱箱成功", message);
            // The drawer is driven with 0,150,250.
            Assert.Contains("YkSetCashBoxDriveMode 0,150,250", Sent);

            Attach(false);
            Assert.False(printer.OpenCashDrawerEx(ref message));
            Assert.Equal("打开钱箱失败", message);
        }

        [Fact]
        public void BarcodeAndBitmaps_ReachTheOpenDevice()
        {
            // OpenDevice and CloseDevice are called separately here, so the log shows one open and
            // one close around all three prints.
            Assert.Equal(0, printer.OpenDevice());
            Assert.Equal(0, printer.PrintBarCode(new StringBuilder("6901234567892")));
            Assert.Equal(0, printer.PrintBitmap(new StringBuilder("/tmp/logo.bmp")));
            Assert.Equal(0, printer.PrintRasterBmp(new StringBuilder("/tmp/raster.bmp")));
            printer.CloseDevice();
            Assert.Equal(new[] { "YkOpenDevice 13,0", "YkPrintBarCode 72,13,6901234567892", "YkPrintBitmap /tmp/logo.bmp,33", "YkPrintRasterBmp /tmp/raster.bmp", "YkCloseDevice" }, Sent);
        }

        [Fact]
        public void Status_TellsOpenPrinterFromNone()
        {
            printer.OpenDevice();
            Assert.Equal(new[] { 0, 0, 0 }, new[] { printer.IsConnected(), printer.GetStatus(1), printer.GetPrinterStatus(1) });
            printer.CloseDevice();
            // After CloseDevice each status call returns -1, though the device file is still
            // attached.
            Assert.Equal(new[] { -1, -1, -1 }, new[] { printer.IsConnected(), printer.GetStatus(1), printer.GetPrinterStatus(1) });
        }
    }
}
