// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the sldworks interop: the application, documents, features, geometry and user interface.
// Only the members that PrivaLor.SolidWorks calls; coclass names are interfaces deriving from their
// I-form, and versioned interfaces derive from the version before them.
namespace SolidWorks.Interop.sldworks
{
    public interface Annotation : IAnnotation
    {
    }

    public interface AnnotationView : IAnnotationView
    {
    }

    public interface AppearanceSetting : IAppearanceSetting
    {
    }

    public interface AssemblyDoc : IAssemblyDoc, DAssemblyDocEvents_Event
    {
    }

    public interface AutoBalloonOptions : IAutoBalloonOptions
    {
    }

    public interface BalloonOptions : IBalloonOptions
    {
    }

    public interface BaseFlangeFeatureData : IBaseFlangeFeatureData
    {
    }

    public interface Body2 : IBody2
    {
    }

    public interface BodyFolder : IBodyFolder
    {
    }

    public interface BomFeature : IBomFeature
    {
    }

    public interface BomTableAnnotation : IBomTableAnnotation
    {
    }

    public interface BomTableSortData : IBomTableSortData
    {
    }

    public interface BoundingBoxFeatureData : IBoundingBoxFeatureData
    {
    }

    public interface Callout : ICallout
    {
    }

    public interface CommandGroup : ICommandGroup
    {
    }

    public interface CommandManager : ICommandManager
    {
    }

    public interface CommandTab : ICommandTab
    {
    }

    public interface CommandTabBox : ICommandTabBox
    {
    }

    public interface Component2 : IComponent2
    {
    }

    public interface Configuration : IConfiguration
    {
    }

    public interface ConfigurationManager : IConfigurationManager
    {
    }

    public interface CoordinateSystemFeatureData : ICoordinateSystemFeatureData
    {
    }

    public interface Curve : ICurve
    {
    }

    public interface CurveParamData : ICurveParamData
    {
    }

    public interface CustomBendAllowance : ICustomBendAllowance
    {
    }

    public interface CustomPropertyManager : ICustomPropertyManager
    {
    }

    public interface DesignTable : IDesignTable
    {
    }

    public interface Dimension : IDimension
    {
    }

    public interface DisplayDimension : IDisplayDimension
    {
    }

    public interface DisplayStateSetting : IDisplayStateSetting
    {
    }

    public interface DocumentSpecification : IDocumentSpecification
    {
    }

    public interface DrSection : IDrSection
    {
    }

    public interface DrawingComponent : IDrawingComponent
    {
    }

    public interface DrawingDoc : IDrawingDoc, DDrawingDocEvents_Event
    {
    }

    public interface Edge : IEdge
    {
    }

    public interface Entity : IEntity
    {
    }

    public interface EquationMgr : IEquationMgr
    {
    }

    public interface ExportPdfData : IExportPdfData
    {
    }

    public interface Face : IFace
    {
    }

    public interface Face2 : IFace2, Face
    {
    }

    public interface FaultEntity : IFaultEntity
    {
    }

    public interface FeatMgrView : IFeatMgrView
    {
    }

    public interface Feature : IFeature
    {
    }

    public interface FeatureFolder : IFeatureFolder
    {
    }

    public interface FeatureManager : IFeatureManager
    {
    }

    public interface FlatPatternFeatureData : IFlatPatternFeatureData
    {
    }

    public interface Frame : IFrame
    {
    }

    public interface HelixFeatureData : IHelixFeatureData
    {
    }

    public interface IAnnotation
    {
        int Color { get; set; }
        bool GetDashedLeader();
        bool GetLeaderAllAround();
        int GetLeaderCount();
        bool GetLeaderPerpendicular();
        object GetLeaderPointsAtIndex(int index);
        int GetLeaderSide();
        int GetLeaderStyle();
        string GetName();
        IAnnotation GetNext3();
        object GetPosition();
        bool GetSmartArrowHeadStyle();
        int GetType();
        string Layer { get; set; }
        int LayerOverride { get; set; }
        int LeaderLineStyle { get; set; }
        int LeaderThickness { get; set; }
        double LeaderThicknessCustom { get; set; }
        int OwnerType { get; }
        bool Select3(bool append, SelectData arg1);
        int SetLeader3(int arg0, int arg1, bool smartArrowHeadStyle, bool perpendicular, bool allAround, bool dashed);
        bool SetName(string name);
        bool SetPosition2(double x, double y, double z);
        bool SetTextFormat(int index, bool useDoc, TextFormat arg2);
        bool UseDocDispLeader { get; set; }
        int Visible { get; set; }
    }

    public interface IAnnotationView
    {
        bool Activate();
        bool ActivateAndReorient();
        bool Always2D { get; }
        double AngleMadeWithViewHorizontal { get; }
        int AnnotationCount { get; }
        bool FlatPatternView { get; }
        object GetAnnotations2(bool dimXpertOnly, bool unassignedInPlane);
        bool Hide();
        bool IsShown();
        bool MoveAnnotations(Annotation[] arg0);
        bool Orient();
        bool Show();
        bool UnassignedView { get; }
    }

    public interface IAppearanceSetting
    {
        bool BlurryReflection { get; set; }
        int Color { get; set; }
        double Diffuse { get; set; }
        bool DoubleSided { get; set; }
        double Luminous { get; set; }
        double Reflection { get; set; }
        double RoundSharpEdges { get; set; }
        double Specular { get; set; }
        int SpecularColor { get; set; }
        double SpecularSpread { get; set; }
        double Transparent { get; set; }
    }

    public interface IAssemblyDoc
    {
        object AddComponent5(string filePath, int arg1, string empty, bool pullExistingComponentOpenInAssembly, string configurationName, double x, double y, double z);
        object AddComponents3(string[] arg0, double[] arg1, object arg2);
        object AddMate5(int arg0, int arg1, bool flip, double distance, double distanceAbsUpperLimit, double distanceAbdLowerLimit, int arg6, int arg7, double angle, double angleAbsUpperLimit, double angleAbsLowerLimit, bool arg11, bool lockRotation, int arg13, out int errorCode);
        bool CompConfigProperties5(int arg0, int arg1, bool visible, bool arg3, string referencedConfigurationName, bool excludeFromBom, bool isEnvelope);
        bool DeleteSelections(int arg0);
        object FeatureByName(string name);
        void FixComponent();
        object GetComponentByID(int componentID);
        IComponent2 GetComponentByName(string componentName);
        object GetComponents(bool topLevelOnly);
        object GetEditTarget();
        IComponent2 GetEditTargetComponent();
        int InsertNewVirtualPart(object arg0, out Component2 comp);
        bool LightweightAllResolved();
        bool ReorderComponents(object arg0, object folder, int arg2);
        int ResolveAllLightWeightComponents(bool warnUser);
        bool SetComponentSuppression(int arg0);
        void UnfixComponent();
        void ViewCollapseAssembly();
    }

    public interface IAutoBalloonOptions
    {
        double CustomSize { get; set; }
        int EditBalloonOption { get; set; }
        bool EditBalloons { get; set; }
        object FirstItem { get; set; }
        bool IgnoreMultiple { get; set; }
        bool InsertMagneticLine { get; set; }
        int ItemNumberIncrement { get; set; }
        int ItemNumberStart { get; set; }
        int ItemOrder { get; set; }
        string Layername { get; set; }
        int Layout { get; set; }
        bool LeaderAttachmentToFaces { get; set; }
        string LowerText { get; set; }
        int LowerTextContent { get; set; }
        bool ReverseDirection { get; set; }
        int Size { get; set; }
        int Style { get; set; }
        string UpperText { get; set; }
        int UpperTextContent { get; set; }
    }

    public interface IBalloonOptions
    {
        double CustomSize { get; set; }
        int ItemNumberIncrement { get; set; }
        int ItemNumberStart { get; set; }
        int ItemOrder { get; set; }
        string Layername { get; set; }
        string LowerText { get; set; }
        int LowerTextContent { get; set; }
        string QuantityDenotationText { get; set; }
        bool QuantityOverride { get; set; }
        string QuantityOverrideValue { get; set; }
        int QuantityPlacement { get; set; }
        bool ShowQuantity { get; set; }
        int Size { get; set; }
        int Style { get; set; }
        string UpperText { get; set; }
        int UpperTextContent { get; set; }
    }

    public interface IBaseFlangeFeatureData
    {
        bool AccessSelections(ModelDoc2 arg0, Component2 arg1);
        object GetTableRadii(string thicknessTableName);
        object GetTableThicknesses();
        int GetTableThicknessesCount();
        bool OverrideKFactor { get; set; }
        bool OverrideRadius { get; set; }
        bool OverrideThickness { get; set; }
        void ReleaseSelectionAccess();
        double Thickness { get; set; }
        string ThicknessTableName { get; set; }
    }

    public partial interface IBody2
    {
        IFaultEntity Check3 { get; }
        void CreateBodyFromSurfaces();
        void CreatePlanarTrimSurfaceDLL(double[] verts, object arg1);
        bool DeSelect();
        object GetBodyBox();
        int GetEdgeCount();
        object GetEdges();
        bool GetExtremePoint(double i, double j, double k, out double x, out double y, out double z);
        int GetFaceCount();
        object GetFaces();
        int GetFeatureCount();
        object GetFeatures();
        object GetFirstFace();
        object GetMassProperties(double density);
        string GetMaterialIdName2();
        string GetMaterialPropertyName(string configurationName, out string databaseName);
        ITexture GetTexture(string configurationName);
        int GetType();
        int GetVertexCount();
        object GetVertices();
        bool HasMaterialPropertyValues();
        void HideBody(bool hide);
        bool IsSheetMetal();
        bool IsTemporaryBody();
        double[] MaterialPropertyValues2 { get; set; }
        string Name { get; set; }
        bool RemoveMaterialProperty(int arg0, string[] arg1);
        bool Select2(bool append, SelectData arg1);
        bool SetMaterialIdName2(string name);
        int SetMaterialProperty(string configurationName, string databaseName, string materialName);
        bool Visible { get; }
    }

    public interface IBodyFolder
    {
        bool GetAutomaticCutList();
        bool GetAutomaticUpdate();
        object GetBodies();
        int GetBodyCount();
        int GetCutListType();
        IFeature GetFeature();
        bool SetAutomaticCutList(bool automatic);
        bool SetAutomaticUpdate(bool update);
        int Type { get; }
        bool UpdateCutList();
    }

    public interface IBomFeature
    {
        string Configuration { get; set; }
        bool DetailedCutList { get; set; }
        bool DisplayAsOneItem { get; set; }
        bool FollowAssemblyOrder2 { get; set; }
        object GetFeature();
        string GetReferencedModelName();
        int GetTableAnnotationCount();
        object GetTableAnnotations();
        bool KeepCurrentItemNumbers { get; set; }
        bool KeepMissingItems { get; set; }
        int NumberingTypeOnIndentedBOM { get; set; }
        int PartConfigurationGrouping { get; set; }
        int RoutingComponentGrouping { get; set; }
        int SequenceStartNumber { get; set; }
        bool StrikeoutMissingItems { get; set; }
        int TableType { get; set; }
        int ZeroQuantityDisplay { get; set; }
    }

    public interface IBomTableAnnotation
    {
        IBomFeature BomFeature { get; }
        object GetBomTableSortData();
        object GetComponents2(int rowIndex, string configuration);
        bool Sort(BomTableSortData arg0);
    }

    public interface IBomTableSortData
    {
        bool DoNotChangeItemNumber { get; set; }
        int SortMethod { get; set; }
        bool get_Ascending(int sortOrderIndex);
        int get_ColumnIndex(int sortOrderIndex);
        void set_Ascending(int sortOrderIndex, bool ascending);
        void set_ColumnIndex(int sortOrderIndex, int columnIndex);
    }

