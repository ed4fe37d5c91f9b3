/*
 * Carries product-license data received over HTTP and turns it into the public IServerLicense
 * view. ProductLicenseHttp is an init-only transfer object. ToServerLicense pairs it with the
 * separately supplied attribute records to build a ServerLicense, which copies every scalar field
 * and converts each attribute record to a ProductLicenseAttribute. The attribute ID list on
 * ProductLicenseHttp is not carried into ServerLicense.
 */
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.Interfaces;
using Standard.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation
{
    internal class ProductLicenseHttp : ILicense
    {
        public Guid Id { get; init; }
        public int Activations { get; init; }
        public bool Enabled { get; init; }
        public int? MaxMajorVersion { get; init; }
        public int? MaxMinorVersion { get; init; }
        public DateTime? ExpiryDate { get; init; }
        /// <summary>
        /// These defaults keep ProductName and the attribute ID list non-null when they are not
        /// set.
        /// </summary>
        public string ProductName { get; init; } = "";
        public int ProductId { get; init; }
        public CompanyBrand CompanyBrand { get; init; }
        public int CompanyId { get; init; }
        public LicenseType LicenseType { get; init; }
        public IEnumerable<int> ProductLicenseAdditonalAttributeIds { get; init; } = new List<int>();
        public int? CurrentActivations { get; init; }

        internal IServerLicense ToServerLicense(IEnumerable<ProductLicenseAttributeHttp> additionalAttributes)
        {
            return new ServerLicense(this, additionalAttributes);
        }
    }

    public class ServerLicense : IServerLicense
    {
        /// <summary>
        /// The internal constructor means it is built inside this assembly, as ToServerLicense
        /// does.
        /// </summary>
        internal ServerLicense(ProductLicenseHttp license, IEnumerable<ProductLicenseAttributeHttp> additionalAttributes)
        {
            Id = license.Id;
            Enabled = license.Enabled;
            Activations = license.Activations;
            CurrentActivations = license.CurrentActivations;
            MaxMajorVersion = license.MaxMajorVersion;
            MaxMinorVersion = license.MaxMinorVersion;
            ExpiryDate = license.ExpiryDate;
            ProductName = license.ProductName;
            ProductId = license.ProductId;
            CompanyBrand = license.CompanyBrand;
            CompanyId = license.CompanyId;
            LicenseType = license.LicenseType;
            // Select is deferred, so ToProductLicenseAttribute runs on each enumeration of
            // AdditionalAttributes rather than once here; a null list becomes empty.
            AdditionalAttributes = additionalAttributes?.Select(v => v.ToProductLicenseAttribute())
                ?? new List<ProductLicenseAttribute>();
        }
        public Guid Id { get; }
        public bool Enabled { get; }
        public int Activations { get; }
        public int? CurrentActivations { get; }
        public int? MaxMajorVersion { get; }
        public int? MaxMinorVersion { get; }
        public DateTime? ExpiryDate { get; }
        public string ProductName { get; }
        public int ProductId { get; }
        public CompanyBrand CompanyBrand { get; }
        public int CompanyId { get; }
        public LicenseType LicenseType { get; }
        public IEnumerable<ProductLicenseAttribute> AdditionalAttributes { get; }
    }
    }
