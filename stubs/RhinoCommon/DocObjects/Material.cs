// RhinoCommon stand-in: Rhino.DocObjects.Material, a render material (transparency, textures, user strings).
using System.Collections.Generic;

namespace Rhino.DocObjects
{
  public partial class Material : Rhino.Runtime.CommonObject
  {
    Dictionary<string, string> m_user_strings = new Dictionary<string, string>();

    public Material() { }

    /// <summary>0.0 = opaque, 1.0 = transparent.</summary>
    public double Transparency { get; set; }

    /// <summary>The file names that SetBitmapTexture and SetEnvironmentTexture were given.</summary>
    internal string BitmapTextureFileName { get; private set; }
    internal string EnvironmentTextureFileName { get; private set; }

    /// <summary>
    /// Only the file name is stored here: no Texture is made and the file is not read or checked,
    /// unlike RhinoCommon, which sets a real bitmap texture.
    /// </summary>
    public bool SetBitmapTexture(string filename)
    {
      if (string.IsNullOrEmpty(filename))
        return false;
      BitmapTextureFileName = filename;
      return true;
    }

    public bool SetEnvironmentTexture(string filename)
    {
      if (string.IsNullOrEmpty(filename))
        return false;
      EnvironmentTextureFileName = filename;
      return true;
    }

    public bool SetUserString(string key, string value)
    {
      if (key == null)
        return false;
      if (value == null)
        m_user_strings.Remove(key);
      else
        m_user_strings[key] = value;
      return true;
    }

    public string GetUserString(string key)
    {
      return key != null && m_user_strings.TryGetValue(key, out var value) ? value : null;
    }

    internal Material Duplicate()
    {
      var copy = (Material)MemberwiseClone();
      copy.m_user_strings = new Dictionary<string, string>(m_user_strings);
      return copy;
    }
  }
}
