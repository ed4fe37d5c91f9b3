/*
 * Serializable body of a 400 response for a failed license request; ToException rebuilds the
 * exception from its code and message.
 */
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Exceptions;

namespace PrivaLor.Licensing.Core;

public class BadRequestLicenseRequest
{
	public LicenseRequestErrorCode LicenseRequestErrorCode { get; set; }
	public string Message { get; set; } = string.Empty;

	public BadRequestLicenseRequestException ToException()
	{
		return new BadRequestLicenseRequestException(LicenseRequestErrorCode, Message);
	}
}
