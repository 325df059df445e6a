/*
 * Holds one process-wide device version, starting at 0.0.0, that EEPROMWriter compares with
 * NewVersion (2.6.0) to decide whether to encipher passwords; only the setter takes the lock.
 */
namespace HYDRO.Core.Secure
{
    using System;

    public class DeviceVersionSingleton
    {
        private static readonly object syncLock = new object();

        private static Version version = new Version(0, 0, 0);

        public static readonly Version NewVersion = new Version(2, 6, 0);

        public static Version Version
        {
            get => version;
            set
            {
                lock (syncLock)
                {
                    version = value;
                }
            }
        }
    }
}
