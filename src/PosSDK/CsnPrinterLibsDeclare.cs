using System.Runtime.InteropServices;

namespace RennoFen.Retail.Printer.PosSDK
{
    /// <summary>
    /// P/Invoke entry points into CsnPrinterLibs.dll. A port is opened by name, then selected with
    /// Port_SetPort; the Pos_ calls take no handle and act on the selected port.
    /// </summary>
    public class CsnPrinterLibsDeclare
    {
        /// <summary>
        /// 标准动态库名
        /// </summary>
        private const string LibraryName = "CsnPrinterLibs.dll";

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int Port_EnumUSB(byte[] buffer, int length);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int Port_OpenUSBIO(string name);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool Port_SetPort(int port);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool Port_ClosePort(int port);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool Pos_Reset();

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool Pos_Align(int align);

        /// <summary>
        /// The text is a zero-terminated UTF-16 string.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool Pos_Text(byte[] text, int encoding, int x, int widthTimes, int heightTimes, int fontType, int fontStyle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool Pos_Feed_N_Line(int lines);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool Pos_FullCutPaper();

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern bool Pos_KiskOutDrawer(int drawer, int onTime, int offTime);
    }
}
