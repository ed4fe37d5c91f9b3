/*
 * Moves or rotates the bodies of a part, and can copy them, by inserting one move/copy body
 * feature. The constructor registers an operation choice, nine numeric fields and a copy flag.
 * Execute reads them all, selects each body the part returns and only then inserts the feature, so
 * the selection must be complete before the insertion call. RegisterParameterEvents hides the
 * numeric fields that the chosen operation ignores, and IsLicensed ties the task to a fixed
 * product licence. Only part documents are supported.
 */
using Geo.NET.Geometry;
using Geo.NET.Units;
using PrivaLor.Licensing.Client;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System.ComponentModel;

namespace SolidQueue.Tasks.Tasks.Part
{
    [SolidQueueTask("Move/Copy", "SolidQueue.Tasks.Icons.MoveCopy-20x20.png", "Part", "Move, rotate, and copy all solid and surface bodies within a part.")]
    public class MoveCopy : SolidQueueTask
    {
        #region Enums

        /// <summary>
        /// The Description attributes give each operation its display text.
        /// </summary>
        public enum MoveCopyOptions
        {
            [Description("Translate")]
            Translate,
            [Description("Rotate")]
            Rotate
        }

        #endregion


        #region Parameter ID Constants

        /// <summary>
        /// Keys that tie each registered parameter to its reads in Execute and
        /// RegisterParameterEvents; each must stay unique and identical in every place it is used.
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


        #region SolidQueueTask Members