    public interface IBoundingBoxFeatureData
    {
        bool AccessSelections(ModelDoc2 arg0, Component2 arg1);
        bool IncludeEnvelopeComponents { get; set; }
        bool IncludeHiddenBodies { get; set; }
        bool IncludeHiddenComponents { get; set; }
        bool IncludeSurfaces { get; set; }
        object PlanarEntity { get; set; }
        int ReferenceFaceOrPlane { get; set; }
        void ReleaseSelectionAccess();
    }

    public interface ICallout
    {
        bool Display(bool show);
        bool EnablePushPin { get; set; }
        int FontSize { get; set; }
        void GetTargetPoint(int rowId, out double x, out double y, out double z);
        bool MultipleLeaders { get; set; }
        int OpaqueColor { get; set; }
        MathPoint Position { get; set; }
        void SetTargetPoint(int rowId, double x, double y, double z);
        bool SkipColon { get; set; }
        int TargetStyle { get; set; }
        bool TextBox { get; set; }
        TextFormat TextFormat { get; set; }
        bool get_IgnoreValue(int rowId);
        string get_Label2(int rowId);
        int get_TextColor(int rowId);
        string get_Value(int rowId);
        bool get_ValueInactive(int rowId);
        void set_IgnoreValue(int rowId, bool visible);
        void set_Label2(int rowId, string label);
        void set_TextColor(int rowId, int arg1);
        void set_Value(int rowId, string value);
        void set_ValueInactive(int rowId, bool arg1);
    }

    public interface ICoEdge
    {
        object GetEdge();
        object GetLoop();
        object GetPartner();
    }

    public interface ICommandGroup
    {
        bool Activate();
        int AddCommandItem2(string name, int position, string hintString, string displayName, int imageListIndex, string callbackFunction, string enableMethod, int userId, int arg8);
        int AddSpacer2(int position, int arg1);
        string CustomNames { get; set; }
        int DockingState { get; set; }
        bool HasEnabledButton { get; }
        bool HasMenu { get; set; }
        bool HasToolbar { get; set; }
        string[] IconList { get; set; }
        string[] MainIconList { get; set; }
        string Name { get; }
        int NumberOfGroupItems { get; }
        int SelectType { get; set; }
        int ShowInDocumentType { get; set; }
        int ToolbarId { get; }
        int get_CommandID(int commandIndex);
        int get_MenuPosition(int arg0);
        void set_MenuPosition(int arg0, int position);
    }

    public interface ICommandManager
    {
        ICommandTab AddCommandTab(int arg0, string tabName);
        ICommandGroup AddContextMenu(int id, string title);
        object CommandTabs(int arg0);
        ICommandGroup CreateCommandGroup2(int id, string title, string tooltip, string hint, int position, bool ignorePreviousVersion, ref int e);
        ICommandGroup GetCommandGroup(int id);
        int GetCommandIDsCount(int id);
        ICommandTab GetCommandTab(int arg0, string tabName);
        int GetCommandTabCount(int arg0);
        bool GetGroupDataFromRegistry(int groupId, out object commandIdsData);
        object GetGroups();
        int NumberOfFlyoutGroups { get; }
        int NumberOfGroups { get; }
        int RemoveCommandGroup2(int id, bool runtimeOnly);
        bool RemoveCommandTab(CommandTab arg0);
    }

    public interface ICommandTab
    {
        bool Active { get; set; }
        ICommandTabBox AddCommandTabBox();
        ICommandTabBox AddSeparator(CommandTabBox arg0, int commandId);
        object CommandTabBoxes();
        int GetCommandTabBoxCount();
        string Name { get; set; }
        void RemoveCommandTabBox(CommandTabBox arg0);
        bool Visible { get; set; }
    }

    public interface ICommandTabBox
    {
        bool AddCommands(int[] commandIds, SolidWorks.Interop.swconst.swCommandTabButtonTextDisplay_e[] textDisplayStyles);
    }

    public interface IComponent2
    {
        string ComponentReference { get; set; }
        bool ExcludeFromBOM { get; set; }
        object FeatureByName(string name);
        object FirstFeature();
        object GetBodies3(int arg0, out object info);
        object GetChildren();
        object GetCorresponding(object arg0);
        object GetCorrespondingEntity(Entity arg0);
        object GetDrawingComponent(View arg0);
        int GetID();
        object GetMaterialPropertyValues2(int arg0, string[] arg1);
        object GetMates();
        object GetModelDoc2();
        object GetModelTexture(string configurationName);
        object GetParent();
        string GetPathName();
        object GetRenderMaterials2(int arg0, string[] arg1);
        int GetRenderMaterialsCount2(int arg0, string[] arg1);
        int GetSuppression();
        object GetTessNorms();
        object GetTessTriangles(bool arg0);
        object GetTexture(string configurationName);
        int GetType();
        bool HasMaterialPropertyValues();
        bool IsEnvelope();
        bool IsFixed();
        bool IsLoaded();
        bool IsMirrored();
        bool IsPatternInstance();
        bool IsRoot();
        bool IsSmartComponent();
        bool IsSpeedPak { get; }
        bool IsVirtual { get; }
        double[] MaterialPropertyValues { get; set; }
        string Name2 { get; set; }
        string ReferencedConfiguration { get; set; }
        string ReferencedDisplayState2 { get; set; }
        bool RemoveMaterialProperty2(int arg0, string[] arg1);
        bool SaveVirtualComponent(string filePath);
        bool Select4(bool append, SelectData arg1, bool showPopup);
        void SetMaterialPropertyValues2(double[] arg0, int arg1, string[] arg2);
        bool SetReferencedDisplayStates(string displayState, int arg1, string[] arg2);
        void SetSuppression2(int arg0);
        bool SetTransformAndSolve2(MathTransform arg0);
        bool SetVisibilityInAsmDisplayStates(int arg0, int arg1, string[] arg2);
        int Solving { get; }
        MathTransform Transform2 { get; set; }
        int Visible { get; set; }
    }

    public interface IConfiguration
    {
        bool AddRebuildSaveMark { get; set; }
        string AlternateName { get; set; }
        bool ApplyDisplayState(string name);
        int BOMPartNoSource { get; set; }
        int ChildComponentDisplayInBOM { get; set; }
        string Comment { get; set; }
        bool CopyDisplayStateFromConfiguration(Configuration arg0, string displayStateName);
        bool CreateDisplayState(string name);
        ICustomPropertyManager CustomPropertyManager { get; }
        bool DeleteDisplayState(string name);
        string Description { get; set; }
        int Get3DExperienceType();
        object GetChildren();
        int GetChildrenCount();
        object GetDisplayStateComponentVisibility(string name, bool onlyHiddenComponents, bool topLevelOnly, out object components);
        object GetDisplayStates();
        int GetDisplayStatesCount();
        int GetID();
        Configuration GetParent();
        IComponent2 GetRootComponent3(bool resolve);
        SWScene GetScene();
        bool IsDerived();
        bool IsDirty();
        bool IsLoaded();
        bool LargeDesignReviewMark { get; set; }
        bool Lock { get; set; }
        string Name { get; set; }
        bool NeedsRebuild { get; }
        bool RenameDisplayState(string name, string newName);
        bool Select2(bool append, SelectData arg1);
        bool SuppressNewComponentModels { get; set; }
        bool SuppressNewFeatures { get; set; }
        int Type { get; }
        bool UseAlternateNameInBOM { get; set; }
        bool UseDescriptionInBOM { get; set; }
    }

    public interface IConfigurationManager
    {
        Configuration ActiveConfiguration { get; }
        IConfiguration AddConfiguration(string name, string comment, string alternateName, int arg3, string parentConfigurationName, string description);
        IModelDoc2 Document { get; }
        bool EnableConfigurationTree { get; set; }
        bool LinkDisplayStatesToConfigurations { get; set; }
        void SortConfigurationTree(int arg0);
    }

    public interface ICoordinateSystemFeatureData
    {
        bool AccessSelections(ModelDoc2 arg0, Component2 arg1);
        void ReleaseSelectionAccess();
        IMathTransform Transform { get; }
        bool XFlipped { get; set; }
        bool YFlipped { get; set; }
        bool ZFlipped { get; set; }
    }

    public interface ICurve
    {
        void ApplyTransform(MathTransform arg0);
        object CircleParams { get; }
        object Copy();
        ICurve CreateTrimmedCurve2(double x, double y, double z, double x3, double y4, double z5);
        object Evaluate2(double parameter, int numberOfDerivatives);
        ISplineParamData GetBCurveParams5(bool cubic, bool nonRational, bool forceNonPeriodic, bool closed);
        object GetClosestPointOn(double x, double y, double z);
        bool GetEndParams(out double startParameter, out double endParameter, out bool isClosed, out bool isPeriodic);
        double GetLength3(double startParam, double endParam);
        object GetTessPts(double chordTolerance, double lengthTolerance, double[] arg2, double[] arg3);
        int Identity();
        bool IsBcurve();
        bool IsCircle();
        bool IsEllipse();
        bool IsLine();
        bool IsTrimmedCurve();
        object LineParams { get; }
        object ReverseCurve();
        double ReverseEvaluate(double x, double y, double z);
    }

    public interface ICurveParamData
    {
        int CurveTag { get; }
        int CurveType { get; }
        object EndPoint { get; }
        bool Sense { get; }
        object StartPoint { get; }
        double UMaxValue { get; }
        double UMinValue { get; }
    }

    public interface ICustomBendAllowance
    {
        double BendAllowance { get; set; }
        double BendDeduction { get; set; }
        string BendTableFile { get; set; }
        double KFactor { get; set; }
        int Type { get; set; }
    }

    public interface ICustomPropertyManager
    {
        int Add3(string name, int arg1, string value, int arg3);
        int Count { get; }
        int Delete2(string name);
        /// <summary>
        /// The last out parameter is object in this stub, whereas SolidWorks declares it as an out
        /// bool telling whether the value was resolved.
        /// </summary>
        int Get5(string name, bool arg1, out string text, out string value, out object resolved);
        int GetAll2(ref object propNames, ref object propTypes, ref object propVals, ref object propResolv);
        object GetNames();
        int GetType2(string name);
        int Set2(string name, string value);
    }

    public interface IDesignTable
    {
        bool Attach();
        bool AutoAddNewConfigs { get; set; }
        bool AutoAddNewParams { get; set; }
        void Detach();
        void EditFeature();
        object EditTable2(bool newWindow);
        bool EnableCellDropdownLists { get; set; }
        string FileName { get; set; }
        int GetColumnCount();
        string GetEntryText(int row, int column);
        object GetEntryValue(int row, int column);
        int GetRowCount();
        string GetTitle();
        int GetTotalColumnCount();
        int GetTotalRowCount();
        bool IsActive();
        int LastError { get; set; }
        bool LinkToFile { get; set; }
        bool SaveAsExcelFile(string filePath);
        void SetEntryText(int row, int column, string text);
        void SetEntryValue(int row, int column, bool isText, string value);
        int SourceType { get; set; }
        bool Updatable { get; set; }
        bool UpdateFeature();
        bool UpdateModel();
        bool UpdateTable(int arg0, bool closeTable);
        bool Warn { get; set; }
        object Worksheet { get; }
        bool get_ColumnHidden(int column);
        bool get_RowHidden(int row);
    }

    public interface IDimension
    {
        int DrivenState { get; set; }
        string FullName { get; }
        int GetType();
        object GetValue3(int arg0, string[] arg1);
        string Name { get; set; }
        bool ReadOnly { get; set; }
        int SetValue3(double value, int arg1, string[] arg2);
    }

    public interface IDisplayDimension
    {
        bool DisplayAsChain { get; set; }
        bool ExplementaryAngle();
        object GetAnnotation();
        IDimension GetDimension2(int arg0);
        bool MarkedForDrawing { get; set; }
        bool OffsetText { get; set; }
        bool SetOverride(bool overrideState, double value);
        bool SmartWitness { get; set; }
        bool SupplementaryAngle();
        int Type2 { get; }
        bool VerticallyOppositeAngle();
    }

    public interface IDisplayStateSetting
    {
        Component2[] Entities { get; set; }
        int GetEntityCount();
        int GetNameCount();
        string[] Names { get; set; }
        int Option { get; set; }
        bool PartLevel { get; set; }
        bool RemoveAppearance { get; set; }
    }

