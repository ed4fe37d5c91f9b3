/*
 * Wraps a PDM category object and reads its description straight from the underlying object on
 * each access.
 */
using EPDM.Interop.epdm;


namespace PrivaLor.SolidWorks.PDM
{
	public class PdmCategory : PdmObject<IEdmCategory6>
	{
		public PdmCategory(IEdmCategory6 category)
			: base(category)
		{ }

		public string Description { get { return _baseObject.Description; } }
	}
}
