using PrivaLor.SolidWorks;
using System;

namespace SolidQueue
{
    /// <summary>
    /// Basic Application data
    /// </summary>
    public interface IApplicationData
    {
        /// <summary>
        /// Current SolidQueue Tier
        /// </summary>
        SolidQueueTierE Tier { get; }

        /// <summary>
        /// SolidWorks Version Registry Key function
        /// </summary>
        Func<SolidWorksVersionRegistryKey> SolidWorksVersionRegistryKeyFunc { get; }
    }
}
