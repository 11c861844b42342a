using System;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
  /// <summary>
  /// TextureContinuation
  /// </summary>
  public class U3DBlockTextureContinuation : U3DBlock
  {
    #region Member Variables

    private uint m_ImageIndex;
    private byte[] m_ImageData;
    private U3DBlockTextureResource m_TextResource;

    #endregion Member Variables

    #region Properties

    public uint ImageIndex
    {
      get { return m_ImageIndex; }
      private set { m_ImageIndex = value; }
    }

    public byte[] ImageData
    {
      get { return m_ImageData; }
      private set { m_ImageData = value; }
    }

    public U3DBlockTextureResource TextResource
    {
      get { return m_TextResource; }
      private set { m_TextResource = value; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Create a Texture Continuation block for the given image data.
    /// </summary>
    /// <param name="pU3DFile">U3D File that references a u3d file</param>
    /// <param name="pName">Name of the texture resource.</param>
    /// <param name="pImageData">Image data of this block.</param>
    public U3DBlockTextureContinuation(U3DFile pU3DFile, string pName, byte[] pImageData)
              : base(pU3DFile, 0xFFFFFF5C, null)
    {
      Name = pName;
      ImageIndex = 0;
      ImageData = pImageData;
    }


    /// <summary>
    /// Create a texture continuation block from parsing a u3d file.
    /// </summary>
    /// <param name="pU3DFile">U3D File that references a u3d file</param>
    /// <param name="pType">Block type.</param>
    /// <param name="pU3DReader">Datasource for this block.</param>
    public U3DBlockTextureContinuation(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
    {
    }

    #endregion Constructors

    #region Implementorized Methods

    protected override void ParseData()
    {
      //cstring      [variable]   resource name
      //unsigned int4 [4]          image index
      //remaining bytes            image data to complete this dependency        
      ushort iMarker;
      Name = ReadString(out iMarker);

      U3DBlock textBlock = m_oU3DFile.GetResource(U3DResourceType.TextureRes, Name);
      if (textBlock is U3DBlockTextureResource)
      {
        TextResource = textBlock as U3DBlockTextureResource;
        TextResource.SetContinuation(this);
      }
      else
      {
        Logging.DoMessageDebug("Not U3DBlockTextureResource");
      }
      ImageIndex = ReadU32();

      ImageData = ReadBytes(m_iDataSize - 2 - iMarker - 4);
    }

    protected override void WriteData()
    {
      WriteString(Name);
      WriteU32(ImageIndex);
      WriteBytes(ImageData);
    }

    #endregion

    #region Overridden Methods

    public override String ToString()
    {
      return "Block " + "TextureContinuation";
    }

    #endregion Methods

  }
}
