/*
 * Pairs a license file with a check code and optional error text, and renders both as one message.
 */
using PrivaLor.Licensing.Core.Interfaces;
using System.Text;

namespace PrivaLor.Licensing.Core;

public class LicenseCheckResult
{
    public LicenseCheckResult(ILicenseFile licenseFile, LicenseCheckCode code, string? errorMessage = null)
    {
		LicenseFile = licenseFile;
		Code = code;
        ErrorMessage = errorMessage ?? string.Empty;
    }

    public ILicenseFile LicenseFile { get; }
    public LicenseCheckCode Code { get; }
    public string ErrorMessage { get; }

    public override string ToString()
    {
        StringBuilder sb = new(Code.GetMessage());
        // Whitespace-only text counts as no error, so no ": " suffix is added.
        if (!string.IsNullOrWhiteSpace(ErrorMessage))
        {
            sb.Append($": {ErrorMessage}");
        }

        return sb.ToString();
    }
}
