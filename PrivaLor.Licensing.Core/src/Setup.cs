/*
 * Registers the machine identification service for dependency injection; the old-named method just
 * forwards to AddLicensingCore.
 */
using Microsoft.Extensions.DependencyInjection;

namespace PrivaLor.Licensing.Core;

public static class Setup
{
    [Obsolete("Naming violation. Use AddLicensingCore instead.")]
    public static IServiceCollection InjectLicensingCoreServices(this IServiceCollection services) => AddLicensingCore(services);
    public static IServiceCollection AddLicensingCore(this IServiceCollection services)
    {
        // Transient: each resolution gets a new instance.
        return services.AddTransient<IMachineIdentificationService, MachineIdentificationService>();
    }
}
