/*
 * Command-line entry point that turns a type library into an interop assembly. The first argument
 * is the library path, and the rest are /out:, /namespace: and /version: options. It checks the
 * options, creates the output folder if needed and passes everything to Interop.GenerateInterop,
 * returning 0 on success and -1 otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace InteropGenerator
{
    public static class Program
    {
        [DllImport("Kernel32.dll")]
        private static extern bool AttachConsole(int processId);

        public enum ExitCode
        {
            Success    = 0,
            Error    = -1
        }

        [STAThread]
        public static int Main(string[] args)
        {
            // Passing -1 attaches to the parent process's console, so output shows when the tool
            // is launched from a command prompt; the result is ignored.
            AttachConsole(-1);

            List<string> arguments = args.ToList(); // Convert arguments to a list for easier handling

            string dllPath = arguments.FirstOrDefault(); // Extract the DLL path from the argument list
            // The first argument is always taken as the DLL path, even if it looks like an option,
            // and is removed so only named options remain.
            if (arguments.Any()) { arguments.RemoveAt(0); }

            // Parse named arguments
            string outputPath = string.Empty;
            string assemblyNamespace = String.Empty;
            string assemblyVersionString = String.Empty;
            foreach (string arg in arguments)
            {
                string[] split = arg.Split(':');
                string key = split[0];
                // Rejoining everything after the first colon keeps paths intact: "/out:C:\x.dll"
                // splits into "/out", "C" and "\x.dll", and the value becomes "C:\x.dll".
                string value = String.Join(":", split.Skip(1));

                // Unknown keys are ignored, and a repeated key keeps its last value.
                switch (key)
                {
                    case "/out":
                        outputPath = value;
                        break;
                    case "/namespace":
                        assemblyNamespace = value;
                        break;
                    case "/version":
                        assemblyVersionString = value;
                        break;
                }
            }

            // Make sure all parameters have been specified
            List<string> parameters = new List<string>()
            {
                outputPath,
                assemblyNamespace,
                assemblyVersionString,
            };
            foreach (string parameter in parameters)
            {
                // Only the three named options are checked here; dllPath is not.
                if (String.IsNullOrWhiteSpace(parameter))
                {
                    Console.WriteLine($"Not all required arguments were specified!");
                    return (int)ExitCode.Error;
                }
            }

            // Verify output directory exists and attempt to create it if it does not
            string outputDirectory = Path.GetDirectoryName(outputPath);
            // An empty directory name means a bare file name, which is written to the current
            // directory.
            if (!String.IsNullOrEmpty(outputDirectory) && !Directory.Exists(outputDirectory))
            {
                Console.WriteLine($"Output directory does not exist, it will be created");
                try
                {
                    Directory.CreateDirectory(outputDirectory);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Failed to create output directory: {ex.Message}");
                    return (int)ExitCode.Error;
                }
            }

            // Generate the interop DLL
            string assemblyFile = outputPath;
            Interop interop = new Interop();
            // The version string needs at least major and minor parts, such as "1.0".
            Version assemblyVersion = new Version(assemblyVersionString);
            bool success = interop.GenerateInterop(dllPath, assemblyFile, assemblyNamespace, assemblyVersion);

            if (success)
            {
                Console.WriteLine($"Successfully generated interop");
            }
            else
            {
                Console.WriteLine($"Failed to generate interop");
            }

            return success ? (int)ExitCode.Success : (int)ExitCode.Error;
        }
    }
}
