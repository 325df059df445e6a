namespace HYDRO.Core.Enumerators
{
    /// <summary>
    /// Data types of the Modbus slave registers.
    /// </summary>
    public enum ModbusSlave
    {
        USHORT = 0
    }
}
