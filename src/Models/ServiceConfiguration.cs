/*
 * Flat service settings: an ADC reference and four PT100 values as UInt16, six float alarm levels
 * in groups A and B, a day, month and year as single bytes, and boolean switches for Gprs,
 * Reconfiguration and eight analog inputs.
 */
using System;
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public  class ServiceConfiguration
    {

        public UInt16 AdcRef;
        public UInt16 PT100_5;
        public UInt16 PT100_6;
        public UInt16 PT100_7;
        public UInt16 PT100_8;
        public float Alarm1A;
        public float Alarm2A;
        public float Alarm3A;
        public float Alarm1B;
        public float Alarm2B;
        public float Alarm3B;
        public Byte Day;
        public Byte Month;
        /// <summary>
        /// The year fits in one byte, so only 0 to 255 can be stored.
        /// </summary>
        public Byte Year;
        public Boolean Gprs;
        public Boolean Reconfiguration;
        public Boolean Analog1;
        public Boolean Analog2;
        public Boolean Analog3;
        public Boolean Analog4;
        public Boolean Analog5;
        public Boolean Analog6;
        public Boolean Analog7;
        public Boolean Analog8;
        public ServiceConfiguration()
        {

        }
    }

}
