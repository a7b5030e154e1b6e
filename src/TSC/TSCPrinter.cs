/*
 * Lays out retail price labels in TSPL for a TSC label printer, with one method per label layout
 * that draws the product name, barcode, prices and text fields at fixed coordinates. Between
 * opening and closing the port, each method builds a dash line sized to a price, calls setup and
 * clearbuffer, draws with windowsfont and barcode, then calls printlabel. The 40x80 and 40x90
 * layouts split the name by weighing each character with CheckStringChineseUn, while the default
 * layout splits at a fixed 10 characters. All three pick the unit-price font height with the same
 * length switch, and the barcode type with GetBarcodeType.
 */
using System;
using System.Linq;

namespace RennoFen.Retail.Printer.TSC
{
    /// <summary>
    /// Builds TSPL label jobs through TSCLibDeclare. Each Print method opens the port, sends one
    /// label and closes the port. A null argument or a library error is caught, closes the port if
    /// it was opened, and is returned as false with the exception text in message.
    /// </summary>
    public class TSCPrinter
    {
        /// <summary>
        /// Created on the first GetInstance call and then shared; the class holds no other state.
        /// </summary>
        private static TSCPrinter Instance;

        public static TSCPrinter GetInstance()
        {
            if (Instance == null)
            {
                Instance = new TSCPrinter();
            }

            return Instance;
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="productName"></param>
        /// <param name="snCode"></param>
        /// <param name="growthPlace"></param>
        /// <param name="marketPrice"></param>
        /// <param name="unitPrice"></param>
        /// <param name="skuInfo"></param>
        /// <param name="unitInfo"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool PrintProductTagDefault(
            string printerName,
            string productName,
            string snCode,
            string growthPlace,
            string marketPrice,
            string unitPrice,
            string skuInfo,
            string unitInfo,
            ref string message)
        {
            // Stays 0 if openport throws, so the catch block closes only a port that openport
            // reported as 1.
            int opened = 0;
            try
            {
                opened = TSCLibDeclare.openport(printerName);

                // Each pass adds two dashes, so the loop stops at twice the price length, and then
                // one more pair follows. A 4-character price such as 12.5 gives 8 dashes, then 10.
                // A null price throws here and is caught below.
                string strikeThroughLine = "";
                for (; strikeThroughLine.Length / 2 < marketPrice.Length;)
                {
                    strikeThroughLine += "--";
                }
                strikeThroughLine += "--";

                /* Start TSPL script */
                TSCLibDeclare.setup("90", "38", "4", "15", "1", "35", "0"); /*Setup the media size and sensor type info*/
                // Clears the printer's image buffer so that only what this call draws gets
                // printed.
                TSCLibDeclare.clearbuffer();
                TSCLibDeclare.sendcommand("DIRECTION 1");

                // A name of up to 10 characters takes one line at height 36. A longer name splits
                // after the 10th character into two lines at height 28, with the whole remainder
                // on the second line, so ABCDEFGHIJKL prints as ABCDEFGHIJ and KL.
                if (productName.Length <= 10)
                {
                    TSCLibDeclare.windowsfont(360, 27 , 36, 0, 0, 0, "ARIAL", productName);
                }
                else
                {
                    TSCLibDeclare.windowsfont(360, 18 , 28, 0, 0, 0, "ARIAL", productName.Substring(0, 10));
                    TSCLibDeclare.windowsfont(360, 48 , 28, 0, 0, 0, "ARIAL", productName.Substring(10));
                }
                //bar code
                TSCLibDeclare.barcode("40", "146", GetBarcodeType(snCode), "90", "1", "0", "2", "2", snCode);
                
                //商品产地
                TSCLibDeclare.windowsfont(320, 85 , 24, 0, 0, 0, "ARIAL", growthPlace);
                //商品SKU信息
                TSCLibDeclare.windowsfont(320, 150 , 24, 0, 0, 0, "ARIAL", skuInfo);
                //单位
                TSCLibDeclare.windowsfont(344, 215 , 24, 0, 0, 0, "ARIAL", unitInfo);
                
                // The price and its dash line share y 90 and height 36. The dashes start 10 units
                // further left and carry one extra pair, so they run across the whole price as a
                // strike-through.
                TSCLibDeclare.windowsfont(530, 90, 36, 0, 0, 0, "ARIAL", marketPrice);
                TSCLibDeclare.windowsfont(520, 90 , 36, 0, 2, 0, "ARIAL", strikeThroughLine);

                // Font height falls as the unit price gets longer: 140 for 1 or 2 characters, then
                // 120, 100, 80 and 60 for 3 to 6, and 40 beyond that. A price with a decimal point
                // gets the size of one character fewer, so 9.9 prints like 99 at height 140 and x
                // 520, while 999 gets 120 at x 480. An empty price falls to the default of 40.
                switch (unitPrice.Length)
                {
                    case 1:
                    case 2:
                        TSCLibDeclare.windowsfont(520, 160 , 140, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 3:
                        if(unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(520, 160 , 140, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(480, 160 , 120, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 4:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(480, 160 , 120, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(480, 160 , 100, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 5:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(480, 160 , 100, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(480, 160 , 80, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 6:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(480, 160 , 80, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(480, 160 , 60, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    default:
                        TSCLibDeclare.windowsfont(480, 160 , 40, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                }
                // Prints the buffered label; closeport below runs only on this success path, and
                // the catch closes the port otherwise.
                TSCLibDeclare.printlabel("1", "1");
                TSCLibDeclare.closeport();
                message = "打印成功";
                return true;
            }
            catch (System.Exception ex)
            {
                // Closes the port only when openport returned 1, so a failed open is not closed.
                if (opened == 1)
                {
                    TSCLibDeclare.closeport();
                }
                message = "打印异常："+ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="snCode"></param>
        /// <param name="growthPlace"></param>
        /// <param name="marketPrice"></param>
        /// <param name="unitPrice"></param>
        /// <param name="skuInfo"></param>
        /// <param name="unitInfo"></param>
        /// <returns></returns>
        public bool PrintProductTag40x80(
            string printerName,
            string productName,
            string snCode,
            string growthPlace,
            string memberUnitPrice,
            string unitPrice,
            string skuInfo,
            string unitInfo, 
            ref string message)
        {
            int opened = 0;
            try
            {
                opened = TSCLibDeclare.openport(printerName);
                string skuInfoText = "";
                string strikeThroughLine = "";
                for (; strikeThroughLine.Length / 2 < memberUnitPrice.Length;)
                {
                    strikeThroughLine += "--";
                }
                strikeThroughLine += "--";

                /* Start TSPL script */
                TSCLibDeclare.setup("80", "38", "4", "15", "1", "35", "0"); /*Setup the media size and sensor type info*/
                TSCLibDeclare.clearbuffer();
                TSCLibDeclare.sendcommand("DIRECTION 1");

                decimal size = 0;
                string product_name_1 = string.Empty;
                string product_name_2 = string.Empty;

                // Fills the first line by display weight: a character counts 1 when
                // CheckStringChineseUn flags it and 0.5 otherwise, and the loop stops once the
                // weight reaches 10, leaving the rest for line two. Ten Chinese characters fill
                // the first line, as do twenty Latin letters; a 12-character Chinese name leaves 2
                // characters for line two.
                for (int i = 0; i < productName.Length; i++)
                {
                    string current_str = productName.Substring(i, 1);
                    if(size < 10)
                    {
                        decimal current_single_size = CheckStringChineseUn(current_str) ? 1 : 0.5M;
                        product_name_1 += current_str;
                        size += current_single_size;
                        if(size >= 10)
                        {
                            // When the weight reaches 10 on the last character, this remainder is
                            // empty, so the name still prints on one line at the larger height, as
                            // with exactly 20 Latin letters.
                            product_name_2 = productName.Substring(i + 1, productName.Length - i - 1);
                            break;
                        }
                    }
                }

                // Prints one line at height 36 at y 18, or two lines at height 28 at y 10 and y
                // 40.
                if(string.IsNullOrEmpty(product_name_2))
                {
                    TSCLibDeclare.windowsfont(350, 18, 36, 0, 0, 0, "ARIAL", product_name_1);
                }
                else
                {
                    TSCLibDeclare.windowsfont(350, 10, 28, 0, 0, 0, "ARIAL", product_name_1);
                    TSCLibDeclare.windowsfont(350, 40, 28, 0, 0, 0, "ARIAL", product_name_2);
                }

                TSCLibDeclare.windowsfont(110, 85, 24, 0, 0, 0, "ARIAL", skuInfoText);
                // The barcode sits at x 60 here, 20 units to the right of the other two layouts.
                string barType = GetBarcodeType(snCode);
                //bar code
                TSCLibDeclare.barcode("60", "146", barType, "90", "1", "0", "2", "2", snCode);
                //单位
                TSCLibDeclare.windowsfont(350, 215, 24, 0, 0, 0, "ARIAL", unitInfo);

                // The member price prints at height 36 with no dash line over it.
                TSCLibDeclare.windowsfont(510, 85, 36, 0, 0, 0, "ARIAL", memberUnitPrice);

                // Same size rule as the default layout, but with x 450 for the largest sizes and x
                // 430 for the rest.
                switch (unitPrice.Length)
                {
                    case 1:
                    case 2:
                        TSCLibDeclare.windowsfont(450, 160, 140, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 3:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(450, 160, 140, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(430, 160, 120, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 4:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(430, 160, 120, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(430, 160, 100, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 5:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(430, 160, 100, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(430, 160, 80, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 6:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(430, 160, 80, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(430, 160, 60, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    default:
                        TSCLibDeclare.windowsfont(430, 160, 40, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                }


                TSCLibDeclare.printlabel("1", "1");
                TSCLibDeclare.closeport();
                message = "打印成功";

                return true;
            }
            catch (System.Exception ex)
            {
                if (opened == 1)
                {
                    TSCLibDeclare.closeport();
                }
                message = "打印异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 打印40x90
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="productName"></param>
        /// <param name="snCode"></param>
        /// <param name="growthPlace"></param>
        /// <param name="memberUnitPrice"></param>
        /// <param name="unitPrice"></param>
        /// <param name="skuInfo"></param>
        /// <param name="unitInfo"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool PrintProductTag40x90(
            string printerName,
            string productName,
            string snCode,
            string growthPlace,
            string memberUnitPrice,
            string unitPrice,
            string skuInfo,
            string unitInfo,
            ref string message)
        {
            int opened = 0;
            try
            {
                opened = TSCLibDeclare.openport(printerName);
                string strikeThroughLine = "";
                for (; strikeThroughLine.Length / 2 < memberUnitPrice.Length;)
                {
                    strikeThroughLine += "--";
                }
                strikeThroughLine += "--";

                /* Start TSPL script */
                TSCLibDeclare.setup("90", "38", "4", "15", "1", "35", "0"); /*Setup the media size and sensor type info*/
                TSCLibDeclare.clearbuffer();
                TSCLibDeclare.sendcommand("DIRECTION 1");

                // Same weighted split as the 40x80 layout, but the name lines start at x 320
                // instead of 350.
                decimal size = 0;
                string product_name_1 = string.Empty;
                string product_name_2 = string.Empty;

                for (int i = 0; i < productName.Length; i++)
                {
                    string current_str = productName.Substring(i, 1);
                    if (size < 10)
                    {
                        decimal current_single_size = CheckStringChineseUn(current_str) ? 1 : 0.5M;
                        product_name_1 += current_str;
                        size += current_single_size;
                        if (size >= 10)
                        {
                            product_name_2 = productName.Substring(i + 1, productName.Length - i - 1);
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(product_name_2))
                {
                    TSCLibDeclare.windowsfont(320, 18, 36, 0, 0, 0, "ARIAL", product_name_1);
                }
                else
                {
                    TSCLibDeclare.windowsfont(320, 10, 28, 0, 0, 0, "ARIAL", product_name_1);
                    TSCLibDeclare.windowsfont(320, 40, 28, 0, 0, 0, "ARIAL", product_name_2);
                }

                // A null snCode throws inside GetBarcodeType, and the catch below ends the job.
                string barType = GetBarcodeType(snCode);
                //bar code
                TSCLibDeclare.barcode("40", "146", barType, "90", "1", "0", "2", "2", snCode);

                //商品产地
                TSCLibDeclare.windowsfont(320, 85, 24, 0, 0, 0, "ARIAL", growthPlace);
                // Member price at x 520 and height 36, again with no dash line; the unit-price
                // switch below uses the same positions as the default layout.
                TSCLibDeclare.windowsfont(520, 85, 36, 0, 0, 0, "ARIAL", memberUnitPrice);

                switch (unitPrice.Length)
                {
                    case 1:
                    case 2:
                        TSCLibDeclare.windowsfont(520, 160, 140, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 3:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(520, 160, 140, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(480, 160, 120, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 4:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(480, 160, 120, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(480, 160, 100, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 5:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(480, 160, 100, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(480, 160, 80, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    case 6:
                        if (unitPrice.Contains("."))
                            TSCLibDeclare.windowsfont(480, 160, 80, 0, 2, 0, "ARIAL", unitPrice);
                        else
                            TSCLibDeclare.windowsfont(480, 160, 60, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                    default:
                        TSCLibDeclare.windowsfont(480, 160, 40, 0, 2, 0, "ARIAL", unitPrice);
                        break;
                }


                TSCLibDeclare.printlabel("1", "1");
                TSCLibDeclare.closeport();
                message = "打印成功";

                return true;
            }
            catch (System.Exception ex)
            {
                if (opened == 1)
                {
                    TSCLibDeclare.closeport();
                }
                message = "打印异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 是否存在中文
        /// </summary>
        /// <returns></returns>
        public bool CheckStringChineseUn(string text)
        {
            // Becomes true once any character falls in the range below. The inner break ends only
            // the current piece, but result stays true.
            bool result = false;
            // Split with no arguments breaks on whitespace, so a single space passed in by the
            // name loops becomes empty pieces and counts as not Chinese. A null text throws.
            string[] strList = text.Split();
            //获取每个字符
            foreach (string s in strList)
            {
                char[] charList = s.ToCharArray();
                foreach (char c in charList)
                {
                    //Unicode编码中汉字所占区域
                    if (c >= 0x4e00 && c <= 0x9fbb)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Chooses the TSPL barcode symbology from the length of a code of digits: 12 gives UPCA,
        /// 13 gives EAN13, and any other length except 8 gives Code 128, as does any code with a
        /// character other than a digit. A null code throws, which the caller catches.
        /// </summary>
        private string GetBarcodeType(string barcode)
        {
            string type = string.Empty;
            // Any character outside 0 to 9 maps to case 0 and so to 128. An empty code also gives
            // length 0 and 128, because All is true on an empty sequence.
            switch (barcode.All(c => c >= '0' && c <= '9') ? barcode.Length : 0)
            {
                case 8:
                    char[] chars = barcode.ToCharArray();
                    // Adds character codes, not digit values, but the seven '0' offsets add 4×48×3
                    // + 3×48 = 720, a multiple of 10, so sum % 10 matches the digit sum. For
                    // 96385074: (9+3+5+7)×3 + (6+8+0) = 86, and (10 - 6) % 10 = 4 matches the last
                    // digit.
                    int sum = (chars[6] + chars[4] + chars[2] + chars[0]) * 3 + (chars[5] + chars[3] + chars[1]);
                    // An 8-digit code whose last digit matches the EAN-8 check digit is printed as
                    // EAN8; any other 8-digit code is sent as UPCE.
                    type = (((10 - sum % 10) % 10).ToString() == chars[7].ToString()) ? "EAN8" : "UPCE";
                    break;
                case 12:
                    type = "UPCA";
                    break;
                case 13:
                    type = "EAN13";
                    break;
                default:
                    type = "128";
                    break;
            }
            return type;
        }
    }
}
