using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using LicenceServers;
using PrivaLor.Licensing.HttpClient.Services;

namespace PrivaLor.Licensing.Tests;

/// <summary>
/// Licences made for the tests, and the refusing licensing server the program is pointed at
/// through its base-URL setting before its host is first built.
/// </summary>
internal static class TestLicences
{
    internal static RefusingLicensingHttpServer HttpServer { get; private set; }

    internal static string LicenseDirectory => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PrivaLor", "Licensing", "Licenses");

    [ModuleInitializer]
    internal static void StartServer()
    {
        HttpServer = new RefusingLicensingHttpServer();
        Environment.SetEnvironmentVariable(Setup.BASE_URL_SETTING.Replace(":", "__"), HttpServer.BaseUrl);
    }

    /// <summary>
    /// A licence in the XML form the product reads, signed with a key of the test's own, which the
    /// product does not trust.
    /// </summary>
    internal static string Make(Guid id, string product, DateTime expiration, string deviceId,
        string majorVersion = null, string minorVersion = null, string type = "Standard", bool sign = true)
    {
        var attributes = new XElement("LicenseAttributes");
        void Add(string name, string value)
        {
            if (value != null)
            {
                attributes.Add(new XElement("Attribute", new XAttribute("name", name), value));
            }
        }
        Add("DeviceId", deviceId);
        Add("MajorVersion", majorVersion);
        Add("MinorVersion", minorVersion);
        Add("CompanyBrand", "1");
        Add("Tier", "Premium");

        var license = new XElement("License",
            new XElement("Id", id),
            new XElement("Type", type),
            new XElement("Expiration", expiration.ToUniversalTime().ToString("r")),
            new XElement("Quantity", 2),
            new XElement("Customer", new XElement("Company", "42")),
            attributes,
            new XElement("ProductFeatures", new XElement("Feature", new XAttribute("name", product), "true")));

        if (sign)
        {
            using var foreignKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            var signature = foreignKey.SignData(Encoding.UTF8.GetBytes(license.ToString(SaveOptions.DisableFormatting)),
                HashAlgorithmName.SHA512, DSASignatureFormat.Rfc3279DerSequence);
            license.Add(new XElement("Signature", Convert.ToBase64String(signature)));
        }

        return license.ToString();
    }
}
