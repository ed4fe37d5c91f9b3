/*
 * Holds one custom property's name, SolidWorks custom-info type and string value, all fixed at
 * construction.
 */
using SolidWorks.Interop.swconst;

namespace SolidQueue;

internal class CustomPropertyFromExcel
{
	public string Name { get; }

	public swCustomInfoType_e Type { get; }

	public string Value { get; }

	public CustomPropertyFromExcel(string name, swCustomInfoType_e type, string value)
	{
		Name = name;
		Type = type;
		Value = value;
	}
}