    public interface IDocumentSpecification
    {
        int AddToRecentDocumentList { get; set; }
        bool AutoRepair { get; set; }
        string ConfigurationName { get; set; }
        bool CriticalDataRepair { get; set; }
        bool DetailingMode { get; set; }
        string DisplayState { get; set; }
        int DocumentType { get; set; }
        int Error { get; set; }
        string FileName { get; set; }
        bool IgnoreHiddenComponents { get; set; }
        bool InteractiveAdvancedOpen { get; set; }
        bool InteractiveComponentSelection { get; set; }
        bool LightWeight { get; set; }
        bool LoadExternalReferencesInMemory { get; set; }
        bool LoadModel { get; set; }
        object PLMObjectSpecification { get; }
        bool Query { get; set; }
        bool ReadOnly { get; set; }
        bool Selective { get; set; }
        string SheetName { get; set; }
        bool Silent { get; set; }
        bool UseLightWeightDefault { get; set; }
        bool UseSpeedPak { get; set; }
        bool ViewOnly { get; set; }
        int Warning { get; set; }
    }

    public interface IDrSection
    {
        bool CutSurfaceBodies { get; set; }
        bool CuttingLineShoulders { get; set; }
        bool DisplaySurfaceBodies { get; set; }
        bool ExcludeFasteners { get; set; }
        bool ExcludeSliceSectionBodies { get; set; }
        string GetLabel();
        bool GetReversedCutDirection();
        object GetView();
        bool IsAligned();
        string Layer { get; set; }
        bool ScaleHatchPattern { get; set; }
        double SectionDepth { get; set; }
        bool SetExcludedComponents(Component2[] arg0);
        int SetLabel2(string label);
        void SetReversedCutDirection(bool reversed);
    }

    public interface IDrawingComponent
    {
        IComponent2 Component { get; }
        bool DeSelect();
        object GetChildren();
        int GetChildrenCount();
        bool IsRoot();
        string Name { get; }
        bool Select(bool append, SelectData arg1);
        IView View { get; }
        bool Visible { get; set; }
    }

    public partial interface IDrawingDoc
    {
        bool ActivateSheet(string name);
        bool ActivateView(string name);
        object ActiveDrawingView { get; }
        object AutoBalloon5(AutoBalloonOptions arg0);
        bool AutomaticViewUpdate { get; set; }
        bool Create1stAngleViews2(string modelName);
        bool Create3rdAngleViews2(string modelName);
        IAutoBalloonOptions CreateAutoBalloonOptions();
        object CreateDrawViewFromModelView3(string modelName, string viewName, double x, double y, int arg4);
        object CreateFlatPatternViewFromModelView3(string filePath, string configurationName, double x, double y, double z, bool hideBendLines, bool flipView);
        object CreateRelativeView(string modelFilePath, double x, double y, int arg3, int arg4);
        object CreateSectionViewAt5(double x, double y, int arg2, string label, int arg4, Component2[] arg5, double sectionDepth);
        object CreateText2(string text, double x, double y, double z, double textHeight, double radians);
        object CreateUnfoldedViewAt3(double x, double y, int arg2, bool breakAlignment);
        bool DrawingViewRotate(double radians);
        void EditSheet();
        void EditTemplate();
        object FeatureByName(string name);
        object GetCurrentSheet();
        object GetFirstView();
        object GetSheetNames();
        object GetViews();
        bool HiddenViewsVisible { get; set; }
        object InsertModelAnnotations3(int arg0, int arg1, bool allViews, bool removeDuplicateDimensions, bool hiddenFeatureDimensions, bool usePlacementInSketch);
        bool InsertModelInPredefinedView(string modelName);
        object InsertTableAnnotation2(bool arg0, double x, double y, int arg3, string tableTemplateFilePath, int rows, int columns);
        bool IsDetailingMode();
        bool NewSheet4(string name, int arg1, int arg2, double numerator, double denominator, bool firstAngle, string empty, double paperWidth, double paperHeight, string empty9, int arg10, int arg11, int arg12, int arg13, int arg14, int arg15);
        bool PasteSheet(int arg0, int arg1);
        bool ReorderSheets(string[] arg0);
        bool SetupSheet5(string sheetName, int arg1, int arg2, double scaleNumerator, double scaleDenominator, bool firstAngle, string templatePath, double width, double height, string propertyViewName, bool removeModifiedNotes);
        Sheet get_Sheet(string name);
    }

    public interface IEdge
    {
        bool EdgeInFaceSense(Face2 arg0);
        object GetBody();
        object GetCurve();
        ICurveParamData GetCurveParams3();
        object GetEndVertex();
        object GetStartVertex();
        object GetTangentEdges();
        int GetTangentEdgesCount();
        object GetTwoAdjacentFaces2();
        bool IsParamReversed();
    }

    public interface IEntity
    {
        IDrawingComponent GetDrawingComponent(View arg0);
        IEntity GetSafeEntity();
        int GetType();
        IComponent2 IGetComponent2();
        bool IsSafe { get; }
        bool Select4(bool append, SelectData arg1);
    }

    public interface IEquationMgr
    {
        int Add2(int index, string equation, bool solve);
        int Add3(int index, string equation, bool solve, int arg3, string[] arg4);
        int AngularEquationUnits { get; set; }
        bool AutomaticSolveOrder { get; set; }
        int Delete(int index);
        string FilePath { get; set; }
        int GetCount();
        bool LinkToFile { get; set; }
        int SetEquationAndConfigurationOption(int index, string equation, int arg2, string[] arg3);
        bool get_Disabled(int index);
        string get_Equation(int index);
        bool get_GlobalVariable(int index);
        double get_Value(int index);
        void set_Equation(int index, string equation);
    }

    public interface IExportPdfData
    {
        bool ExportAs3D { get; set; }
        object GetSheets();
        int GetWhichSheets();
        bool SetSheets(int arg0, string[] arg1);
        bool ViewPdfAfterSaving { get; set; }
    }

    public interface IFace
    {
    }

    public interface IFace2 : IFace
    {
        IFaultEntity Check { get; }
        bool FaceInSurfaceSense();
        double GetArea();
        object GetBody();
        object GetBox();
        object GetClosestPointOn(double x, double y, double z);
        int GetEdgeCount();
        object GetEdges();
        object GetFeature();
        object GetFirstLoop();
        int GetLoopCount();
        object GetLoops();
        object GetMaterialPropertyValues2(int arg0, string[] arg1);
        object GetNextFace();
        IMathPoint GetProjectedPointOn(MathPoint arg0, MathVector arg1);
        int GetShellType();
        object GetSurface();
        object GetTessNorms();
        object GetTessTriangles(bool arg0);
        ITexture GetTexture(string configurationName);
        object GetUVBounds();
        bool HasMaterialPropertyValues();
        void Highlight(bool highlight);
        bool IsSame(Face2 arg0);
        string MaterialIdName { get; set; }
        object MaterialPropertyValues { get; set; }
        string MaterialUserName { get; set; }
        object Normal { get; }
        bool RemoveMaterialProperty2(int arg0, string[] arg1);
        bool RemoveTexture2(string configurationName);
        void SetMaterialPropertyValues2(double[] arg0, int arg1, string[] arg2);
        bool SetTexture(string configurationName, Texture arg1);
    }

    public interface IFaultEntity
    {
        int Count { get; }
        object get_Entity2(int i);
        int get_ErrorCode(int i);
    }

    public interface IFeatMgrView
    {
        int ActivateView();
        bool DeActivateView();
        bool DeleteView();
    }

    public interface IFeature
    {
        string CreatedBy { get; }
        ICustomPropertyManager CustomPropertyManager { get; }
        string DateCreated { get; }
        string DateModified { get; }
        bool ExcludeFromCutList { get; set; }
        object GetChildren();
        int GetCreatedVersion();
        object GetDefinition();
        object GetFaces();
        object GetFirstDisplayDimension();
        object GetFirstSubFeature();
        object GetMaterialPropertyValues2(int arg0, string[] arg1);
        int GetModifiedVersion();
        object GetNextDisplayDimension(IDisplayDimension displayDimension);
        object GetNextFeature();
        object GetNextSubFeature();
        IFeature GetOwnerFeature();
        object GetSpecificFeature2();
        ITexture GetTexture(string configurationName);
        string GetTypeName();
        string GetTypeName2();
        bool HasMaterialPropertyValues();
        object IsSuppressed2(int arg0, string[] arg1);
        bool ModifyDefinition(object comObj, ModelDoc2 arg1, Component2 arg2);
        string Name { get; set; }
        bool RemoveMaterialProperty2(int arg0, string[] arg1);
        bool Select2(bool append, int mark);
        void SetMaterialPropertyValues2(double[] arg0, int arg1, string[] arg2);
        bool SetSuppression2(int arg0, int arg1, string[] configurationNames);
        int Visible { get; }
    }

    public interface IFeatureFolder
    {
        object GetFeatures();
    }

    public partial interface IFeatureManager
    {
        object CreateDefinition(int arg0);
        IFeature CreateFeature(object featureData);
        object CreateSaveBodyFeature(Body2[] bodies, string[] savePaths, string assemblySaveFilePath, bool consumeBody, bool copyCustomProperties);
        IModelDoc2 Document { get; }
        int EditFreeze2(int arg0, string featureName, bool updateAllConfigs, bool unlockConfigs);
        bool EditRollback(int arg0, string featureName);
        bool EnableFeatureTree { get; set; }
        bool EnableFeatureTreeWindow { get; set; }
        IFeature FeatureExtrusion3(bool singleDirection, bool flipSideToCut, bool flipExtrusionDirection, int arg3, int arg4, double depthOrOffset1, double depthOrOffset2, bool isDraftEnabled, bool isDraftEnabled2, bool downToEnd, bool downToEnd2, double draftAngle, double draftAngle2, bool offsetReverse1, bool offseReverse2, bool flipThinWallLeftRight, bool flipThinWallLeftRight2, bool merge, bool defaultThinWallMirrorDirection, bool defaultThinWallMirrorDirection2, int arg20, double optionalResultThinness, bool flipStartOffset);
        ITreeControlItem GetFeatureTreeRootItem2(int arg0);
        object GetFeatures(bool topLevelOnly);
        IFeature GetFreezeLocation();
        object GetSheetMetalFolder();
        Feature InsertFeatureTreeFolder2(int arg0);
        IFeature InsertMoveCopyBody2(double i, double j, double k, double translationDistance, double x, double y, double z, double arg7, double arg8, double arg9, bool makeCopy, int numberOfCopies);
        IFeature InsertProtrusionBlend2(bool closed, bool keepTangency, bool forceNonRational, double tesselationToleranceFactor, short arg4, short arg5, double startTangentLength, double endTangentLength, bool startTangentDirection, bool endTangentDirection, bool isThinBody, double thickness1, double thickness2, short arg13, bool merge, bool useFeatScope, bool autoSelect, int arg17);
        IFeature InsertProtrusionSwept4(bool reverseDirection, bool reverseTwistDirection, int orientationOrTwistType, bool useCustomProfile, bool useThinFeature, int thinWallType, int twistControlType, bool closed, double thin1Thickness, double thin2Thickness, int keepTangency, int keepTangentSection, bool mergeResult, bool preserveSection, bool keepNormalConstant, double rotateValue, bool thinFromEnds2, bool customCircularProfile, double accuracy, int arg19);
        object InsertRefPlane(int arg0, double firstConstraintAngleOrDistance, int arg2, double secondConstraintAngleOrDistance, int arg4, double thirdConstraintAngleOrDistance);
        object InsertReferencePoint(int arg0, int arg1, double distanceOrPercentage, int numberOfPoints);
        bool MakeStyledCurves2(double tolerance, int arg1);
        void UpdateFeatureTree();
    }

