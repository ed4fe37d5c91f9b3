// Stand-in for the Standard.Licensing library (not served by NuGet here): the members SolidQueue's
// licensing code calls. It reads licence XML and verifies its ECDSA signature for real; it cannot
// sign, build or generate keys.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Standard.Licensing
{
    /// <summary>
    /// A licence: the XML <c>&lt;License&gt;</c> element, signed over its text without the
    /// <c>&lt;Signature&gt;</c> element.
    /// </summary>
    public class License
    {
        private readonly XElement _xmlData;

        private License(XElement xmlData)
        {
            _xmlData = xmlData;
        }

        /// <summary>
        /// When the Id, Type or Quantity text does not parse, this stub falls back to Guid.Empty,
        /// Trial and 0. The library parses these strictly and throws. A missing tag gives the same
        /// fallback in both.
        /// </summary>
        public Guid Id => Guid.TryParse(GetTag("Id"), out var id) ? id : Guid.Empty;

        public LicenseType Type => Enum.TryParse<LicenseType>(GetTag("Type"), out var type) ? type : LicenseType.Trial;

        public int Quantity => int.TryParse(GetTag("Quantity"), out var quantity) ? quantity : 0;

        public DateTime Expiration
        {
            get
            {
                var text = GetTag("Expiration");
                return DateTime.TryParseExact(text, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var date)
                    ? date
                    : DateTime.MaxValue;
            }
        }

        public Customer Customer => new Customer(_xmlData.Element("Customer"));

        public LicenseAttributes AdditionalAttributes => new LicenseAttributes(_xmlData.Element("LicenseAttributes"), "Attribute");

        public LicenseAttributes ProductFeatures => new LicenseAttributes(_xmlData.Element("ProductFeatures"), "Feature");

        public static License Load(string xmlString)
        {
            return new License(XElement.Parse(xmlString, LoadOptions.None));
        }

        public static License Load(TextReader reader)
        {
            return new License(XElement.Load(reader, LoadOptions.None));
        }

        /// <summary>
        /// True when the <c>&lt;Signature&gt;</c> is an ECDSA-SHA512 signature (DER) of the rest of
        /// the licence by the key given as a base64 SubjectPublicKeyInfo.
        /// </summary>
        public bool VerifySignature(string publicKey)
        {
            try
            {
                var signatureTag = _xmlData.Element("Signature");
                if (signatureTag == null)
                {
                    return false;
                }

                var signature = Convert.FromBase64String(signatureTag.Value);
                var unsigned = new XElement(_xmlData);
                unsigned.Element("Signature")!.Remove();
                var data = Encoding.UTF8.GetBytes(unsigned.ToString(SaveOptions.DisableFormatting));

                using var ecdsa = ECDsa.Create();
                ecdsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(publicKey), out _);
                return ecdsa.VerifyData(data, signature, HashAlgorithmName.SHA512, DSASignatureFormat.Rfc3279DerSequence);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override string ToString()
        {
            return _xmlData.ToString();
        }

        private string GetTag(string name)
        {
            return _xmlData.Element(name)?.Value;
        }
    }

    public enum LicenseType
    {
        Trial = 1,
        Standard = 2,
        Concurrent = 3,
        FloatingLease = 4
    }

    public class Customer
    {
        private readonly XElement _xmlData;

        internal Customer(XElement xmlData)
        {
            _xmlData = xmlData;
        }

        public string Company => _xmlData?.Element("Company")?.Value;
    }

    /// <summary>
    /// Name/value pairs held as <c>&lt;Attribute name="..."&gt;value&lt;/Attribute&gt;</c> (or Feature) children.
    /// </summary>
    public class LicenseAttributes
    {
        private readonly XElement _xmlData;
        private readonly string _childName;

        internal LicenseAttributes(XElement xmlData, string childName)
        {
            _xmlData = xmlData;
            _childName = childName;
        }

        public string Get(string key)
        {
            return Find(key)?.Value;
        }

        public IDictionary<string, string> GetAll()
        {
            var all = new Dictionary<string, string>();
            foreach (var element in Elements())
            {
                all[element.Attribute("name")?.Value ?? string.Empty] = element.Value;
            }

            return all;
        }

        public bool Contains(string key)
        {
            return Find(key) != null;
        }

        private IEnumerable<XElement> Elements()
        {
            return _xmlData?.Elements(_childName) ?? Enumerable.Empty<XElement>();
        }

        private XElement Find(string key)
        {
            return Elements().FirstOrDefault(e => e.Attribute("name")?.Value == key);
        }
    }
}
