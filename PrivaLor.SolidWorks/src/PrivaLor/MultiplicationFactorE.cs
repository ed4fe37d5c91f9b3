/*
 * Defines two factor choices, with Binary as zero and Decimal as one.
 */
using System;

namespace PrivaLor
{
    public enum MultiplicationFactorE
    {
        Binary = 0,
        Decimal = 1,
    }
}
