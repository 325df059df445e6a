/*
 * Holds the analog key bytes, which the constructor allocates as eight entries.
 */
namespace HYDRO.Core.Models
{
    public class Analog
    {
        public Analog()
        {
            AnalogKeys = new byte[8];
        }

        public byte[] AnalogKeys { get; set; }
    }
}
