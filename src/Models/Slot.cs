/*
 * Describes one measurement slot with its number, title, unit, sensor, precision, scaling value
 * and float coefficients; ToString renders it for display as "[sensor] title".
 */
using System;
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public class Slot
    {

        public byte Number;
        public String Title;
        public String Unit;
        public byte Alarm;
        public byte Parameter;
        public byte Sensor;
        public byte Precision;
        public byte Time;
        public Single A;
        public Single B;
        public Single X1;
        public Single X2;
        public Single Y1;
        public Single Y2;
        public byte Scaling;

        /// <summary>
        /// The parameterless constructor leaves every byte at 0 and both strings null, so Time is 0
        /// here, while the other constructor sets it to 1 when time is null.
        /// </summary>
        public Slot()
        {
        }

        /// <summary>
        /// The arguments place scaling before y1 and y2, unlike the field order; a null alarm or
        /// parameter becomes 0, and a null time becomes 1.
        /// </summary>
        public Slot(byte number, string title, string unit, byte? alarm, byte?parameter, byte sensor, byte precision, byte? time, float a, float b, float x1, float x2, byte scaling, float y1, float y2)
        {
           this.Number = number;
           this.Title = title;
           this.Unit = unit;
            if(alarm != null)
            {
                this.Alarm = (byte)alarm;
            }
            else
            {
                this.Alarm = 0;
            }
            if(parameter != null)
           this.Parameter = (byte)parameter;
            else
                this.Parameter = 0;
            this.Sensor = sensor;
            if (time != null)
                this.Time = (byte)time;
            else
                this.Time = 1;
            this.A = a;
            this.B = b;
            this.X1 = x1;
            this.X2 = x2;
            this.Y1 = y1;
            this.Y2 = y2;
            this.Scaling = scaling;
            this.Precision = precision;
        }

        /// <summary>
        /// The sensor number comes before the title; for example, Sensor 3 with Title "Temp" gives
        /// "[3] Temp".
        /// </summary>
        public override string ToString()
        {
            return String.Format("[{0}] {1}",this.Sensor, Title );
        }
    }
}
