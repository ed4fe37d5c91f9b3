// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the swconst interop: enumerations.
// Only the members that PrivaLor.SolidWorks calls; coclass names are interfaces deriving from their
// I-form, and versioned interfaces derive from the version before them.
namespace SolidWorks.Interop.swconst
{
    public enum sw3DExperienceCfgType_e
    {
    }

    public enum sw3DExperienceModelType_e
    {
    }

    public enum swActivateDocError_e
    {
        swDocNeedsRebuildWarning = 1,
        swGenericActivateError = 2,
    }

    public enum swAddControlOptions_e
    {
        swControlOptions_Visible = 1,
        swControlOptions_Enabled = 2,
    }

    public enum swAddGroupBoxOptions_e
    {
        swGroupBoxOptions_Visible = 1,
        swGroupBoxOptions_Expanded = 2,
    }

    public enum swAddMateError_e
    {
        swAddMateError_NoError = 1,
        swAddMateError_ErrorUknown = 2,
        swAddMateError_IncorrectMateType = 4,
        swAddMateError_IncorrectAlignment = 8,
        swAddMateError_IncorrectSelections = 16,
        swAddMateError_OverDefinedAssembly = 32,
        swAddMateError_IncorrectGearRatios = 64,
    }

    public enum swAddOrdinateDims_e
    {
    }

    public enum swAddToRecentDocumentList_e
    {
    }

    public enum swAlignViewTypes_e
    {
    }

    /// <summary>
    /// Values run 1 to 4 in this stub, unlike SolidWorks, which numbers these from 0: swDEGREES 0,
    /// swDEG_MIN 1, swDEG_MIN_SEC 2, swRADIANS 3.
    /// </summary>
    public enum swAngleUnit_e
    {
        swDEGREES = 1,
        swDEG_MIN = 2,
        swDEG_MIN_SEC = 3,
        swRADIANS = 4,
    }

    public enum swAngularEquationUnits_e
    {
    }

    public enum swAnnotationOwner_e
    {
        swAnnotationOwnerDrawingTemplate = 1,
    }

    public enum swAnnotationType_e
    {
    }

    public enum swAnnotationVisibilityState_e
    {
        swAnnotationHidden = 1,
        swAnnotationVisible = 2,
    }

    public enum swApplicationType_e
    {
    }

    public enum swArrowStyle_e
    {
    }

    public enum swBOMConfigurationAnchorType_e
    {
        swBOMConfigurationAnchor_TopLeft = 1,
        swBOMConfigurationAnchor_TopRight = 2,
        swBOMConfigurationAnchor_BottomRight = 3,
        swBOMConfigurationAnchor_BottomLeft = 4,
    }

    public enum swBOMPartNumberSource_e
    {
        swPartNumberSource_Document = 1,
        swPartNumberSource_ConfigurationName = 2,
        swPartNumberSource_ParentConfigurationName = 3,
        swPartNumberSource_CustomPropertyValue = 4,
        swBOMPartNumberSource_Filename = 5,
        swBOMPartNumberSource_Configuration = 6,
        swBOMPartNumberSource_Parent_Configuration = 7,
        swBOMPartNumberSource_Evaluation_Syntax = 8,
        swBOMPartNumberSource_FileName = swPartNumberSource_Document,
        swBOMPartNumberSource_Name = swPartNumberSource_ConfigurationName,
        swBOMPartNumberSource_ParentConfig = swPartNumberSource_ParentConfigurationName,
        swBOMPartNumberSource_ConfigProperty = swPartNumberSource_CustomPropertyValue,
    }

    public enum swBalloonFit_e
    {
    }

    public enum swBalloonItemNumbersOrder_e
    {
    }

    public enum swBalloonLayoutType_e
    {
    }

    public enum swBalloonQuantityPlacement_e
    {
    }

    public enum swBalloonStyle_e
    {
    }

    public enum swBalloonTextContent_e
    {
        swBalloonTextItemNumber = 1,
    }

    public enum swBendAllowanceTypes_e
    {
        swBendAllowanceDeduction = 1,
        swBendAllowanceDirect = 2,
        swBendAllowanceKFactor = 3,
    }

    public enum swBitmapControlStandardTypes_e
    {
    }

    public enum swBlockInstanceTextDisplay_e
    {
    }

    public enum swBodyFolderFeatureType_e
    {
    }

    public enum swBodyInfo_e
    {
    }

    public enum swBodyMaterialApplicationError_e
    {
    }

    /// <summary>
    /// Values here are 1 to 4, unlike SolidWorks, where swAllBodies is -1, swSolidBody 0 and
    /// swSheetBody 1.
    /// </summary>
    public enum swBodyType_e
    {
        swAllBodies = 1,
        swGraphicsBody = 2,
        swSheetBody = 3,
        swSolidBody = 4,
    }

    public enum swBomTableSortMethod_e
    {
    }

    public enum swBomType_e
    {
        swBomType_Indented = 1,
        swBomType_PartsOnly = 2,
        swBomType_TopLevelOnly = 3,
    }

    public enum swBreakCornerTypes_e
    {
    }

    public enum swCalloutTargetStyle_e
    {
    }

    public enum swChildComponentInBOMOption_e
    {
    }

    public enum swCommandItemType_e
    {
    }

    public enum swCommandTabButtonTextDisplay_e
    {
    }

    public enum swComponentResolveStatus_e
    {
    }

