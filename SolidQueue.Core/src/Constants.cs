/*
 * Declares the project and report file extensions and the SolidWorks document extensions, and maps
 * a document extension to the SolidWorks document types that can open it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.swconst;

namespace SolidQueue;

/// <summary>
/// Class to hold internal constants
/// </summary>
public static class Constants
{
    /// <summary>
    /// The v1 extension constants are kept but marked obsolete, so any use of them raises a
    /// compiler warning.
    /// </summary>
    [Obsolete("This is the v1 file extension")]
    public const string SolidQueueProjectFileExtension = ".sldqueueproj";
    public const string SolidQProjectFileExtension = ".sldqproj";
    [Obsolete("This is the v1 file extension")]
    public const string SolidQueueReportFileExtension = ".sldqueuereport";
    public const string SolidQReportFileExtension = ".sldqreport";

    public const string PartFileExtension = ".sldprt";
    public const string AssemblyFileExtension = ".sldasm";
    public const string DrawingFileExtension = ".slddrw";
    public const string LibraryFeaturePartFileExtension = ".sldlfp";

    /// <summary>
    /// The match ignores case and expects the leading dot. For example, ".SLDPRT" and ".sldlfp"
    /// both give part and imported part. An unknown or extensionless value gives a one-item list
    /// holding swDocNONE, so callers never get an empty list.
    /// </summary>
    public static List<swDocumentTypes_e> GetDocumentTypes(string fileExtension)
    {
        if (new List<string> { PartFileExtension, LibraryFeaturePartFileExtension }.Contains(fileExtension, StringComparer.OrdinalIgnoreCase))
        {
            return new List<swDocumentTypes_e>
            {
                swDocumentTypes_e.swDocPART,
                swDocumentTypes_e.swDocIMPORTED_PART
            };
        }

        if (new List<string> { DrawingFileExtension }.Contains(fileExtension, StringComparer.OrdinalIgnoreCase))
        {
            return new List<swDocumentTypes_e>
            {
                swDocumentTypes_e.swDocDRAWING
            };
        }

        if (new List<string> { AssemblyFileExtension }.Contains(fileExtension, StringComparer.OrdinalIgnoreCase))
        {
            return new List<swDocumentTypes_e>
            {
                swDocumentTypes_e.swDocASSEMBLY,
                swDocumentTypes_e.swDocIMPORTED_ASSEMBLY
            };
        }

        return new List<swDocumentTypes_e>
        {
            swDocumentTypes_e.swDocNONE
        };
    }

    /// <summary>
    /// Lists only the four document extensions. The project and report extensions are not included.
    /// </summary>
    public static List<string> SupportedFileExtensions { get; } = [PartFileExtension, AssemblyFileExtension, DrawingFileExtension, LibraryFeaturePartFileExtension];
}
