/*
 * Stores the floating license server's host name and port as JSON in a file under the machine-wide
 * common application data folder. Load reads that file or falls back to defaults, and Save writes
 * the current values back. Both read and write use UTF-16 text, so the file has to be written with
 * the encoding it is read with.
 */
using Newtonsoft.Json;
using PrivaLor.Licensing.Core;
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Text;
using System.Runtime.Serialization;

namespace PrivaLor.Licensing.Floating.Client
{
    [DataContract]
    public class FloatingLicenseServerConfiguration
    {
        [DataMember]
        [Range(0, 65535)]
        public int PortNumber { get; set; } = 28000;

        private FloatingLicenseServerConfiguration()
        {
        }

        [DataMember]
        public string ServerName { get; set; }

        public bool Save()
        {
            try
            {
                // The folder chain is created first; any IO or permission failure here or while
                // writing returns false rather than throwing.
                var directoryPath = Path.GetDirectoryName(FilePath);

                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // Only the two data members are written, as PortNumber and ServerName.
                var json = JsonConvert.SerializeObject(this);
                // Passing false replaces any existing file rather than appending to it.
                using (var writer = new StreamWriter(FilePath, false, Encoding.Unicode))
                {
                    writer.Write(json);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Brightway Software",
            "Licensing",
            "FloatingLicenseServerConfiguration.json");

        public static FloatingLicenseServerConfiguration Load()
        {
            // A missing file gives defaults: port 28000 and no server name. A read or parse error
            // below gives the same defaults.
            if (!File.Exists(FilePath))
            {
                return new FloatingLicenseServerConfiguration();
            }

            try
            {
                string json;
                using (var reader = new StreamReader(FilePath, Encoding.Unicode))
                {
                    json = reader.ReadToEnd();
                }

                return JsonConvert.DeserializeObject<FloatingLicenseServerConfiguration>(json);

            }
            catch (Exception)
            {
                return new FloatingLicenseServerConfiguration();
            }
        }
    }
}
