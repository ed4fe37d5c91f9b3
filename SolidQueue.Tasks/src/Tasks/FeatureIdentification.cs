/*
 * Maps each value of an enum to the feature type names listed in FeatureTypeNamesAttribute on that
 * member, then finds which enum value a given type name belongs to. The constructor builds the
 * mapping once by reflecting over every enum value, and both lookups search it, the ModelFeature
 * overload first reading the feature's type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PrivaLor.SolidWorks;

namespace SolidQueue.Tasks
{
    public class FeatureIdentification<T> where T : struct, Enum
    {
        public FeatureIdentification()
        {
            // Mapping is built once per instance, so each lookup scans a fixed list with one entry
            // per enum value.
            Mapping = GetMapping();
        }

        List<(T type, IEnumerable<string> names)> Mapping { get; }

        private static List<(T type, IEnumerable<string> names)> GetMapping()
        {
            var enumValues = Enum.GetValues<T>();
            var mapping = new List<(T type, IEnumerable<string> names)>();
            foreach (var value in enumValues)
            {
                var names = GetFeatureTypeNames(value);
                mapping.Add((value, names));
            }
            return mapping;
        }

        private static IEnumerable<string> GetFeatureTypeNames<T0>(T0 value)
        {
            // The field is looked up by the value's name, so the attribute read is the one on that
            // enum member; members without it get an empty list and never match.
            var memberInfo = value.GetType().GetField(value.ToString());
            var attribute = memberInfo.GetCustomAttribute<FeatureTypeNamesAttribute>();
            return attribute?.TypeNames ?? Array.Empty<string>();
        }

        public T? FindFeatureType(ModelFeature feature)
        {
            var desiredTypeName = feature.GetFeatureTypeName();
            return FindFeatureType(desiredTypeName);
        }

        /// <summary>
        /// Matching is exact and case-sensitive. If two members both list "Extrusion", looking up
        /// "Extrusion" throws; if no member lists it, the result is null.
        /// </summary>
        public T? FindFeatureType(string typeName)
        {
            var types = Mapping
                .Where(m => m.names.Contains(typeName))
                .Select(m => m.type)
                .ToList();

            if (types.Count > 1)
                throw new Exception($"FeatureTypeE has duplicate instances of feature type name in the {nameof(FeatureTypeNamesAttribute)} attribute");

            if (types.Count == 0)
                return null;

            return types.Single();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class FeatureTypeNamesAttribute : Attribute
    {
        public FeatureTypeNamesAttribute(params string[] typeNames)
        {
            TypeNames = typeNames;
        }

        public IEnumerable<string> TypeNames { get; }
    }
}