    public enum swComponentSolvingOption_e
    {
    }

    /// <summary>
    /// Only swComponentLightweight (1) and swComponentResolved (3) match SolidWorks; there
    /// swComponentFullyResolved is 2 and swComponentFullyLightweight is 4. This stub swaps those
    /// two and has no swComponentSuppressed (0).
    /// </summary>
    public enum swComponentSuppressionState_e
    {
        swComponentLightweight = 1,
        swComponentFullyLightweight = 2,
        swComponentResolved = 3,
        swComponentFullyResolved = 4,
    }

    public enum swComponentVisibilityState_e
    {
        swComponentVisible = 1,
    }

    public enum swConfigTreeSortType_e
    {
    }

    public enum swConfigurationOptions2_e
    {
    }

    public enum swConfigurationType_e
    {
    }

    public enum swConnectedSyncSettingsErrors_e
    {
    }

    public enum swConstrainedStatus_e
    {
    }

    public enum swConstraintType_e
    {
    }

    public enum swControlBitmapLabelType_e
    {
    }

    public enum swCornerReliefType_e
    {
    }

    public enum swCreateCommandGroupErrors
    {
        swCreateCommandGroup_FailedCreatingCommandGroup = 1,
        swCreateCommandGroup_SuccessfullyCreatedCommandGroup = 2,
        swCreateCommandGroup_FailedCreateCommandGroupExceedToolbarIDsMaxLimit = 4,
    }

    public enum swCreateFeatureBodyOpts_e
    {
    }

    public enum swCreateOrdDimError_e
    {
    }

    public enum swCreateSectionViewAtOptions_e
    {
    }

    public enum swCrossHatchFilter_e
    {
        swCrossHatchExclude = 1,
    }

    public enum swCurveTypes_e
    {
    }

    public enum swCustomInfoAddResult_e
    {
        swCustomInfoAddResult_AddedOrChanged = 1,
        swCustomInfoAddResult_GenericFail = 2,
        swCustomInfoAddResult_MismatchAgainstExistingType = 3,
        swCustomInfoAddResult_MismatchAgainstSpecifiedType = 4,
        swCustomInfoAdd_Successful = 5,
    }

    public enum swCustomInfoDeleteResult_e
    {
        swCustomInfoDeleteResult_OK = 0,
    }

    public enum swCustomInfoGetResult_e
    {
        swCustomInfoGetResult_NotPresent = 1,
        swCustomInfoGetResult_ResolvedValue = 2,
    }

    public enum swCustomInfoSetResult_e
    {
        swCustomInfoSetResult_OK = 0,
    }

    /// <summary>
    /// Values run 1 to 7 in this stub, unlike SolidWorks, where swCustomInfoUnknown is 0,
    /// swCustomInfoNumber 3, swCustomInfoDouble 5, swCustomInfoYesOrNo 11, swCustomInfoText 30 and
    /// swCustomInfoDate 64.
    /// </summary>
    public enum swCustomInfoType_e
    {
        swCustomInfoText = 1,
        swCustomInfoDate = 2,
        swCustomInfoDouble = 3,
        swCustomInfoNumber = 4,
        swCustomInfoUnknown = 5,
        swCustomInfoYesNo = 6,
        swCustomInfoYesOrNo = 7,
    }

    /// <summary>
    /// swCustomPropertyDeleteAndAdd matches SolidWorks at 1, but swCustomPropertyOnlyIfNew is 0 in
    /// SolidWorks. The value 2 given to it here is swCustomPropertyReplaceValue there.
    /// </summary>
    public enum swCustomPropertyAddOption_e
    {
        swCustomPropertyDeleteAndAdd = 1,
        swCustomPropertyOnlyIfNew = 2,
    }

    public enum swCutListType_e
    {
        swSheetmetalCutlist = 1,
        swSolidBodyCutList = 2,
        swWeldmentCutlist = 3,
    }

    public enum swDeleteSelectionOptions_e
    {
        swDelete_Absorbed = 1,
        swDelete_Children = 2,
    }

    public enum swDesignTableErrors_e
    {
    }

    public enum swDesignTableSourceTypes_e
    {
    }

    public enum swDesignTableUpdateOptions_e
    {
        swUpdateDesignTableAll = 2,
    }

    /// <summary>
    /// swDestroyNotifyDestroy is 1 in this stub, unlike SolidWorks, where it is 0.
    /// </summary>
    public enum swDestroyNotifyType_e
    {
        swDestroyNotifyDestroy = 1,
    }

    public enum swDimensionDrivenState_e
    {
    }

    public enum swDimensionParamType_e
    {
    }

    public enum swDimensionType_e
    {
        swChamferDimension = 1,
    }

    public enum swDisplayMode_e
    {
        swSHADED_EDGES = 1,
        swSHADED = 2,
        swFACETED_HIDDEN = 3,
        swFACETED_HIDDEN_GREYED = 4,
        swFACETED_WIREFRAME = 5,
    }

    public enum swDisplayStateOpts_e
    {
        swAllDisplayState = 1,
    }

    public enum swDocTemplateTypes_e
    {
    }

    public enum swDocumentTypes_e
    {
        swDocNONE = 0,
        swDocPART = 1,
        swDocASSEMBLY = 2,
        swDocDRAWING = 3,
        swDocSDM = 4,
        swDocLAYOUT = 5,
        swDocIMPORTED_PART = 6,
        swDocIMPORTED_ASSEMBLY = 7,
    }

