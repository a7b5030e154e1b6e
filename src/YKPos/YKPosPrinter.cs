/*
 * Wraps the native receipt printer functions of YKPosDllDeclare in one lazily created shared
 * instance and adds two jobs built on them. PrintText and OpenCashDrawerEx each open the device,
 * act on it and close it again, so callers need no separate open. The one-line wrappers return the
 * native code unchanged, while the two jobs turn the outcome into a bool and a message.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace RennoFen.Retail.Printer.YKPos
{
    public class YKPosPrinter
    {
        private static YKPosPrinter Instance;

        public static YKPosPrinter GetInstance()
        {
            if (Instance == null)
            {
                Instance = new YKPosPrinter();
            }
            return Instance;
        }

        #region YKPosdll.dll 方法

        public int OpenDevice()
        {
            // Always opens with the fixed values 13 and 0; the result is returned, but the two
            // jobs below ignore it.
            int iport = 13; 
            return YKPosDllDeclare.YkOpenDevice(iport, 0);
        }

        public int CloseDevice()
        {
            return YKPosDllDeclare.YkCloseDevice();
        }

        public int IsConnected()
        {
            return YKPosDllDeclare.YkIsConnected();
        }

        public int InitPrinter()
        {
            return YKPosDllDeclare.YkInitPrinter();
        }

        public int PrintStr([MarshalAs(UnmanagedType.LPStr)]StringBuilder pstr)
        {
            return YKPosDllDeclare.YkPrintStr(pstr);
        }

        public int PrintRasterBmp([MarshalAs(UnmanagedType.LPStr)]StringBuilder pBmpFile)
        {
            return YKPosDllDeclare.YkPrintRasterBmp(pBmpFile);
        }

        public int PrintBitmap([MarshalAs(UnmanagedType.LPStr)]StringBuilder pBmpFile)
        {
            return YKPosDllDeclare.YkPrintBitmap(pBmpFile, 33);
        }

        public int FeedPaper()
        {
            return YKPosDllDeclare.YkFeedPaper();
        }

        public int GetStatus(byte n)
        {
            return YKPosDllDeclare.YkGetStatus(n);
        }

        public int GetPrinterStatus(byte n)
        {
            return YKPosDllDeclare.YkGetPrinterStatus(n);
        }

        public int PrintBarCode([MarshalAs(UnmanagedType.LPStr)]StringBuilder barcode)
        {
            // Passes the builder's current length as the count, alongside the fixed 72.
            int n = barcode.Length;
            return YKPosDllDeclare.YkPrintBarCode(72, n, barcode);
        }

        public int CutPaper()
        {
            return YKPosDllDeclare.YkCutPaper(66, 0);
        }
        #endregion

        /// <summary>
        /// 打印文字
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fontSize"></param>
        public bool PrintText(StringBuilder context,int fontSize, ref string message)
        {
            try
            {
                // The return codes of open, print, cut and close are ignored, so true means only
                // that no call threw, as a missing DLL would.
                this.OpenDevice();
                this.PrintStr(context);
                //后撕纸
                this.CutPaper();
                this.CloseDevice();
                message = "打印完成";
                return true;
            }
            catch (System.Exception ex)
            {
                message = "打印异常" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 打开钱箱
        /// </summary>
        /// <returns></returns>
        public bool OpenCashDrawerEx(ref string message)
        {
            try
            {
                this.OpenDevice();
                // Only a zero return counts as success; the device is closed before the message is
                // chosen.
                bool opened = YKPosDllDeclare.YkSetCashBoxDriveMode(0,150,250) == 0;
                this.CloseDevice();
                message = opened ? "打开钱箱成功" : "打开钱箱失败";
                return opened;
            }
            catch (System.Exception ex)
            {
                message = "打开钱箱异常:" + ex.Message;
                return false;
            }
        }
    }
}
