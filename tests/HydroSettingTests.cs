/*
 * Checks that HydroSetting's Save and Load go through config.xml in the working directory: a saved
 * port comes back, and a missing file makes Load fall back to COM1 and write that file.
 */
namespace HYDRO.Core.Tests
{
    using System.IO;
    using Models;
    using Xunit;

    /// <summary>
    /// config.xml lies in the working directory: these tests run one at a time.
    /// </summary>
    public class HydroSettingTests
    {
        [Fact]
        public void SaveThenLoadKeepsThePort()
        {
            new HydroSetting { VIR_COM_NAME = "COM9" }.Save();

            var setting = new HydroSetting();
            setting.Load();

            Assert.Equal("COM9", setting.VIR_COM_NAME);
        }

        [Fact]
        public void LoadWithNoFileFallsBackToCom1AndWritesIt()
        {
            // Deleting the file first means Load finds none, and the COM9 set before is
            // overwritten, so Load doesn't keep it.
            File.Delete("config.xml");

            var setting = new HydroSetting { VIR_COM_NAME = "COM9" };
            setting.Load();

            Assert.Equal("COM1", setting.VIR_COM_NAME);
            Assert.Contains("<VIR_COM_NAME>COM1</VIR_COM_NAME>", File.ReadAllText("config.xml"));
        }
    }
}
