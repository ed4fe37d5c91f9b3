namespace PrivaLor.Licensing.HttpClient
{
    /// <summary>
    /// Settings read once by CaldavioLicensingClientGenerater.Generate. Changing them afterwards
    /// has no effect on a client already built.
    /// </summary>
    public class CaldavioLicensingClientGeneraterOptions
    {
        public CaldavioLicensingClientGeneraterOptions(string email, string password, string baseUrl)
        {
            Email = email;
            Password = password;
            BaseUrl = baseUrl;
        }

        /// <summary>
        /// Not set by the constructor, so it stays null unless assigned.
        /// </summary>
        public ITokenProcess TokenProcess { get; set; }

        public System.Net.Http.HttpClient HttpClient { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public string BaseUrl { get; set; }
    }
}
