/*
 * Wraps one SerialNumber string, which stays null until assigned.
 */
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public class Serial
    {
        public string SerialNumber;

        public Serial()
        {

        }
    }
}
