/*
 * Kinds of message a client sends to the floating license server, each given an explicit number.
 */
using System.ComponentModel;

namespace PrivaLor.Licensing.Floating.Client
{
    public enum FloatingLicenseRequestType
    {
        [Description("Check-out license")]
        CheckOut = 0,

        [Description("Check-in license")]
        CheckIn = 1,

        Heartbeat = 2,

        [Description("Get license pool data")]
        GetLicensePoolData = 3
    }
}