    public interface IFlatPatternFeatureData
    {
        bool AccessSelections(ModelDoc2 arg0, Component2 arg1);
        double BreakCornerRadius { get; set; }
        int BreakCornerType { get; set; }
        bool CornerTreatment { get; set; }
        double CornerTrimRatioToThickness { get; set; }
        double CornerTrimReliefDistance { get; set; }
        int CornerTrimReliefType { get; set; }
        Face2[] ExcludedFaces { get; set; }
        Entity FixedFace2 { get; set; }
        bool MergeFace { get; set; }
        void ReleaseSelectionAccess();
        bool ShowSlitInCornerRelief { get; set; }
        bool SimplifyBends { get; set; }
        bool UseRatioToThickness { get; set; }
    }

    public interface IFrame
    {
        bool KeepInvisible { get; set; }
        bool MenuPinned { get; set; }
        void SetStatusBarText(string text);
    }

    public interface IHelixFeatureData
    {
        bool Clockwise { get; set; }
        int DefinedBy { get; set; }
        double Height { get; set; }
        double Pitch { get; set; }
        int PitchCount { get; }
        bool ReverseDirection { get; set; }
        double Revolution { get; set; }
        double StartingAngle { get; set; }
        bool Taper { get; set; }
        double TaperAngle { get; set; }
        bool TaperOutward { get; set; }
        bool VariablePitch { get; set; }
    }

    public interface ILayer
    {
        int Color { get; set; }
        string Description { get; set; }
        int GetID();
        string Name { get; set; }
        bool Printable { get; set; }
        int Style { get; set; }
        bool Visible { get; set; }
        int Width { get; set; }
    }

    public interface ILayerMgr
    {
        int AddLayer(string name, string description, int arg2, int arg3, int arg4);
        bool DeleteLayer(string name);
        int GetCount();
        string GetCurrentLayer();
        object GetLayer(string name);
        object GetLayerById(short arg0);
        object GetLayerList();
        int SetCurrentLayer(string name);
    }

    public interface ILight
    {
        int GetID();
    }

    public interface ILoop
    {
    }

    public interface ILoop2 : ILoop
    {
        int GetCoEdgeCount();
        object GetCoEdges();
        int GetEdgeCount();
        object GetEdges();
        object GetFace();
        object GetNext();
        int GetVertexCount();
        object GetVertices();
        bool IsOuter();
        bool IsSingular();
        bool Select(Edge arg0, bool append, SelectData arg2);
    }

    public interface IMagneticLine
    {
        bool AddNote(Note arg0, double position);
        double Angle { get; set; }
        MathPoint EndPoint { get; set; }
        bool EqualSpacing { get; set; }
        object GetNotes();
        int GetNotesCount();
        double Length { get; set; }
        bool RemoveNote(Note arg0, MathPoint arg1);
        MathPoint StartPoint { get; set; }
    }

    public interface IMassProperty2
    {
        int AccuracyLevel { get; set; }
        object CenterOfMass { get; }
        double Density { get; }
        object GetMomentOfInertia(int arg0);
        bool IncludeHiddenBodiesOrComponents { get; set; }
        double Mass { get; }
        object PrincipalMomentsOfInertia { get; }
        bool Recalculate();
        object SelectedItems { get; set; }
        bool SetCoordinateSystem(MathTransform arg0);
        bool ShowWeldBeadMass { get; set; }
        double SurfaceArea { get; }
        bool UseSystemUnits { get; set; }
        double Volume { get; }
        double WeldBeadMass { get; }
        object get_PrincipalAxesOfInertia(int arg0);
    }

    public interface IMate2
    {
        int Alignment { get; }
        bool CanBeFlipped { get; }
        bool Flipped { get; set; }
        int Type { get; }
    }

    public interface IMateInPlace
    {
        object Component { get; }
    }

    public interface IMathPoint
    {
        object AddVector(MathVector arg0);
        double[] ArrayData { get; set; }
        object ConvertToVector();
        object MultiplyTransform(MathTransform arg0);
        object Scale(double scalar);
        object Subtract(MathPoint arg0);
        object SubtractVector(MathVector arg0);
    }

    public interface IMathTransform
    {
        double[] ArrayData { get; set; }
        object Inverse();
        object Multiply(MathTransform arg0);
    }

    public interface IMathUtility
    {
        object CreatePoint(double[] arg0);
        object CreateTransform(double[] transformData);
        object CreateTransformRotateAxis(MathPoint arg0, MathVector arg1, double radians);
        object CreateVector(double[] arg0);
    }

    public interface IMathVector
    {
        object Add(MathVector arg0);
        double[] ArrayData { get; set; }
        object ConvertToPoint();
        object Cross(MathVector arg0);
        double Dot(MathVector arg0);
        object MultiplyTransform(MathTransform arg0);
        IMathVector Normalise();
        object Scale(double scalar);
    }

    public partial interface IModelDoc2
    {
        object ActiveView { get; }
        object AddDimension2(double dimensionPositionX, double dimensionPositionY, double dimensionPositionZ);
        object AddHorizontalDimension2(double dimensionPositionX, double dimensionPositionY, double dimensionPositionZ);
        object AddVerticalDimension2(double dimensionPositionX, double dimensionPositionY, double dimensionPositionZ);
        void BlankRefGeom();
        void BlankSketch();
        void ClearSelection2(bool arg0);
        IConfigurationManager ConfigurationManager { get; }
        object CreatePlaneFixed2(double[] arg0, double[] arg1, double[] arg2, bool arg3);
        bool DeleteConfiguration2(string configurationName);
        bool DeleteNamedView(string viewName);
        void EditCopy();
        void EditCut();
        void EditOrdinate();
        bool EditRebuild3();
        void EditSketch();
        bool EditSuppress2();
        bool EditUnsuppress2();
        IModelDocExtension Extension { get; }
        IFeatureManager FeatureManager { get; }
        object FirstFeature();
        bool ForceRebuild3(bool arg0);
        bool GetAmbientLightProperties(string name, ref double pAmbient, ref double pDiffuse, ref double pSpecular, ref int pColour, ref bool pEnabled, ref bool pFixed);
        int GetBendState();
        object GetConfigurationByName(string name);
        int GetConfigurationCount();
        object GetConfigurationNames();
        object GetDesignTable();
        bool GetDirectionLightProperties(string name, ref double pAmbient, ref double pDiffuse, ref double pSpecular, ref int pColour, ref bool pEnabled, ref bool pFixed, ref double x, ref double y, ref double z);
        object GetEquationMgr();
        int GetFeatureManagerWidth();
        object GetFirstModelView();
        object GetLayerManager();
        int GetLightSourceCount();
        string GetLightSourceName(int id);
        object GetModelViewNames();
        object GetNext();
        string GetPathName();
        bool GetPointLightProperties(string name, ref double pAmbient, ref double pDiffuse, ref double pSpecular, ref int pColour, ref bool pEnabled, ref bool pFixed, ref double x, ref double y, ref double z);
        bool GetSaveFlag();
        bool GetSpotlightProperties(string name, ref double pAmbient, ref double pDiffuse, ref double pSpecular, ref int pColour, ref bool pEnabled, ref bool pFixed, ref double x, ref double y, ref double z, ref double tgtX, ref double tgtY, ref double tgtZ, ref double coneAngle);
        string GetTitle();
        int GetType();
        int GetUpdateStamp();
        object IGet3rdPartyStorage(string name, bool arg1);
        void IRelease3rdPartyStorage(string name);
        ISelectionMgr ISelectionManager { get; }
        void InsertHelix(bool arg0, bool arg1, bool arg2, bool arg3, int arg4, int arg5, double pitch, double revolutions, int arg8, int arg9);
        void InsertLoftRefSurface2(bool closed, bool keepTangency, bool forceNonRational, double tesselationToleranceFactor, short arg4, short arg5);
        object InsertNote(string text);
        bool IsOpenedReadOnly();
        bool IsOpenedViewOnly();
        bool LargeAssemblyMode { get; set; }
        int LengthUnit { get; set; }
        void Lock();
        string MaterialIdName { get; set; }
        double[] MaterialPropertyValues { get; set; }
        ModelViewManager ModelViewManager { get; }
        void NameView(string viewName);
        void ObjectDisplayAsIcon();
        void ObjectDisplayContent();
        void ObjectResetsize();
        void Paste();
        bool Save3(int arg0, ref int pErrors, ref int pWarnings);
        bool SetAmbientLightProperties(string name, double ambient, double diffuse, double specular, int arg4, bool enabled, bool @fixed);
        int SetBendState(int arg0);
        bool SetDirectionLightProperties(string name, double ambient, double diffuse, double specular, int arg4, bool enabled, bool @fixed, double i, double j, double k);
        void SetPickMode();
        bool SetPointLightProperties(string name, double ambient, double diffuse, double specular, int arg4, bool enabled, bool @fixed, double x, double y, double z);
        bool SetReadOnlyState(bool readOnly);
        void SetSaveAsFileName(string fileName);
        void SetSaveFlag();
        bool SetSpotlightProperties(string name, double ambient, double diffuse, double specular, int arg4, bool enabled, bool @fixed, double x, double y, double z, double x10, double y11, double z12, double degrees);
        void SetTessellationQuality(int quality);
        bool SetTitle2(string newTitle);
        bool ShowConfiguration2(string configurationName);
        void ShowNamedView2(string empty, int arg1);
        void SketchAddConstraints(string arg0);
        ISketchManager SketchManager { get; }
        void UnBlankRefGeom();
        void UnLock();
        void UnblankSketch();
        object VersionHistory();
        void ViewZoomtofit2();
        bool Visible { get; set; }
    }

