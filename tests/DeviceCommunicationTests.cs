/*
 * Runs DeviceCommunication over a pseudo-terminal line that LoggerLine builds. The far end is
 * served by the logger program it starts, by the test itself playing the logger, or by nothing at
 * all. Every test gets its own temporary folder for the line ends and output files, and Dispose
 * deletes it. The tests check that a sent image comes back, that a data file holds an int, the
 * image and the memory, and that an unserved line ends in error.
 */
namespace HYDRO.Core.Tests
{
    using System;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading.Tasks;
    using Device;
    using Models;
    using Services;
    using Xunit;

    public sealed class DeviceCommunicationTests : IDisposable
    {
        /// <summary>
        /// Five full frames and a last one of 32 bytes that the stand-in pads to 64: no full frame
        /// has an upper half of zeros, which WaitForData64 would take for a half frame.
        /// </summary>
        private static readonly byte[] Memory = Enumerable.Range(0, 64 * 5 + 32).Select(i => (byte)(i % 251 + 1)).ToArray();

        /// <summary>
        /// xunit builds a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ASentImageComesBackWordForWord()
        {
            // Given memory, LoggerLine starts the logger program and waits for its first output
            // line; only after that is the link opened.
            using var line = new LoggerLine(folder, "COM7", Memory);
            var link = new DeviceLink(line.Port);
            var image = new Settings().Compose();

            // Send and get share one open link and run one after the other.
            var send = new DeviceCommunication(image, new HydroSetting(), link);
            send.SendConfiguration();
            var get = new DeviceCommunication(new HydroEEPROM(), new HydroSetting(), link);
            get.GetConfiguration();

            Assert.Equal((true, false, true, false), (send.Completed(), send.Error(), get.Completed(), get.Error()));
            // The four flags go into one tuple, so a failure shows all of them together.
            Assert.Equal(image.GetEeprom().Take(HydroEEPROM.EE_MAX), get.GetEeprom().GetEeprom().Take(HydroEEPROM.EE_MAX));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DataReadWritesSizeImageAndMemory(bool allFlash)
        {
            using var line = new LoggerLine(folder, "COM7", Memory);
            var link = new DeviceLink(line.Port);
            var image = new Settings().Compose();
            // The configuration is sent first, so the logger's stored image is the composed one
            // that the data file must contain.
            new DeviceCommunication(image, new HydroSetting(), link).SendConfiguration();
            var file = Path.Combine(folder, "data.bin");

            var read = new DeviceCommunication(new HydroEEPROM(), new HydroSetting(), link, file);
            if (allFlash)
            {
                read.GetAllDataRead();
            }
            else
            {
                read.GetDataRead();
            }

            var imageBytes = new MemoryStream();
            image.SaveToStream(imageBytes);
            // The file holds the int 2328 as four bytes, then the saved image, then the 352 memory
            // bytes, with the zero padding of the last frame left out.
            Assert.Equal(BitConverter.GetBytes(2328).Concat(imageBytes.ToArray()).Concat(Memory), File.ReadAllBytes(file));
            Assert.Equal((true, false, true), (read.Completed(), read.Error(), read.ReadingData()));
            // The total comes from the length at offset 3 of the 0x16 head frame; at the end the
            // count read equals it.
            Assert.Equal(Memory.Length, read.GetAllBytesToRead());
            Assert.Equal(read.GetAllBytesToRead(), read.GetCurrentBytesRead());
        }

        [Fact]
        public void ALoggerThatSendsAheadIsStillReadFrameByFrame()
        {
            using var line = new LoggerLine(folder, "COM7");
            // Without memory no logger program runs, so the test opens logger.tty itself with a
            // 5-second read timeout.
            using var logger = new SerialPort(Path.Combine(folder, "logger.tty"));
            logger.ReadTimeout = 5000;
            logger.Open();
            var imageBytes = new MemoryStream();
            new Settings().Compose().SaveToStream(imageBytes);
            var head = new byte[32];
            head[0] = 0x16;
            BitConverter.GetBytes(Memory.Length).CopyTo(head, 3);
            // The head frame, then 352 memory bytes, then 32 zeros that pad the last frame to 64,
            // then a 64-byte frame beginning 0x18: every frame goes out at once, before any 0x17
            // request.
            var flash = head.Concat(Memory).Concat(new byte[32]).Concat(new byte[] { 0x18 }).Concat(new byte[63]).ToArray();
            var file = Path.Combine(folder, "data.bin");
            var read = new DeviceCommunication(new HydroEEPROM(), new HydroSetting(), new DeviceLink(line.Port), file);

            // The image goes ahead of the request, the memory all at once on 0x15.
            logger.Write(imageBytes.ToArray(), 0, (int)imageBytes.Length);
            var device = Task.Factory.StartNew(() =>
            {
                var received = new byte[100];
                // Only the first count bytes received are searched, and reading continues until
                // the 0x15 that GetDataRead sends shows up.
                for (var count = 0; Array.IndexOf(received, (byte)0x15, 0, count) < 0;)
                {
                    count += logger.Read(received, count, received.Length - count);
                }

                logger.Write(flash, 0, flash.Length);
            }, TaskCreationOptions.LongRunning);
            read.GetDataRead();

            // Wait rethrows any exception the logger task raised.
            device.Wait();
            Assert.Equal(BitConverter.GetBytes(2328).Concat(imageBytes.ToArray()).Concat(Memory), File.ReadAllBytes(file));
            Assert.Equal((true, false), (read.Completed(), read.Error()));
        }

        [Fact]
        public void ALineNobodyServesEndsInError()
        {
            using var line = new LoggerLine(folder, "COM7");
            var link = new DeviceLink(line.Port);

            var send = new DeviceCommunication(new Settings().Compose(), new HydroSetting(), link);
            send.SendConfiguration();
            var get = new DeviceCommunication(new HydroEEPROM(), new HydroSetting(), link);
            get.GetConfiguration();

            // Sending and fetching fail with different message keys.
            Assert.Equal((true, "MsgBoxDeviceNotRespondingErrorCommunication"), (send.Error(), send.GetError()));
            Assert.Equal((true, "MsgBoxNoDataFromRegisterErrorCommunication"), (get.Error(), get.GetError()));

            var file = Path.Combine(folder, "data.bin");
            var read = new DeviceCommunication(new HydroEEPROM(), new HydroSetting(), link, file);
            read.GetDataRead();
            // The failed read leaves a file four bytes long, the size of the int that begins a
            // good data file.
            Assert.Equal((true, 4L), (read.Error(), new FileInfo(file).Length));
            // A new object on the same path: the length stays at 4, so the file is rewritten, not
            // appended to.
            read = new DeviceCommunication(new HydroEEPROM(), new HydroSetting(), link, file);
            read.GetAllDataRead();
            Assert.Equal((true, 4L), (read.Error(), new FileInfo(file).Length));
        }
    }
}
