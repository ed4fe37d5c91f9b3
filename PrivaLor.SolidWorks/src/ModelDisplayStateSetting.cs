/*
 * Wraps a SolidWorks display state setting and exposes its components, names and options. The
 * array-valued COM properties appear as lists and are converted back to arrays on assignment. The
 * integer option is cast to and from the swconst enum.
 */
using System.Collections.Generic;
using System.Linq;
using SWInt = SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
  public class ModelDisplayStateSetting : SolidWorksObject<SWInt.DisplayStateSetting>
  {
    public ModelDisplayStateSetting(SWInt.IDisplayStateSetting displayStateSetting) : base((SWInt.DisplayStateSetting)displayStateSetting)
    {
    }

    public ModelDisplayStateSetting(SWInt.DisplayStateSetting displayStateSetting) : base(displayStateSetting)
    {
    }

    /// <summary>
    /// The getter wraps each Component2 in the COM array as an AssemblyComponent. The setter
    /// unwraps each one through COMObject, and assigning null passes null through to the API.
    /// </summary>
    public IReadOnlyList<AssemblyComponent> Entities { get => Helpers.GetArrayAsList<SWInt.Component2, AssemblyComponent>(_baseObject.Entities as System.Array); set => _baseObject.Entities = value?.Select(c => c.COMObject).ToArray(); }

    public List<string> Names { get => Helpers.GetArrayAsList<string>(_baseObject.Names as System.Array); set => _baseObject.Names = value?.ToArray(); }

    public global::SolidWorks.Interop.swconst.swDisplayStateOpts_e Option { get => (global::SolidWorks.Interop.swconst.swDisplayStateOpts_e)_baseObject.Option; set => _baseObject.Option = (int)value; }

    /// <summary>
    /// Specifies a part level or SubAssembly display state
    /// </summary>
    public bool PartLevel { get => _baseObject.PartLevel; set => _baseObject.PartLevel = value; }

    public bool RemoveAppearance { get => _baseObject.RemoveAppearance; set => _baseObject.RemoveAppearance = value; }

    /// <summary>
    /// Both counts come straight from the API, not from the converted lists.
    /// </summary>
    public int GetEntityCount() => _baseObject.GetEntityCount();

    public int GetNameCount() => _baseObject.GetNameCount();
  }
}
