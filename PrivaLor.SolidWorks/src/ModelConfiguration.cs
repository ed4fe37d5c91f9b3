/*
 * Wraps a SolidWorks configuration, exposing its BOM, naming, suppression and display-state
 * settings through typed members. Related objects such as parent and child configurations, the
 * root component and the scene are returned as wrappers. Most members forward straight to the
 * wrapped Configuration, turning null SolidWorks results into null wrappers and casting integer
 * codes to swconst enumerations. GetDisplayStateComponentVisibility joins two parallel arrays from
 * one SolidWorks call into a list of DisplayStateComponentVisibility pairs. GetPartNumber works
 * out the BOM part number from the source chosen by BOMPartNoSource, recursing up the parent chain
 * when that source is the parent configuration.
 */
using System;

namespace PrivaLor.SolidWorks
{
    using System.Collections.Generic;
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;

    /// <summary>
    /// Pairs one component with whether it is shown in a display state, using get-only properties.
    /// The internal constructor means instances are only built inside this assembly, here by
    /// GetDisplayStateComponentVisibility.
    /// </summary>
    public class DisplayStateComponentVisibility
    {
        internal DisplayStateComponentVisibility(AssemblyComponent component, bool isVisible)
        {
            this.Component = component;
            this.IsVisible = isVisible;
        }

        public AssemblyComponent Component { get; }

        public bool IsVisible { get; }

        public override string ToString()
        {
            // Produces the component's own text followed by its state in brackets. For example, a
            // hidden component whose text is A gives "A [Hidden]".
            return $"{this.Component} [{(this.IsVisible ? "Visible" : "Hidden")}]";
        }
    }

    public class ModelConfiguration : SolidWorksObject<Configuration>
    {
        /// <summary>
        /// Holds the wrapper returned by CustomPropertyManager and stays null until that property
        /// is first read.
        /// </summary>
        private ModelCustomPropertyManager _customPropertyManager;

        public ModelConfiguration(IConfiguration configuration)
            : base((Configuration)configuration)
        {
        }

        public ModelConfiguration(Configuration configuration)
            : base(configuration)
        {
        }

        public bool AddRebuildSaveMark
        {
            get { return _baseObject.AddRebuildSaveMark; }
            set { _baseObject.AddRebuildSaveMark = value; }
        }

        public string AlternateName
        {
            get { return _baseObject.AlternateName; }
            set { _baseObject.AlternateName = value; }
        }

        public swBOMPartNumberSource_e BOMPartNoSource
        {
            get { return (swBOMPartNumberSource_e)_baseObject.BOMPartNoSource; }
            set { _baseObject.BOMPartNoSource = (int)value; }
        }

        public swChildComponentInBOMOption_e ChildComponentDisplayInBOM
        {
            get { return (swChildComponentInBOMOption_e)_baseObject.ChildComponentDisplayInBOM; }
            set { _baseObject.ChildComponentDisplayInBOM = (int)value; }
        }

        public string Comment
        {
            get { return _baseObject.Comment; }
            set { _baseObject.Comment = value; }
        }

        public ModelCustomPropertyManager CustomPropertyManager
        {
            get
            {
                // Creates the wrapper on first access only, so every later read returns the same
                // ModelCustomPropertyManager instance instead of a new wrapper each time.
                this._customPropertyManager = this._customPropertyManager ?? new ModelCustomPropertyManager(this._baseObject.CustomPropertyManager);

                return this._customPropertyManager;
            }
        }

        public string Description
        {
            get { return _baseObject.Description; }
            set { _baseObject.Description = value; }
        }

        public bool LargeDesignReviewMark
        {
            get { return _baseObject.LargeDesignReviewMark; }
            set { _baseObject.LargeDesignReviewMark = value; }
        }

        public bool Lock
        {
            get { return _baseObject.Lock; }
            set { _baseObject.Lock = value; }
        }

        public string Name
        {
            get { return _baseObject.Name; }
            set { _baseObject.Name = value; }
        }

        public bool NeedsRebuild
        {
            get { return _baseObject.NeedsRebuild; }
        }

        public bool SuppressNewComponentModels
        {
            get { return _baseObject.SuppressNewComponentModels; }
            set { _baseObject.SuppressNewComponentModels = value; }
        }

        public bool SuppressNewFeatures
        {
            get { return _baseObject.SuppressNewFeatures; }
            set { _baseObject.SuppressNewFeatures = value; }
        }

        public swConfigurationType_e Type
        {
            get { return (swConfigurationType_e)_baseObject.Type; }
        }

        public bool UseAlternateNameInBOM
        {
            get { return _baseObject.UseAlternateNameInBOM; }
            set { _baseObject.UseAlternateNameInBOM = value; }
        }

        public bool UserDescriptionInBOM
        {
            get { return _baseObject.UseDescriptionInBOM; }
            set { _baseObject.UseDescriptionInBOM = value; }
        }

        public bool ApplyDisplayState(string name)
        {
            return _baseObject.ApplyDisplayState(name);
        }

