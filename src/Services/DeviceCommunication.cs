/*
 * Runs a byte-level request and acknowledge exchange with a device over a DeviceLink, to write the
 * EEPROM image, read it back, or read it and then dump a flash stream to a file. The public entry
 * points run synchronously and record progress in shared fields: bytesToRead, currentBytesRead,
 * completed, error and errorMessage. The getter methods expose these fields so another thread can
 * poll them. Reads send a PRE frame through SendDataPre, then ReadData fills hydroEEPROM 32 bytes
 * at a time. The file variants first recreate the file with a size header, append the EEPROM
 * image, then append 64-byte flash frames requested with 0x17 until a 0x18 end frame. Code here
 * only ever sets error to true, so once set it stays set for the object's life.
 */
using HYDRO.Core.Abstract;
using HYDRO.Core.Device;
using HYDRO.Core.Models;
using System;
using System.IO;
using System.Threading;

namespace HYDRO.Core.Services
{
    public class DeviceCommunication : IDeviceCommunication
    {
        private HydroEEPROM hydroEEPROM;
        private HydroSetting hydroSetting;
        private DeviceLink deviceLink;

        /// <summary>
        /// Set true by each successful sequence and read through Completed().
        /// </summary>
        private bool completed { get; set; }
        /// <summary>
        /// Set true when a flash transfer starts and never reset here.
        /// </summary>
        private bool _readingData { get; set; }
        /// <summary>
        /// Starts as the EEPROM size and is replaced by the flash length the device reports in its
        /// 0x16 answer.
        /// </summary>
        private int bytesToRead { get; set; }
        private int currentBytesRead { get; set; }
        
        private bool error { get; set; }
        private string errorMessage { get; set; }

        /// <summary>
        /// Only the second constructor sets this, and every method that writes a file needs it.
        /// </summary>
        private string filePath { get; set; }

        public DeviceCommunication(HydroEEPROM _hydroEEPROM, HydroSetting _hydroSetting, DeviceLink _deviceLink)
        {
            hydroEEPROM = _hydroEEPROM;
            hydroSetting = _hydroSetting;
            deviceLink = _deviceLink;

            bytesToRead = (int)hydroEEPROM.SIZE_EEPROM;
            currentBytesRead = 0;
        }

        public DeviceCommunication(HydroEEPROM _hydroEEPROM, HydroSetting _hydroSetting, DeviceLink _deviceLink, string _filePath)
        {
            hydroEEPROM = _hydroEEPROM;
            hydroSetting = _hydroSetting;
            deviceLink = _deviceLink;

            bytesToRead = (int)hydroEEPROM.SIZE_EEPROM;
            currentBytesRead = 0;

            filePath = _filePath;
        }

        public void SendConfiguration()
        {
            // Frame layout is command 0x55, size low byte, size high byte, then the number of
            // 64-byte parts. The byte casts keep the low 8 bits, so a size of 0x0400 gives 0x00
            // and 0x04.
            byte[] WRITE_REQUEST = { 0x55, 0, 0, 0 };
            WRITE_REQUEST[3] = (byte)hydroEEPROM.PARTS64_EEPROM;
            WRITE_REQUEST[1] = (byte)((ushort)hydroEEPROM.SIZE_EEPROM & 0xFFF);
            WRITE_REQUEST[2] = (byte)((ushort)hydroEEPROM.SIZE_EEPROM >> 8);
            deviceLink.Write(WRITE_REQUEST);

            // The device must acknowledge with 0x56 within about a second before any part is sent.
            if (!WaitToAns(0x56, 1))
            {
                error = true;
                return;
            }

            // Each 64-byte part must be acknowledged with 0x56 before the next is written. A wrong
            // byte or a timeout returns with error set and completed still false.
            for (int i = 0; i < hydroEEPROM.PARTS64_EEPROM; i++)
            {
                byte[] data = hydroEEPROM.getPartEeprom(i);
                deviceLink.Write(data);
                if (!WaitToAns(0x56, 1))
                {
                    error = true;
                    return;
                }
                Console.WriteLine(i);

                currentBytesRead += data.Length;
            }

            // The final confirmation is 0x58, and up to 20 seconds are allowed for it.
            if (!WaitToAns(0x58, 20))
            {
                error = true;
                return;
            }
            // Forces progress to the full size so pollers see the total reached.
            currentBytesRead = (int)hydroEEPROM.SIZE_EEPROM;
            completed = true;
        }
        /// <summary>
        /// Polls once per millisecond for up to 1000 * time_s tries, so the wait is at least that
        /// long. The first byte received decides the result: a match returns true, and any other
        /// byte sets the device-error message. If nothing arrives, the no-response message is set.
        /// It never sets error itself; callers do that.
        /// </summary>
        private bool WaitToAns(int good_ans, ushort time_s = 1)
        {
            for (int i = 0; i < 1000 * time_s; i++)
            {
                if (deviceLink.BytesToRead > 0)
                {
                    var answer = (byte)deviceLink.ReadByte();
                    Console.WriteLine(answer.ToString());
                    if (answer != good_ans)
                    {
                        errorMessage = "MsgBoxDeviceRaportedErrorMsgBoxRegisterError";
                        return false;
                    }

                    return true;
                }

                Thread.Sleep(1);
            }

            errorMessage = "MsgBoxDeviceNotRespondingErrorCommunication";
            return false;
        }

