/*
 * Plain set of Modbus link and register settings; the constructor only allocates ModbusRegister as
 * 16 zero bytes, and the other fields start at zero.
 */
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public class Modbus
    {
        public Modbus()
        {
            ModbusRegister = new byte[16];
        }
        public byte Boudrate;
        public byte BitParity;
        public byte BitStop;
        public byte Function;
        public byte ModbusMode;
        public byte RegisterNumber;
        public ushort StartRegister;
        public byte[] ModbusRegister;
        public byte ModbusSlaveAddress;

    }

}
