/*
 * Holds NormalState and AlarmState bytes plus a ushort Offset, all starting at zero.
 */
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public class SendingInterval
    {
        public byte NormalState;
        public byte AlarmState;
        public ushort Offset;

        public SendingInterval()
        {

        }

    }
}
