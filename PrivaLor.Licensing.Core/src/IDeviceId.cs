/*
 * Two interfaces with the same shape: a settable DeviceId string.
 */
namespace PrivaLor.Licensing.Core;

public interface IDeviceId
{
    string DeviceId { get; set; }
}

public interface IDeviceIdNullable
{
    string DeviceId { get; set; }
}
