/*
 * Wraps a PDM user and passes its contact, login and user-data properties straight through to the
 * underlying object.
 */
using EPDM.Interop.epdm;


namespace PrivaLor.SolidWorks.PDM
{
	public class PdmUser : PdmObject<IEdmUser10>
	{
		/// <summary>
		/// The cast from the older user interface to the newer one happens once here, so every
		/// property below can use the newer interface.
		/// </summary>
		public PdmUser(IEdmUser5 user)
			: base((IEdmUser10)user)
		{ }

		public string Email { get { return _baseObject.Email; } }
		public string FullName { get { return _baseObject.FullName; } }
		public string Initials { get { return _baseObject.Initials; } }
		public bool IsLoggedIn { get { return _baseObject.IsLoggedIn; } }
		/// <summary>
		/// Only UserData is writable; the setter writes the value straight to the underlying user
		/// object.
		/// </summary>
		public string UserData { get { return _baseObject.UserData; } set { _baseObject.UserData = value; } }
	}
}
