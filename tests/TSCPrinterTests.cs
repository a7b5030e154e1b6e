/*
 * Checks the commands TSCPrinter sends for product tags. It covers label setup, the name split
 * across lines, the barcode type chosen from the code, the struck market price and the unit
 * price's font size. DefaultTag empties the device file before each print, so loops that print
 * several tags inspect only the latest one.
 */
using System.IO;
using RennoFen.Retail.Printer.TSC;
using Xunit;

namespace RennoFen.Retail.Printer.Tests
{
    public class TSCPrinterTests : StubDevice
    {
        private readonly TSCPrinter printer = TSCPrinter.GetInstance();
        private string message;

        /// <summary>Prints one default tag on a cleared device and returns what it received.</summary>
        private string[] DefaultTag(string productName, string snCode, string unitPrice)
        {
            // Truncating the log keeps earlier tags in the same test from matching.
            File.WriteAllText(Device, "");
            Assert.True(printer.PrintProductTagDefault("TSC", productName, snCode, "Shandong", "12.5", unitPrice, "500g", "kg", ref message));
            Assert.Equal("打印成功", message);
            return Sent;
        }

        [Fact]
        public void PrintProductTagDefault_SplitsAfterTenCharactersAndStrikesTheMarketPrice()
        {
            // "Fuji Apples Big" is cut after ten characters into "Fuji Apple" at y 18 and "s Big"
            // at y 48. The market price 12.5 at 530,90 gets a dashed line in style 2 at 520,90.
            Assert.Equal(new[]
            {
                "openport TSC",
                "setup 90,38,4,15,1,35,0",
                "clearbuffer",
                "sendcommand DIRECTION 1",
                "windowsfont 360,18,28,0,0,0,ARIAL,Fuji Apple",
                "windowsfont 360,48,28,0,0,0,ARIAL,s Big",
                "barcode 40,146,EAN13,90,1,0,2,2,6901234567892",
                "windowsfont 320,85,24,0,0,0,ARIAL,Shandong",
                "windowsfont 320,150,24,0,0,0,ARIAL,500g",
                "windowsfont 344,215,24,0,0,0,ARIAL,kg",
                "windowsfont 530,90,36,0,0,0,ARIAL,12.5",
                "windowsfont 520,90,36,0,2,0,ARIAL,----------",
                "windowsfont 520,160,140,0,2,0,ARIAL,9.9",
                "printlabel 1,1",
                "closeport",
            }, DefaultTag("Fuji Apples Big", "6901234567892", "9.9"));
        }

        [Fact]
        public void PrintProductTag40x80_WeighsIdeographsOneAndOthersHalf()
        {
            // Apple weighs 2.5 and the eight ideographs after it weigh 8, so the first line
            // carries 10.5 before 大果 moves to the second.
            Assert.True(printer.PrintProductTag40x80("TSC", "Apple苹果山东烟台特级大果", "96385074", "Shandong", "15.8", "12.8", "500g", "kg", ref message));
            Assert.Equal("打印成功", message);
            // The 40x80 tag uses setup width 80, and the EAN8 sits at 60,146 instead of 40,146.
            Assert.Equal(new[]
            {
                "openport TSC",
                "setup 80,38,4,15,1,35,0",
                "clearbuffer",
                "sendcommand DIRECTION 1",
                "windowsfont 350,10,28,0,0,0,ARIAL,Apple苹果山东烟台特级",
                "windowsfont 350,40,28,0,0,0,ARIAL,大果",
                "windowsfont 110,85,24,0,0,0,ARIAL,",
                "barcode 60,146,EAN8,90,1,0,2,2,96385074",
                "windowsfont 350,215,24,0,0,0,ARIAL,kg",
                "windowsfont 510,85,36,0,0,0,ARIAL,15.8",
                "windowsfont 430,160,120,0,2,0,ARIAL,12.8",
                "printlabel 1,1",
                "closeport",
            }, Sent);
        }

        [Fact]
        public void PrintProductTag40x90_KeepsTenIdeographsOnOneLine()
        {
            // Ten ideographs weigh exactly 10 and stay on one line in size 36, with no second name
            // line.
            Assert.True(printer.PrintProductTag40x90("TSC", "山东烟台红富士大苹果", "012345678905", "Shandong", "15.8", "128", "500g", "kg", ref message));
            Assert.Equal("打印成功", message);
            Assert.Equal(new[]
            {
                "openport TSC",
                "setup 90,38,4,15,1,35,0",
                "clearbuffer",
                "sendcommand DIRECTION 1",
                "windowsfont 320,18,36,0,0,0,ARIAL,山东烟台红富士大苹果",
                "barcode 40,146,UPCA,90,1,0,2,2,012345678905",
                "windowsfont 320,85,24,0,0,0,ARIAL,Shandong",
                "windowsfont 520,85,36,0,0,0,ARIAL,15.8",
                "windowsfont 480,160,120,0,2,0,ARIAL,128",
                "printlabel 1,1",
                "closeport",
            }, Sent);
        }

        [Fact]
        public void BarcodeType_FollowsTheCode()
        {
            // Thirteen digits give EAN13 and twelve give UPCA. The two eight-digit codes map to
            // EAN8 and UPCE, and any code with letters uses 128 whatever its length.
            foreach (var (code, type) in new[] { ("6901234567892", "EAN13"), ("012345678905", "UPCA"), ("96385074", "EAN8"), ("96385075", "UPCE"), ("A1234567", "128"), ("ITEM00000042", "128"), ("PLU42", "128") })
            {
                Assert.Contains($"barcode 40,146,{type},90,1,0,2,2,{code}", DefaultTag("Apple", code, "9"));
            }
        }

        [Fact]
        public void UnitPriceSize_ShrinksWithLengthAndADotKeepsTheShorterSize()
        {
            // Without a dot, size steps down with length: 2 characters give 140 at x 520, then 3
            // give 120, 4 give 100, 5 give 80, 6 give 60 and 7 give 40, all at x 480. A price with
            // a dot gets the size of a dot-free price one character shorter, so 9.99 matches 999.
            foreach (var (price, font) in new[] { ("99", "520,160,140"), ("9.9", "520,160,140"), ("999", "480,160,120"), ("9.99", "480,160,120"), ("9999", "480,160,100"), ("99.99", "480,160,100"), ("99999", "480,160,80"), ("999.99", "480,160,80"), ("999999", "480,160,60"), ("9999999", "480,160,40") })
            {
                Assert.Contains($"windowsfont {font},0,2,0,ARIAL,{price}", DefaultTag("Apple", "PLU42", price));
            }
        }

        [Fact]
        public void CheckStringChineseUn_FindsAnIdeograph()
        {
            // One ideograph anywhere in the string is enough for true.
            Assert.True(printer.CheckStringChineseUn("Fuji 苹果"));
            Assert.False(printer.CheckStringChineseUn("Fuji Apple"));
        }

        [Fact]
        public void PrintProductTag_WithoutName_Fails()
        {
            // A null product name comes back as false with the exception prefix instead of
            // throwing.
            Assert.False(printer.PrintProductTagDefault("TSC", null, "PLU42", "Shandong", "12.5", "9.9", "500g", "kg", ref message));
            Assert.StartsWith("打印异常：", message);
        }
    }
}
