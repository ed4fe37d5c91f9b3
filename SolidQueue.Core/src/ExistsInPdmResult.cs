/*
 * Immutable result, created only inside its assembly, saying whether a file is in the logged-in
 * vault and naming that vault.
 */
namespace SolidQueue
{

    public class ExistsInPdmResult
    {
        internal ExistsInPdmResult(bool existsInLoggedInPdm, string vaultName)
        {
            ExistsInLoggedInPdm = existsInLoggedInPdm;
            VaultName = vaultName;

        }

        public bool ExistsInLoggedInPdm { get; }

        public string VaultName { get; }


    }
}
