/*
 * Plain FTP connection settings that EEPROMWriter writes; it may prefix and encipher Password in
 * place first.
 */
namespace HYDRO.Core.Models
{
    public class FtpConfiguration
    {
        public byte ActiveFtp;

        public byte ConnectionRetry;

        public string Login;

        public string Password;

        public ushort Port;

        public byte Sftp;

        public byte TimeConnection;

        public string Url;
    }
}