        /// <summary>
        /// Sends the PRE request and, if writing it succeeded, reads the whole EEPROM into
        /// hydroEEPROM and marks completed at the end.
        /// </summary>
        public void GetConfiguration()
        {
            SendDataPre();
            if (error)
            {
                return;
            }

            ReadData(true);
        }

        /// <summary>
        /// Reads PARTS32_EEPROM chunks of up to 32 bytes into hydroEEPROM. The completedOperation
        /// flag lets callers keep completed false when later phases still follow.
        /// </summary>
        private void ReadData(bool completedOperation)
        {
            for (int i = 0; i < hydroEEPROM.PARTS32_EEPROM; i++)
            {
                byte[] data = new byte[32];
                int ret = WaitForData32(ref data, 1);

                //brak danych end of transfering
                if (ret == 0)
                {
                    // WaitForData32 also sets error whenever it returns 0, so on this path both
                    // completed and error end up true.
                    completed = true;
                    return;
                }

                //błąd
                if (ret == 6 && data[0] == 0x80)
                {
                    // A short 6-byte reply starting with 0x80 is treated as the device's error
                    // frame.
                    error = true;
                    errorMessage = "MsgBoxDeviceRaportedErrorBluetoothMsgBoxRegisterError";
                    return;
                }

                //set data
                hydroEEPROM.setPartEeprom(data, i);

                //send one byte to continue
                byte[] SIGNAL = { 0x66 };
                // Each chunk except the last is followed by 0x66, which asks the device for the
                // next one.
                if (i != hydroEEPROM.PARTS32_EEPROM - 1)
                {
                    deviceLink.Write(SIGNAL);
                }

                // Adds the real count returned. After a timeout this can be under 32, and that
                // partial chunk has still been stored above.
                currentBytesRead += ret;
            }

            completed = completedOperation;
        }
        /// <summary>
        /// Waits up to 250 * time_s polls for 32 bytes to be buffered and then reads exactly 32.
        /// After the timeout it reads whatever is buffered. For example, 20 waiting bytes are read
        /// and 20 is returned, leaving the rest of data unchanged. It returns 0 and sets error only
        /// when nothing arrived.
        /// </summary>
        private int WaitForData32(ref byte[] data, ushort time_s)
        {
            int br = 0;
            for (int i = 0; i < 250 * time_s; i++)
            {
                if (deviceLink.BytesToRead > 31)
                {
                    br = deviceLink.Read(data, 32);
                    return br;
                }

                Thread.Sleep(1);
            }

            br = deviceLink.BytesToRead;
            if (br != 0)
            {
                deviceLink.Read(data, br);
                return br;
            }

            error = true;
            errorMessage = "MsgBoxNoDataFromRegisterErrorCommunication";

            return 0;
        }

