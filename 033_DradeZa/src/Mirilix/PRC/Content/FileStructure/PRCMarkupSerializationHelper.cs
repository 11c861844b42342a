/*
 * Holds a name and a set of font-key groups for markup serialization, stored as a string, a count,
 * and then that many PRCFontKeysSameFont entries. Read builds the array only when the count is
 * above zero. Write emits FontCount as stored and then every array element, so the two must agree
 * for the output to be read back.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Content.Data;

namespace Mirilix.PRC.Content.FileStructure
{
	public class PRCMarkupSerializationHelper
	{
		private string m_Name;
		private UInt32 m_FontCount;
		private PRCFontKeysSameFont[] m_FontKeysOfFont;
		public string Name
		{
			get { return m_Name; }
			private set { m_Name = value; }
		}
		public UInt32 FontCount
		{
			get { return m_FontCount; }
			private set { m_FontCount = value; }
		}
		public PRCFontKeysSameFont[] Font_key_of_font
		{
			get { return m_FontKeysOfFont; }
			private set { m_FontKeysOfFont = value; }
		}
		public PRCMarkupSerializationHelper()
		{
			this.Name = null;
			this.FontCount = 0;
			this.Font_key_of_font = new PRCFontKeysSameFont[0];
		}
		internal static PRCMarkupSerializationHelper Read(PRCReader prcReader)
		{
			PRCMarkupSerializationHelper helper = new PRCMarkupSerializationHelper();
			helper.Name = prcReader.ReadString(null);
			helper.FontCount = prcReader.ReadUnsignedInteger(null);
			// A zero count keeps the empty array from the constructor, so Write's loop emits
			// nothing.
			if (helper.FontCount > 0)
			{
				List<PRCFontKeysSameFont> fonts = new List<PRCFontKeysSameFont>();
				for (uint i = 0; i < helper.FontCount; i++)
				{
					fonts.Add(PRCFontKeysSameFont.Read(prcReader));
				}
				helper.Font_key_of_font = fonts.ToArray();
			}
			return helper;
		}
		internal void Write(PRCWriter pWriter)
		{
			pWriter.WriteString(this.Name);
			pWriter.WriteUnsignedInteger(this.FontCount);

			foreach (PRCFontKeysSameFont font in this.Font_key_of_font)
			{
				font.Write(pWriter);
			}
		}
	}
}
