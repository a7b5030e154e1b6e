/*
 * Checks TC35Printer against the device log. The cases are receipt text through page mode, the
 * drawer kick, a Code128 label, three EAN-13 text label sizes and three image labels. Each label
 * job opens the USB port, begins a page sized from the Size argument, draws, prints its copy count
 * and closes. Text and label jobs fail with the same startup message once the device is detached.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using RennoFen.Retail.Printer.AutoReply;
using Xunit;

namespace RennoFen.Retail.Printer.Tests
{
    public class TC35PrinterTests : StubDevice
    {
        private const string Printed = "TC35（A9）打印成功";
        /// <summary>
        /// Expected after Attach(false), for text and label jobs alike.
        /// </summary>
        private const string NoPrinter = "TC35（A9）打印服务启动失败（CP_Port_EnumUsb不存在）";
        private readonly TC35Printer printer = TC35Printer.GetInstance();
        private string message;

        /// <summary>
        /// Joining with \n lets one assertion check a run of consecutive commands in order.
        /// </summary>
        private string Log => string.Join("\n", Sent);

        [Fact]
        public void PrintText_DrawsTheTextInThePage()
        {
            Assert.True(printer.PrintText(new StringBuilder("Total 12.50\n谢谢惠顾"), 9, ref message));
            Assert.Equal("打印成功", message);
            // The page is 384 by 600 with a box over all of it. The text goes in one draw call,
            // and its \n splits the log line.
            Assert.Contains("CP_Page_SelectPageModeEx 200,200,0,0,384,600\nCP_Page_DrawBox 0,0,384,600,2,1\nCP_Page_DrawTextInUTF8 0,0,Total 12.50\n谢谢惠顾\nCP_Page_PrintPage\nCP_Page_ExitPageMode\nCP_Port_Close", Log);

            Attach(false);
            Assert.False(printer.PrintText(new StringBuilder("lost"), 9, ref message));
            Assert.Equal(NoPrinter, message);
        }

        [Fact]
        public void OpenCashDrawerEx_KicksTheDrawer()
        {
            Assert.True(printer.OpenCashDrawerEx(ref message));
            Assert.Equal("打开钱箱成功", message);
            // The kick uses drawer 0 with 100 on and 100 off.
            Assert.Contains("CP_Pos_KickOutDrawer 0,100,100", Sent);
        }

        [Fact]
        public void Code128Label_OpensDrawsAndCloses()
        {
            Assert.True(printer.POS_Label_PrintBarcode4Code128("PLU0042", "Shop", "Apples", "1.2kg", "10.00", "12.00", new Size(60, 40), ref message));
            Assert.Equal(Printed, message);
            // Size 60 by 40 gives a 480 by 320 page and box; the name is drawn at 96,20 in size
            // 48.
            Assert.StartsWith("CP_Port_OpenUsb " + Device + ",1\nCP_Label_PageBegin 0,0,480,320,0\nCP_Label_DrawBox 0,0,480,320,1,1\nCP_Label_DrawText 96,20,48,1,Apples\n", Log);
            // The code itself, PLU0042, is passed as the barcode content, with height 90 at
            // 10,130.
            Assert.Contains("CP_Label_DrawBarcode 10,130,73,2,90,2,0,PLU0042", Sent);
            Assert.EndsWith("CP_Label_PagePrint 1\nCP_Port_Close", Log);
        }

        [Fact]
        public void Ean13TextLabels_UseTheirSizesAndCopies()
        {
            Assert.True(printer.POS_Label_PrintBarcode4EAN13With60x40mm("6901234567892", "Shop", "Fresh Oranges", "1kg", "8.00", "8.00", 2, new Size(60, 40), ref message));
            Assert.Equal(Printed, message);
            Assert.True(printer.POS_Label_PrintBarcode4EAN13With50x35mm("6901234567892", "Shop", "Apples", "1kg", "8.00", "8.00", 3, new Size(50, 35), ref message));
            Assert.Equal(Printed, message);
            Assert.True(printer.POS_Label_PrintBarcode4EAN13With40x30mm("6901234567892", "Shop", "Apples", "1kg", "8.00", "8.00", 4, new Size(40, 30), ref message));
            Assert.Equal(Printed, message);
            // On the 60 by 40 label the long name starts at x 0 in size 40. Weight and both prices
            // share one line at 0,90, and the EAN-13 sits at 80,130.
            Assert.Contains("CP_Label_DrawText 0,20,40,1,Fresh Oranges\nCP_Label_DrawText 0,90,20,1,净重：1kg  单价：8.00  总价：8.00\nCP_Label_DrawBarcode 80,130,67,2,90,2,0,6901234567892", Log);
            // Size 50 by 35 gives a 400 by 280 page with a matching box.
            Assert.Contains("CP_Label_PageBegin 0,0,400,280,0\nCP_Label_DrawBox 0,0,400,280,1,1\nCP_Label_DrawText 80,16,40,1,Apples", Log);
            // Size 40 by 30 gives 320 by 240, and the name follows PageBegin directly, with no box
            // between.
            Assert.Contains("CP_Label_PageBegin 0,0,320,240,0\nCP_Label_DrawText 88,15,24,1,Apples", Log);
            // Each size passes its own copies argument through to CP_Label_PagePrint.
            Assert.Equal(new[] { "CP_Label_PagePrint 2", "CP_Label_PagePrint 3", "CP_Label_PagePrint 4" }, System.Array.FindAll(Sent, line => line.StartsWith("CP_Label_PagePrint")));
        }

        [Fact]
        public void ImageLabels_StretchTheImageOverThePage()
        {
            var image = new MemoryStream();
            // The label calls receive these raw BMP file bytes for a blank 16 by 8 bitmap.
            new Bitmap(16, 8).Save(image, ImageFormat.Bmp);
            byte[] data = image.ToArray();
            Assert.True(printer.POS_Label_PrintBarcode4EAN13With60x40mm(data, 1, new Size(60, 40), ref message));
            Assert.True(printer.POS_Label_PrintBarcode4EAN13With50x35mm(data, 1, new Size(50, 35), ref message));
            Assert.True(printer.POS_Label_PrintBarcode4EAN13With40x30mm(data, 1, new Size(40, 30), ref message));
            Assert.Equal(Printed, message);
            // One close per image label shows that each job closes its own port.
            Assert.Equal(3, System.Array.FindAll(Sent, line => line.StartsWith("CP_Port_Close")).Length);
            foreach (var page in new[] { "480,320", "400,280", "320,240" })
            {
                // The image is drawn at 0,0 over the whole page of each size, whatever its 16 by 8
                // pixels, with data.Length as the byte count.
                Assert.Contains($"CP_Label_DrawImageFromData 0,0,{page},{data.Length},1,0", Sent);
            }

            Attach(false);
            Assert.False(printer.POS_Label_PrintBarcode4EAN13With40x30mm(data, 1, new Size(40, 30), ref message));
            Assert.Equal(NoPrinter, message);
        }
    }
}