    public partial interface IModelDocExtension
    {
        bool AddDisplayStateSpecificRenderMaterial(RenderMaterial arg0, int arg1, string[] arg2, out int matId, out int instId);
        int AddOrdinateDimension(int arg0, double x, double y, double z);
        int AnnotationViewCount { get; }
        object AnnotationViews { get; }
        IBalloonOptions CreateBalloonOptions();
        ICallout CreateCallout(int rowCount, SolidWorks.Interop.swpublished.ISwCalloutHandler handler);
        object CreateMassProperty2();
        IRenderMaterial CreateRenderMaterial(string filePath);
        IStackedBalloonOptions CreateStackedBalloonOptions();
        ITexture CreateTexture(string textureFilePath, double scale, double degrees, bool blend);
        bool DeleteSelection2(int arg0);
        IModelDoc2 Document { get; }
        bool EditRebuildAll();
        bool ForceRebuildAll();
        int Get3DExperienceModelType();
        IAppearanceSetting GetAppearanceSetting();
        object GetDependencies(bool arg0, bool useSearchRules, bool arg2, bool arg3, bool arg4);
        IDisplayStateSetting GetDisplayStateSetting(int arg0);
        Feature GetLastFeatureAdded();
        object GetMassProperties2(int arg0, out int massPropsStatus, bool useSelectedComponents);
        object GetMaterialPropertyValues(int arg0, string[] arg1);
        object GetModelViews();
        int GetOLEObjectCount(int arg0);
        object GetOLEObjects(int arg0);
        object GetObjectByPersistReference3(System.Array persistentReference, out int nErrorCode);
        IPackAndGo GetPackAndGo();
        object GetPersistReference3(object swObj);
        object GetRenderMaterials2(int arg0, string[] arg1);
        int GetRenderMaterialsCount2(int arg0, string[] arg1);
        ITexture GetTexture(string configurationName);
        double GetUserPreferenceDouble(int arg0, int arg1);
        int GetUserPreferenceDoubleValueRange(int arg0, ref double value, ref double minValue, ref double maxValue);
        int GetUserPreferenceInteger(int arg0, int arg1);
        string GetUserPreferenceString(int arg0, int arg1);
        ITextFormat GetUserPreferenceTextFormat(int arg0, int arg1);
        bool GetUserPreferenceToggle(int arg0, int arg1);
        bool GetWhatsWrong(out object features, out object errorCodes, out object isWarning);
        int GetWhatsWrongCount();
        bool HasDesignTable();
        bool HasMaterialPropertyValues();
        object IGet3rdPartyStorageStore(string name, bool arg1);
        bool IRelease3rdPartyStorageStore(string name);
        INote InsertBOMBalloon2(BalloonOptions arg0);
        BomTableAnnotation InsertBomTable3(string template, int arg1, int arg2, int arg3, string configuration, bool hidden, int arg6, bool detailedCutList);
        ITableAnnotation InsertGeneralTableAnnotation(bool arg0, double x, double y, int arg3, string tableTemplateFilePath, int rows, int columns);
        ISwOLEObject InsertObjectFromFile(string filePath, bool createLink, int arg2, double x, double y, double z);
        bool InsertScene(string filePath);
        INote InsertStackedBalloon2(StackedBalloonOptions arg0);
        bool IsFutureVersion();
        int IsSamePersistentID(System.Array firstPersistentReference, System.Array secondPersistentReference);
        bool LinkedDisplayState { get; set; }
        bool LoadDraftingStandard(string fileName);
        int MultiSelect2(object arg0, bool append, SelectData arg2);
        int NeedsRebuild2 { get; }
        bool Rebuild(int arg0);
        bool RemoveMaterialProperty(int arg0, string[] arg1);
        void ReorderFeature(string name, string name1, int arg2);
        bool ResetStandardViews();
        bool RunCommand(int arg0, string arg1);
        /// <summary>
        /// The export-data parameter is typed ExportPdfData here, whereas SolidWorks declares it as
        /// object. There, export data of other kinds, such as that returned by GetExportFileData,
        /// can be passed too.
        /// </summary>
        bool SaveAs(string savePathWithExtension, int arg1, int arg2, ExportPdfData arg3, ref int errorTemp, ref int warnTemp);
        object SavePackAndGo(PackAndGo arg0);
        bool SelectByID2(string name, string type, double x, double y, double z, bool append, int mark, Callout arg7, int arg8);
        bool SelectByRay(double x, double y, double z, double i, double j, double k, double rayRadius, int arg7, bool append, int mark, int arg10);
        void SetMaterialPropertyValues(double[] arg0, int arg1, string[] arg2);
        bool SetUserPreferenceDouble(int arg0, int arg1, double value);
        bool SetUserPreferenceInteger(int arg0, int arg1, int value);
        bool SetUserPreferenceString(int arg0, int arg1, string value);
        bool SetUserPreferenceTextFormat(int arg0, int arg1, TextFormat arg2);
        bool SetUserPreferenceToggle(int arg0, int arg1, bool value);
        int ToolboxPartType { get; set; }
        bool UpdateStandardViews(string viewName, int arg1);
        bool UpgradeLegacyCustomProperties(bool includeAssemblyComponents);
        ICustomPropertyManager get_CustomPropertyManager(string configurationName);
        object get_DisplayMode(DisplayStateSetting arg0);
        object get_DisplayStateSpecMaterialPropertyValues(DisplayStateSetting arg0);
        object get_Transparency(DisplayStateSetting arg0);
        object get_Visibility(DisplayStateSetting arg0);
        void set_DisplayMode(DisplayStateSetting arg0, int[] arg1);
        void set_DisplayStateSpecMaterialPropertyValues(DisplayStateSetting arg0, AppearanceSetting[] arg1);
        void set_Transparency(DisplayStateSetting arg0, int[] arg1);
        void set_Visibility(DisplayStateSetting arg0, int[] arg1);
    }

    public interface IModelView
    {
        void Activate();
        void AddPerspective();
        int DisplayMode { get; set; }
        bool EnableGraphicsUpdate { get; set; }
        int FrameHeight { get; set; }
        int FrameState { get; set; }
        int FrameWidth { get; set; }
        object GetMouse();
        object GetNext();
        void GraphicsRedraw(double[] arg0);
        bool HasPerspective();
        double ObjectSizesAway { get; set; }
        MathTransform Orientation3 { get; set; }
        void RemovePerspective();
        IMathTransform Transform { get; }
    }

    public interface IModelViewManager
    {
        int ActiveFeatureManagerTabIndex { get; set; }
        object CreateFeatureMgrWindowFromHandlex64(string iconPath, long windowHandle, string tooltip, int arg3);
        object Document { get; }
        int GetConfigurationManagerTabIndex();
        int GetDimXpertManagerTabIndex();
        int GetDisplayManagerTabIndex();
        int GetFeatureManagerTreeTabIndex();
        int GetPropertyManagerTabIndex();
    }

    public interface IModeler
    {
        object CreatePlanarSurface2(double[] arg0, double[] arg1, double[] arg2);
    }

    public interface IMouse
    {
        bool Move(int x, int y, int arg2);
        bool MoveXYZ(double x, double y, double z, int arg3);
    }

    public partial interface INote
    {
        bool AllUpperCase { get; set; }
        double Angle { get; set; }
        bool BehindSheet { get; set; }
        object GetAnnotation();
        int GetBalloonSize();
        int GetBalloonStyle();
        object GetExtent();
        double GetHeight();
        int GetHeightInPoints();
        object GetLeaderInfo();
        string GetName();
        string GetText();
        int GetTextJustification();
        int GetTextVerticalJustification();
        bool HasExtraLeader();
        bool HasMultipleFonts { get; }
        bool IsAttached();
        bool IsBendLineNote { get; }
        bool LockPosition { get; set; }
        string PropertyLinkedText { get; set; }
        bool ReadOnly { get; set; }
        bool SetBalloon(int arg0, int arg1);
        void SetHeight(double heightInMetres);
        void SetHeightInPoints(int heightInPt);
        bool SetText(string text);
        void SetTextJustification(int arg0);
        void SetTextVerticalJustification(int arg0);
        string TagName { get; set; }
        bool TextRightToLeft { get; set; }
        bool Visible { get; set; }
        bool WatermarkBehindGeometry { get; set; }
        bool WatermarkNote { get; set; }
        double WatermarkTransparencyLevel { get; set; }
    }

    public interface IPLMObjectSpecification
    {
        string PLMID { get; set; }
    }

    public interface IPackAndGo
    {
        bool AddExternalDocuments(string[] arg0);
        string AddPrefix { get; set; }
        string AddSuffix { get; set; }
        bool FlattenToSingleFolder { get; set; }
        bool GetDocumentNames(out object names);
        int GetDocumentNamesCount();
        bool GetDocumentSaveToNames(out object filePaths, out object fileStatus);
        bool GetExternalDocuments(out object docs);
        string GetSaveToName();
        bool IncludeDrawings { get; set; }
        bool IncludeSimulationResults { get; set; }
        bool IncludeToolboxComponents { get; set; }
        bool RemoveExternalDocuments(string[] documentPaths);
        bool SetDocumentSaveToNames(string[] arg0);
        bool SetSaveToName(bool overrideIndividualNames, string path);
    }

    public interface IPartDoc
    {
        object CreateFeatureFromBody3(Body2 arg0, bool makeRefSurface, int arg2);
        object CreateNewBody();
        bool ExportToDWG2(string filePath, string filePath1, int arg2, bool exportToSingleFile, double[] alignmentArray, bool isXDirFlipped, bool isYDirFlipped, int arg7, string[] arg8);
        object FeatureByName(string name);
        object FirstFeature();
        object GetBodies2(int arg0, bool visibleOnly);
        string GetEntityName(Entity arg0);
        string GetMaterialPropertyName2(string configurationName, out string databaseName);
        object GetTessNorms();
        object GetTessTriangles(bool arg0);
        bool IsWeldment();
        double[] MaterialPropertyValues { get; set; }
        void SetMaterialPropertyName2(string configurationName, string databaseName, string materialName);
    }

    public interface IPropertyManagerPage2
    {
        object AddControl2(int id, short arg1, string caption, short arg3, int arg4, string toolTip);
        object AddGroupBox(int id, string caption, int arg2);
        void Close(bool ok);
        bool EnableButton(int arg0, bool enable);
        int GetFocus();
        bool Pinned { get; set; }
        bool SetFocus(int id);
        bool SetMessage3(string message, int arg1, int arg2, string caption);
        int Show2(int arg0);
        string Title { get; set; }
    }

    public interface IPropertyManagerPageActiveX
    {
        short Height { get; set; }
    }

    public interface IPropertyManagerPageBitmap
    {
        bool SetBitmapByName(string colourBitmapFilePath, string maskBitmapFilePath);
        bool SetStandardBitmap(int arg0);
    }

    public interface IPropertyManagerPageBitmapButton
    {
        bool Checked { get; set; }
        bool IsCheckable { get; }
        bool SetBitmapsByName3(string[] arg0, string[] maskImagesArray);
        bool SetStandardBitmaps(int arg0);
    }

    public interface IPropertyManagerPageButton
    {
        string Caption { get; set; }
    }

    public interface IPropertyManagerPageCheckbox
    {
        string Caption { get; set; }
        bool Checked { get; set; }
        int State { get; set; }
    }

    public interface IPropertyManagerPageCombobox
    {
        void AddItems(string[] arg0);
        void Clear();
        short CurrentSelection { get; set; }
        short DeleteItem(short index);
        string EditText { get; set; }
        short Height { get; set; }
        short InsertItem(short position, string text);
        int Style { get; set; }
        string get_ItemText(short index);
    }

    public interface IPropertyManagerPageControl
    {
        int BackgroundColor { get; set; }
        bool Enabled { get; set; }
        PropertyManagerPageGroup GetGroupBox();
        short Left { get; set; }
        int OptionsForResize { get; set; }
        bool SetPictureLabelByName(string colourBitmapFilePath, string maskBitmapFilePath);
        bool SetStandardPictureLabel(int arg0);
        void ShowBubbleTooltip(string title, string message, string bitmapFilePath);
        int TextColor { get; set; }
        string Tip { get; set; }
        short Top { get; set; }
        bool Visible { get; set; }
        short Width { get; set; }
    }

    public interface IPropertyManagerPageGroup
    {
        object AddControl2(int id, short arg1, string caption, short arg3, int arg4, string toolTip);
        int BackgroundColor { get; set; }
        string Caption { get; set; }
        bool Checked { get; set; }
        bool Expanded { get; set; }
        bool Visible { get; set; }
    }

    public interface IPropertyManagerPageLabel
    {
        string Caption { get; set; }
        short Height { get; set; }
        int Style { get; set; }
        bool get_Bold(short startChar, short endChar);
        int get_CharacterBackgroundColor(short startChar, short endChar);
        int get_CharacterColor(short startChar, short endChar);
        string get_Font(short startChar, short endChar);
        bool get_Italic(short startChar, short endChar);
        int get_Underline(short startChar, short endChar);
        void set_Bold(short startChar, short endChar, bool bold);
        void set_CharacterBackgroundColor(short startChar, short endChar, int arg2);
        void set_CharacterColor(short startChar, short endChar, int arg2);
        void set_Font(short startChar, short endChar, string fontName);
        void set_Italic(short startChar, short endChar, bool italic);
        void set_Underline(short startChar, short endChar, int arg2);
    }

    public interface IPropertyManagerPageListbox
    {
        void AddItems(string[] items);
        void Clear();
        short CurrentSelection { get; set; }
        short DeleteItem(short index);
        object GetSelectedItems();
        int GetSelectedItemsCount();
        short Height { get; set; }
        short InsertItem(short position, string text);
        int ItemCount { get; }
        int Style { get; set; }
        string get_ItemText(short index);
    }

    public interface IPropertyManagerPageNumberbox
    {
        void AddItems(string[] arg0);
        void Clear();
        short CurrentSelection { get; set; }
        short DeleteItem(short index);
        int DisplayedUnit { get; set; }
        short Height { get; set; }
        short InsertItem(short position, string text);
        void SetRange2(int arg0, double minimum, double maximum, bool inclusive, double increment, double fastIncrement, double slowIncrement);
        void SetSliderParameters(int positionCount, int divisionCount);
        int Style { get; set; }
        string Text { get; }
        double Value { get; set; }
        string get_ItemText(short index);
    }

    public interface IPropertyManagerPageOption
    {
        string Caption { get; set; }
        bool Checked { get; set; }
        int Style { get; set; }
    }

