/*
 * Maps a bool to COM result codes: true gives S_OK (0), false gives S_FALSE (1).
 */
namespace PrivaLor
{
    internal static class HRESULT
    {
        public const int S_OK = 0x00000000;
        public const int S_FALSE = 0x00000001;

        public static int ToHResult(this bool value)
        {
            return value ? S_OK : S_FALSE;
        }
    }
}
