/*
 * Holds one parsed content command as an enum value plus a loosely typed argument array, which
 * callers can replace, extend or clear.
 */
using System;

using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	internal class GCommand
	{
		public ParseCommandItems.GCommandEnum CommandEnum;
		public Object[] CommandData;

		public GCommand(GCommandEnum pCommandEnum, params Object[] pCommandData)
		{
			this.CommandEnum = pCommandEnum;
			this.CommandData = pCommandData;
		}

		public GCommand(GCommandEnum pCommandEnum)
		{
			this.CommandEnum = pCommandEnum;
			this.CommandData = null;
		}

		/// <summary>
		/// Each call copies into a new array one element longer. CommandData must not be null here,
		/// yet the one-argument constructor and PutDropped leave it null.
		/// </summary>
		internal void AddCommandData(Object pData)
		{
			Int32 lLen = this.CommandData.Length + 1;
			Object[] lNewCommandData = new Object[lLen];
			this.CommandData.CopyTo(lNewCommandData, 0);
			lNewCommandData[lLen - 1] = pData;
			this.CommandData = lNewCommandData;
		}

		internal void Set(GCommandEnum pCommand, params Object[] pData)
		{
			this.CommandEnum = pCommand;
			this.CommandData = pData;
		}

		internal void SetData(GCommandEnum pCommand, Object pData)
		{
			this.CommandEnum = pCommand;
			// Replaces only the first argument, so the array must already hold at least one
			// element.
			this.CommandData[0] = pData;
		}

		internal void PutDropped()
		{
			this.CommandData = null;
			this.CommandEnum = GCommandEnum.DroppedCommand;
		}

		public override string ToString()
		{
			return this.CommandEnum.ToString();
		}
	}
}
