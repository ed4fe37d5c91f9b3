/*
 * Finds and replaces text in every note of a drawing, on its sheets and in its views. It stops
 * without changes if the document is not a drawing or the find text is null or empty. Sheet notes
 * are gathered by activating each sheet in turn and following the note chain of the drawing's
 * first view. View notes are then walked lazily and edited straight away, and the stored sheet
 * notes are edited after them. Each edit replaces all case-sensitive occurrences, and the drawing
 * is then saved silently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks;

[SolidQueueTask("Replace Note Text", "", "Annotations", "Finds and replaces text in all notes on a drawing.",
    "Finds and replaces text in all notes on a drawing.")]
public class ReplaceNoteText : SolidQueueTask
{
    /// <summary>
    /// Keys for the two string parameters. Despite the names, both are text fields, not checkboxes.
    /// </summary>
    internal const string FIND_TEXT_CHECKBOX_ID = "FindText";
    internal const string REPLACE_TEXT_CHECKBOX_ID = "ReplaceText";

    public ReplaceNoteText() : base(null)
    {
        TaskParameters.RegisterParameter(new SolidQueueStringParameter(FIND_TEXT_CHECKBOX_ID, "Find",
            "The text to look for."));
        TaskParameters.RegisterParameter(new SolidQueueStringParameter(REPLACE_TEXT_CHECKBOX_ID, "Replace",
            "The text to replace with."));
    }

    public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>
        { swDocumentTypes_e.swDocDRAWING };

    public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        var model = new Model(file.ModelDoc);
        string strFind = TaskParameters.GetParameter<SolidQueueStringParameter>(FIND_TEXT_CHECKBOX_ID).Value;
        string strReplace = TaskParameters.GetParameter<SolidQueueStringParameter>(REPLACE_TEXT_CHECKBOX_ID).Value;

        if (model.ModelType != swDocumentTypes_e.swDocDRAWING) return;

        // An empty find string would make string.Replace throw, so it is rejected here.
        if (string.IsNullOrEmpty(strFind)) return;

        var drawing = model.AsDrawing();

        List<DrawingSheet> sheets = drawing.GetSheets();

        //get all notes on each sheet
        List<ModelNote> allSheetNotes = new List<ModelNote>();
        sheets.ForEach(sheet =>
        {
            // GetFirstView is called on the drawing, not on the sheet. Activating the sheet first
            // makes the chain read next belong to that sheet.
            drawing.ActivateSheet(sheet);
            for (INote currentNote =
                    (drawing.GetFirstView().COMObject.GetFirstNote() as INote);
                currentNote != null;
                currentNote = (currentNote.GetNext() as INote))
            {
                allSheetNotes.Add(new ModelNote(currentNote));
            }
        });

        //get all notes on each view
        sheets.SelectMany(s => s.GetViews()).ToList().SelectMany(v => GetViewNotes(v)).ToList().ForEach(note =>
        {
            // Notes are changed while the view chain is still being walked, one yielded note at a
            // time.
            note.SetText(note.GetText().Replace(strFind, strReplace));
        });

        //replace text in sheet notes
        allSheetNotes.ToList().ForEach(note => { note.SetText(note.GetText().Replace(strFind, strReplace)); });

        logger.Log(new ReportEntry("done with view notes"));

        // Runs after both replacement passes. The save error and warning codes are not inspected.
        model.Save(out var saveError, out var saveWarning, swSaveAsOptions_e.swSaveAsOptions_Silent);
    }

    /// <summary>
    /// Lazy iterator that follows GetNext from the view's first note and ends at the first null.
    /// </summary>
    private static IEnumerable<ModelNote> GetViewNotes(DrawingView view)
    {
        INote note = view.COMObject.GetFirstNote() as INote;

        while (note != null)
        {
            yield return new ModelNote(note);
            note = note.GetNext() as INote;
        }
    }

    public override bool IsIncludedInTier(SolidQueueTierE tier) => false;
}
