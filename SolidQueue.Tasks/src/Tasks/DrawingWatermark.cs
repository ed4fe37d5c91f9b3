/*
 * Adds or removes a centred, diagonal text watermark on each sheet of a drawing. The constructor
 * registers the action, text, colour, scaling, size and layering parameters and attaches change
 * handlers that enable the add-only options. For each sheet, Execute activates it and deletes
 * every note tagged as a watermark. When adding, it then creates a new note in template edit mode
 * at the sheet centre, styles and sizes it, rotates it along the diagonal and returns to sheet
 * edit mode. Because removal runs before adding, a repeated Add replaces the watermark rather than
 * stacking a second one.
 */
using SolidQueue.Documents;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.Drawing;

namespace SolidQueue.Tasks;

[SolidQueueTaskAttribute("Watermark", "SolidQueue.Tasks.Icons.DrawingWatermark-20x20.png", "Drawing", "Add or removes a watermark to each sheet in a drawing document.", "")]
public class DrawingWatermark : SolidQueueTask
{
    internal const string ACTION_ID = "Action";

    internal const string WATERMARK_TEXT_ID = "WatermarkText";
    internal const string WATERMARK_COLOUR_ID = "TextColour";
    internal const string SCALE_AUTOMATICALLY_ID = "ScaleFontAutomatically";
    internal const string FONT_SIZE_ID = "TextFontSize";
    internal const string BEHIND_SHEET_ID = "BehindDrawingEntities";

    internal enum WatermarkActionE
    {
        /// <summary>
        /// Values start at 1 so that the default 0 means no action, which Execute rejects.
        /// </summary>
        Add = 1,
        Remove = 2
    }

