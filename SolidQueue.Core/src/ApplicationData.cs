using System;
using PrivaLor.SolidWorks;

namespace SolidQueue;

/// <summary>
/// Provides application data used for processing
/// </summary>
public class ApplicationData : IApplicationData
{
    /// <inheritdoc cref="ApplicationData"/>
    public ApplicationData(SolidQueueTierE tier, Func<SolidWorksVersionRegistryKey> solidworksVersionRegistryKeyFunc)
    {
        Tier = tier;
        // Stored as a function, so the registry key is read only when the function is invoked, not
        // at construction.
        SolidWorksVersionRegistryKeyFunc = solidworksVersionRegistryKeyFunc;
    }

    /// <summary>
    /// The Tier the script is run as
    /// </summary>
    public SolidQueueTierE Tier { get; }

    /// <summary>
    /// The registry key for SolidWorks version
    /// </summary>
    public Func<SolidWorksVersionRegistryKey> SolidWorksVersionRegistryKeyFunc { get; }
}
