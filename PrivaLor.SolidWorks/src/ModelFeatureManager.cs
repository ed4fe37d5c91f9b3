using System;
using System.Collections.Generic;
using System.Linq;
using Geo.NET.Geometry;
using Geo.NET.Units;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Wrapper for the FeatureManager object providing easier access to some parameters. <br/>
    /// Access the original object (see <see cref="SolidWorks.Interop.sldworks.FeatureManager"/>) through <see cref="SolidWorksObject{T}.COMObject"/>.
    /// </summary>
    public class ModelFeatureManager : SolidWorksObject<FeatureManager>
    {
        /// <summary>
        /// Cached on first access to Model so that repeated reads reuse one wrapper instead of
        /// building a new one each time.
        /// </summary>
        private Model _model;

        /// <summary>
        /// Casts the interface to the concrete COM class that the base wrapper expects. An object
        /// that is not a FeatureManager throws InvalidCastException here.
        /// </summary>
        public ModelFeatureManager(IFeatureManager featureManager) : base((FeatureManager) featureManager)
        {
        }

        public ModelFeatureManager(FeatureManager featureManager) : base(featureManager)
        {
        }

        #region ModelFeatureManager Parameters

        /// <summary>
        /// A wrapper object for the model that the selected manager is operating on.
        /// </summary>
        public Model Model => _model ?? (_model = new Model(COMObject.Document));

        /// <summary>
        /// Specifies whether the FeatureManager design tree is enabled.
        /// </summary>
        public bool EnableFeatureTree
        {
            // Passes straight through to the COM property. Turning it off is usually paired with
            // turning it back on after a batch of edits.
            get => COMObject.EnableFeatureTree;
            set => COMObject.EnableFeatureTree = value;
        }

        /// <summary>
        /// Specifies whether the FeatureManager design tree is visible.
        /// </summary>
        public bool EnableFeatureTreeWindow
        {
            get => COMObject.EnableFeatureTreeWindow;
            set => COMObject.EnableFeatureTreeWindow = value;
        }

        #endregion

        #region ModelFeatureManager Methods

        /// <summary>
        /// Resolves pending light weight feature definitions.
        /// </summary>
        public void UpdateFeatureTree()
        {
            COMObject.UpdateFeatureTree();
        }

        /// <summary>
        /// Rolls the FeatureManager design tree to a specified feature. This method can also be used to roll forward again to a latter feature in the tree.
        /// </summary>
        /// <param name="rollbackLocation">This location specifies a roll forward or a roll back.</param>
        /// <param name="featureName">Name of the feature in tree to roll to. Pass null to roll forward entire tree. Not used for update all features forward</param>
        /// <returns>True if successful, false if not</returns>
        public bool EditRollback(swMoveRollbackBarTo_e rollbackLocation, string featureName)
        {
            // The enum is cast to int because the interop signature takes a plain integer. The
            // result is the COM call's own success flag, unchanged.
            return COMObject.EditRollback((int) rollbackLocation, featureName);
        }

        /// <summary>
        /// Freezes and unfreezes features from within the FeatureManager design tree. <br/>
        /// This method hides and shows features from within the tree. If the freeze type is not swEndFreeze, features that are below it are frozen, while the rest of the features are unfrozen.
        /// </summary>
        /// <param name="freezeLocation">The freeze/unfreeze location for the features</param>
        /// <param name="featureName">Name of the feature to which the freeze bar is moved</param>
        /// <param name="updateAllConfigs">If true, all configurations are updated</param>
        /// <param name="unlockConfigs">
        ///     If true, all configurations are unlocked.<br/>
        ///     Configurations are not unlocked when false and will keep current state.
        /// </param>
        public bool EditFreeze(swMoveFreezeBarTo_e freezeLocation, string featureName,
            bool updateAllConfigs = true, bool unlockConfigs = true)
        {
            // EditFreeze2 reports its outcome as an integer status rather than a bool. The wrapper
            // maps it so that only 0 counts as success and any other code returns false.
            int status = COMObject.EditFreeze2((int) freezeLocation, featureName,
                updateAllConfigs, unlockConfigs);
            return status == 0;
        }

        /// <summary>
        /// Returns the feature where the freeze bar is located.
        /// </summary>
        /// <returns>The feature that has the freeze bar</returns>
        public ModelFeature GetFreezeLocation()
        {
            var feature = COMObject.GetFreezeLocation();
            // A null from COM, for example when no freeze bar exists, is passed on as null rather
            // than wrapped.
            return feature != null ? new ModelFeature(feature) : null;
        }

        /// <summary>
        /// Creates an object that is used to define a feature by specifying its type.
        /// </summary>
        /// <typeparam name="T">The COM type of the feature data object</typeparam>
        /// <typeparam name="TResult">
        /// The returned type when creating an instance of the type parameter
        /// </typeparam>
        /// <param name="type">feature type to create definition for</param>
        /// <returns>An instance based on the type parameter for a feature</returns>
        /// <seealso cref="SolidWorks.Interop.sldworks.Feature"/>
        public TResult CreateDefinition<T, TResult>(swFeatureNameID_e type) where T : class
            where TResult : SolidWorksObject<T>
        {
            // The raw definition is fetched first so that a failed or mistyped definition gives
            // default(TResult), which is null for a reference type, instead of a wrapper around
            // nothing.
            var result = CreateDefinition<T>(type);
            return result != null ? Helpers.CreateInstance<T, TResult>(result) : default(TResult);
        }

        /// <summary>
        /// Creates an object that is used to define a feature by specifying its type.
        /// </summary>
        /// <typeparam name="T">The COM type of the feature data object</typeparam>
        /// <param name="type">feature type to create definition for</param>
        /// <returns>An instance based on the type parameter for a feature, or null if not successful</returns>
        /// <seealso cref="SolidWorks.Interop.sldworks.Feature"/>
        public T CreateDefinition<T>(swFeatureNameID_e type) where T : class
        {
            // The "as" cast means a definition object of a different COM type yields null rather
            // than an exception.
            return COMObject.CreateDefinition((int) type) as T;
        }

        /// <summary>
        /// Creates a feature from the input specified feature data object.
        /// </summary>
        /// <param name="featureData">The feature data from which to create a feature</param>
        /// <returns>The created feature, or null if unsuccessful</returns>
        public ModelFeature CreateFeature(object featureData)
        {
            // Wrapped data objects are unwrapped here because COM only accepts the underlying
            // interop object. Raw COM objects pass through untouched.
            if (featureData is ISolidWorksObject solidWorksObject)
                featureData = solidWorksObject.COMObject;

            var feature = COMObject.CreateFeature(featureData);
            return feature != null ? new ModelFeature(feature) : null;
        }

        /// <summary>
        /// Builds a blind extrusion from the sketch plane, in one or both directions. depth2 only
        /// matters when singleDirection is false.
        /// </summary>
        public ModelFeature CreateExtrusion(ModelSketch sketch, bool singleDirection,
            bool merge, double depth1, double depth2, string name = null)
        {
            // Checked before use because the sketch's feature must be selected for
            // FeatureExtrusion3 to pick up its profile.
            if (sketch == null) throw new ArgumentNullException("sketch");
            // Replaces the current selection (append = false) with the sketch feature, using mark
            // 0, so that no stale selection is extruded.
            sketch.ModelFeature.Select(false, 0);
            return CreateExtrusion(swStartConditions_e.swStartSketchPlane, singleDirection, false,
                false, merge, depth1, depth2, swEndConditions_e.swEndCondBlind,
                swEndConditions_e.swEndCondBlind, name);
        }

        /// <summary>
        /// Runs the FeatureExtrusion3 call with the options below held fixed. Only the start and
        /// end conditions, directions, merge and depths vary.
        /// </summary>
        private ModelFeature CreateExtrusion(swStartConditions_e startCondition,
            bool singleDirection, bool flipSideToCut, bool flipExtrusionDirection,
            bool merge, double depthOrOffset1, double depthOrOffset2,
            swEndConditions_e endCondition1, swEndConditions_e endCondition2, string name = null)
        {
            // Draft is disabled in both directions, so the draft angles and downToEnd flags below
            // have no effect while this stays false.
            const bool isDraftEnabled = false;
            const bool isDraftEnabled2 = false;
            const bool downToEnd = true;
            const bool downToEnd2 = true;
            const double draftAngle = 10.0;
            const double draftAngle2 = 10.0;
            const bool offsetReverse1 = false;
            const bool offseReverse2 = false;
            const bool flipThinWallLeftRight = false;
            const bool flipThinWallLeftRight2 = false;
            const bool defaultThinWallMirrorDirection = true;
            const bool defaultThinWallMirrorDirection2 = true;
            // Zero thinness together with the thin-wall flags below keeps the result a solid
            // extrusion, not a thin feature.
            const double optionalResultThinness = 0;
            const bool flipStartOffset = false;
            
            // The argument order must match the interop signature exactly. Several neighbouring
            // parameters share a type, so swapping two of them still compiles but produces a
            // different feature.
            var protrusionFeature = COMObject.FeatureExtrusion3(singleDirection, flipSideToCut,
                flipExtrusionDirection, (int) endCondition1, (int) endCondition2, depthOrOffset1, depthOrOffset2,
                isDraftEnabled, isDraftEnabled2, downToEnd, downToEnd2, draftAngle, draftAngle2,
                offsetReverse1, offseReverse2, flipThinWallLeftRight, flipThinWallLeftRight2, merge,
                defaultThinWallMirrorDirection, defaultThinWallMirrorDirection2, (int) startCondition,
                optionalResultThinness, flipStartOffset);

            // A null return means the extrusion could not be built, for instance because nothing
            // usable was selected. That is reported as null, not as an exception.
            if (protrusionFeature == null) return null;
            // The software's default name is kept when name is null, empty or only whitespace.
            if (!string.IsNullOrWhiteSpace(name))
                protrusionFeature.Name = name;
            return new ModelFeature(protrusionFeature);
        }

        /// <summary>
        /// Sweeps the profile and path already selected in the model. The caller must make that
        /// selection beforehand, because this method selects nothing itself.
        /// </summary>
        public ModelFeature CreateSweep(string name = "", bool mergeResult = true)
        {
            const bool reverseDirection = false;
            const bool reverseTwistDirection = false;
            const int orientationOrTwistType = 0;
            const bool useCustomProfile = false;
            const bool useThinFeature = false;
            const int thinWallType = 0;
            const int twistControlType = 0;
            const int keepTangency = 0;
            const double thin1Thickness = 0;
            const double accuracy = 0;
            const bool closed = false;
            const bool preserveSection = true;
            const double rotateValue = 0;
            const bool keepNormalConstant = true;
            const bool thinFromEnds2 = true;
            const double thin2Thickness = 0;
            const int keepTangentSection = 0;
            // Set to false so that the selected sketch profile is used rather than a generated
            // circle. With this false, the accuracy argument below is not read as a diameter.
            const bool customCircularProfile = false;


            // The final argument is passed as a literal 0, and accuracy holds the place that the
            // circular variant fills with the diameter.
            var sweepFeature = COMObject.InsertProtrusionSwept4(reverseDirection, reverseTwistDirection,
                orientationOrTwistType, useCustomProfile, useThinFeature, thinWallType, twistControlType,
                closed, thin1Thickness, thin2Thickness, keepTangency, keepTangentSection, mergeResult,
                preserveSection, keepNormalConstant, rotateValue, thinFromEnds2, customCircularProfile,
                accuracy, 0);

            if (sweepFeature == null) return null;
            if (!string.IsNullOrWhiteSpace(name))
                sweepFeature.Name = name;
            return new ModelFeature(sweepFeature);
        }

        /// <summary>
        /// Sweeps a circular profile of the given diameter along the selected path, so only the
        /// path has to be selected.
        /// </summary>
        public ModelFeature CreateCircularSweep(double diameter, string name = "", bool mergeResult = true)
        {
            // Zero and negative values are rejected before any COM call, because a circular
            // profile needs a positive diameter.
            if (diameter <= 0)
                throw new ArgumentOutOfRangeException("diameter", "diameter should be greater than 0");

            const bool reverseDirection = false;
            const bool reverseTwistDirection = false;
            const int orientationOrTwistType = 0;
            const bool useCustomProfile = false;
            const bool useThinFeature = false;
            const int thinWallType = 0;
            const int twistControlType = 0;
            const int keepTangency = 0;
            const double thin1Thickness = 0;
            const bool closed = false;
            const bool preserveSection = true;
            const double rotateValue = 0;
            const bool keepNormalConstant = true;
            const bool thinFromEnds2 = true;
            const double thin2Thickness = 0;
            // Set to true so that the software builds the circular profile itself from the
            // diameter passed in the accuracy position below.
            const bool customCircularProfile = true;
            const int keepTangentSection = 0;

            // This call is identical to CreateSweep except for customCircularProfile and the
            // diameter argument. Keep the two in step when changing either one.
            var sweepFeature = COMObject.InsertProtrusionSwept4(reverseDirection, reverseTwistDirection,
                orientationOrTwistType, useCustomProfile, useThinFeature, thinWallType, twistControlType,
                closed, thin1Thickness, thin2Thickness, keepTangency, keepTangentSection, mergeResult,
                preserveSection, keepNormalConstant, rotateValue, thinFromEnds2, customCircularProfile,
                diameter,0);

            if (sweepFeature == null) return null;
            if (!string.IsNullOrWhiteSpace(name))
                sweepFeature.Name = name;
            return new ModelFeature(sweepFeature);
        }

        /// <summary>
        /// Lofts through the profiles currently selected. The thin-wall thicknesses are only used
        /// when isThinBody is true, and the tangent lengths only when the matching tangency is not
        /// None.
        /// </summary>
        public ModelFeature CreateLoft(bool closed, bool keepTangency, bool merge,
            swGuideCurveInfluence_e guideCurveInfluence = swGuideCurveInfluence_e.swGuideCurveInfluenceNextGuide,
            bool forceNonRational = false, bool isThinBody = false, double thickness1 = 0,
            double thickness2 = 0, ThinWallTypeE thinWallType = ThinWallTypeE.OneDirection,
            LoftTangencyTypeE startTangency = LoftTangencyTypeE.None, double startTangentLength = 0,
            bool startTangentDirection = true, LoftTangencyTypeE endTangency = LoftTangencyTypeE.None,
            double endTangentLength = 0, bool endTangentDirection = true, double tesselationToleranceFactor = 1)
        {
            // With feature scope turned off and autoSelect set to true, the result affects all
            // bodies rather than a chosen subset.
            const bool useFeatScope = false;
            const bool autoSelect = true;

            // The tangency and thin-wall enums are cast to short because that is the width the
            // interop signature declares.
            var feature = COMObject.InsertProtrusionBlend2(closed, keepTangency, forceNonRational,
                tesselationToleranceFactor, (short) startTangency, (short) endTangency, startTangentLength,
                endTangentLength, startTangentDirection, endTangentDirection, isThinBody, thickness1, thickness2,
                (short) thinWallType, merge, useFeatScope, autoSelect, (int) guideCurveInfluence);

            return feature != null ? new ModelFeature(feature) : null;
        }

        /// <summary>
        /// Creates a feature folder in the active document.
        /// </summary>
        /// <param name="name">The name of the folder to create</param>
        /// <param name="addCurrentSelections">If true, adds current selections to the folder</param>
        /// <returns>The created feature folder, or null if not created</returns>
        public ModelFeatureFolder CreateFeatureFolder(string name, bool addCurrentSelections)
        {
            // A blank name is rejected up front because the folder is renamed straight after it is
            // inserted.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            // A folder that contains the current selection wraps the selected features. Otherwise
            // an empty folder is inserted at the current position.
            var type = addCurrentSelections
                ? swFeatureTreeFolderType_e.swFeatureTreeFolder_Containing
                : swFeatureTreeFolderType_e.swFeatureTreeFolder_EmptyBefore;

            var feature = COMObject.InsertFeatureTreeFolder2((int) type);
            if (feature == null) return null;
            // The name is assigned after creation because the insert call takes no name argument.
            // A clash with an existing name is left to the software.
            feature.Name = name;
            // The folder object is obtained through GetSpecificFeature2 on the tree feature. A
            // result of another type makes this cast throw.
            return new ModelFeatureFolder((IFeatureFolder) feature.GetSpecificFeature2());
        }

        /// <summary>
        /// Each SaveBody pairs a body with its output path. The two arrays built below must stay
        /// the same length and in the same order for the COM call to match them.
        /// </summary>
        public ModelFeature CreateSaveBodyFeature(List<SaveBody> bodies, string assemblySaveFilePath,
            bool consumeBody, bool copyCustomProperties, out ModelSaveBodyFeatureData featureData)
        {
            // Selected in list order. A null bodies list, or a null Body on an item, throws here.
            var swBodies = bodies.Select(b => b.Body.COMObject).ToArray();
            var savePaths = bodies.Select(b => b.SaveFilePath).ToArray();

            var feature = COMObject.CreateSaveBodyFeature(swBodies, savePaths,
                assemblySaveFilePath, consumeBody, copyCustomProperties);

            // The out parameter is set before the checks below so that every return path leaves it
            // assigned. It stays null on failure.
            featureData = null;

            // The COM call returns object, and anything that is not a feature, including null, is
            // treated as failure.
            if (!(feature is IFeature)) return null;
            var modelFeature = new ModelFeature((IFeature) feature);
            featureData = modelFeature.GetDefinition<SaveBodyFeatureData, ModelSaveBodyFeatureData>();
            var previousCopyCustomProperties = featureData.CopyCustomProperties;
            featureData.CopyCustomProperties = copyCustomProperties;
            // The definition is written back to the model so that the changed settings take effect
            // on the new feature.
            modelFeature.ModifyDefinition(featureData, Model, null);
            return modelFeature;
        }

        public bool MakeStyledCurves(double tolerance, bool deleteGeometry)
        {
            // The option value is chosen between the two literal codes according to
            // deleteGeometry. The codes are forwarded as they are.
            return COMObject.MakeStyledCurves2(tolerance, deleteGeometry ? 11 : 1);
        }

        public ModelReferencePlane InsertRefPlane(swRefPlaneReferenceConstraints_e firstConstraint,
            double firstConstraintAngleOrDistance, swRefPlaneReferenceConstraints_e secondConstraint,
            double secondConstraintAngleOrDistance, swRefPlaneReferenceConstraints_e thirdConstraint,
            double thirdConstraintAngleOrDistance)
        {
            // The constraint enums are cast to int for the interop call. An empty or non-plane
            // result becomes null through the "as" cast.
            var referencePlane = COMObject.InsertRefPlane((int) firstConstraint, firstConstraintAngleOrDistance,
                (int) secondConstraint, secondConstraintAngleOrDistance,
                (int) thirdConstraint, thirdConstraintAngleOrDistance) as RefPlane;
            return referencePlane != null ? new ModelReferencePlane(referencePlane) : null;
        }

        public List<ModelReferencePoint> InsertReferencePoint(swRefPointType_e pointType,
            swRefPointAlongCurveType_e alongCurveType, double distanceOrPercentage, int numberOfPoints)
        {
            // One call can create several points, so the result is treated as an array.
            var feature = COMObject.InsertReferencePoint((int) pointType, (int) alongCurveType,
                distanceOrPercentage, numberOfPoints);
            // A null or non-array result is passed to the helper as null.
            var features = Helpers.GetArrayAsList<Feature, ModelFeature>(feature as Array);
            // Items are mapped with null propagation, so a missing feature gives a null entry
            // rather than being dropped. The list's length and order follow the array.
            return features.Select(f => f?.GetSpecificFeature<RefPoint, ModelReferencePoint>()).ToList();
        }

        /// <summary>
        /// Creates a single point with evenly distributed placement, a 0 distance and a count of 1,
        /// and returns the first point or null.
        /// </summary>
        public ModelReferencePoint InsertReferencePoint(swRefPointType_e pointType)
        {
            return InsertReferencePoint(pointType, swRefPointAlongCurveType_e.swRefPointAlongCurveEvenlyDistributed,
                0, 1).FirstOrDefault();
        }

        /// <summary>
        /// The angles are cast to double and passed in Z, Y, X order, which reverses the parameter
        /// order of this method. Keep that order when editing the call.
        /// </summary>
        public ModelFeature InsertMoveCopyBody(Vector3D translation, double translationDistance,
            Point3D rotationPoint, Angle rotateAngleX, Angle rotateAngleY, Angle rotateAngleZ,
            bool inMillimeters, bool makeCopy, int numberOfCopies = 1)
        {
            // The API works in metres, so millimetre input is scaled by 1/1000 first. For example,
            // a distance of 25 mm becomes 0.025. The angles are not scaled.
            if (inMillimeters)
            {
                translation /= 1000;
                rotationPoint /= 1000;
                translationDistance /= 1000;
            }

            var feature = COMObject.InsertMoveCopyBody2(translation.I, translation.J, translation.K,
                translationDistance, rotationPoint.X, rotationPoint.Y, rotationPoint.Z,
                (double) rotateAngleZ, (double) rotateAngleY, (double) rotateAngleX,
                makeCopy, numberOfCopies);

            // A null feature means the move or copy failed, and the rollback below is skipped.
            if (feature == null) return null;

            var moveCopyFeature = new ModelFeature(feature);
            // Moves the rollback bar to just after the new feature so that later features are
            // inserted after it. The result of this call is not checked.
            EditRollback(swMoveRollbackBarTo_e.swMoveRollbackBarToAfterFeature, moveCopyFeature.Name);
            return moveCopyFeature;
        }

        /// <summary>
        /// Gets a list of specific features - features that contain an object created using
        /// GetSpecificFeature2 that is of the corresponding type to the input T.
        /// For more details on what types of objects are returned, look at the documentation for
        /// GetSpecificFeature2.
        /// </summary>
        /// <param name="topLevelOnly">
        /// If true, returns only the features that are at the top level of the tree.
        /// </param>
        /// <param name="ordered">If true, returns the features in order</param>
        /// <param name="preventDuplicates">If true, removes duplicates while enumerating the features</param>
        /// <typeparam name="T">The COM object type that the features contains</typeparam>
        /// <typeparam name="TResult">
        /// The returned type when creating an instance of the COM object's type
        /// </typeparam>
        /// <returns>A list of specific features</returns>
        public List<TResult> GetSpecificFeatures<T, TResult>(bool topLevelOnly, bool ordered = false, 
            bool preventDuplicates = false) where T : class where TResult : SolidWorksObject<T>
        {
            // Every feature is fetched once and then filtered, so the cost grows with the size of
            // the whole tree.
            var features = GetAllFeatures(topLevelOnly, ordered, preventDuplicates);
            var results = new List<TResult>();

            // Wrappers that already are T are preferred. Once any of them match, the
            // GetSpecificFeature fallback below is skipped entirely, even for features that would
            // only match through it.
            var derivedFeatures = features.Where(f => f is T);
            if (derivedFeatures.Any())
            {
                foreach (var derivedFeature in derivedFeatures)
                {
                    results.Add(Helpers.CreateInstance<T, TResult>(derivedFeature as T));
                }

                return results;
            }

            // Fallback that unwraps each feature's specific object and drops features whose object
            // is not T.
            return features.Select(f => f.GetSpecificFeature<T, TResult>()).Where(f => f != null).ToList();
        }

        /// <summary>
        /// Gets a list of specific features - features that contain an object created using
        /// GetSpecificFeature2 that is of the corresponding type to the input T.
        /// For more details on what types of objects are returned, look at the documentation for
        /// GetSpecificFeature2.
        /// </summary>
        /// <param name="topLevelOnly">
        /// If true, returns only the features that are at the top level of the tree.
        /// </param>
        /// <param name="ordered">
        /// If true, returns the features in order.
        /// </param>
        /// <param name="preventDuplicates">If true, removes duplicates while enumerating the features</param>
        /// <typeparam name="T">The COM object type that the features contains</typeparam>
        /// <returns>A list of features</returns>
        public List<ModelFeature> GetFeatures<T>(bool topLevelOnly, bool ordered = false, 
            bool preventDuplicates = false) where T : class
        {
            var features = GetAllFeatures(topLevelOnly, ordered, preventDuplicates);

            // Same two-stage rule as in GetSpecificFeatures: direct matches win, and only if there
            // are none does the GetSpecificFeature2 test below run.
            var results = features.Where(f => f is T);
            if (results.Any())
                return results.ToList();

            return features.Where(f => (f.COMObject.GetSpecificFeature2() as T) != null).ToList();
        }

        /// <summary>
        /// Gets a list of all the features on the model, can filter to get only the features
        /// that are at the top level of the FeatureManager tree.
        /// </summary>
        /// <param name="topLevelOnly">If true, only returns the top level features</param>
        /// <param name="ordered">
        /// If true, returns the features in the order of the document.
        /// Significantly slower when true.
        /// False by default.
        /// </param>
        /// <param name="preventDuplicates">
        /// If true, sub-features and following features that are already in the list are skipped
        /// while enumerating the features.
        /// Only valid when ordered is true.
        /// False by default.
        /// </param>
        /// <returns>A list of all the features that the model has</returns>
        public List<ModelFeature> GetAllFeatures(bool topLevelOnly, bool ordered = false,
            bool preventDuplicates = false)
        {
            // The ordered walk follows the tree link by link, which costs one COM round trip per
            // node. The unordered branch fetches everything in a single array call.
            if (ordered)
            {
                var modelFeature = Model.FirstFeature();
                var list = new List<ModelFeature>();
                while (modelFeature != null)
                {
                    list.Add(modelFeature);
                    if (!topLevelOnly)
                    {
                        var subFeature = modelFeature.GetFirstSubFeature();
                        while (subFeature != null)
                        {
                            // Duplicates are detected by the list's equality check on
                            // ModelFeature. Each Contains call is a linear scan, so the walk is
                            // quadratic in the number of features.
                            if (!preventDuplicates || !list.Contains(subFeature))
                                list.Add(subFeature);
                            subFeature = subFeature.GetNextSubFeature();
                        }
                    }
                    modelFeature = modelFeature.GetNextFeature();
                    // Skips any top-level features that were already added, so a feature seen
                    // earlier as a sub-feature is not listed twice.
                    if (preventDuplicates)
                        while (modelFeature != null && list.Contains(modelFeature))
                            modelFeature = modelFeature.GetNextFeature();
                }
                
                return list;
            }

            // A null or non-array result from GetFeatures is handed to the helper as null.
            // preventDuplicates is ignored on this path.
            return Helpers.GetArrayAsList<Feature, ModelFeature>(COMObject.GetFeatures(topLevelOnly) as Array);
        }

        /// <summary>
        /// Gets all features on the model that match their type name successful
        /// </summary>
        /// <param name="topLevelOnly">If true, only returns features at the top of the tree</param>
        /// <param name="instant3D">Only returns features that are instant3D</param>
        /// <param name="typeName">The type name to filter for, ie. FeatLast</param>
        /// <param name="ordered">
        /// If true, returns the features in the order of the document.
        /// Significantly slower when true.
        /// False by default.
        /// </param>
        /// <param name="preventDuplicates">
        /// If true, removes duplicates while enumerating the features.
        /// Only valid when ordered is true.
        /// False by default.
        /// </param>
        /// <returns>A list of features that matched all conditions</returns>
        public List<ModelFeature> GetAllFeatures(bool topLevelOnly, bool instant3D, string typeName,
            bool ordered = false, bool preventDuplicates = false)
        {
            var features = GetAllFeatures(topLevelOnly, ordered, preventDuplicates);

            // In instant3D mode only features whose GetTypeName2 is "ICE" are kept, and typeName
            // is then matched against GetTypeName instead of GetTypeName2. All comparisons ignore
            // case.
            if (instant3D)
                features = features.Where(f => f.COMObject.GetTypeName2().Equals("ICE", StringComparison.OrdinalIgnoreCase))
                    .Where(f => f.COMObject.GetTypeName().Equals(typeName, StringComparison.OrdinalIgnoreCase)).ToList();
            else
                features = features.Where(f => f.COMObject.GetTypeName2().Equals(typeName, StringComparison.OrdinalIgnoreCase)).ToList();

            return features;
        }

        /// <summary>
        /// Gets all features on the model that match their type name successful
        /// </summary>
        /// <param name="topLevelOnly">If true, only returns features at the top of the tree</param>
        /// <param name="typeName">The type name to filter for, ie. FeatLast</param>
        /// <param name="ordered">
        /// If true, returns the features in the order of the document.
        /// Significantly slower when true.
        /// False by default.
        /// </param>
        /// <param name="preventDuplicates">
        /// If true, removes duplicates while enumerating the features.
        /// Only valid when ordered is true.
        /// False by default.
        /// </param>
        /// <returns>A list of features that matched all conditions</returns>
        public List<ModelFeature> GetAllFeatures(bool topLevelOnly, string typeName, 
            bool ordered = false, bool preventDuplicates = false)
        {
            // This overload compares typeName against the wrapper's GetFeatureTypeName, not
            // against the raw COM type names used in the overload above.
            return GetAllFeatures(topLevelOnly, ordered, preventDuplicates)
                .Where(f => f.GetFeatureTypeName().Equals(typeName, StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        public List<ModelFeature> GetAllFeatures(bool topLevelOnly, List<string> typeNames,
            bool ordered = false, bool preventDuplicates = false)
        {
            // A null list is rejected, while an empty list simply returns an empty result.
            if (typeNames == null) throw new ArgumentNullException("typeNames");
            return GetAllFeatures(topLevelOnly, ordered, preventDuplicates).Where(f =>
                typeNames.Contains(f.GetFeatureTypeName(), StringComparer.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Returns null when the pane has no root item. Otherwise the COM item is wrapped.
        /// </summary>
        public FeatureTreeControlItem GetFeatureTreeRootItem(swFeatMgrPane_e pane)
        {
            var controlItem = COMObject.GetFeatureTreeRootItem2((int) pane);

            if (controlItem == null) return null;

            return new FeatureTreeControlItem(controlItem);
        }

        public List<FeatureTreeControlItem> GetFeatureTreeControlItems(swFeatMgrPane_e pane)
        {
            // The root item is passed on as it is, and the recursive walk dereferences it
            // immediately, so a pane without a root throws here.
            var controlItem = GetFeatureTreeRootItem(pane);
            return GetFeatureTreeControlItemsRecursive(controlItem);
        }

        private List<FeatureTreeControlItem> GetFeatureTreeControlItemsRecursive(FeatureTreeControlItem controlItem)
        {
            // Each call adds the item itself first, then its children depth-first, then its
            // following siblings, giving pre-order from this item onwards.
            var list = new List<FeatureTreeControlItem> {controlItem};

            FeatureTreeControlItem childItem = controlItem.GetFirstChild();

            if (childItem != null)
            {
                List<FeatureTreeControlItem> childItemList = GetFeatureTreeControlItemsRecursive(childItem);
                list.AddRange(childItemList);
            }

            // Siblings are handled through recursion, so a very long sibling chain deepens the
            // call stack one level per item.
            controlItem = controlItem.GetNext();

            if (controlItem != null)
                list.AddRange(GetFeatureTreeControlItemsRecursive(controlItem));

            return list;
        }

        public ModelSheetMetalFolder GetSheetMetalFolder()
        {
            // A null or non-SheetMetalFolder result gives null, for example in a model without
            // sheet metal.
            var sheetMetalFolder = COMObject.GetSheetMetalFolder() as SheetMetalFolder;

            return sheetMetalFolder != null ? new ModelSheetMetalFolder(sheetMetalFolder) : null;
        }

        #endregion
    }
}
