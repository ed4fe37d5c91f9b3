namespace PrivaLor.SolidWorks.PDM
{
	/// <summary>
	/// One vault view on this machine: the vault's name and the local folder it is shown in.
	/// </summary>
	public class PdmVaultViewInfo
	{
		internal PdmVaultViewInfo(string vaultName, string path)
		{
			VaultName = vaultName;
			Path = path;
		}

		public string VaultName { get; }
		public string Path { get; }

		public override string ToString() => VaultName;
	}
}
