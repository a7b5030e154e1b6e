/*
 * Prints real jobs through CUPS and reads them back. Each test snapshots the PDFs already in the
 * output folder, prints, waits for one new PDF and extracts its text with pdftotext. The
 * unknown-queue test waits for nothing, and the drawer test only waits for a file to appear.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace RennoFen.Retail.Printer.Tests
{
    /// <summary>
    /// Prints through CUPS to the cups-pdf queue that .ci/run adds as the default destination; each
    /// job lands as a PDF under $HOME/PDF.
    /// </summary>
    public class FrameworkPrinterTests
    {
        private const string Queue = "PDF";
        /// <summary>
        /// HOME must be set, since Path.Combine throws on a null part.
        /// </summary>
        private static readonly string Output = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
        private readonly FrameworkPrinter printer = FrameworkPrinter.GetInstance();

        /// <summary>
        /// The folder may not exist before the first job, and the empty array keeps Except working.
        /// </summary>
        private static string[] Jobs() => Directory.Exists(Output) ? Directory.GetFiles(Output, "*.pdf") : new string[0];

        /// <summary>Waits, at most 60 seconds, for a PDF that was not there before.</summary>
        private static string NewJob(string[] before)
        {
            // 600 tries with 100 ms sleeps give the 60 second limit.
            for (int i = 0; i < 600; i++)
            {
                // Except drops every PDF seen before the print, so a job left by an earlier test
                // is not taken for this one.
                string job = Jobs().Except(before).FirstOrDefault();
                if (job != null)
                {
                    // The extra half second lets the file finish writing before pdftotext reads
                    // it.
                    Thread.Sleep(500);
                    return job;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no new job in " + Output);
        }

        private static string Text(string pdf)
        {
            // The trailing "-" sends the extracted text to standard output, which is read as UTF-8
            // so the Chinese line compares correctly.
            var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", $"\"{pdf}\" -") { RedirectStandardOutput = true, UseShellExecute = false, StandardOutputEncoding = Encoding.UTF8 });
            string text = pdftotext.StandardOutput.ReadToEnd();
            // Output is read to the end before WaitForExit, so a full pipe cannot stall the child
            // process.
            pdftotext.WaitForExit();
            return text;
        }

        [Fact]
        public void PrintText_ToNamedQueue_PrintsBothLines()
        {
            string[] before = Jobs();
            string message = null;
            Assert.True(printer.PrintText(new StringBuilder("Total 12.50\n谢谢惠顾"), Queue, ref message));
            Assert.Equal("打印完成", message);
            string text = Text(NewJob(before));
            Assert.Contains("Total 12.50", text);
            Assert.Contains("谢谢惠顾", text);
        }

        [Fact]
        public void PrintText_WithoutName_ReachesDefaultQueue()
        {
            string[] before = Jobs();
            string message = null;
            Assert.True(printer.PrintText(new StringBuilder("Default queue"), "", ref message));
            Assert.Contains("Default queue", Text(NewJob(before)));
        }

        [Fact]
        public void PrintText_UnknownPrinter_Fails()
        {
            string message = null;
            // An unknown queue makes PrintText return false with the exception prefix, and no job
            // is waited for.
            Assert.False(printer.PrintText(new StringBuilder("lost"), "NoSuchQueue", ref message));
            Assert.StartsWith("打印异常：", message);
        }

        [Fact]
        public void OpenCashDrawer_SendsOneJob()
        {
            string[] before = Jobs();
            string message = null;
            Assert.True(printer.OpenCashDrawer(Queue, ref message));
            // Only that a PDF appears is checked; its content is not read.
            NewJob(before);
        }
    }
}
