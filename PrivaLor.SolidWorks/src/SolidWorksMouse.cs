/*
 * Thin wrapper that forwards mouse moves to a SolidWorks Mouse object. It converts the swMouse_e
 * flags to the int the COM call expects and returns that call's bool; Move takes integer x, y,
 * while MoveXYZ takes three doubles.
 */
using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swcommands;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksMouse : SolidWorksObject<Mouse>
    {
        public SolidWorksMouse(IMouse mouse) : base((Mouse)mouse) { }
        public SolidWorksMouse(Mouse mouse) : base(mouse) { }

        #region Methods

        public bool Move(int x, int y, swMouse_e commandFlags)
        {
            return _baseObject.Move(x, y, (int)commandFlags);
        }

        public bool MoveXYZ(Double x, Double y, Double z, swMouse_e commandFlags)
        {
            return _baseObject.MoveXYZ(x, y, z, (int) commandFlags);
        }
        #endregion

    }
}
