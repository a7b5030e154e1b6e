/*
 * Drives a USB printer through the AutoReplyPrint library, aliased here as PrintService, for
 * receipt text, a cash-drawer kick and several label layouts. It is reached through one lazily
 * created shared instance. Each public operation runs the same sequence: open the first enumerated
 * USB port into the static handle, issue drawing calls against that handle, print, then close and
 * zero the handle. Because every call writes that one static field, calls need to run one at a
 * time. Label layouts multiply the caller's page Size by 8 for the page and border extent and
 * place each item at fixed coordinates. Byte-array overloads draw one supplied image over the
 * whole page instead.
 */
using PrintService = autoreplyprint.cs.AutoReplyPrint;
using System;
using System.Drawing;
using System.Text;

namespace RennoFen.Retail.Printer.AutoReply
{
    /// <summary>
    /// Wraps one USB printer through AutoReplyPrint. Receipt printing, the cash drawer and the
    /// label methods open the port into the shared field on each call and close it afterwards.
    /// Every public method reports its outcome through the returned bool and the message text, and
    /// exceptions are caught and turned into a false result.
    /// </summary>
    public class TC35Printer
    {
        /// <summary>
        /// Static, so every TC35Printer object shares this one handle; Zero means no port is open,
        /// and OpenPortWithUSB and ClosePortWithUSB are the only methods that assign it.
        /// </summary>
        private static UIntPtr printerHandle = UIntPtr.Zero;
        private static TC35Printer Instance;
        /// <summary>
        /// Creates the object on the first call and hands back that same object on every later
        /// call.
        /// </summary>
        public static TC35Printer GetInstance()
        {
            if (Instance == null)
            {
                Instance = new TC35Printer();
            }

            return Instance;
        }
        /// <summary>
        /// A9（TC35）打开USB端口
        /// </summary>
        /// <returns></returns>
        private bool OpenPortWithUSB(ref string message)
        {
            try
            {
                bool rs = false;
                // Only the first enumerated device is opened; with several printers attached, the
                // rest are not used.
                string[] usbName = PrintService.CP_Port_EnumUsb();
                if (usbName != null && usbName.Length > 0)
                {
                    // Overwrites the shared handle without closing any handle it already held; a
                    // Zero result from the library is treated as a failed open.
                    printerHandle = PrintService.CP_Port_OpenUsb(usbName[0], 1);
                    rs = UIntPtr.Zero != printerHandle;
                    message = rs ? "TC35（A9）打印服务启动成功" : "TC35（A9）打印服务启动失败";

                    return rs;
                }

                // Reached when enumeration returns null or an empty array; the handle field is
                // left as it was.
                message = "TC35（A9）打印服务启动失败（CP_Port_EnumUsb不存在）";
                return false;
            }
            catch (Exception ex)
            {
                message = $"TC35（A9）打印服务启动异常：{ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// A9（TC35）关闭
        /// </summary>
        /// <returns></returns>
        private bool ClosePortWithUSB(ref string message)
        {
            try
            {
                // Closes whatever the field holds, Zero included if nothing was opened; the call's
                // result is not read, so only an exception makes this method return false.
                PrintService.CP_Port_Close(printerHandle);
                // Resetting to Zero keeps the field meaning "no open port" for the next
                // OpenPortWithUSB call.
                printerHandle = UIntPtr.Zero;
                message = "TC35（A9）打印服务关闭成功";
                return true;
            }
            catch (Exception ex)
            {
                message = $"TC35（A9）打印服务关闭异常：{ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// A9（TC35）普通小票打印
        /// </summary>
        /// <param name="context">打印内容</param>
        /// <param name="fontSize">字体大小</param>
        /// <returns></returns>
        public bool PrintText(StringBuilder context, int fontSize, ref string message)
        {
            try
            {
                bool rs = false;
                // On a failed open, message already holds the open error text and is passed back
                // unchanged.
                rs = OpenPortWithUSB(ref message);
                if (!rs) { return rs; }

                // The multibyte settings are sent first, before page mode is entered and any text
                // is drawn.
                PrintService.CP_Pos_SetMultiByteMode(printerHandle);
                PrintService.CP_Pos_SetMultiByteEncoding(printerHandle, 1);
                // Page mode and the border box share the same 384 by 600 extent, and the whole
                // context is drawn as one string starting at the top-left corner (0, 0).
                PrintService.CP_Page_SelectPageModeEx(printerHandle, 200, 200, 0, 0, 384, 600);
                PrintService.CP_Page_DrawBox(printerHandle, 0, 0, 384, 600, 2, 1);
                PrintService.CP_Page_DrawTextInUTF8(printerHandle, 0, 0, context.ToString());
                PrintService.CP_Page_PrintPage(printerHandle);
                // The result of CP_Page_PrintPage is not read; printing counts as successful only
                // when CP_Page_ExitPageMode returns nonzero.
                bool printed = 0 != PrintService.CP_Page_ExitPageMode(printerHandle);

                // If closing fails, the method returns false with the close message even when the
                // page printed, and the printed flag is not reported.
                rs = ClosePortWithUSB(ref message);
                if (!rs) { return rs; }

                message = printed ? "打印成功" : "打印失败";
                return printed;
            }
            catch (Exception ex)
            {
                message = $"打印异常：{ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// A9（TC35）打印机标签打印的外接钱箱Ex
        /// </summary>
        /// <returns></returns>
        public bool OpenCashDrawerEx(ref string message)
        {
            try
            {
                bool rs = OpenPortWithUSB(ref message);
                if (!rs) { return rs; }

                // Counted as opened only when the library returns exactly 1; every other value is
                // reported as a failure, unlike the label methods, which accept any nonzero
                // result.
                bool opened = 1 == PrintService.CP_Pos_KickOutDrawer(printerHandle, 0, 100, 100);

                // As in PrintText, a close failure replaces the drawer result in both the return
                // value and the message.
                rs = ClosePortWithUSB(ref message);
                if (!rs) { return rs; }

                message = opened ? "打开钱箱成功" : "打开钱箱失败";
                return opened;
            }
            catch (Exception ex)
            {
                message = $"打开钱箱异常：{ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// 打印机标签打印
        /// </summary>
        /// <param name="barCode">产品的条码</param>
        /// <param name="shopName">商店名称</param>
        /// <param name="productName">产品名称</param>
        /// <param name="productWeight">产品的重量</param>
        /// <param name="unitPrice">产品的单价</param>
        /// <param name="totalAmount">产品的总价</param>
        /// <param name="message">打印信息</param>
        /// <returns></returns>
        public bool POS_Label_PrintBarcode4Code128(string barCode, string shopName, string productName, string productWeight, string unitPrice, string totalAmount, Size pageSize, ref string message)
        {
            try
            {
                if (!OpenPortWithUSB(ref message)) { return false; }
                int width = pageSize.Width;
                int height = pageSize.Height;

                // Page and border extent are pageSize times 8: a Size of 60 by 40 gives 480 by
                // 320.
                PrintService.CP_Label_PageBegin(printerHandle, 0, 0, width * 8, height * 8, 0);//页开始
                PrintService.CP_Label_DrawBox(printerHandle, 0, 0, width * 8, height * 8, 1, 1);//画框，默认画边框

                // Centres the name by assuming 48 units per character at size 48: a 6-character
                // name on a 480-wide page gives x = (480 - 288) / 2 = 96. No clamp is applied, so
                // a long name gives a negative x. A null name throws and ends in the catch as a
                // failed print.
                PrintService.CP_Label_DrawText(printerHandle, (width * 8 - 48 * productName.Length) / 2, 20, 48, 1, productName);//水平居中写产品名称
                // Weight, unit price and total are inserted exactly as the caller formatted them,
                // on one line starting at the left edge.
                PrintService.CP_Label_DrawText(printerHandle, 0, 90, 20, 1, $"净重：{productWeight}   单价：{unitPrice}   总价：{totalAmount}");//写入产品信息 (前部分内容为左对齐）

                // The barcode is placed at the fixed point (10, 130) whatever pageSize is; the
                // other numeric arguments are passed to the library unchanged.
                PrintService.CP_Label_DrawBarcode(printerHandle, 10, 130, 73, 2, 90, 2, 0, barCode);//写入产品条码
                PrintService.CP_Label_DrawText(printerHandle, 0, 270, 20, 1, shopName);//写入店铺名称
                // Uses local time at the moment of drawing, in 24-hour year-month-day
                // hours:minutes:seconds form.
                PrintService.CP_Label_DrawText(printerHandle, 190, 270, 20, 1, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));//写入时间

                // This layout always prints a single copy; the overloads below take the copy count
                // from the caller.
                var r = PrintService.CP_Label_PagePrint(printerHandle, 1);//打印
                // The close result is not checked, and its message is replaced on the next line,
                // so the return value depends only on CP_Label_PagePrint returning nonzero.
                ClosePortWithUSB(ref message);
                message = r != 0 ? $"TC35（A9）打印成功" : $"TC35（A9）打印失败";
                return r != 0;
            }
            catch (Exception ex)
            {
                message = $"TC35（A9）打印异常：{ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// 打印机标签打印（EAN-13）
        /// </summary>
        /// <param name="barCode">产品的条码</param>
        /// <param name="shopName">商店名称</param>
        /// <param name="productName">产品名称</param>
        /// <param name="productWeight">产品的重量</param>
        /// <param name="unitPrice">产品的单价</param>
        /// <param name="totalAmount">产品的总价</param>
        /// <param name="copies">打印份数</param>
        /// <param name="message">打印信息</param>
        /// <returns></returns>
        public bool POS_Label_PrintBarcode4EAN13With60x40mm(string barCode, string shopName, string productName, string productWeight, string unitPrice, string totalAmount, int copies, Size pageSize, ref string message)
        {
            try
            {
                if (!OpenPortWithUSB(ref message)) { return false; }
                int width = pageSize.Width;
                int height = pageSize.Height;
                // No border box is drawn in this layout, unlike the Code128 and 50x35 text
                // layouts.
                PrintService.CP_Label_PageBegin(printerHandle, 0, 0, width * 8, height * 8, 0);//页开始
                int top = 20;
                // Same centring at 40 units per character, but clamped at 0: a width of 60 and a
                // 13-character name give (480 - 520) / 2 = -20, so left becomes 0.
                int left = (width * 8 - 40 * productName.Length) / 2; left = left > 0 ? left : 0;
                PrintService.CP_Label_DrawText(printerHandle, left, top, 40, 1, productName);//水平居中写产品名称
                PrintService.CP_Label_DrawText(printerHandle, 0, 90, 20, 1, $"净重：{productWeight}  单价：{unitPrice}  总价：{totalAmount}");//写入产品信息 (前部分内容为左对齐）
                // Starts the barcode further right, at x 80, than the Code128 layout and passes a
                // different type value, 67 rather than 73, to the library.
                PrintService.CP_Label_DrawBarcode(printerHandle, 80, 130, 67, 2, 90, 2, 0, barCode);//写入产品条码
                PrintService.CP_Label_DrawText(printerHandle, 0, 270, 20, 1, shopName);//写入店铺名称
                PrintService.CP_Label_DrawText(printerHandle, 190, 270, 20, 1, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));//写入时间
                // copies is passed straight through; no check is made for zero or negative values
                // before printing.
                var r = PrintService.CP_Label_PagePrint(printerHandle, copies);//打印
                ClosePortWithUSB(ref message);
                message = r != 0 ? $"TC35（A9）打印成功" : $"TC35（A9）打印失败";
                return r != 0;
            }
            catch (Exception ex)
            {
                message = $"TC35（A9）打印异常：{ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// 打印机标签打印（EAN-13）
        /// </summary>
        /// <param name="data">EAN-13</param>
        /// <param name="copies">打印份数</param>
        /// <param name="message">打印信息</param>
        /// <returns></returns>
        public bool POS_Label_PrintBarcode4EAN13With60x40mm(byte[] data, int copies, Size pageSize, ref string message)
        {
            try
            {
                // As in every label method, a failed open returns false with the open error
                // already in message, and nothing is drawn.
                if (!OpenPortWithUSB(ref message)) { return false; }
                int width = pageSize.Width;
                int height = pageSize.Height;
                // Both the page and the image below take their extent from pageSize times 8, so
                // the image area follows the page size the caller gives.
                PrintService.CP_Label_PageBegin(printerHandle, 0, 0, width * 8, height * 8, 0);//页开始
                PrintService.CP_Label_DrawBox(printerHandle, 0, 0, width * 8, height * 8, 1, 1);//画框，默认画边框
                // The supplied bytes are drawn as a single image at the origin, spanning the full
                // page; data.Length is passed as the byte count, so a null array throws and ends
                // in the catch as a failed print.
                PrintService.CP_Label_DrawImageFromData(printerHandle, 0, 0, width * 8, height * 8, data, data.Length, 1, 0);
                var r = PrintService.CP_Label_PagePrint(printerHandle, copies);//打印
                ClosePortWithUSB(ref message);
                message = r != 0 ? $"TC35（A9）打印成功" : $"TC35（A9）打印失败";
                return r != 0;
            }
            catch (Exception ex)
            {
                message = $"TC35（A9）打印异常：{ex.Message}";
                return false;
            }
        }
        /// <summary>
        /// 打印机标签打印（EAN-13"50x35mm"）
        /// </summary>
        /// <param name="barCode">产品的条码</param>
        /// <param name="shopName">商店名称</param>
        /// <param name="productName">产品名称</param>
        /// <param name="productWeight">产品的重量</param>
        /// <param name="unitPrice">产品的单价</param>
        /// <param name="totalAmount">产品的总价</param>
        /// <param name="copies">打印份数</param>
        /// <param name="message">打印信息</param>
        /// <returns></returns>
        public bool POS_Label_PrintBarcode4EAN13With50x35mm(string barCode, string shopName, string productName, string productWeight, string unitPrice, string totalAmount, int copies, Size pageSize, ref string message)
        {
            try
            {
                if (!OpenPortWithUSB(ref message)) { return false; }
                int width = pageSize.Width;
                int height = pageSize.Height;
                PrintService.CP_Label_PageBegin(printerHandle, 0, 0, width * 8, height * 8, 0);//页开始
                // This layout draws the border, as the Code128 layout does, but with smaller text
                // than the 60x40 layout.
                PrintService.CP_Label_DrawBox(printerHandle, 0, 0, width * 8, height * 8, 1, 1);//画框，默认画边框
                // The name is drawn at size 40, and the centring assumes 40 units per character,
                // so x goes negative once the name passes 10 characters on a 400-wide page.
                PrintService.CP_Label_DrawText(printerHandle, (width * 8 - 40 * productName.Length) / 2, 16, 40, 1, productName);//水平居中写产品名称
                // Info, shop and time text use size 16 here instead of 20, and the bottom row
                // moves up from y 270 to y 220.
                PrintService.CP_Label_DrawText(printerHandle, 0, 90, 16, 1, $"净重：{productWeight}   单价：{unitPrice}   总价：{totalAmount}");//写入产品信息 (前部分内容为左对齐）
                // The barcode sits at x 66 with a shorter fourth numeric argument than the 60x40
                // layout, 75 instead of 90, so it fits a page that is 35 units tall.
                PrintService.CP_Label_DrawBarcode(printerHandle, 66, 130, 67, 2, 75, 2, 0, barCode);//写入产品条码，参考值70
                PrintService.CP_Label_DrawText(printerHandle, 0, 220, 16, 1, shopName);//写入店铺名称
                // With a width of 50 the page is 400 wide, and the timestamp starts at x 160.
                PrintService.CP_Label_DrawText(printerHandle, 160, 220, 16, 1, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));//写入时间
                var r = PrintService.CP_Label_PagePrint(printerHandle, copies);//打印
                ClosePortWithUSB(ref message);
                message = r != 0 ? $"TC35（A9）打印成功" : $"TC35（A9）打印失败";
                return r != 0;
            }
            catch (Exception ex)
            {
                message = $"TC35（A9）打印异常：{ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// 打印机标签打印（EAN-13"50x35mm"）
        /// </summary>
        /// <param name="data">EAN-13</param>
        /// <param name="copies">打印份数</param>
        /// <param name="message">打印信息</param>
        /// <returns></returns>
        public bool POS_Label_PrintBarcode4EAN13With50x35mm(byte[] data, int copies, Size pageSize, ref string message)
        {
            try
            {
                if (!OpenPortWithUSB(ref message)) { return false; }
                int width = pageSize.Width;
                int height = pageSize.Height;
                PrintService.CP_Label_PageBegin(printerHandle, 0, 0, width * 8, height * 8, 0);//页开始
                PrintService.CP_Label_DrawBox(printerHandle, 0, 0, width * 8, height * 8, 1, 1);//画框，默认画边框
                // Same body as the 60x40 byte overload; only the caller's pageSize changes the
                // page and image extent.
                PrintService.CP_Label_DrawImageFromData(printerHandle, 0, 0, width * 8, height * 8, data, data.Length, 1, 0);
                var r = PrintService.CP_Label_PagePrint(printerHandle, copies);//打印
                ClosePortWithUSB(ref message);
                message = r != 0 ? $"TC35（A9）打印成功" : $"TC35（A9）打印失败";
                return r != 0;
            }
            catch (Exception ex)
            {
                message = $"TC35（A9）打印异常：{ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// 打印机标签打印（EAN-13"40x30mm"）
        /// </summary>
        /// <param name="barCode">产品的条码</param>
        /// <param name="shopName">商店名称</param>
        /// <param name="productName">产品名称</param>
        /// <param name="productWeight">产品的重量</param>
        /// <param name="unitPrice">产品的单价</param>
        /// <param name="totalAmount">产品的总价</param>
        /// <param name="copies">打印份数</param>
        /// <param name="message">打印信息</param>
        /// <returns></returns>
        public bool POS_Label_PrintBarcode4EAN13With40x30mm(string barCode, string shopName, string productName, string productWeight, string unitPrice, string totalAmount, int copies, Size pageSize, ref string message)
        {
            try
            {
                if (!OpenPortWithUSB(ref message)) { return false; }
                int width = pageSize.Width;
                int height = pageSize.Height;
                // No border box is drawn here, matching the 60x40 text layout rather than the
                // 50x35 one.
                PrintService.CP_Label_PageBegin(printerHandle, 0, 0, width * 8, height * 8, 0);//页开始                
                // The centring assumes 24 units per character, the size the text is drawn at. On a
                // 320-wide page, any name longer than 13 characters gives a negative x.
                PrintService.CP_Label_DrawText(printerHandle, (width * 8 - 24 * productName.Length) / 2, 15, 24, 1, productName);//水平居中写产品名称
                // The info line uses size 8 at y 48, much tighter than the larger layouts, so long
                // values run closer to the right edge of a 320-wide page.
                PrintService.CP_Label_DrawText(printerHandle, 0, 48, 8, 1, $"净重：{productWeight}  单价：{unitPrice}  总价：{totalAmount}");//写入产品信息 (前部分内容为左对齐）
                // The barcode begins at (32, 80) with 60 as its fourth numeric argument, the
                // smallest among these layouts.
                PrintService.CP_Label_DrawBarcode(printerHandle, 32, 80, 67, 2, 60, 2, 0, barCode);//写入产品条码，参考值70
                PrintService.CP_Label_DrawText(printerHandle, 0, 180, 8, 1, shopName);//写入店铺名称
                // The bottom row is at y 180, and the time starts at x 150, to the right of the
                // shop name.
                PrintService.CP_Label_DrawText(printerHandle, 150, 180, 8, 1, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));//写入时间
                var r = PrintService.CP_Label_PagePrint(printerHandle, copies);//打印
                ClosePortWithUSB(ref message);
                message = r != 0 ? $"TC35（A9）打印成功" : $"TC35（A9）打印失败";
                return r != 0;
            }
            catch (Exception ex)
            {
                message = $"TC35（A9）打印异常：{ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// 打印机标签打印（EAN-13 "40x30mm"）
        /// </summary>
        /// <param name="data">EAN-13</param>
        /// <param name="copies">打印份数</param>
        /// <param name="message">打印信息</param>
        /// <returns></returns>
        public bool POS_Label_PrintBarcode4EAN13With40x30mm(byte[] data, int copies, Size pageSize, ref string message)
        {
            try
            {
                if (!OpenPortWithUSB(ref message)) { return false; }
                int width = pageSize.Width;
                int height = pageSize.Height;
                PrintService.CP_Label_PageBegin(printerHandle, 0, 0, width * 8, height * 8, 0);//页开始
                PrintService.CP_Label_DrawBox(printerHandle, 0, 0, width * 8, height * 8, 1, 1);//画框，默认画边框
                // Same drawing as the other byte-array overloads; a pageSize of 40 by 30 yields a
                // 320 by 240 page, border and image.
                PrintService.CP_Label_DrawImageFromData(printerHandle, 0, 0, width * 8, height * 8, data, data.Length, 1, 0);
                var r = PrintService.CP_Label_PagePrint(printerHandle, copies);//打印
                ClosePortWithUSB(ref message);
                // As in the other label methods, the close message is replaced here, and the
                // result depends only on CP_Label_PagePrint returning nonzero.
                message = r != 0 ? $"TC35（A9）打印成功" : $"TC35（A9）打印失败";
                return r != 0;
            }
            catch (Exception ex)
            {
                message = $"TC35（A9）打印异常：{ex.Message}";
                return false;
            }
        }

        /// <summary>
        /// 获取Sigh
        /// </summary>
        /// <returns></returns>
        private string GetSign4BarCode128()
        {
            return string.Empty;
        }
    }
}
