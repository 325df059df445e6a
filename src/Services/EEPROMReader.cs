/*
 * Turns a HydroEEPROM image into the application's model objects. Each method creates a model,
 * fills it through the EEPROM's ref-parameter reader methods and returns it. The only state kept
 * between calls is the fileReader flag. When that flag is set and DeviceVersionSingleton.Version
 * is at least NewVersion, FTP and GPRS passwords starting with '#' go through
 * CaesarCipher.Decipher with shift 3, and their first character is dropped. Bit-packed words, such
 * as the per-channel sampling hour and minute masks and the service checkbox word, are unpacked
 * into booleans.
 */
using HYDRO.Core.Abstract;
using HYDRO.Core.Models;
using HYDRO.Core.Secure;
using System;

namespace HYDRO.Core.Services
{
    public class EEPROMReader : IEEPROMReader
    {
        /// <summary>
        /// Enables the password deciphering step in GetFtpConfiguration and GetGprsConfiguration.
        /// </summary>
        private bool fileReader;
        public EEPROMReader(bool file)
        {
            fileReader = file;
        }

        /// <summary>
        /// The index is the 1-based channel number, as SetSlots passes 1 through MAX_CHANNEL.
        /// </summary>
        public Slot SetSlot(HydroEEPROM eeprom, byte index)
        {
            Slot slot = new Slot();
            eeprom.ReadSlot(index, ref slot.Title, ref slot.Unit, ref slot.Alarm, ref slot.Parameter,
                ref slot.Sensor, ref slot.Precision, ref slot.Time, ref slot.A, ref slot.B, ref slot.X1, ref slot.X2,
                ref slot.Scaling, ref slot.Y1, ref slot.Y2);
            return slot;
        }

        /// <summary>
        /// Array index i - 1 holds channel i, so slots[0] is channel 1.
        /// </summary>
        public Slot[] SetSlots(HydroEEPROM eeprom)
        {
            Slot[] slots = new Slot[Consts.MAX_CHANNEL];
            for (byte i = 1; i <= Consts.MAX_CHANNEL; i++)
            {
                slots[i - 1] = SetSlot(eeprom, i);
            }
            return slots;
        }

        public Alarm SetAlarm(HydroEEPROM eeprom, byte index)
        {
            Alarm alarm = new Alarm();
            eeprom.ReadAlarm(index, ref alarm.AlarmUp, ref alarm.AlarmDown,
                ref alarm.AlarmUpIsChecked, ref alarm.AlarmDownIsChecked);
            return alarm;
        }

        /// <summary>
        /// Reads alarms 1 to 3 into array positions 0 to 2.
        /// </summary>
        public Alarm[] SetAlarm(HydroEEPROM eeprom)
        {
            Alarm[] alarms = new Alarm[3];
            for (byte i = 1; i < 4; i++)
            {
                alarms[i - 1] = SetAlarm(eeprom, i);
            }
            return alarms;
        }

        /// <summary>
        /// Combines two EEPROM fields, the normal and alarm send times plus the offset, into one
        /// model.
        /// </summary>
        public SendingInterval SetSendingInterval(HydroEEPROM eeprom)
        {
            SendingInterval sendingInterval = new SendingInterval();
            eeprom.ReadSendTime(ref sendingInterval.NormalState, ref sendingInterval.AlarmState);
            eeprom.ReadSendOffset(ref sendingInterval.Offset);
            return sendingInterval;
        }

        /// <summary>
        /// Fills the Stabilization field through ReadStabilization and returns the model.
        /// </summary>
        public StabilizationTime GetStabilizationTime(HydroEEPROM eeprom)
        {
            StabilizationTime stabilizationTime = new StabilizationTime();
            eeprom.ReadStabilization(ref stabilizationTime.Stabilization);
            return stabilizationTime;
        }

        public Serial GetSerial(HydroEEPROM eeprom)
        {
            Serial serial = new Serial();
            eeprom.ReadSerial(ref serial.SerialNumber);
            return serial;
        }