    /// <summary>
    /// Initialises a new <see cref="DrawingWatermark"/>.
    /// </summary>
    public DrawingWatermark() : base()
    {
        // The default is 0, which is neither Add nor Remove, so the task logs an error until an
        // action is chosen.
        var actionParam = new SolidQueueEnumParameter<WatermarkActionE>(ACTION_ID, ACTION_ID,
            "The action to take. Remove will remove watermarks previously added by this task.", default);
        TaskParameters.RegisterParameter(actionParam);

        var watermarkTextParam = new SolidQueueSpecialVariableParameter(WATERMARK_TEXT_ID,
            "Text", "The text to be displayed for the watermark", "Draft");
        TaskParameters.RegisterParameter(watermarkTextParam);

        var behindSheetParam = new SolidQueueBooleanParameter(BEHIND_SHEET_ID,
            "Behind drawing entities",
            "True to place the watermark behind drawing entities (views, dimensions, annotations etc.), otherwise placed on top of drawing entities", true);
        TaskParameters.RegisterParameter(behindSheetParam);

        var watermarkColourParam = new SolidQueueColourPickerParameter(WATERMARK_COLOUR_ID, "Text colour",
            "The colour of the text", false, Color.Black);
        TaskParameters.RegisterParameter(watermarkColourParam);

        var scaleAutomaticallyParam = new SolidQueueBooleanParameter(SCALE_AUTOMATICALLY_ID, "Scale font automatically",
            "Scales the text such that the watermark is half the length of the sheet diagonal", true);
        TaskParameters.RegisterParameter(scaleAutomaticallyParam);

        var fontSizeParam = new SolidQueueNumericUpDownParameter<int>(FONT_SIZE_ID, "Text font size (pt)",
            $"Watermark font size in typographic points (e.g. 8, 12, 14)", 0, 1000, 1, 100, true);
        TaskParameters.RegisterParameter(fontSizeParam);

        // X out the other options based on whether the add watermark option is disabled
        actionParam.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(SolidQueueEnumParameter<WatermarkActionE>.Value))
            {
                bool enable = actionParam.Value == WatermarkActionE.Add;
                watermarkTextParam.Enabled = enable;
                watermarkColourParam.Enabled = enable;
                scaleAutomaticallyParam.Enabled = enable;
                // Font size stays enabled only when adding with automatic scaling turned off.
                fontSizeParam.Enabled = enable && !scaleAutomaticallyParam.Value;
                behindSheetParam.Enabled = enable;
            }
        };

        // X out the font size option based on whether the scale automatically param is selected
        scaleAutomaticallyParam.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(SolidQueueBooleanParameter.Value))
            {
                // Checking Enabled keeps font size disabled under Remove, because Remove also
                // disables the scaling option.
                fontSizeParam.Enabled = scaleAutomaticallyParam.Enabled && !scaleAutomaticallyParam.Value;
            }
        };
    }


    /// <inheritdoc/>
    public override List<swDocumentTypes_e> SupportedDocumentTypes =>
        new List<swDocumentTypes_e> { swDocumentTypes_e.swDocDRAWING };

    /// <inheritdoc/>
    public override bool SupportsSolidTask => true;

    public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

    /// <inheritdoc />
    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        var action = TaskParameters.GetSingleParameter(ACTION_ID).GetValue<WatermarkActionE>();
        // 0 is the unset default from the constructor.
        if (action == 0)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "An action was not selected"));
            return;
        }

        bool addWatermark = action == WatermarkActionE.Add;

        var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);
        string watermarkText = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(WATERMARK_TEXT_ID)
                               .GetEvaluatedString(specialVariables);
        var watermarkColour = TaskParameters.GetSingleParameter(WATERMARK_COLOUR_ID).GetValue<Color>();
        bool scaleAutomatically = TaskParameters.GetSingleParameter(SCALE_AUTOMATICALLY_ID).GetValue<bool>();
        int fontSize = TaskParameters.GetSingleParameter(FONT_SIZE_ID).GetValue<int>();
        bool placeBehind = TaskParameters.GetSingleParameter(BEHIND_SHEET_ID).GetValue<bool>();

        var drawingModel = new Model(file.ModelDoc);
        var drawingDoc = drawingModel.AsDrawing();

        // The same tag is used for removal and creation, so only notes this task created are found
        // and deleted later.
        string watermarkTagId = "Watermark";

        var allSheets = drawingDoc.GetSheets();

        foreach (var sheet in allSheets)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Processing sheet '{sheet.Name}' ({allSheets.IndexOf(sheet) + 1} / {allSheets.Count})"));

            // A sheet that fails to activate is skipped, and the remaining sheets are still
            // processed.
            bool sheetIsEditable = drawingDoc.ActivateSheet(sheet);
            if (!sheetIsEditable)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to activate sheet"));
                continue;
            }

            // Existing watermarks are removed for both Add and Remove.
            var existingWatermarks = drawingDoc.GetCurrentSheetNotes(true).Where(n => n.TagName == watermarkTagId).ToList();
            foreach (var existingWatermark in existingWatermarks.ToList())
            {
                // Text is read before deletion so the log can still name the note afterwards.
                string text = existingWatermark.GetText();
                if (existingWatermark.GetAnnotation().Select(false) && drawingModel.Extension.DeleteSelection(0))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Deleted existing watermark '" + text + "'"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to delete existing watermark '" + text + "'"));
                }
            }

            if (addWatermark)
            {
                // The note is created while editing the sheet template; EditSheet below returns to
                // normal editing.
                drawingDoc.EditTemplate();

                string text = watermarkText;
                sheet.GetSize(out double width, out double height);
                // Centre of the sheet, e.g. a 0.42 by 0.297 sheet gives (0.21, 0.1485).
                var location = new Geo.NET.Geometry.Point2D(width, height) / 2;
                // Initial text height in metres, used as the base for automatic scaling.
                double cheekHeight = 0.01;
                var newWatermark = drawingDoc.CreateNote(text, location, cheekHeight, (Geo.NET.Units.Angle)0d);
                newWatermark.TagName = watermarkTagId;
                newWatermark.SetTextHorizontalJustification(swTextJustification_e.swTextJustificationCenter);
                newWatermark.SetTextVerticalJustification(swTextAlignmentVertical_e.swTextAlignmentMiddle);
                newWatermark.GetAnnotation().Colour = watermarkColour;
                newWatermark.BehindSheet = placeBehind;
                newWatermark.LockPosition = true;

                if (scaleAutomatically)
                {
                    // scale text such that it occupies 50% of the sheet length in the rotational direction
                    // default text height is 0.01m
                    var (minPoint, maxPoint) = newWatermark.GetExtent();
                    // Measured before the rotation below, so the x extent is the full text length
                    // at the initial height.
                    double noteLength = maxPoint.X - minPoint.X;
                    double sheetLength = new Geo.NET.Geometry.Vector2D(width, height).Length;
                    double currentNoteLengthPerCheekHeight = noteLength / sheetLength;
                    // Worked example: a length of 0.05 on a diagonal of 0.5 gives a ratio of 0.1
                    // and a factor of 5, so the height becomes 0.05 and the text spans about half
                    // the diagonal.
                    double scaleFactor = 0.5 / currentNoteLengthPerCheekHeight;
                    newWatermark.SetHeight(cheekHeight * scaleFactor);
                }
                else
                {
                    // A manual size is given in points and does not depend on the sheet size.
                    newWatermark.SetHeightInPoints(fontSize);
                }

                // Angle of the bottom-left to top-right diagonal, e.g. atan2(0.297, 0.42) is about
                // 0.615 rad, roughly 35 degrees.
                newWatermark.Angle = (Geo.NET.Units.Angle)Math.Atan2(height, width);

                // Runs after all note changes, so the document leaves template editing before the
                // next sheet is processed.
                drawingDoc.EditSheet();

                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Successfully added watermark '" + text + "'"));
            }
        }
    }

    /// <inheritdoc/>
    public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Standard;
}
