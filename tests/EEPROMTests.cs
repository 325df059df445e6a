/*
 * Checks the HydroEEPROM image format through its readers. A Settings object composes an image,
 * and EEPROMReader or HydroEEPROM's own read methods must return the composed values. The tests
 * cover switched-off options, service dates, a file round trip, Modbus register types and an
 * out-of-range slot.
 */
namespace HYDRO.Core.Tests
{
    using System.IO;
    using System.Linq;
    using Models;
    using Services;
    using Xunit;

    public class EEPROMTests
    {
        /// <summary>
        /// One reader serves every test; it is built with false, the flag PasswordCipherTests
        /// switches to get deciphered passwords.
        /// </summary>
        private readonly EEPROMReader reader = new EEPROMReader(false);

        [Fact]
        public void ComposedSettingsReadBackTheSame()
        {
            var settings = new Settings();
            var eeprom = settings.Compose();

            // Element 0 is compared field by field in one tuple, and numeric fields are cast to
            // int so their types match the literals.
            var slot = reader.SetSlots(eeprom)[0];
            Assert.Equal(
                ("Level", "cm", 1, 2, 4, 3, 5, 2f, 1f, 0f, 10f, 1, 1f, 21f),
                (slot.Title, slot.Unit, (int)slot.Alarm, (int)slot.Parameter, (int)slot.Sensor, (int)slot.Precision,
                    (int)slot.Time, slot.A, slot.B, slot.X1, slot.X2, (int)slot.Scaling, slot.Y1, slot.Y2));

            var alarm = reader.SetAlarm(eeprom)[0];
            Assert.Equal((true, 12.5f, true, -3.75f), (alarm.AlarmUpIsChecked, alarm.AlarmUp, alarm.AlarmDownIsChecked, alarm.AlarmDown));
            // ReadAlarm writes through ref into the alarm just read, which only works because
            // those members are fields, not properties, and it returns true for alarm 1.
            Assert.True(eeprom.ReadAlarm(1, ref alarm.AlarmUp, ref alarm.AlarmDown, ref alarm.AlarmUpIsChecked, ref alarm.AlarmDownIsChecked));

            var interval = reader.SetSendingInterval(eeprom);
            // The stored codes are 5 and 2, and the offset is 300.
            Assert.Equal((5, 2, 300), (interval.NormalState, interval.AlarmState, (int)interval.Offset));
            Assert.Equal(45, reader.GetStabilizationTime(eeprom).Stabilization);
            Assert.Equal(2, reader.GetDeviceTypeVersion(eeprom).DeviceType);

            var ftp = reader.GetFtpConfiguration(eeprom);
            Assert.Equal(
                ("logger", "Secret-12", "ftp.example.org", 2121, 1, 1, 3, 30),
                (ftp.Login, ftp.Password, ftp.Url, (int)ftp.Port, (int)ftp.Sftp, (int)ftp.ActiveFtp, (int)ftp.ConnectionRetry, (int)ftp.TimeConnection));

            var gprs = reader.GetGprsConfiguration(eeprom);
            Assert.Equal(("internet", "user", "Apn-pass", 1234, true), (gprs.Apn, gprs.ApnUsername, gprs.Password, (int)gprs.PinSim, gprs.PinSimIsChecked));

            var sms = reader.GetAlarmSms(eeprom);
            Assert.Equal(
                ("+48600100200", true, "+48600100400", true, "+48790998250", "Level high", "Level low", "Battery"),
                (sms.SmsNumer1, sms.SmsNumer1IsChecked, sms.SmsNumer3, sms.SmsNumer3IsChecked, sms.SmsCentrumNumer, sms.SmsMessage1, sms.SmsMessage2, sms.SmsMessage3));

            var modbus = reader.GetModbus(eeprom);
            Assert.Equal((4, 2, 1, 3, 1, 17), (modbus.Boudrate, modbus.BitParity, modbus.BitStop, modbus.Function, modbus.ModbusMode, modbus.ModbusSlaveAddress));
            // Every Modbus slot is compared in order as a tuple of five fields.
            Assert.Equal(
                settings.ModbusSlots.Select(s => (s.StartReg, s.NumberOfRegister, s.TypeOfData, s.SensorAddress, s.Function)),
                reader.GetModbusSlots(eeprom).Select(s => (s.StartReg, s.NumberOfRegister, s.TypeOfData, s.SensorAddress, s.Function)));
            var slave = reader.GetModbusSlaveConfiguration(eeprom);
            Assert.Equal(settings.ModbusSlave.Reg, slave.Reg);
            Assert.Equal(settings.ModbusSlave.DataType, slave.DataType);

            var power = reader.GetPower(eeprom);
            Assert.Equal((2, 1), (power.Voltage5, power.Voltage12));
            Assert.Equal(settings.Analog.AnalogKeys, reader.GetAnalog(eeprom).AnalogKeys);

            var sdi = reader.GetSdi(eeprom);
            // SdiA and SdiH carry different addresses and numbers, so a mix-up between entries
            // would show.
            Assert.Equal(((byte)'0', 1, 2, 1), (sdi.SdiA.Address, sdi.SdiA.Ver, sdi.SdiA.Index, sdi.SdiA.Type));
            Assert.Equal(((byte)'z', 15, 9, 15), (sdi.SdiH.Address, sdi.SdiH.Ver, sdi.SdiH.Index, sdi.SdiH.Type));

            Assert.Equal(settings.HourTime.Timer, reader.GetSlotHourTime(eeprom).Timer);
            Assert.Equal("Station 7", reader.GetDeviceName(eeprom));

            var service = reader.GetServiceConfiguration(eeprom);
            Assert.Equal(
                (1.5f, -2f, 0.25f, 3f, 10f, 0.125f),
                (service.Alarm1A, service.Alarm1B, service.Alarm2A, service.Alarm2B, service.Alarm3A, service.Alarm3B));
            // The reconfiguration time comes back as the pair {12, 30}.
            Assert.Equal(new[] { 12, 30 }, reader.GetReconfigurationTime(eeprom));
        }

