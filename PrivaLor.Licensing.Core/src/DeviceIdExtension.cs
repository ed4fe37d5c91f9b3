/*
 * Extension helpers that compare device ids by exact, case-sensitive string equality and wrap one
 * id in a single-entry dictionary.
 */
namespace PrivaLor.Licensing.Core;

public static class DeviceIdExtension
{
    public static bool IsExactHardwareMatch(this IDeviceId comparedFrom, IDeviceId comparedTo)
    {
        return comparedFrom.DeviceId == comparedTo.DeviceId;
    }
    
    public static bool IsExactHardwareMatch(this IDeviceId comparedFrom, string deviceIdToCompareTo)
    {
        return comparedFrom.DeviceId == deviceIdToCompareTo;
    }

    public static Dictionary<string, string> ToDictionary(this IDeviceId deviceId)
    {
        // The key comes from nameof, so it is always "DeviceId".
        return new Dictionary<string, string>
        {
            { nameof(deviceId.DeviceId), deviceId.DeviceId }
        };
    }
}
