/*
 * Turns a set of configuration model objects into one HydroEEPROM image. The constructor only
 * stores the inputs and creates an empty HydroEEPROM. GetEeprom then runs every Get* step in a
 * fixed order, each pushing one section through the matching HydroEEPROM Write* call, and returns
 * that same instance. The Get* steps are public and can run one at a time, all writing into the
 * shared _hydroEEPROM. Some steps change the passed-in models in place, enciphering passwords and
 * overwriting unchecked SMS numbers, so callers see those changes afterwards.
 */
namespace HYDRO.Core.Services
{
    using System;

    using Models;

    using Secure;

    public class EEPROMWriter : Abstract.IEEPROMWriter
    {
        /// <summary>
        /// When true and DeviceVersionSingleton.Version is at least 2.6.0, the FTP and APN
        /// passwords are enciphered and given a "#" prefix before writing.
        /// </summary>
        private readonly bool fileReader;

        private readonly string _serialNumber;

        /// <summary>
        /// Created once per writer and returned by GetEeprom, so repeated calls keep writing into
        /// this same image.
        /// </summary>
        private HydroEEPROM _hydroEEPROM;

        private Slot[] _slots;

        private Alarm[] _alarms;

        private SendingInterval _sendingInterval;

        private StabilizationTime _stabilization;

        private Serial _serial;

        private byte _type;

        private FtpConfiguration _ftpConfiguration;

        private GprsConfiguration _gprsConfiguration;

        private AlarmSms _alarmSms;

        private Modbus _modbus;

        private ModbusSensor[] _modbusSlots;

        private ModbusSlaveConfiguration _modbusSlaveConfiguration;

        private Power _power;

        private Analog _analog;

        private SdiModel _sdiModel;

        private SlotHourTime _slotHourTime;

        private int[] _reconfigurationTime;

        private string _deviceName;

        private ServiceConfiguration _serviceConfiguration;

        /// <summary>
        /// Only stores its arguments, with fileOperation kept as fileReader. No writing happens
        /// until GetEeprom or a Get* step runs.
        /// </summary>
        public EEPROMWriter(
            Slot[] slots,
            Alarm[] alarms,
            SendingInterval sendingInterval,
            StabilizationTime stabilization,
            Serial serial,
            byte type,
            FtpConfiguration ftpConfiguration,
            GprsConfiguration gprsConfiguration,
            AlarmSms alarmSms,
            Modbus modbus,
            ModbusSensor[] modbusSlots,
            ModbusSlaveConfiguration modbusSlaveConfiguration,
            Power power,
            Analog analog,
            SdiModel sdiModel,
            SlotHourTime slotHourTime,
            string deviceName,
            ServiceConfiguration serviceConfiguration,
            int[] reconfigurationTime,
            string serialNumber,
            bool fileOperation)
        {
            _hydroEEPROM = new HydroEEPROM();
            _slots = slots;
            _alarms = alarms;
            _sendingInterval = sendingInterval;
            _stabilization = stabilization;
            _serial = serial;
            _type = type;
            _ftpConfiguration = ftpConfiguration;
            _gprsConfiguration = gprsConfiguration;
            _alarmSms = alarmSms;
            _modbus = modbus;
            _modbusSlots = modbusSlots;
            _modbusSlaveConfiguration = modbusSlaveConfiguration;
            _power = power;
            _analog = analog;
            _sdiModel = sdiModel;
            _slotHourTime = slotHourTime;
            _serviceConfiguration = serviceConfiguration;
            _deviceName = deviceName;
            _reconfigurationTime = reconfigurationTime;
            fileReader = fileOperation;
            _serialNumber = serialNumber;
        }

        public HydroEEPROM GetEeprom()
        {
            GetSlots();
            GetAlarm();
            GetSendingInterval();
            GetStabilizationTime();
            GetSerial();
            GetType();
            GetFtpConfiguration();
            GetGprsConfiguration();
            GetAlarmSms();
            GetModbus();
            GetPower();
            GetAnalog();
            GetSdi();
            GetSlotHourTime();
            GetDeviceName();
            GetServiceConfiguration();
            GetSerialNumber();
            GetReconfigurationTime();

            return _hydroEEPROM;
        }

        /// <summary>
        /// Writes each slot under its own Number; its position in the array plays no part. A null
        /// array throws NullReferenceException in the loop.
        /// </summary>
        public void GetSlots()
        {
            foreach (var slot in _slots)
            {
                _hydroEEPROM.WriteSlot(
                    slot.Number,
                    slot.Title,
                    slot.Unit,
                    slot.Alarm,
                    slot.Parameter,
                    slot.Sensor,
                    slot.Precision,
                    slot.Time,
                    slot.A,
                    slot.B,
                    slot.X1,
                    slot.X2);
            }
        }

