// Stand-in for the field data logger, which can't be had here. It opens its end of a serial
// line by path (one end of a pseudo-terminal pair that socat makes) and answers the frames that
// the library sends:
//   "TIC"                  -> "TAC\0" (UsbConnection.CheckPort);
//   0x55, size, blocks     -> 0x56, then each 64-byte block is acked 0x56, then 0x58 once stored;
//   0x65, size, blocks     -> the stored image (zeros until one is sent) in 32-byte blocks, the
//                             first at once and each next one after 0x66;
//   0x15 or 0x19, 0, 0, 0  -> a 32-byte frame 0x16 with the memory's length (little-endian) at
//                             offset 3, then one 64-byte frame after each 0x17, zero-padded, and
//                             a frame 0x18 0x00 0x00 when the memory is done.
// The memory is the bytes of the file named on the command line.
// Usage: Logger <port path> <memory file>
namespace Logger
{
    using System;
    using System.IO;
    using System.IO.Ports;

    public static class Program
    {
        public static void Main(string[] args)
        {
            var memory = File.ReadAllBytes(args[1]);
            var image = new byte[0];
            var outgoing = new byte[0];
            var sent = 0;
            var memorySent = 0;

            var port = new SerialPort(args[0], 9600, Parity.None, 8, StopBits.One);
            port.Handshake = Handshake.None;
            port.Open();
            Console.WriteLine("Logger on {0}", args[0]);

            while (true)
            {
                var command = port.ReadByte();
                switch (command)
                {
                    case 'T':
                        var tic = Receive(port, 2);
                        if (tic[0] == 'I' && tic[1] == 'C')
                        {
                            port.Write("TAC\0");
                        }
                        break;

                    case 0x55:
                        image = new byte[Size(Receive(port, 3))];
                        Send(port, 0x56);
                        for (var offset = 0; offset < image.Length; offset += 64)
                        {
                            var block = Receive(port, Math.Min(64, image.Length - offset));
                            block.CopyTo(image, offset);
                            Send(port, 0x56);
                        }
                        Send(port, 0x58);
                        break;

                    case 0x65:
                        outgoing = new byte[Size(Receive(port, 3))];
                        Array.Copy(image, outgoing, Math.Min(image.Length, outgoing.Length));
                        sent = 0;
                        goto case 0x66;

                    case 0x66:
                        var count = Math.Min(32, outgoing.Length - sent);
                        port.Write(outgoing, sent, count);
                        sent += count;
                        break;

                    case 0x15:
                    case 0x19:
                        Receive(port, 3);
                        var head = new byte[32];
                        head[0] = 0x16;
                        BitConverter.GetBytes(memory.Length).CopyTo(head, 3);
                        port.Write(head, 0, head.Length);
                        memorySent = 0;
                        break;

                    case 0x17:
                        var frame = new byte[64];
                        if (memorySent < memory.Length)
                        {
                            Array.Copy(memory, memorySent, frame, 0, Math.Min(64, memory.Length - memorySent));
                            memorySent += 64;
                        }
                        else
                        {
                            frame[0] = 0x18;
                        }
                        port.Write(frame, 0, frame.Length);
                        break;
                }
            }
        }

        private static int Size(byte[] request)
        {
            return request[0] | request[1] << 8;
        }

        private static void Send(SerialPort port, byte answer)
        {
            port.Write(new[] { answer }, 0, 1);
        }

        private static byte[] Receive(SerialPort port, int count)
        {
            var data = new byte[count];
            for (var read = 0; read < count;)
            {
                read += port.Read(data, read, count - read);
            }
            return data;
        }
    }
}
