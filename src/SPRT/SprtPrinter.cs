/*
 * Prints a block of text through the PosSdkDeclare native SDK over a serial, parallel, USB or
 * network port, chosen from the port name. PrintText is the only public entry. It opens the port,
 * sets print options, sends the text, resets the printer and closes the port. It then turns the
 * SDK's integer return code into a bool and a message using the ErrorCode values. All state is
 * static, so the handle and port type written by OpenPort are read by the printing calls and by
 * ClosePort. Exceptions are caught and returned as false with their text in the message.
 */
using System;
using System.Text;

namespace RennoFen.Retail.Printer.SPRT
{
    public class SprtPrinter
    {
        #region 变量定义区
        /// <summary>
        /// Holds the handle from POS_Port_OpenA, which all later SDK calls in PrintText and
        /// ClosePort use. A negative value means the open failed.
        /// </summary>
        private static int m_hPrinter = 0;//打印机句柄 
        /// <summary>
        /// Set from each call's port name: COM, LPT and SP-USB prefixes, and any other name as a
        /// network port.
        /// </summary>
        private static int m_iPortType = 2; //定义打印通讯方式串口为0 LPT为1 USB为2 网口为3
        private static int m_iBitmapType = 0;//位图打印方式 0为爱普生指令 1为etb指令
        private static int m_nPaperType = 0; //0为80mm纸，1为76mm纸，2为57mm纸
        #endregion

