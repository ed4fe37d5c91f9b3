/*
 * UpdateData holds one release's details and formats its date with an ordinal day suffix.
 * UpdateChecker downloads a plain-text document of key=value lines, takes the ProductVersion and
 * ReleaseDate entries, and exposes them as bindable properties. Setting LatestVersion also
 * notifies UpdateAvailable and raises LatestVersionChanged. CheckingForUpdates prevents
 * overlapping fetches and drives the enabled state of bound commands, and Update launches a
 * separate updater executable without waiting for it.
 */
using PrivaLor.WpfHelper;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace SolidQueue
{
    public class UpdateData
    {
        public UpdateData()
        {

        }

        public UpdateData(
            string name,
            string url,
            int size,
            DateTime releaseDate,
            string md5,
            Version version,
            string description)
        {
            Name = name;
            Url = url;
            Size = size;
            ReleaseDate = releaseDate;
            MD5 = md5;
            Version = version;
            Description = description;
        }

        public string Name { get; set; }
        public string Url { get; set; }
        public int Size { get; set; }
        public DateTime ReleaseDate { get; set; }
        public string? MD5 { get; set; }
        public Version Version { get; set; }
        public string? Description { get; set; }

        public string FormattedDate()
        {
            string daySuffix = GetDaySuffix(ReleaseDate.Day);
            // Day 22, for example, gives "22nd", followed by the abbreviated month and the year.
            return $"{ReleaseDate.Day}{daySuffix} {ReleaseDate:MMM yyyy}";
        }

        private static string GetDaySuffix(int day)
        {
            // Only the listed days get another suffix, so 11, 12 and 13 become "11th", "12th" and
            // "13th", while 22 becomes "22nd".
            return day switch
            {
                1 or 21 or 31 => "st",
                2 or 22 => "nd",
                3 or 23 => "rd",
                _ => "th",
            };
        }
    }

    public class UpdateChecker : ViewModelBase
    {
        private readonly string _updatesUrl;

        /// <summary>
        /// Compared with LatestVersion in UpdateAvailable.
        /// </summary>
        public Version CurrentVersion { get; } = Assembly.GetExecutingAssembly().GetName().Version;

        private bool _checkingForUpdates = false;
        public bool CheckingForUpdates
        {
            get => _checkingForUpdates;
            private set => SetProperty(ref _checkingForUpdates, value);
        }

        /// <summary>
        /// The address of the key=value document read by GetLatestVersionAsync; callers may pass a
        /// different one.
        /// </summary>
        public UpdateChecker(string updatesUrl = "https://vendor.example/downloads/updates.txt")
        {
            _updatesUrl = updatesUrl;
        }

        private Version _latestVersion;
        public event EventHandler<Version>? LatestVersionChanged;
        public Version LatestVersion
        {
            get => _latestVersion;
            private set
            {
                // The field is set first so the UpdateAvailable notification and event handlers
                // see the new value; the event is raised on every set.
                SetProperty(ref _latestVersion, value);
                NotifyPropertyChanged(nameof(UpdateAvailable));
                LatestVersionChanged?.Invoke(this, LatestVersion);
            }
        }

        private string _latestReleaseDate;
        public string LatestReleaseDate
        {
            get => _latestReleaseDate;
            private set => SetProperty(ref _latestReleaseDate, value);
        }

        public bool UpdateAvailable
        {
            // False until a fetch parses a ProductVersion; Version compares component by
            // component, so 1.2.10 is greater than 1.2.9.
            get => LatestVersion != null && LatestVersion > CurrentVersion;
        }

        public async Task GetLatestVersionAsync()
        {
            // A second call made while a check is running returns without fetching.
            if (CheckingForUpdates)
            {
                return;
            }

            // Set before the request starts so bound commands become disabled during the download.
            CheckingForUpdates = true;

            using var client = new HttpClient();
            try
            {
                // Download the UpdatesUrl document
                using var response = await client.GetAsync(_updatesUrl);
                using var content = await response.Content.ReadAsStreamAsync();
                using var reader = new StreamReader(content);

                // Read line by line
                while (!reader.EndOfStream)
                {
                    // Split by each '=' separator and trim any whitespace from the start and/or end of each entry (clean up)
                    var keyPairValue = (await reader.ReadLineAsync()).Split('=').Select(v => v.Trim()).ToList();

                    // Check that there is only one separator
                    if (keyPairValue.Count != 2)
                    {
                        // Lines with no '=' or with more than one are skipped; "a=b=c" splits into
                        // three parts.
                        continue;
                    }

                    string keyName = keyPairValue[0];
                    string keyValue = keyPairValue[1];

                    // Keys ignore case, and a later line with the same key overwrites an earlier
                    // value; a malformed version throws, which ends reading while keeping values
                    // already set.
                    if (keyName.Equals("ProductVersion", StringComparison.OrdinalIgnoreCase))
                    {
                        // Convert latest version to a version type
                        LatestVersion = new Version(keyValue);
                    }
                    else if (keyName.Equals("ReleaseDate", StringComparison.OrdinalIgnoreCase))
                    {
                        // Parse the date using the specified format
                        if (DateTime.TryParseExact(keyValue, "dd/MM/yyyy", null, System.Globalization.DateTimeStyles.None, out DateTime releaseDate))
                        {
                            // The date must be a two-digit day and month followed by a four-digit
                            // year; a value that does not parse leaves LatestReleaseDate
                            // unchanged.
                            LatestReleaseDate = releaseDate.ToString("dnn MMM yyyy", true);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions are swallowed
            }
            finally
            {
                // Runs after failures too, so the check command becomes enabled again.
                CheckingForUpdates = false;
            }
        }

        public void Update()
        {
            // The updater must sit in the same folder as the running assembly.
            string updateExe = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "SOLIDQ Check for Updates.exe");
            if (!File.Exists(updateExe))
            {
                // Updated not available
                WPFCustomMessageBox.CustomMessageBox.Show("Failed to run updater", "Updater Not Found", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Invoke the updated and do not wait
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(updateExe) { UseShellExecute = true });
        }
    }
}
