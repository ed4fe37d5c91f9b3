/*
 * Splits a multibody part into one part file per body, optionally with an assembly that holds
 * them. The save folder is either the part's own folder or a subfolder named after the part file.
 * The subfolder is created when needed, and the task logs and stops if that fails. Each body maps
 * to a file named after the body. A save-bodies feature is then created with those paths, the
 * assembly path and the property-copy flag. If saving the part reports an error, it is logged and
 * the task ends. Otherwise all open documents are closed.
 */
using PrivaLor;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Save Bodies As Assembly", "",
     "File Conversion", "Saves bodies in multibody parts as individual parts and inserts them in newly created assembly.", 
     "Saves bodies in multibody parts as individual parts and inserts them in newly created assembly.")]
    public class SaveBodiesAsParts : SolidQueueTask
    {
        /// <summary>
        /// Keys for the three boolean parameters registered in the constructor and read in Execute.
        /// </summary>
        private const string _createAssemblyParamId = "CreateAssembly";
        private const string _saveInSubFolderParamId = "SaveInSubFolder";
        private const string _copyCustomPropertiesParamId = "CopyCustomProperties";

        /// <summary>
        /// A single list made for each instance, returned each time SupportedDocumentTypes is read.
        /// </summary>
        private readonly List<swDocumentTypes_e> _docTypes = new List<swDocumentTypes_e> { swDocumentTypes_e.swDocPART };

        public SaveBodiesAsParts() : base(null)
        {
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_createAssemblyParamId, "Form Sub-assembly",
                "Choose whether to create an Assembly from saved out files.", false));

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_saveInSubFolderParamId, "Save in Subfolder",
                "Choose whether to place saved out parts into a subfolder named after the part.", true));

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_copyCustomPropertiesParamId, "Copy Custom Properties",
             "Choose whether to propagate custom properties to part properties.", false));
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var model = new Model(file.ModelDoc);
            var part = model.AsPart();
            string modelPath = model.FilePath;
            string fn_noExt = Path.GetFileNameWithoutExtension(modelPath);
            string modelFolderPath = Path.GetDirectoryName(modelPath);


            bool saveInSubFolder = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_saveInSubFolderParamId).Value;

            // For Frame.SLDPRT in folder Jobs with the subfolder option on, files go to
            // Jobs\Frame.
            var saveFolder = saveInSubFolder
              ? Path.Combine(modelFolderPath, fn_noExt)
              : modelFolderPath;

            // Creation is attempted only for a subfolder that is missing. The part's own folder is
            // used as it stands.
            if (saveInSubFolder && !Directory.Exists(saveFolder))
                try
                {
                    Directory.CreateDirectory(saveFolder);
                }
                catch (Exception ex)
                {
                    logger.Log(new ReportEntry($"Failed to create a subfolder for the parts to be saved. \n Exception message: {ex.Message}"));
                    return;
                }


            // Each body is saved as saveFolder\<body name>.SLDPRT, so Body1 becomes Body1.SLDPRT.
            var saveBodies = part.GetBodies(swBodyType_e.swAllBodies, false, false).Select(b =>
            new SaveBody(Path.Combine(saveFolder, $"{b.Name}.SLDPRT"), b)).ToList();


            bool createAssembly = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_createAssemblyParamId).Value;
            bool copyCustomPros = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_copyCustomPropertiesParamId).Value;


            // With the option on, the example above yields Jobs\Frame\Frame-Assembly.SLDASM. An
            // empty string is passed when no assembly is wanted.
            var asmName = createAssembly
              ? Path.Combine(saveFolder, $"{fn_noExt}-Assembly.SLDASM")
              : "";

            model.FeatureManager.CreateSaveBodyFeature(saveBodies, asmName, false, copyCustomPros, out ModelSaveBodyFeatureData _);

            model.Save(out var saveError, out var saveWarning, swSaveAsOptions_e.swSaveAsOptions_Silent);
            // A nonzero code is turned into readable messages and joined with commas for the log.
            if (saveError != 0)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to save the part: {string.Join(", ", ErrorChecking.GetFileSaveErrorMessages(saveError))}"));
                return;
            }
            // Reached only after a save without error. Passing true closes every open document.
            file.Sldworks.CloseAllDocuments(true);


        }

        public override List<swDocumentTypes_e> SupportedDocumentTypes => _docTypes;

        public override bool IsIncludedInTier(SolidQueueTierE tier) => false;
    }
}
