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
        /// Input must be eight bytes or fewer, or CopyTo throws. Shorter input is zero-padded at
        /// the high end and read with the machine's byte order. On little-endian, bytes {1,2} give
        /// 0x0201.
        /// </summary>
        public void SetAddressByte(byte[] address)
        {

            byte[] address2 = new byte[8];

            address.CopyTo(address2, 0);

            this.address = BitConverter.ToUInt64(address2, 0);
        }

        /// <summary>
        /// Returns only the low six bytes. Anything above 48 bits is dropped.
        /// </summary>
        public byte[] GetAddressByte()
        {
            byte[] address = new byte[6];
            byte[] address2 = new byte[8];

            address2 = BitConverter.GetBytes(this.address);

            for (int i = 0; i < 6; i++)
            {
                address[i] = address2[i];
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


        /// <summary>
        /// Same packing as SetAddressByte, but without storing the result.
        /// </summary>
        public static ulong Converter(byte[] address)
        {

            byte[] address2 = new byte[8];

            address.CopyTo(address2, 0);


            return BitConverter.ToUInt64(address2, 0);
        }


        /// <summary>
        /// Returns eight bytes, not six. Bytes 6 and 7 are always zero.
        /// </summary>
        public static byte[] ConverterGetBytes(ulong address)
        {
            byte[] address1 = new byte[8];
            byte[] address2 = new byte[8];

            address2 = BitConverter.GetBytes(address);

            for (int i = 0; i < 6; i++)
            {
                address1[i] = address2[i];
            }
            return address1;
        }


    }
}