    public enum swDrawingViewTypes_e
    {
    }

    public enum swDwgPaperSizes_e
    {
        swDwgPaperAsize = 1,
        swDwgPapersUserDefined = 2,
        swDwgPaperAsizeVertical = 3,
        swDwgPaperBsize = 4,
        swDwgPaperCsize = 5,
        swDwgPaperDsize = 6,
        swDwgPaperEsize = 7,
        swDwgPaperA4size = 8,
        swDwgPaperA4sizeVertical = 9,
        swDwgPaperA3size = 10,
        swDwgPaperA2size = 11,
        swDwgPaperA1size = 12,
        swDwgPaperA0size = 13,
    }

    public enum swDwgTemplates_e
    {
        swDwgTemplateAsize = 1,
        swDwgTemplateAsizeVertical = 2,
        swDwgTemplateBsize = 3,
        swDwgTemplateCsize = 4,
        swDwgTemplateDsize = 5,
        swDwgTemplateEsize = 6,
        swDwgTemplateA4size = 7,
        swDwgTemplateA4sizeVertical = 8,
        swDwgTemplateA3size = 9,
        swDwgTemplateA2size = 10,
        swDwgTemplateA1size = 11,
        swDwgTemplateA0size = 12,
        swDwgTemplateNone = 0,
        swDwgTemplateCustom = 13,
    }

    public enum swEditBalloonOption_e
    {
    }

    /// <summary>
    /// swEndCondBlind is 1 in this stub, unlike SolidWorks, where it is 0.
    /// </summary>
    public enum swEndConditions_e
    {
        swEndCondBlind = 1,
    }

    public enum swExportDataFileType_e
    {
        swExportPdfData = 1,
    }

    public enum swExportDataSheetsToExport_e
    {
        swExportData_ExportSpecifiedSheets = 1,
        swExportData_ExportAllSheets = 2,
        swExportData_ExportCurrentSheet = 3,
    }

    public enum swExportToDWG_e
    {
        swExportToDWG_ExportSheetMetal = 1,
    }

    public enum swFaultEntityErrorCode_e
    {
    }

    public enum swFeatMgrPane_e
    {
    }

    public enum swFeatureError_e
    {
    }

    public enum swFeatureFilletProfileType_e
    {
    }

    public enum swFeatureNameID_e
    {
        swFmBoundingBox = 1,
    }

    /// <summary>
    /// The values are 4 and 8 in this stub, unlike SolidWorks, where swSuppressFeature is 0 and
    /// swUnSuppressFeature is 1.
    /// </summary>
    public enum swFeatureSuppressionAction_e
    {
        swSuppressFeature = 4,
        swUnSuppressFeature = 8,
    }

    public enum swFeatureTreeFolderType_e
    {
        swFeatureTreeFolder_Containing = 1,
        swFeatureTreeFolder_EmptyBefore = 2,
    }

    /// <summary>
    /// The bits here differ from SolidWorks, where swGenericError is 1 and swFileNotFoundError is
    /// 2; this stub has them the other way round.
    /// </summary>
    public enum swFileLoadError_e
    {
        swFileNotFoundError = 1,
        swAddinInteruptError = 2,
        swFileWithSameTitleAlreadyOpen = 4,
        swFutureVersion = 8,
        swGenericError = 16,
        swInvalidFileTypeError = 32,
        swLiquidMachineDoc = 64,
        swLowResourcesError = 128,
        swNoDisplayData = 256,
    }

    public enum swFileLoadWarning_e
    {
        swFileLoadWarning_AlreadyOpen = 1,
        swFileLoadWarning_BasePartNotLoaded = 2,
        swFileLoadWarning_ComponentMissingReferencedConfig = 4,
        swFileLoadWarning_DimensionsReferencedIncorrectlyToModels = 8,
        swFileLoadWarning_DrawingANSIUpdate = 16,
        swFileLoadWarning_DrawingSFSymbolConvert = 32,
        swFileLoadWarning_DrawingsOnlyRapidDraft = 64,
        swFileLoadWarning_IdMismatch = 128,
        swFileLoadWarning_InvisibleDoc_LinkedDesignTableUpdateFail = 256,
        swFileLoadWarning_MissingDesignTable = 512,
        swFileLoadWarning_ModelOutOfDate = 1024,
        swFileLoadWarning_NeedsRegen = 2048,
        swFileLoadWarning_ReadOnly = 4096,
        swFileLoadWarning_RevolveDimTolerance = 8192,
        swFileLoadWarning_SharingViolation = 16384,
        swFileLoadWarning_SheetScaleUpdate = 32768,
        swFileLoadWarning_ViewMissingReferencedConfig = 65536,
        swFileLoadWarning_ViewOnlyRestrictions = 131072,
    }

    public enum swFileSaveError_e
    {
        swFileLockError = 1,
        swFileNameContainsAtSign = 2,
        swFileNameEmpty = 4,
        swFileSaveAsBadEDrawingsVersion = 8,
        swFileSaveAsDoNotOverwrite = 16,
        swFileSaveAsInvalidFileExtension = 32,
        swFileSaveAsNameExceedsMaxPathLength = 64,
        swFileSaveAsNoSelection = 128,
        swFileSaveAsNotSupported = 256,
        swFileSaveFormatNotAvailable = 512,
        swFileSaveRequiresSavingReferences = 1024,
        swGenericSaveError = 2048,
        swReadOnlySaveError = 4096,
    }

