/*
 * Declares the POS_SDK.dll calls that SprtPrinter drives to print text. It opens a port by name
 * and type, sets rotation, colour inversion, inverted print, alignment and font, prints the
 * string, then resets and closes. Every call after the open takes the handle the open returned,
 * and the SprtPrinter tests log them in this order.
 */
using System.Runtime.InteropServices;

namespace RennoFen.Retail.Printer.SPRT
{
    /// <summary>
    /// P/Invoke entry points into POS_SDK.dll. POS_Port_OpenA returns a handle of 0 or more, or a
    /// negative ErrorCode; the other calls return an ErrorCode.
    /// </summary>
    public class PosSdkDeclare
    {
        /// <summary>
        /// 标准动态库名
        /// </summary>
        private const string LibraryName = "POS_SDK.dll";

        /// <summary>
        /// CharSet.Ansi marshals port and filePath as ANSI strings. The tests show
        /// "COM1:9600,N,8,1" opened with type 1000, "LPT1:" with 1001 and a USB name with 1002.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern int POS_Port_OpenA(string port, int portType, bool toFile, string filePath);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int POS_Port_Close(int printer);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int POS_Control_SetRotaryPrint(int printer, int rotary);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int POS_Control_OppositeColor(int printer, bool opposite);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int POS_Control_SetInvertedPrint(int printer, int inverted);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int POS_Control_AlignType(int printer, int alignType);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int POS_Control_SetPrintFontC(int printer, bool italic, bool tilt, bool boldWidth);

        /// <summary>
        /// The tests show the whole receipt passed in one call, with fontType, x, y, alignType and
        /// length all 0.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern int POS_Output_PrintFontStringA(int printer, int fontType, int x, int y, int alignType, int length, string text);

        /// <summary>
        /// The tests log this reset after the text and before the port is closed.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int POS_Control_ReSet(int printer);
    }
}
