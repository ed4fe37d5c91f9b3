using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Geo.NET.Units;
using Geo.NET.Geometry;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Wraps a texture and exposes its rotation as an Angle instead of raw degrees.
    /// </summary>
    public class ModelTexture : SolidWorksObject<Texture>
    {
        public ModelTexture(ITexture texture) : base((Texture)texture) { }
        public ModelTexture(Texture texture) : base(texture) { }

        #region Props

        /// <summary>
        /// Angle of rotation
        /// </summary>
        public Angle Angle
        {
            // The underlying value is in degrees, so both directions convert through degrees.
            get { return Angle.FromDegrees(_baseObject.Angle); }
            set { _baseObject.Angle = value.Degrees; }
        }

        /// <summary>
        /// Blend will generate an image which is a blend of the texture image and any color assigned to the material. Decal will generate an image which the texture image will paste over the color associated with the material so the color is ignored.
        /// </summary>
        public bool BlendColour
        {
            get { return _baseObject.BlendColor; }
            set { _baseObject.BlendColor = value; }
        }

        /// <summary>
        /// Boolean specifies whether this is a decal type or not
        /// </summary>
        public bool DecalType { get { return _baseObject.DecalType; } }

        /// <summary>
        /// Boolean specifies whether to ignore assigned material color
        /// </summary>
        public bool IgnoreColorMaterial { get { return _baseObject.IgnoreColorMaterial; } }

        /// <summary>
        /// Specifies the material related to this texture
        /// </summary>
        public string MaterialName
        {
            get { return _baseObject.MaterialName; }
            set { _baseObject.MaterialName = value; }
        }

        /// <summary>
        /// Scale factor
        /// </summary>
        public double ScaleFactor
        {
            get { return _baseObject.ScaleFactor; }
            set { _baseObject.ScaleFactor = value; }
        }

        /// <summary>
        /// X translation
        /// </summary>
        public double TransX { get { return _baseObject.TransX; } }

        /// <summary>
        /// Y translation
        /// </summary>
        public double TransY { get { return _baseObject.TransY; } }

        /// <summary>
        /// Translation
        /// </summary>
        public Point2D TranslationPoint { get { return new Point2D(this.TransX, this.TransY); } }

        /// <summary>
        /// V Scale
        /// </summary>
        public double VScale { get { return _baseObject.VScale; } }
        #endregion

        /// <summary>
        /// Returns the image's name
        /// </summary>
        /// <param name="exists">Boolean that is true if the image exists or false if it doesn't</param>
        /// <returns></returns>
        public string GetSystemTextureName(out bool exists)
        {
            // Uses the current MaterialName as the lookup key. If MaterialName changes, this
            // lookup changes with it.
            return _baseObject.GetSystemTextureName(MaterialName, out exists);
        }
    }
}
