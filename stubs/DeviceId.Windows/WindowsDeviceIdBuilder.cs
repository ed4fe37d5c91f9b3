// Stand-in for the DeviceId.Windows and DeviceId.Windows.Wmi packages (not served by NuGet here):
// the members the licensing code calls. On Windows the components are read through WMI; on any
// other system OnWindows adds nothing.
using System;
using System.IO;
using System.Linq;
using System.Management;
using DeviceId.Components;

namespace DeviceId
{
    public class WindowsDeviceIdBuilder
    {
        private readonly DeviceIdBuilder _baseBuilder;

        public WindowsDeviceIdBuilder(DeviceIdBuilder baseBuilder)
        {
            _baseBuilder = baseBuilder;
        }

        public WindowsDeviceIdBuilder AddProcessorId() => AddWmi("ProcessorId", "Win32_Processor", "ProcessorId");

        public WindowsDeviceIdBuilder AddSystemUuid() => AddWmi("SystemUUID", "Win32_ComputerSystemProduct", "UUID");

        public WindowsDeviceIdBuilder AddMotherboardSerialNumber() => AddWmi("MotherboardSerialNumber", "Win32_BaseBoard", "SerialNumber");

        public WindowsDeviceIdBuilder AddSystemDriveSerialNumber() => AddWmi("SystemDriveSerialNumber", "Win32_LogicalDisk", "VolumeSerialNumber",
            $" WHERE DeviceID = '{Path.GetPathRoot(Environment.SystemDirectory)?.TrimEnd('\\')}'");

        private WindowsDeviceIdBuilder AddWmi(string componentName, string className, string propertyName, string condition = "")
        {
            _baseBuilder.AddComponent(componentName, new DeviceIdComponent(() => ReadWmi(className, propertyName, condition)));
            return this;
        }

        private static string ReadWmi(string className, string propertyName, string condition)
        {
            try
            {
                using var searcher = new ManagementObjectSearcher($"SELECT {propertyName} FROM {className}{condition}");
                var values = searcher.Get().Cast<ManagementBaseObject>()
                    .Select(o => o[propertyName]?.ToString())
                    .Where(v => !string.IsNullOrWhiteSpace(v))
                    .OrderBy(v => v, StringComparer.Ordinal);
                return string.Join(",", values);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public static class WindowsDeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder OnWindows(this DeviceIdBuilder builder, Action<WindowsDeviceIdBuilder> windowsBuilder)
        {
            if (OperatingSystem.IsWindows())
            {
                windowsBuilder(new WindowsDeviceIdBuilder(builder));
            }

            return builder;
        }
    }
}
