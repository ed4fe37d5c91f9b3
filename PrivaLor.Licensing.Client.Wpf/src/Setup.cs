/*
 * Extension methods that register the two license windows and their view models as scoped services
 * in a Microsoft.Extensions.DependencyInjection collection and return the same collection for
 * chaining.
 */
using PrivaLor.Licensing.Client.Wpf.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace PrivaLor.Licensing.Client.Wpf;

public static class Setup
{
    /// <summary>
    /// Kept only as an alias that forwards to AddLicensingClient.
    /// </summary>
    [Obsolete("Naming violation. Use AddLicensingClient instead.")]
    public static IServiceCollection InjectLicensingClientServices(this IServiceCollection services) => AddLicensingClient(services);

    public static IServiceCollection AddLicensingClient(this IServiceCollection services)
    {
        services.AddScoped<AddLicenseWindow>();
        services.AddScoped<AddLicenseWindowViewModel>();
        services.AddScoped<ApplicationLicenseWindow>();
        services.AddScoped<ApplicationLicenseWindowViewModel>();

        return services;
    }
}
