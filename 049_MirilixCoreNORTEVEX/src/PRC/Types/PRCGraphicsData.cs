
/*
 * Holds a layer index, a line style index and a 16-bit behaviour field, with value equality. Both
 * indexes are stored plus one, so -1 becomes 0, and the behaviour field takes two bytes, low
 * first. Equality compares all three fields, which lets PRCWriter.WriteGraphicContext spot
 * repeats.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types
{
	public class PRCGraphicsData
	{
		public int LayerIndex
		{
			get;
			set;
		}

		public int IndexOfLineStyle
		{
			get;
			set;
		}

		public ushort BehaviourBitField
		{
			get;
			set;
		}

		public PRCGraphicsData()
		{
			LayerIndex = 0;
			IndexOfLineStyle = 0;
			BehaviourBitField = 0;
		}

		public PRCGraphicsData(int pShaderIndex)
		{
			LayerIndex = -1;
			IndexOfLineStyle = pShaderIndex;
			BehaviourBitField = 1;
		}

		public PRCGraphicsData(int pLayerIndex, int pIndexOfLineStyle, ushort pBehaviorBitField)
		{
			LayerIndex = pLayerIndex;
			IndexOfLineStyle = pIndexOfLineStyle;
			BehaviourBitField = pBehaviorBitField;
		}

		public static PRCGraphicsData Read(PRCReader prcReader)
		{
			prcReader.Indent("GraphicsData");
			var data = new PRCGraphicsData();
			// Subtracting one undoes the stored offset: a stored 0 becomes -1.
			data.LayerIndex = (int)prcReader.ReadUnsignedInteger("LayerIndex+1") - 1;
			data.IndexOfLineStyle = (int)prcReader.ReadUnsignedInteger("IndexOfLineStyle+1") - 1;
			byte pB1 = prcReader.ReadCharacter();
			ushort pB2 = prcReader.ReadCharacter();
			// The second byte read is the high byte. Example: 0x02 then 0x01 give 0x0102.
			pB2 = (ushort)((pB2 << 8) | pB1);
			data.BehaviourBitField = pB2;
			prcReader.WriteString("BehaviorBitField: " + data.BehaviourBitField);
			prcReader.Dedent("GraphicsData");

			return data;
		}

		internal void Write(PRCWriter pWriter)
		{
			// Example: layer -1 and line style 4 are written as 0 and 5.
			pWriter.WriteUnsignedInteger((uint)(LayerIndex + 1));
			pWriter.WriteUnsignedInteger((uint)(IndexOfLineStyle + 1));
			pWriter.WriteByte((byte)(BehaviourBitField & 255));
			pWriter.WriteByte((byte)((BehaviourBitField & 65280) >> 8));
		}

		public override bool Equals(object obj)
		{
			return this == obj as PRCGraphicsData;
		}

		public override int GetHashCode()
		{
			// Objects that are equal share all three fields, so their hashes agree. Example: -1,
			// -1, 65535 gives 64435.
			return (LayerIndex * 1000) + (IndexOfLineStyle * 100) + BehaviourBitField;
		}

		public static bool operator ==(PRCGraphicsData x, PRCGraphicsData y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
			{
				return false;
			}
			return x.BehaviourBitField == y.BehaviourBitField &&
				x.IndexOfLineStyle == y.IndexOfLineStyle &&
				x.LayerIndex == y.LayerIndex;
		}

		public static bool operator !=(PRCGraphicsData x, PRCGraphicsData y)
		{
			return !(x == y);
		}
	}
}
