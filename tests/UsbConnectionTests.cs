namespace HYDRO.Core.Tests
{
    using System.IO;
    using Services;
    using Xunit;

    /// <summary>
    /// FindConnectionPort tries COM0 to COM49, which are opened in the working directory: these
    /// tests run one at a time.
    /// </summary>
    public class UsbConnectionTests
    {
        [Fact]
        public void FindsThePortTheLoggerAnswersOn()
        {
            using var line = new LoggerLine(Directory.GetCurrentDirectory(), "COM7", new byte[0]);
            var usb = new UsbConnection();

            for (var i = 0; i < 5; i++)
            {
                Assert.Equal("COM7", usb.FindConnectionPort());
            }
        }

        [Fact]
        public void WithNoLoggerFallsBackToCom1()
        {
            Assert.Equal("COM1", new UsbConnection().FindConnectionPort());
        }
    }
}