        /// <summary>
        /// Works like WaitForData32 but for 64-byte frames. If bytes 32 to 63 of a full read are
        /// all zero, it reports half the count, so a 64-byte read with an empty tail returns 32 and
        /// only the first half is written to the file.
        /// </summary>
        private int WaitForData64(ref byte[] data, ushort time_s)
        {
            int br = 0;
            for (int i = 0; i < 250 * time_s; i++)
            {
                if (deviceLink.BytesToRead > 63)
                {
                    br = deviceLink.BytesToRead;
                    if (br < 63)
                    {
                        Console.WriteLine("****************************************");
                        Console.WriteLine("Odczytano: {0}", br);
                        Console.WriteLine("****************************************");
                    }

                    br = deviceLink.Read(data, 64);

                    // Each byte is 0 to 255, so the sum is zero only when every byte in the second
                    // half is zero.
                    int secondHalfSum = 0;
                    for (int x = 32; x < 64; x++)
                    {
                        secondHalfSum += data[x];
                    }

                    if (secondHalfSum == 0)
                    {
                        br = br / 2;
                    }

                    return br;
                }

                Thread.Sleep(1);
            }

            br = deviceLink.BytesToRead;
            if (br != 0)
            {
                deviceLink.Read(data, br);
                return br;
            }

            error = true;
            errorMessage = "MsgBoxNoDataFromRegisterErrorCommunication";

            return 0;
        }

        /// <summary>
        /// Uses the same layout as the write request but with command 0x65. Only the result of
        /// Write is checked; no acknowledgement is awaited here.
        /// </summary>
        private void SendDataPre()
        {
            //send PRE request
            byte[] PRE_FRAME = { 0x65, 0x00, 0x00, 0x00 };
            PRE_FRAME[3] = (byte)hydroEEPROM.PARTS64_EEPROM;
            PRE_FRAME[1] = (byte)((ushort)hydroEEPROM.SIZE_EEPROM & 0xFFF);
            PRE_FRAME[2] = (byte)((ushort)hydroEEPROM.SIZE_EEPROM >> 8);

            if (!deviceLink.Write(PRE_FRAME))
            {
                error = true;
                errorMessage = "MsgBoxErrorSendingRequestMsgBoxRegisterError";
            }
        }

        /// <summary>
        /// Clears the link buffer, sends 0x15 and expects a reply starting with 0x16. Bytes 3 to 6
        /// of that reply give the transfer length, read by BitConverter in host byte order.
        /// </summary>
        private void SendInitFrame()
        {
            _readingData = true;
            int length = 0;
            int bytesRead = 0;
            byte[] data = new byte[64];

            deviceLink.ClearBuffor();

            byte[] INIT_REQUEST = { 0x15, 0x00, 0x00, 0x00 };
            deviceLink.Write(INIT_REQUEST);

            bytesRead = WaitForData32(ref data, 1);

            // If nothing arrived, data[0] is still 0 from the new array, so this check fails and
            // the method returns with error set.
            if (data[0] != 0x16)
            {
                error = true;
                return;
            }

            bytesToRead = (int)BitConverter.ToUInt32(data, 3);
            currentBytesRead = 0;

            try
            {
                byte[] signal = { 0x17 };

                // Appends, so the flash frames follow the header and the EEPROM image already
                // written to the file.
                using (var fileStream = new FileStream(filePath, FileMode.Append, FileAccess.Write))
                {
                    // Read packets until transfer is done.
                    while (true)
                    {
                        // Get next frame.
                        deviceLink.Write(signal);
                        // Zeroes indices 0 to 62, so a short read cannot leave the previous
                        // frame's header bytes for the end-frame test.
                        Array.Clear(data, 0, 63);
                        bytesRead = WaitForData64(ref data, 2);
                        // Running total of frame bytes, used for the progress counter.
                        length += bytesRead;

                        if (bytesRead == 0)
                        {
                            error = true;
                            break;
                        }

                        // If done, break out (makes us lose the last 64 bytes, we don't need it).
                        if ((data[2] == 0) && (data[1] == 0) && (data[0] == 0x18))
                        {
                            // A frame starting 0x18 0x00 0x00 ends the transfer. It is not
                            // written, and progress jumps to the reported total.
                            currentBytesRead = bytesToRead;
                            completed = true;
                            break;
                        }

                        // Write to file.
                        fileStream.Write(data, 0, bytesRead); //bez ostatnich 32 bajtów!

                        currentBytesRead = length;
                    }
                }
            }
            catch (Exception)
            { error = true; }
        }