        /// <summary>
        /// Version numbers and device type come from two separate EEPROM reads.
        /// </summary>
        public DeviceTypeVersion GetDeviceTypeVersion(HydroEEPROM eeprom)
        {
            DeviceTypeVersion deviceTypeVersion = new DeviceTypeVersion();
            eeprom.ReadVer(ref deviceTypeVersion.Major, ref deviceTypeVersion.Minor, ref deviceTypeVersion.BuildValue);
            eeprom.ReadDevType(ref deviceTypeVersion.DeviceType);
            return deviceTypeVersion;
        }
        /// <summary>
        /// Reads login, password, address, port and mode flags, then adds the retry count and
        /// connection time from a second read.
        /// </summary>
        public FtpConfiguration GetFtpConfiguration(HydroEEPROM eeprom)
        {
            FtpConfiguration ftpConfiguration = new FtpConfiguration();
            eeprom.ReadFTP(ref ftpConfiguration.Login, ref ftpConfiguration.Password,
                ref ftpConfiguration.Url, ref ftpConfiguration.Port, ref ftpConfiguration.Sftp,
                ref ftpConfiguration.ActiveFtp);
            eeprom.ReadParConnection(ref ftpConfiguration.ConnectionRetry, ref ftpConfiguration.TimeConnection);

            // Deciphering needs all three conditions: reading from a file, a device version at or
            // above NewVersion, and a non-blank password whose first character is '#'.
            if (fileReader)
            {
                if (DeviceVersionSingleton.Version >= DeviceVersionSingleton.NewVersion)
                {
                    if (!String.IsNullOrWhiteSpace(ftpConfiguration.Password))
                    {
                        if (ftpConfiguration.Password[0] == '#')
                        {
                            // Substring keeps every character after the first. A stored password
                            // of length 8 yields 7 characters, as long as Decipher returns a
                            // string of the same length.
                            ftpConfiguration.Password = CaesarCipher.Decipher(ftpConfiguration.Password, 3).Substring(1, ftpConfiguration.Password.Length - 1);
                        }
                    }
                }
            }

            return ftpConfiguration;
        }

        /// <summary>
        /// Reads the SIM PIN with its enabled flag and the APN settings, then applies the same
        /// password rule as the FTP configuration.
        /// </summary>
        public GprsConfiguration GetGprsConfiguration(HydroEEPROM eeprom)
        {
            GprsConfiguration gprsConfiguration = new GprsConfiguration();
            eeprom.ReadSimPin(ref gprsConfiguration.PinSim, ref gprsConfiguration.PinSimIsChecked);
            eeprom.ReadAPN(ref gprsConfiguration.Apn, ref gprsConfiguration.ApnUsername, ref gprsConfiguration.Password);

            if (fileReader)
            {
                if (DeviceVersionSingleton.Version >= DeviceVersionSingleton.NewVersion)
                {
                    if (!String.IsNullOrWhiteSpace(gprsConfiguration.Password))
                    {
                        if (gprsConfiguration.Password[0] == '#')
                        {
                            gprsConfiguration.Password = CaesarCipher.Decipher(gprsConfiguration.Password, 3).Substring(1, gprsConfiguration.Password.Length - 1);
                        }
                    }
                }
            }

            return gprsConfiguration;
        }

        /// <summary>
        /// A number equal to "X" leaves its checkbox untouched. Any other value, including an empty
        /// string, marks it checked.
        /// </summary>
        public AlarmSms GetAlarmSms(HydroEEPROM eeprom)
        {
            AlarmSms alarmSms = new AlarmSms();
            eeprom.ReadSMS(ref alarmSms.SmsNumer1, ref alarmSms.SmsNumer2, ref alarmSms.SmsNumer3);
            if (alarmSms.SmsNumer1 != "X")
            {
                alarmSms.SmsNumer1IsChecked = true;
            }
            if (alarmSms.SmsNumer2 != "X")
            {
                alarmSms.SmsNumer2IsChecked = true;
            }
            if (alarmSms.SmsNumer3 != "X")
            {
                alarmSms.SmsNumer3IsChecked = true;
            }
            eeprom.ReadCSMS(ref alarmSms.SmsCentrumNumer);
            // Each alarm's message is read with its own HydroEEPROM alarm constant.
            eeprom.ReadMsgSMS(ref alarmSms.SmsMessage1, HydroEEPROM.EE_ALARM_1);
            eeprom.ReadMsgSMS(ref alarmSms.SmsMessage2, HydroEEPROM.EE_ALARM_2);
            eeprom.ReadMsgSMS(ref alarmSms.SmsMessage3, HydroEEPROM.EE_ALARM_3);
            return alarmSms;
        }

        /// <summary>
        /// All seven serial-line and addressing fields come from one ReadModbusLine call.
        /// </summary>
        public Modbus GetModbus(HydroEEPROM eeprom)
        {
            Modbus modbus = new Modbus();
            eeprom.ReadModbusLine(ref modbus.Boudrate, ref modbus.BitParity, ref modbus.BitStop, ref modbus.Function, ref modbus.RegisterNumber,
                ref modbus.ModbusMode, ref modbus.ModbusSlaveAddress);
            return modbus;
        }

