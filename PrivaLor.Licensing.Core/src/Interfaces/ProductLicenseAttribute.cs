/*
 * Name/value pair for one extra license attribute; both start as empty strings.
 */
namespace PrivaLor.Licensing.Core.Interfaces;

public class ProductLicenseAttribute
{
    public string Name { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
}
