/*
 * Plain data classes for light settings: the ambient type holds the ambient, diffuse and specular
 * values, the colour, and the enabled and fixed flags, and each derived type adds its placement: a
 * direction vector, a location, or, for spot lights, which extend point lights, a location plus a
 * target location and cone angle. Every property is a settable auto-property, so values are stored
 * as given with no range checks, and nothing here reads or writes SolidWorks.
 */
using System.Drawing;
using Geo.NET.Geometry;
using Geo.NET.Units;

namespace PrivaLor.SolidWorks
{
    public class AmbientLightProperties : ICommonLightProperties
    {
        public AmbientLightProperties(double ambient, double diffuse, double specular, Color colour, bool enabled, bool @fixed)
        {
            Ambient = ambient;
            Diffuse = diffuse;
            Specular = specular;
            Colour = colour;
            Enabled = enabled;
            Fixed = @fixed;
        }

        public double Ambient { get; set; }

        public double Diffuse { get; set; }

        public double Specular { get; set; }

        public Color Colour { get; set; }

        public bool Enabled { get; set; }

        public bool Fixed { get; set; }
    }

    public class DirectionLightProperties : AmbientLightProperties
    {
        public DirectionLightProperties(double ambient, double diffuse, double specular, Color colour, bool enabled, bool @fixed, Vector3D directionVector) : base(ambient, diffuse, specular, colour, enabled, @fixed)
        {
            DirectionVector = directionVector;
        }

        public Vector3D DirectionVector { get; set; }
    }

    public class PointLightProperties : AmbientLightProperties
    {
        public PointLightProperties(double ambient, double diffuse, double specular, Color colour, bool enabled, bool @fixed, Point3D location) : base(ambient, diffuse, specular, colour, enabled, @fixed)
        {
            Location = location;
        }

        public Point3D Location { get; set; }
    }

    public class SpotLightProperties : PointLightProperties
    {
        /// <summary>
        /// The shared arguments pass through the point-light constructor to the ambient base, so a
        /// spot light has every common setting and its location before the target and cone angle
        /// are set.
        /// </summary>
        public SpotLightProperties(double ambient, double diffuse, double specular, Color colour, bool enabled, bool @fixed, Point3D location, Point3D targetLocation, Angle coneAngle) : base(ambient, diffuse, specular, colour, enabled, @fixed, location)
        {
            TargetLocation = targetLocation;
            ConeAngle = coneAngle;
        }

        public Point3D TargetLocation { get; set; }
        public Angle ConeAngle { get; set; }
    }
}
