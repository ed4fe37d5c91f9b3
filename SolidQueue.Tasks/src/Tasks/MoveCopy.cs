/*
 * Applies one move/copy-body feature to all bodies of a part, either as a translation or as a
 * rotation about a chosen point, and can keep the originals by copying. The constructor registers
 * parameters under the string keys in the constants, Execute reads them back by the same keys, and
 * RegisterParameterEvents shows only the fields the chosen operation uses. Execute selects every
 * body with one shared select data object before it inserts the feature, so selection has to
 * finish before the insertion call. Each outcome, including an empty part or a failed insertion,
 * is reported through the logger rather than thrown.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Geo.NET.Geometry;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Angle=Geo.NET.Units.Angle;

namespace SolidQueue.Tasks;

[SolidQueueTask("Move/Copy", "SolidQueue.Tasks.Icons.MoveCopy-20x20.png", "Part", "Move, rotate, and copy all solid and surface bodies within a part.")]
public class MoveCopy : SolidQueueTask
{
    #region Constructors

    /// <summary>
    /// Registers every parameter that Execute and RegisterParameterEvents later fetch by id, so
    /// each id used there must also be registered here.
    /// </summary>
    public MoveCopy(IApplicationData applicationData) : base(applicationData)
    {
        // Rotate is the default operation, so a new task shows the rotation fields until the user
        // switches to Translate. Angles are limited to -360 to 360 degrees, and positions and
        // distances to -10000 to 10000; all default to 0, so a rotation with defaults pivots about
        // the origin.
        TaskParameters.RegisterParameter(new SolidQueueEnumParameter<MoveCopyOptions>(_moveCopyOptionsId, "Move / copy options", "The type of operation.", MoveCopyOptions.Rotate, true));
        TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_xDegreesId, "X axis rotation", "The rotation around the X axis (degrees)", -360, 360, 10, 0));
        TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_yDegreesId, "Y axis rotation", "The rotation around the Y axis (degrees)", -360, 360, 10, 0));
        TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_zDegreesId, "Z axis rotation", "The rotation around the Z axis (degrees)", -360, 360, 10, 0));
        TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_xRotationPointId, "X rotation point", "The X position (mm) where the rotation takes place (0 is origin)", -10000, 10000, 1, 0));
        TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_yRotationPointId, "Y rotation point", "The Y position (mm) where the rotation takes place (0 is origin)", -10000, 10000, 1, 0));
        TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_zRotationPointId, "Z rotation point", "The Z position (mm) where the rotation takes place (0 is origin)", -10000, 10000, 1, 0));
        TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_xTranslateId, "X translate distance", "The translation distance from the X axis (mm)", -10000, 10000, 1, 0));
        TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_yTranslateId, "Y translate distance", "The translation distance from the Y axis (mm)", -10000, 10000, 1, 0));
        TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_zTranslateId, "Z translate distance", "The translation distance from the Z axis (mm)", -10000, 10000, 1, 0));
        // The copy flag defaults to false, so with the defaults the existing bodies are moved
        // rather than duplicated.
        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_copyCheckedId, "Copy body / bodies", "Creates copies of the body / bodies", false));
    }

    #endregion

    #region Enums

    public enum MoveCopyOptions
    {
        [Description("Translate")]
        Translate,
        [Description("Rotate")]
        Rotate
    }

    #endregion

    #region Constants

    /// <summary>
    /// Keys that link each registered parameter to its lookups in Execute and
    /// RegisterParameterEvents; registration and lookup must use the same string.
    /// </summary>
    private const string _moveCopyOptionsId = "MoveCopyOptions";
    private const string _xDegreesId = "XDegrees";
    private const string _yDegreesId = "YDegrees";
    private const string _zDegreesId = "ZDegrees";
    private const string _xTranslateId = "XTranslate";
    private const string _yTranslateId = "YTranslate";
    private const string _zTranslateId = "ZTranslate";
    private const string _xRotationPointId = "XRotationPoint";
    private const string _yRotationPointId = "YRotationPoint";
    private const string _zRotationPointId = "ZRotationPoint";
    private const string _copyCheckedId = "CopyChecked";

    #endregion

    #region SolidQueueTask Overrides

    /// <summary>
    /// Limits the task to part documents. A new list is built on each read, so a caller can't
    /// change the task's supported types through it.
    /// </summary>
    public override List<swDocumentTypes_e> SupportedDocumentTypes
    {
        get { return new List<swDocumentTypes_e> { swDocumentTypes_e.swDocPART }; }
    }

    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        // All parameters are read whatever the operation is. Hidden fields still hold values, but
        // only those that match the chosen operation reach the feature call below.
        MoveCopyOptions operation = TaskParameters.GetParameter<SolidQueueEnumParameter<MoveCopyOptions>>(_moveCopyOptionsId).Value;
        double xDegrees = TaskParameters.GetSingleParameter(_xDegreesId).GetValue<double>();
        double yDegrees = TaskParameters.GetSingleParameter(_yDegreesId).GetValue<double>();
        double zDegrees = TaskParameters.GetSingleParameter(_zDegreesId).GetValue<double>();
        double xTranslate = TaskParameters.GetSingleParameter(_xTranslateId).GetValue<double>();
        double yTranslate = TaskParameters.GetSingleParameter(_yTranslateId).GetValue<double>();
        double zTranslate = TaskParameters.GetSingleParameter(_zTranslateId).GetValue<double>();
        double xRotationPoint = TaskParameters.GetSingleParameter(_xRotationPointId).GetValue<double>();
        double yRotationPoint = TaskParameters.GetSingleParameter(_yRotationPointId).GetValue<double>();
        double zRotationPoint = TaskParameters.GetSingleParameter(_zRotationPointId).GetValue<double>();
        bool copyChecked = TaskParameters.GetSingleParameter(_copyCheckedId).GetValue<bool>();

        Model model = new Model(file.ModelDoc);
        Part partModel = model.AsPart();

        // One select data object with mark 1 is shared by every body selected below, so all bodies
        // carry the same mark when the feature is inserted.
        ModelSelectData selectData = model.SelectionManager.CreateSelectData();
        selectData.Mark = 1;

        // Collects graphics, sheet and solid bodies together. An empty result ends the task with
        // an error, and nothing is selected or inserted.
        List<PartBody> bodies = partModel.GetBodies(new List<swBodyType_e>{swBodyType_e.swGraphicsBody, swBodyType_e.swSheetBody, swBodyType_e.swSolidBody}, false);
        if (bodies.Count == 0)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Part contains no solid or surface bodies"));
            return;
        }

        // The feature call takes no list of bodies, so the bodies it acts on come from this
        // selection.
        foreach (PartBody body in bodies)
        {
            body.Select(true, selectData);
        }
        
        // Stays null if the operation matches neither branch or if the insertion returns nothing;
        // both cases lead to the error below.
        ModelFeature? feature = null;
        if (operation == MoveCopyOptions.Translate)
        {
            // A translation uses the three distances as the vector, with the origin as pivot and
            // zero angles, so no rotation is mixed in. For example, X=50, Y=0, Z=0 shifts the
            // selected bodies along X only.
            feature = model.FeatureManager.InsertMoveCopyBody(new Vector3D(xTranslate, yTranslate, zTranslate), 0, Point3D.Origin, Angle.FromDegrees(0), Angle.FromDegrees(0), Angle.FromDegrees(0), true, copyChecked);
        }
        else if (operation == MoveCopyOptions.Rotate)
        {
            // A rotation passes a zero vector, so the bodies only turn, about the point given by
            // the three rotation-point fields. For example, X=90 with Y and Z at 0 turns the
            // bodies about X alone.
            feature = model.FeatureManager.InsertMoveCopyBody(new Vector3D(0,0,0), 0, new Point3D(xRotationPoint, yRotationPoint, zRotationPoint), Angle.FromDegrees(xDegrees), Angle.FromDegrees(yDegrees), Angle.FromDegrees(zDegrees), true, copyChecked);
        }

        if (feature == null)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to create move / copy body feature"));
            return;
        }
        
        logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Bodies have been moved / copied"));
    }

    /// <summary>
    /// The enum comparison admits Standard and every tier ordered above it.
    /// </summary>
    public override bool IsIncludedInTier(SolidQueueTierE tier)
    {
        return tier >= SolidQueueTierE.Standard;
    }
    
    public override bool IsLicensed()
    {
        // Blocks on the asynchronous license check through Result. The task counts as licensed
        // only when a license file comes back.
        PrivaLor.Licensing.Client.ApplicationLicensing licensing = new PrivaLor.Licensing.Client.ApplicationLicensing();
        return licensing.IsFixedProductLicensedAsync("SolidQueue-TormeLio").Result.LicenseFile != null;
    }

    /// <summary>
    /// Fetches each parameter once, so the local functions below work on these references instead
    /// of repeating the lookups.
    /// </summary>
    protected override void RegisterParameterEvents()
    {
        ISolidQueueParameter xDegrees = TaskParameters.GetSingleParameter(_xDegreesId);
        SolidQueueEnumParameter<MoveCopyOptions> moveCopyOptions = TaskParameters.GetParameter<SolidQueueEnumParameter<MoveCopyOptions>>(_moveCopyOptionsId);
        ISolidQueueParameter yDegrees = TaskParameters.GetSingleParameter(_yDegreesId);
        ISolidQueueParameter zDegrees = TaskParameters.GetSingleParameter(_zDegreesId);
        ISolidQueueParameter xRotationPoint = TaskParameters.GetSingleParameter(_xRotationPointId);
        ISolidQueueParameter yRotationPoint = TaskParameters.GetSingleParameter(_yRotationPointId);
        ISolidQueueParameter zRotationPoint = TaskParameters.GetSingleParameter(_zRotationPointId);
        ISolidQueueParameter xTranslate = TaskParameters.GetSingleParameter(_xTranslateId);
        ISolidQueueParameter yTranslate = TaskParameters.GetSingleParameter(_yTranslateId);
        ISolidQueueParameter zTranslate = TaskParameters.GetSingleParameter(_zTranslateId);

        // Subscribes first and then applies the current value once, so the starting visibility is
        // right before any change event fires.
        moveCopyOptions.PropertyChanged += MoveCopyOptions_PropertyChanged;
        UpdateFields();

        // Rotate shows the three angles and the pivot point and hides the distances; Translate
        // does the reverse. The option list and the copy checkbox are never hidden.
        void UpdateFields()
        {
            xDegrees.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
            yDegrees.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
            zDegrees.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
            xRotationPoint.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
            yRotationPoint.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
            zRotationPoint.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
            xTranslate.Visible = moveCopyOptions.Value == MoveCopyOptions.Translate;
            yTranslate.Visible = moveCopyOptions.Value == MoveCopyOptions.Translate;
            zTranslate.Visible = moveCopyOptions.Value == MoveCopyOptions.Translate;
        }

        // Ignores notifications for other properties. nameof yields "Value", so only a change of
        // the selected operation refreshes the fields.
        void MoveCopyOptions_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(moveCopyOptions.Value))
                UpdateFields();
        }
    }

    #endregion
}
