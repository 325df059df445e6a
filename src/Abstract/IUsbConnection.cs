/*
 * Declares a check of one port name and a search for the logger's port.
 */
namespace HYDRO.Core.Abstract
{
    public interface IUsbConnection
    {
        bool CheckPort(string port);

        string FindConnectionPort();
    }
}
