/*
 * Wraps appearance data from the SolidWorks API in three shapes. ModelAppearanceSetting passes
 * each property through to the AppearanceSetting held in _baseObject, and converts colours through
 * ColorExtension. MaterialPropertyValues holds the nine-value material array as named doubles and
 * converts it both ways in a fixed order; it also converts to and from System.Drawing.Color.
 * MappedModelAppearanceSetting pairs one appearance setting with the component and display state
 * name it was read for, and none of these can change after construction.
 */
using SolidWorks.Interop.sldworks;
using System.Drawing;
using SWInt = SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
  /// <summary>
  /// All three values are set once in the constructor. ToString prints the component, the display
  /// state name in brackets, and the appearance's own text.
  /// </summary>
  public class MappedModelAppearanceSetting
  {
    public MappedModelAppearanceSetting(AssemblyComponent component, string displayStateName, ModelAppearanceSetting appearanceSetting)
    {
      Component = component;
      DisplayStateName = displayStateName;
      AppearanceSetting = appearanceSetting;
    }

    public AssemblyComponent Component { get; }

    public string DisplayStateName { get; }

    public ModelAppearanceSetting AppearanceSetting { get; }

    public override string ToString()
    {
      return $"{Component} [{DisplayStateName}] - {AppearanceSetting}";
    }
  }

  /// <summary>
  /// All values are doubles. GetColor, SetColor and ToString treat the three colour members as
  /// fractions that they scale by 255.
  /// </summary>
  public class MaterialPropertyValues
  {
    public double Red { get; set; }
    public double Blue { get; set; }
    public double Green { get; set; }
    public double Ambient { get; set; }
    public double Diffuse { get; set; }
    public double Specular { get; set; }
    public double Shininess { get; set; }
    public double Transparency { get; set; }
    public double Emission { get; set; }

    /// <summary>
    /// The array order is Red, Green, Blue, then Ambient through Emission, which is not the order
    /// the properties are declared in. FromSolidWorksArray reads the same order, so a round trip
    /// keeps each value in its slot.
    /// </summary>
    public double[] ToSolidWorksArray() => new double[] { Red, Green, Blue, Ambient, Diffuse, Specular, Shininess, Transparency, Emission };

    public static MaterialPropertyValues FromSolidWorksArray(double[] materialPropertyValues)
    {
      // A null array throws, but an array of any length other than nine returns null instead, so
      // callers must check the result.
      if (materialPropertyValues == null)
      {
        throw new System.ArgumentNullException(nameof(materialPropertyValues));
      }
      if (materialPropertyValues.Length != 9)
      {
        return null;
      }
      return new MaterialPropertyValues()
      {
        Red = materialPropertyValues[0],
        Green = materialPropertyValues[1],
        Blue = materialPropertyValues[2],
        Ambient = materialPropertyValues[3],
        Diffuse = materialPropertyValues[4],
        Specular = materialPropertyValues[5],
        Shininess = materialPropertyValues[6],
        Transparency = materialPropertyValues[7],
        Emission = materialPropertyValues[8],
      };
    }

    /// <summary>
    /// Each channel is scaled by 255 and truncated: a Red of 0.5 gives (int)127.5 = 127, while
    /// ToString rounds the same value to 128. Transparency is not read, so the returned colour is
    /// fully opaque.
    /// </summary>
    public Color GetColor() => Color.FromArgb((int)(Red * 255), (int)(Green * 255), (int)(Blue * 255));

    public void SetColor(Color color)
    {
      Red = color.R / 255.0;
      Green = color.G / 255.0;
      Blue = color.B / 255.0;
      // Alpha is inverted into transparency: A 255 gives 0, A 0 gives 1, and A 128 gives about
      // 0.498. Ambient, Diffuse, Specular, Shininess and Emission are left unchanged.
      Transparency = 1 - (color.A / 255.0);
    }

    private static float Clamp(float value, float min, float max)
    {
      if (min > max)
      {
        throw new System.ArgumentException("Min cannot be greater than max", nameof(min));
      }
      if (value < min)
      {
        return min;
      }
      else if (value > max)
      {
        return max;
      }
      return value;
    }

    public override string ToString() => $"R{System.Math.Round(Red * 255)}, G{System.Math.Round(Green * 255)}, B{System.Math.Round(Blue * 255)}";
  }

  public class ModelAppearanceSetting : SolidWorksObject<SWInt.AppearanceSetting>
  {
    /// <summary>
    /// The interface overload casts to the class type that the base takes, so both overloads end up
    /// wrapping the same kind of object.
    /// </summary>
    public ModelAppearanceSetting(IAppearanceSetting appearanceSetting) : base((SWInt.AppearanceSetting)appearanceSetting)
    {
    }

    public ModelAppearanceSetting(SWInt.AppearanceSetting appearanceSetting) : base(appearanceSetting)
    {
    }

    /// <summary>
    /// Blurry reflection
    /// </summary>
    public bool BlurryReflection { get => _baseObject.BlurryReflection; set => _baseObject.BlurryReflection = value; }
    public Color Color
    {
      // The API stores colours as an integer colour reference, so reads and writes both go through
      // ColorExtension. SpecularColor uses the same conversion.
      get => ColorExtension.FromColorRef(_baseObject.Color);
      set => _baseObject.Color = ColorExtension.ToColorRef(value);
    }

    public double Diffuse { get => _baseObject.Diffuse; set => _baseObject.Diffuse = value; }

    public bool DoubleSided { get => _baseObject.DoubleSided; set => _baseObject.DoubleSided = value; }

    public double Luminous { get => _baseObject.Luminous; set => _baseObject.Luminous = value; }

    public double Reflection { get => _baseObject.Reflection; set => _baseObject.Reflection = value; }

    public double RoundSharpEdges { get => _baseObject.RoundSharpEdges; set => _baseObject.RoundSharpEdges = value; }

    public double Specular { get => _baseObject.Specular; set => _baseObject.Specular = value; }
    public Color SpecularColor { get => ColorExtension.FromColorRef(_baseObject.SpecularColor); set => _baseObject.SpecularColor = ColorExtension.ToColorRef(value); }
    public double SpecularSpread { get => _baseObject.SpecularSpread; set => _baseObject.SpecularSpread = value; }

    public double Transparent { get => _baseObject.Transparent; set => _baseObject.Transparent = value; }

    public override string ToString()
    {
      // Reading Color may fail on the COM object. Any exception is caught and a fixed message is
      // returned, so ToString itself does not throw.
      try
      {
        var color = Color;
        return $"{color}";
      }
      catch (System.Exception)
      {
        return "No appearance data specified";
      }
    }
  }
}
