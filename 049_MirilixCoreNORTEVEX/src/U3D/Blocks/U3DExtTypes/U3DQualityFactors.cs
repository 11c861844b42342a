/*
 * Holds three unsigned 32-bit quality factors for position, normal and texture coordinates, read
 * from a block and written back in one fixed order. The same values can be saved as a nested JSON
 * object and loaded from it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
  public class U3DQualityFactors
  {
    public UInt32 PositionQualityFactor { get; set; } = 0;
    public UInt32 NormalQualityFactor { get; set; } = 0;
    public UInt32 TextureCoordQualityFactor { get; set; } = 0;
    /// <summary>
    /// Reads three consecutive values from the block's current position, and this order must match
    /// Writer.
    /// </summary>
    public U3DQualityFactors(U3DBlock pU3DBlock)
    {
      PositionQualityFactor = pU3DBlock.ReadU32();
      NormalQualityFactor = pU3DBlock.ReadU32();
      TextureCoordQualityFactor = pU3DBlock.ReadU32();
    }

    /// <summary>
    /// Always 12 bytes, three 4-byte fields, whatever their values.
    /// </summary>
    public int GetSize() { return 12; }

    public U3DQualityFactors()
    {
      PositionQualityFactor = 0;
      NormalQualityFactor = 0;
      TextureCoordQualityFactor = 0;
    }

    /// <summary>
    /// Writes the fields in the order the block constructor reads them, so written output parses
    /// back to the same values.
    /// </summary>
    public void Writer(IU3DWriter writer)
    {
      writer.WriteU32(PositionQualityFactor);
      writer.WriteU32(NormalQualityFactor);
      writer.WriteU32(TextureCoordQualityFactor);
    }

    public void ToJSON(JsonTextWriter writer)
    {
      // These property names must match the keys ParseJson looks up.
      writer.WritePropertyName("Quality Factors");
      writer.WriteStartObject();
      writer.WritePropertyValue("Position Quality Factor", PositionQualityFactor);
      writer.WritePropertyValue("Normal Quality Factor", NormalQualityFactor);
      writer.WritePropertyValue("Texture Coord Quality Factor", TextureCoordQualityFactor);
      writer.WriteEndObject();
    }

    public void ParseJson(JObject obj)
    {
      // Expects a nested "Quality Factors" object, and if that key is absent, obj becomes null and
      // the lookups below throw.
      obj = (JObject)obj["Quality Factors"];
      this.PositionQualityFactor = (UInt32)(obj["Position Quality Factor"]);
      this.NormalQualityFactor = (UInt32)(obj["Normal Quality Factor"]);
      this.TextureCoordQualityFactor = (UInt32)(obj["Texture Coord Quality Factor"]);
    }
  }
}
