/*
 * GPRS and SIM settings; EEPROMWriter may encipher Password in place before writing.
 */
namespace HYDRO.Core.Models
{
    public class GprsConfiguration
    {
        public string Apn;

        public string ApnUsername;

        public string Password;

        public ushort PinSim;

        public bool PinSimIsChecked;
    }
}
