namespace HYDRO.Core
{
    public static class Consts
    {
        /// <summary>
        /// The logger's channels: 26 slots, 26 Modbus slave registers.
        /// </summary>
        public const int MAX_CHANNEL = 26;
    }
}
