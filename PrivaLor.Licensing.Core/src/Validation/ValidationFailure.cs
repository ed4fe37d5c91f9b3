/*
 * Bit flags with one distinct bit per failure kind, so kinds combine.
 */
namespace PrivaLor.Licensing.Core.Validation;

[Flags]
public enum ValidationFailure
{
	None = 0,
	General = 1 << 0,
	Expired = 1 << 1,
	InvalidSignature = 1 << 2,
	DeviceId = 1 << 3,
	Version = 1 << 4
}
