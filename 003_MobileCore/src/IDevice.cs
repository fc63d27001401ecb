/*
 * Abstracts the host device: identity and hardware strings, display metrics, phone, media,
 * network, microphone and file services, plus launching a URI and closing the app. IDeviceFactory
 * produces the IDevice instance.
 */
using System;
using Mobile.Core.Services;
using Mobile.Core.Services.IO;
using Mobile.Core.Services.Media;

namespace Mobile.Core
{
    public interface IDevice
    {
        string Id { get; }
        IDisplay Display { get; }
        IPhoneService PhoneService { get; }
        IMediaPicker MediaPicker { get; }
        INetwork Network { get; }
        IAudioStream Microphone { get; }
        IFileManager FileManager { get; }
        string Name { get; }
        string FirmwareVersion { get; }
        string HardwareVersion { get; }
        string Manufacturer { get; }
        void LaunchUri(Uri uri);
        void CloseApplication();
    }

	public interface IDeviceFactory
	{
		IDevice Create();
	}
}
