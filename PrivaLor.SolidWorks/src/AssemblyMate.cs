using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Contains information about a SolidWorks assembly mate.
    /// That is an assembly mate feature that mates two components in an assembly.
    /// </summary>
    public class AssemblyMate : SolidWorksObject<Mate2>
    {
        private ModelFeature _modelFeature;

        /// <summary>
        /// Create a new instance of <see cref="AssemblyMate"/>.
        /// </summary>
        /// <param name="mate">
        /// A matching COM object.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="mate"/> is <c>null</c>.
        /// </exception>
        public AssemblyMate(IMate2 mate)
            : base((Mate2)mate) { }

        /// <summary>
        /// Create a new instance of <see cref="AssemblyMate"/>.
        /// </summary>
        /// <param name="mate">
        /// A matching COM object.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="mate"/> is <c>null</c>.
        /// </exception>
        public AssemblyMate(Mate2 mate)
            : base(mate) { }


        /// <summary>
        /// Gets the feature corresponding to this assembly mate.
        /// </summary>
        public ModelFeature ModelFeature => _modelFeature ?? (_modelFeature = new ModelFeature((Feature)(object)_baseObject));

        /// <summary>
        /// Gets whether the faces that are being mated can be flipped.
        /// </summary>
        public bool CanBeFlipped
        {
            get { return _baseObject.CanBeFlipped; }
        }

        /// <summary>
        /// Gets or sets whether the mating faces are flipped.
        /// </summary>
        public bool Flipped
        {
            get { return _baseObject.Flipped; }
            set { _baseObject.Flipped = value; }
        }

        /// <summary>
        /// Gets the current alignment setting of the mating reference.
        /// </summary>
        public swMateAlign_e Alignment => (swMateAlign_e)_baseObject.Alignment;

        /// <summary>
        /// Gets the type of mate.
        /// </summary>
        public swMateType_e Type => (swMateType_e)_baseObject.Type;
    }
}