    public interface IPropertyManagerPageSelectionbox
    {
        bool AllowMultipleSelectOfSameEntity { get; set; }
        bool AllowSelectInMultipleBoxes { get; set; }
        Callout Callout { get; set; }
        int CurrentSelection { get; set; }
        object GetSelectedItems();
        int GetSelectedItemsCount();
        bool GetSelectionFocus();
        short Height { get; set; }
        int ItemCount { get; }
        int Mark { get; set; }
        bool SetCalloutLabel(string label);
        bool SetSelectedItem(short index, bool selected);
        bool SetSelectionColor(bool special, int arg1);
        void SetSelectionFilters(int[] arg0);
        void SetSelectionFocus();
        bool SingleEntityOnly { get; set; }
        int Style { get; set; }
        string get_ItemText(short index);
        int get_SelectionIndex(int index);
    }

    public interface IPropertyManagerPageSlider
    {
        void GetRange(ref int min, ref int max);
        short Height { get; set; }
        int LineSize { get; set; }
        int PageSize { get; set; }
        int Position { get; set; }
        bool SetRange(int minimum, int maximum);
        int Style { get; set; }
        int TickFrequency { get; set; }
    }

    public interface IPropertyManagerPageTextbox
    {
        short Height { get; set; }
        int Style { get; set; }
        string Text { get; set; }
    }

    public interface IPropertyManagerPageWindowFromHandle
    {
        int Height { get; set; }
        bool SetWindowHandlex64(long windowHandle);
    }

    public interface IRayTraceRenderer
    {
        bool CloseRayTraceRender();
        IRayTraceRendererOptions RayTraceRendererOptions { get; }
        bool RenderToFile(string filePath, int width, int height);
    }

    public interface IRayTraceRendererOptions
    {
        int FinalRenderQuality { get; set; }
        int ImageFormat { get; set; }
        int ImageHeight { get; set; }
        int ImageWidth { get; set; }
        bool IncludeAnnotationsInRendering { get; set; }
        int PreviewRenderQuality { get; set; }
        int RenderType { get; set; }
        void UpdateGraphics();
    }

    public interface IRefPlane
    {
        IMathTransform Transform { get; }
    }

    public interface IRefPlaneFeatureData
    {
        bool AccessSelections(ModelDoc2 arg0, Component2 arg1);
        void ReleaseSelectionAccess();
        bool ReverseDirection { get; set; }
        int Type { get; }
        int Type2 { get; }
        int get_Constraint(int arg0);
        object get_Reference(int arg0);
        void set_Constraint(int arg0, int arg1);
        void set_Reference(int arg0, Entity arg1);
    }

    public interface IRefPoint
    {
        IMathPoint GetRefPoint();
    }

    public interface IReferenceCurve
    {
        object GetFirstSegment();
        object GetNextSegment();
        int GetSegmentCount();
        object GetSegments();
        bool SetColor(int arg0);
        bool SetVisible(bool visible);
    }

    public interface IRenderMaterial
    {
        bool AddEntity(object arg0);
        double Ambient { get; set; }
        double Brightness { get; set; }
        double Diffuse { get; set; }
        double Emission { get; set; }
        string FileName { get; set; }
        object GetEntities();
        int GetEntitiesCount();
        object GetLinkedDisplayStates();
        void GetMaterialIds(out int materialType, out int materialIndex);
        int IlluminationShaderType { get; set; }
        bool LinkToFile { get; set; }
        int PrimaryColor { get; set; }
        double Reflectivity { get; set; }
        void RemoveAllEntities();
        double Roughness { get; set; }
        int SecondaryColor { get; set; }
        bool SetLinkedDisplayStates(int arg0, string[] arg1);
        double Specular { get; set; }
        int SpecularColor { get; set; }
        int TertiaryColor { get; set; }
        string TextureFilename { get; set; }
        double Translucency { get; set; }
        double Transparency { get; set; }
    }

    public interface IRevisionTableAnnotation
    {
        int AddRevision(string revision);
        string CurrentRevision { get; }
        bool DeleteRevision(int revisionId, bool deleteSymbols);
        object GetAllCustomProperties();
        int GetAllCustomPropertiesCount();
        string GetColumnCustomProperty(int columnIndex);
        int GetIdForRowNumber(int rowIndex);
        string GetRevisionForId(int revisionId);
        int GetRevisionSymbolCount(int revisionId);
        int GetRowNumberForId(int revisionId);
        ISheet GetSheet();
        IRevisionTableFeature RevisionTableFeature { get; }
        bool SetColumnCustomProperty(int columnIndex, string customProperty);
    }

    public interface IRevisionTableFeature
    {
        IFeature GetFeature();
        int GetTableAnnotationCount();
        object GetTableAnnotations();
    }

    public interface ISWScene
    {
        int BackgroundBottomGradientColor { get; set; }
        string BackgroundEnvImage { get; set; }
        string BackgroundImage { get; set; }
        int BackgroundTopGradientColor { get; set; }
        int BackgroundType { get; set; }
        bool DeleteFloorAppearance();
        double EnvironmentRotation { get; set; }
        bool FloorAutoSize { get; set; }
        double FloorDepth { get; set; }
        bool FloorReflections { get; set; }
        double FloorRotation { get; set; }
        bool FloorShadows { get; set; }
        double FloorWidth { get; set; }
        bool Modify();
    }

    public interface ISaveBodyFeatureData
    {
        bool AccessSelections(ModelDoc2 arg0, Component2 arg1);
        bool AddSaveBodies(Body2[] swBodies, string[] bodyPaths);
        string AssemblyPath { get; set; }
        bool ConsumeBody { get; set; }
        bool CopyCustomProperties { get; set; }
        void GetSaveBodies(out object swBodiesObject, out object bodyPathsObject, out object savedStatusObject);
        int GetSaveBodiesCount();
        void ReleaseSelectionAccess();
        bool RemoveSaveBodies(Body2[] arg0);
    }

    public interface ISaveTo3DExperienceOptions
    {
        string FileName { get; set; }
        bool SetRevisionComments(string comments);
    }

    public interface ISelectData
    {
        Callout Callout { get; set; }
        int Mark { get; set; }
        View View { get; set; }
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
    }

    public interface ISelectionMgr
    {
        ICallout CreateCallout2(int rowCount, SolidWorks.Interop.swpublished.ISwCalloutHandler handler);
        ISelectData CreateSelectData();
        int DeSelect2(int index, int mark);
        bool EnableContourSelection { get; set; }
        bool EnableSelection { get; set; }
        object GetSelectedObject6(int index, int mark);
        int GetSelectedObjectCount2(int mark);
        int GetSelectedObjectType3(int index, int mark);
        object GetSelectedObjectsComponent4(int index, int mark);
        IView GetSelectedObjectsDrawingView2(int index, int mark);
        int get_SelectionColor(int mark);
        void set_SelectionColor(int mark, int arg1);
    }

    public interface ISheet
    {
        string CustomPropertyView { get; set; }
        string GetDrawingZone(double x, double y);
        int GetID();
        string GetName();
        object GetProperties2();
        int GetSize(ref double width, ref double height);
        object GetViews();
        MagneticLine InsertMagneticLine(MathPoint arg0, MathPoint arg1);
        RevisionTableAnnotation RevisionTable { get; }
        void SetName(string value);
        void SetProperties2(int arg0, int arg1, double scaleNumerator, double scaleDenominator, bool firstAngle, double paperWidth, double paperHeight, bool sameCustomProperty);
        bool SetScale(double numerator, double denominator, bool scaleAnnotationPosition, bool scaleAnnotationTextHeight);
        bool SheetFormatVisible { get; set; }
        TableAnchor get_TableAnchor(int arg0);
    }

    public interface ISheetMetalFeatureData
    {
        bool AccessSelections(ModelDoc2 arg0, Component2 arg1);
        int AutoReliefType { get; set; }
        double BendRadius { get; set; }
        Entity FixedReference { get; set; }
        ICustomBendAllowance GetCustomBendAllowance();
        int GetOverrideDefaultParameter2(int arg0, out bool overrideDefaultParameter);
        int GetUseGaugeTable(out bool useGaugeTable, out string gaugeTableFilePath);
        void ReleaseSelectionAccess();
        double ReliefRatio { get; set; }
        void SetCustomBendAllowance(CustomBendAllowance arg0);
        int SetOverrideDefaultParameter2(int arg0, bool overrideDefaultParameter);
        int SetUseGaugeTable(bool useGaugeTable, string gaugeTableFilePath);
        double Thickness { get; set; }
        bool UseAutoRelief { get; set; }
    }

    public interface ISheetMetalFolder
    {
        IFeature GetFeature();
        int GetSheetMetalCount();
        object GetSheetMetals();
    }

    public interface ISilhouetteEdge
    {
        Curve GetCurve();
        MathPoint GetEndPoint();
        Face2 GetFace();
        MathPoint GetStartPoint();
        View GetView();
        bool Select2(bool append, SelectData arg1);
    }

    public interface ISimpleFilletFeatureData2
    {
        bool AccessSelections(ModelDoc2 arg0, Component2 arg1);
        bool AsymmetricFillet { get; set; }
        int ConicTypeForCrossSectionProfile { get; set; }
        bool ConstantWidth { get; set; }
        bool CurvatureContinuous { get; set; }
        double DefaultConicRhoOrRadius { get; set; }
        double DefaultDistance { get; set; }
        double DefaultRadius { get; set; }
        Edge[] Edges { get; set; }
        Feature[] Features { get; set; }
        int FilletItemsCount { get; }
        double GetConicRhoOrRadius(object arg0);
        double GetDistance(object arg0);
        int GetEdgeCount();
        int GetFaceCount(int arg0);
        object GetFaces(int arg0);
        int GetFeatureCount();
        object GetFilletItemAtIndex(int index);
        double GetRadius(object arg0);
        void ReleaseSelectionAccess();
        void SetConicRhoOrRadius(object arg0, double conicRhoValue);
        void SetDistance(object arg0, double distance2);
        void SetFaces(int arg0, Face2[] arg1);
        void SetRadius(object arg0, double radius);
        int Type { get; }
    }

    public interface ISketch
    {
        object GetSketchBlockInstances();
        object GetSketchContours();
        int GetSketchPictureCount();
        object GetSketchPictures();
        object GetSketchPoints2();
        object GetSketchRegions();
        object GetSketchSegments();
        bool Is3D();
        IMathTransform ModelToSketchTransform { get; }
        ISketchRelationManager RelationManager { get; }
    }

    public interface ISketchArc
    {
        object GetCenterPoint2();
        object GetEndPoint2();
        object GetNormalVector();
        double GetRadius();
        int GetRotationDir();
        object GetStartPoint2();
        int IsCircle();
    }

    public interface ISketchBlockDefinition
    {
        string FileName { get; set; }
        object GetFeature();
        int GetInstanceCount();
        object GetInstances();
        object GetSketch();
        MathPoint InsertionPoint { get; set; }
        bool LinkToFile { get; set; }
        bool Save(string filePath);
    }

    public interface ISketchBlockInstance
    {
        double Angle { get; set; }
        IMathTransform BlockToSketchTransform { get; }
        SketchBlockDefinition Definition { get; set; }
        bool DimensionDisplay { get; }
        int GetArrowHeadStyle();
        int GetAttributeCount();
        string GetAttributeValue(string tagName);
        object GetAttributes();
        int GetLeaderStyle();
        object GetSketch();
        MathPoint InstancePosition { get; set; }
        string Layer { get; set; }
        bool LockAngle { get; set; }
        string Name { get; set; }
        double Scale2 { get; set; }
        bool Select(bool append, SelectData arg1);
        bool SetAttributeValue(string tagName, string value);
        bool SetLeader(int arg0, int arg1);
        int TextDisplay { get; set; }
        int Visible { get; set; }
    }

    public interface ISketchContour
    {
        bool DeSelect();
        object GetEdges();
        int GetEdgesCount();
        object GetSketchSegments();
        int GetSketchSegmentsCount();
        bool IsClosed();
        bool Select2(bool append, SelectData arg1);
        object Sketch { get; }
    }

