/*
 * Holds a project's files, tasks and report, and saves and loads it as JSON. Json.NET writes only
 * the members marked DataMember, so the three private fields and Version carry the data, while the
 * public properties wrap the same fields for binding. ToJson stamps the running assembly's version
 * before writing. LoadFromJsonFile reads with the same tier-dependent settings and drops null
 * tasks. After deserialisation, OnDeserializedMethod refreshes each file's status from the loaded
 * report, and IsProjectServicePackLower compares the stamped version with the running assembly's.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SolidQueue
{
    [DataContract]
    public class Project : PrivaLor.WpfHelper.ViewModelBase
    {
        /// <summary>
        /// Declared as an interface, so reading it back depends on the $type names that
        /// TypeNameHandling.Objects writes in GetJsonSerializerSettings.
        /// </summary>
        [DataMember(Name = "Report")]
        private ISolidQueueReport _report;

        /// <summary>
        /// The initialiser gives an empty collection to projects built with the parameterless
        /// constructor or read from JSON that has no "Files" entry.
        /// </summary>
        [DataMember(Name = "Files")]
        private ObservableCollection<ISolidQueueProcessingFile> _files = new();

        [DataMember(Name = "Tasks")]
        private ObservableCollection<ISolidQueueTask> _tasks = new();

        #region Constructors

        public Project()
        {
        }

        /// <summary>
        /// A null files or tasks argument throws, but report may be null. The elements are copied
        /// into new ObservableCollections, so changes to the collections passed in are not seen
        /// here later.
        /// </summary>
        public Project(IEnumerable<ISolidQueueProcessingFile> files, IEnumerable<ISolidQueueTask> tasks, ISolidQueueReport report)
        {
            if (files == null)
                throw new ArgumentNullException(nameof(files));

            if (tasks == null)
                throw new ArgumentNullException(nameof(tasks));

            _files = new ObservableCollection<ISolidQueueProcessingFile>(files);
            _tasks = new ObservableCollection<ISolidQueueTask>(tasks);
            _report = report;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Null until ToJson stamps it or a loaded file supplies it. IsProjectServicePackLower
        /// treats null as lower than the running version.
        /// </summary>
        [DataMember(Name = "Version")]
        public Version Version { get; set; }

        public ObservableCollection<ISolidQueueProcessingFile> Files
        {
            get => _files;
            set => SetProperty(ref _files, value);
        }

        public ObservableCollection<ISolidQueueTask> Tasks
        {
            get => _tasks;
            set => SetProperty(ref _tasks, value);
        }

        public ISolidQueueReport Report
        {
            get => _report;
            set => SetProperty(ref _report, value);
        }

        #endregion

        #region Serialize/Deserialise

        /// <summary>
        /// Runs once Json.NET has filled the fields, so Files and Report are both set by then. With
        /// no report, file statuses are left as they were read.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            if (Report != null)
            {
                foreach (var file in Files)
                {
                    file.UpdateStatus(Report);
                }
            }
        }

        public string ToJson(SolidQueueTierE tier)
        {
            // Stamped on every save, so the file records the assembly version that wrote it.
            Version = Assembly.GetExecutingAssembly().GetName().Version;

            return JsonConvert.SerializeObject(this, GetJsonSerializerSettings(tier));
        }

        public static Project LoadFromJsonFile(string filePath, SolidQueueTierE tier, out string error, Action<double> progressCallback = null, Action<ConverterMessage> converterLogger = null)
        {
            var project = JsonSerialise<Project>.LoadFromJsonFile(filePath, progressCallback, out error, GetJsonSerializerSettings(tier, converterLogger));

            // Remove(null) removes one entry per call, so the loop repeats until no null tasks
            // remain. A file that could not be read gives null, with the reason in error.
            while (project?.Tasks.Any(t => t == null) == true)
            {
                project.Tasks.Remove(null);
            }

            return project;
        }

        /// <summary>
        /// TypeNameHandling.Objects writes $type so that interface-typed members can be recreated.
        /// PreserveReferencesHandling.Objects writes $id/$ref so that an object referenced twice
        /// loads back as one instance. The task converter gets the tier and a delegate, so settings
        /// are loaded only when that delegate is invoked. Loading must use the same tier-based
        /// settings that saving used.
        /// </summary>
        public static JsonSerializerSettings GetJsonSerializerSettings(SolidQueueTierE tier, Action<ConverterMessage> converterLogger = null)
        {
            return new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Objects,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                SerializationBinder = new SolidQueueReportBinder(),
                Converters = { new SolidQueueTaskJsonConverter(new ApplicationData(tier, () => Settings.LoadSettings().SolidWorksVersion), converterLogger),
                    new ExportFileTypeMovedConverter(), new SolidQueueReportJsonConverter() }
            };
        }

        /// <summary>
        /// Only Major and Minor are compared, so Build and Revision are ignored. Example: project
        /// 2.3 with assembly 2.5 gives true (3 &lt; 5); project 3.0 with assembly 2.5 gives false;
        /// project 2.5.9 with assembly 2.5.0 gives false.
        /// </summary>
        public bool IsProjectServicePackLower()
        {
            var servicePackVersion = Assembly.GetExecutingAssembly().GetName().Version;

            return Version == null || Version.Major < servicePackVersion.Major || (Version.Major == servicePackVersion.Major && Version.Minor < servicePackVersion.Minor);
        }

        /// <summary>
        /// A null collection or null report counts as empty. Any one non-empty collection makes the
        /// result true.
        /// </summary>
        public bool ContainsData()
        {
            return Files?.Any() == true || Tasks?.Any() == true || Report?.ReportItems?.Any() == true ||
                Report?.ExportFiles?.Any() == true || Report?.Documents?.Any() == true;
        }

        #endregion
    }
}