    public enum swFileSaveTypes_e
    {
    }

    public enum swFileSaveWarning_e
    {
        swFileSaveWarning_AnimatorCameraViews = 1,
        swFileSaveWarning_AnimatorFeatureEdits = 2,
        swFileSaveWarning_AnimatorLightEdits = 4,
        swFileSaveWarning_AnimatorNeedToSolve = 8,
        swFileSaveWarning_AnimatorSectionViews = 16,
        swFileSaveWarning_EdrwingsBadSelection = 32,
        swFileSaveWarning_MissingOLEObjects = 64,
        swFileSaveWarning_NeedsRebuild = 128,
        swFileSaveWarning_OpenedViewOnly = 256,
        swFileSaveWarning_RebuildError = 512,
        swFileSaveWarning_ViewsNeedUpdate = 1024,
    }

    public enum swGlobalBoundingBoxFitOptions_e
    {
        swGlobalBoundingBoxFitOptions_BestFit = 1,
    }

    public enum swGuideCurveInfluence_e
    {
        swGuideCurveInfluenceNextGuide = 1,
    }

    public enum swHelixDefinedBy_e
    {
        swHelixDefinedBy_PitchAndRevolution = 1,
        swHelixDefinedBy_HeightAndRevolution = 2,
        swHelixDefinedBy_HeightAndPitch = 3,
    }

    public enum swImportModelItemsSource_e
    {
        swImportModelItemsFromEntireModel = 2,
    }

    /// <summary>
    /// Only swAllConfiguration (2) matches SolidWorks, where swThisConfiguration is 1 and
    /// swSpecifyConfiguration is 3; this stub gives those two 3 and 1.
    /// </summary>
    public enum swInConfigurationOpts_e
    {
        swAllConfiguration = 2,
        swThisConfiguration = 3,
        swSpecifyConfiguration = 1,
    }

    public enum swInsertAnnotation_e
    {
        swInsertAnnotation_Axes = 1,
        swInsertAnnotation_CThreads = 2,
        swInsertAnnotation_Curves = 4,
        swInsertAnnotation_DatumTargets = 8,
        swInsertAnnotation_Datums = 16,
        swInsertAnnotation_Dimensions = 32,
        swInsertAnnotation_DimensionsForSketchItems = 64,
        swInsertAnnotation_GTols = 128,
        swInsertAnnotation_HoleCallout = 256,
        swInsertAnnotation_HoleWizardLocationDimensions = 512,
        swInsertAnnotation_HoleWizardProfileDimensions = 1024,
        swInsertAnnotation_InstanceCounts = 2048,
        swInsertAnnotation_Notes = 4096,
        swInsertAnnotation_Origins = 8192,
        swInsertAnnotation_Planes = 16384,
        swInsertAnnotation_Points = 32768,
        swInsertAnnotation_SFSymbols = 65536,
        swInsertAnnotation_Surfaces = 131072,
        swInsertAnnotation_TolerancedDims = 262144,
        swInsertAnnotation_WeldBeadET = 524288,
        swInsertAnnotation_WeldBeads = 1048576,
        swInsertAnnotation_Welds = 2097152,
    }

    public enum swInsertNewPartErrorCode_e
    {
    }

    public enum swInsertOptions_e
    {
    }

    public enum swInsertTableColumnWidthStyle_e
    {
    }

    public enum swLayerOverride_e
    {
    }

    public enum swLeaderSide_e
    {
        swLS_LEFT = 1,
    }

    public enum swLeaderStyle_e
    {
        swNO_LEADER = 1,
        swBENT = 2,
    }

    /// <summary>
    /// Values run 1 to 11 in this stub, unlike SolidWorks, where swMM is 0, swCM 1, swMETER 2,
    /// swINCHES 3, swFEET 4 and swFEETINCHES 5.
    /// </summary>
    public enum swLengthUnit_e
    {
        swANGSTROM = 1,
        swCM = 2,
        swFEET = 3,
        swFEETINCHES = 4,
        swINCHES = 5,
        swMETER = 6,
        swMICRON = 7,
        swMIL = 8,
        swMM = 9,
        swNANOMETER = 10,
        swUIN = 11,
    }

    public enum swLineStyles_e
    {
    }

    public enum swLineTypes_e
    {
    }

    public enum swLineWeights_e
    {
    }

    public enum swLoadAddinError_e
    {
        swGenericLoadAddinError = 1,
        swGenericLoadAddinSuccess = 2,
        swGenericLoadAddinSW_NotLoaded = 4,
        swGenericLoadAddinSW_AlreadyLoaded = 8,
        swGenericLoadAddinSW_NotFound = 16,
        swGenericLoadAddinSW_Disabled = 32,
        swGenericLoadAddinSW_Conflict = 64,
        swGenericLoadAddinSW_RegisterError = 128,
        swGenericLoadAddinSW_License = 256,
        swLoadAddinError_NoError = 512,
        swApplicationAlreadyLoaded = 1024,
    }

    public enum swMacroMethods_e
    {
    }

    public enum swMassPropertyAccuracyLevel_e
    {
    }

    public enum swMassPropertyMoment_e
    {
    }

