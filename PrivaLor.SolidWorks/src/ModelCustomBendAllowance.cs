/*
 * Wraps a SolidWorks custom bend allowance and passes each property straight to the COM object, so
 * every read and write acts on it at once.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class ModelCustomBendAllowance : SolidWorksObject<CustomBendAllowance>
    {
        public ModelCustomBendAllowance(ICustomBendAllowance customBendAllowance) : base((CustomBendAllowance)customBendAllowance)
        {
        }
        public ModelCustomBendAllowance(CustomBendAllowance customBendAllowance) : base(customBendAllowance)
        {
        }
        public double BendAllowance { get => _baseObject.BendAllowance; set => _baseObject.BendAllowance = value; }
        public double BendDeduction { get => _baseObject.BendDeduction; set => _baseObject.BendDeduction = value; }
        public double KFactor { get => _baseObject.KFactor; set => _baseObject.KFactor = value; }
        public string BendTableFile { get => _baseObject.BendTableFile; set => _baseObject.BendTableFile = value; }
        /// <summary>
        /// The COM Type is an int that is cast to and from swBendAllowanceTypes_e, and an int with
        /// no named enum value still casts without error.
        /// </summary>
        public swBendAllowanceTypes_e Type { get => (swBendAllowanceTypes_e)_baseObject.Type; set => _baseObject.Type = (int)value; }
    }
}
