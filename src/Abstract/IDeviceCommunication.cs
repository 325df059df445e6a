/*
 * Declares one logger session: send or fetch the configuration image, download memory, then poll
 * progress, error and completion.
 */
namespace HYDRO.Core.Abstract
{
    using Models;

    public interface IDeviceCommunication
    {
        void SendConfiguration();

        void GetConfiguration();

        void GetDataRead();

        void GetAllDataRead();

        int GetAllBytesToRead();

        int GetCurrentBytesRead();

        bool Error();

        string GetError();

        bool Completed();

        HydroEEPROM GetEeprom();

        bool ReadingData();
    }
}
