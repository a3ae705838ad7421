// Stand-in for the maker's terminal service: files and device id in a local folder.
using System;
using System.IO;
using TerminalService.Sdk.Interfaces;

namespace TerminalService.Sdk.Interfaces
{
    public interface ITerminalService
    {
        string ReadFile(Guid terminalId, string fileName);

        void WriteFile(Guid terminalId, string fileName, string content);
    }

    public interface IDeviceService
    {
        Guid TryGetDeviceGuid();
    }
}

namespace TerminalService.Sdk.Services
{
    public class LocalTerminalService : ITerminalService, IDeviceService
    {
        private readonly string _folder;

        public LocalTerminalService(string folder)
        {
            _folder = folder;
        }

        public string ReadFile(Guid terminalId, string fileName)
        {
            var path = Path.Combine(_folder, terminalId.ToString(), fileName);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public void WriteFile(Guid terminalId, string fileName, string content)
        {
            var folder = Directory.CreateDirectory(Path.Combine(_folder, terminalId.ToString())).FullName;
            File.WriteAllText(Path.Combine(folder, fileName), content);
        }

        public Guid TryGetDeviceGuid()
        {
            var path = Path.Combine(_folder, "device-id");
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(_folder);
                File.WriteAllText(path, Guid.NewGuid().ToString());
            }

            return Guid.Parse(File.ReadAllText(path));
        }
    }
}