        [Fact]
        public void SwitchedOffSettingsReadBackAsOff()
        {
            var settings = new Settings();
            // Switching off SMS number 2 and the SIM PIN tests the unchecked paths.
            settings.Sms.SmsNumer2IsChecked = false;
            settings.Gprs.PinSimIsChecked = false;
            var eeprom = settings.Compose();

            var slot = reader.SetSlots(eeprom)[1];
            // Slot element 1 has scaling off: X1 and X2 read back as 0, while A and B keep 0.5 and
            // -1.25.
            Assert.Equal((0, 0f, 0f), (slot.Scaling, slot.X1, slot.X2));
            Assert.Equal((0.5f, -1.25f), (slot.A, slot.B));

            var alarms = reader.SetAlarm(eeprom);
            // Alarm element 1 has only the upper limit on, and alarm element 2 has neither limit
            // on.
            Assert.Equal((true, false), (alarms[1].AlarmUpIsChecked, alarms[1].AlarmDownIsChecked));
            Assert.Equal((false, false), (alarms[2].AlarmUpIsChecked, alarms[2].AlarmDownIsChecked));

            var sms = reader.GetAlarmSms(eeprom);
            // A switched-off number reads back as "X", with its box unchecked.
            Assert.Equal(("X", false), (sms.SmsNumer2, sms.SmsNumer2IsChecked));
            Assert.False(reader.GetGprsConfiguration(eeprom).PinSimIsChecked);
        }

        [Fact]
        public void ServiceDateReadsBackAndAnUnsetOneAsTheFirstOfJanuary()
        {
            var settings = new Settings();
            settings.Service.Year = 3;
            settings.Service.Month = 6;
            settings.Service.Day = 15;
            var service = reader.GetServiceConfiguration(settings.Compose());
            Assert.Equal((3, 6, 15), (service.Year, service.Month, service.Day));

            service = reader.GetServiceConfiguration(new Settings().Compose());
            // An unset service date reads back as year 0, month 1, day 1.
            Assert.Equal((0, 1, 1), (service.Year, service.Month, service.Day));
        }

        [Fact]
        public void ASavedImageLoadsWithTheSameWords()
        {
            var settings = new Settings();
            // Entry [26, 23] of the timer table must survive saving and loading.
            settings.HourTime.Timer[26, 23] = true;
            var eeprom = settings.Compose();
            var file = Path.GetTempFileName();

            eeprom.SaveFile(file);
            // The saved file is 2324 bytes long.
            Assert.Equal(2324, new FileInfo(file).Length);
            var loaded = new HydroEEPROM();
            loaded.LoadFile(file);
            File.Delete(file);

            // Only the first EE_MAX words are compared.
            Assert.Equal(eeprom.GetEeprom().Take(HydroEEPROM.EE_MAX), loaded.GetEeprom().Take(HydroEEPROM.EE_MAX));
            Assert.Equal(settings.HourTime.Timer, reader.GetSlotHourTime(loaded).Timer);
        }

        [Fact]
        public void ModbusRegisterTypesReadBackBesideTheStartRegister()
        {
            var eeprom = new HydroEEPROM();
            // The types cycle through 1 to 5: i = 0 gives 1, i = 4 gives 5, i = 5 gives 1 again.
            var types = Enumerable.Range(0, 16).Select(i => (byte)(i % 5 + 1)).ToArray();
            // The start register is written first and the types after it; both read back, so
            // writing the types leaves the start register alone.
            eeprom.WriteModbusStartReg(40001);
            eeprom.WriteModbusRegConf(types);

            var read = new byte[16];
            ushort start = 0;
            Assert.True(eeprom.ReadModbusRegConf(ref read) && eeprom.ReadModbusStartReg(ref start));
            Assert.Equal(types, read);
            Assert.Equal(40001, start);
        }

        [Fact]
        public void SlotsPast26AreRefusedAndLeaveOtherSettingsAlone()
        {
            var eeprom = new Settings().Compose();
            // ToArray takes a copy of the words before the attempt, so the comparison sees the
            // earlier state.
            var words = eeprom.GetEeprom().ToArray();

            // 27 is one past Consts.MAX_CHANNEL: WriteSlot returns false and the image stays the
            // same word for word.
            Assert.False(eeprom.WriteSlot(27, "T", "u", 0, 0, 0, 0, 0, 1f, 1f, 1f, 1f));
            Assert.Equal(words, eeprom.GetEeprom());
        }
    }
}
