/*
 * PDM login and check-in options; the encrypted password can only be set, so callers read the
 * password through GetPdmPassword.
 */
namespace SolidQueue
{

    public interface IPdmSettings
    {
        bool PdmEnabled { get; }
        string PdmVaultName { get; }
        string PdmUsername { get; }
        string EncryptedPdmPassword { set; }

        bool PdmCheckIn { get; }
        bool PdmCheckInReferencedFiles { get; }
        bool PdmCheckInExportedFiles { get; }

        string PdmCheckInComment { get; }

        string GetPdmPassword();
    }
}