        public void GetAlarm()
        {
            // Alarms are numbered from one by array position, so index 0 is written as alarm 1 and
            // index 2 as alarm 3. The byte cast wraps past 255.
            for (var alarm = 0; alarm < _alarms.Length; alarm++)
            {
                _hydroEEPROM.WriteAlarm(
                    (byte)(alarm + 1),
                    _alarms[alarm].AlarmUp,
                    _alarms[alarm].AlarmDown,
                    _alarms[alarm].AlarmUpIsChecked,
                    _alarms[alarm].AlarmDownIsChecked);
            }
        }

        public void GetSendingInterval()
        {
            // The normal and alarm send intervals go in one call; the offset goes in a separate
            // write.
            _hydroEEPROM.WriteSendTime(_sendingInterval.NormalState, _sendingInterval.AlarmState);
            _hydroEEPROM.WriteSendOffset(_sendingInterval.Offset);
        }

        public void GetStabilizationTime()
        {
            _hydroEEPROM.WriteStabilization(_stabilization.Stabilization);
        }

        public void GetSerial()
        {
            _hydroEEPROM.WriteSerial(_serial.SerialNumber);
        }

        /// <summary>
        /// This method hides object.GetType. A parameterless GetType() call on an
        /// EEPROMWriter-typed reference therefore runs this write instead of returning the runtime
        /// type.
        /// </summary>
        public void GetType()
        {
            _hydroEEPROM.WriteDevType(_type);
        }

        public void GetFtpConfiguration()
        {
            // Replaces the model's password in place, so with the default key 3 "abc" becomes
            // "#def". A second run enciphers the already changed text again. A null password
            // throws NullReferenceException inside Encipher. Otherwise the password is written as
            // entered.
            if (fileReader && DeviceVersionSingleton.Version >= DeviceVersionSingleton.NewVersion)
            {
                _ftpConfiguration.Password =
                    $"#{CaesarCipher.Encipher(_ftpConfiguration.Password)}";
            }

            // Login, password, URL, port and the two mode bytes go in one FTP write; the retry
            // count and connection time follow in their own write.
            _hydroEEPROM.WriteFTP(
                _ftpConfiguration.Login,
                _ftpConfiguration.Password,
                _ftpConfiguration.Url,
                _ftpConfiguration.Port,
                _ftpConfiguration.Sftp,
                _ftpConfiguration.ActiveFtp);
            _hydroEEPROM.WriteParConnection(
                _ftpConfiguration.ConnectionRetry,
                _ftpConfiguration.TimeConnection);
        }

        public void GetGprsConfiguration()
        {
            // The same in-place rule as the FTP password applies: the APN password gains a "#"
            // prefix and a shift of 3 only for file operations on version 2.6.0 or later.
            if (fileReader && DeviceVersionSingleton.Version >= DeviceVersionSingleton.NewVersion)
            {
                _gprsConfiguration.Password =
                    $"#{CaesarCipher.Encipher(_gprsConfiguration.Password)}";
            }

            // The PIN value is passed together with its enable flag, even when the flag is false.
            _hydroEEPROM.WriteSIMPin(_gprsConfiguration.PinSim, _gprsConfiguration.PinSimIsChecked);
            _hydroEEPROM.WriteAPN(
                _gprsConfiguration.Apn,
                _gprsConfiguration.ApnUsername,
                _gprsConfiguration.Password);
        }

        public void GetAlarmSms()
        {
            // Each unchecked recipient number is overwritten on the model with "X" before writing,
            // so the typed number is gone from the model after this call. Checked numbers are
            // written as entered.
            if (!_alarmSms.SmsNumer1IsChecked)
            {
                _alarmSms.SmsNumer1 = "X";
            }

            if (!_alarmSms.SmsNumer2IsChecked)
            {
                _alarmSms.SmsNumer2 = "X";
            }

            if (!_alarmSms.SmsNumer3IsChecked)
            {
                _alarmSms.SmsNumer3 = "X";
            }

            _hydroEEPROM.WriteSMS(_alarmSms.SmsNumer1, _alarmSms.SmsNumer2, _alarmSms.SmsNumer3);
            // The centre number and the three messages are written whatever the recipient flags
            // say.
            _hydroEEPROM.WriteCSMS(_alarmSms.SmsCentrumNumer);
            _hydroEEPROM.WriteMsgSMS(
                _alarmSms.SmsMessage1,
                _alarmSms.SmsMessage2,
                _alarmSms.SmsMessage3);
        }

