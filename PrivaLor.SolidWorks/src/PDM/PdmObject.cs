/*
 * Wraps a PDM COM object, exposing its id, name, type and owning vault. Equality and hashing defer
 * to the wrapped object. Refresh first clears caches held by subclasses, then asks the COM object
 * to reload, and reports any failure through pdmError.
 */
using System;
using EPDM.Interop.epdm;

namespace PrivaLor.SolidWorks.PDM
{	

	public abstract class PdmObject<T> : SolidWorksObject<T> where T: IEdmObject5
    {		
        public PdmObject(T comObject) : base(comObject) { }

        private PdmVault _vault;

		public int Id => COMObject.ID;
		public string Name => COMObject.Name;
		public EdmObjectType ObjectType => COMObject.ObjectType;
		/// <summary>
		/// The vault wrapper is created on first access and reused after that. Because the field is
		/// private, ClearCachedData overrides cannot reset it.
		/// </summary>
		public PdmVault Vault => _vault ?? (_vault = new PdmVault(_baseObject.Vault));
		public bool IsKindOf(EdmObjectType type) => _baseObject.IsKindOf(type);
        public bool Refresh(out PdmError pdmError)
        {
            // Caches are dropped before the reload, so they are discarded even when the reload
            // fails.
            ClearCachedData();
            return PdmHelpers.TryAction(() => _baseObject.Refresh(), out pdmError);
        }

        /// <summary>
        /// Most properties are cached. Use this method to clear the cached values
        /// </summary>
        protected virtual void ClearCachedData() { }

        #region Overrides...

        public static bool operator ==(PdmObject<T> a, PdmObject<T> b)
        {
            // Two nulls are equal. A null left side with a non-null right side is unequal. A
            // non-null left side defers to Equals, which rejects a null right side.
            if (a is null && b is null)
                return true;

            if (a is null)
                return false;

            return a.Equals(b);
        }

        public static bool operator !=(PdmObject<T> a, PdmObject<T> b)
        {
            return !(a == b);
        }

        /// <summary>
        /// The hash follows the wrapped object, keeping it consistent with Equals.
        /// </summary>
        public override int GetHashCode() => _baseObject.GetHashCode();

        public override bool Equals(object obj)
        {
            // Only wrappers with the same T can match; any other object gives false.
            return (obj is PdmObject<T> it) && Equals(it);
        }

        public bool Equals(PdmObject<T> other)
        {
            if (other is null)
                return false;

            return _baseObject.Equals(other._baseObject);
        }

        public override string ToString() => Name;

        #endregion
    }
}
