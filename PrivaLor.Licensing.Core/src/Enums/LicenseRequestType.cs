/*
 * Request kinds with aliases that share numbers: Activate equals Activation (0), and
 * UpdateMachineIdentification equals DeviceIdChangeActivation (8).
 */
namespace PrivaLor.Licensing.Core.Enums;

public enum LicenseRequestType
{
	/// <summary>
	/// All sits at -1, so it never collides with a real kind.
	/// </summary>
	All = -1,
	Activation,
	FailedActivation,
	Refresh,
	FailedRefresh,
	Return,
	FailedReturn,
	ManualDeactivation,
	DeviceIdChangeReturn,
	DeviceIdChangeActivation,
	Activate = Activation,
	UpdateMachineIdentification = DeviceIdChangeActivation
}

public enum LicenseRequestTypeClient
{
	Activation,
	Refresh,
	Return,
	UpdateMachineId,
	Activate = Activation,
	UpdateMachineIdentification = UpdateMachineId
}
