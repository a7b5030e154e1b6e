using System.IO;
using System.Text;
using RennoFen.Retail.Printer.YKPos;
using Xunit;

namespace RennoFen.Retail.Printer.Tests
{
    public class YKPosPrinterTests
    {
        [Fact]
        public void PrintText_OpensPrintsCutsAndCloses()
        {
            string device = Path.GetTempFileName();
            System.Environment.SetEnvironmentVariable("PRINTER_STUB_DEVICE", device);
            string message = null;
            Assert.True(YKPosPrinter.GetInstance().PrintText(new StringBuilder("Total 12.50\n谢谢"), 9, ref message));
            Assert.Equal("打印完成", message);
            Assert.Equal(new[] { "YkOpenDevice 13,0", "YkPrintStr Total 12.50", "谢谢", "YkCutPaper 66,0", "YkCloseDevice" }, File.ReadAllLines(device));
        }
    }
}
