using System.Text;

namespace SolidQueue.Tests;

/// <summary>
/// Settings share one file, so their tests run one after the other in this class.
/// </summary>
public class SettingsTests
{
    private static readonly string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrivaLor", "SolidQueue", "Settings.json");

    /// <summary>
    /// A settings file as a Windows machine with SolidWorks leaves it (with no file, loading looks the
    /// installed version up in the Windows registry).
    /// </summary>
    private static void WriteSettingsFile(string extraMembers)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
        File.WriteAllText(SettingsFile, "{\"SolidWorksVersion\":{\"KeyName\":\"SldWorks.Application.33\",\"Clsid\":\"{0}\",\"MajorVersion\":33}" + extraMembers + "}", Encoding.Unicode);
    }

    [Fact]
    public void Settings_round_trip_with_the_pdm_password_encrypted()
    {
        WriteSettingsFile(string.Empty);
        var settings = Settings.LoadSettings();
        settings.PdmEnabled = true;
        settings.PdmVaultName = "Vault";
        settings.ModelsBetweenRestart = 5;
        settings.EncryptedPdmPassword = AESThenHMAC.SimpleEncryptWithPassword("s3cret", Settings.PdmPasswordEncryptionKey, null);

        Assert.True(settings.SaveSettings(out string error), error);
        var loaded = Settings.LoadSettings();

        Assert.Equal("s3cret", loaded.GetPdmPassword());
        Assert.DoesNotContain("s3cret", File.ReadAllText(SettingsFile, Encoding.Unicode));
        Assert.Equal((true, "Vault", 5, 33), (loaded.PdmEnabled, loaded.PdmVaultName, ((IFileProcessingQueueSettings)loaded).FilesBetweenRestart, loaded.SolidWorksVersion.MajorVersion));
        Assert.NotNull(loaded.SettingsVersion);
    }

    [Fact]
    public void Settings_rules_for_old_files_and_validation()
    {
        // A file from before SettingsVersion whose old password cannot be read keeps its other
        // settings and asks for the password again.
        WriteSettingsFile(",\"PdmPassword\":\"not the old format\",\"MaxAttemptsPerModel\":4");
        var legacy = Settings.LoadSettings();
        Assert.Equal((4, string.Empty), (legacy.MaxAttemptsPerModel, legacy.GetPdmPassword()));

        // A password saved under another key does not decrypt.
        legacy.EncryptedPdmPassword = AESThenHMAC.SimpleEncryptWithPassword("s3cret", "ANOTHER_ENCRYPTION_KEY");
        Assert.Null(legacy.GetPdmPassword());

        // The PDM fields are required only while PDM is enabled.
        legacy.MaxAttemptsPerModel = 9;
        Assert.Equal(string.Empty, legacy[nameof(Settings.PdmVaultName)]);
        legacy.PdmEnabled = true;
        Assert.Equal("Vault Name is a required field for PDM integration", legacy[nameof(Settings.PdmVaultName)]);
        Assert.Equal("The maximum processing attempts must be between 1 and 5", legacy[nameof(Settings.MaxAttemptsPerModel)]);
    }
}
