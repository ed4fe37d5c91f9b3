/*
 * Wraps a PDM workflow state and reads its icon name and workflow ID from the underlying object on
 * each access, with nothing cached.
 */
using EPDM.Interop.epdm;


namespace PrivaLor.SolidWorks.PDM
{
	public class PdmState : PdmObject<IEdmState7>
	{
		public PdmState(IEdmState5 state)
			: base((IEdmState7)state)
		{ }



		public string IconName { get { return _baseObject.IconName; } }
		public int WorkflowID { get { return _baseObject.WorkflowID; } }
	}
}
