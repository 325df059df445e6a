/*
 * Checks how EEPROMReader's flag works with the global device version when reading passwords from
 * an image made by Compose(true). From version 2.6.0 each password is stored enciphered behind a
 * '#'. A reader built with false returns that text as stored, and a reader built with true
 * deciphers it. Below 2.6.0, at 2.5.9, both readers return the password as given.
 */
namespace HYDRO.Core.Tests
{
    using System;
    using Secure;
    using Services;
    using Xunit;

    /// <summary>
    /// DeviceVersionSingleton is global; only this class sets it, and xunit runs a class's tests
    /// one at a time.
    /// </summary>
    public class PasswordCipherTests
    {
        [Fact]
        public void FromVersion260PasswordsInAFileStandEncipheredBehindAHash()
        {
            DeviceVersionSingleton.Version = new Version(2, 6, 0);
            var eeprom = new Settings().Compose(true);

            var raw = new EEPROMReader(false);
            Assert.Equal("#" + CaesarCipher.Encipher("Secret-12"), raw.GetFtpConfiguration(eeprom).Password);
            Assert.Equal("#" + CaesarCipher.Encipher("Apn-pass"), raw.GetGprsConfiguration(eeprom).Password);

            var file = new EEPROMReader(true);
            Assert.Equal("Secret-12", file.GetFtpConfiguration(eeprom).Password);
            Assert.Equal("Apn-pass", file.GetGprsConfiguration(eeprom).Password);
        }

        [Fact]
        public void BelowVersion260PasswordsInAFileStandAsGiven()
        {
            DeviceVersionSingleton.Version = new Version(2, 5, 9);
            var eeprom = new Settings().Compose(true);

            Assert.Equal("Secret-12", new EEPROMReader(false).GetFtpConfiguration(eeprom).Password);
            Assert.Equal("Apn-pass", new EEPROMReader(true).GetGprsConfiguration(eeprom).Password);
        }
    }
}
