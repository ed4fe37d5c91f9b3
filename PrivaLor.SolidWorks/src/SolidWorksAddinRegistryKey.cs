using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// This class represents the registry key for an installed add-in followed SolidWorks 2007 docs.
    /// <see href="https://help.solidworks.com/2021/english/api/sldworksapi/registering_the_com_dll_solidworks_add-in.htm"/>
    /// </summary>
    [DataContract]
    public class SolidWorksAddinRegistryKey : IEquatable<SolidWorksAddinRegistryKey>
    {
        #region DataMember

        [DataMember(Name = "Title")]
        private readonly string _title;

        [DataMember(Name = "Description")]
        private readonly string _description;

        [DataMember(Name = "Clsid")]
        private readonly string _clsid;

        /// <summary>
        /// The view is stored so that GetAddinPath later opens HKEY_CLASSES_ROOT through the same
        /// 32-bit or 64-bit view that the entry was read from.
        /// </summary>
        [DataMember(Name = "RegistryView")]
        private readonly RegistryView _registryView;

        #endregion

        #region Constructor

        /// <summary>
        /// Private constructor.  Json serialization requires an empty constructor.
        /// </summary>
        private SolidWorksAddinRegistryKey()
        { }

        /// <summary>
        /// Creates an instance of the add-in registry entry.
        /// The registry view RegistryView.Registry64 should be used for add-ins.
        /// </summary>
        private SolidWorksAddinRegistryKey(string title, string description, string clsid, RegistryView registryView)
        {
            this._title = title;
            this._description = description;
            this._clsid = clsid;
            this._registryView = registryView;
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is the name of the add-in under the key.
        /// </summary>
        public string Title => _title;

        public string Description => _description;

        public string Clsid => _clsid;

        public RegistryView RegistryView => _registryView;

        #endregion

        #region Public Methods

        /// <summary>
        /// This gets the path to the SolidWorks add-in by checking the CLSID registration.  The path is stored
        /// in the Codebase field and may include "file:///" at the beginning of the path which is removed.
        /// 
        // https://help.solidworks.com/2021/english/api/sldworksapi/registering_the_com_dll_solidworks_add-in.htm
        /// </summary>
        public string GetAddinPath()
        {
            const RegistryHive hive = RegistryHive.ClassesRoot; // HK_CLASSES_ROOT
            // The stored view is used so the CLSID lookup reads the same registry view that the
            // add-in list came from.
            RegistryKey classKey = Microsoft.Win32.RegistryKey.OpenBaseKey(hive, this.RegistryView);
            
            // Returns an empty string when the CLSID has no InProcServer32 key.
            RegistryKey addinClsidKey = classKey.OpenSubKey($"CLSID\\{Clsid}\\InProcServer32");
            if (addinClsidKey is null) { return string.Empty; }

            object codebaseValue = addinClsidKey.GetValue("Codebase");
            if (codebaseValue is null)
            {
                // If there is no Codebase registration, then the path to the add-in should
                // be in the default value of the key.
                return addinClsidKey.GetValue(string.Empty).ToString();
            }

            // Codebase holds the assembly location, which may be written as a file URI.
            string codeBase = codebaseValue.ToString();
            if (codeBase.StartsWith(@"file:///"))
            {
                codeBase = codeBase.Substring(8, codeBase.Length - 8);
            }
            return codeBase;
        }

        /// <summary>
        /// Overridden to support debugging
        /// </summary>
        public override string ToString()
            => $"{Title}, Description: {Description}, CLSID: {Clsid}";

        #endregion

        #region Methods that provide lists of installed add-ins

        /// <summary>
        /// This gets the list of SolidWorks add-in installed for all years.
        /// </summary>
        public static List<SolidWorksAddinRegistryKey> GetInstalledSolidWorksAddins(
            RegistryView registryView = RegistryView.Registry64
            )
            => GetInstalledSolidWorksAddins(null, registryView);

        /// <summary>
        /// This gets the list of SolidWorks add-ins registered for a specific SolidWorks year. (e.g. 2019, 2020, 2021).
        /// </summary>
        public static List<SolidWorksAddinRegistryKey> GetInstalledVersionSpecificSolidWorksAddins(
            int year,
            RegistryView registryView = RegistryView.Registry64
            )
            => GetInstalledSolidWorksAddins(year, registryView);

        /// <summary>
        /// This gets the list of registered SolidWorks applications registered for all years.  NOT ADD-INS!
        /// </summary>
        public static List<SolidWorksAddinRegistryKey> GetInstalledSolidWorksApplicationAddins(
            RegistryView registryView = RegistryView.Registry64
            )
            => GetInstalledSolidWorksApplicationAddins(null, registryView);

        /// <summary>
        /// This gets the list of SolidWorks applications registered for a specific SolidWorks year. (e.g. 2019, 2020, 2021).  NOT ADD-INS!
        /// </summary>
        public static List<SolidWorksAddinRegistryKey> GetInstalledSolidWorksApplicationAddins(
            int year,
            RegistryView registryView = RegistryView.Registry64
            )
            => GetInstalledSolidWorksApplicationAddins((int?)year, registryView);

        #endregion

        #region Implementation of retrieving installed SolidWorks add-ins

        /// <summary>
        /// This returns the list of SolidWorks add-ins for a particular version of SolidWorks.
        /// The user will need to specific the version of SolidWorks as well as the RegistryView
        /// (i.e. 32 or 64 bit depending on the version of SolidWorks installed.)
        /// If you want to include all version of SolidWorks installed on the machine, pass year
        /// as null.
        /// </summary>
        /// <param name="year">This is SolidWorks year.  If you want to get all SolidWorks addins, pass null.</param>
        /// <param name="registryView">For SolidWorks addins, this should be RegistryView.Registry64</param>
        /// <returns>This returns the list of SolidWorks addins registered with the Windows Registry.</returns>
        private static List<SolidWorksAddinRegistryKey> GetInstalledSolidWorksAddins(
            int? year,
            RegistryView registryView = RegistryView.Registry64
            )
        {
            List<SolidWorksAddinRegistryKey> addins = new List<SolidWorksAddinRegistryKey>();
            const RegistryHive hive = RegistryHive.LocalMachine; // HK_LOCAL_MACHINE

            RegistryKey rootKey = RegistryKey.OpenBaseKey(hive, registryView);
            // With year 2021 this opens "SOFTWARE\SolidWorks\SolidWorks 2021\AddIns". With a null
            // year it opens "SOFTWARE\SolidWorks\AddIns".
            using (var key = rootKey.OpenSubKey($"SOFTWARE\\SolidWorks" +
                (year is null ? string.Empty : $"\\SolidWorks {year}") +
                @"\AddIns"))
            {
                foreach (string addinClsId in key?.GetSubKeyNames() ?? Array.Empty<string>())
                {
                    // Each subkey name under AddIns is the add-in's CLSID. A subkey that cannot be
                    // opened is skipped.
                    RegistryKey addinClsIdKey = key.OpenSubKey(addinClsId);
                    if (addinClsIdKey is not null)
                    {
                        // Title and Description stay null when the value is absent, so entries can
                        // have null text.
                        string title = addinClsIdKey.GetValue("Title")?.ToString();
                        string desc = addinClsIdKey.GetValue("Description")?.ToString();
                        addins.Add(new SolidWorksAddinRegistryKey(title, desc, addinClsId, registryView));
                    }
                }
            }
            return addins;
        }

        /// <summary>
        /// This returns the list of SolidWorks applications for a particular version of SolidWorks.
        /// If you want to include all version of SolidWorks installed on the machine, pass year
        /// as null.
        /// </summary>
        /// <param name="year">This is SolidWorks year.  If you want to get all SolidWorks addins, pass null.</param>
        /// <param name="registryView">For SolidWorks addins, this should be RegistryView.Registry64</param>
        /// <returns>This returns the list of SolidWorks addins registered with the Windows Registry.</returns>
        private static List<SolidWorksAddinRegistryKey> GetInstalledSolidWorksApplicationAddins(
            int? year,
            RegistryView registryView = RegistryView.Registry64
            )
        {
            List<SolidWorksAddinRegistryKey> addins = new List<SolidWorksAddinRegistryKey>();
            const RegistryHive hive = RegistryHive.LocalMachine; // HK_LOCAL_MACHINE
            RegistryKey rootKey = RegistryKey.OpenBaseKey(hive, registryView);
            using (var key = rootKey.OpenSubKey($"SOFTWARE\\SolidWorks" +
                (year is null ? string.Empty : $"\\SolidWorks {year}") +
                @"\Applications"))
            {
                foreach (string addinClsName in key?.GetSubKeyNames() ?? Array.Empty<string>())
                {
                    RegistryKey addinClsNameKey = key.OpenSubKey(addinClsName);
                    if (addinClsNameKey is not null)
                    {
                        // Under Applications the CLSID is a value inside the subkey rather than
                        // the subkey name. Entries with a missing or blank CLSID are left out of
                        // the list.
                        string addinClsId = addinClsNameKey.GetValue("CLSID")?.ToString();
                        if (!String.IsNullOrWhiteSpace(addinClsId))
                        {
                            const RegistryHive classesHive = RegistryHive.ClassesRoot; // HK_CLASSES_ROOT
                            RegistryKey classesKey = RegistryKey.OpenBaseKey(classesHive, registryView);
                            string title = classesKey.OpenSubKey($"CLSID\\{addinClsId}")?.GetValue(string.Empty)?.ToString();
                            // Here the application's subkey name becomes the Title, and the text
                            // read from the classes key becomes the Description.
                            addins.Add(new SolidWorksAddinRegistryKey(addinClsName, title, addinClsId, registryView));
                        }
                    }
                }
            }
            return addins;
        }

        #endregion

        #region Equality

        /// <summary>
        /// Equality is also used by the == and != operators below.
        /// </summary>
        public bool Equals(SolidWorksAddinRegistryKey other)
        {
            if (other is null) { return false; }

            // RegistryView is not compared, so the same add-in read through both the 32-bit and
            // 64-bit views counts as equal. Two null titles also count as equal.
            return Title == other.Title &&
                Description == other.Description &&
                Clsid == other.Clsid;
        }

        public override bool Equals(object obj)
            => obj is SolidWorksAddinRegistryKey addin && this.Equals(addin);

        public static bool operator ==(SolidWorksAddinRegistryKey first, SolidWorksAddinRegistryKey second)
        {
            // Two nulls are equal, and a null on the left only is unequal. A null on the right
            // reaches Equals, which returns false.
            if (first is null && second is null) { return true; }
            if (first is null) { return false; }
            return first.Equals(second);
        }

        public static bool operator !=(SolidWorksAddinRegistryKey first, SolidWorksAddinRegistryKey second)
            => !(first == second);

        #endregion
    }
}
