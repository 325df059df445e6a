/*
 * Plain holder for two byte values, Voltage5 and Voltage12.
 */
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public class Power
    {
        public byte Voltage5;
        public byte Voltage12;

        public Power()
        {

        }
    }

}
