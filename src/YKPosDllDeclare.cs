/*
 * Declares the entry points of YkPosdll.dll for platform invoke, all using the StdCall convention
 * and returning int. The library loads on the first call, so a missing DLL or entry point shows up
 * as an exception at that call, which the YKPosPrinter jobs catch.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace RennoFen.Retail.Printer
{
    public class YKPosDllDeclare
    {
        /// <summary>
        /// 标准动态库名
        /// </summary>
        private const string LibraryName = "YkPosdll.dll";        

        /// <summary>
        /// With ExactSpelling false, the runtime also looks for the name with an A suffix when the
        /// exact name is not exported.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, ExactSpelling = false)]
        public static extern int YkOpenDevice(int iport, int baud);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, ExactSpelling = false)]
        public static extern int YkCloseDevice();

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, ExactSpelling = false)]
        public static extern int YkIsConnected();

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, ExactSpelling = false)]
        public static extern int YkInitPrinter();

        /// <summary>
        /// CharSet.Ansi with LPStr passes the StringBuilder as a null-terminated ANSI buffer, so
        /// the text is converted through the system ANSI code page on the way in.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall,CharSet = CharSet.Ansi, ExactSpelling = false)]
        public static extern int YkPrintStr([MarshalAs(UnmanagedType.LPStr)]StringBuilder pstr);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, ExactSpelling = false)]
        public static extern int YkFeedPaper();

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, ExactSpelling = false)]
        public static extern int YkGetStatus(byte n);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, ExactSpelling = false)]
        public static extern int YkGetPrinterStatus(byte n);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
        public static extern int YkPrintRasterBmp([MarshalAs(UnmanagedType.LPStr)]StringBuilder pBmpFile);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
        public static extern int YkPrintBitmap([MarshalAs(UnmanagedType.LPStr)]StringBuilder pBmpFile,int m);

        /// <summary>
        /// A StringBuilder is marshaled in both directions, so native code may write back into it
        /// up to its capacity.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
        public static extern int YkPrintBarCode(int m, int n, [MarshalAs(UnmanagedType.LPStr)]StringBuilder barcode);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, ExactSpelling = false)]
        public static extern int YkCutPaper(int m, int n);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = false)]
        public static extern int YkSetCashBoxDriveMode(int m,int t1,int t2);
    }
}
