/*
 * Holds a name and its list of custom property entries, both set once by the constructor.
 */
using System.Collections.Generic;

namespace SolidQueue;

internal class ConfigurationPropertiesFromExcel
{
	public string Name { get; }

	public List<CustomPropertyFromExcel> CustomProperties { get; }

	public ConfigurationPropertiesFromExcel(string name, List<CustomPropertyFromExcel> customProperties)
	{
		Name = name;
		CustomProperties = customProperties;
	}
}