        /// <summary>
        /// Same frame loop as SendInitFrame, but it opens the transfer with the 0x19 request.
        /// </summary>
        private void GetAllFlashMemory()
        {
            _readingData = true;
            int length = 0;
            int bytesRead = 0;
            byte[] data = new byte[64];

            deviceLink.ClearBuffor();

            byte[] GET_ALL_FLASH_REQUEST = { 0x19, 0x00, 0x00, 0x00 };
            deviceLink.Write(GET_ALL_FLASH_REQUEST);

            bytesRead = WaitForData32(ref data, 1);

            if (data[0] != 0x16)
            {
                error = true;
                return;
            }

            uint flashSize = BitConverter.ToUInt32(data, 3);
            bytesToRead = (int)flashSize;
            currentBytesRead = 0;

            try
            {
                byte[] signal = { 0x17 };

                using (var fileStream = new FileStream(filePath, FileMode.Append, FileAccess.Write))
                {
                    // Read packets until transfer is done.
                    while (true)
                    {
                        // Get next frame.
                        deviceLink.Write(signal);
                        Array.Clear(data, 0, 63);
                        bytesRead = WaitForData64(ref data, 2);
                        length += bytesRead;

                        if (bytesRead == 0)
                        {
                            error = true;
                            break;
                        }

                        // If done, break out (makes us lose the last 64 bytes, we don't need it).
                        if ((data[2] == 0) && (data[1] == 0) && (data[0] == 0x18))
                        {
                            currentBytesRead = bytesToRead;
                            completed = true;
                            break;
                        }

                        // Write to file.
                        fileStream.Write(data, 0, bytesRead); //bez ostatnich 32 bajtów!

                        currentBytesRead = length;
                    }
                }
            }
            catch (Exception)
            { error = true; }
        }

        /// <summary>
        /// The order matters: SaveToStreamEepromSize recreates the file, the EEPROM is read with
        /// completed kept false, its image is appended, and then SendInitFrame appends the flash
        /// frames.
        /// </summary>
        public void GetDataRead()
        {
            SaveToStreamEepromSize();
            SendDataPre();
            if (error)
            {
                return;
            }

            ReadData(false);
            if (error)
            {
                return;
            }

            SaveToStreamEeprom();

            //send signal to read byte flash
            SendInitFrame();
            // Set even when SendInitFrame set error, so pollers must check Error() as well as
            // Completed().
            completed = true;
        }

        /// <summary>
        /// Same sequence as GetDataRead, but the flash phase uses GetAllFlashMemory.
        /// </summary>
        public void GetAllDataRead()
        {
            SaveToStreamEepromSize();
            SendDataPre();
            if (error)
            {
                return;
            }

            ReadData(false);
            if (error)
            {
                return;
            }

            SaveToStreamEeprom();

            GetAllFlashMemory();

            completed = true;
        }

        private void SaveToStreamEeprom()
        {
            using (var fileStream = new FileStream(filePath, FileMode.Append, FileAccess.Write))
            {
                hydroEEPROM.SaveToStream(fileStream);
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file, so this must run before the appending
        /// steps. For a SIZE_EEPROM of 1024 the header holds 1028.
        /// </summary>
        private void SaveToStreamEepromSize()
        {
            using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                // Convert the int to a byte array and then save it to little endian
                byte[] bytes = BitConverter.GetBytes(hydroEEPROM.SIZE_EEPROM + 4);
                fileStream.Write(bytes, 0, bytes.Length);
            }
        }


        /// <summary>
        /// These getters only return the shared fields that the running operation updates.
        /// </summary>
        public int GetAllBytesToRead()
        {
            return bytesToRead;
        }
        public int GetCurrentBytesRead()
        {
            return currentBytesRead;
        }

        public bool Error()
        {
            return error;
        }

        public string GetError()
        {
            return errorMessage;
        }


        public bool Completed()
        {
            return completed;
        }

        public HydroEEPROM GetEeprom()
        {
            return hydroEEPROM;
        }

        public bool ReadingData()
        {
            return _readingData;
        }
    }
}
