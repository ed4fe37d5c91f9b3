/*
 * Extension helpers: one maps a SolidWorks file version number to its release year, and the other
 * decides whether an add-in load result means the add-in is available.
 */
using Geo.NET.Units;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrivaLor.SolidWorks.Visualize;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swcommands;
using SolidWorks.Interop.swdocumentmgr;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace PrivaLor.SolidWorks
{
    public static class SolidWorksExtensions
    {
        /// <summary>
        /// Known version numbers up to 4700 are matched one by one, with several numbers sharing a
        /// year. Anything unmatched falls to the arithmetic rule in the default case.
        /// </summary>
        public static int GetSolidWorksVersionYear(this int fileVersion)
        {
            switch (fileVersion)
            {
                // http://help.solidworks.com/2013/English/api/swdocmgrapi/Backwards_Compatibility_Versions.htm
                case 44:
                    return 1995;
                case 243:
                    return 1996;
                case 483:
                case 629:
                    return 1997;
                case 822:
                case 1008:
                    return 1998;
                case 1137:
                    return 1999;
                case 1500:
                    return 2000;
                case 1750:
                case 1950:
                    return 2001;
                case 2200: // This doesn't appear in the documentation but it appeared on some SW files
                    return 2003;
                case 2500:
                    return 2004;
                case 2800:
                    return 2005;
                case 3100:
                    return 2006;
                case 3400:
                    return 2007;
                case 3800:
                    return 2008;
                case 4100:
                    return 2009;
                case 4400:
                    return 2010;
                case 4700:
                    return 2011;

                // Starting in 2012 (fileVersion 5000) each following year adds 1000 to the fileVersion
                default:
                    // Both conditions are needed. For example, 7000 gives (7000 - 5000) / 1000 =
                    // 2, so 2014, while 7500 or 4000 fail the test and return 0.
                    if (fileVersion >= 5000 &&
                        fileVersion % 1000 == 0)
                    {
                        var foundDiff = (fileVersion - 5000) / 1000;
                        return 2012 + foundDiff;
                    }
                    // 0 is the result for any version number the mapping does not recognise, so
                    // callers must treat it as unknown rather than as a year.
                    return 0;
            }
        }

        public static bool IsLoaded(this swLoadAddinError_e loadResult)
        {
            // An add-in that was already loaded counts as loaded too, so a repeated load attempt
            // is not reported as a failure.
            return loadResult == swLoadAddinError_e.swLoadAddinError_NoError ||
                   loadResult == swLoadAddinError_e.swApplicationAlreadyLoaded;
        }
    }
}
