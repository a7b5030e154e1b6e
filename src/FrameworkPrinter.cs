/*
 * Sends text to a Windows printer through System.Drawing printing and draws it on one page.
 * PrintText stores the builder in the printContext field, and the Print call then raises
 * PrintPage, whose handler draws that same text. Because every caller shares one instance and that
 * field, calls must not overlap.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;

namespace RennoFen.Retail.Printer
{
    public class FrameworkPrinter
    {
        private static FrameworkPrinter Instance;
        /// <summary>
        /// Set by PrintText just before Print, and read by the PrintPage handler while Print runs.
        /// </summary>
        private StringBuilder printContext;

        public static FrameworkPrinter GetInstance()
        {
            if (Instance == null)
            {
                Instance = new FrameworkPrinter();
            }

            return Instance;
        }

        public bool PrintText(StringBuilder context, string printerName, ref string message)
        {
            try
            {
                this.printContext = context;
                PrintDocument printDocument = new PrintDocument();
                printDocument.PrintPage += new PrintPageEventHandler(this.printDocument_PrintPage);
                if (!string.IsNullOrEmpty(printerName))
                {
                    printDocument.PrinterSettings.PrinterName = printerName;
                }
                else
                {
                    printDocument.PrinterSettings.PrinterName = printDocument.PrinterSettings.PrinterName;
                }
                // StandardPrintController prints without showing a progress dialog.
                printDocument.PrintController = new StandardPrintController();
                printDocument.Print();
                // Reached only if Print returned without throwing; any exception, such as an
                // unknown printer name, instead gives false with the exception text.
                message = "打印完成";
                return true;
            }
            catch (System.Exception ex)
            {
                message = "打印异常：" + ex.Message;
                return false;
            }
        }

        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            Font font = new Font("宋体", 9f, FontStyle.Regular);
            Brush brush = new SolidBrush(Color.Black);
            try
            {
                // All the text is drawn in one call from point (20, 31), and HasMorePages stays
                // false, so text past the bottom of the page does not carry over to a second page.
                e.Graphics.DrawString(this.printContext.ToString(), font, brush, new Point(20, 31));
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                font.Dispose();
                brush.Dispose();
            }
        }

        public bool OpenCashDrawer(string portName, ref string message)
        {            
            try
            {
                StringBuilder pstr = new StringBuilder();
                // An empty builder produces a job with nothing drawn; both the result and the
                // message come from PrintText.
                return this.PrintText(pstr, portName, ref message);
            }
            catch (System.Exception ex)
            {
                message = "打开钱箱异常：" + ex.Message;
                return false;
            }            
        }
    }
}