    /// <summary>
    /// swMateAlignALIGNED is 1 in this stub, unlike SolidWorks, where it is 0.
    /// </summary>
    public enum swMateAlign_e
    {
        swMateAlignALIGNED = 1,
    }

    /// <summary>
    /// swMateCOINCIDENT is 1 in this stub, unlike SolidWorks, where it is 0.
    /// </summary>
    public enum swMateType_e
    {
        swMateCOINCIDENT = 1,
    }

    public enum swMateWidthOptions_e
    {
        swMateWidth_Free = 1,
    }

    public enum swMessageBoxBtn_e
    {
        swMbOk = 0,
    }

    public enum swMessageBoxIcon_e
    {
        swMbWarning = 1,
    }

    public enum swMessageBoxResult_e
    {
    }

    public enum swModelRebuildStatus_e
    {
    }

    public enum swMouse_e
    {
    }

    public enum swMoveFreezeBarTo_e
    {
    }

    public enum swMoveLocation_e
    {
        swMoveLocationAfter = 1,
    }

    public enum swMoveRollbackBarTo_e
    {
        swMoveRollbackBarToEnd = 1,
        swMoveRollbackBarToBeforeFeature = 3,
        swMoveRollbackBarToAfterFeature = 4,
    }

    public enum swNotifyEntityType_e
    {
    }

    public enum swNumberboxUnitType_e
    {
    }

    public enum swNumberingType_e
    {
        swNumberingType_None = 0,
        swNumberingType_Detailed = 1,
        swNumberingType_Flat = 2,
    }

    public enum swObjectEquality_e
    {
        swObjectSame = 1,
    }

    public enum swOleObjectOptions_e
    {
    }

    public enum swOpenDocOptions_e
    {
        swOpenDocOptions_Silent = 1,
        swOpenDocOptions_ReadOnly = 2,
        swOpenDocOptions_OverrideDefaultLoadLightweight = 64,
        swOpenDocOptions_LoadLightweight = 128,
        swOpenDocOptions_DetailingMode = 1024,
    }

    public enum swPackAndGoDocumentStatus_e
    {
    }

    public enum swPackAndGoSaveStatus_e
    {
        swPackAndGoNoErrors = 0,
    }

    public enum swPartConfigurationGroupingOption_e
    {
    }

    public enum swPersistReferencedObjectStates_e
    {
    }

    public enum swPrompForFilenameCause_e
    {
    }

    public enum swPropMgrPageComboBoxStyle_e
    {
    }

    public enum swPropMgrPageControlOnResizeOptions_e
    {
    }

    public enum swPropMgrPageLabelStyle_e
    {
    }

    public enum swPropMgrPageLabelUnderlineStyle_e
    {
    }

    public enum swPropMgrPageListBoxStyle_e
    {
    }

    public enum swPropMgrPageNumberBoxStyle_e
    {
    }

    public enum swPropMgrPageOptionStyle_e
    {
    }

    public enum swPropMgrPageSelectionBoxStyle_e
    {
    }

    public enum swPropMgrPageSliderStyle_e
    {
    }

    public enum swPropMgrPageTextBoxStyle_e
    {
    }

    public enum swPropertyManagerCheckboxState_e
    {
    }

    public enum swPropertyManagerPageBitmapButtons_e
    {
    }

    public enum swPropertyManagerPageButtons_e
    {
    }

    public enum swPropertyManagerPageControlLeftAlign_e
    {
        swControlAlign_LeftEdge = 1,
    }

    public enum swPropertyManagerPageControlType_e
    {
        swControlType_Label = 1,
        swControlType_Checkbox = 2,
        swControlType_Button = 3,
        swControlType_Option = 4,
        swControlType_Textbox = 5,
        swControlType_Listbox = 6,
        swControlType_Combobox = 7,
        swControlType_Numberbox = 8,
        swControlType_Selectionbox = 9,
        swControlType_ActiveX = 10,
        swControlType_CheckableBitmapButton = 11,
        swControlType_BitmapButton = 12,
        swControlType_Slider = 13,
        swControlType_Bitmap = 14,
        swControlType_WindowFromHandle = 15,
        swControlType_Unknown = 16,
    }

    public enum swPropertyManagerPageMessageExpanded
    {
    }

    public enum swPropertyManagerPageMessageVisibility
    {
    }

    public enum swPropertyManagerPageOptions_e
    {
        swPropertyManagerOptions_OkayButton = 1,
        swPropertyManagerOptions_CancelButton = 2,
    }

    public enum swPropertyManagerPageShowOptions_e
    {
        swPropertyManagerPageShow_Standard = 1,
    }

    public enum swPropertyManagerPageStatus_e
    {
        swPropertyManagerPage_Okay = 1,
    }

    public enum swRayTraceRenderImageFormat_e
    {
        swRayTraceRenderImageFormatFlexibleFramebufferFile = 1,
        swRayTraceRenderImageFormatJPEG = 2,
        swRayTraceRenderImageFormatJPEG2000 = 3,
        swRayTraceRenderImageFormatJPEG2000_16bit = 4,
        swRayTraceRenderImageFormatJPEG2000_16bitLossless = 5,
        swRayTraceRenderImageFormatOpenEXRFlat32bit = 6,
        swRayTraceRenderImageFormatOpenEXRHalf16bit = 7,
        swRayTraceRenderImageFormatOpenEXRTiledFlat32bit = 8,
        swRayTraceRenderImageFormatOpenEXRTiledHalf16bit = 9,
        swRayTraceRenderImageFormatPNG = 10,
        swRayTraceRenderImageFormatPNG16bit = 11,
        swRayTraceRenderImageFormatSGI = 12,
        swRayTraceRenderImageFormatTIFF = 13,
        swRayTraceRenderImageFormatTIFF16bit = 14,
        swRayTraceRenderImageFormatTIFF16bitUncompressed = 15,
        swRayTraceRenderImageFormatTarga = 16,
        swRayTraceRenderImageFormatWindowsBMP = 17,
        swRayTraceRenderImageFormatxHDR = 18,
    }