        public MoveCopy(IApplicationData applicationData)
            : base(applicationData)
        {
            // Rotate is the default operation, which sets the initial field visibility in
            // RegisterParameterEvents.
            SolidQueueEnumParameter<MoveCopyOptions> moveCopyOptions = new SolidQueueEnumParameter<MoveCopyOptions>(_moveCopyOptionsId, "Move / copy options", "The type of operation.", MoveCopyOptions.Rotate);
            TaskParameters.RegisterParameter(moveCopyOptions);
            // Angles range from -360 to 360 in steps of 10 and start at 0, so the default is no
            // rotation.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_xDegreesId, "X axis rotation", "The rotation around the X axis (degrees)", -360, 360, 10, 0));
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_yDegreesId, "Y axis rotation", "The rotation around the Y axis (degrees)", -360, 360, 10, 0));
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_zDegreesId, "Z axis rotation", "The rotation around the Z axis (degrees)", -360, 360, 10, 0));
            // Rotation point and translation fields range from -10000 to 10000 in steps of 1, all
            // starting at 0.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_xRotationPointId, "X rotation point", "The X position (mm) where the rotation takes place (0 is origin)", -10000, 10000, 1, 0));
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_yRotationPointId, "Y rotation point", "The Y position (mm) where the rotation takes place (0 is origin)", -10000, 10000, 1, 0));
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_zRotationPointId, "Z rotation point", "The Z position (mm) where the rotation takes place (0 is origin)", -10000, 10000, 1, 0));
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_xTranslateId, "X translate distance", "The translation distance from the X axis (mm)", -10000, 10000, 1, 0));
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_yTranslateId, "Y translate distance", "The translation distance from the Y axis (mm)", -10000, 10000, 1, 0));
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_zTranslateId, "Z translate distance", "The translation distance from the Z axis (mm)", -10000, 10000, 1, 0));

            // The copy flag applies to both operations and is never hidden.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_copyCheckedId, "Copy body / bodies", "Creates copies of the body / bodies", false));
        }


        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // All parameters are read up front, including the ones the chosen operation ignores.
            MoveCopyOptions moveCopyOption = TaskParameters.GetParameter<SolidQueueEnumParameter<MoveCopyOptions>>(_moveCopyOptionsId).Value;
            double xdegrees = TaskParameters.GetSingleParameter(_xDegreesId).GetValue<double>();
            double ydegrees = TaskParameters.GetSingleParameter(_yDegreesId).GetValue<double>();
            double zdegrees = TaskParameters.GetSingleParameter(_zDegreesId).GetValue<double>();
            double xtranslate = TaskParameters.GetSingleParameter(_xTranslateId).GetValue<double>();
            double ytranslate = TaskParameters.GetSingleParameter(_yTranslateId).GetValue<double>();
            double ztranslate = TaskParameters.GetSingleParameter(_zTranslateId).GetValue<double>();
            double xrotationPoint = TaskParameters.GetSingleParameter(_xRotationPointId).GetValue<double>();
            double yrotationPoint = TaskParameters.GetSingleParameter(_yRotationPointId).GetValue<double>();
            double zrotationPoint = TaskParameters.GetSingleParameter(_zRotationPointId).GetValue<double>();
            bool copyChecked = TaskParameters.GetSingleParameter(_copyCheckedId).GetValue<bool>();

            Model model = new Model(file.ModelDoc);
            PrivaLor.SolidWorks.Part part = model.AsPart();

            // One select-data object with mark 1 is shared by every body selection below.
            ModelSelectData selectData = model.SelectionManager.CreateSelectData();
            selectData.Mark = 1;
            // Graphics, sheet and solid body types are requested; an empty list ends the task
            // before anything is selected.
            List<PartBody> bodies = part.GetBodies(new List<swBodyType_e>() { swBodyType_e.swGraphicsBody, swBodyType_e.swSheetBody, swBodyType_e.swSolidBody }, false, false);
            if (bodies.Count == 0)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Part contains no solid or surface bodies"));
                return;
            }

            foreach (PartBody body in bodies)
            {
                // Passing true appends each body to the selection instead of replacing the
                // previous one, so the feature receives every body in the list.
                body.Select(true, selectData);
            }

            ModelFeature? feature = null;
            // Each branch zeroes what the other operation uses. Translate passes the translation
            // vector with the origin and zero angles, while Rotate passes a zero vector with the
            // rotation point and angles. For example, Rotate with X at 90 degrees about (10, 0, 0)
            // passes Vector3D(0, 0, 0), Point3D(10, 0, 0) and angles 90, 0, 0.
            switch (moveCopyOption)
            {
                case MoveCopyOptions.Translate:
                    feature = model.FeatureManager.InsertMoveCopyBody(new Vector3D(xtranslate, ytranslate, ztranslate), 0, Point3D.Origin, Angle.FromDegrees(0), Angle.FromDegrees(0), Angle.FromDegrees(0), true, copyChecked);

                    break;
                case MoveCopyOptions.Rotate:
                    // The degree fields become Angle values through Angle.FromDegrees, while the
                    // rotation point coordinates are passed as entered.
                    feature = model.FeatureManager.InsertMoveCopyBody(new Vector3D(0, 0, 0), 0, new Point3D(xrotationPoint, yrotationPoint, zrotationPoint), Angle.FromDegrees(xdegrees), Angle.FromDegrees(ydegrees), Angle.FromDegrees(zdegrees), true, copyChecked);

                    break;
            }

            // A null result covers both a failed insertion and an option value outside the two
            // cases, because the switch has no default.
            if (feature == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to create move / copy body feature"));
                return;
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Bodies have been moved / copied"));
        }


        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Standard;
        }


        /// <summary>
        /// The task counts as licensed only when a licence file comes back for the fixed product,
        /// and the asynchronous check is waited on synchronously.
        /// </summary>
        public override bool IsLicensed()
        {
            ApplicationLicensing applicationLicensing = new ApplicationLicensing();
            return applicationLicensing.IsFixedProductLicensedAsync("SolidQueue-SwitchMobility").Result.LicenseFile != null;
        }


        /// <summary>
        /// The parameters are fetched once and captured by the local functions, so the handler
        /// always updates these same instances.
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            ISolidQueueParameter xdegrees = TaskParameters.GetSingleParameter(_xDegreesId);
            SolidQueueEnumParameter<MoveCopyOptions> moveCopyOptions = TaskParameters.GetParameter<SolidQueueEnumParameter<MoveCopyOptions>>(_moveCopyOptionsId);
            ISolidQueueParameter ydegrees = TaskParameters.GetSingleParameter(_yDegreesId);
            ISolidQueueParameter zdegrees = TaskParameters.GetSingleParameter(_zDegreesId);
            ISolidQueueParameter xrotationPoint = TaskParameters.GetSingleParameter(_xRotationPointId);
            ISolidQueueParameter yrotationPoint = TaskParameters.GetSingleParameter(_yRotationPointId);
            ISolidQueueParameter zrotationPoint = TaskParameters.GetSingleParameter(_zRotationPointId);
            ISolidQueueParameter xtranslate = TaskParameters.GetSingleParameter(_xTranslateId);
            ISolidQueueParameter ytranslate = TaskParameters.GetSingleParameter(_yTranslateId);
            ISolidQueueParameter ztranslate = TaskParameters.GetSingleParameter(_zTranslateId);

            moveCopyOptions.PropertyChanged += MoveCopyOptions_PropertyChanged;
            // Called once right away so visibility matches the current value before any change
            // event fires.
            UpdateFields();
            
            void UpdateFields()
            {
                // Rotate shows the three angles and the rotation point, and Translate shows the
                // three distances; switching to Translate, for example, hides six fields and shows
                // three.
                xdegrees.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
                ydegrees.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
                zdegrees.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
                xrotationPoint.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
                yrotationPoint.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
                zrotationPoint.Visible = moveCopyOptions.Value == MoveCopyOptions.Rotate;
                xtranslate.Visible = moveCopyOptions.Value == MoveCopyOptions.Translate;
                ytranslate.Visible = moveCopyOptions.Value == MoveCopyOptions.Translate;
                ztranslate.Visible = moveCopyOptions.Value == MoveCopyOptions.Translate;
            }
            

            void MoveCopyOptions_PropertyChanged(object? sender, PropertyChangedEventArgs e)
            {
                // Only changes to Value refresh visibility, and other property notifications are
                // ignored.
                if (e.PropertyName == nameof(moveCopyOptions.Value))
                    UpdateFields();

            }
        }




        /// <summary>
        /// Only parts are listed, which matches the AsPart call in Execute.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocPART };

        #endregion
    }
}
