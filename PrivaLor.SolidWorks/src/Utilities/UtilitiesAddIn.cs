/*
 * Finds, loads and wraps the Utilities add-in, and hands out its geometry analysis object through
 * a cached wrapper.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using SolidWorks.Interop.gtswutilities;
using System;
using System.Linq;
using UtilitiesAddinExt = SolidWorks.Interop.gtswutilities.gtcocswUtilities;

namespace PrivaLor.SolidWorks.Utilities
{
    public class UtilitiesAddIn : SolidWorksObject<UtilitiesAddinExt>
    {
        private GeometryAnalysis _geometryAnalysis;

        public UtilitiesAddIn(IUtilities utilities) : base((UtilitiesAddinExt) utilities) { }
        public UtilitiesAddIn(UtilitiesAddinExt utilities) : base(utilities) { }
        /// <summary>
        /// Created on first access and reused afterwards, so callers share one GeometryAnalysis
        /// wrapper per UtilitiesAddIn.
        /// </summary>
        public GeometryAnalysis GeometryAnalysis => _geometryAnalysis ?? (_geometryAnalysis = new GeometryAnalysis(_baseObject.GeometryAnalysis));
        public static UtilitiesAddIn GetUtilitiesAddin(SolidWorksApplication solidworksApplication)
        {
            // Searches the 64-bit registry view for the first installed add-in whose title starts
            // with "SolidWorks Utilities", ignoring case.
            var addinRegistryKey = SolidWorksAddinRegistryKey.GetInstalledSolidWorksApplicationAddins(RegistryView.Registry64).FirstOrDefault(a => a.Title.StartsWith("SolidWorks Utilities", StringComparison.OrdinalIgnoreCase));
            if (addinRegistryKey != null)
            {
                var addinPath = addinRegistryKey.GetAddinPath();
                solidworksApplication.LoadAddIn(addinPath);
            }

            // The lookup by the name Utilities.UtilitiesApp is attempted even when no registry
            // entry was found and nothing was loaded above.
            return solidworksApplication.GetAddInObject<UtilitiesAddinExt, UtilitiesAddIn>("Utilities.UtilitiesApp");
        }
    }
}
