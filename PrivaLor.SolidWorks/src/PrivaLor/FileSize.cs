/*
 * Holds a byte count and formats it in the largest unit it reaches, using 1024 or 1000 per step as
 * MultiplicationFactor selects. The factor can be changed after construction. Each Get method
 * divides the result of the unit below it by that step, so all units follow the current factor.
 */
namespace PrivaLor
{
    public class FileSize
    {
        public FileSize(ulong byteLength, MultiplicationFactorE multiplicationFactor = MultiplicationFactorE.Binary)
        {
            ByteLength = byteLength;
            MultiplicationFactor = multiplicationFactor;
        }

        public ulong ByteLength { get; }

        public MultiplicationFactorE MultiplicationFactor { get; set; }

        /// <summary>
        /// Any factor other than Binary uses 1000.
        /// </summary>
        public int MultiplicationValue => MultiplicationFactor == MultiplicationFactorE.Binary ? 1024 : 1000;

        public double GetKilobytes()
        {
            return ByteLength / (double)MultiplicationValue;
        }

        public double GetMegabytes()
        {
            return GetKilobytes() / MultiplicationValue;
        }

        public double GetGigabytes()
        {
            return GetMegabytes() / MultiplicationValue;
        }

        public double GetTerrabytes()
        {
            return GetGigabytes() / MultiplicationValue;
        }

        public double GetPetabytes()
        {
            return GetTerrabytes() / MultiplicationValue;
        }

        /// <summary>
        /// Tries units from bytes upward and returns the first that is under one step. E.g.
        /// 1,536,000 bytes in binary is 1500 KB, which is not under 1024, so it becomes 1.46 MB.
        /// </summary>
        public override string ToString()
        {
            if (ByteLength < (ulong)MultiplicationValue)
            {
                return $"{ByteLength} bytes";
            }

            double kilobytes = GetKilobytes();
            if (kilobytes < MultiplicationValue)
            {
                // Kilobytes are shown with no decimals; larger units are shown with two.
                return $"{kilobytes:0} KB";
            }

            double megabytes = GetMegabytes();
            if (megabytes < MultiplicationValue)
            {
                return $"{megabytes:0.00} MB";
            }

            double gigabytes = GetGigabytes();
            if (gigabytes < MultiplicationValue)
            {
                return $"{gigabytes:0.00} GB";
            }

            double terrabytes = GetTerrabytes();
            if (terrabytes < MultiplicationValue)
            {
                return $"{terrabytes:0.00} TB";
            }

            double petabytes = GetPetabytes();
            if (petabytes < MultiplicationValue)
            {
                return $"{petabytes:0.00} PB";
            }

            // Once the value reaches the step in petabytes, the default object text, the type
            // name, is returned.
            return base.ToString();
        }
    }
}
