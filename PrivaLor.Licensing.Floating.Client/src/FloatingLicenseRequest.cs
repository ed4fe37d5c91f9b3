/*
 * Represents one floating-license request from a device: a product name, an optional major and
 * minor version, a device id, a request type and an application instance id. Data-contract
 * attributes name the serialized members, private fields included, and a private constructor
 * marked for Json.NET gives deserialization an empty object to fill. Equality and hashing use only
 * the instance id, product name and device id, with names compared case-insensitively, so versions
 * and request type never affect a match.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

#nullable enable
namespace PrivaLor.Licensing.Floating.Client
{
    [DataContract]
    public class FloatingLicenseRequest : IEquatable<FloatingLicenseRequest>, PrivaLor.Licensing.Core.IDeviceId
    {
        /// <summary>
        /// Created once, when the type is first used, so every request built by the public
        /// constructor in one process carries the same instance id.
        /// </summary>
        private static Guid _id = Guid.NewGuid();

        [DataMember(Name = "ApplicationInstanceId")]
        public Guid ApplicationInstanceId { get; private set; } = _id;

        [DataMember(Name = "ProductName")]
        private string? _productName;
        [DataMember(Name = "MajorVersion")]
        private int? _majorVersion;
        [DataMember(Name = "MinorVersion")]
        private int? _minorVersion;

        /// <summary>
        /// Left empty for deserialization, which sets the members afterwards.
        /// </summary>
        [JsonConstructor]
        private FloatingLicenseRequest()
        {
        }

        public FloatingLicenseRequest(string? productName, string? deviceId, int? majorVersion = default, int? minorVersion = default)
        {
            _productName = productName;
            DeviceId = deviceId;
            _majorVersion = majorVersion;
            _minorVersion = minorVersion;
        }

        public string? ProductName => _productName;
        public int? MajorVersion => _majorVersion;
        public int? MinorVersion => _minorVersion;

        [DataMember(Name = "RequestType")]
        internal FloatingLicenseRequestType RequestType { get; set; }
        [DataMember(Name = "DeviceId")]
        public string? DeviceId { get; set; }

        #region IEquatable
        public override bool Equals(object? obj)
        {
            var r = obj as FloatingLicenseRequest;
            return (object?)r != null && this.Equals(r);
        }

        public bool Equals(FloatingLicenseRequest? other)
        {
            if ((object?)other == null)
                return false;
            else
                return ApplicationInstanceId.Equals(other.ApplicationInstanceId) && string.Equals(ProductName, other.ProductName, StringComparison.OrdinalIgnoreCase) && string.Equals(DeviceId, other.DeviceId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the same OrdinalIgnoreCase comparer as Equals, so "App" and "APP" hash alike, as
        /// equal objects must; a null string contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(ApplicationInstanceId,
                ProductName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(ProductName),
                DeviceId == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(DeviceId));
        }

        /// <summary>
        /// Two nulls are equal and a null left side is unequal to anything else; otherwise Equals
        /// returns false for a null right side.
        /// </summary>
        public static bool operator ==(FloatingLicenseRequest? request1, FloatingLicenseRequest? request2)
        {
            if ((object?)request1 == null && (object?)request2 == null)
                return true;
            else if ((object?)request1 == null)
                return false;

            return request1.Equals(request2);
        }

        public static bool operator !=(FloatingLicenseRequest? request1, FloatingLicenseRequest? request2)
        {
            return !(request1 == request2);
        }
        #endregion IEquatable

        public override string ToString()
        {
            // Product "Viewer" and device "d1" give "<type>: Viewer [d1]"; null parts print as
            // empty.
            return $"{RequestType}: {ProductName} [{DeviceId}]";
        }
    }
}
