/*
 * Holds the application's persisted options as a validating view model and reads and writes them
 * as UTF-16 JSON in a fixed file under the roaming application-data folder. LoadSettings falls
 * back to defaults when the file is missing or cannot be read. It also fills in a missing
 * SolidWorks version and re-encrypts a password found in a file that carries no SettingsVersion.
 * SaveSettings stamps the current assembly version into SettingsVersion before writing, which
 * marks the file as using the current password encryption on the next load. Range and Required
 * attributes set the allowed values, and OnValidate exempts the PDM fields while PDM is disabled.
 */
namespace SolidQueue
{
    using Newtonsoft.Json;

    using PrivaLor.SolidWorks;
    using PrivaLor.WpfHelper;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Text;

    [DataContract]
    public class Settings : ValidationViewModelBase, ISolidWorksProcessingQueueSettings, IPdmSettings
    {
        /// <summary>
        /// Resolved once per process; LoadSettings and SaveSettings both use this path.
        /// </summary>
        private static readonly string _settingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrivaLor", "SolidQueue", "Settings.json");

        /// <summary>
        /// Key the PDM password is encrypted with, by the settings window and here alike.
        /// </summary>
        public const string PdmPasswordEncryptionKey = "PDM_PASSWORD_ENCRYPTION_KEY";

        /// <summary>
        /// These initial values are what LoadSettings returns when there is no settings file or
        /// reading it fails.
        /// </summary>
        [DataMember(Name = "ProcessingWindowOnTop")]
        private bool _processingWindowOnTop = false;
        [DataMember(Name = "AutoScrollLog")]
        private bool _autoScrollLog;
        [DataMember(Name = "UserInterfaceTheme")]
        private UserInterfaceThemeE _userInterfaceTheme;

        [DataMember(Name = "OpenFilesReadOnly")]
        private bool _openFilesReadOnly;

        [DataMember(Name = "SaveVirtualComponents")]
        private bool _saveVirtualComponents;

        [DataMember(Name = "OpenAssemblyMode")]
        private OpenAssemblyModeE _openAssemblyMode;

        [DataMember(Name = "OpenDrawingMode")]
        private OpenDrawingModeE _openDrawingMode;

        [DataMember(Name = "SolidWorksVersion")]
        private SolidWorksVersionRegistryKey _solidWorksVersion;

        [DataMember(Name = "CloseSolidWorksAfterProcessing")]
        private bool _closeSolidWorksAfterProcessing;

        /// <summary>
        /// A flags value: columns are combined with bitwise or, so this default shows three
        /// columns.
        /// </summary>
        [DataMember(Name = "FileViewHeaderColumnsShown")]
        private FileViewHeaderColumnE _fileViewHeaderColumnsShown = FileViewHeaderColumnE.Type | FileViewHeaderColumnE.Size | FileViewHeaderColumnE.Exists;

        [DataMember(Name = "FileProcessingOrder")]
        private FileProcessingOrderE _fileProcessingOrder = FileProcessingOrderE.BottomUp;

        /// <summary>
        /// 120 lies within the 30 to 600 range enforced on TimeoutForLaunch.
        /// </summary>
        [DataMember(Name = "TimeoutForLaunch")]
        private int _timeoutForLaunch = 120;

        /// <summary>
        /// Left at 0, the lowest value the 0 to 1000 range on ModelsBetweenRestart allows.
        /// </summary>
        [DataMember(Name = "ModelsBetweenRestart")]
        private int _modelsBetweenRestart;

        [DataMember(Name = "MinutesWithoutResponse")]
        private int _minutesWithoutResponse = 10;

        [DataMember(Name = "MaxAttemptsPerModel")]
        private int _maxAttemptsPerModel = 3;

        [DataMember(Name = "BackupFolder")]
        private string _backupFolder = Path.Combine(Path.GetTempPath(), "SolidQueue");

        [DataMember(Name = "PdmEnabled")]
        private bool _pdmEnabled;

        [DataMember(Name = "PdmVaultName")]
        private string _pdmVaultName;

        [DataMember(Name = "PdmUsername")]
        private string _pdmUsername;

        /// <summary>
        /// Holds only the encrypted form; GetPdmPassword decrypts it on request.
        /// </summary>
        [DataMember(Name = "PdmPassword")]
        private string _encryptedPdmPassword;

        [DataMember(Name = "PdmCheckIn")]
        private bool _pdmCheckIn = true;

        [DataMember(Name = "PdmCheckInReferencedFiles")]
        private bool _pdmCheckInReferencedFiles;

        [DataMember(Name = "PdmCheckInExportedFiles")]
        private bool _pdmCheckInExportedFiles = true;

