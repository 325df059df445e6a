/*
 * Builds one fully populated set of logger settings and passes it to EEPROMWriter to get a
 * HydroEEPROM. Field initializers set most values, and the constructor fills the arrays and nested
 * objects that need loops or indexed assignment. All fields are public and writable, so a caller
 * can change any of them before calling Compose.
 */
namespace HYDRO.Core.Tests
{
    using Models;
    using Services;

    /// <summary>
    /// A full set of settings, as a caller fills them, and their composition with EEPROMWriter.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// The two slots use different constructor arguments, and one of them is negative (-1.25f).
        /// </summary>
        public Slot[] Slots =
        {
            new Slot(1, "Level", "cm", 1, 2, 4, 3, 5, 2f, 1f, 0f, 10f, 1, 0f, 0f),
            new Slot(2, "Temperature", "C", 0, 1, 7, 1, 2, 0.5f, -1.25f, 0f, 0f, 0, 0f, 0f),
        };

        /// <summary>
        /// The flag pairs in the first and third arguments cover true/true, true/false and
        /// false/false.
        /// </summary>
        public Alarm[] Alarms =
        {
            new Alarm(true, 12.5f, true, -3.75f),
            new Alarm(true, 100f, false, 0f),
            new Alarm(false, 0f, false, 0f),
        };

        public SendingInterval SendingInterval = new SendingInterval { NormalState = 5, AlarmState = 2, Offset = 300 };

        public StabilizationTime Stabilization = new StabilizationTime { Stabilization = 45 };

        public byte Type = 2;

        public FtpConfiguration Ftp = new FtpConfiguration
        {
            Login = "logger", Password = "Secret-12", Url = "ftp.example.org", Port = 2121,
            Sftp = 1, ActiveFtp = 1, ConnectionRetry = 3, TimeConnection = 30,
        };

        public GprsConfiguration Gprs = new GprsConfiguration
        {
            Apn = "internet", ApnUsername = "user", Password = "Apn-pass", PinSim = 1234, PinSimIsChecked = true,
        };

        public AlarmSms Sms = new AlarmSms
        {
            SmsNumer1 = "+48600100200", SmsNumer1IsChecked = true,
            SmsNumer2 = "+48600100300", SmsNumer2IsChecked = true,
            SmsNumer3 = "+48600100400", SmsNumer3IsChecked = true,
            SmsCentrumNumer = "+48790998250",
            SmsMessage1 = "Level high", SmsMessage2 = "Level low", SmsMessage3 = "Battery",
        };

        public Modbus Modbus = new Modbus
        {
            Boudrate = 4, BitParity = 2, BitStop = 1, Function = 3, ModbusMode = 1, ModbusSlaveAddress = 17,
        };

        /// <summary>
        /// Every element is null until the constructor's first loop fills it.
        /// </summary>
        public ModbusSensor[] ModbusSlots = new ModbusSensor[9];

        /// <summary>
        /// The constructor writes Reg and DataType up to index Consts.MAX_CHANNEL - 1, so both
        /// arrays must be at least that long.
        /// </summary>
        public ModbusSlaveConfiguration ModbusSlave = new ModbusSlaveConfiguration();

        public Power Power = new Power { Voltage5 = 2, Voltage12 = 1 };

        public Analog Analog = new Analog { AnalogKeys = new byte[] { 0, 1, 2, 0, 1, 2, 0, 1 } };

        public SdiModel Sdi = new SdiModel();

        public SlotHourTime HourTime = new SlotHourTime();

        public string DeviceName = "Station 7";

        public ServiceConfiguration Service = new ServiceConfiguration
        {
            Alarm1A = 1.5f, Alarm1B = -2f, Alarm2A = 0.25f, Alarm2B = 3f, Alarm3A = 10f, Alarm3B = 0.125f,
        };

        public int[] ReconfigurationTime = { 12, 30 };

        public Settings()
        {
            // The bound 9 matches the array length. For example, i = 4 gives StartReg 1004,
            // NumberOfRegister 5, TypeOfData 4, SensorAddress 24 and Function 3, while i = 5 gives
            // Function 4 and TypeOfData 0.
            for (var i = 0; i < 9; i++)
            {
                ModbusSlots[i] = new ModbusSensor
                {
                    StartReg = (ushort)(1000 + i), NumberOfRegister = (byte)(i + 1), TypeOfData = (byte)(i % 5),
                    SensorAddress = (byte)(20 + i), Function = (byte)(3 + i % 2),
                };
            }

            // For example, i = 7 gives Reg 40007 and DataType 2.
            for (var i = 0; i < Consts.MAX_CHANNEL; i++)
            {
                ModbusSlave.Reg[i] = (ushort)(40000 + i);
                ModbusSlave.DataType[i] = (byte)(i % 5);
            }

            // Only SdiA and SdiH are assigned, and their Address values are the character codes of
            // '0' and 'z'.
            Sdi.SdiA = new Sdi { Address = (byte)'0', Ver = 1, Index = 2, Type = 1 };
            Sdi.SdiH = new Sdi { Address = (byte)'z', Ver = 15, Index = 9, Type = 15 };

            // Four Timer cells are set to true, with first indices from 1 to 26 and second indices
            // from 0 to 23.
            HourTime.Timer[1, 0] = true;
            HourTime.Timer[5, 23] = true;
            HourTime.Timer[13, 12] = true;
            HourTime.Timer[26, 15] = true;
        }

        /// <summary>
        /// Each call builds a new writer from the current field values, plus the fixed serial
        /// "SN-1" and tag "TAG-1", and passes fileOperation through unchanged.
        /// </summary>
        public HydroEEPROM Compose(bool fileOperation = false)
        {
            return new EEPROMWriter(
                Slots, Alarms, SendingInterval, Stabilization, new Serial { SerialNumber = "SN-1" }, Type, Ftp, Gprs, Sms,
                Modbus, ModbusSlots, ModbusSlave, Power, Analog, Sdi, HourTime, DeviceName, Service,
                ReconfigurationTime, "TAG-1", fileOperation).GetEeprom();
        }
    }
}
