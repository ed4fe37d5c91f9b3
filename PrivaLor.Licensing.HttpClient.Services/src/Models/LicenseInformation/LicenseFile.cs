/*
 * Holds a read-only snapshot of a parsed license file: the signed Standard.Licensing license
 * itself plus values taken from it. The internal constructor copies the ID, quantity, expiration
 * and type straight from the license. It takes the version caps, product name, brand, company ID
 * and extra attributes already parsed by the caller.
 */
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Interfaces;
using Standard.Licensing;
using System;
using System.Collections.Generic;


namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation
{
    public class LicenseFile : ILicenseFile
    {
        internal LicenseFile( License license, int? maxMajorVersion, int? maxMinorVersion, string productName, CompanyBrand companyBrand, int companyId, IEnumerable<ProductLicenseAttribute> additionalAttributes)
        {
            License = license;
            Id = license.Id;
            // Activations is the license's Quantity, and RefreshDate is its Expiration.
            Activations = license.Quantity;
            MaxMajorVersion = maxMajorVersion;
            MaxMinorVersion = maxMinorVersion;
            RefreshDate = license.Expiration;
            ProductName = productName;
            CompanyBrand = companyBrand;
            CompanyId = companyId;
            LicenseType = license.Type;
            // A null attribute list becomes empty, so consumers can enumerate it without a null
            // check.
            AdditionalAttributes = additionalAttributes ?? new List<ProductLicenseAttribute>();
        }
        public License License { get; }
        public Guid Id { get; }
        public int Activations { get; }
        public int? MaxMajorVersion { get; }
        public int? MaxMinorVersion { get; }
        public DateTime RefreshDate { get; }
        public string ProductName { get; }
        public CompanyBrand CompanyBrand { get; }
        public int CompanyId { get; }
        public Standard.Licensing.LicenseType LicenseType { get; }
        public IEnumerable<ProductLicenseAttribute> AdditionalAttributes { get; }
    }
}
