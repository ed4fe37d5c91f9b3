/*
 * Wraps a SolidWorks Feature COM object so callers get typed wrappers and lists instead of raw
 * objects and arrays. Navigation methods for the next feature, sub-features, owner, texture and
 * specific feature wrap whatever the API returns in a new object, or give null when there is
 * nothing, so a walk stops on null. Array results go through GetArrayAsList, and typed definitions
 * or specific features are wrapped with Helpers.CreateInstance. Material, suppression and removal
 * calls pass a configuration option as an int plus an optional array of configuration names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class ModelFeature : SolidWorksObject<Feature>
    {
        public ModelFeature(IFeature feature) : base((Feature) feature)
        {
        }

        public ModelFeature(Feature feature) : base(feature)
        {
        }

        private ModelCustomPropertyManager _customPropertyManager;
        /// <summary>
        /// Built on first read and kept in the field, so every later read returns the same wrapper
        /// around the base object's property manager.
        /// </summary>
        public ModelCustomPropertyManager CustomPropertyManager => _customPropertyManager ?? (_customPropertyManager = new ModelCustomPropertyManager(_baseObject.CustomPropertyManager));

        public string Name
        {
            get => _baseObject.Name;
            set => _baseObject.Name = value;
        }

        /// <summary>
        /// Casts the raw int from the API straight to the enum, with no range check.
        /// </summary>
        public swVisibilityState_e Visible =>
            (swVisibilityState_e) _baseObject.Visible;

        public bool ExcludeFromCutList
        {
            get => _baseObject.ExcludeFromCutList;
            set => _baseObject.ExcludeFromCutList = value;
        }

        public string CreatedBy =>
            _baseObject.CreatedBy;

        public string DateCreated =>
            _baseObject.DateCreated;

        public string DateModified =>
            _baseObject.DateModified;

        public bool HasMaterialPropertyValues()
        {
            return _baseObject.HasMaterialPropertyValues();
        }

        public List<ModelFeature> GetChildren() =>
            (_baseObject.GetChildren() as Array).GetArrayAsList<Feature, ModelFeature>();

        /// <summary>
        /// Yields null after the last feature, and also when the returned object is not an
        /// IFeature, which ends a caller's loop.
        /// </summary>
        public ModelFeature GetNextFeature() =>
            _baseObject.GetNextFeature() is IFeature next
                ? new ModelFeature(next)
                : null;

        public List<ModelFeature> GetSubFeatures()
        {
            var subFeatures = new List<ModelFeature>();
            // Starts at the first sub-feature and follows each wrapper's own GetNextSubFeature
            // until it yields null; with no sub-features the list comes back empty.
            for (var sub = GetFirstSubFeature(); sub != null; sub = sub.GetNextSubFeature())
            {
                subFeatures.Add(sub);
            }

            return subFeatures;
        }

        public ModelFeature GetFirstSubFeature()
        {
            return _baseObject.GetFirstSubFeature() is IFeature feature
                ? new ModelFeature(feature)
                : null;
        }

        public ModelFeature GetNextSubFeature()
        {
            return _baseObject.GetNextSubFeature() is IFeature feature
                ? new ModelFeature(feature)
                : null;
        }

        public ModelFeature GetOwnerFeature()
        {
            var feature = _baseObject.GetOwnerFeature();
            return feature == null ? null : new ModelFeature(feature);
        }

        public string GetFeatureTypeName()
        {
            // When GetTypeName2 reports "ICE", compared ignoring case, the result comes from
            // GetTypeName instead; every other value of GetTypeName2 is returned as is.
            return _baseObject.GetTypeName2().Equals("ICE", StringComparison.OrdinalIgnoreCase)
                ? _baseObject.GetTypeName()
                : _baseObject.GetTypeName2();
        }

        public List<ModelFace> GetFaces() =>
            (_baseObject.GetFaces() as Array).GetArrayAsList<Face2, ModelFace>();

        public List<ModelDisplayDimension> GetDisplayDimensions()
        {
            var displayDimension = _baseObject.GetFirstDisplayDimension() as IDisplayDimension;
            var displayDimensions = new List<ModelDisplayDimension>();
            // The API steps through display dimensions by taking the previous one back as input,
            // so each wrapped item feeds the next call; the loop stops at null or at any result
            // that is not an IDisplayDimension.
            while (displayDimension != null)
            {
                displayDimensions.Add(new ModelDisplayDimension(displayDimension));
                displayDimension = _baseObject.GetNextDisplayDimension(displayDimension) as IDisplayDimension;
            }

            return displayDimensions;
        }

        public bool Select(bool append, int mark = 0)
        {
            return _baseObject.Select2(append, mark);
        }

        public T GetSpecificFeature<T>() where T : class
        {
            // For a reference type T, a specific feature of any other type gives null rather than
            // an exception.
            return _baseObject.GetSpecificFeature2() is T specificFeature ? specificFeature : default(T);
        }

        /// <summary>
        /// Like the single-type overload, but a matching object is wrapped in TResult through
        /// Helpers.CreateInstance; a mismatch gives null.
        /// </summary>
        public TResult GetSpecificFeature<T, TResult>() where T : class where TResult : SolidWorksObject<T>
        {
            return _baseObject.GetSpecificFeature2() is T specificFeature
                ? Helpers.CreateInstance<T, TResult>(specificFeature)
                : null;
        }

        public ModelTexture GetTexture(string configurationName)
        {
            var texture = _baseObject.GetTexture(configurationName);
            return texture == null ? null : new ModelTexture(texture);
        }

        public T GetDefinition<T>() where T : class
        {
            return _baseObject.GetDefinition() is T definition ? definition : default(T);
        }

        public TResult GetDefinition<T, TResult>() where T : class where TResult : SolidWorksObject<T>
        {
            return _baseObject.GetDefinition() is T definition
                ? Helpers.CreateInstance<T, TResult>(definition)
                : null;
        }

        public bool ModifyDefinition<T>(T featureData, Model topLevelDocument, AssemblyComponent component = null)
            where T : class
        {
            // Library wrappers are unwrapped to their COM object before the API call; any other
            // featureData goes through unchanged, and a null component sends null.
            object comObj;
            if (featureData is ISolidWorksObject swObj)
                comObj = swObj.COMObject;
            else comObj = featureData;
            return _baseObject.ModifyDefinition(comObj, topLevelDocument.COMObject, component?.COMObject);
        }

        /// <summary>
        /// Uses the part's model as the top-level document and passes no component.
        /// </summary>
        public bool ModifyDefinition<T>(T featureData, Part part) where T : class =>
            ModifyDefinition(featureData, part.Model);

        public bool ModifyDefinition<T>(T featureData, Assembly assembly, AssemblyComponent component) where T : class =>
            ModifyDefinition(featureData, assembly.Model, component);

        public int GetCreatedVersion() =>
            _baseObject.GetCreatedVersion();

        public string GetCreatedReleaseName()
        {
            // Only the release name is returned; the out value is thrown away.
            return ModelVersionHistory.GetSolidWorksReleaseName(GetCreatedVersion(), out var _);
        }

        public int GetModifiedVersion() =>
            _baseObject.GetModifiedVersion();

        public string GetModifiedReleaseName()
        {
            return ModelVersionHistory.GetSolidWorksReleaseName(GetModifiedVersion(), out var _);
        }

        public List<MaterialPropertyValues> GetMaterialPropertyValues(swInConfigurationOpts_e configurationOption,
            List<string> configurationNames = null)
        {
            var materialPropertyArray = _baseObject.GetMaterialPropertyValues2((int) configurationOption,
                configurationNames?.ToArray()) as double[];
            // A null result, or any result that is not a double array, gives null rather than an
            // empty list.
            if (materialPropertyArray == null)
            {
                return null;
            }

            var materialPropertyValuesList = new List<MaterialPropertyValues>();
            // Every material entry takes 9 doubles, and integer division drops a partial group at
            // the end: 20 values give 2 entries, and the last 2 values are ignored.
            var materialInfoCount = materialPropertyArray.Length / 9;
            for (var materialInfoIndex = 0; materialInfoIndex < materialInfoCount; materialInfoIndex++)
            {
                var propertyValues = materialPropertyArray.Skip(materialInfoIndex * 9).Take(9).ToArray();
                // A group whose nine values are all negative becomes a null entry rather than
                // being skipped, so the list keeps one slot per group in order. For example, nine
                // values of -1 give null.
                var materialPropertyValues = propertyValues.All(v => v < 0) ? null : MaterialPropertyValues.FromSolidWorksArray(propertyValues);
                materialPropertyValuesList.Add(materialPropertyValues);
            }

            return materialPropertyValuesList;
        }

        public bool RemoveMaterialProperty(swInConfigurationOpts_e configurationOption,
            List<string> configurationNames = null)
        {
            return _baseObject.RemoveMaterialProperty2((int) configurationOption, configurationNames?.ToArray());
        }

        public void SetMaterialPropertyValues(MaterialPropertyValues materialPropertyValues,
            swInConfigurationOpts_e configurationOption, List<string> configurationNames = null)
        {
            // Rejected here, before the COM call, because the value must be converted with
            // ToSolidWorksArray.
            if (materialPropertyValues == null)
            {
                throw new ArgumentNullException(nameof(materialPropertyValues));
            }

            _baseObject.SetMaterialPropertyValues2(materialPropertyValues.ToSolidWorksArray(),
                (int) configurationOption, configurationNames?.ToArray());
        }

        /// <summary>
        /// Converts the list to an array and hands it to the params overload.
        /// </summary>
        public bool SetSuppression(swFeatureSuppressionAction_e suppressionState,
            swInConfigurationOpts_e configurationOptions, List<string> configurationNames) =>
            SetSuppression(suppressionState, configurationOptions, configurationNames.ToArray());

        public bool SetSuppression(swFeatureSuppressionAction_e suppressionState,
            swInConfigurationOpts_e configurationOptions, params string[] configurationNames) =>
            _baseObject.SetSuppression2((int) suppressionState, (int) configurationOptions,
                configurationNames);

        /// <summary>
        /// Gives one bool per element of the array the API returns, in the API's order.
        /// </summary>
        public List<bool> IsSuppressed(swInConfigurationOpts_e configOption, List<string> configNames = null) =>
            (_baseObject.IsSuppressed2((int) configOption, configNames?.ToArray()) as Array).GetArrayAsList<bool>();

        /// <summary>
        /// Shows the feature's name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
