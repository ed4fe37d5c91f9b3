/*
 * Translates error and warning codes from SOLIDWORKS API and Document Manager calls into readable
 * English text. Five methods read their enumeration as a set of bit flags: each tests the members
 * it knows with HasFlag, adds one fixed message for every member that is present, and returns a
 * new list that is empty when nothing matched. The other six methods read their enumeration as a
 * single value, switch on it for an exact match, and return one string, falling back to "Unknown"
 * for anything not listed. No state is kept between calls, so the methods can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using SolidWorks.Interop.swpublished;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Helper class for converting SOLIDWORKS error and warning enumerations into relevant messages
    /// </summary>
    public static class ErrorChecking
    {
        /// <summary>
        /// Get a list of error message a <see cref="swActivateDocError_e"/> contains
        /// </summary>
        /// <param name="activationError">The returned error to decipher</param>
        /// <returns>List of messages the enumeration set contains, empty if no errors at all</returns>
        public static List<String> GetActivationErrorMessages(swActivateDocError_e activationError)
        {
            // A new list is built on every call, so a caller may add to, sort or clear the
            // returned list without affecting any later call.
            List<string> swActivateDocErrorMessageList = new List<string>();

            // HasFlag is true only when every bit of the tested member is also set in
            // activationError. A value that combines the rebuild warning and the generic error
            // therefore yields two messages, with the rebuild message first.
            if (activationError.HasFlag(swActivateDocError_e.swDocNeedsRebuildWarning))
            {
                // This message describes a document that did get activated, so a non-empty result
                // does not by itself mean activation failed.
                swActivateDocErrorMessageList.Add("The document that was activated needs to be rebuilt");
            }
            // Tested independently of the rebuild check, so both messages can appear together.
            if (activationError.HasFlag(swActivateDocError_e.swGenericActivateError))
            {
                swActivateDocErrorMessageList.Add("An unspecified error was encountered, and the document was not activated");
            }

            // An empty list means neither checked member was present; any other bits in the value
            // add no message.
            return swActivateDocErrorMessageList;
        }

        /// <summary>
        /// Get a list of error message a <see cref="swFileLoadError_e"/> contains
        /// </summary>
        /// <param name="fileLoadError">The returned error to decipher</param>
        /// <returns>List of messages the enumeration set contains, empty if no errors at all</returns>
        public static List<string> GetFileLoadErrorMessages(swFileLoadError_e fileLoadError)
        {
            // Messages are appended in the order of the checks below, not in the numeric order of
            // the flags.
            var errors = new List<string>();
            // Worked example: a value combining swFileNotFoundError and swFutureVersion passes the
            // second and fourth checks and returns two messages, "Unable to locate the file..."
            // and then "The document was saved in a future version of SOLIDWORKS".
            if (fileLoadError.HasFlag(swFileLoadError_e.swAddinInteruptError))
            {
                errors.Add("The user attempted to open a file, and then interrupted the open-file routine to open a different file");
            }
            if (fileLoadError.HasFlag(swFileLoadError_e.swFileNotFoundError))
            {
                // The text covers both a missing file and a suppressed referenced component, so
                // callers cannot tell these two cases apart from the message alone.
                errors.Add("Unable to locate the file; the file is not loaded or the referenced file (that is, component) is suppressed");
            }
            if (fileLoadError.HasFlag(swFileLoadError_e.swFileWithSameTitleAlreadyOpen))
            {
                errors.Add("A document with the same name is already open");
            }
            if (fileLoadError.HasFlag(swFileLoadError_e.swFutureVersion))
            {
                errors.Add("The document was saved in a future version of SOLIDWORKS");
            }
            // The generic error is tested alongside the specific ones, so it can sit in the same
            // list as a more specific message when the returned value combines them.
            if (fileLoadError.HasFlag(swFileLoadError_e.swGenericError))
            {
                errors.Add("Generic error encountered");
            }
            if (fileLoadError.HasFlag(swFileLoadError_e.swInvalidFileTypeError))
            {
                errors.Add("File type argument is not valid");
            }
            if (fileLoadError.HasFlag(swFileLoadError_e.swLiquidMachineDoc))
            {
                errors.Add("File encrypted by Liquid Machines");
            }
            if (fileLoadError.HasFlag(swFileLoadError_e.swLowResourcesError))
            {
                // This message covers two causes, low memory and too many GDI handles, under a
                // single flag.
                errors.Add("File is open and blocked because the system memory is low, or the number of GDI handles has exceeded the allowed maximum");
            }
            if (fileLoadError.HasFlag(swFileLoadError_e.swNoDisplayData))
            {
                errors.Add("File contains no display data");
            }

            // Returns the collected list, empty when none of the checked members were set.
            return errors;
        }

        /// <summary>
        /// Get a list of warning messages a <see cref="swFileLoadWarning_e"/> contains
        /// </summary>
        /// <param name="fileLoadWarning">The returned warning to decipher</param>
        /// <returns>List of messages the enumeration set contains, empty if no warnings at all</returns>
        public static List<string> GetFileLoadWarningMessages(swFileLoadWarning_e fileLoadWarning)
        {
            // Warnings are collected the same way as the load errors above; the two enumerations
            // are separate, so a load call that reports both needs both methods.
            var warnings = new List<string>();
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_AlreadyOpen))
            {
                warnings.Add("The document is already open");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_BasePartNotLoaded))
            {
                warnings.Add("The document was defined in the context of another existing document that is not loaded");
            }
            // The text names the swOpenDocOptions_AutoMissingConfig open option, so it only makes
            // sense to a reader who knows which options were passed to the open call.
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_ComponentMissingReferencedConfig))
            {
                warnings.Add("Document was opened silently and swOpenDocOptions_AutoMissingConfig is specified");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_DimensionsReferencedIncorrectlyToModels))
            {
                warnings.Add("Some dimensions are referenced to the models incorrectly; these dimensions are highlighted in red in the drawing");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_DrawingANSIUpdate))
            {
                warnings.Add("Radial dimension arrows now displayed outside when the dimension text is outside of the arc or circle");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_DrawingSFSymbolConvert))
            {
                warnings.Add("Asking the user if he or she wants to convert this drawing's surface finish symbols to the sizes specified in ANSI Y14.36M-1996 and ISO 1302-1978");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_DrawingsOnlyRapidDraft))
            {
                warnings.Add("The only RapidDraft format conversion that can take place is a drawing document that is not Detached");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_IdMismatch))
            {
                warnings.Add("The internal ID of the document does not match the internal ID saved with the referencing document");
            }
            // This is the longest message in the class; it carries the remedy (make the document
            // visible) inside the text itself rather than as a separate value.
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_InvisibleDoc_LinkedDesignTableUpdateFail))
            {
                warnings.Add("An attempt has been made to open an invisible document with a linked design table that was modified externally, and the design table cannot be updated because the document cannot be displayed; you must make the document visible to open it and update the design table");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_MissingDesignTable))
            {
                warnings.Add("The design table is missing");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_ModelOutOfDate))
            {
                warnings.Add("Some sheets contain drawing views that are out of date with their external models");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_NeedsRegen))
            {
                warnings.Add("The document needs to be rebuild");
            }
            // Here read-only is reported as a load warning, while GetFileSaveErrorMessages reports
            // read-only as a save error, so the same condition can produce two different messages
            // depending on the call.
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_ReadOnly))
            {
                warnings.Add("The document is readonly");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_RevolveDimTolerance))
            {
                // The argument is split across two lines only for length; it is a single string
                // literal.
                warnings.Add(
                    "Some of the tolerances of the revolved feature dimensions were created in SOLIDWORKS 99 or earlier and are not synchronized with their corresponding dimensions in the sketch");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_SharingViolation))
            {
                warnings.Add("The document is being used by another user");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_SheetScaleUpdate))
            {
                warnings.Add(
                    "SOLIDWORKS now applies the scale of the sheet to the sketch entities on the sheet; which means that the sheet looks the same but dimension values are scaled");
            }
            // The condition spans two lines but is one HasFlag test, like the others.
            if (fileLoadWarning.HasFlag(
                swFileLoadWarning_e.swFileLoadWarning_ViewMissingReferencedConfig))
            {
                warnings.Add("A configuration that a drawing view is referencing no longer exists in the model (part or assembly); the active configuration is used");
            }
            if (fileLoadWarning.HasFlag(swFileLoadWarning_e.swFileLoadWarning_ViewOnlyRestrictions))
            {
                warnings.Add("The document is view only and a configuration other than the default configuration is set");
            }

            // Returns the collected warnings, empty when no checked member was present.
            return warnings;
        }

        /// <summary>
        /// Get a list of error messages a <see cref="swFileSaveError_e"/> contains
        /// </summary>
        /// <param name="fileSaveError">The returned error to decipher</param>
        /// <returns>List of messages the enumeration set contains, empty if no errors at all</returns>
        public static List<string> GetFileSaveErrorMessages(swFileSaveError_e fileSaveError)
        {
            // Each save error member is tested independently, so a combined value produces one
            // message per member that is present.
            var errors = new List<string>();
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileLockError))
            {
                errors.Add("The document is locked by another process");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileNameContainsAtSign))
            {
                errors.Add("File name cannot contain the at symbol (@)");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileNameEmpty))
            {
                errors.Add("File name cannot be empty");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileSaveAsBadEDrawingsVersion))
            {
                errors.Add("Bad EDrawings version");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileSaveAsDoNotOverwrite))
            {
                errors.Add("Do not overwrite an existing file");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileSaveAsInvalidFileExtension))
            {
                errors.Add("File name extension does not match the SOLIDWORKS document type");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileSaveAsNameExceedsMaxPathLength))
            {
                // The 255 figure is written into the message text; it is not computed from the
                // error value or from the path.
                errors.Add("File name cannot exceed 255 characters");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileSaveAsNoSelection))
            {
                errors.Add("No bodies were selected");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileSaveAsNotSupported))
            {
                errors.Add("Save As operation not supported");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileSaveFormatNotAvailable))
            {
                errors.Add("Save As file type is not valid");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swFileSaveRequiresSavingReferences))
            {
                errors.Add("Saving an assembly with renamed components requires saving the references");
            }
            // The unknown save error is tested like any other flag, so it may appear together with
            // specific messages.
            if (fileSaveError.HasFlag(swFileSaveError_e.swGenericSaveError))
            {
                errors.Add("Unknown error has occurred while saving the file");
            }
            if (fileSaveError.HasFlag(swFileSaveError_e.swReadOnlySaveError))
            {
                errors.Add("File is read only");
            }

            // Returns the collected errors, empty when the value has none of the checked members.
            return errors;
        }

        /// <summary>
        /// Get a list of warning messages a <see cref="swFileSaveWarning_e"/> contains
        /// </summary>
        /// <param name="fileSaveWarning">The returned warning to decipher</param>
        /// <returns>List of messages the enumeration set contains, empty if no warnings at all</returns>
        public static List<string> GetFileSaveWarningMessages(swFileSaveWarning_e fileSaveWarning)
        {
            // Messages here are short labels rather than full sentences, unlike the other list
            // methods.
            var warnings = new List<string>();
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_AnimatorCameraViews))
            {
                warnings.Add("Animator camera views");
            }
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_AnimatorFeatureEdits))
            {
                warnings.Add("Animator feature edits");
            }
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_AnimatorLightEdits))
            {
                warnings.Add("Animator light edits");
            }
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_AnimatorNeedToSolve))
            {
                warnings.Add("Animator needs to solve");
            }
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_AnimatorSectionViews))
            {
                warnings.Add("Animator section views");
            }
            // The message text is kept as written; a caller comparing against these strings has to
            // match the exact text.
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_EdrwingsBadSelection))
            {
                warnings.Add("eDrawings bas selection");
            }
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_MissingOLEObjects))
            {
                warnings.Add("Missing OLE objects");
            }
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_NeedsRebuild))
            {
                warnings.Add("Needs rebuild");
            }
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_OpenedViewOnly))
            {
                warnings.Add("Opened view only");
            }
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_RebuildError))
            {
                warnings.Add("Rebuild error");
            }
            if (fileSaveWarning.HasFlag(swFileSaveWarning_e.swFileSaveWarning_ViewsNeedUpdate))
            {
                warnings.Add("View needs update");
            }

            // Returns the collected warnings, empty when nothing matched.
            return warnings;
        }

        /// <summary>
        /// Converts the Add Mates method error to an informative message
        /// </summary>
        /// <param name="addMateError">The error information provided</param>
        /// <returns>An easier to understand message</returns>
        public static string GetAddMateErrorMessage(swAddMateError_e addMateError)
        {
            // The switch compares the whole value, so unlike the list methods, a combination of
            // members matches no case and falls through to default.
            switch (addMateError)
            {
                // The unknown-error member gets its own text, which is distinct from the "Unknown"
                // returned by default for values not listed here.
                case swAddMateError_e.swAddMateError_ErrorUknown:
                    return "Unknown error occurred";
                // No error maps to an empty string, so a caller can detect success by testing the
                // result with string.IsNullOrEmpty.
                case swAddMateError_e.swAddMateError_NoError:
                    return string.Empty;
                case swAddMateError_e.swAddMateError_IncorrectMateType:
                    return "Unknown mate type or mate type not present in swMateType_e";
                case swAddMateError_e.swAddMateError_IncorrectAlignment:
                    return "Unknown mate alignment or mate alignment is not present in swMateAlign_e";
                case swAddMateError_e.swAddMateError_IncorrectSelections:
                    return "Incorrect selections for mate";
                case swAddMateError_e.swAddMateError_OverDefinedAssembly:
                    return "Mate is over-defining the assembly";
                case swAddMateError_e.swAddMateError_IncorrectGearRatios:
                    return "Mate gear ratios are invalid";
                // Any value that is not listed above, including combinations of members, returns
                // "Unknown".
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Converts the Open Document method error to an informative message
        /// </summary>
        /// <param name="documentOpenError">The error information provided</param>
        /// <returns>An easier to understand message</returns>
        public static string GetDocumentOpenErrorMessage(SwDmDocumentOpenError documentOpenError)
        {
            // Document Manager open errors are matched one value at a time; this method never
            // returns a list.
            switch (documentOpenError)
            {
                // The same empty-string convention for success as GetAddMateErrorMessage.
                case SwDmDocumentOpenError.swDmDocumentOpenErrorNone:
                    return string.Empty;
                // The text lists several possible causes, because this single code does not say
                // which one applied.
                case SwDmDocumentOpenError.swDmDocumentOpenErrorFail:
                    return
                        "File failed to open; reasons could be related to permissions or the file is in use by some other application or the file does not exist";
                case SwDmDocumentOpenError.swDmDocumentOpenErrorNonSW:
                    return "Non-SOLIDWORKS file was opened";
                case SwDmDocumentOpenError.swDmDocumentOpenErrorFileNotFound:
                    return "File not found";
                // Read-only is reported as an open error here, while the load warning method
                // reports it as a warning.
                case SwDmDocumentOpenError.swDmDocumentOpenErrorFileReadOnly:
                    return "File is read only";
                case SwDmDocumentOpenError.swDmDocumentOpenErrorNoLicense:
                    return "No SOLIDWORKS Document Manager API license";
                case SwDmDocumentOpenError.swDmDocumentOpenErrorFutureVersion:
                    return
                        "File was created in a version of SOLIDWORKS more recent than the version attempting to open the file";
                // Values not matched above return "Unknown".
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Converts the Save Document method error to an informative message
        /// </summary>
        /// <param name="documentSaveError">The error information provided</param>
        /// <returns>An easier to understand message</returns>
        public static string GetDocumentSaveErrorMessage(SwDmDocumentSaveError documentSaveError)
        {
            // Only three values are named; every other save result ends in the default branch.
            switch (documentSaveError)
            {
                // Success gives an empty string, matching the other Document Manager method.
                case SwDmDocumentSaveError.swDmDocumentSaveErrorNone:
                    return string.Empty;
                case SwDmDocumentSaveError.swDmDocumentSaveErrorReadOnly:
                    return "Failed; file was opened as read-only";
                case SwDmDocumentSaveError.swDmDocumentSaveErrorFail:
                    return "Failed; reason could be related to permissions";
                // Values not matched above return "Unknown".
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Converts the Run Macro method error to an informative message
        /// </summary>
        /// <param name="runMacroError">The error information provided</param>
        /// <returns>An easier to understand message</returns>
        public static string GetRunMacroError(swRunMacroError_e runMacroError)
        {
            // No case here returns an empty string: every listed code gives a non-empty message,
            // and anything else gives "Unknown". Callers cannot use an empty result to detect
            // success with this method.
            switch (runMacroError)
            {
                case swRunMacroError_e.swRunMacroError_InvalidArg:
                    return "Invalid Argument(s)";
                case swRunMacroError_e.swRunMacroError_MacrosAreDisabled:
                    return "Macros are disabled";
                case swRunMacroError_e.swRunMacroError_NotInDesignMode:
                    return "Not in design mode";
                case swRunMacroError_e.swRunMacroError_OnlyCodeModules:
                    return "Only code modules";
                case swRunMacroError_e.swRunMacroError_OutOfMemory:
                    return "Out of memory";
                case swRunMacroError_e.swRunMacroError_InvalidProcname:
                    return "Invalid procedure name";
                case swRunMacroError_e.swRunMacroError_InvalidPropertyType:
                    return "Invalid property type";
                case swRunMacroError_e.swRunMacroError_SuborFuncExpected:
                    return "Sub or function expected";
                case swRunMacroError_e.swRunMacroError_BadParmCount:
                    return "Bad parameter count";
                case swRunMacroError_e.swRunMacroError_BadVarType:
                    return "Bad variable type";
                case swRunMacroError_e.swRunMacroError_UserInterrupt:
                    return "User interrupted";
                case swRunMacroError_e.swRunMacroError_Exception:
                    return "Exception";
                case swRunMacroError_e.swRunMacroError_Overflow:
                    return "Overflow";
                case swRunMacroError_e.swRunMacroError_TypeMismatch:
                    return "Type mismatch";
                case swRunMacroError_e.swRunMacroError_ParamNotOptional:
                    return "Parameter not optional";
                // The abbreviation is expanded inside the message so the returned text reads on
                // its own.
                case swRunMacroError_e.swRunMacroError_UnknownLCID:
                    return "Unknown LCID (language code identifier)";
                case swRunMacroError_e.swRunMacroError_Busy:
                    return "Busy";
                case swRunMacroError_e.swRunMacroError_ConnectionTerminated:
                    return "Connection terminated";
                case swRunMacroError_e.swRunMacroError_CallRejected:
                    return "Call rejected";
                case swRunMacroError_e.swRunMacroError_CallFailed:
                    return "Call failed";
                case swRunMacroError_e.swRunMacroError_Zombied:
                    return "Zombied";
                case swRunMacroError_e.swRunMacroError_InvalidIndex:
                    return "Invalid index";
                case swRunMacroError_e.swRunMacroError_NoPermission:
                    return "No permission";
                case swRunMacroError_e.swRunMacroError_Reverted:
                    return "Reverted";
                case swRunMacroError_e.swRunMacroError_TooManyOpenFiles:
                    return "Too many open files";
                case swRunMacroError_e.swRunMacroError_DiskError:
                    return "Disk error";
                case swRunMacroError_e.swRunMacroError_CantSave:
                    return "Can't save";
                case swRunMacroError_e.swRunMacroError_OpenFileFailed:
                    return "Open file failed";
                // Values not matched above return "Unknown".
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Converts the Load Add-in method error to an informative message
        /// </summary>
        /// <param name="loadAddinError">The error information provided</param>
        /// <returns>An easier to understand message</returns>
        public static string GetLoadAddinError(swLoadAddinError_e loadAddinError)
        {
            // The add-in load result is matched as a single value.
            switch (loadAddinError)
            {
                // The generic error returns "Unknown error", which differs from the plain
                // "Unknown" that default returns for unlisted values.
                case swLoadAddinError_e.swGenericLoadAddinError:
                    return "Unknown error";
                // Success returns the word "Success" rather than an empty string, so the emptiness
                // test that works for the Document Manager and mate methods does not work here.
                case swLoadAddinError_e.swGenericLoadAddinSuccess:
                    return "Success";
                case swLoadAddinError_e.swGenericLoadAddinSW_NotLoaded:
                    return "Add-in not loaded";
                case swLoadAddinError_e.swGenericLoadAddinSW_AlreadyLoaded:
                    return "Add-in already loaded";
                case swLoadAddinError_e.swGenericLoadAddinSW_NotFound:
                    return "File not found";
                case swLoadAddinError_e.swGenericLoadAddinSW_Disabled:
                    return "Add-ins are disabled";
                case swLoadAddinError_e.swGenericLoadAddinSW_Conflict:
                    return "Load conflict";
                case swLoadAddinError_e.swGenericLoadAddinSW_RegisterError:
                    return "Registration error";
                case swLoadAddinError_e.swGenericLoadAddinSW_License:
                    return "License error";
                // Values not matched above return "Unknown".
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Converts the Create Command Group method error to an informative message
        /// </summary>
        /// <param name="createCommandGroupError">The error information provided</param>
        /// <returns>An easier to understand message</returns>
        public static string GetCreateCommandGroupError(swCreateCommandGroupErrors createCommandGroupError)
        {
            // The command group result is matched as a single value, in the same way as the add-in
            // method.
            switch (createCommandGroupError)
            {
                case swCreateCommandGroupErrors.swCreateCommandGroup_FailedCreatingCommandGroup:
                    return "Failed to create command group";
                // Success again returns a sentence, so callers must compare against the
                // enumeration value, not the text, to detect success.
                case swCreateCommandGroupErrors.swCreateCommandGroup_SuccessfullyCreatedCommandGroup:
                    return "Command group created successfully.";
                // The message includes a suggested remedy for the toolbar ID limit alongside the
                // failure itself.
                case swCreateCommandGroupErrors.swCreateCommandGroup_FailedCreateCommandGroupExceedToolbarIDsMaxLimit:
                    return
                        "Failed to create command group due to exceeding toolbar ids. Try resetting the registry for the user interface.";
                // Values not matched above return "Unknown".
                default:
                    return "Unknown";
            }
        }
    }
}
