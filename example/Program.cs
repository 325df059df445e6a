// A short example of the library, as a caller uses it: find the logger, compose a configuration,
// save it, send it, read it back and download the logger's data. Run it from the folder that
// holds the port link (see README.md).
namespace Example
{
    using System;
    using HYDRO.Core.Device;
    using HYDRO.Core.Models;
    using HYDRO.Core.Services;

    public static class Program
    {
        /// <summary>
        /// Runs each step in order over one link, with a fresh DeviceCommunication for each step;
        /// Report reads its state as soon as the call returns.
        /// </summary>
        public static void Main()
        {
            var setting = new HydroSetting();
            // Load reads config.xml in the working directory, and with no file it falls back to
            // COM1 and writes one; the port found here replaces that value, and Save stores it for
            // the next run.
            setting.Load();
            setting.VIR_COM_NAME = new UsbConnection().FindConnectionPort();
            setting.Save();
            Console.WriteLine("Logger on {0}", setting.VIR_COM_NAME);

            // Nine slots are all created up front, so the writer is handed no null entries.
            var modbusSlots = new ModbusSensor[9];
            for (var i = 0; i < modbusSlots.Length; i++)
            {
                modbusSlots[i] = new ModbusSensor();
            }

            // The arguments follow the order of IEEPROMWriter's steps: slots, alarms, interval
            // codes, stabilization, serial, type 1, FTP, GPRS, SMS, the Modbus parts, power,
            // analog, SDI, hour timer, name, service, reconfiguration time and serial number;
            // GetEeprom returns the composed image.
            var configuration = new EEPROMWriter(
                new[] { new Slot(1, "Water level", "cm", 0, 0, HydroEEPROM.EE_CONFIG_SENSOR_ANALOG, 2, HydroEEPROM.EE_CONFIG_TIME_15, 1f, 0f, 0f, 0f, 0, 0f, 0f) },
                new[] { new Alarm(true, 250f, false, 0f) },
                new SendingInterval { NormalState = HydroEEPROM.EE_CONFIG_TIME_60, AlarmState = HydroEEPROM.EE_CONFIG_TIME_10 },
                new StabilizationTime { Stabilization = 30 },
                new Serial(),
                1,
                new FtpConfiguration { Login = "station", Password = "secret", Url = "ftp.example.org", Port = 21 },
                new GprsConfiguration { Apn = "internet", ApnUsername = "", Password = "" },
                new AlarmSms(),
                new Modbus(),
                modbusSlots,
                new ModbusSlaveConfiguration(),
                new Power(),
                new Analog(),
                new SdiModel(),
                new SlotHourTime(),
                "River station",
                new ServiceConfiguration(),
                new[] { 0, 0 },
                "",
                false).GetEeprom();
            configuration.SaveFile("configuration.bin");

            // The constructor opens the port, so only one link is made, and all three steps share
            // it.
            var link = new DeviceLink(setting.VIR_COM_NAME);

            var send = new DeviceCommunication(configuration, setting, link);
            send.SendConfiguration();
            Report("SendConfiguration", send);

            // An empty image that GetConfiguration fills from the logger; get.GetEeprom then
            // returns it.
            var get = new DeviceCommunication(new HydroEEPROM(), setting, link);
            get.GetConfiguration();
            Report("GetConfiguration", get);

            // Built with false, the reader returns passwords as stored; from device version 2.6.0
            // that is enciphered behind a '#'.
            var reader = new EEPROMReader(false);
            var image = get.GetEeprom();
            Console.WriteLine("Device name: {0}", reader.GetDeviceName(image));
            // The slot prints as "[sensor] title".
            var slot = reader.SetSlot(image, 1);
            Console.WriteLine("Slot 1: {0} [{1}]", slot, slot.Unit);
            // NormalState is the stored interval code, such as EE_CONFIG_TIME_60, not a duration.
            Console.WriteLine("Sending interval code: {0}", reader.SetSendingInterval(image).NormalState);
            var ftp = reader.GetFtpConfiguration(image);
            Console.WriteLine("FTP: {0}:{1}", ftp.Url, ftp.Port);

            // The fourth argument names the file the read writes: an int size, then the stored
            // image, then the logger's memory.
            var data = new DeviceCommunication(new HydroEEPROM(), setting, link, "data.bin");
            data.GetDataRead();
            Report("GetDataRead", data);
        }

        /// <summary>
        /// GetError gives a message key such as MsgBoxDeviceNotRespondingErrorCommunication, not
        /// display text.
        /// </summary>
        private static void Report(string step, DeviceCommunication communication)
        {
            Console.WriteLine(
                "{0}: Completed {1}, Error {2} {3}, read {4} of {5} bytes",
                step,
                communication.Completed(),
                communication.Error(),
                communication.GetError(),
                communication.GetCurrentBytesRead(),
                communication.GetAllBytesToRead());
        }
    }
}
