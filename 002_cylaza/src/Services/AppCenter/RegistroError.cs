/*
 * Reports an exception to App Center Crashes, tagged with device and app details from the
 * DeviceInfo plugin when the platform supports it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Plugin.DeviceInfo;

namespace cylaza.Services.AppCenter
{
    /// <summary>
    /// Sends caught exceptions to App Center with the device details, as RenovacionViewModel does
    /// inline.
    /// </summary>
    public class RegistroError
    {
        public void RegistroAppCenter(Exception ex)
        {
            // Unsupported platforms still report the error, with an empty property set; if Current
            // is null, each value is null.
            var propiedades = CrossDeviceInfo.IsSupported
            ? new Dictionary<string, string>
            {
                {"DeviceId", CrossDeviceInfo.Current?.Id},
                {"DeviceManufacturer", CrossDeviceInfo.Current?.Manufacturer},
                {"DeviceModel", CrossDeviceInfo.Current?.Model},
                {"DevicePlatform", CrossDeviceInfo.Current?.Platform.ToString()},
                {"DeviceVersion", CrossDeviceInfo.Current?.Version},
                {"DeviceVersionNumber", JsonConvert.SerializeObject(CrossDeviceInfo.Current?.VersionNumber)},
                {"AppBuild", CrossDeviceInfo.Current?.AppBuild},
                {"AppVersion", CrossDeviceInfo.Current?.AppVersion},
                {"DeviceName", CrossDeviceInfo.Current?.DeviceName}
            }
            : new Dictionary<string, string>();
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, propiedades);
        }
    }
}