        #region 打开、关闭端口方法
        /// <summary>
        /// 打开端口
        /// </summary>
        /// <param name="portName">打印机端口名称</param>
        /// <param name="baudRate">打印机波特率</param>
        /// <param name="message">返回打印机的当前状态</param>
        /// <returns>端口是否打开</returns>
        private static bool OpenPort(string portName, int baudRate, ref string message)
        {
            try
            {
                //判断端口类型
                if (portName.StartsWith("COM"))
                {
                    m_iPortType = 0;
                }
                else if (portName.StartsWith("LPT"))
                {
                    m_iPortType = 1;
                }
                else if (portName.StartsWith("SP-USB"))
                {
                    m_iPortType = 2;
                }
                else
                {
                    m_iPortType = 3;
                }

                // The prefix checks above run in order, so a name matching none of COM, LPT or
                // SP-USB is opened as a network port with type 1003.
                bool flag = false;
                string portName1 = string.Empty;
                int type = 0;
                //字符串进行指令的拼接
                switch (m_iPortType)
                {
                    case 0:
                        // A serial port gets the baud rate and a no-parity, 8 data bits, 1 stop
                        // bit suffix. For example, COM3 at 9600 becomes "COM3:9600,N,8,1" with
                        // type 1000.
                        portName1 = portName + ":" + baudRate.ToString() + ",N,8,1";
                        type = 1000;
                        break;
                    case 1:
                        // A parallel port only gets a trailing colon, so LPT1 becomes "LPT1:" with
                        // type 1001. USB and network names pass through unchanged, with types 1002
                        // and 1003.
                        portName1 = portName + ":";
                        type = 1001;
                        break;
                    case 2:
                        portName1 = portName;
                        type = 1002;
                        break;
                    case 3:
                        portName1 = portName;
                        type = 1003;
                        break;
                    default:
                        type = 1000;
                        break;
                }
                //获取端口
                m_hPrinter = PosSdkDeclare.POS_Port_OpenA(portName1, type, false, "");
                // Only a negative handle counts as failure, so a handle of zero is accepted as
                // open.
                if (m_hPrinter < 0)
                {
                    PosSdkDeclare.POS_Port_Close(m_hPrinter);
                    message = "打开失败";
                    flag = false;
                }
                else
                {
                    message = "打开成功";
                    flag = true;
                }
                return flag;
            }
            catch (Exception ex)
            {
                message = "Norveza SPRT 打印服务启动异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 关闭端口
        /// </summary>
        /// <param name="message">返回打印机的当前状态</param>
        /// <returns>端口是否关闭</returns>
        private static bool ClosePort(ref string message)
        {
            try
            {
                bool flag = false;
                int iRet = PosSdkDeclare.POS_Port_Close(m_hPrinter);
                // An SDK_PARAMERR (-100) return is reported as another error. Of the remaining
                // codes only SDK_SUCCESS returns true. A code not listed in the switch leaves
                // message unchanged and returns false.
                if (iRet != (int)ErrorCode.SDK_PARAMERR)
                {
                    switch (iRet)
                    {
                        case (int)ErrorCode.SDK_SUCCESS:
                            message = "关闭成功";
                            flag = true;
                            break;
                        case (int)ErrorCode.PARAMERR:
                            message = "参数错误";
                            break;
                        case (int)ErrorCode.NOPORT:
                            message = "写失败";
                            break;
                        case (int)ErrorCode.TIMEOUT:
                            message = "超时";
                            break;
                    }
                }
                else
                {
                    message = "其他错误";
                }
                return flag;
            }
            catch (Exception ex)
            {
                message = "SPRT 打印服务关闭异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 打印文本
        /// </summary>
        /// <param name="context">打印内容</param>
        /// <param name="message">打印机的打印状态</param>
        /// <returns>打印是否成功</returns>
        public static bool PrintText(string portName, int baudRate, StringBuilder context, int fontSize, ref string message)
        {

            try
            {
                bool result = false;
                //端口打开
                result = OpenPort(portName, baudRate, ref message);
                if (!result)
                {
                    return result;
                }
                //变量初始化
                int fontType = 0;
                int lenPtextStr = 0;
                bool boldWidth = false;
                int x = 0;
                int y = 0;
                bool italic = false;
                int alignType = 0;
                bool tilt = false;
                // Before every print, rotation, inverted colours, 180° printing and alignment are
                // set to their zero or false setting, and italic, tilt and bold width are turned
                // off.
                PosSdkDeclare.POS_Control_SetRotaryPrint(m_hPrinter, 0);//设置旋转方式
                PosSdkDeclare.POS_Control_OppositeColor(m_hPrinter, false);//设置黑白打印模式
                PosSdkDeclare.POS_Control_SetInvertedPrint(m_hPrinter, 0);//设置180°打印
                PosSdkDeclare.POS_Control_AlignType(m_hPrinter, 0);//设置对齐方式
                PosSdkDeclare.POS_Control_SetPrintFontC(m_hPrinter, italic, tilt, boldWidth);//设置字体类型
                string printStr = context.ToString();
                // Font type, position, alignment and length are all passed as zero. The return
                // code is kept and judged only after the printer is reset and the port closed.
                int iRev = PosSdkDeclare.POS_Output_PrintFontStringA(
                    m_hPrinter, fontType, x, y, alignType, lenPtextStr, printStr);
                PosSdkDeclare.POS_Control_ReSet(m_hPrinter);//恢复初始设置
                // The close result is ignored, and its message is overwritten below, so only the
                // print return code decides the outcome.
                ClosePort(ref message);//端口关闭


                bool printResult = false;
                // For example, -5 gives a timeout and false, 0 falls to the default branch as
                // success, and -100 goes to the else branch as another error.
                if (iRev != (int)ErrorCode.SDK_PARAMERR)
                {
                    switch (iRev)
                    {
                        case (int)ErrorCode.PARAMERR:
                            message = "参数错误";
                            break;
                        case (int)ErrorCode.NOPORT:
                            message = "发送失败";
                            break;
                        case (int)ErrorCode.TIMEOUT:
                            message = "超时";
                            break;
                        // Any other code of 0 or more is success; a negative one, such as OTHERERR
                        // or DOWN_NVIMAGE_ERROR, is a failure.
                        default:
                            printResult = iRev >= 0;
                            message = printResult ? "打印成功" : "其他错误";
                            break;
                    }
                }
                else
                {
                    message = "其他错误";
                }
                return printResult;
            }
            catch (Exception ex)
            {
                message = "打印异常：" + ex.Message;
                return false;
            }
        }
    }

    #region 错误类型
    /// <summary>
    /// 错误类型
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// 成功
        /// </summary>
        SDK_SUCCESS = 0,
        /// <summary>
        /// 参数错误
        /// </summary>
        PARAMERR = -1,
        /// <summary>
        /// 写失败
        /// </summary>
        NOPORT = -2,
        /// <summary>
        /// 超时
        /// </summary>
        TIMEOUT = -5,
        /// <summary>
        /// 其他原因
        /// </summary>
        OTHERERR = -10000,
        /// <summary>
        /// 设置NV图片失败
        /// </summary>
        DOWN_NVIMAGE_ERROR = -50,
        /// <summary>
        /// 其他错误
        /// </summary>
        SDK_PARAMERR = -100
    }
    #endregion
}