    public enum swRayTraceRenderQuality_e
    {
        swRayTraceRenderQualityGood = 1,
        swRayTraceRenderQualityBetter = 2,
        swRayTraceRenderQualityBest = 3,
        swRayTraceRenderQualityMax = 4,
    }

    public enum swRayTraceRenderingType_e
    {
    }

    /// <summary>
    /// The two values are swapped against SolidWorks, where swRebuildAll is 1 and swForceRebuildAll
    /// is 2.
    /// </summary>
    public enum swRebuildOptions_e
    {
        swForceRebuildAll = 1,
        swRebuildAll = 2,
    }

    public enum swRefPlaneReferenceConstraints_e
    {
    }

    public enum swRefPlaneReferenceIndex_e
    {
    }

    public enum swRefPlaneType_e
    {
    }

    public enum swRefPointAlongCurveType_e
    {
        swRefPointAlongCurveEvenlyDistributed = 1,
    }

    public enum swRefPointType_e
    {
    }

    public enum swReferencedFileStatus_e
    {
    }

    public enum swRelativeViewCreationDirection_e
    {
        swRelativeViewCreationDirection_FRONT = 1,
        swRelativeViewCreationDirection_LEFT = 2,
    }

    public enum swRenderMaterialIlluminationTypes_e
    {
    }

    public enum swRendererType_e
    {
        swRtRendererPhotoView360 = 2,
    }

    public enum swReorderComponentsWhere_e
    {
        swReorderComponents_LastInFolder = 1,
    }

    public enum swRoutingComponentGroupingOption_e
    {
    }

    public enum swRunMacroError_e
    {
        swRunMacroError_InvalidArg = 1,
        swRunMacroError_MacrosAreDisabled = 2,
        swRunMacroError_NotInDesignMode = 4,
        swRunMacroError_OnlyCodeModules = 8,
        swRunMacroError_OutOfMemory = 16,
        swRunMacroError_InvalidProcname = 32,
        swRunMacroError_InvalidPropertyType = 64,
        swRunMacroError_SuborFuncExpected = 128,
        swRunMacroError_BadParmCount = 256,
        swRunMacroError_BadVarType = 512,
        swRunMacroError_UserInterrupt = 1024,
        swRunMacroError_Exception = 2048,
        swRunMacroError_Overflow = 4096,
        swRunMacroError_TypeMismatch = 8192,
        swRunMacroError_ParamNotOptional = 16384,
        swRunMacroError_UnknownLCID = 32768,
        swRunMacroError_Busy = 65536,
        swRunMacroError_ConnectionTerminated = 131072,
        swRunMacroError_CallRejected = 262144,
        swRunMacroError_CallFailed = 524288,
        swRunMacroError_Zombied = 1048576,
        swRunMacroError_InvalidIndex = 2097152,
        swRunMacroError_NoPermission = 4194304,
        swRunMacroError_Reverted = 8388608,
        swRunMacroError_TooManyOpenFiles = 16777216,
        swRunMacroError_DiskError = 33554432,
        swRunMacroError_CantSave = 67108864,
        swRunMacroError_OpenFileFailed = 134217728,
    }

    public enum swRunMacroOption_e
    {
        swRunMacroUnloadAfterRun = 1,
    }

    public enum swSMBendState_e
    {
    }

    public enum swSMCommandStatus_e
    {
        swSMErrorNone = 0,
    }

    public enum swSaveAsOptions_e
    {
        swSaveAsOptions_Silent = 1,
        swSaveAsOptions_Copy = 2,
        swSaveAsOptions_SaveReferenced = 4,
    }

    public enum swSaveAsVersion_e
    {
        swSaveAsCurrentVersion = 1,
        swSaveAsDetachedDrawing = 2,
    }

    public enum swSceneBackgroundType_e
    {
        swBackgroundBoxreflection = 2,
        swBackgroundGradient = 3,
        swBackgroundImage = 4,
        swBackgroundNone = 5,
        swBackgroundRoombox = 6,
    }

    public enum swSearchFolderTypes_e
    {
        swDocumentType = 1,
    }

    /// <summary>
    /// swSelectOptionDefault is 1 in this stub, unlike SolidWorks, where it is 0.
    /// </summary>
    public enum swSelectOption_e
    {
        swSelectOptionDefault = 1,
    }

    /// <summary>
    /// This enum has no members in this stub, unlike SolidWorks, which names each selectable entity
    /// type here. Calling code can only pass cast integers.
    /// </summary>
    public enum swSelectType_e
    {
    }

    public enum swSetSectionLabelStatus_e
    {
    }

    public enum swSetValueInConfiguration_e
    {
        swSetValue_InSpecificConfigurations = 1,
        swSetValue_UseCurrentSetting = 2,
    }

