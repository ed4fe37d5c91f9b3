using System;

namespace SolidQueue
{
    /// <summary>
    /// Subset of the special variables specific to non-model data (so any object can be created without a model data object)
    /// </summary>
    public interface ISpecialVariablesNonModelData
    {
        /// <summary>
        /// Populate file name related variables (this is already an IFile object)
        /// </summary>
        FileNameVariable File { get; }

        /// <summary>
        /// Time stamp associated with these special variables
        /// </summary>
        DateTime TimeStamp { get; }
    }
}
