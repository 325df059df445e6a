/*
 * Modbus sensor read settings; new instances default to start register 2, one register, data type
 * 2, sensor address 2 and function 3.
 */
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public class ModbusSensor
    {
        public  ushort  StartReg;    
        public  byte    NumberOfRegister;   
        public  byte    TypeOfData;
        public  byte    SensorAddress;
        public  byte    Function;
       
        public ModbusSensor()
        {
            StartReg = 2;
            NumberOfRegister = 1;
            TypeOfData = 2;
            SensorAddress = 2;
            Function = 3;
        }
    }

}