    public enum swSetValueReturnStatus_e
    {
    }

    public enum swSheetMetalModifierError_e
    {
        swSheetMetalModifierError_None = 0,
    }

    public enum swSheetMetalOverrideDefaultParameters_e
    {
        swSheetMetalOverrideDefaultParameters_Radius = 1,
        swSheetMetalOverrideDefaultParameters_Thickness = 2,
    }

    public enum swSheetMetalReliefTypes_e
    {
    }

    public enum swSimpleFilletType_e
    {
    }

    public enum swSimpleFilletWhichFaces_e
    {
    }

    public enum swSketchPointType_e
    {
    }

    public enum swSketchRelationEntityTypes_e
    {
    }

    /// <summary>
    /// Values run 1 to 6 in this stub, unlike SolidWorks, where swSketchLINE is 0, swSketchARC 1,
    /// swSketchELLIPSE 2, swSketchSPLINE 3, swSketchTEXT 4 and swSketchPARABOLA 5.
    /// </summary>
    public enum swSketchSegments_e
    {
        swSketchLINE = 1,
        swSketchARC = 2,
        swSketchSPLINE = 3,
        swSketchELLIPSE = 4,
        swSketchTEXT = 5,
        swSketchPARABOLA = 6,
    }

    /// <summary>
    /// The numbering differs from SolidWorks, which runs swFrontView 1, swBackView 2, swLeftView 3,
    /// swRightView 4, swTopView 5, swBottomView 6, swIsometricView 7, swTrimetricView 8 and
    /// swDimetricView 9.
    /// </summary>
    public enum swStandardViews_e
    {
        swFrontView = 4,
        swBackView = 5,
        swLeftView = 6,
        swRightView = 7,
        swTopView = 8,
        swBottomView = 9,
        swIsometricView = 1,
        swTrimetricView = 2,
        swDimetricView = 3,
    }

    /// <summary>
    /// swStartSketchPlane is 1 in this stub, unlike SolidWorks, where it is 0.
    /// </summary>
    public enum swStartConditions_e
    {
        swStartSketchPlane = 1,
    }

    public enum swStyleSplineCurveType_e
    {
    }

    public enum swSweepDirection_e
    {
    }

    public enum swTableAnnotationType_e
    {
        swTableAnnotation_BillOfMaterials = 1,
    }

    public enum swTableItemInsertPosition_e
    {
    }

    public enum swTableSplitDirection_e
    {
        swTableSplit_Vertical = 1,
        swTableSplit_Horizontal = 2,
    }

    public enum swTangencyType_e
    {
    }

    /// <summary>
    /// The order is reversed against SolidWorks, where swTextAlignmentTop is 0,
    /// swTextAlignmentMiddle 1 and swTextAlignmentBottom 2.
    /// </summary>
    public enum swTextAlignmentVertical_e
    {
        swTextAlignmentBottom = 1,
        swTextAlignmentMiddle = 2,
        swTextAlignmentTop = 3,
    }

    public enum swTextJustification_e
    {
        swTextJustificationCenter = 1,
        swTextJustificationLeft = 2,
        swTextJustificationNone = 3,
        swTextJustificationRight = 4,
    }

    public enum swToolBoxPartType_e
    {
        swNotAToolboxPart = 1,
        swToolboxStandardPart = 2,
    }

    public enum swToolbarDockStatePosition_e
    {
    }

    public enum swTransparencyState_e
    {
    }

    public enum swTreeControlItemType_e
    {
    }

    public enum swTwistControlType_e
    {
    }

    public enum swUnitsForce_e
    {
        swUnitsForce_Dynes = 1,
        swUnitsForce_KilogramForce = 2,
        swUnitsForce_Kilonewtons = 3,
        swUnitsForce_Meganewtons = 4,
        swUnitsForce_Millinewtons = 5,
        swUnitsForce_Newtons = 6,
        swUnitsForce_OunceForce = 7,
        swUnitsForce_PoundForce = 8,
    }

    public enum swUnitsTimeUnit_e
    {
        swUnitsTimeUnit_Hour = 1,
        swUnitsTimeUnit_Microsecond = 2,
        swUnitsTimeUnit_Millisecond = 3,
        swUnitsTimeUnit_Minute = 4,
        swUnitsTimeUnit_Nanosecond = 5,
        swUnitsTimeUnit_Second = 6,
    }

    public enum swUserPreferenceDoubleValue_e
    {
        swDxfMergingDistance = 1,
        swTiffPrintDrawingPaperHeight = 2,
        swTiffPrintDrawingPaperWidth = 3,
    }

