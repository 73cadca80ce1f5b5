// Stand-in for HP's device library (Com.HP.App.Device), which is not to be had: the
// interface that the wizard calls and HPDevice, a printer kept in memory.
using System;
using System.IO;
using System.Net;
using Com.HP.App.Device.DeviceSettings;

namespace Com.HP.App.Device.DeviceSettings
{
    public class ProxyConfiguration
    {
        public bool? ProxyConfigEnabled { get; set; }
        public string[] ProxyConfigResourceUris { get; set; }
        public ushort? ProxyConfigPort { get; set; }
        public string ProxyConfigUserName { get; set; }
        public string ProxyConfigPassword { get; set; }
    }
}

namespace Com.HP.App.Device
{
    public interface IHPDevice
    {
        string Address { get; }
        string FirmwareVersion { get; }
        ProxyConfiguration ProxyConfiguration { get; set; }
        void EnableWebServices(string optInMethod);
        void UpdateFirmware(string imageFile, Action<int> progress);
        void RegisterForWebServices(string password);
    }

    public class HPDevice : IHPDevice
    {
        private ProxyConfiguration _proxyConfiguration = new ProxyConfiguration { ProxyConfigEnabled = false };

        public HPDevice(string address)
        {
            Address = address;
            FirmwareVersion = "1.0";
        }

        public string Address { get; private set; }
        public string FirmwareVersion { get; set; }
        public string Password { get; set; }
        public bool ProxyRequired { get; set; }
        public bool IsWebServicesEnabled { get; private set; }
        public bool IsRegistered { get; private set; }
        public string OptInMethod { get; private set; }

        public ProxyConfiguration ProxyConfiguration
        {
            get { return _proxyConfiguration; }
            set
            {
                if (value != null && value.ProxyConfigEnabled == true &&
                    (value.ProxyConfigResourceUris == null || value.ProxyConfigResourceUris.Length == 0 ||
                     string.IsNullOrEmpty(value.ProxyConfigResourceUris[0])))
                {
                    throw new ArgumentException("An enabled proxy needs a server.");
                }

                _proxyConfiguration = value;
            }
        }

        public void EnableWebServices(string optInMethod)
        {
            OptInMethod = optInMethod;
            IsWebServicesEnabled = true;
        }

        /// <summary>
        /// Installs the image, whose text is the new firmware version.
        /// </summary>
        public void UpdateFirmware(string imageFile, Action<int> progress)
        {
            var version = File.ReadAllText(imageFile).Trim();
            if (version.Length == 0)
            {
                throw new InvalidDataException("The firmware image is empty.");
            }

            for (var percent = 25; percent <= 100; percent += 25)
            {
                progress(percent);
            }

            FirmwareVersion = version;
        }

        public void RegisterForWebServices(string password)
        {
            if (!string.IsNullOrEmpty(Password) && password != Password)
            {
                throw new UnauthorizedAccessException("The printer's password is needed.");
            }

            if (ProxyRequired && (_proxyConfiguration == null || _proxyConfiguration.ProxyConfigEnabled != true))
            {
                throw new WebException("The printer reaches the Internet only through a proxy.");
            }

            IsWebServicesEnabled = true;
            IsRegistered = true;
        }
    }
}
