/*
 * Builds models in both directions between the generated HTTP client DTOs and the service layer.
 * FromDto unpacks a server's license-request reply into LicenseRequestHttp and parses the XML
 * license it carries. CreateLicenseRequestPost and CreateForcedRefreshForDevice build outgoing
 * posts from the current environment plus a device identity. AddUpdateMachineIdenfitication can
 * then attach this machine's current identity to such a post.
 */
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.HttpClient.Client.Models;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using Standard.Licensing;

namespace PrivaLor.Licensing.HttpClient.Services.Extensions;

internal static class LicenseRequestExtensions
{
    /// <summary>
    /// Returns the information needed.
    /// </summary>
    /// <returns></returns>
    public static LicenseRequestHttp FromDto(this LicenseRequestReturn licenseRequestReturn)
    {
        // Id, ProductLicenseId and RequestType must be present, because .Value on a null nullable
        // throws InvalidOperationException. RequestType is cast to LicenseRequestType without a
        // range check. A null MachineName becomes empty, and a null XmlLicense leaves License
        // null.
        return new()
        {
            Id = licenseRequestReturn.LicenseRequest.Attributes.Id!.Value,
            ProductLicenseId = licenseRequestReturn.LicenseRequest.Attributes.ProductLicenseId!.Value,
            DeviceId = licenseRequestReturn.LicenseRequest.Attributes.DeviceId,
            MachineName = licenseRequestReturn.LicenseRequest.Attributes.MachineName ?? string.Empty,
            LicenseRequestType = (LicenseRequestType)licenseRequestReturn.LicenseRequest.Attributes.RequestType!.Value,
            License = licenseRequestReturn.XmlLicense == null ? null : License.Load(licenseRequestReturn.XmlLicense)
        };
    }

    /// <summary>
    /// Gets the request dto to send to the server.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <param name="machineIdentificationService"></param>
    /// <param name="useOldDeviceId"></param>
    public static LicenseRequestPost CreateLicenseRequestPost(this LicenseRequestTypeClient type, Guid id, IMachineIdentificationService machineIdentificationService, bool useOldDeviceId = false)
    {
        // The OS version, user name and domain come from Environment at call time. When
        // useOldDeviceId is true, the device id comes from DeviceIdWithSystemDriveSerialOldMethod
        // instead of DeviceId.
        return new LicenseRequestPost
        {
            LicenseId = id,
            LicenseRequestTypeClient = (int)type,
            OsVersion = Environment.OSVersion.ToString(),
            UserName = Environment.UserName,
            UserDomainName = Environment.UserDomainName,
            MachineIdentification = new MachineIdentificationPost
            {
                DeviceId = useOldDeviceId ? machineIdentificationService.DeviceIdWithSystemDriveSerialOldMethod : machineIdentificationService.DeviceId,
                MachineName = machineIdentificationService.MachineName
            }
        };
    }

    /// <summary>
    /// Gets the request dto that forces a refresh of the license for the given device and machine.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="deviceId"></param>
    /// <param name="machineName"></param>
    /// <returns></returns>
    public static LicenseRequestPost CreateForcedRefreshForDevice(Guid id, string deviceId, string machineName)
    {
        // The request type is the fixed value 1 rather than a LicenseRequestTypeClient argument.
        // Device id and machine name come from the caller, not from this machine. The user and
        // domain fields are wrapped in text naming who forced the refresh.
        return new LicenseRequestPost
        {
            LicenseId = id,
            LicenseRequestTypeClient = 1,
            OsVersion = Environment.OSVersion.ToString(),
            UserName = "Refresh forced by " + Environment.UserName + " for another device",
            UserDomainName = $"Refresh forced by {Environment.UserDomainName} for another device",
            MachineIdentification = new MachineIdentificationPost
            {
                DeviceId = deviceId,
                MachineName = machineName
            }
        };
    }

    /// <summary>
    /// Changes the given request in place and returns it, so it chains after
    /// CreateLicenseRequestPost. It always uses the current DeviceId, so a post built with
    /// useOldDeviceId then carries both the old-method id and the current one.
    /// </summary>
    public static LicenseRequestPost AddUpdateMachineIdenfitication(this LicenseRequestPost request, IMachineIdentificationService machineIdentificationService)
    {
        request.UpdatedMachineIdentification = new MachineIdentificationPost
        {
            DeviceId = machineIdentificationService.DeviceId,
            MachineName = machineIdentificationService.MachineName
        };
        return request;
    }
}