    public enum swUserPreferenceIntegerValue_e
    {
        swAcisVersion = 1,
        swDxfMultiSheetOption = 2,
        swDxfOutputFonts = 3,
        swDxfOutputLineStyles = 4,
        swDxfVersion = 5,
        swExportStlQuality = 6,
        swExportStlUnit = 7,
        swExportVrmlOutput = 8,
        swExportVrmlUnits = 9,
        swHLRQualityResolution = 10,
        swIGESCurveRepresentation = 11,
        swIGESSystem = 12,
        swIfc4ExportType = 13,
        swIfcExportUnits = 14,
        swIgesRepresentation = 15,
        swJPEGCompression = 16,
        swParasolidOutputVersion = 17,
        swPartSaveAsAssemblyOption = 18,
        swPdf3DExportAccuracy = 19,
        swPdfExportShadedDrafDpi = 20,
        swPdfExportSharpenedOleDpi = 21,
        swRevisionTableShowRowIDs = 22,
        swStepAP = 23,
        swStepExportAs = 24,
        swTiffCompressionScheme = 25,
        swTiffImageType = 26,
        swTiffPrintDPI = 27,
        swTiffPrintPaperSize = 28,
        swTiffPrintScaleFactor = 29,
        swTiffScreenOrPrintCapture = 30,
        swUnitSystem = 31,
        swUnits = 32,
        swUnitsAngular = 33,
        swUnitsDualLinear = 34,
        swUnitsEnergyUnits = 35,
        swUnitsForce = 36,
        swUnitsLinear = 37,
        swUnitsMassPropLength = 38,
        swUnitsMassPropMass = 39,
        swUnitsMassPropVolume = 40,
        swUnitsPowerUnits = 41,
        swUnitsTimeUnits = 42,
        swAcisOutputGeometryPreference = 43,
        swAcisOutputUnits = 44,
    }

    public enum swUserPreferenceOption_e
    {
        swDetailingNoOptionSpecified = 1,
        swDefault = 2,
    }

    public enum swUserPreferenceStringListValue_e
    {
    }

    public enum swUserPreferenceStringValue_e
    {
        swDefaultTemplatePart = 1,
        swDefaultTemplateAssembly = 2,
        swDefaultTemplateDrawing = 3,
        swFileLocationsScenes = 4,
        swFileLocationsMaterialDatabases = 5,
    }

    public enum swUserPreferenceTextFormat_e
    {
    }

    public enum swUserPreferenceToggle_e
    {
        swSketchSnapping = 1,
        swSketchNumericInputOnEntityCreation = 2,
        swInputDimValOnCreate = 3,
        swAcisExportAttribute = 4,
        swAcisExportSplitPeriodic = 5,
        swAcisWriteMultiBodyAsSingleBody = 6,
        swConvOptimizeEdgeLength = 7,
        swDXFHighQualityExport = 8,
        swDxfEndPointMerge = 9,
        swDxfExportAllSheetsToPaperSpace = 10,
        swDxfExportSplinesAsSplines = 11,
        swEDrawingExportAllowMeasure = 12,
        swEDrawingExportAllowSTLExport = 13,
        swEDrawingExportRecalcMotionStudies = 14,
        swEDrawingExportSaveAnimation = 15,
        swEDrawingExportSaveAnimationIn1File = 16,
        swEDrawingExportSaveBom = 17,
        swEDrawingsExportIncludeLayersNotToPrint = 18,
        swEDrawingsSaveAnimationToAllConfigs = 19,
        swEDrawingsSaveShadedData = 20,
        swExportStlOutput = 21,
        swExportStlPreview = 22,
        swExportStlWritePart = 23,
        swExportVrmlWritePart = 24,
        swHLRImproveCurveQualityAtHigherSettings = 25,
        swIGESExportSplitPeriodicFaces = 26,
        swIfcExportCustomProperties = 27,
        swIfcExportMaterialAndMassProperties = 28,
        swIfcExportOmniClass = 29,
        swIfcExportUniClass = 30,
        swIgesExport3DCurves = 31,
        swIgesExportAsWireframe = 32,
        swIgesExportSaveFileOption = 33,
        swIgesExportSketchEntities = 34,
        swIgesExportSolidAndSurface = 35,
        swIgesFlattenAssemblyOption = 36,
        swIgesHighTrimCurveAccuracy = 37,
        swPdf3DExportCompression = 38,
        swPdfExportEmbedFonts = 39,
        swPdfExportHeaderFooter = 40,
        swPdfExportHighQualityLines = 41,
        swPdfExportInColor = 42,
        swPdfExportIncludeLayersNotToPrint = 43,
        swPdfExportUseCurrentPrintLineWeights = 44,
        swSTLBinaryFormat = 45,
        swSaveGeometryAndDatumAxissAsDumbGeometry = 46,
        swStepExport3DCurveFeatures = 47,
        swStepExportFaceEdgeProps = 48,
        swStepExportSTEPConfigurationData = 49,
        swStepExportSplitPeriodic = 50,
        swTiffExportIncludeLayersNotToPrint = 51,
        swTiffPrintScaleToFit = 52,
        swXTAssemSaveFormat = 53,
    }

    public enum swViewAlignment_e
    {
    }

    public enum swViewDisplayMode_e
    {
        swDisplayModeHiddenLinesRemoved = 1,
        swDisplayModeHiddenLinesVisible = 2,
        swDisplayModeWireframe = 3,
        swShaded = 4,
        swShadedWithEdge = 5,
    }

    public enum swViewEntityType_e
    {
        swViewEntityType_Edge = 1,
        swViewEntityType_Vertex = 2,
        swViewEntityType_Face = 3,
        swViewEntityType_SilhouetteEdge = 4,
    }

    public enum swVisibilityState_e
    {
    }

    public enum swWindowState_e
    {
    }

    public enum swWzdHoleCounterSinkHeadClearanceTypes_e
    {
    }

    public enum swWzdHoleScrewClearanceTypes_e
    {
    }

    public enum swWzdHoleStandardFastenerTypes_e
    {
    }

    public enum swWzdHoleTypes_e
    {
    }

    public enum swZeroQuantityDisplay_e
    {
    }
}