    public interface ISketchEllipse
    {
        object GetCenterPoint2();
        object GetEndPoint2();
        object GetMajorPoint2();
        object GetMinorPoint2();
        int GetRotationDir();
        object GetStartPoint2();
    }

    public interface ISketchLine
    {
        object GetEndPoint2();
        object GetStartPoint2();
        bool Infinite { get; }
        bool MakeInfinite();
    }

    public interface ISketchManager
    {
        Sketch ActiveSketch { get; }
        bool AddToDB { get; set; }
        object Create3PointArc(double x, double y, double z, double x3, double y4, double z5, double x6, double y7, double z8);
        object CreateCircleByRadius(double x, double y, double z, double radius);
        object CreateLine(double x, double y, double z, double x3, double y4, double z5);
        object CreatePoint(double x, double y, double z);
        object CreateSpline3(double[] arg0, object arg1, object arg2, bool simulateNaturalEnds, out object dummy);
        bool DisplayWhenAdded { get; set; }
        IModelDoc2 Document { get; }
        void ExplodeSketchBlockInstance(SketchBlockInstance arg0);
        object GetSketchBlockDefinitions();
        void Insert3DSketch(bool arg0);
        void InsertSketch(bool arg0);
        object InsertSketchBlockInstance(SketchBlockDefinition arg0, MathPoint arg1, double scale, double arg3);
        object InsertSketchPicture(string fileName);
        object MakeSketchBlockFromFile(MathPoint arg0, string filePath, bool linkedToFile, double scale, double arg4);
        object MakeSketchBlockFromSelected(MathPoint arg0);
        object MakeSketchBlockFromSketch(MathPoint arg0, Sketch arg1);
        bool SketchUseEdge3(bool arg0, bool arg1);
    }

    public interface ISketchParabola
    {
        object GetApexPoint2();
        object GetEndPoint2();
        object GetFocalPoint2();
        object GetStartPoint2();
        bool SetPoints(double x, double y, double z, double x3, double y4, double z5, double x6, double y7, double z8, double x9, double y10, double z11);
    }

    public interface ISketchPicture
    {
        double Angle { get; set; }
        bool Flip(bool sideToSide);
        bool Flipped { get; }
        object GetFeature();
        void GetOrigin(out double xOrigin, out double yOrigin);
        void GetSize(out double width, out double height);
        bool SetOrigin(double x, double y);
        bool SetSize(double width, double height, bool aspectRatioLocked);
    }

    public interface ISketchPoint
    {
        int Color { get; set; }
        bool DeSelect();
        object GetID();
        object GetRelations();
        int GetRelationsCount();
        ISketch GetSketch();
        string Layer { get; set; }
        int LayerOverride { get; set; }
        bool Select4(bool append, SelectData arg1);
        int Type { get; }
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
    }

    public interface ISketchRegion
    {
        bool DeSelect();
        object GetEdges();
        int GetEdgesCount();
        object GetFirstLoop();
        bool Select2(bool append, SelectData arg1);
        object Sketch { get; }
    }

    public interface ISketchRelation
    {
        object GetDefinitionEntities2();
        object GetDisplayDimension();
        object GetEntities();
        int GetEntitiesCount();
        object GetEntitiesType();
        int GetRelationType();
        bool ReplaceEntity(Entity arg0, ModelDoc2 arg1);
        bool Suppressed { get; set; }
    }

    public interface ISketchRelationManager
    {
        bool DeleteRelation(SketchRelation arg0);
    }

    public interface ISketchSegment
    {
        int Color { get; set; }
        bool ConstructionGeometry { get; set; }
        bool DeSelect();
        object GetConstraints();
        object GetCurve();
        object GetID();
        double GetLength();
        string GetName();
        object GetRelations();
        int GetRelationsCount();
        ISketch GetSketch();
        int GetType();
        string Layer { get; set; }
        int LayerOverride { get; set; }
        bool Select4(bool append, SelectData arg1);
        bool SelectChain(bool append, SelectData arg1);
        int Status { get; }
        int Style { get; set; }
        int Width { get; set; }
    }

    public interface ISketchSpline
    {
        int CurveType { get; set; }
        object GetPoints2();
        bool IsStyleSpline { get; }
        bool Proportional { get; set; }
        bool ShowSplineHandles { get; set; }
    }

    public interface ISketchText
    {
        object GetCoordinates();
        object GetEdges2();
        object GetTextFormat();
        bool GetUseDocTextFormat();
        bool SetCoordinates(double x, double y, double z);
        bool SetTextFormat(bool value, TextFormat arg1);
        string Text { get; set; }
    }

    public partial interface ISldWorks
    {
        object ActivateDoc3(string modelPath, bool arg1, int arg2, ref int activeErrors);
        object ActiveDoc { get; }
        int AddMenu(int arg0, string menuName, int position);
        int AddMenuItem5(int arg0, int cookie, string menuItemName, int position, string menuCallback, string menuEnableMethod, string hintString, string[] arg7);
        int ApplicationType { get; }
        void CloseDoc(string name);
        bool CommandInProgress { get; set; }
        object CreatePropertyManagerPage(string title, int arg1, SolidWorks.Interop.swpublished.IPropertyManagerPage2Handler9 handler, ref int errorsFromCall);
        TaskpaneView CreateTaskpaneView3(string[] arg0, string toolTip);
        void DocumentVisible(bool visible, int arg1);
        int DownloadFromMySolidWorksSettings(bool systemOptions, bool fileLocations, bool customizations);
        object Frame();
        int FrameState { get; set; }
        object GetAddInObject(string clsid);
        object GetCommandManager(int cookie);
        string GetCurrentWorkingDirectory();
        object GetDocumentDependencies2(string documentFilePath, bool arg1, bool useSearchRules, bool arg3);
        object GetDocuments();
        string GetExecutablePath();
        object GetExportFileData(int arg0);
        string GetFilePLMID(string filePath);
        object GetFirstDocument();
        int GetLatestSupportedFileVersion();
        object GetMacroMethods(string filePath, int arg1);
        object GetMaterialDatabases();
        string GetMaterialSchemaPathName();
        object GetMathUtility();
        object GetModeler();
        object GetOpenDocSpec(string filePath);
        int GetProcessID();
        object GetRayTraceRenderer(int arg0);
        object GetSaveTo3DExperienceOptions();
        string GetSearchFolders(int arg0);
        double GetUserPreferenceDoubleValue(int arg0);
        int GetUserPreferenceIntegerValue(int arg0);
        string GetUserPreferenceStringListValue(int arg0);
        string GetUserPreferenceStringValue(int arg0);
        bool GetUserPreferenceToggle(int arg0);
        int IsSame(object item1, object item2);
        int LoadAddIn(string fileName);
        ModelDoc2 LoadFile4(string filePath, string arguments, object arg2, ref int loadErrors);
        object NewDocument(string templateFilePath, int arg1, double width, double height);
        ModelDoc2 OpenDoc6(string filePath, int arg1, int arg2, string configuration, ref int loadErrors, ref int loadWarnings);
        IModelDoc2 OpenDoc7(DocumentSpecification documentSpecification);
        void QuitDoc(string name);
        string RevisionNumber();
        bool RunCommand(int arg0, string arg1);
        bool RunMacro2(string filePath, string moduleName, string procedureName, int arg3, out int el);
        int SendMsgToUser2(string message, int arg1, int arg2);
        bool SetAddinCallbackInfo2(long moduleHandle, SolidWorks.Interop.swpublished.ISwAddin addinCallbacks, int cookie);
        bool SetCurrentWorkingDirectory(string directory);
        void SetMissingReferencePathName(string filePath);
        void SetMultipleFilenamesPrompt(string[] arg0);
        void SetPromptFilename2(string filePath, string configurationName);
        bool SetSearchFolders(int arg0, string arg1);
        bool SetUserPreferenceDoubleValue(int arg0, double value);
        bool SetUserPreferenceIntegerValue(int arg0, int value);
        void SetUserPreferenceStringListValue(int arg0, string value);
        bool SetUserPreferenceStringValue(int arg0, string value);
        void SetUserPreferenceToggle(int arg0, bool value);
        bool StartupProcessCompleted { get; }
        int UnloadAddIn(string fileName);
        int UploadToMySolidWorksSettings(bool systemOptions, bool fileLocations, bool customizations);
        object VersionHistory(string filePath);
        bool Visible { get; set; }
    }

    public interface ISplineParamData
    {
        int Color { get; }
        int ControlPointsCount { get; }
        int Dimension { get; set; }
        bool GetControlPoints(out object data);
        int KnotPointsCount { get; }
        int Layer { get; }
        int LayerOverride { get; }
        int LineStyle { get; }
        int LineWidth { get; }
        int Order { get; set; }
        int Periodic { get; set; }
        int SegmentCount { get; }
        bool SetControlPoints(double[] arg0);
    }

    /// <summary>
    /// Empty in this stub, unlike SolidWorks, where the stacked-balloon options object carries
    /// settings such as balloon style and size before it is passed to InsertStackedBalloon2.
    /// </summary>
    public interface IStackedBalloonOptions
    {
    }

    public interface ISurface
    {
        object ConeParams2 { get; }
        object Copy();
        object CreateTrimmedSheet5(Curve[] arg0, bool preserveAnalyticCurves, double tolerance);
        object CylinderParams { get; }
        object EvaluateAtPoint(double x, double y, double z);
        object GetClosestPointOn(double x, double y, double z);
        object GetProjectedPointOn(MathPoint arg0, MathVector arg1);
        bool IntersectCurve2(Curve arg0, double[] curveStartAndEnd, ref object intersections, ref object uParams, ref object vParams);
        bool IsBlending();
        bool IsCone();
        bool IsCylinder();
        bool IsForeign();
        bool IsOffset();
        bool IsPlane();
        bool IsRevolved();
        bool IsSphere();
        bool IsSwept();
        bool IsTorus();
        object PlaneParams { get; }
        object SphereParams { get; }
        object TorusParams { get; }
    }

    public interface ISwOLEObject
    {
        int Aspect { get; }
        double[] Boundaries { get; set; }
        string Clsid { get; }
        string FileName { get; }
        bool IsLinked { get; }
        void Refresh();
        bool Select(bool append);
        object SetActive(bool active);
    }

    public interface ISwScene
    {
    }

    public interface ISweepFeatureData
    {
        bool AccessSelections(ModelDoc2 arg0, Component2 arg1);
        int Direction { get; set; }
        short EndTangencyType { get; set; }
        int GetPathType();
        int GetProfileType();
        double GetTwistAngle();
        bool Merge { get; set; }
        void ReleaseSelectionAccess();
        void SetTwistAngle(double radians);
        short StartTangencyType { get; set; }
        int SweepType { get; }
        short TwistControlType { get; set; }
    }

    public interface ITableAnchor
    {
        IFeature GetFeature();
        double[] Position { get; set; }
        int Type { get; }
    }

