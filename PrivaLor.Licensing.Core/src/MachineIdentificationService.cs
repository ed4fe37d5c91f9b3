/*
 * Builds this machine's id from hardware values through the DeviceId library and reports the
 * operating system's machine name.
 */
using DeviceId;

namespace PrivaLor.Licensing.Core;

public partial class MachineIdentificationService : IMachineIdentificationService
{
    /// <summary>
    /// Recomputed on every read, since each access builds a new DeviceIdBuilder.
    /// </summary>
    public string DeviceId => LoadDefaultDeviceId().UseFormatter(DeviceIdFormatters.DefaultV5).ToString()!;
    public string MachineName => Environment.MachineName;

	private static DeviceIdBuilder LoadDefaultDeviceId()
    {
        return new DeviceIdBuilder()
                    .OnWindows(windows => windows
                        .AddProcessorId()
                        .AddSystemUuid()
                        .AddMotherboardSerialNumber()
                    );
    }
}
