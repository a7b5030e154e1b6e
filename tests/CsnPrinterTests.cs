/*
 * Checks that CsnPrinter opens the attached device by name, selects the port, sends its commands
 * in order and closes it. It also checks that each call fails once no device is attached. The
 * device file, Sent and Attach come from StubDevice.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using RennoFen.Retail.Printer.CaShiNo;
using Xunit;

namespace RennoFen.Retail.Printer.Tests
{
    public class CsnPrinterTests : StubDevice
    {
        private readonly CsnPrinter printer = CsnPrinter.GetInstance();
        private string message;

        /// <summary>The lines sent, with the port number that the open handed out left off.</summary>
        private string[] SentToPort => Array.ConvertAll(Sent, line => Regex.Replace(line, @"^(Port_\w+Port) \d+$", "$1"));

        [Fact]
        public void PrintText_SendsTheWholeTextThenFeedsAndCuts()
        {
            Assert.True(printer.PrintText(new StringBuilder("Total 12.50\r\n谢谢惠顾"), 9, ref message));
            Assert.Equal("打印完成", message);
            // The text's CRLF splits the logged Pos_Text entry over two lines, so the trailing
            // arguments ,0,-2,0,0,0,0 follow 谢谢惠顾 on the second line.
            Assert.Equal(new[] { "Port_OpenUSBIO " + Device, "Port_SetPort", "Pos_Reset", "Pos_Align 0", "Pos_Text Total 12.50", "谢谢惠顾,0,-2,0,0,0,0", "Pos_Feed_N_Line 3", "Pos_FullCutPaper", "Port_ClosePort" }, SentToPort);

            // Clearing PRINTER_STUB_DEVICE detaches the printer, so the next call must fail with
            // the startup message asserted below.
            Attach(false);
            Assert.False(printer.PrintText(new StringBuilder("lost"), 9, ref message));
            Assert.Equal("Csn打印服务启动失败（Port_EnumUSB不存在）", message);
        }

        [Fact]
        public void OpenCashDrawerEx_KicksOnAnOpenPort()
        {
            Assert.True(printer.OpenCashDrawerEx(ref message));
            Assert.Equal("打开钱箱成功", message);
            Assert.Equal(new[] { "Port_OpenUSBIO " + Device, "Port_SetPort", "Pos_KiskOutDrawer 0,20,60", "Port_ClosePort" }, SentToPort);

            Attach(false);
            Assert.False(printer.OpenCashDrawerEx(ref message));
        }
    }
}
