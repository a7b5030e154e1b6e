using System;
using System.IO;

namespace RennoFen.Retail.Printer.Tests
{
    /// <summary>
    /// Attaches the printer that the stand-ins in stubs/ play: a new device file, named by
    /// PRINTER_STUB_DEVICE, that records one line for each command the printer receives.
    /// </summary>
    public abstract class StubDevice : IDisposable
    {
        protected readonly string Device = Path.GetTempFileName();

        protected StubDevice() => Attach(true);

        protected void Attach(bool attached) => Environment.SetEnvironmentVariable("PRINTER_STUB_DEVICE", attached ? Device : "");

        protected string[] Sent => File.ReadAllLines(Device);

        public void Dispose()
        {
            Attach(false);
            File.Delete(Device);
        }
    }
}
