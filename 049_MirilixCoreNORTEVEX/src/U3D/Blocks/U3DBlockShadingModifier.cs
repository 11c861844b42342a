using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
  /// <summary>
  /// The data representing a shading modifier definition.
  /// </summary>
  public class U3DBlockShadingModifier : U3DBlockModifier
  {
    #region Member Variables

    private ShaderAttribFlags m_ShaderAttribFlags;
    private List<List<String>> m_ShaderLists;

    #endregion

    #region Properties

    public ShaderAttribFlags Attributes
    {
      get { return m_ShaderAttribFlags; }
      set { m_ShaderAttribFlags = value; }
    }

    public List<List<String>> Shaders
    {
      get { return m_ShaderLists; }
      private set { m_ShaderLists = value; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Create a shading modifier block from parsing a u3d file
    /// </summary>
    /// <param name="pU3DFile">U3D File that references a u3d file</param>
    /// <param name="pType">Block type.</param>
    /// <param name="pU3DReader">Datasource for this block.</param>
    public U3DBlockShadingModifier(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
              : base(pU3DFile, pType, pU3DReader)
    {
    }

    public U3DBlockShadingModifier(String name, String shaderName, ShaderAttribFlags pFlags)
              : base(0xFFFFFF45)
    {
      m_ShaderAttribFlags = pFlags;
      Name = name;
      Shaders = new List<List<String>>();

      List<String> shaders = new List<string>();
      shaders.Add(shaderName);
      Shaders.Add(shaders);
      m_iDataSize = GetSize();
    }

    public U3DBlockShadingModifier(String pName, List<String> pShaderNames, ShaderAttribFlags pFlags)
              : base(0xFFFFFF45)
    {
      m_ShaderAttribFlags = pFlags;
      Name = pName;
      Shaders = new List<List<String>>();
      List<String> shaderNames = new List<string>(pShaderNames);
      Shaders.Add(shaderNames);

      m_iDataSize = GetSize();
    }

    #endregion

    #region Implementorized Methods

    public int GetSize()
    {
      int iSize = 2;
      if (Name != null)
      {
        iSize += Name.Length;   //UTF8
      }
      iSize += 12;

      if (Shaders != null && Shaders.Count > 0)
      {
        //for Modifier Chains
        for (int i = 0; i < Shaders.Count; i++)
        {
          List<String> shaderList = Shaders[i];
          int shaderCount = 0;
          if (shaderList != null)
          {
            shaderCount = shaderList.Count;
          }
          //shader count.
          iSize += 4;
          for (int j = 0; j < shaderCount; j++)
          {
            iSize += 2;
            if (shaderList[j] != null)
            {
              iSize += shaderList[j].Length;  //UTF8
            }
          }
        }
      }

      return iSize;
    }

    protected override void WriteData()
    {
      //String name        
      WriteString(Name);

      //unsigned int4 chainIndex          
      WriteU32(m_iChainIndex);

      //unsigned int4 shaderAttribFlags   
      WriteU32((uint)m_ShaderAttribFlags);

      //unsigned int4 modifierChainCount  
      int iModifierChainCount = Shaders.Count;
      WriteU32((uint)iModifierChainCount);


      //for Modifier Chains
      for (int i = 0; i < iModifierChainCount; i++)
      {
        List<String> shaderList = Shaders[i];
        int shaderCount = 0;
        if (shaderList != null)
        {
          shaderCount = shaderList.Count;
        }

        //unsigned int4 shaderCount   
        WriteU32((uint)shaderCount);

        //for Shaders
        for (int j = 0; j < shaderCount; j++)
        {
          //String shaderName          
          WriteString(shaderList[j]);
        }
      }


    }

    protected override void ParseData()
    {
      //String name        
      Name = ReadString();

      //unsigned int4 chainIndex          
      m_iChainIndex = ReadU32();

      //unsigned int4 shaderAttribFlags          
      m_ShaderAttribFlags = (ShaderAttribFlags)ReadU32();

      //unsigned int4 modifierChainCount          
      uint iModifierChainCount = ReadU32();
      Shaders = new List<List<String>>();

      //for Modifier Chains
      for (int i = 0; i < iModifierChainCount; i++)
      {
        //unsigned int4 shaderCount          
        uint iShadersCount = ReadU32();
        List<String> shaderList = new List<string>();

        //for Shaders
        for (int j = 0; j < iShadersCount; j++)
        {
          //String shaderName          
          shaderList.Add(ReadString());
        }

        Shaders.Add(shaderList);
      }
    }

    #endregion

    #region Overridden Methods

    public override String ToString()
    {
      return "Block " + "ShaderModifier";
    }

    #endregion
  }
}
