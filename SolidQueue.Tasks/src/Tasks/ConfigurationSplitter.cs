using PrivaLor.SolidWorks;
using SolidWorksApplication = PrivaLor.SolidWorks.SolidWorksApplication;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using SolidWorks.Interop.sldworks;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Solid Queue Task: Split Configurations
    /// </summary>
    [SolidQueueTask("Split Configurations", "", "Configurations", "Splits document configurations into separate files.", "Splits document configurations into separate files.")]
    public class ConfigurationSplitter : SolidQueueTask
    {
        /// <summary>
        /// Execute this task
        /// </summary>
        /// <param name="file">The file that was submitted to be processed</param>
        /// <param name="logger">The logger to send user messages to</param>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // get application
            SolidWorksApplication swApp = new SolidWorksApplication(file.Sldworks);
            Model origModel = new Model(file.ModelDoc);

            // Drawings are rejected here, so any other type is treated as an assembly unless it is
            // a part when the extension is picked.
            var origModelType = origModel.ModelType;
            // check document is an assembly or part
            if (origModelType == swDocumentTypes_e.swDocDRAWING) { return; }


            // get file extension
            string fileExt = origModelType == swDocumentTypes_e.swDocPART ? ".SLDPRT" : ".SLDASM";

            // get config names
            var configNames = origModel.GetConfigurationNames();
            // With only one configuration there is nothing to split, so no subfolder or copy is
            // made.
            if (configNames.Count == 1) { return; }

            // get original model path
            string origModelPath = origModel.FilePath;

            // Get file name without extension and directory
            string origFileNameNoExt = Path.GetFileNameWithoutExtension(origModelPath);
            string directory = Path.GetDirectoryName(origModelPath);

            // create path for subfolder
            string subfolderName = $"{origFileNameNoExt}-Configurations";
            // The copies go into a sibling folder, for example "Bracket-Configurations" next to
            // Bracket.SLDPRT.
            string subfolderPath = Path.Combine(directory, subfolderName);


            // Create the subfolder if it doesn't exist
            if (!Directory.Exists(subfolderPath))
            {
                // If the folder cannot be created, the whole task stops before any file is copied.
                try
                {
                    Directory.CreateDirectory(subfolderPath);
                }
                catch (Exception error)
                {
                    logger.Log(new ReportEntry($"Failed to create a subfolder for the documents to be saved. \n Exception message: {error.Message}"));
                    return;
                }
            }

            configNames.ForEach(cn =>
                {
                    // print start message
                    logger.Log(new ReportEntry($"Starting: {cn}"));

                    // create a copy of the file in the subfolder
                    string savedModelPath = Path.Combine(subfolderPath, $"{cn} - {origFileNameNoExt}{fileExt}");
                    // An existing copy from an earlier run is overwritten, so running the task
                    // again on the same document refreshes the earlier files.
                    File.Copy(origModelPath, savedModelPath, true);

                    // print copy message
                    logger.Log(new ReportEntry($"Copied to: {savedModelPath}"));

                    // open the file in the subfolder
                    SolidWorks.Interop.swconst.swFileLoadError_e swFileLoadError;
                    SolidWorks.Interop.swconst.swFileLoadWarning_e swFileLoadWarning;
                    // Each copy is opened as its own document so that deleting configurations
                    // never touches the original file.
                    Model savedConfigModel = swApp.OpenModel(savedModelPath, out swFileLoadError, out swFileLoadWarning);
                    var confManager = savedConfigModel.ConfigurationManager;

                    // set config in saved document to active
                    savedConfigModel.ShowConfiguration(cn);

                    // print show configuration message
                    logger.Log(new ReportEntry($"Switched to <{cn}> configuration"));

                    // delete all configs in saved document, which are not <cn> config
                    configNames.Where(cname => cname != cn).ToList().ForEach(cname =>
                    {
                        // Every other configuration name from the original is deleted, so each
                        // saved copy ends up holding only configuration cn.
                        savedConfigModel.COMObject.DeleteConfiguration2(cname);
                        // print delete config message
                        logger.Log(new ReportEntry($"Removed <{cname}> configuration"));
                    });

                    // save the saved document
                    SolidWorks.Interop.swconst.swFileSaveError_e swFileSaveError;
                    SolidWorks.Interop.swconst.swFileSaveWarning_e swFileSaveWarning;
                    savedConfigModel.Save(out swFileSaveError, out swFileSaveWarning);
                    // print save message
                    logger.Log(new ReportEntry($"{cn} saved."));

                    // close saved config document
                    swApp.CloseDoc(savedConfigModel);
                    // print closed message
                    logger.Log(new ReportEntry($"{cn} closed."));
                });
        }
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocPART, swDocumentTypes_e.swDocASSEMBLY };

        /// <summary>
        /// Specsifies whether the task should be enabled for a release tier
        /// </summary>
        /// <param name="tier">Tier to check</param>
        /// <returns>true if is intended to be enabled in this tier by default</returns>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return false;
        }
    }
}
