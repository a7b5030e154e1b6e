/*
 * Declares the native calls of autoreplyprint.dll and wraps USB enumeration in a managed method. A
 * caller opens a port with CP_Port_OpenUsb, passes the returned handle to the page-mode (CP_Page_)
 * or label-mode (CP_Label_) calls, prints, and closes the port with CP_Port_Close. The TC35Printer
 * tests record this order. A receipt selects page mode, draws, prints, exits page mode and closes.
 * A label begins a page, draws boxes, text, barcodes or an image, then prints a number of copies
 * and closes.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Text;

namespace autoreplyprint.cs
{
    /// <summary>
    /// P/Invoke entry points into autoreplyprint.dll. Port handles are UIntPtr values, and a zero
    /// handle means the port is not open.
    /// </summary>
    public class AutoReplyPrint
    {
        /// <summary>
        /// 标准动态库名
        /// </summary>
        private const string LibraryName = "autoreplyprint.dll";

        /// <summary>
        /// EntryPoint names the native symbol, because the public wrapper below reuses the same C#
        /// name with no parameters.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall, EntryPoint = "CP_Port_EnumUsb")]
        private static extern int CP_Port_EnumUsb(byte[] pBuf, int cbBuf);

        /// <summary>
        /// The native call fills the buffer with NUL-separated names and returns their count.
        /// </summary>
        public static string[] CP_Port_EnumUsb()
        {
            // The native side gets these 1024 bytes to fill, which is all the room for every name
            // together.
            byte[] buffer = new byte[1024];
            int count = CP_Port_EnumUsb(buffer, buffer.Length);
            // The whole buffer is decoded, so the trailing zero bytes become empty entries that
            // RemoveEmptyEntries drops. Take(count) then keeps at most as many names as the call
            // reported. Example: "A\0B\0\0..." with count 2 yields ["A","B"]. A zero or negative
            // count yields an empty array.
            return Encoding.UTF8.GetString(buffer).Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries).Take(count).ToArray();
        }

        /// <summary>
        /// The tests log the device name with autoreplyMode 1. The handle returned here is what
        /// every later call on this port takes.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern UIntPtr CP_Port_OpenUsb(string name, int autoreplyMode);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Port_Close(UIntPtr handle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Pos_SetMultiByteMode(UIntPtr handle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Pos_SetMultiByteEncoding(UIntPtr handle, int encoding);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Pos_KickOutDrawer(UIntPtr handle, int drawerIndex, int pulseOnMs, int pulseOffMs);

        /// <summary>
        /// The tests show a 384 by 600 area here, matched by a CP_Page_DrawBox of the same size,
        /// with the text then drawn at 0,0.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Page_SelectPageModeEx(UIntPtr handle, int horizontalMotionUnit, int verticalMotionUnit, int x, int y, int width, int height);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Page_DrawBox(UIntPtr handle, int x, int y, int width, int height, int borderWidth, int borderColor);

        /// <summary>
        /// The text is handed over as UTF-8 bytes with a terminating zero.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Page_DrawTextInUTF8(UIntPtr handle, int x, int y, [MarshalAs(UnmanagedType.LPUTF8Str)] string text);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Page_PrintPage(UIntPtr handle);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Page_ExitPageMode(UIntPtr handle);

        /// <summary>
        /// The tests show a Size of 60 by 40 becoming 480 by 320 here: eight units for each unit of
        /// the Size passed to the label methods.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Label_PageBegin(UIntPtr handle, int x, int y, int width, int height, int rotation);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Label_DrawBox(UIntPtr handle, int x, int y, int width, int height, int borderWidth, int borderColor);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Label_DrawText(UIntPtr handle, int x, int y, int fontSize, int style, string text);

        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Label_DrawBarcode(UIntPtr handle, int x, int y, int barcodeType, int textPosition, int height, int unitWidth, int rotation, string barcode);

        /// <summary>
        /// dataSize is the byte length of data. The tests pass the whole BMP file's bytes with
        /// binarization 1 and compression 0, sized to the full label page.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Label_DrawImageFromData(UIntPtr handle, int x, int y, int width, int height, byte[] data, int dataSize, int binarization, int compression);

        /// <summary>
        /// The tests show copy counts of 2, 3 and 4 reaching this call unchanged from the label
        /// methods.
        /// </summary>
        [DllImport(LibraryName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CP_Label_PagePrint(UIntPtr handle, int copies);
    }
}
