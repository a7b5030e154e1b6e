/*
 * Drives a USB receipt printer through the CsnPrinterLibsDeclare native calls to print a block of
 * text and to kick the cash drawer. Callers get one shared object from GetInstance. Each public
 * operation opens the first USB printer found, selects that port, sends its commands and closes
 * the port again, so no connection stays open between calls. The open port's handle is kept in a
 * static field that these steps share. Results come back as a bool plus a ref message, and
 * exceptions are caught into that message rather than thrown.
 */
using RennoFen.Retail.Printer.PosSDK;
using System;
using System.Text;

namespace RennoFen.Retail.Printer.CaShiNo
{
    public class CsnPrinter
    {
        /// <summary>
        /// Created on the first GetInstance call and returned by every later call.
        /// </summary>
        private static CsnPrinter Instance;
        /// <summary>
        /// Set by OpenPortWithUSB and then read by Port_SetPort and Port_ClosePort. It is zero
        /// after a failed open.
        /// </summary>
        private static int printerHandle;

        /// <summary>
        /// 获取Csn打印对象
        /// </summary>
        /// <returns></returns>
        public static CsnPrinter GetInstance()
        {
            if (Instance == null)
            {
                Instance = new CsnPrinter();
            }
            return Instance;
        }

        /// <summary>
        /// 调用USB连接打印机
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool OpenPortWithUSB(ref string message)
        {
            try
            {
                bool result = false;
                // Port_EnumUSB fills this 1024-byte buffer with printer names separated by NUL
                // characters. Only a positive return is taken to mean printers were found.
                byte[] sndPrinterName = new byte[1024];
                if (CsnPrinterLibsDeclare.Port_EnumUSB(sndPrinterName, sndPrinterName.Length) > 0)
                {
                    // Splitting on NUL and removing empty entries drops the buffer's trailing zero
                    // padding. A buffer holding "A\0B\0\0…" yields two names, and only the first
                    // is opened.
                    string[] printers = Encoding.Default.GetString(sndPrinterName).Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                    if (printers.Length > 0)
                    {
                        printerHandle = CsnPrinterLibsDeclare.Port_OpenUSBIO(printers[0]);
                        // A zero handle counts as a failed open, and a non-zero one as success.
                        result = printerHandle != 0;
                        message = result ? "Csn打印服务启动成功" : "Csn打印服务启动失败";
                        return result;
                    }
                    else
                    {
                        message = "Csn打印服务启动失败（Port_EnumUSB不存在）";
                        return false;
                    }
                }
                message = "Csn打印服务启动失败（Port_EnumUSB不存在）";
                return false;
            }
            catch (Exception ex)
            {
                message = "Csn打印服务启动异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 调用USB关闭打印机
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool ClosePortWithUSB(ref string message)
        {
            try
            {
                // Closes the handle that OpenPortWithUSB last stored. The native return value is
                // not checked, so this reports success unless the call throws.
                CsnPrinterLibsDeclare.Port_ClosePort(printerHandle);
                message = "Csn打印服务关闭成功";

                return true;
            }
            catch (Exception ex)
            {
                message = "Csn打印服务关闭异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 调用Csn打印机打印文本
        /// </summary>
        /// <param name="context">打印内容</param>
        /// <param name="message">返回信息</param>
        /// <returns></returns>
        public bool PrintText(StringBuilder context, int fontSize, ref string message)
        {
            try
            {
                //打开端口
                bool result = OpenPortWithUSB(ref message);

                if (!result)
                    return result;

                // Points the following Pos_ calls at the handle just opened, then resets the
                // printer before any alignment or text is sent.
                CsnPrinterLibsDeclare.Port_SetPort(printerHandle);
                CsnPrinterLibsDeclare.Pos_Reset();

                CsnPrinterLibsDeclare.Pos_Align(0);
                // Text is sent as zero-terminated UTF-16 bytes. Its return value is not checked, so
                // only the cut decides the print status.
                CsnPrinterLibsDeclare.Pos_Text(Encoding.Unicode.GetBytes(context.ToString() + "\0"), 0, -2, 0, 0, 0, 0);
                // Feeds three lines before the full cut, and the cut's result is kept until the
                // port has been closed.
                CsnPrinterLibsDeclare.Pos_Feed_N_Line(3);
                bool printResult = CsnPrinterLibsDeclare.Pos_FullCutPaper();
                //关闭端口
                result = ClosePortWithUSB(ref message);
                if (!result)
                    return result;
                message = printResult ? "打印完成" : "打印失败";
                return printResult;
            }
            catch (Exception ex)
            {
                message = "打印异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 调用Csn钱箱
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool OpenCashDrawerEx(ref string message)
        {
            try
            {
                // Opens, selects and closes the port around the kick, as PrintText does.
                bool result = OpenPortWithUSB(ref message);
                if (!result)
                    return result;
                CsnPrinterLibsDeclare.Port_SetPort(printerHandle);
                // The drawer result is held until after the close, and a close failure overrides
                // it here too.
                bool kicked = CsnPrinterLibsDeclare.Pos_KiskOutDrawer(0, 20, 60);
                result = ClosePortWithUSB(ref message);
                if (!result)
                    return result;
                message = kicked ? "打开钱箱成功" : "打开钱箱失败";
                return kicked;
            }
            catch (Exception ex)
            {
                message = "打开钱箱异常:" + ex.Message;
                return false;
            }
        }
    }
}
