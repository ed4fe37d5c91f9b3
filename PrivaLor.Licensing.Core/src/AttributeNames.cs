/*
 * Keys for license attribute lookups; FromLicense excludes all four from the additional attributes
 * it exposes.
 */
namespace PrivaLor.Licensing.Core;

public static class AttributeNames
{
    public const string MAJOR_VERSION_ATTRIBUTE = "MajorVersion";
    public const string MINOR_VERSION_ATTRIBUTE = "MinorVersion";
    public const string COMPANY_BRAND_ATTRIBUTE = "CompanyBrand";
    public const string DEVICE_ID_ATTRIBUTE = "DeviceId";
}
