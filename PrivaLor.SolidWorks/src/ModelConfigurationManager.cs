using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// A wrapper around the Configuration Manager in SolidWorks
    /// </summary>
    public class ModelConfigurationManager : SolidWorksObject<ConfigurationManager>
    {
        /*************** constructors ************************/

        public ModelConfigurationManager(IConfigurationManager configurationManager) : base((ConfigurationManager)configurationManager)
        {
        }

        /// <summary>
        /// Both constructors wrap the same object; the interface overload only casts to the
        /// concrete class.
        /// </summary>
        public ModelConfigurationManager(ConfigurationManager configurationManager) : base(configurationManager)
        {
        }

        /*************** public properties ************************/

        /// <summary>
        /// Returns the active configuration
        /// </summary>
        public ModelConfiguration ActiveConfiguration
        {
            get
            {
                var configuration = _baseObject.ActiveConfiguration;

                // A null active configuration stays null rather than becoming an empty wrapper, so
                // callers must check for null.
                return configuration == null ? null : new ModelConfiguration(configuration);
            }
        }

        private Model _document;
        /// <summary>
        /// Get the document with which the configuration manager is associated (or null if it's not associated with one)
        /// </summary>
        public Model Document
        {
            get
            {
                // The wrapper is created once and cached; if the underlying document is null,
                // nothing is cached and the lookup repeats on each read.
                return _document ?? (_document = _baseObject.Document != null ? new Model(_baseObject.Document) : null);
            }
        }

        /// <summary>
        /// Gets or sets True if the Configuration tab is visible in the FeatureManager design tree, or if the Configuration toolbar button is toggled on; False otherwise.
        /// </summary>
        public bool EnableConfigurationTree
        {
            // Reads and writes pass straight through to the live manager with no caching.
            get => _baseObject.EnableConfigurationTree;
            set => _baseObject.EnableConfigurationTree = value;
        }

        /// <summary>
        /// Gets or sets value whether display states will automatically be updated when configurations change
        /// </summary>
        public bool LinkDisplayStatesToConfigurations
        {
            get => _baseObject.LinkDisplayStatesToConfigurations;
            set => _baseObject.LinkDisplayStatesToConfigurations = value;
        }

        /**************** public methods **************************/

        /// <summary>
        /// Create a new configuration for this manager's document
        /// </summary>
        /// <param name="name">The name of the new configuration</param>
        /// <param name="comment">Comment for the new configuration</param>
        /// <param name="description">Description of the new configuration</param>
        /// <param name="options">Configuration options</param>
        /// <param name="parentConfigurationName"> Name of the parent configuration; "" or null indicates no parent configuration</param>
        /// <param name="alternateName"> The same configuration name, possibly used by other programs (which would arise if, for example the configuration name is renamed in an external file)</param>
        /// <returns>ModelConfiguration object if successfull</returns>
        public ModelConfiguration AddConfiguration(string name, string comment, string description,
            swConfigurationOptions2_e options = 0, 
            string parentConfigurationName = "", string alternateName = ""
            )
        {
            // The wrapper's parameter order differs from the interop call: alternateName is passed
            // third and description last, so reordering here would silently swap text fields.
            var configuration = _baseObject.AddConfiguration(name, comment, alternateName, (int)options, parentConfigurationName, description);

            // A failed add yields null, not an exception, so callers must check the result before
            // use.
            return configuration == null ? null : new ModelConfiguration(configuration);
        }

        /// <summary>
        /// Sort the configuration tree nodes.
        /// </summary>
        /// <param name="sortType">Evaluation type by which to sort the list of configurations.</param>
        public void SortConfigurationTree(swConfigTreeSortType_e sortType)
        {
            // The enum is cast to int because the interop call takes a plain integer code.
            _baseObject.SortConfigurationTree((int)sortType);
        }
    }
}
