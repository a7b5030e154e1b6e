/*
 * Declares the TSCLIB.dll calls that TSCPrinter uses for product tags. No call takes a handle:
 * openport selects the printer by name, setup, clearbuffer, sendcommand, windowsfont and barcode
 * build the label, printlabel prints it and closeport releases the port. The TSCPrinter tests
 * record exactly that order.
 */
using System.Runtime.InteropServices;

namespace RennoFen.Retail.Printer.TSC
{
    /// <summary>
    /// P/Invoke entry points into TSCLIB.dll. Every call but openport acts on the port that
    /// openport opened; each returns 1 on success and 0 on failure.
    /// </summary>
    public class TSCLibDeclare
    {
        /// <summary>
        /// 标准动态库名
        /// </summary>
        private const string LibraryName = "TSCLIB.dll";

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int openport(string printerName);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int closeport();

        /// <summary>
        /// Every argument is text; the tests show "90,38,4,15,1,35,0" and, for the 40x80 tag, a
        /// width of 80.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int setup(string width, string height, string speed, string density, string sensor, string vertical, string offset);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int clearbuffer();

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int sendcommand(string command);

        /// <summary>
        /// The tests use ARIAL with fontStyle 2 for the dashed line and the unit price, and 0 for
        /// the other text.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int windowsfont(int x, int y, int fontHeight, int rotation, int fontStyle, int fontUnderline, string faceName, string content);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int barcode(string x, string y, string type, string height, string readable, string rotation, string narrow, string wide, string code);

        /// <summary>
        /// The tests always pass "1","1".
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int printlabel(string sets, string copies);
    }
}
