/*
 * Wraps a document's configuration manager: it lists configuration names, resolves the active
 * configuration and looks configurations up by name, returning DMConfiguration wrappers or null.
 * Lookups check the name list before asking the COM object, so an unknown name returns null
 * without a COM lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivaLor.SolidWorks.DocumentManager;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;

namespace PrivaLor.SolidWorks.DocumentManager
{
    public class DMConfigurationManager : SolidWorksObject<SwDMConfigurationMgr>
    {
        private DMApplication _application;
        private DMDocument _document;

        public DMConfigurationManager(ISwDMConfigurationMgr configurationManager) : base((SwDMConfigurationMgr)configurationManager) { }
        public DMConfigurationManager(SwDMConfigurationMgr configurationManager) : base(configurationManager) { }

        public DMApplication Application => _application ?? (_application = new DMApplication(_baseObject.Application));

        public DMDocument Document => _document ?? (_document = new DMDocument(_baseObject.Document));

        public DMConfiguration GetActiveConfiguration()
        {
            string name = GetActiveConfigurationName();
            // Yields null if the active name is not found in the name list.
            return GetConfigurationByName(name);
        }

        public string GetActiveConfigurationName() => _baseObject.GetActiveConfigurationName();

        public DMConfiguration GetConfigurationByName(string name)
        {
            // Names compare case-insensitively here, but the name exactly as given is passed on to
            // the COM lookup.
            if (!GetConfigurationNames().Any(n => n.Equals(name, StringComparison.OrdinalIgnoreCase)))
                return null;

            var config = _baseObject.GetConfigurationByName(name);
            if (config == null)
                return null;
            return new DMConfiguration(config);
        }

        public int GetConfigurationCount() => _baseObject.GetConfigurationCount();

        public List<string> GetConfigurationNames()
        {
            // A negative count gives an empty list without reading any names.
            if (GetConfigurationCount() < 0)
                return new List<string>();

            return Helpers.GetArrayAsList<string>(_baseObject.GetConfigurationNames() as Array).ToList();
        }
    }
}
