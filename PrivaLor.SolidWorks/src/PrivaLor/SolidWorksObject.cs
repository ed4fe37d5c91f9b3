using System;
using System.Runtime.InteropServices;

namespace PrivaLor
{
    /// <summary>
    /// Base abstract class for all SolidWorksObject objects
    /// Provides the COMObject property that gets the base COM object
    /// Includes IDisposable and implementations for hashcode and equality
    /// </summary>
    /// <typeparam name="T">Base type of COM object of this object</typeparam>
    public abstract class SolidWorksObject<T> : ISolidWorksObject, IDisposable, IEquatable<SolidWorksObject<T>>
    {
        public SolidWorksObject(T comObject)
        {
            if (comObject == null)
                throw new ArgumentNullException("comObject");
            _baseObject = comObject;
        }

        protected T _baseObject;

        /// <summary>
        /// The base COM object for this API object
        /// </summary>
        public T COMObject
        {
            get { return _baseObject; }
        }

        // Return the actual value (Not generic)
        object ISolidWorksObject.COMObject
        {
            get { return COMObject; }
        }

        /// <summary>
        /// Clean up base COM objects
        /// </summary>
        public virtual void Dispose()
        {
            if (_baseObject == null)
                return;

            // Releasing decrements the runtime wrapper's reference count. The field is then reset,
            // so a second Dispose stops at the null check above instead of releasing again.
            if (Marshal.IsComObject(_baseObject))
                Marshal.ReleaseComObject(_baseObject);
            _baseObject = default(T);
        }

        /// <summary>
        /// The null checks use ReferenceEquals because == here would call this operator again and
        /// recurse.
        /// </summary>
        public static bool operator ==(SolidWorksObject<T> a, SolidWorksObject<T> b)
        {
            // If both are null, return true.
            if (ReferenceEquals(a, null) && ReferenceEquals(b, null))
                return true;
            // if a, don't have a value return false
            if (ReferenceEquals(a, null))
                return false;
            //Return true if the fields match:
            return a.Equals(b);
        }

        public static bool operator !=(SolidWorksObject<T> a, SolidWorksObject<T> b) => !(a == b);

        /// <summary>
        /// The hash comes from the held object, the same thing Equals compares, so wrappers around
        /// one object share a hash.
        /// </summary>
        public override int GetHashCode() => _baseObject.GetHashCode();

        public override bool Equals(object obj) => Equals(obj as SolidWorksObject<T>);

        public bool Equals(SolidWorksObject<T> other)
        {
            // if other is null, not equal
            if (other is null)
                return false;
            // just check our base objects for sameness
            return _baseObject.Equals(other._baseObject);
        }
    }
}
