namespace HYDRO.Core.Device
{
    using System;
    using System.IO.Ports;

    /// <summary>
    /// The link to the logger over its USB virtual COM port, with the line settings that
    /// UsbConnection uses. The constructor opens the port.
    /// </summary>
    public class DeviceLink
    {
        private readonly SerialPort port;

        public DeviceLink(string portName)
        {
            port = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
            port.Handshake = Handshake.None;
            port.Open();
        }

        public int BytesToRead => port.BytesToRead;

        /// <summary>
        /// Returns false, instead of throwing, when the port can't take the data.
        /// </summary>
        public bool Write(byte[] data)
        {
            try
            {
                port.Write(data, 0, data.Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public int ReadByte()
        {
            return port.ReadByte();
        }

        /// <summary>
        /// Fills buffer from index 0 with up to count bytes and returns how many it read.
        /// </summary>
        public int Read(byte[] buffer, int count)
        {
            return port.Read(buffer, 0, count);
        }

        /// <summary>
        /// Drops what was received and not yet read.
        /// </summary>
        public void ClearBuffor()
        {
            port.DiscardInBuffer();
        }
    }
}
