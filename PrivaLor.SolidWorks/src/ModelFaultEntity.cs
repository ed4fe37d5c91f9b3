/*
 * Wraps a SolidWorks fault entity and turns its indexed error data into a list of pairs. Count
 * reads straight through to the COM object, and GetErrorCodes walks each index from 0 to Count -
 * 1, pairing that index's error code with its entity.
 */
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;

    public class ModelFaultEntity : SolidWorksObject<FaultEntity>
    {

        // --------------------------------------------------------------
        // Constructors

        public ModelFaultEntity(IFaultEntity faultEntity)
            : base((FaultEntity)faultEntity)
        {
        }

        public ModelFaultEntity(FaultEntity faultEntity)
            : base(faultEntity)
        {
        }

        // --------------------------------------------------------------
        // Properties

        public int Count
        {
            get { return this._baseObject.Count; }
        }

        // --------------------------------------------------------------
        // Methods

        public List<(swFaultEntityErrorCode_e ErrorCode, object Entity)> GetErrorCodes()
        {
            var ret = new List<(swFaultEntityErrorCode_e ErrorCode, object Entity)>();
            // Count is re-read from the COM object on each pass; when it is 0 the returned list is
            // empty.
            for (int i = 0; i < Count; i++)
            {
                var errorCode = (swFaultEntityErrorCode_e)this._baseObject.get_ErrorCode(i);
                // The entity is kept as a plain object because nothing here narrows its type.
                var entity = this._baseObject.get_Entity2(i);
                ret.Add((errorCode, entity));
            }
            return ret;
        }
    }
}
