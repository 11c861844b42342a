/*
 * Keeps one texture per renderer together with blending settings shared by all of them. The
 * constructor stores the given texture under its own renderer, InitRenderer clones the first
 * stored texture for each further renderer, GetTexture returns null for renderers with none, and
 * the dispose methods free textures and remove their renderers from the map.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Framework.View.BB3D.Renderers;

namespace Mirilix.Framework.View.BB3D
{
  public class TextureItem
  {
    /// <summary>
    /// Keyed by renderer; Dictionary.Add throws if the same renderer is added twice, in the
    /// constructor or in InitRenderer.
    /// </summary>
    private Dictionary<A3DRenderer, A3DTexture> _Textures;
    public int TextureIndex;
    public bool TextureModeTypeReflection;
    public float BlendConstant;
    public TextureBlendFunction BlendFunction;
    public bool HasTransparency;
    public int Dimension;

    public TextureItem(A3DTexture pTexture)
    {
      _Textures = new Dictionary<A3DRenderer, A3DTexture>();
      _Textures.Add(pTexture.Renderer, pTexture);
    }

    public void InitRenderer(A3DRenderer pRenderer)
    {
      // Needs at least one stored texture, since the clone source comes from GetFirstTexture.
      A3DTexture firstTexture = GetFirstTexture();
      _Textures.Add(pRenderer, firstTexture.Clone(pRenderer));
    }

    public A3DTexture GetTexture(A3DRenderer pRenderer)
    {
      _Textures.TryGetValue(pRenderer, out var texture);
      return texture;
    }

    public A3DTexture GetFirstTexture()
    {
      if (_Textures.Count > 0)
      {
        return _Textures.First().Value;
      }
      return null;
    }

    #region Debug

    internal string DebugString()
    {
      return TextureIndex + " " + _Textures.First().GetHashCode() + " " + TextureModeTypeReflection + " " +
             BlendConstant + " " + BlendFunction + " " + HasTransparency + " " + Dimension;
    }

    #endregion //Debug

    #region TextureME

    internal void DisposeTexture(A3DRenderer pRenderer)
    {
      // Dispose is skipped for a texture already disposed, but the entry is removed either way; an
      // unknown renderer changes nothing.
      bool removed = _Textures.TryGetValue(pRenderer, out var tex);
      if (removed == true && tex.Disposed == false)
      {
        tex.Dispose();
      }
      _Textures.Remove(pRenderer);
    }

    internal void DisposeTextures()
    {
      // Iterates a copied key list because DisposeTexture removes entries, which would otherwise
      // break the enumeration.
      foreach (A3DRenderer renderer in _Textures.Keys.ToList())
      {
        DisposeTexture(renderer);
      }
    }

    #endregion //TextureME


  }
}