        /// <summary>
        /// Creates a 9-element array and passes it by ref, so ReadModbusSlots can fill or replace
        /// it.
        /// </summary>
        public ModbusSensor[] GetModbusSlots(HydroEEPROM eeprom)
        {
            ModbusSensor[] modbusSensor = new ModbusSensor[9];
            eeprom.ReadModbusSlots(ref modbusSensor);
            return modbusSensor;
        }

        /// <summary>
        /// Fills a new model through a single ref read.
        /// </summary>
        public ModbusSlaveConfiguration GetModbusSlaveConfiguration(HydroEEPROM eeprom)
        {
            ModbusSlaveConfiguration modbusSlaveConfiguration = new ModbusSlaveConfiguration();
            eeprom.ReadModbusSlaveConfiguration(ref modbusSlaveConfiguration);
            return modbusSlaveConfiguration;
        }

        public Power GetPower(HydroEEPROM eeprom)
        {
            Power power = new Power();
            eeprom.ReadPower(ref power.Voltage5, ref power.Voltage12);
            return power;
        }

        /// <summary>
        /// Reads one 16-bit key and derives an option for each analog channel 1 to 8 with
        /// GetOptionWithKey. AnalogKeys must already hold at least 8 entries when Analog is
        /// created.
        /// </summary>
        public Analog GetAnalog(HydroEEPROM eeprom)
        {
            Analog analog = new Analog();
            ushort key = 0;
            eeprom.ReadAnalogKey(ref key);
            for (int i = 0; i < 8; i++)
            {
                analog.AnalogKeys[i] = HydroEEPROM.GetOptionWithKey((byte)(i + 1), key);
            }
            return analog;
        }
        /// <summary>
        /// Reads the eight SDI groups, A through H, each from its own EEPROM constant.
        /// </summary>
        public SdiModel GetSdi(HydroEEPROM eeprom)
        {
            SdiModel sdiModel = new SdiModel();
            eeprom.ReadSDI(HydroEEPROM.EE_SDI_A, ref sdiModel.SdiA.Address, ref sdiModel.SdiA.Ver, ref sdiModel.SdiA.Index, ref sdiModel.SdiA.Type);
            eeprom.ReadSDI(HydroEEPROM.EE_SDI_B, ref sdiModel.SdiB.Address, ref sdiModel.SdiB.Ver, ref sdiModel.SdiB.Index, ref sdiModel.SdiB.Type);
            eeprom.ReadSDI(HydroEEPROM.EE_SDI_C, ref sdiModel.SdiC.Address, ref sdiModel.SdiC.Ver, ref sdiModel.SdiC.Index, ref sdiModel.SdiC.Type);
            eeprom.ReadSDI(HydroEEPROM.EE_SDI_D, ref sdiModel.SdiD.Address, ref sdiModel.SdiD.Ver, ref sdiModel.SdiD.Index, ref sdiModel.SdiD.Type);
            eeprom.ReadSDI(HydroEEPROM.EE_SDI_E, ref sdiModel.SdiE.Address, ref sdiModel.SdiE.Ver, ref sdiModel.SdiE.Index, ref sdiModel.SdiE.Type);
            eeprom.ReadSDI(HydroEEPROM.EE_SDI_F, ref sdiModel.SdiF.Address, ref sdiModel.SdiF.Ver, ref sdiModel.SdiF.Index, ref sdiModel.SdiF.Type);
            eeprom.ReadSDI(HydroEEPROM.EE_SDI_G, ref sdiModel.SdiG.Address, ref sdiModel.SdiG.Ver, ref sdiModel.SdiG.Index, ref sdiModel.SdiG.Type);
            eeprom.ReadSDI(HydroEEPROM.EE_SDI_H, ref sdiModel.SdiH.Address, ref sdiModel.SdiH.Ver, ref sdiModel.SdiH.Index, ref sdiModel.SdiH.Type);
            return sdiModel;
        }

        /// <summary>
        /// For each channel 1 to MAX_CHANNEL, bits 0 to 15 of the hour mask go to Timer columns 0
        /// to 15, and bits 0 to 7 of the minute mask go to columns 16 to 23. For example, an hour
        /// mask of 0x0005 sets columns 0 and 2, and a minute mask of 0x01 sets column 16.
        /// </summary>
        public SlotHourTime GetSlotHourTime(HydroEEPROM eeprom)
        {
            SlotHourTime slotHourTime = new SlotHourTime();
            for (int i = 1; i <= Consts.MAX_CHANNEL; i++)
            {
                ushort joinedSlotHour = 0;
                ushort joinedSlotMinute = 0;
                eeprom.ReadHourSamplingTime((byte)i, ref joinedSlotHour, ref joinedSlotMinute);

                for (int a = 0; a < 16; a++)
                {
                    if ((joinedSlotHour & (1 << a)) != 0)
                    {
                        // The row is the channel number itself, so Timer's first dimension must be
                        // larger than MAX_CHANNEL.
                        slotHourTime.Timer[i, a] = true;
                    }
                    else
                    {
                        slotHourTime.Timer[i, a] = false;
                    }
                }
                for (int a = 0; a < 8; a++)
                {
                    if ((joinedSlotMinute & (1 << a)) != 0)
                    {
                        slotHourTime.Timer[i, a + 16] = true;
                    }
                    else
                    {
                        slotHourTime.Timer[i, a + 16] = false;
                    }
                }
            }
            return slotHourTime;
        }

