/*
 * Holds a bool grid of Consts.MAX_CHANNEL + 1 rows by 24 columns, all false at the start.
 */
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public class SlotHourTime
    {
        public SlotHourTime()
        {
            this.Timer = new bool[Consts.MAX_CHANNEL + 1, 24];

        }

        public bool[,] Timer { get; set; }
    }

   
}
