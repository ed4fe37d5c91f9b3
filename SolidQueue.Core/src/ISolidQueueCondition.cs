using SolidWorks.Interop.sldworks;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolidQueue
{
    /// <summary>
    /// Interface to specify a Condition within SolidQueue. This is only the interface used by
    /// external implementation.
    /// </summary>
    public interface ISolidQueueCondition : ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Name of the condition, this needs to be unique between all conditions
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Display name associated with this condition
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Category this condition should be under in the Tasks TreeView control
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Long description related to this condition, supports multi line usage
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Image associated with this condition.
        /// </summary>
        string Image { get; }

        /// <summary>
        /// Icon associated with this condition, as raw bytes.
        /// </summary>
        byte[] Icon { get; }

        /// <summary>
        /// Tooltip shown when hovered in the Task TreeView control.
        /// </summary>
        string Tooltip { get; }

        /// <summary>
        /// Condition parameters, configurable in TreeView (object is injected upon Condition creation)
        /// </summary>
        SolidQueueParameters ConditionParameters { get; }

        /// <summary>
        /// Whether this condition is evaluated after the document has been opened. Compare IsMatch,
        /// which receives the opened model, with PreOpenIsMatch, which only receives the file.
        /// </summary>
        bool PostOpenEvaluation { get; }

        /// <summary>
        /// Does any of the parameters support special variable? This is to modify how the ConditionItem gets generated.
        /// </summary>
        bool ParametersRequireSpecialVariableModelData { get; }

        /// <summary>
        /// Tells SolidQueue if PreOpenIsMatch implementation is implemented; if not, it should not attempt to execute
        /// this method on the condition.
        /// </summary>
        bool PreOpenImplemented();

        /// <summary>
        /// Tells SolidQueue if IsMatch implementation is implemented; if not, it should not attempt to execute
        /// this method on the condition.
        /// </summary>
        bool IsMatchImplemented();

        /// <summary>
        /// Pre open IsMatch; execute this condition when SolidWorks document is just about to be opened
        /// </summary>
        /// <param name="file"></param>
        /// <param name="specialVariables"></param>
        /// <param name="logger"></param>
        Nullable<bool> PreOpenIsMatch(IFile file, ISpecialVariables specialVariables, IReportLogger logger);

        /// <summary>
        /// Post open IsMatch; execute this condition when SolidWorks document has just been opened
        /// </summary>
        /// <param name="file"></param>
        /// <param name="sldworks"></param>
        /// <param name="modelDoc"></param>
        /// <param name="specialVariables"></param>
        /// <param name="logger"></param>
        Nullable<bool> IsMatch(IFile file, SldWorks sldworks, ModelDoc2? modelDoc, ISpecialVariables specialVariables, IReportLogger logger);

        /// <summary>
        /// Relative HTML filename to assign to this Condition
        /// </summary>
        /// <returns></returns>
        string GetHelpFileTopic();
    }

    /// <summary>
    /// Interface specific to internal implementation only
    /// </summary>
    public interface ISolidQueueConditionInternal : ISolidQueueCondition, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns documentation
        /// </summary>
        /// <returns></returns>
        List<string> GetDocumentationMarkdown();
    }
}
