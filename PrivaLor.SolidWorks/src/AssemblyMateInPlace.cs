using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Contains information about a SolidWorks in-place mate.
    /// </summary>
    public class AssemblyMateInPlace : SolidWorksObject<MateInPlace>
    {
        /// <summary>
        /// Create a new instance of <see cref="AssemblyMateInPlace"/>.
        /// </summary>
        /// <param name="mate">
        /// A matching COM object.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="mate"/> is <c>null</c>.
        /// </exception>
        public AssemblyMateInPlace(IMateInPlace mate)
            : base((MateInPlace)mate) { }

        /// <summary>
        /// Create a new instance of <see cref="AssemblyMateInPlace"/>.
        /// </summary>
        /// <param name="mate">
        /// A matching COM object.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="mate"/> is <c>null</c>.
        /// </exception>
        public AssemblyMateInPlace(MateInPlace mate)
            : base(mate) { }

        /// <summary>
        /// Gets the component that supports this mate.
        /// </summary>
        public AssemblyComponent Component => _baseObject.Component is Component2 c ? new AssemblyComponent(c) : null;
    }
}
