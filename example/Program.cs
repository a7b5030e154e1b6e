/*
 * Runs every printer wrapper once from the command line. The first argument becomes one receipt,
 * which five printers print in turn, and then two label jobs follow. Each call reports its boolean
 * result and whatever text it left in the message variable.
 */
using System;
using System.Drawing;
using System.Text;
using RennoFen.Retail.Printer.AutoReply;
using RennoFen.Retail.Printer.CaShiNo;
using RennoFen.Retail.Printer.SPRT;
using RennoFen.Retail.Printer.TSC;
using RennoFen.Retail.Printer.YKPos;

namespace RennoFen.Retail.Printer.Example
{
    /// <summary>
    /// Prints the receipt text given as the argument through each receipt printer, then one product
    /// label through TSCPrinter and one through TC35Printer, and writes each job's result and message.
    /// </summary>
    internal static class Program
    {
        private static void Report(string job, bool result, string message) => Console.WriteLine($"{job}: {result} {message}");

        private static void Main(string[] args)
        {
            // args[0] must be present; with no argument the indexer throws before any printer is
            // tried.
            StringBuilder receipt = new StringBuilder(args[0]);
            // One message variable is reused by every call, so if a call leaves it unchanged, its
            // report repeats the previous call's text.
            string message = null;
            // An empty printer name is passed here; the FrameworkPrinter tests show an empty name
            // reaching the default queue.
            Report("FrameworkPrinter", FrameworkPrinter.GetInstance().PrintText(receipt, "", ref message), message);
            Report("TC35Printer", TC35Printer.GetInstance().PrintText(receipt, 9, ref message), message);
            Report("CsnPrinter", CsnPrinter.GetInstance().PrintText(receipt, 9, ref message), message);
            // The SprtPrinter tests show the port name and 9600 becoming the open string
            // COM1:9600,N,8,1.
            Report("SprtPrinter", SprtPrinter.PrintText("COM1", 9600, receipt, 9, ref message), message);
            Report("YKPosPrinter", YKPosPrinter.GetInstance().PrintText(receipt, 9, ref message), message);
            Report("TSCPrinter label", TSCPrinter.GetInstance().PrintProductTagDefault("TSC", "红富士苹果", "6901234567892", "山东烟台", "15.80", "12.80", "500g", "kg", ref message), message);
            Report("TC35Printer label", TC35Printer.GetInstance().POS_Label_PrintBarcode4EAN13With60x40mm("6901234567892", "RennoFen", "红富士苹果", "0.5kg", "12.80", "6.40", 1, new Size(60, 40), ref message), message);
        }
    }
}
