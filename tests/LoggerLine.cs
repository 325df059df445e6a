namespace HYDRO.Core.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;

    /// <summary>
    /// A serial line that socat makes in a folder: the library's end is linked as portName there,
    /// the far end as logger.tty, where the logger stand-in serves the given memory (none: nobody
    /// serves the line).
    /// </summary>
    public sealed class LoggerLine : IDisposable
    {
        private readonly Process socat;

        private readonly Process logger;

        private readonly string loggerEnd;

        public LoggerLine(string folder, string portName, byte[] memory = null)
        {
            Port = Path.Combine(folder, portName);
            loggerEnd = Path.Combine(folder, "logger.tty");
            socat = Start("socat", $"pty,raw,echo=0,link={Port} pty,raw,echo=0,link={loggerEnd}");
            for (var i = 0; i < 500 && !(File.Exists(Port) && File.Exists(loggerEnd)); i++)
            {
                Thread.Sleep(10);
            }

            if (memory != null)
            {
                var memoryFile = Path.Combine(folder, "memory.bin");
                File.WriteAllBytes(memoryFile, memory);
                logger = Start("dotnet", $"{Path.Combine(AppContext.BaseDirectory, "Logger.dll")} {loggerEnd} {memoryFile}");
                logger.StandardOutput.ReadLine();
            }
        }

        public string Port { get; }

        public void Dispose()
        {
            logger?.Kill();
            socat.Kill();
            socat.WaitForExit();
            File.Delete(Port);
            File.Delete(loggerEnd);
        }

        private static Process Start(string program, string arguments)
        {
            return Process.Start(new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true });
        }
    }
}
