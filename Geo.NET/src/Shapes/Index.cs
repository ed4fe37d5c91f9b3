/*
 * Holds a pair of integer positions, one for a point and one for a normal, compared by value on
 * both.
 */
using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace Geo.NET.Shapes
{
    [DataContract]
    public class Index : IEquatable<Index>
    {
        /// <summary>
        /// JsonInclude is needed for System.Text.Json to read and write public fields; readonly
        /// means only the constructor sets them.
        /// </summary>
        [DataMember(Name = "PointIndex")]
        [JsonInclude]
        public readonly int PointIndex;

        [DataMember(Name = "NormalIndex")]
        [JsonInclude]
        public readonly int NormalIndex;

        private Index() { }

        [JsonConstructor]
        public Index(int pointIndex, int normalIndex)
        {
            PointIndex = pointIndex;
            NormalIndex = normalIndex;
        }

        /// <summary>
        /// Equal only when both indices match; a null other is unequal.
        /// </summary>
        public bool Equals(Index other)
        {
            if (other is null)
            {
                return false;
            }

            if (!PointIndex.Equals(other.PointIndex))
            {
                return false;
            }

            return NormalIndex.Equals(other.NormalIndex);
        }

        public override bool Equals(object obj)
        {
            return obj is Index o && Equals(o);
        }

        public override int GetHashCode()
        {
            // unchecked lets the 17/23 combination wrap on overflow; equal pairs give equal
            // hashes.
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + PointIndex.GetHashCode();
                hash = hash * 23 + NormalIndex.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Two nulls are equal; a null left side is unequal to any instance.
        /// </summary>
        public static bool operator ==(Index firstIndex, Index secondIndex)
        {
            if (firstIndex is null && secondIndex is null)
            {
                return true;
            }

            if (firstIndex is null)
            {
                return false;
            }

            return firstIndex.Equals(secondIndex);
        }

        public static bool operator !=(Index firstIndex, Index secondIndex)
        {
            return !(firstIndex == secondIndex);
        }
    }
}
