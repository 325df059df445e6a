/*
 * Checks the small rules beneath the image and models: IEEE 754 half-precision conversion, analog
 * key bits, the letter-shifting cipher, SecureString round trips, BLE address packing, device
 * naming and slot text.
 */
namespace HYDRO.Core.Tests
{
    using System;
    using Device;
    using Models;
    using Secure;
    using Xunit;

    public class RulesTests
    {
        [Theory]
        [InlineData(1f, 0x3C00)]
        [InlineData(-2f, 0xC000)]
        [InlineData(65504f, 0x7BFF)]
        [InlineData(5.9604645E-08f, 0x0001)]
        [InlineData(float.NegativeInfinity, 0xFC00)]
        public void HalfPrecisionConvertsBothWays(float value, int half)
        {
            ushort target = 0;
            // Both converters return false on success, and every case converts back exactly: 65504
            // is the largest finite half (0x7BFF), and 5.9604645E-08 is the smallest subnormal
            // (0x0001).
            Assert.False(HydroEEPROM.float_to_half(ref target, value));
            Assert.Equal(half, target);

            float back = 0;
            Assert.False(HydroEEPROM.half_to_float(ref back, (ushort)half));
            Assert.Equal(value, back);
        }

        [Fact]
        public void HalfPrecisionRoundsSaturatesAndKeepsNaN()
        {
            ushort target = 0;
            // 1 + 2^-11 lies exactly halfway between 0x3C00 and 0x3C01 and rounds up, so ties are
            // not rounded to even.
            HydroEEPROM.float_to_half(ref target, 1.00048828125f);
            Assert.Equal(0x3C01, target);
            // 65536 is past the largest finite half, so it becomes infinity, 0x7C00, not 0x7BFF.
            HydroEEPROM.float_to_half(ref target, 65536f);
            Assert.Equal(0x7C00, target);
            // NaN converts to 0xFE00, and the quiet NaN 0x7E00 converts back to a float NaN.
            HydroEEPROM.float_to_half(ref target, float.NaN);
            Assert.Equal(0xFE00, target);

            float back = 0;
            HydroEEPROM.half_to_float(ref back, 0x7E00);
            Assert.True(float.IsNaN(back));
        }

        [Fact]
        public void AnalogKeysSetAndReadEachChannelsOption()
        {
            ushort keys = 0;
            // Channel 1 uses bit 15: option 2 sets it (0x8000) and option 1 clears it. Option 3
            // leaves it as it was, and channel 5 with option 0 sets bit 0.
            HydroEEPROM.SetAnalogKey(1, 2, ref keys);
            Assert.Equal(0x8000, keys);
            HydroEEPROM.SetAnalogKey(5, 0, ref keys);
            Assert.Equal(0x8001, keys);
            HydroEEPROM.SetAnalogKey(1, 3, ref keys);
            Assert.Equal(0x8001, keys);
            HydroEEPROM.SetAnalogKey(1, 1, ref keys);
            Assert.Equal(0x0001, keys);

            // Reading channel 1 gives 2 for bit 15 alone and 1 for no bits; it gives 0 for 0x8080,
            // where bit 7 is also set. Channel 5 with bit 0 set gives 0.
            Assert.Equal(2, HydroEEPROM.GetOptionWithKey(1, 0x8000));
            Assert.Equal(1, HydroEEPROM.GetOptionWithKey(1, 0x0000));
            Assert.Equal(0, HydroEEPROM.GetOptionWithKey(1, 0x8080));
            Assert.Equal(0, HydroEEPROM.GetOptionWithKey(5, 0x0001));
        }

        [Fact]
        public void CaesarCipherShiftsLettersOnlyAndDeciphers()
        {
            // Letters shift by three and wrap (x to a, z to c) while keeping case; the hyphen,
            // space and digit are left as they are.
            Assert.Equal("Def-abc 9", CaesarCipher.Encipher("Abc-xyz 9"));
            Assert.Equal("Abc-xyz 9", CaesarCipher.Decipher("Def-abc 9"));
        }

        [Fact]
        public void SecureModelKeepsTheTextAndTakesNullAsEmpty()
        {
            // The text survives the round trip, and null comes back as an empty string.
            Assert.Equal("p@ss word", SecureModel.SecureStringToString(SecureModel.StringToSecureString("p@ss word")));
            Assert.Equal(string.Empty, SecureModel.SecureStringToString(SecureModel.StringToSecureString(null)));
        }

        [Fact]
        public void BleAddressPacksLittleEndianAndKeepsSixBytes()
        {
            var address = new BleAddress();
            // Byte 0 is the lowest: {1, 2} packs to 0x0201.
            address.SetAddressByte(new byte[] { 1, 2 });
            Assert.Equal(0x0201UL, address.ADDRESS);

            address.SetAddressByte(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            // From eight bytes the address keeps only the first six, while Converter packs all
            // eight and ConverterGetBytes returns the lower six followed by two zeros.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, address.GetAddressByte());
            Assert.Equal(0x0807060504030201UL, BleAddress.Converter(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 0, 0 }, BleAddress.ConverterGetBytes(0x0807060504030201UL));

            // Nine bytes are refused with an ArgumentException.
            Assert.Throws<ArgumentException>(() => address.SetAddressByte(new byte[9]));
        }

        [Fact]
        public void DeviceTypeVersionNamesTheDevice()
        {
            var device = new DeviceTypeVersion { Major = 2, Minor = 6, BuildValue = 1, DeviceType = 1 };
            // The version string joins Major.Minor.BuildValue with the type, and the name's suffix
            // follows the type: 1 gives " compact", 2 gives " MAX".
            Assert.Equal("VER: 2.6.1 TYPE: 1", device.Version);
            Assert.EndsWith(" compact", device.GetDeviceName);
            device.DeviceType = 2;
            Assert.EndsWith(" MAX", device.GetDeviceName);
        }

        [Fact]
        public void SlotShowsSensorAndTitle()
        {
            // A slot prints as its sensor number in brackets, then its title.
            Assert.Equal("[3] Level", new Slot { Sensor = 3, Title = "Level" }.ToString());
        }
    }
}
