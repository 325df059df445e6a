/*
 * Declares how a writer builds a HydroEEPROM from the settings it holds. Each parameterless step
 * stores one part of the image from the writer's own state, and GetEeprom returns the image.
 * GetType here hides object.GetType.
 */
namespace HYDRO.Core.Abstract
{
    using Models;

    public interface IEEPROMWriter
    {
        HydroEEPROM GetEeprom();

        void GetSlots();

        void GetAlarm();

        void GetSendingInterval();

        void GetStabilizationTime();

        void GetSerial();

        void GetType();

        void GetFtpConfiguration();

        void GetGprsConfiguration();

        void GetAlarmSms();

        void GetModbus();

        void GetPower();

        void GetAnalog();

        void GetSdi();

        void GetSlotHourTime();

        void GetDeviceName();

        void GetServiceConfiguration();

        void GetReconfigurationTime();

        void GetSerialNumber();
    }
}
