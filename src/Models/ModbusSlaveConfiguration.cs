/*
 * Per-channel Modbus slave settings kept as two parallel arrays indexed by channel, each
 * Consts.MAX_CHANNEL long, with every register and data type starting at 0.
 */
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public class ModbusSlaveConfiguration
    {
        public ushort[] Reg;
        public byte[] DataType;

        public ModbusSlaveConfiguration()
        {
            Reg = new ushort[Consts.MAX_CHANNEL];
            DataType = new byte[Consts.MAX_CHANNEL];
            for(int i = 0; i < Consts.MAX_CHANNEL; i++)
            {
                Reg[i] = 0;
                DataType[i] = 0;
            }
        }
    }

}
