/*
 * Wraps a SolidWorks FeatureFolder and filters the features it holds by a COM type T. Both filter
 * methods first test the ModelFeature wrappers themselves against T. Only when none match do they
 * test each feature's specific feature object instead. The folder's Feature view is made by
 * casting the folder object itself, is kept after its first use, and supplies the name that
 * ToString shows.
 */
using System.Linq;
using SolidWorks.Interop.sldworks;
using System.Collections.Generic;
using Array = System.Array;

namespace PrivaLor.SolidWorks
{
    public class ModelFeatureFolder : SolidWorksObject<FeatureFolder>
    {
        public ModelFeatureFolder(IFeatureFolder featureFolder) : base((FeatureFolder) featureFolder)
        {
        }

        public ModelFeatureFolder(FeatureFolder featureFolder) : base(featureFolder)
        {
        }

        private ModelFeature _modelFeature;
        /// <summary>
        /// Casts the same COM object to Feature and keeps the wrapper after its first use.
        /// </summary>
        public ModelFeature ModelFeature => _modelFeature ?? (_modelFeature = new ModelFeature((Feature) _baseObject));

        public List<TResult> GetSpecificFeatures<T, TResult>() where T : class where TResult : SolidWorksObject<T>
        {
            var features = GetFeatures();

            var featureWrapperObjects = new List<TResult>();
            var matchingFeatures = features.Where(f => f is T).ToList();
            // When any wrapper is itself a T, only those are wrapped and returned, and the
            // specific-feature path below never runs.
            if (matchingFeatures.Any())
            {
                foreach (var feature in matchingFeatures)
                {
                    var objectToAdd = Helpers.CreateInstance<T, TResult>(feature as T);
                    featureWrapperObjects.Add(objectToAdd);
                }

                return featureWrapperObjects;
            }

            // Fallback path: GetSpecificFeature2 is called twice for each kept feature, once for
            // the type test and once for the cast.
            var specificFeatures = features.Where(f => f.COMObject.GetSpecificFeature2() is T).Select(f => (T) f.COMObject.GetSpecificFeature2()).ToList();
            foreach (var specificFeature in specificFeatures)
            {
                var objectToAdd = Helpers.CreateInstance<T, TResult>(specificFeature);
                featureWrapperObjects.Add(objectToAdd);
            }

            return featureWrapperObjects;
        }

        public List<ModelFeature> GetFeatures<T>() where T : class
        {
            var features = GetFeatures();

            var matchingFeatures = features.Where(f => f is T);
            // Uses the same two-stage rule as GetSpecificFeatures, but returns the matching
            // ModelFeature wrappers themselves instead of wrapping their specific features.
            return matchingFeatures.Any()
                ? matchingFeatures.ToList()
                : features.Where(f => f.COMObject.GetSpecificFeature2() is T).ToList();
        }

        public List<ModelFeature> GetFeatures() =>
            (_baseObject.GetFeatures() as Array).GetArrayAsList<Feature, ModelFeature>();

        public override string ToString()
        {
            return ModelFeature.ToString();
        }
    }
}
