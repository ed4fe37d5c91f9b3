using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// PLM_OBJECT_SPECIFICATION structure and its associated methods allow an add-in to get data about PLM object specifications
    /// </summary>
    public class PlmObjectSpecification : SolidWorksObject<PLMObjectSpecification>
    {
        /*************** Constructors ***********************/
        public PlmObjectSpecification(IPLMObjectSpecification plmObjectSpecification) : base((PLMObjectSpecification)plmObjectSpecification)
        {
        }

        /// <summary>
        /// Both constructors wrap the same object; the interface overload only casts.
        /// </summary>
        public PlmObjectSpecification(PLMObjectSpecification plmObjectSpecification) : base(plmObjectSpecification)
        {
        }

        /******************* public properties ******************/

        /// <summary>
        /// Specifies the PLM identifier associated with this PLM Object Specification
        /// </summary>
        public string PLMID { get => _baseObject.PLMID; set => _baseObject.PLMID = value; }
    }
}
