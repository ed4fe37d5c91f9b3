using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace InteropGenerator
{
    /// <summary>
    /// Wraps type library loading and conversion into a single call that returns whether the
    /// converted assembly was written to disk.
    /// </summary>
    public class Interop
    {
        /// <summary>
        /// The converter requires a notification sink; this one ignores all events and resolves no
        /// referenced type libraries.
        /// </summary>
        private class ConversionEventHandler : ITypeLibImporterNotifySink
        {
            public void ReportEvent(ImporterEventKind eventKind, int eventCode, string eventMsg)
            {
                return;
            }

            public Assembly ResolveRef(Object typeLib)
            {
                return null;
            }
        }

        private enum RegKind // tagREGKIND https://docs.microsoft.com/en-us/windows/desktop/api/oaidl/ne-oaidl-tagregkind
        {
            RegKind_Default = 0,    // May be registered or not. If UI is requested, OLE will register.
            RegKind_Register = 1,   // Register typelib. Only needed to be performed once. Can cause loss of functionality if improperly used.
            RegKind_None = 2,       // Do not register this typelib.
        }

        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode, PreserveSig = false)] // Unicode is chosen to support unicode characters in the file path
        private static extern void LoadTypeLibEx(String strTypeLibName, RegKind regKind,
            [MarshalAs(UnmanagedType.Interface)] out object typeLib); // https://www.pinvoke.net/default.aspx/oleaut32/LoadTypeLibEX.html

        public bool GenerateInterop(string dllPath, string outputFile, string assemblyNamespace, Version assemblyVersion)
        {
            // Load the type library
            LoadTypeLibEx(dllPath, RegKind.RegKind_None, out object typeLib);

            // Convert the type library
            TypeLibConverter typeLibConverter = new TypeLibConverter();
            ConversionEventHandler eventHandler = new ConversionEventHandler();
            // The output path is passed as the assembly file name, and the namespace and version
            // become the generated assembly's identity. Exceptions from loading or conversion are
            // not caught here and propagate to the caller.
            AssemblyBuilder myAssembly = typeLibConverter.ConvertTypeLibToAssembly(
                typeLib, outputFile, TypeLibImporterFlags.ImportAsAgnostic, eventHandler, null, null, assemblyNamespace, assemblyVersion);

            try
            {
                // Save takes only a file name; the directory comes from the path given at
                // conversion, so passing the full path here would fail.
                myAssembly.Save(Path.GetFileName(outputFile));
                return true;
            }
            catch (Exception ex)
            {
                // A failed save is reported as false with its message, unlike load and conversion
                // failures, which throw.
                Console.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