        public bool CopyDisplayStateFromConfiguration(ModelConfiguration configuration, string displayStateName)
        {
            // The configuration argument must not be null, because its COMObject is read directly
            // before SolidWorks is called.
            return _baseObject.CopyDisplayStateFromConfiguration(configuration.COMObject, displayStateName);
        }

        public bool CreateDisplayState(string name)
        {
            return _baseObject.CreateDisplayState(name);
        }

        public bool DeleteDisplayState(string name)
        {
            return _baseObject.DeleteDisplayState(name);
        }

        public List<ModelConfiguration> GetChildren()
        {
            // The SolidWorks result is cast with as, so anything that is not an array reaches the
            // helper as null. The helper turns the Configuration elements into a list of
            // ModelConfiguration.
            return Helpers.GetArrayAsList<Configuration, ModelConfiguration>(_baseObject.GetChildren() as System.Array);
        }

        public int GetChildrenCount()
        {
            return _baseObject.GetChildrenCount();
        }

        public List<DisplayStateComponentVisibility> GetDisplayStateComponentVisibility(string name, bool onlyHiddenComponents, bool topLevelOnly)
        {
            // One call returns the visibility codes as its result and the matching components
            // through the out parameter. Both arrays are turned into lists so they can be paired
            // by index.
            var visibility = Helpers.GetArrayAsList<int>(_baseObject.GetDisplayStateComponentVisibility(name, onlyHiddenComponents, topLevelOnly, out object components) as System.Array);
            var componentList = Helpers.GetArrayAsList<Component2, AssemblyComponent>(components as System.Array);

            // The pairing relies on the two lists lining up element for element, so a length
            // mismatch throws instead of producing wrongly matched entries.
            if (visibility.Count != componentList.Count)
            {
                throw new InvalidOperationException("Mismatched number of components and visibility states returned");
            }

            var returnValue = new List<DisplayStateComponentVisibility>();

            for (int i = 0; i < visibility.Count; i++)
            {
                // Only a code of exactly 1 counts as visible, and any other code is stored as
                // hidden. For example, codes [1, 0] with components [A, B] give A visible and B
                // hidden.
                returnValue.Add(new DisplayStateComponentVisibility(componentList[i], visibility[i] == 1));
            }

            return returnValue;
        }

        public List<string> GetDisplayStates()
        {
            return Helpers.GetArrayAsList<string>(_baseObject.GetDisplayStates() as System.Array);
        }

        public int GetDisplayStatesCount()
        {
            return _baseObject.GetDisplayStatesCount();
        }

        public int GetID()
        {
            return _baseObject.GetID();
        }

        public ModelConfiguration GetParent()
        {
            Configuration parent = _baseObject.GetParent();

            return parent == null ? null : new ModelConfiguration(parent);
        }

        public AssemblyComponent GetRootComponent(bool resolve = true)
        {
            // Uses GetRootComponent3 with the resolve flag, which defaults to true here. A null
            // root yields null.
            IComponent2 root = _baseObject.GetRootComponent3(resolve);

            return root == null ? null : new AssemblyComponent(root);
        }

        public ModelScene GetScene()
        {
            SWScene scene = _baseObject.GetScene();

            return scene == null ? null : new ModelScene(scene);
        }

        public bool IsDerived()
        {
            return _baseObject.IsDerived();
        }

        public bool IsDirty()
        {
            return _baseObject.IsDirty();
        }

        public bool IsLoaded()
        {
            return _baseObject.IsLoaded();
        }

        public bool RenameDisplayState(string name, string newName)
        {
            return _baseObject.RenameDisplayState(name, newName);
        }

        public bool Select(bool append, ModelSelectData selectData = null)
        {
            // When no select data is given, null is passed to Select2.
            return _baseObject.Select2(append, selectData?.COMObject);
        }

        public string GetPartNumber(Model model)
        {
            switch (this.BOMPartNoSource)
            {
                case swBOMPartNumberSource_e.swPartNumberSource_Document:
                    return model.FileName;

                case swBOMPartNumberSource_e.swPartNumberSource_ConfigurationName:
                    return this.Name;

                case swBOMPartNumberSource_e.swPartNumberSource_ParentConfigurationName:
                    // Recurses into the parent configuration with the same model, so the parent's
                    // own source decides the result. For example, if the parent's source is the
                    // configuration name and the parent is named Default, the child returns
                    // Default. A configuration with no parent gives an empty string.
                    return this.GetParent()?.GetPartNumber(model) ?? string.Empty;

                case swBOMPartNumberSource_e.swPartNumberSource_CustomPropertyValue:
                    // The alternate name is treated as syntax and evaluated against this
                    // configuration through the model's EvaluateSyntax, rather than returned as
                    // plain text.
                    return model.EvaluateSyntax(this.AlternateName, this);

                default:
                    // Any source value not handled above, including unnamed integer codes, gives
                    // an empty string.
                    return string.Empty;
            }
        }

        public sw3DExperienceCfgType_e Get3DExperienceType()
        {
            // The integer code is cast to sw3DExperienceCfgType_e without checking that it is a
            // named value.
            return (sw3DExperienceCfgType_e)_baseObject.Get3DExperienceType();
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
