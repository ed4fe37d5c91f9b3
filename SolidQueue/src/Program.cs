/*
 * Application entry point that sets up file logging and logging of unhandled exceptions, then
 * shows an animated splash screen on its own STA thread while startup continues. It looks for a
 * license, offers an unlicensed screen once if none is found, validates it and, for a floating
 * license, starts consuming it from the configured server. It then registers plug-in assembly
 * resolution, loads dynamic interop, reads the tier from the license attributes and builds the
 * main window. An /open argument can load a project into that window, or show a report window and
 * exit without it. The splash is closed before the main window is shown modally, and a floating
 * license is released after that window closes.
 */
using Microsoft.Win32;
using Serilog;
using Serilog.Exceptions;
using SolidQueue.UI;
using PrivaLor.Licensing.Client;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Extensions;
using PrivaLor.Licensing.Floating.Client;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace SolidQueue
{
    public static class Program
    {
        /// <summary>
        /// The product name is used in every license lookup here and in AboutWindowViewModel.
        /// </summary>
        public static string LicensedProductName = "SolidQueue";
        /// <summary>
        /// Written by the splash thread and polled by Main's thread, which is why it is volatile;
        /// the wait loop below depends on seeing that write.
        /// </summary>
        private static volatile AnimatedSplashScreen _splash;
        private static Serilog.Core.Logger _logger;

        [STAThread]
        public static void Main(string[] args)
        {
            // Hard code 'SOLIDQ' as this is very unlikely to change and there is always an issue with this
            string appDataSubDirectory = "SOLIDQ";

            // By default, always show the version, unless the clean parameter is parsed
            bool showVersion = true;
            // /clean is matched case-insensitively anywhere in the arguments and turns off version
            // display on both the splash and the main window.
            if (args.Any(a => a.Equals("/clean", StringComparison.OrdinalIgnoreCase)))
            {
                showVersion = false;
            }

            // Set up logger
            string logFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appDataSubDirectory, "Health", "Log.txt");
            // Log files roll every minute, at most 31 are kept, and each is capped at 1073741824
            // bytes (1 GiB).
            _logger = new LoggerConfiguration()
                .Enrich.WithExceptionDetails()
                .WriteTo.File(logFilePath, rollingInterval: RollingInterval.Minute, retainedFileCountLimit: 31, fileSizeLimitBytes: 1073741824, outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}")
                .CreateLogger();

            // Subscribed before any other startup work so that later failures are logged.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Open a STA thread for the splash screen
            var thread = new Thread(() =>
            {
                // WPF windows belong to the thread that creates them, so the splash is created
                // here; ShowDialog keeps this thread pumping messages until Main closes the
                // splash.
                _splash = new AnimatedSplashScreen(showVersion);
                _splash.ShowDialog();
            })
            { IsBackground = true, Name = "Splash Screen" };
            // WPF windows require a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // Wait for the splash screen ViewModel to be available
            while (_splash == null)
            { }

            _splash.ViewModel.LoadingText = "Checking License";

            // Explicit shutdown mode stops the closing of the unlicensed screen or other early
            // dialogs from ending the application; the theme is supplied as a delegate that reads
            // saved settings.
            App app = new(() => Settings.LoadSettings().UserInterfaceTheme) { ShutdownMode = ShutdownMode.OnExplicitShutdown };

            var applicationLicensing = new ApplicationLicensing();
            // The license lookup is awaited synchronously through Result.
            var result = applicationLicensing.CheckForAvailableLicenseAsync(LicensedProductName).Result;
            if (result.LicenseFile == null)
            {
                var unlicensedWindow = new UnlicensedScreen(LicensedProductName);
                unlicensedWindow.Loaded += (s, e) => unlicensedWindow.Activate();
                // Modal; once it closes the lookup runs again, a single time, to pick up any
                // license added there.
                unlicensedWindow.ShowDialog();

                // Check if license was added
                result = applicationLicensing.CheckForAvailableLicenseAsync(LicensedProductName).Result;
                if (result.LicenseFile == null)
                {
                    // Show a message that the license could not be loaded
                    _splash.ViewModel.LoadingText = "No License Found!";
                    // Keeps the message visible for five seconds before Main returns; the splash
                    // thread is a background thread, so it does not keep the process alive.
                    Thread.Sleep(5000);
                    return;
                }
            }

            var identificationService = new MachineIdentificationService();
            // Validation uses this machine's identification; an invalid result shows the window
            // below and startup ends when it closes.
            var licenseValidationResult = result.LicenseFile.License.ValidateLicense(identificationService, 2);
            if (!licenseValidationResult.IsValid)
            {
                Window window = new LicenseVersionNotSupportedWindow();
                window.ShowActivated = true;
                window.ShowDialog();
                return;
            }

            FloatingLicenseConsumer floatingLicenseConsumer = null;
            if (result.LicenseFile.IsFloating())
            {
                // Server name and port come from the saved floating license configuration.
                FloatingLicenseServerConfiguration configuration = FloatingLicenseServerConfiguration.Load();
                var client = new FloatingLicenseServerClient(configuration.ServerName, configuration.PortNumber, identificationService);

                // If StartConsumingLicense fails, the splash shows a message for five seconds and
                // Main returns without opening the main window.
                floatingLicenseConsumer = new FloatingLicenseConsumer(client, LicensedProductName);

                // Automatically sends heartbeat to the server
                // Must call floatingLicenseConsumer.StopConsumingLicense()
                if (!floatingLicenseConsumer.StartConsumingLicense(out string status))
                {
                    // Show a message that the license could not be loaded
                    _splash.ViewModel.LoadingText = "Failed to consume floating license!";
                    Thread.Sleep(5000);

                    return;
                }
            }

            _splash.ViewModel.LoadingText = "Loading User Interface";

            // Listen for missing dlls
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            DynamicInterop.LoadDyanmicInterop("{22945A69-1191-4DCF-9E6F-409BDE94D101}", "EModelView");

            // Extract the SolidQueue Tier from the license module attribute
            string attributeValue = result.LicenseFile.AdditionalAttributes.FirstOrDefault(a => a.Name.Equals("Tier", StringComparison.OrdinalIgnoreCase))?.Value;
            // A missing Tier attribute becomes an empty string, which fails the parse below and
            // leaves the tier at Standard.
            if (attributeValue == null)
            {
                attributeValue = string.Empty;
            }

            SolidQueueTierE tier = SolidQueueTierE.Standard;
            // Only values 0 to 2 are accepted: "1" is cast to enum value 1, while "5" or "abc"
            // keep Standard.
            if (int.TryParse(attributeValue, out int intValue) && intValue >= 0 && intValue <= 2)
            {
                tier = (SolidQueueTierE)intValue;
            }

            // The tier is stored on API as well as passed to the main window.
            API.Tier = tier;

            var mainWindow = new MainWindow(tier, showVersion);

            // Check command line paramters
            for (int i = 0; i < args.Length; i++)
            {
                // Parameter: '/open' <FilePath>
                if (args[i].Equals("/open", StringComparison.OrdinalIgnoreCase) && i < (args.Length - 1))
                {
                    // /open is honoured only when another argument follows it, and the i++ below
                    // skips that path whether or not the file exists.
                    var filePath = args[i + 1];
                    if (File.Exists(filePath))
                    {
                        // The extension is lowercased so matching ignores case; files with other
                        // extensions are silently ignored.
                        var fileExtension = Path.GetExtension(filePath).ToLower();
                        var fileName = Path.GetFileNameWithoutExtension(filePath);

                        switch (fileExtension)
                        {
                            case ".sldqueueproj":
                            case ".sldqproj":
                                _splash.ViewModel.LoadingText = $"Loading Project '{fileName}'";
                                // Projects load into the main window, which then opens normally;
                                // progress updates the splash text, e.g. 42.6 rounds to "(43%)".
                                mainWindow.ViewModel.LoadProjectFile(filePath, _splash, (double percentage) =>
                                {
                                    _splash.ViewModel.LoadingText = $"Loading Project '{fileName}' ({Math.Round(percentage, 0)}%)";
                                });
                                break;

                            case ".sldqueuereport":
                            case ".sldqreport":
                                _splash.ViewModel.LoadingText = $"Loading Report '{fileName}'";
                                // Reports bypass the main window: they are deserialised with the
                                // tier's serializer settings, shown in their own modal window, and
                                // then Main returns.
                                var report = JsonSerialise<SolidQueueReport>.LoadFromJsonFile(filePath, (double percentage) =>
                                {
                                    _splash.ViewModel.LoadingText = $"Loading Report '{fileName}' ({Math.Round(percentage, 0)}%)";
                                }, out string errorMessage, Project.GetJsonSerializerSettings(tier));
                                // A null result means loading failed, and errorMessage holds the
                                // reason.
                                if (report == null)
                                {
                                    WPFCustomMessageBox.CustomMessageBox.Show($"Error loading report: {errorMessage}", "Report not loaded", MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }

                                var reportWindow = new ReportWindow(report);
                                reportWindow.ShowDialog();

                                return;
                        }
                    }

                    // Increment for file path
                    i++;
                }
            }

            // The splash belongs to its own thread, so it is closed through its dispatcher, which
            // also ends the ShowDialog call there.
            _splash.Dispatcher.Invoke(() => _splash.Close());

            app.UpdateTheme();

            // Must start the process from here and not the MainWindow so that the user can not interact with Windows until SOLIDQ is loaded
            mainWindow.Loaded += (sender, e) => mainWindow.Activate();
            // ShowDialog blocks Main until the main window closes, so the license release below
            // runs only afterwards.
            mainWindow.ShowDialog();

            // Let go of the license
            floatingLicenseConsumer?.StopConsumingLicense();
        }

        /// <summary>
        /// Finds missing assemblies by simple name among the plug-in DLL lists. If the requester is
        /// itself a plug-in's DLL, only that plug-in's files are searched; otherwise all plug-ins
        /// are searched. The first file whose name without extension matches, ignoring case, is
        /// loaded. No match, or any exception, returns null so the runtime reports the load
        /// failure.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object? sender, ResolveEventArgs args)
        {
            try
            {
                string[] assemblyDetail = args.Name.Split(',');
                // When RequestingAssembly is null, the resulting exception is caught below and
                // null is returned.
                string requestingAssembly = args.RequestingAssembly.Location;

                // Check if there is a plug-in with a dll that has the same path as the requesting assembly
                var matchingPlugIns = PlugInLoader.GetPlugIns();
                if (matchingPlugIns.Any(p => p.DllPath.Equals(requestingAssembly, StringComparison.OrdinalIgnoreCase)))
                {
                    // Only search the plug-ins whose dll is the requesting assembly
                    matchingPlugIns = matchingPlugIns.Where(p => p.DllPath.Equals(requestingAssembly, StringComparison.OrdinalIgnoreCase)).ToList();
                }

                string resolvedDllPath = matchingPlugIns
                    .SelectMany(p => p.GetAllDllFilePaths())
                    .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(assemblyDetail[0], StringComparison.OrdinalIgnoreCase));
                // File.Exists returns false for a null path, so the no-match case falls through to
                // return null.
                if (File.Exists(resolvedDllPath))
                {
                    return Assembly.LoadFile(resolvedDllPath);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        private static void CurrentDomain_UnhandledException(object? sender, UnhandledExceptionEventArgs e)
        {
            var exception = (Exception)e.ExceptionObject;
            // Logs only; it does not stop the process from terminating.
            _logger.Error(exception, "UnhandledException");
        }
    }
}