        [DataMember(Name = "PdmCheckInComment")]
        private string _pdmCheckInComment = "SolidQueue";

        private Settings()
        {
        }

        /// <summary>
        /// Null for a file that never recorded it, and LoadSettings treats that null as the marker
        /// for the old password encryption.
        /// </summary>
        [DataMember(Name = "SettingsVersion")]
        public Version SettingsVersion { get; private set; }

        public bool ProcessingWindowOnTop { get => _processingWindowOnTop; set => SetProperty(ref _processingWindowOnTop, value); }

        public bool AutoScrollLog { get => _autoScrollLog; set => SetProperty(ref _autoScrollLog, value); }

        public UserInterfaceThemeE UserInterfaceTheme { get => _userInterfaceTheme; set => SetProperty(ref _userInterfaceTheme, value); }

        public FileViewHeaderColumnE FileViewHeaderColumnsShown { get => _fileViewHeaderColumnsShown; set => SetProperty(ref _fileViewHeaderColumnsShown, value); }

        public bool OpenFilesReadOnly { get => _openFilesReadOnly; set => SetProperty(ref _openFilesReadOnly, value); }

        public bool SaveVirtualComponents { get => _saveVirtualComponents; set => SetProperty(ref _saveVirtualComponents, value); }

        public FileProcessingOrderE FileProcessingOrder { get => _fileProcessingOrder; set => SetProperty(ref _fileProcessingOrder, value); }

        public OpenAssemblyModeE OpenAssemblyMode { get => _openAssemblyMode; set => SetProperty(ref _openAssemblyMode, value); }

        public OpenDrawingModeE OpenDrawingMode { get => _openDrawingMode; set => SetProperty(ref _openDrawingMode, value); }

        public SolidWorksVersionRegistryKey SolidWorksVersion { get => _solidWorksVersion; set => SetProperty(ref _solidWorksVersion, value); }

        public bool CloseSolidWorksAfterProcessing { get => _closeSolidWorksAfterProcessing; set => SetProperty(ref _closeSolidWorksAfterProcessing, value); }

        /// <summary>
        /// Explicit interface members expose these settings under the generic queue names without
        /// adding public properties.
        /// </summary>
        bool IFileProcessingQueueSettings.CloseApplicationAfterProcessing => CloseSolidWorksAfterProcessing;

        /// <summary>
        /// For example, 20 or 601 fails validation with this message, while 30 and 600 both pass.
        /// </summary>
        [Range(30, 600, ErrorMessage = "The application launch timeout must be between 30 and 600")]
        public int TimeoutForLaunch { get => _timeoutForLaunch; set => SetProperty(ref _timeoutForLaunch, value); }

        [Range(0, 1000, ErrorMessage = "The models between restart must be between 0 and 1000")]
        public int ModelsBetweenRestart { get => _modelsBetweenRestart; set => SetProperty(ref _modelsBetweenRestart, value); }

        int IFileProcessingQueueSettings.FilesBetweenRestart => ModelsBetweenRestart;

        [Range(1, 30, ErrorMessage = "The minutes without response must be between 1 and 30")]
        public int MinutesWithoutResponse { get => _minutesWithoutResponse; set => SetProperty(ref _minutesWithoutResponse, value); }

        [Range(1, 5, ErrorMessage = "The maximum processing attempts must be between 1 and 5")]
        public int MaxAttemptsPerModel { get => _maxAttemptsPerModel; set => SetProperty(ref _maxAttemptsPerModel, value); }

        [Required(ErrorMessage = "The backup folder is required")]
        public string BackupFolder { get => _backupFolder; set => SetProperty(ref _backupFolder, value); }

        /// <summary>
        /// Re-raises change notifications for the three PDM fields whose validation OnValidate ties
        /// to PdmEnabled, so they are re-read when PDM is switched on or off.
        /// </summary>
        public bool PdmEnabled { get => _pdmEnabled; set { SetProperty(ref _pdmEnabled, value); NotifyPropertyChanged(nameof(PdmUsername)); NotifyPropertyChanged(nameof(PdmVaultName)); NotifyPropertyChanged(nameof(PdmCheckInComment)); } }

        [Required(ErrorMessage = "Vault Name is a required field for PDM integration")]
        public string PdmVaultName { get => _pdmVaultName; set => SetProperty(ref _pdmVaultName, value); }

        [Required(ErrorMessage = "Username is a required field for PDM integration")]
        public string PdmUsername { get => _pdmUsername; set => SetProperty(ref _pdmUsername, value); }

