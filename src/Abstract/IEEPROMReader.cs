/*
 * Declares how a HydroEEPROM image is decoded into settings models, one method for each part, and
 * each takes the image as its argument. Slots and alarms have two forms: one that reads a single
 * entry by index and one that reads every entry as an array. The device name and serial number
 * come back as strings, and the reconfiguration time comes back as an int array.
 */
namespace HYDRO.Core.Abstract
{
    using Models;

    public interface IEEPROMReader
    {
        Slot SetSlot(HydroEEPROM eeprom, byte index);

        Slot[] SetSlots(HydroEEPROM eeprom);

        Alarm SetAlarm(HydroEEPROM eeprom, byte index);

        Alarm[] SetAlarm(HydroEEPROM eeprom);

        SendingInterval SetSendingInterval(HydroEEPROM eeprom);

        StabilizationTime GetStabilizationTime(HydroEEPROM eeprom);

        Serial GetSerial(HydroEEPROM eeprom);

        DeviceTypeVersion GetDeviceTypeVersion(HydroEEPROM eeprom);

        FtpConfiguration GetFtpConfiguration(HydroEEPROM eeprom);

        GprsConfiguration GetGprsConfiguration(HydroEEPROM eeprom);

        AlarmSms GetAlarmSms(HydroEEPROM eeprom);

        Modbus GetModbus(HydroEEPROM eeprom);

        ModbusSensor[] GetModbusSlots(HydroEEPROM eeprom);

        ModbusSlaveConfiguration GetModbusSlaveConfiguration(HydroEEPROM eeprom);

        Power GetPower(HydroEEPROM eeprom);

        Analog GetAnalog(HydroEEPROM eeprom);

        SdiModel GetSdi(HydroEEPROM eeprom);

        SlotHourTime GetSlotHourTime(HydroEEPROM eeprom);

        string GetDeviceName(HydroEEPROM eeprom);

        ServiceConfiguration GetServiceConfiguration(HydroEEPROM eeprom);

        int[] GetReconfigurationTime(HydroEEPROM eeprom);

        string GetSerialNumber(HydroEEPROM eeprom);
    }
}
