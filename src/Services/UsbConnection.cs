/*
 * Finds the serial port a device answers on by probing COM0 through COM49 in order with one reused
 * SerialPort at 9600 baud, 8 data bits, no parity, one stop bit. Each probe sends "TIC" and reads
 * exactly four characters. A port counts only if the reply is "TAC\0" or "G\0\0\0". The port is
 * closed after every probe, whatever the outcome.
 */
namespace HYDRO.Core.Services
{
    using System;
    using System.IO.Ports;

    public class UsbConnection : Abstract.IUsbConnection
    {
        public UsbConnection()
        {
            VirtualComInitialization();
        }

        private SerialPort VirtualCom { get; set; }

        public bool CheckPort(string port)
        {
            try
            {
                VirtualCom.PortName = port;

                try
                {
                    VirtualCom.Open();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Port zamknięty szukamy dalej {0}", ex.Message);
                }

                VirtualCom.Write("TIC");
                // Raised from the 200 ms set at construction and left at 500 ms for later probes.
                // A silent port makes ReadChar throw TimeoutException, which ends in false.
                VirtualCom.ReadTimeout = 500;
                var result = string.Empty;
                while (result.Length < 4)
                {
                    result += (char)VirtualCom.ReadChar();
                }

                if (result == "TAC\0" || result == "G\0\0\0")
                {
                    return true;
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Blad otwarcia portu com {0}", port);
                return false;
            }
            finally
            {
                VirtualCom.Close();
            }

            return false;
        }

        private void VirtualComInitialization()
        {
            VirtualCom = new SerialPort();
            VirtualCom.PortName = "COM1";
            VirtualCom.BaudRate = 9600;
            VirtualCom.Handshake = Handshake.None;
            VirtualCom.Parity = Parity.None;
            VirtualCom.DataBits = 8;
            VirtualCom.StopBits = StopBits.One;
            VirtualCom.ReadTimeout = 200;
            VirtualCom.WriteTimeout = 50;
        }

        public string FindConnectionPort()
        {
            for (var i = 0; i < 50; i++)
            {
                if (CheckPort($"COM{i}"))
                {
                    return $"COM{i}";
                }
            }

            // Returns COM1 when no port answered, which looks the same to the caller as a real
            // match on COM1.
            return "COM1";
        }
    }
}
