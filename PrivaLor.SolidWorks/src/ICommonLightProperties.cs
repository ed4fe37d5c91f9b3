/*
 * Contract for a light's ambient, diffuse and specular values, its System.Drawing colour, and its
 * enabled and fixed flags. Every member can be both read and set.
 */
using PrivaLor.SolidWorks;
using Sld = SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public interface ICommonLightProperties
    {
        double Ambient { get; set; }
        double Diffuse { get; set; }
        double Specular { get; set; }
        System.Drawing.Color Colour { get; set; }

        bool Enabled { get; set; }
        bool Fixed { get; set; }
    }
}
