/*
 * Internal flags for COM structured storage modes, with values from the Windows STGM constants.
 * DIRECT, READ and FAILIFTHERE are all zero, so masking or HasFlag can never detect them; they are
 * in effect whenever their bits are unset.
 */
using System;

namespace PrivaLor.SolidWorks
{
    [Flags]
    internal enum STGM : uint
    {
        DIRECT = 0x00000000,
        TRANSACTED = 0x00010000,
        SIMPLE = 0x08000000,
        READ = 0x00000000,
        WRITE = 0x00000001,
        READWRITE = 0x00000002,
        SHARE_DENY_NONE = 0x00000040,
        /// <summary>
        /// 0x30 equals SHARE_EXCLUSIVE | SHARE_DENY_WRITE, so share modes have to be compared as
        /// one masked value rather than tested bit by bit.
        /// </summary>
        SHARE_DENY_READ = 0x00000030,
        SHARE_DENY_WRITE = 0x00000020,
        SHARE_EXCLUSIVE = 0x00000010,
        PRIORITY = 0x00040000,
        DELETEONRELEASE = 0x04000000,
        NOSCRATCH = 0x00100000,
        CREATE = 0x00001000,
        CONVERT = 0x00020000,
        FAILIFTHERE = 0x00000000,
        NOSNAPSHOT = 0x00200000,
        DIRECT_SWMR = 0x00400000
    };
}
