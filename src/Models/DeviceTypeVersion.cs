/*
 * Holds a device's firmware version bytes and its type byte. It formats them as text or as a
 * System.Version, and maps the type to a display name.
 */
namespace HYDRO.Core.Models
{
    using System;
    using System.Collections.Generic;

    public class DeviceTypeVersion
    {
        public byte Major;

        public byte Minor;

        public byte BuildValue;

        public byte DeviceType;

        private IList<string> devicesName = new List<string>
        {
            "eHydroLOG nano",
            "eHydroLOG compact",
            "eHydroLOG MAX"
        };

        public string Version => $"VER: {Major}.{Minor}.{BuildValue} TYPE: {DeviceType}";

        public Version VersionDevice => new Version(Major, Minor, BuildValue);

        /// <summary>
        /// Indexes the three-name list by DeviceType, so only 0, 1 and 2 resolve; any larger value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public string GetDeviceName => DevicesName[DeviceType];

        private IList<string> DevicesName => devicesName;
    }
}
