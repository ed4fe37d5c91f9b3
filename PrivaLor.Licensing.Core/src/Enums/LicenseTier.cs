/*
 * License tiers; NotSpecified is -1 and carries the description "-".
 */
using System.ComponentModel;

namespace PrivaLor.Licensing.Core.Enums;

public enum LicenseTier
{
    [Description("-")]
    NotSpecified = -1,
    Standard = 0,
    Professional = 1,
    Premium = 2,
}