        public void GetModbus()
        {
            // Line settings come from _modbus, while the sensor slot array and slave configuration
            // are handed whole to their own writes.
            _hydroEEPROM.WriteModbusLine(
                _modbus.Boudrate,
                _modbus.BitParity,
                _modbus.BitStop,
                _modbus.Function,
                _modbus.RegisterNumber,
                _modbus.ModbusMode,
                _modbus.ModbusSlaveAddress);
            _hydroEEPROM.WriteModbusSlots(_modbusSlots);
            _hydroEEPROM.WriteModbusSlave(_modbusSlaveConfiguration);
        }

        public void GetPower()
        {
            _hydroEEPROM.WritePower(_power.Voltage5, _power.Voltage12);
        }

        public void GetAnalog()
        {
            // Starts at zero and is filled by reference across all eight SetAnalogKey calls, then
            // written once. Keys are numbered 1 to 8 from array positions 0 to 7, so AnalogKeys
            // must hold at least eight entries, as the Analog constructor allocates.
            ushort analogKeys = 0;

            for (byte analog = 0; analog < 8; analog++)
            {
                HydroEEPROM.SetAnalogKey(
                    (byte)(analog + 1),
                    _analog.AnalogKeys[analog],
                    ref analogKeys);
            }

            _hydroEEPROM.WriteAnalogKey(analogKeys);
        }

        public void GetSdi()
        {
            // Writes the eight SDI sensors A to H in that fixed order, each under its own EE_SDI_*
            // selector.
            _hydroEEPROM.WriteSDI(HydroEEPROM.EE_SDI_A, _sdiModel.SdiA.Address, _sdiModel.SdiA.Ver, _sdiModel.SdiA.Index, _sdiModel.SdiA.Type);
            _hydroEEPROM.WriteSDI(HydroEEPROM.EE_SDI_B, _sdiModel.SdiB.Address, _sdiModel.SdiB.Ver, _sdiModel.SdiB.Index, _sdiModel.SdiB.Type);
            _hydroEEPROM.WriteSDI(HydroEEPROM.EE_SDI_C, _sdiModel.SdiC.Address, _sdiModel.SdiC.Ver, _sdiModel.SdiC.Index, _sdiModel.SdiC.Type);
            _hydroEEPROM.WriteSDI(HydroEEPROM.EE_SDI_D, _sdiModel.SdiD.Address, _sdiModel.SdiD.Ver, _sdiModel.SdiD.Index, _sdiModel.SdiD.Type);
            _hydroEEPROM.WriteSDI(HydroEEPROM.EE_SDI_E, _sdiModel.SdiE.Address, _sdiModel.SdiE.Ver, _sdiModel.SdiE.Index, _sdiModel.SdiE.Type);
            _hydroEEPROM.WriteSDI(HydroEEPROM.EE_SDI_F, _sdiModel.SdiF.Address, _sdiModel.SdiF.Ver, _sdiModel.SdiF.Index, _sdiModel.SdiF.Type);
            _hydroEEPROM.WriteSDI(HydroEEPROM.EE_SDI_G, _sdiModel.SdiG.Address, _sdiModel.SdiG.Ver, _sdiModel.SdiG.Index, _sdiModel.SdiG.Type);
            _hydroEEPROM.WriteSDI(HydroEEPROM.EE_SDI_H, _sdiModel.SdiH.Address, _sdiModel.SdiH.Ver, _sdiModel.SdiH.Index, _sdiModel.SdiH.Type);
        }

        public void GetSlotHourTime()
        {
            // Reads rows 1 through Consts.MAX_CHANNEL of Timer and never row 0. Timer's first
            // dimension must therefore exceed MAX_CHANNEL, and its second must hold at least 24
            // flags.
            for (byte hour = 1; hour <= Consts.MAX_CHANNEL; hour++)
            {
                // Each row's 24 flags are split into two words: flags 0 to 15 set bits 0 to 15 of
                // wordF, and flags 16 to 23 set bits 0 to 7 of wordS. For example, flags 0, 3 and
                // 17 set gives wordF 0x0009 and wordS 0x0002.
                ushort wordF = 0;
                ushort wordS = 0;

                for (var i = 0; i < 16; i++)
                {
                    if (_slotHourTime.Timer[hour, i])
                    {
                        wordF |= (ushort)(1 << i);
                    }
                }

                for (var i = 0; i < 8; i++)
                {
                    if (_slotHourTime.Timer[hour, i + 16])
                    {
                        // The byte cast loses nothing because i stays below 8, so the shifted bit
                        // fits.
                        wordS |= (byte)(1 << i);
                    }
                }

                // One write per row, with the outer index named hour passed as the first argument.
                _hydroEEPROM.WriteHourSamplingTime(hour, wordF, wordS);
            }
        }

