using Newtonsoft.Json.Serialization;
using System;
using System.Linq;

namespace SolidQueue
{
    /// <summary>
    /// Redirects type names stored in report JSON that no longer resolve in the current assemblies.
    /// </summary>
    public class SolidQueueReportBinder : DefaultSerializationBinder
    {
        /// <summary>
        /// Splitting on both brackets turns "A`1[[B, C]]" into "A`1" and "B, C" once empty entries
        /// are removed.
        /// </summary>
        private static readonly char[] SEPARATOR = ['[', ']'];

        // Map the old class name and namespace in JSON to the new one in the current assembly
        public override Type BindToType(string? assemblyName, string typeName)
        {
            // This is for v1.0.964
            if (typeName.Equals("SolidQueue.SolidQueueFeedback", StringComparison.OrdinalIgnoreCase) ||              // For JSON < v1.1.3202.25573
                typeName.Equals("SolidQueue.SolidQueueFeedback, SolidQueue.Core", StringComparison.OrdinalIgnoreCase))  // For JSON >= v1.1.3202.25573
            {
                return typeof(ReportEntry);
            }

            // An exact, case-sensitive match that rewrites the nested enum name before the default
            // lookup.
            if (typeName.Equals("SolidQueue.SolidQueueEnumParameter`1[[SolidQueue.DeleteNotes+SearchConditionE, SolidQueue.Tasks]]"))
            {
                typeName = "SolidQueue.SolidQueueEnumParameter`1[[SolidQueue.Tasks.SearchConditionE, SolidQueue.Tasks]]";
            }

            try
            {
                // Use the default implementation to find the type
                return base.BindToType(assemblyName, typeName);
            }
            catch (Exception)
            {
                // Handles the class moving in to SolidQueue.Tasks.dll
                // Using the end of the namespace before the class name
                var typeParametesSplit = typeName.Split(SEPARATOR, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                // Only a generic with one type argument is retried. For example,
                // "X`1[[SolidQueue.Foo.Bar, SolidQueue.Tasks]]" becomes
                // "X`1[[SolidQueue.Tasks.Bar, SolidQueue.Tasks]]". Anything else rethrows the
                // original exception.
                if (typeParametesSplit.Length == 2)
                {
                    var parameterNamespaceSegments = typeParametesSplit[1].Split(',', StringSplitOptions.TrimEntries);
                    // The argument must be exactly "type, assembly". A name with version or
                    // culture parts has more segments and is not retried.
                    if (parameterNamespaceSegments.Length == 2)
                    {
                        string parameterTypeNamespace = parameterNamespaceSegments[0];
                        string parameterTypeAssembly = parameterNamespaceSegments[1];

                        // Check if the type is a tasks parameter
                        if (parameterTypeNamespace.StartsWith("SolidQueue") &&
                            parameterTypeAssembly == "SolidQueue.Tasks")
                        {
                            // Extract namespace segments
                            string[] parameterNamespaceSplit = parameterTypeNamespace.Split('.', StringSplitOptions.TrimEntries);
                            string parameterTypeDottedNamespace = parameterNamespaceSplit.LastOrDefault();

                            // Update typeName to point to the correct .task dll
                            string cannonizedType = $"{typeParametesSplit[0]}[[SolidQueue.Tasks.{parameterTypeDottedNamespace}, SolidQueue.Tasks]]";

                            // If this second lookup throws, its exception propagates instead of
                            // the original one.
                            return base.BindToType(assemblyName, cannonizedType);
                        }
                    }
                }

                throw;
            }
        }
    }
}
