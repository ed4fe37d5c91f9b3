/*
 * Defines a batch task for part documents that rewrites sheet metal settings: thickness, bend
 * radius, and the bend allowance type with its matching value. The constructor registers checkbox
 * and value parameters, pairing each value editor with an "Auto" checkbox inside a multi
 * parameter. RegisterParameterEvents then looks those inner parameters up by name to wire
 * validation, enabling and visibility between them. Execute reads the same parameters, converts
 * millimetre entries to metres, and applies them first to the sheet metal folder's global
 * definition and then to features that override the folder defaults. Every feature edit follows
 * the same order: get the definition, access its selections, set values, then commit with
 * ModifyDefinition and log the outcome.
 */
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using PrivaLor.SolidWorks;
using System.Linq;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Registers the task under its display name and embedded icon resource, and limits it to the
    /// "Part" category; the supported document list below enforces the same restriction at run
    /// time.
    /// </summary>
    [SolidQueueTask("Modify Sheet Metal Feature", "SolidQueue.Tasks.Icons.ModifySheetMetalFeature-20x20.png", 
        "Part", "Provides the ability to modify the sheet metal thickness, bend radius, and bend allowance type", "")]
    public class ModifySheetMetalFeature : SolidQueueTask
    {
        #region Parameter Names

        /// <summary>
        /// Parameter keys used both at registration and in later lookups, so each string must stay
        /// unique and unchanged between the constructor, RegisterParameterEvents and Execute.
        /// </summary>
        internal const string MODIFY_SHEET_METAL_FOLDER = "ModifySheetMetalFolder";
        internal const string MODIFY_OVERRIDDEN_FEATURES = "ModifyOverridenSheetMetalFeatures";

        /// <summary>
        /// The three ".Multi" keys name the composite parameters actually registered for thickness,
        /// bend radius and bend allowance type; the ".Modify" and ".Value" keys name the parameters
        /// nested inside them.
        /// </summary>
        internal const string THICKNESS_MULTI_PARAM = "Thickness.Multi";
        internal const string MODIFY_THICKNESS = "Thickness.Modify";
        internal const string THICKNESS_VALUE = "Thickness.Value";

        internal const string BEND_RADIUS_MULTI_PARAM = "BendRadius.Multi";
        internal const string MODIFY_BEND_RADIUS = "BendRadius.Modify";
        internal const string SHEET_METAL_BEND_RADIUS_VALUE = "BendRadius.Value";

        internal const string BEND_ALLOWANCE_MULTI_PARAM = "BendAllowance.Multi";
        internal const string MODIFY_BEND_ALLOWANCE_TYPE = "BendAllowanceType.Modify";
        internal const string BEND_ALLOWANCE_TYPE = "BendAllowanceType.Value";
        /// <summary>
        /// These three keys hold the value for each bend allowance type, and only the one matching
        /// the chosen type is shown or used.
        /// </summary>
        internal const string K_FACTOR_VALUE = "KFactor.Value";
        internal const string BEND_ALLOWANCE_VALUE = "BendAllowance.Value";
        internal const string BEND_DEDUCTION_VALUE = "BendDeduction.Value";

        #endregion


        /// <summary>
        /// Offers only three bend allowance types in the combo box, each with a display label.
        /// ModifyCustomBendAllowance handles exactly these three, so its default branch is reached
        /// only for a value outside this list.
        /// </summary>
        private readonly List<ComboBoxSourceData<swBendAllowanceTypes_e>> _bendAllowanceTypeComboBoxSource = 
            new List<ComboBoxSourceData<swBendAllowanceTypes_e>>()
            {
                new ComboBoxSourceData<swBendAllowanceTypes_e>(swBendAllowanceTypes_e.swBendAllowanceKFactor, "K-Factor"),
                new ComboBoxSourceData<swBendAllowanceTypes_e>(swBendAllowanceTypes_e.swBendAllowanceDirect, "Bend Allowance"),
                new ComboBoxSourceData<swBendAllowanceTypes_e>(swBendAllowanceTypes_e.swBendAllowanceDeduction, "Bend Deduction")
            };

        /// <summary>
        /// Builds the parameter set shown to the user. Every parameter is assigned to one of two
        /// categories: which features to change, and which values to change.
        /// </summary>
        public ModifySheetMetalFeature()
        {
            var overallFeaturesCategory = "Features to Modify";

            // The folder checkbox defaults to true and the overridden-features checkbox to false,
            // so a fresh task edits only the global settings.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(MODIFY_SHEET_METAL_FOLDER,
                "Sheet Metal Folder Feature",
                "Check to modify the global sheet metal parameters within the part",
                true)
            { 
                 Category = overallFeaturesCategory 
            });
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(MODIFY_OVERRIDDEN_FEATURES,
                "Overridden Sheet Metal Features",
                "Check to modify the parameters of the sheet metal features that are set to override the global setting",
                false)
            {
                 Category = overallFeaturesCategory 
            });


            var configParametersCategory = "Parameters to Modify";

            // Thickness parameter
            var autoThicknessParam = new SolidQueueBooleanParameter(MODIFY_THICKNESS,
                "Sheet Metal Thickness",
                "Check to amend sheet metal thickness value",
                false)
            {
                 Category = configParametersCategory 
            };
            // Thickness is entered in millimetres and divided by 1000 in Execute before it reaches
            // the model.
            var thicknessValueParam = new SolidQueueNumericUpDownParameter<double>(THICKNESS_VALUE,
                "Value (mm)",
                "The new thickness value",
                0.001,
                1000000,
                1,
                1,
                false)
            {
                 Category = configParametersCategory 
            };
            // The multi parameter bundles the "Auto" checkbox with its value editor, and only the
            // bundle is registered. The inner parameters are still fetched by their own keys
            // later, so the registry must resolve nested names.
            var overrideThicknessValueParam = new SolidQueueMultiParameter(THICKNESS_MULTI_PARAM,
                "Sheet Metal Thickness (mm)",
                "The thickness to use",
                new SolidQueueMultiParameterItem[]
                {
                    new SolidQueueMultiParameterItem(autoThicknessParam, "Auto"),
                    new SolidQueueMultiParameterItem(thicknessValueParam), 
               })
            {
                 Category = configParametersCategory 
            };
            // Thickness, bend radius and bend allowance type are registered in that order, which
            // is also the order they appear in their category.
            TaskParameters.RegisterParameter(overrideThicknessValueParam);

            // Bend Radius parameter
            var autoBendRadiusParam = new SolidQueueBooleanParameter(MODIFY_BEND_RADIUS,
                "Bend Radius",
                "Check to amend sheet metal bend radius value",
                false)
            {
                 Category = configParametersCategory 
            };
            var bendRadiusValueParam = new SolidQueueNumericUpDownParameter<double>(SHEET_METAL_BEND_RADIUS_VALUE,
                "Value (mm)",
                "The new bend radius value",
                0.001,
                1000000,
                1,
                1,
                false)
            {
                 Category = configParametersCategory 
            };
            var overrideBendRadiusValueParam = new SolidQueueMultiParameter(BEND_RADIUS_MULTI_PARAM,
                "Bend Radius (mm)",
                "The bend radius to use",
                new SolidQueueMultiParameterItem[]
                {
                    new SolidQueueMultiParameterItem(autoBendRadiusParam, "Auto"),
                    new SolidQueueMultiParameterItem(bendRadiusValueParam), 
               })
            {
                 Category = configParametersCategory 
            };
            TaskParameters.RegisterParameter(overrideBendRadiusValueParam);

            // Bend Allowance type parameter
            var autoBendAllowanceTypeParam = new SolidQueueBooleanParameter(MODIFY_BEND_ALLOWANCE_TYPE,
                "Bend Allowance Type",
                "Check to amend the bend allowance type",
                false)
            {
                 Category = configParametersCategory 
            };
            // The combo box defaults to K-factor, so on first load only the K-factor value editor
            // is visible.
            var bendAllowanceTypeValueParam = new SolidQueueComboBoxParameter<swBendAllowanceTypes_e>(BEND_ALLOWANCE_TYPE,
                "Bend Allowance Type",
                "The bend allowance type to set",
                _bendAllowanceTypeComboBoxSource,
                swBendAllowanceTypes_e.swBendAllowanceKFactor)
            {
                 Category = configParametersCategory 
            };
            var overrideBendAllowanceTypeValueParam = new SolidQueueMultiParameter(BEND_ALLOWANCE_MULTI_PARAM,
                "Bend Allowance Type",
                "The bend allowance type",
                new SolidQueueMultiParameterItem[]
                {
                    new SolidQueueMultiParameterItem(autoBendAllowanceTypeParam, "Auto"),
                    new SolidQueueMultiParameterItem(bendAllowanceTypeValueParam), 
               })
            {
                 Category = configParametersCategory 
            };
            TaskParameters.RegisterParameter(overrideBendAllowanceTypeValueParam);

            // Bend Allowance Type sub-parameters
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(K_FACTOR_VALUE,
                "K-Factor Value",
                "The k-factor value to set",
                0,
                1,
                0.01,
                0.5,
                false)
            {
                 Category = configParametersCategory 
            });
            // Bend allowance and bend deduction are lengths in millimetres and are divided by 1000
            // in Execute. The K-factor is a ratio and is passed through unchanged.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(BEND_ALLOWANCE_VALUE,
                "Bend Allowance Value (mm)",
                "The bend allowance value to set",
                0.00001,
                1000000,
                1,
                1,
                false)
            {
                 Category = configParametersCategory 
            });
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(BEND_DEDUCTION_VALUE,
                "Bend Deduction Value (mm)",
                "The bend deduction value to set",
                0,
                1000000,
                1,
                1,
                false)
            {
                 Category = configParametersCategory 
            });
        }

        /// <summary>
        /// Creates a new one-element list on each read, allowing parts only. Execute relies on this
        /// when it treats file.ModelDoc as a part containing sheet metal.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>()
            { swDocumentTypes_e.swDocPART };

        /// <summary>
        /// Links the parameters to each other for the editor UI. Each handler closes over the
        /// parameter objects fetched here, so they must already be registered, which the
        /// constructor guarantees.
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            var modifyThicknessParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(MODIFY_THICKNESS);
            var thicknessValueParam = TaskParameters.GetSingleParameter(THICKNESS_VALUE);

            var modifyBendRadiusParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(MODIFY_BEND_RADIUS);
            var bendRadiusValueParam = TaskParameters.GetSingleParameter(SHEET_METAL_BEND_RADIUS_VALUE);

            var modifyBendAllowanceTypeParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(MODIFY_BEND_ALLOWANCE_TYPE);
            var bendAllowanceTypeParam = TaskParameters.GetParameter<SolidQueueComboBoxParameter<swBendAllowanceTypes_e>>(BEND_ALLOWANCE_TYPE);
            var kFactorValueParam = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(K_FACTOR_VALUE);
            var bendAllowanceValueParam = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(BEND_ALLOWANCE_VALUE);
            var bendDeductionValueParam = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(BEND_DEDUCTION_VALUE);

            // Data validation functions
            modifyThicknessParam.DataValidationFunc = (selected) =>
                selected || modifyBendRadiusParam.Value || modifyBendAllowanceTypeParam.Value ? string.Empty : "Please select an option";
            modifyBendRadiusParam.DataValidationFunc = (selected) =>
                selected || modifyThicknessParam.Value || modifyBendAllowanceTypeParam.Value ? string.Empty : "Please select an option";
            modifyBendAllowanceTypeParam.DataValidationFunc = (selected) =>
                selected || modifyThicknessParam.Value || modifyBendRadiusParam.Value ? string.Empty : "Please select an option";


            // Enable/Disable events
            void SetEnablesForValues()
            {
                thicknessValueParam.Enabled = modifyThicknessParam.Value;
                bendRadiusValueParam.Enabled = modifyBendRadiusParam.Value;

                bendAllowanceTypeParam.Enabled = modifyBendAllowanceTypeParam.Value;
                kFactorValueParam.Enabled = modifyBendAllowanceTypeParam.Value;
                bendAllowanceValueParam.Enabled = modifyBendAllowanceTypeParam.Value;
                bendDeductionValueParam.Enabled = modifyBendAllowanceTypeParam.Value;

                // Raises a change notification for all three checkbox values, not just the one
                // that changed. Each checkbox's validation message depends on the other two, so a
                // change to one must refresh them all.
                modifyThicknessParam.NotifyPropertyChanged(nameof(SolidQueueParameter<bool>.Value));
                modifyBendRadiusParam.NotifyPropertyChanged(nameof(SolidQueueParameter<bool>.Value));
                modifyBendAllowanceTypeParam.NotifyPropertyChanged(nameof(SolidQueueParameter<bool>.Value));
            }
            // Any of the three checkboxes triggers the same full recalculation, so the enabled
            // states never depend on which checkbox changed.
            modifyThicknessParam.ValueChanged += (sender, newValue) => SetEnablesForValues();
            modifyBendRadiusParam.ValueChanged += (sender, newValue) => SetEnablesForValues();
            modifyBendAllowanceTypeParam.ValueChanged += (sender, newValue) => SetEnablesForValues();
            // Runs once at setup so the initial enabled states match the defaults. With all three
            // unchecked, every value editor starts disabled.
            SetEnablesForValues();

            // Visible events
            void SetVisibilitiesForBendAllowanceType()
            {
                // Exactly one of the three value editors is visible for each listed type. For
                // example, choosing "Bend Deduction" hides the K-factor and bend allowance editors
                // and shows only bend deduction.
                kFactorValueParam.Visible = bendAllowanceTypeParam.Value == swBendAllowanceTypes_e.swBendAllowanceKFactor;
                bendAllowanceValueParam.Visible = bendAllowanceTypeParam.Value == swBendAllowanceTypes_e.swBendAllowanceDirect;
                bendDeductionValueParam.Visible = bendAllowanceTypeParam.Value == swBendAllowanceTypes_e.swBendAllowanceDeduction;
            }
            bendAllowanceTypeParam.ValueChanged += (sender, newValue) => SetVisibilitiesForBendAllowanceType();
            // Runs once at setup so visibility matches the default K-factor selection before the
            // user changes anything.
            SetVisibilitiesForBendAllowanceType();
        }


        /// <summary>
        /// Applies the chosen values to the open part. Missing selections and a missing sheet metal
        /// folder end the run with a warning and no changes. An inaccessible folder definition ends
        /// the run with an error, which also skips the overridden features.
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var modifyMainFeature = TaskParameters.GetParameter<SolidQueueBooleanParameter>(MODIFY_SHEET_METAL_FOLDER).Value;
            var modifyOverriddenFeatures = TaskParameters.GetParameter<SolidQueueBooleanParameter>(MODIFY_OVERRIDDEN_FEATURES).Value;

            // Two separate guards: at least one target (folder or overridden features) and at
            // least one value must be selected. If either is missing, nothing is edited.
            if (!modifyMainFeature && !modifyOverriddenFeatures)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No sheet metal features were specified for modification"));
                return;
            }

            var modifyThicknessParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(MODIFY_THICKNESS).Value;
            var modifyBendRadiusParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(MODIFY_BEND_RADIUS).Value;
            var modifyBendAllowanceTypeParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(MODIFY_BEND_ALLOWANCE_TYPE).Value;

            if (!modifyThicknessParam && !modifyBendRadiusParam && !modifyBendAllowanceTypeParam)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No sheet metal parameters were specified to be modified"));
                return;
            }

            // Converts millimetre entries to metres, for example 2 mm becomes 0.002. All values
            // are read even when their checkbox is off; unused ones are simply never written.
            var thicknessValueParam = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(THICKNESS_VALUE).Value / 1000;
            var bendRadiusValueParam = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(SHEET_METAL_BEND_RADIUS_VALUE).Value / 1000;
            var bendAllowanceTypeValueParam = TaskParameters.GetParameter<SolidQueueComboBoxParameter<swBendAllowanceTypes_e>>(BEND_ALLOWANCE_TYPE).Value;
            var kFactorValueParam = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(K_FACTOR_VALUE).Value;
            var bendAllowanceValueParam = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(BEND_ALLOWANCE_VALUE).Value / 1000; 
            var bendDeductionValueParam = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(BEND_DEDUCTION_VALUE).Value / 1000;

            // Wraps the raw document so its feature manager can find the sheet metal folder that
            // holds the part's global settings.
            var model = new Model(file.ModelDoc);
            var sheetMetalFolder = model.FeatureManager.GetSheetMetalFolder();

            if (sheetMetalFolder == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "The part does not contain a sheet metal folder"));
                return;
            }


            // Modify the global sheet metal folder parameters
            if (modifyMainFeature && sheetMetalFolder != null)
            {
                // The folder's feature holds the global definition. AccessSelections must succeed
                // before its properties are changed, and a failure returns from Execute entirely.
                var feature = sheetMetalFolder.GetFeature();

                var definition = feature.GetDefinition<SheetMetalFeatureData, ModelSheetMetalFeatureData>();
                if (!definition.AccessSelections(model, null))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to access feature definition for sheet metal folder"));
                    return;
                }

                // Modify the sheet metal parameters
                if (modifyThicknessParam)
                {
                    definition.Thickness = thicknessValueParam;
                }
                if (modifyBendRadiusParam)
                {
                    definition.BendRadius = bendRadiusValueParam;
                }
                if (modifyBendAllowanceTypeParam)
                {
                    // Modify the bend allowance type by making changes to the custom bend allowance
                    var customBendAllowance = definition.GetCustomBendAllowance();
                    customBendAllowance = ModifyCustomBendAllowance(customBendAllowance, bendAllowanceTypeValueParam, kFactorValueParam, bendAllowanceValueParam, bendDeductionValueParam, logger);
                    if (customBendAllowance != null)
                    {
                        definition.SetCustomBendAllowance(customBendAllowance);
                    }
                }

                // Nothing reaches the model until ModifyDefinition commits the edited definition.
                // A false result is logged as an error, but the overridden features are still
                // processed.
                if (feature.ModifyDefinition(definition, model))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Sheet metal folder parameters modified successfully"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to modify sheet metal folder parameters"));
                }
            }


            // Modify the overridden sheet metal features
            if (modifyOverriddenFeatures)
            {
                // Collects the sheet metal features under the folder. An empty set is logged as an
                // error, and no overridden feature is touched.
                var sheetMetals = sheetMetalFolder.GetSheetMetals();

                if (sheetMetals.Any())
                {
                    var overriddenThicknessFeatures = new List<ModelFeature>();
                    var overriddenBendRadiusFeatures = new List<ModelFeature>();

                    // Sorts features by which folder defaults they override. A feature that
                    // overrides both thickness and radius goes into both lists.
                    foreach (var sheetMetal in sheetMetals)
                    {
                        var definition = sheetMetal.GetDefinition<SheetMetalFeatureData, ModelSheetMetalFeatureData>();

                        definition.GetOverrideDefaultParameter(swSheetMetalOverrideDefaultParameters_e.swSheetMetalOverrideDefaultParameters_Thickness, out var overridingThickness);
                        definition.GetOverrideDefaultParameter(swSheetMetalOverrideDefaultParameters_e.swSheetMetalOverrideDefaultParameters_Radius, out var overridingBendRadius);

                        if (overridingThickness)
                        {
                            overriddenThicknessFeatures.Add(sheetMetal);
                        }
                        if (overridingBendRadius)
                        {
                            overriddenBendRadiusFeatures.Add(sheetMetal);
                        }
                    }



                    // Modify overridden bend allowance
                    if (modifyBendAllowanceTypeParam)
                    {
                        foreach (var modelFeature in overriddenBendRadiusFeatures)
                        {
                            var definition = modelFeature.GetDefinition<SheetMetalFeatureData, ModelSheetMetalFeatureData>();
                            if (!definition.AccessSelections(model, null))
                            {
                                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to access feature definition for sheet metal feature '{modelFeature.Name}'"));
                                continue;
                            }

                            if (modifyBendAllowanceTypeParam)
                            {
                                // Modify the bend allowance type by making changes to the custom bend allowance
                                var customBendAllowance = definition.GetCustomBendAllowance();
                                customBendAllowance = ModifyCustomBendAllowance(customBendAllowance, bendAllowanceTypeValueParam, kFactorValueParam, bendAllowanceValueParam, bendDeductionValueParam, logger);
                                if (customBendAllowance != null)
                                {
                                    definition.SetCustomBendAllowance(customBendAllowance);
                                }
                            }

                            // Commits once per feature, so each success or failure is logged
                            // separately under the feature's name.
                            if (modelFeature.ModifyDefinition(definition, model))
                            {
                                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Sheet metal feature '{modelFeature.Name}' bend allowance modified successfully"));
                            }
                            else
                            {
                                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to modify sheet metal feature '{modelFeature.Name}' bend allowance"));
                            }
                        }
                    }



                    // Modify overridden thickness and bend radius
                    if (modifyThicknessParam || modifyBendRadiusParam)
                    {
                        // Features that override thickness or bend radius are visited; thickness
                        // is written only to features that override it, and bend radius is written
                        // to every visited feature when selected.
                        foreach (var modelFeature in overriddenThicknessFeatures.Union(overriddenBendRadiusFeatures))
                        {
                            // Thickness is written only when selected and overridden by this
                            // feature. For example, with both values selected, a feature
                            // overriding only the radius gets modifyThickness false and receives
                            // just the bend radius.
                            var modifyThickness = modifyThicknessParam && overriddenThicknessFeatures.Contains(modelFeature);
                            // Skips features with nothing to write. For example, with only
                            // thickness selected, a feature that overrides just the radius has
                            // both flags false and is passed over.
                            if (!modifyThickness && !modifyBendRadiusParam)
                            {
                                continue;
                            }

                            // Reads the definition again here rather than reusing the one from the
                            // bend allowance loop, so each commit starts from the feature's
                            // current state.
                            var definition = modelFeature.GetDefinition<SheetMetalFeatureData, ModelSheetMetalFeatureData>();
                            if (!definition.AccessSelections(model, null))
                            {
                                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to access feature definition for sheet metal feature '{modelFeature.Name}'"));
                                continue;
                            }

                            if (modifyThickness)
                            {
                                definition.Thickness = thicknessValueParam;
                            }
                            if (modifyBendRadiusParam)
                            {
                                definition.BendRadius = bendRadiusValueParam;
                            }

                            // Builds the part of the log text naming what changed: "thickness",
                            // "bend radius" or "thickness and bend radius". At least one flag is
                            // true past the check above, so the text is never empty.
                            var successMessage = $"{(modifyThickness ? "thickness" : "")}{(modifyBendRadiusParam ? (modifyThickness ? " and " : "") + "bend radius" : "")}";

                            if (modelFeature.ModifyDefinition(definition, model))
                            {
                                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Sheet metal feature '{modelFeature.Name}' {successMessage} modified successfully"));
                            }
                            else
                            {
                                // The failure text joins the feature name and the changed
                                // properties with a space, for example "... 'Base-Flange1'
                                // thickness and bend radius".
                                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to modify sheet metal feature '{modelFeature.Name}' " + successMessage));
                            }
                        }
                    }
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "The part contains no sheet metal features"));
                }
            }
        }

        /// <summary>
        /// Sets the type first, then writes only the value field belonging to that type; the other
        /// value fields keep whatever they held. Returns the same object on success, or null after
        /// logging when the type is not one of the three handled.
        /// </summary>
        private ModelCustomBendAllowance ModifyCustomBendAllowance(ModelCustomBendAllowance customBendAllowance,
            swBendAllowanceTypes_e bendAllowanceType, double kFactorValue, double bendAllowance, double bendDeduction, IReportLogger logger)
        {
            // The type is assigned before the switch, so even the null-returning branch has
            // already changed this object. Callers discard it in that case by skipping
            // SetCustomBendAllowance.
            customBendAllowance.Type = bendAllowanceType;
            switch (bendAllowanceType)
            {
                case swBendAllowanceTypes_e.swBendAllowanceKFactor:

                    customBendAllowance.KFactor = kFactorValue;
                    break;

                case swBendAllowanceTypes_e.swBendAllowanceDirect:

                    customBendAllowance.BendAllowance = bendAllowance;
                    break;

                case swBendAllowanceTypes_e.swBendAllowanceDeduction:

                    customBendAllowance.BendDeduction = bendDeduction;
                    break;

                default:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Bend allowance type '{bendAllowanceType}' is not supported. Bend allowance has not been set."));
                    return null;
            }

            return customBendAllowance;
        }

        /// <summary>
        /// The task is available in the Standard tier and in every tier whose enum value is higher.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Standard;
    }
}