        public void GetDeviceName()
        {
            _hydroEEPROM.WriteDeviceName(_deviceName);
        }

        public void GetServiceConfiguration()
        {
            // The ADC reference and the four PT100 values are written before the date.
            _hydroEEPROM.WriteAdcRefVoltage(_serviceConfiguration.AdcRef);
            _hydroEEPROM.WritePT100(
                _serviceConfiguration.PT100_5,
                _serviceConfiguration.PT100_6,
                _serviceConfiguration.PT100_7,
                _serviceConfiguration.PT100_8);

            byte day;
            byte month;
            byte year;

            // A date is kept only when year, month and day are all non-zero. Otherwise year 0,
            // month 1, day 1 is written; for example, Year 24, Month 0, Day 5 becomes 0, 1, 1.
            if (_serviceConfiguration.Year != 0 && _serviceConfiguration.Month != 0
                                                && _serviceConfiguration.Day != 0)
            {
                day = _serviceConfiguration.Day;
                month = _serviceConfiguration.Month;
                year = _serviceConfiguration.Year;
            }
            else
            {
                day = 1;
                month = 1;
                year = 0;
            }

            // The argument order is year, month, day.
            _hydroEEPROM.WriteDate(year, month, day);

            // Declared before the SMS calibration write but filled and written only after it.
            // Starting at zero means a configuration with every option off writes 0.
            ushort checkbox = 0;

            // The A and B calibration values of the three alarms go in one write.
            _hydroEEPROM.WriteSMSCalibration(
                _serviceConfiguration.Alarm1A,
                _serviceConfiguration.Alarm1B,
                _serviceConfiguration.Alarm2A,
                _serviceConfiguration.Alarm2B,
                _serviceConfiguration.Alarm3A,
                _serviceConfiguration.Alarm3B);

            // Each enabled option ORs in its own EE_CHECKBOX_FLAG_* constant, so any mix of GPRS,
            // reconfiguration and analog 1 to 8 ends up in the single word written below.
            if (_serviceConfiguration.Gprs)
            {
                checkbox |= HydroEEPROM.EE_CHECKBOX_FLAG_GPRS;
            }

            if (_serviceConfiguration.Reconfiguration)
            {
                checkbox |= HydroEEPROM.EE_CHECKBOX_FLAG_RECONFIG;
            }

            if (_serviceConfiguration.Analog1)
            {
                checkbox |= HydroEEPROM.EE_CHECKBOX_FLAG_ANALOG1;
            }

            if (_serviceConfiguration.Analog2)
            {
                checkbox |= HydroEEPROM.EE_CHECKBOX_FLAG_ANALOG2;
            }

            if (_serviceConfiguration.Analog3)
            {
                checkbox |= HydroEEPROM.EE_CHECKBOX_FLAG_ANALOG3;
            }

            if (_serviceConfiguration.Analog4)
            {
                checkbox |= HydroEEPROM.EE_CHECKBOX_FLAG_ANALOG4;
            }

            if (_serviceConfiguration.Analog5)
            {
                checkbox |= HydroEEPROM.EE_CHECKBOX_FLAG_ANALOG5;
            }

            if (_serviceConfiguration.Analog6)
            {
                checkbox |= HydroEEPROM.EE_CHECKBOX_FLAG_ANALOG6;
            }

            if (_serviceConfiguration.Analog7)
            {
                checkbox |= HydroEEPROM.EE_CHECKBOX_FLAG_ANALOG7;
            }

            if (_serviceConfiguration.Analog8)
            {
                checkbox |= HydroEEPROM.EE_CHECKBOX_FLAG_ANALOG8;
            }

            _hydroEEPROM.WriteCheckbox(checkbox);
        }

        public void GetReconfigurationTime()
        {
            // Passes the whole reconfiguration array through unchanged.
            _hydroEEPROM.WriteReconfigruationTime(_reconfigurationTime);
        }

        public void GetSerialNumber()
        {
            // Writes the serial-number string given to the constructor as the service tag, apart
            // from the Serial model that GetSerial writes.
            _hydroEEPROM.WriteServiceTag(_serialNumber);
        }
    }
}