    public interface ITableAnnotation
    {
        int AnchorType { get; set; }
        bool Anchored { get; set; }
        int ColumnCount { get; }
        bool DeleteColumn(int columnIndex);
        bool DeleteRow(int rowIndex);
        IAnnotation GetAnnotation();
        ITextFormat GetCellTextFormat(int rowIndex, int columnIndex);
        string GetColumnTitle(int columnIndex);
        double GetColumnWidth(int columnIndex);
        ITableAnnotation GetNext();
        double GetRowHeight(int rowIndex);
        int GetSplitInformation(ref int index, ref int count, ref int rangeStart, ref int rangeEnd);
        ITextFormat GetTextFormat();
        bool InsertColumn2(int arg0, int destinationIndex, string name, int arg3);
        bool InsertRow(int arg0, int destinationIndex);
        bool IsCellMerged(int rowIndex, int columnIndex, ref int withRow, ref int withColumn);
        bool MergeCells(int rowStart, int columnStart, int rowEnd, int columnEnd);
        bool MoveColumn(int columnIndex, int arg1, int destinationIndex);
        bool MoveRow(int rowIndex, int arg1, int destinationIndex);
        int RowCount { get; }
        bool SaveAsPDF(string savePath);
        int TextHorizontalJustification { get; set; }
        int TextVerticalJustification { get; set; }
        string Title { get; set; }
        bool TitleVisible { get; set; }
        int TotalColumnCount { get; }
        int TotalRowCount { get; }
        int Type { get; }
        bool UnmergeCells(int rowIndex, int columnIndex);
        int get_CellTextHorizontalJustification(int rowIndex, int columnIndex);
        int get_CellTextVerticalJustification(int rowIndex, int columnIndex);
        bool get_ColumnHidden(int columnIndex);
        string get_DisplayedText(int rowIndex, int columnIndex);
        bool get_RowHidden(int rowIndex);
        string get_Text2(int rowIndex, int columnIndex, bool includeHidden);
        void set_ColumnHidden(int columnIndex, bool hidden);
        void set_RowHidden(int rowIndex, bool hidden);
        void set_Text2(int rowIndex, int columnIndex, bool includeHidden, string text);
    }

    public interface ITaskpaneView
    {
        bool DeleteView();
        bool DisplayWindowFromHandlex64(long windowHandle);
        bool HideView();
        bool ShowView();
    }

    public interface ITextFormat
    {
        bool BackWards { get; set; }
        bool Bold { get; set; }
        double CharHeight { get; set; }
        int CharHeightInPts { get; set; }
        double CharSpacingFactor { get; set; }
        double Escapement { get; set; }
        bool IsHeightSpecifiedInPts();
        bool Italic { get; set; }
        double LineLength { get; set; }
        double LineSpacing { get; set; }
        double ObliqueAngle { get; set; }
        bool Strikeout { get; set; }
        string TypeFaceName { get; set; }
        bool Underline { get; set; }
        bool UpsideDown { get; set; }
        bool Vertical { get; set; }
        double WidthFactor { get; set; }
    }

    public interface ITexture
    {
        double Angle { get; set; }
        bool BlendColor { get; set; }
        bool DecalType { get; }
        string GetSystemTextureName(string materialName, out bool exists);
        bool IgnoreColorMaterial { get; }
        string MaterialName { get; set; }
        double ScaleFactor { get; set; }
        double TransX { get; }
        double TransY { get; }
        double VScale { get; }
    }

    public interface ITreeControlItem
    {
        bool Expanded { get; set; }
        object GetFirstChild();
        object GetNext();
        object GetParent();
        object GetPrevious();
        object GetRoot();
        bool IsRoot { get; }
        object Object { get; }
        int ObjectType { get; }
        string Text { get; }
    }

    public interface IVertex
    {
        void Display(ModelDoc2 arg0, int arg1, double scale, bool highlightState);
        object GetAdjacentFaces();
        object GetPoint();
    }

    public interface IView
    {
        bool AlignWithView(int arg0, View arg1);
        Body2[] Bodies { get; set; }
        int GetAlignment();
        int GetAnnotationCount();
        object GetAnnotations();
        int GetBodiesCount();
        object GetDisplayDimensions();
        bool GetDisplayEdgesInShadedMode();
        int GetDisplayMode2();
        Annotation GetFirstAnnotation3();
        object GetFirstNote();
        TableAnnotation GetFirstTableAnnotation();
        object GetLines4(short arg0);
        string GetName2();
        object GetNextView();
        object GetNotes();
        object GetOutline();
        object GetPolylines7(short arg0, out object polylinesObj);
        string GetReferencedModelName();
        object GetSection();
        object GetSketch();
        int GetTableAnnotationCount();
        object GetTableAnnotations();
        bool GetUseParentDisplayMode();
        object GetVisibleDrawingComponents();
        object GetVisibleEntities2(Component2 arg0, int arg1);
        bool HasDesignTable();
        Edge[] HiddenEdges { get; set; }
        BomTableAnnotation InsertBomTable4(bool arg0, double arg1, double arg2, int arg3, int arg4, string config, string template, bool hidden, int arg8, bool detailedCutList);
        bool IsLightweight();
        IMathTransform ModelToViewTransform { get; }
        double[] Position { get; set; }
        bool PositionLocked { get; set; }
        bool ProjectedDimensions { get; set; }
        string ReferencedConfiguration { get; set; }
        IModelDoc2 ReferencedDocument { get; }
        void RemoveAlignment();
        bool ReplaceViewWithSketch();
        IDrawingComponent RootDrawingComponent { get; }
        double ScaleDecimal { get; set; }
        double[] ScaleRatio { get; set; }
        bool SelectEntity(Entity arg0, bool append);
        bool SetDisplayMode3(bool useParent, int arg1, bool facetted, bool draftQuality);
        void SetLightweightToResolved();
        object SetName2(string value);
        void SetResolvedToLightweight();
        ISheet Sheet { get; }
        int Type { get; }
        bool UseParentScale { get; set; }
        int UseSheetScale { get; set; }
    }

    public interface IWizardHoleFeatureData2
    {
        bool AccessSelections(ModelDoc2 arg0, Component2 arg1);
        double CounterBoreDepth { get; set; }
        double CounterBoreDiameter { get; set; }
        double Depth { get; set; }
        double Diameter { get; set; }
        object Face { get; }
        string FastenerSize { get; }
        int FastenerType2 { get; }
        double HeadClearance { get; set; }
        int HeadClearanceType { get; }
        double HoleDepth { get; set; }
        double HoleDiameter { get; set; }
        int HoleFit { get; set; }
        void ReleaseSelectionAccess();
        int Type { get; }
    }

    public interface Layer : ILayer
    {
    }

    public interface LayerMgr : ILayerMgr
    {
    }

    public interface Light : ILight
    {
    }

    public interface Loop : ILoop
    {
    }

    public interface Loop2 : ILoop2, Loop
    {
    }

    public interface MagneticLine : IMagneticLine
    {
    }

    public interface MassProperty2 : IMassProperty2
    {
    }

    public interface Mate2 : IMate2
    {
    }

    public interface MateInPlace : IMateInPlace
    {
    }

    public interface MathPoint : IMathPoint
    {
    }

    public interface MathTransform : IMathTransform
    {
    }

    public interface MathUtility : IMathUtility
    {
    }

    public interface MathVector : IMathVector
    {
    }

    public interface ModelDoc2 : IModelDoc2
    {
    }

    public interface ModelDocExtension : IModelDocExtension
    {
    }

    public interface ModelView : IModelView, DModelViewEvents_Event
    {
    }

    public interface ModelViewManager : IModelViewManager
    {
    }

    public interface Modeler : IModeler
    {
    }

    public interface Mouse : IMouse
    {
    }

    public interface Note : INote
    {
    }

    public interface PLMObjectSpecification : IPLMObjectSpecification
    {
    }

    public interface PackAndGo : IPackAndGo
    {
    }

    public interface PartDoc : IPartDoc, DPartDocEvents_Event
    {
    }

    public interface PropertyManagerPage2 : IPropertyManagerPage2
    {
    }

    public interface PropertyManagerPageActiveX : IPropertyManagerPageActiveX
    {
    }

    public interface PropertyManagerPageBitmap : IPropertyManagerPageBitmap
    {
    }

    public interface PropertyManagerPageBitmapButton : IPropertyManagerPageBitmapButton
    {
    }

    public interface PropertyManagerPageButton : IPropertyManagerPageButton
    {
    }

    public interface PropertyManagerPageCheckbox : IPropertyManagerPageCheckbox
    {
    }

    public interface PropertyManagerPageCombobox : IPropertyManagerPageCombobox
    {
    }

    public interface PropertyManagerPageControl : IPropertyManagerPageControl
    {
    }

    public interface PropertyManagerPageGroup : IPropertyManagerPageGroup
    {
    }

    public interface PropertyManagerPageLabel : IPropertyManagerPageLabel
    {
    }

    public interface PropertyManagerPageListbox : IPropertyManagerPageListbox
    {
    }

    public interface PropertyManagerPageNumberbox : IPropertyManagerPageNumberbox
    {
    }

    public interface PropertyManagerPageOption : IPropertyManagerPageOption
    {
    }

    public interface PropertyManagerPageSelectionbox : IPropertyManagerPageSelectionbox
    {
    }

    public interface PropertyManagerPageSlider : IPropertyManagerPageSlider
    {
    }

    public interface PropertyManagerPageTextbox : IPropertyManagerPageTextbox
    {
    }

    public interface PropertyManagerPageWindowFromHandle : IPropertyManagerPageWindowFromHandle
    {
    }

    public interface RayTraceRenderer : IRayTraceRenderer
    {
    }

    public interface RayTraceRendererOptions : IRayTraceRendererOptions
    {
    }

    public interface RefPlane : IRefPlane
    {
    }

    public interface RefPlaneFeatureData : IRefPlaneFeatureData
    {
    }

    public interface RefPoint : IRefPoint
    {
    }

    public interface ReferenceCurve : IReferenceCurve
    {
    }

    public interface RenderMaterial : IRenderMaterial
    {
    }

    public interface RevisionTableAnnotation : IRevisionTableAnnotation
    {
    }

    public interface RevisionTableFeature : IRevisionTableFeature
    {
    }

    public interface SWScene : ISWScene
    {
    }

    public interface SaveBodyFeatureData : ISaveBodyFeatureData
    {
    }

    public interface SaveTo3DExperienceOptions : ISaveTo3DExperienceOptions
    {
    }

    public interface SelectData : ISelectData
    {
    }

    public interface SelectionMgr : ISelectionMgr
    {
    }

    public interface Sheet : ISheet
    {
    }

    public interface SheetMetalFeatureData : ISheetMetalFeatureData
    {
    }

    public interface SheetMetalFolder : ISheetMetalFolder
    {
    }

    public interface SilhouetteEdge : ISilhouetteEdge
    {
    }

    public interface SimpleFilletFeatureData2 : ISimpleFilletFeatureData2
    {
    }

    public interface Sketch : ISketch
    {
    }

    public interface SketchArc : ISketchArc
    {
    }

    public interface SketchBlockDefinition : ISketchBlockDefinition
    {
    }

    public interface SketchBlockInstance : ISketchBlockInstance
    {
    }

    public interface SketchContour : ISketchContour
    {
    }

    public interface SketchEllipse : ISketchEllipse
    {
    }

    public interface SketchLine : ISketchLine
    {
    }

    public interface SketchManager : ISketchManager
    {
    }

    public interface SketchParabola : ISketchParabola
    {
    }

    public interface SketchPicture : ISketchPicture
    {
    }

    public interface SketchPoint : ISketchPoint
    {
    }

    public interface SketchRegion : ISketchRegion
    {
    }

    public interface SketchRelation : ISketchRelation
    {
    }

    public interface SketchRelationManager : ISketchRelationManager
    {
    }

    public interface SketchSegment : ISketchSegment
    {
    }

    public interface SketchSpline : ISketchSpline
    {
    }

    public interface SketchText : ISketchText
    {
    }

    public interface SldWorks : ISldWorks, DSldWorksEvents_Event
    {
    }

    public interface SplineParamData : ISplineParamData
    {
    }

    public interface StackedBalloonOptions : IStackedBalloonOptions
    {
    }

    public interface Surface : ISurface
    {
    }

    public interface SwOLEObject : ISwOLEObject
    {
    }

    public interface SweepFeatureData : ISweepFeatureData
    {
    }

    public interface TableAnchor : ITableAnchor
    {
    }

    public interface TableAnnotation : ITableAnnotation
    {
    }

    public interface TaskpaneView : ITaskpaneView
    {
    }

    public interface TextFormat : ITextFormat
    {
    }

    public interface Texture : ITexture
    {
    }

    public interface TreeControlItem : ITreeControlItem
    {
    }

    public interface Vertex : IVertex
    {
    }

    public interface View : IView
    {
    }

    public interface WizardHoleFeatureData2 : IWizardHoleFeatureData2
    {
    }
}
