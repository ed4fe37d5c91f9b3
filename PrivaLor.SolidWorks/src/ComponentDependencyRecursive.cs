using System;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Object to hold a component's dependency data including references to children objects
    /// </summary>
    public class ComponentDependencyRecursive
    {
        /// <summary>
        /// A null children list becomes an empty list, so Children is never null and leaf nodes
        /// report 0 children. A null component throws.
        /// </summary>
        internal ComponentDependencyRecursive(ComponentDependency component, List<ComponentDependencyRecursive>? children)
        {
            Component = component ?? throw new ArgumentNullException(nameof(component));
            Children = children ?? new List<ComponentDependencyRecursive>();
        }

        /// <summary>
        /// The component the data applies to
        /// </summary>
        public ComponentDependency Component { get; }
        /// <summary>
        /// List of children component dependents
        /// </summary>
        public List<ComponentDependencyRecursive> Children { get; }

        public override string ToString()
        {
            // For example, "Bracket (2 Children)". Only direct children are counted, not deeper
            // descendants.
            return $"{Component} ({Children.Count} Children)";
        }
    }
}