        // Although we don't want to expose the password, 
        // the setter is needed for the serialisation to work
        public string EncryptedPdmPassword 
        {
            // The private getter keeps the stored ciphertext readable only inside this class, as
            // GetPdmPassword and LoadSettings do.
            private get => _encryptedPdmPassword;
            set => SetProperty(ref _encryptedPdmPassword, value);
        }

        public bool PdmCheckIn { get => _pdmCheckIn; set => SetProperty(ref _pdmCheckIn, value); }

        public bool PdmCheckInReferencedFiles { get => _pdmCheckInReferencedFiles; set => SetProperty(ref _pdmCheckInReferencedFiles, value); }

        public bool PdmCheckInExportedFiles { get => _pdmCheckInExportedFiles; set => SetProperty(ref _pdmCheckInExportedFiles, value); }

        [Required(ErrorMessage = "Check-in Comment is a required field for PDM integration")]
        public string PdmCheckInComment { get => _pdmCheckInComment; set => SetProperty(ref _pdmCheckInComment, value); }

        public string GetPdmPassword()
        {
            // A null, empty or blank stored value means no password and returns empty without any
            // decryption.
            if (string.IsNullOrWhiteSpace(this.EncryptedPdmPassword))
            {
                return string.Empty;
            }

            return AESThenHMAC.SimpleDecryptWithPassword(this.EncryptedPdmPassword, PdmPasswordEncryptionKey);
        }

        protected override string OnValidate(string propertyName)
        {
            // Vault name, username and check-in comment are reported valid while PDM is off, so
            // their Required rules apply only once PdmEnabled is true.
            if (new List<string>() { nameof(PdmVaultName), nameof(PdmUsername), nameof(PdmCheckInComment) }.Contains(propertyName) && !PdmEnabled)
            {
                return string.Empty;
            }

            return base.OnValidate(propertyName);
        }

        public static Settings LoadSettings()
        {
            // With no file yet, the defaults come back with the installed default SolidWorks
            // version filled in.
            if (!File.Exists(_settingsFile))
            {
                Settings defaultSettings = new Settings();
                defaultSettings.SolidWorksVersion = SolidWorksVersionRegistryKey.GetDefaultVersion(out _);
                return defaultSettings;
            }

            try
            {
                string jsonData;
                // Read as UTF-16 to match the encoding SaveSettings writes.
                using (StreamReader streamReader = new(_settingsFile, Encoding.Unicode))
                {
                    jsonData = streamReader.ReadToEnd();
                }

                Settings result = JsonConvert.DeserializeObject<Settings>(jsonData);

                // Covers files saved without a version entry, so a successful load never returns a
                // null SolidWorksVersion.
                if (result.SolidWorksVersion == null)
                {
                    result.SolidWorksVersion = SolidWorksVersionRegistryKey.GetDefaultVersion(out _);
                }

                // After the next SaveSettings stamps SettingsVersion, later loads skip this
                // conversion.
                if (result.SettingsVersion == null && !string.IsNullOrWhiteSpace(result.EncryptedPdmPassword))
                {
                    // Settings saved without a SettingsVersion use the old password encryption,
                    // so return an upgraded and re-encrypted password
                    result.EncryptedPdmPassword = AESThenHMAC.SimpleEncryptWithPassword(EncryptionOld.Decrypt(result.EncryptedPdmPassword, "LEGACY_ENCRYPTION_KEY_PLACEHOLDER"), PdmPasswordEncryptionKey);
                }

                return result;
            }
            catch (Exception)
            {
                // Any read or parse failure discards the file's contents and returns the same
                // defaults as a missing file; the file itself stays in place.
                Settings defaultSettings = new Settings();
                defaultSettings.SolidWorksVersion = SolidWorksVersionRegistryKey.GetDefaultVersion(out _);
                return defaultSettings;
            }
        }

        public bool SaveSettings(out string error)
        {
            try
            {
                string folderPath = Path.GetDirectoryName(_settingsFile);
                // Creates the folder chain on first save so the writer below can open the file.
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                // Stamps the running assembly version, so the next load treats the stored password
                // as already using the current encryption.
                this.SettingsVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                string data = JsonConvert.SerializeObject(this);
                // Passing false overwrites any existing file; Unicode matches what LoadSettings
                // reads.
                using (StreamWriter sw = new StreamWriter(_settingsFile, false, Encoding.Unicode))
                {
                    sw.Write(data);
                }
            }
            catch (Exception saveError)
            {
                // Any failure, from folder creation through writing, comes back as a message
                // rather than being thrown.
                error = saveError.Message;
                return false;
            }

            error = string.Empty;
            return true;
        }
    }
}
