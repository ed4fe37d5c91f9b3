/*
 * Sketch constraint kinds as an int-backed enum with explicit values from 0 to 38 and no gaps, so
 * a cast such as (ModelSketchConstraintE)14 gives sgTANGENT. Horizontal and vertical have 2D forms
 * that sit next to along-X and along-Y 3D forms.
 */
namespace PrivaLor.SolidWorks
{
    public enum ModelSketchConstraintE : int
    {
        sgHORIZONTAL2D = 0,
        sgALONGX3D = 1,
        sgHORIZONTALPOINTS2D = 2,
        sgALONGXPOINTS3D = 3,
        sgVERTICAL2D = 4,
        sgALONGY3D = 5,
        sgVERTPOINTS2D = 6,
        sgALONGYPOINTS3D = 7,
        /// <summary>
        /// Along-Z puts the points form at 8 and the plain form at 9, which is the reverse of the X
        /// and Y order (line first, then points).
        /// </summary>
        sgALONGZPOINTS3D = 8,
        sgALONGZ3D = 9,
        sgCOLINEAR = 10,
        sgCORADIAL = 11,
        sgPERPENDICULAR = 12,
        sgPARALLEL = 13,
        sgTANGENT = 14,
        sgCONCENTRIC = 15,
        sgCOINCIDENT = 16,
        sgSYMMETRIC = 17,
        sgATMIDDLE = 18,
        sgATINTERSECT = 19,
        sgATPIERCE = 20,
        sgFIXED = 21,
        sgANGLE = 22,
        sgARCANG180 = 23,
        sgARCANG270 = 24,
        sgARCANG90 = 25,
        sgARCANGBOTTOM = 26,
        sgARCANGLEFT = 27,
        sgARCANGRIGHT = 28,
        sgARCANGTOP = 29,
        sgDIAMETER = 30,
        sgDISTANCE = 31,
        sgSAMELENGTH = 32,
        sgOFFSETEDGE = 33,
        sgSNAPANGLE = 34,
        sgSNAPGRID = 35,
        sgSNAPLENGTH = 36,
        sgUSEEDGE = 37,
        sgMERGEPOINTS = 38
    }
}
