/*
 * Registers the licensing HTTP client and the services built on it in a dependency-injection
 * container in one extension call, then adds the core licensing registrations. It returns the same
 * collection so calls can be chained. The client is built per scope from a fixed program login and
 * a base URL taken from configuration when present.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.HttpClient.Client;
using PrivaLor.Licensing.HttpClient.Services.Services;
using PrivaLor.Licensing.HttpClient.Services.Services.ApplicationLicensing;
using PrivaLor.Licensing.HttpClient.Services.Services.LicenseHttpCheck;
using PrivaLor.Licensing.HttpClient.Services.Services.LicenseValidation;

namespace PrivaLor.Licensing.HttpClient.Services;

public static class Setup
{
    public const string BASE_URL = "https://service.example";
    /// <summary>
    /// Configuration key (e.g. the environment variable PrivaLorLicensing__BaseUrl) that points the
    /// client at another licensing server; BASE_URL when it is not set.
    /// </summary>
    public const string BASE_URL_SETTING = "PrivaLorLicensing:BaseUrl";
    public const string EMAIL_PROGRAM = "app@service.example";
    public const string PASSWORD = "<PASSWORD>";

    public static IServiceCollection AddCaldavioLicensing(this IServiceCollection services)
    {
        // GetService rather than GetRequiredService is used, so a container with no IConfiguration
        // still builds the client against BASE_URL instead of failing to resolve.
        services.AddScoped(provider => CaldavioLicensingClientGenerater.Generate(
            new CaldavioLicensingClientGeneraterOptions(EMAIL_PROGRAM, PASSWORD, provider.GetService<IConfiguration>()?[BASE_URL_SETTING] ?? BASE_URL)));

        // Services
        services.AddTransient<IDirectoryService, DirectoryService>();
        // Scoped rather than transient, so every service resolved within one scope shares a single
        // LicenseFileService instance.
        services.AddScoped<ILicenseFileService, LicenseFileService>();

        services.AddTransient<IApplicationLicensingService, ApplicationLicensingService>();
        services.AddTransient<ILicenseValidationService, LicenseValidationService>();
        services.AddTransient<ILicenseHttpCheckService, LicenseHttpCheckService>();
        services.AddTransient<IProductLicenseHttpService, ProductLicenseHttpService>();
        services.AddTransient<IAdditionalAttributeHttpService, AdditionalAttributeHttpService>();
        services.AddTransient<IProductLicenseService, ProductLicenseService>();
        // The collection returned by AddLicensingCore is passed back, which keeps the method
        // chainable.
        return services.AddLicensingCore();
    }

    /// <summary>
    /// Forwards to AddCaldavioLicensing, so both names make exactly the same registrations.
    /// </summary>
    [Obsolete("Naming violation. Use AddCaldavioLicensing instead.")]
    public static IServiceCollection InjectCaldavioLicensingServices(this IServiceCollection services)
    {
        return AddCaldavioLicensing(services);
    }
}