        /// <summary>
        /// Reads the same serial field as GetSerial but returns it as a plain string.
        /// </summary>
        public string GetDeviceName(HydroEEPROM eeprom)
        {
            string text = String.Empty;
            eeprom.ReadSerial(ref text);
            return text;
        }

        /// <summary>
        /// Gathers the ADC reference, PT100 values for channels 5 to 8, SMS calibration pairs for
        /// alarms 1 to 3, the date and the checkbox word.
        /// </summary>
        public ServiceConfiguration GetServiceConfiguration(HydroEEPROM eeprom)
        {
            ServiceConfiguration serviceConfiguration = new ServiceConfiguration();
            eeprom.ReadAdcRefVoltage(ref serviceConfiguration.AdcRef);
            eeprom.ReadPT100(HydroEEPROM.EE_PT100_CH5, ref serviceConfiguration.PT100_5);
            eeprom.ReadPT100(HydroEEPROM.EE_PT100_CH6, ref serviceConfiguration.PT100_6);
            eeprom.ReadPT100(HydroEEPROM.EE_PT100_CH7, ref serviceConfiguration.PT100_7);
            eeprom.ReadPT100(HydroEEPROM.EE_PT100_CH8, ref serviceConfiguration.PT100_8);
            eeprom.ReadSMSCalibration(HydroEEPROM.EE_ALARM_1, ref serviceConfiguration.Alarm1A, ref serviceConfiguration.Alarm1B);
            eeprom.ReadSMSCalibration(HydroEEPROM.EE_ALARM_2, ref serviceConfiguration.Alarm2A, ref serviceConfiguration.Alarm2B);
            eeprom.ReadSMSCalibration(HydroEEPROM.EE_ALARM_3, ref serviceConfiguration.Alarm3A, ref serviceConfiguration.Alarm3B);
            eeprom.ReadDate(ref serviceConfiguration.Year, ref serviceConfiguration.Month, ref serviceConfiguration.Day);
            ushort checkbox = 0;
            // Bits 0 to 7 are Analog1 to Analog8, bit 8 is Gprs and bit 9 is Reconfiguration. A
            // word of 0x0201 sets only Analog1 and Reconfiguration.
            eeprom.ReadCheckbox(ref checkbox);
            serviceConfiguration.Analog1 = SetCheckBox(0, checkbox);
            serviceConfiguration.Analog2 = SetCheckBox(1, checkbox);
            serviceConfiguration.Analog3 = SetCheckBox(2, checkbox);
            serviceConfiguration.Analog4 = SetCheckBox(3, checkbox);
            serviceConfiguration.Analog5 = SetCheckBox(4, checkbox);
            serviceConfiguration.Analog6 = SetCheckBox(5, checkbox);
            serviceConfiguration.Analog7 = SetCheckBox(6, checkbox);
            serviceConfiguration.Analog8 = SetCheckBox(7, checkbox);
            serviceConfiguration.Gprs = SetCheckBox(8, checkbox);
            serviceConfiguration.Reconfiguration = SetCheckBox(9, checkbox);
            return serviceConfiguration;
        }

        /// <summary>
        /// Returns whether bit i of the checkbox word is set.
        /// </summary>
        private bool SetCheckBox(int i, ushort checkbox)
        {
            if ((checkbox & (1 << i)) != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Passes a 2-element array by ref for ReadReconfigurationTime to fill.
        /// </summary>
        public int[] GetReconfigurationTime(HydroEEPROM eeprom)
        {
            int[] reconfigurationTime = new int[2];
            eeprom.ReadReconfigurationTime(ref reconfigurationTime);
            return reconfigurationTime;
        }

        /// <summary>
        /// Reads the service tag field, not the serial that GetSerial and GetDeviceName read.
        /// </summary>
        public string GetSerialNumber(HydroEEPROM eeprom)
        {
            string text = String.Empty;
            eeprom.ReadServiceTag(ref text);
            return text;
        }
    }
}
