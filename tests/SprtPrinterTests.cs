/*
 * Checks SprtPrinter's static PrintText against the device log. It covers the port string built
 * from the name and baud, the port type chosen from the name, the fixed mode commands sent before
 * the text, and three failures: no device, a null port name, and a device that refuses writes.
 */
using System.Text;
using RennoFen.Retail.Printer.SPRT;
using Xunit;

namespace RennoFen.Retail.Printer.Tests
{
    public class SprtPrinterTests : StubDevice
    {
        private string message;

        [Fact]
        public void PrintText_OnCom_SetsModesPrintsResetsAndCloses()
        {
            Assert.True(SprtPrinter.PrintText("COM1", 9600, new StringBuilder("Total 12.50\n谢谢惠顾"), 9, ref message));
            Assert.Equal("打印成功", message);
            // The handle is left out of every logged line after the open, and the \n in the text
            // splits the print entry over two lines.
            Assert.Equal(new[]
            {
                "POS_Port_OpenA COM1:9600,N,8,1,1000,0,",
                "POS_Control_SetRotaryPrint 0",
                "POS_Control_OppositeColor 0",
                "POS_Control_SetInvertedPrint 0",
                "POS_Control_AlignType 0",
                "POS_Control_SetPrintFontC 0,0,0",
                "POS_Output_PrintFontStringA 0,0,0,0,0,Total 12.50",
                "谢谢惠顾",
                "POS_Control_ReSet",
                "POS_Port_Close",
            }, Sent);
        }

        [Fact]
        public void PrintText_OpensLptAndUsbPortsByTheirType()
        {
            Assert.True(SprtPrinter.PrintText("LPT1", 9600, new StringBuilder("a"), 9, ref message));
            Assert.True(SprtPrinter.PrintText("SP-USB001", 9600, new StringBuilder("b"), 9, ref message));
            // COM names get 1000 with their settings, an LPT name gets 1001 with a trailing colon,
            // and the USB name gets 1002 unchanged.
            Assert.Equal(new[] { "POS_Port_OpenA LPT1:,1001,0,", "POS_Port_OpenA SP-USB001,1002,0," }, System.Array.FindAll(Sent, line => line.StartsWith("POS_Port_OpenA")));
        }

        [Fact]
        public void PrintText_FailsWithoutPrinterOrPortName()
        {
            // With no device attached the open fails, and the message is the open-failure text.
            Attach(false);
            Assert.False(SprtPrinter.PrintText("COM1", 9600, new StringBuilder("lost"), 9, ref message));
            Assert.Equal("打开失败", message);
            // A null port name gives the startup-exception message instead of the open-failure
            // one.
            Assert.False(SprtPrinter.PrintText(null, 9600, new StringBuilder("lost"), 9, ref message));
            Assert.StartsWith("Norveza SPRT 打印服务启动异常：", message);

            // A printer that takes no data: the print call fails with an error code of its own.
            System.Environment.SetEnvironmentVariable("PRINTER_STUB_DEVICE", "/dev/full");
            Assert.False(SprtPrinter.PrintText("COM1", 9600, new StringBuilder("lost"), 9, ref message));
            Assert.Equal("其他错误", message);
        }
    }
}
