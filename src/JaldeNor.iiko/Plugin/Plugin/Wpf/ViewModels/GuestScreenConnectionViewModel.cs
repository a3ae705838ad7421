/*
 * Builds a JSON payload naming this device, the plugin component and the iiko terminal, terminal
 * group and restaurant. It then renders that payload as a PNG QR code. Both values are computed
 * once in the constructor. Because the container creates a new view model on each resolve, every
 * connection window gets a freshly built payload and image.
 */
using Newtonsoft.Json;
using Plugin.App.Models.Payload;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Models;
using QRCoder;
using TerminalService.Sdk.Interfaces;

namespace Plugin.App.Wpf.ViewModels
{
    public class GuestScreenConnectionViewModel
    {
        public GuestScreenConnectionViewModel(
            IDeviceService deviceService,
            IGeneralConstantsService generalConstants,
            GeneralTerminalInfo generalTerminal)
        {
            var terminal = generalTerminal.Terminal;
            Payload = JsonConvert.SerializeObject(new ConnectionPayload
            {
                Connection = new PayloadConnectionInfo
                {
                    TerminalId = deviceService.TryGetDeviceGuid(),
                    ComponentName = generalConstants.ComponentKey,
                },
                Iiko = new PayloadIIkoInfo
                {
                    Terminal = new PayloadTerminalInfo { Id = terminal.Id, Name = terminal.Name },
                    TerminalGroup = new PayloadTerminalGroupInfo { Id = terminal.Group.Id, Name = terminal.Group.Name },
                    Restaurant = new PayloadRestaurantInfo { Id = terminal.Group.Restaurant.Id, Name = terminal.Group.Restaurant.Name },
                },
            });
            // Error correction level Q can recover about a quarter of damaged codewords; 10 is the
            // pixel size of each QR module in the PNG.
            QrCode = PngByteQRCodeHelper.GetQRCode(Payload, QRCodeGenerator.ECCLevel.Q, 10);
        }

        public string Payload { get; }

        public byte[] QrCode { get; }
    }
}
