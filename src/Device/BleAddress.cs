/*
 * Holds a Bluetooth LE device address as a ulong and converts between that value and byte arrays
 * with BitConverter, so byte order follows the machine (little-endian on common hardware).
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace HYDRO.Core.Device
{
    public class BleAddress
    {


        private ulong address;

        public BleAddress()
        {
            this.address = 0;
        }


        /// <summary>
        /// Pads the input into 8 bytes, so inputs of up to 8 bytes are accepted; for example,
        /// {01,02,03,04,05,06} becomes 0x060504030201 on a little-endian machine.
        /// </summary>
        public void SetAddressByte(byte[] address)
        {

            byte[] bytes = new byte[8];

            address.CopyTo(bytes, 0);

            this.address = BitConverter.ToUInt64(bytes, 0);
        }

        public byte[] GetAddressByte()
        {
            byte[] address = new byte[6];

            byte[] bytes = BitConverter.GetBytes(this.address);

            for (int i = 0; i < 6; i++)
            {
                address[i] = bytes[i];
            }
            return address;
        }

        public ulong ADDRESS
        {
            get
            {
                return this.address;
            }
        }


        public static ulong Converter(byte[] address)
        {

            byte[] bytes = new byte[8];

            address.CopyTo(bytes, 0);


            return BitConverter.ToUInt64(bytes, 0);
        }


        /// <summary>
        /// Unlike GetAddressByte, this returns 8 bytes: the low six come from the value and the
        /// last two are always zero.
        /// </summary>
        public static byte[] ConverterGetBytes(ulong address)
        {
            byte[] result = new byte[8];

            byte[] bytes = BitConverter.GetBytes(address);

            for (int i = 0; i < 6; i++)
            {
                result[i] = bytes[i];
            }
            return result;
        }


    }
}
