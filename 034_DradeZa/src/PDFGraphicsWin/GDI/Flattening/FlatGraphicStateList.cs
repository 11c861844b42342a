/*
 * Keeps two ordered histories keyed by item index: transparency settings (blend mode plus fill and
 * stroke opacity held in the top byte of an int) and clip regions. Recording calls append an entry
 * for an index, or replace the last entry when it has the same index. Lookups move a current
 * pointer to the last entry whose Index is not above a given item index, and the BlendMode,
 * opacity and Clip properties read through that pointer. Each list starts with a default entry at
 * index 0 (Normal, opaque, infinite clip) that is never replaced, and Reset returns both pointers
 * to it before each replay pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphicsWin.GDI.Flattening.FlatItems;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.GDI.Flattening
{
	internal class FlatGraphicStateList
	{
		/// <summary>
		/// Seeds each list with its default entry and makes it current, so every lookup finds an
		/// entry with Index 0.
		/// </summary>
		public FlatGraphicStateList(PDFGraphicsGDIFlattener pPDFGraphics)
		{
			this.m_oCurrentBlendModeItem = new FlatGraphicStateList.BlendModeItem();
			this.m_oBlendModeList = new List<FlatGraphicStateList.BlendModeItem>();
			this.m_oBlendModeList.Add(this.m_oCurrentBlendModeItem);
			this.m_oCurrentClipItem = new FlatGraphicStateList.ClipItem(pPDFGraphics);
			this.m_oClipList = new List<FlatGraphicStateList.ClipItem>();
			this.m_oClipList.Add(this.m_oCurrentClipItem);
		}

		/// <summary>
		/// Points back at the default entries without clearing the lists, so a new pass over the
		/// items can replay both histories from the start.
		/// </summary>
		public void Reset()
		{
			this.m_oCurrentBlendModeItem = this.m_oBlendModeList[0];
			this.m_oCurrentClipItem = this.m_oClipList[0];
		}

		/// <summary>
		/// Records the state only when the blend mode or either opacity differs from the current
		/// entry, so repeated identical states add nothing. Entry 0 is never overwritten because
		/// the replacement branch needs lastIndex above 0.
		/// </summary>
		public void AddBlendMode(IPDFGraphicsState pGrapicsState, uint pIndex)
		{
			FlatGraphicStateList.BlendModeItem blendModeItem = new FlatGraphicStateList.BlendModeItem(pGrapicsState, pIndex);
			if (blendModeItem.AlphaFill != this.m_oCurrentBlendModeItem.AlphaFill || blendModeItem.AlphaStroke != this.m_oCurrentBlendModeItem.AlphaStroke || blendModeItem.BlendMode != this.m_oCurrentBlendModeItem.BlendMode)
			{
				int lastIndex = this.m_oBlendModeList.Count - 1;
				// A second change at the same item index keeps only the latest values, so each
				// index has at most one entry after the default.
				if (lastIndex > 0 && this.m_oBlendModeList[lastIndex].Index == pIndex)
				{
					this.m_oBlendModeList[lastIndex] = blendModeItem;
				}
				else
				{
					this.m_oBlendModeList.Add(blendModeItem);
				}
				this.m_oCurrentBlendModeItem = blendModeItem;
			}
		}

		/// <summary>
		/// Records a clip on every call, even when it equals the current one. The input is cloned,
		/// so the caller keeps ownership of pClipRegion, and a replaced entry's region is disposed
		/// here because the list owns its clones.
		/// </summary>
		public void AddClipRegion(Region pClipRegion, uint pIndex)
		{
			FlatGraphicStateList.ClipItem clipItem = new FlatGraphicStateList.ClipItem(pClipRegion.Clone(), pIndex);
			int lastIndex = this.m_oClipList.Count - 1;
			if (lastIndex > 0 && this.m_oClipList[lastIndex].Index == pIndex)
			{
				this.m_oClipList[lastIndex].ClipRegion.Dispose();
				this.m_oClipList[lastIndex] = clipItem;
			}
			else
			{
				this.m_oClipList.Add(clipItem);
			}
			this.m_oCurrentClipItem = clipItem;
		}

		/// <summary>
		/// Selects the entry in force for pItemIndex: the last one whose Index is at most
		/// pItemIndex, treating the list as ascending by Index. Example with entries indexed 0, 10,
		/// ..., 490 and pItemIndex 255: the stride loop reaches 20 and steps back to 0, the scan
		/// stops at 26, so entry 25 (Index 250) becomes current and true is returned. True means a
		/// non-default entry applies.
		/// </summary>
		public bool NextBlendModeIndex(uint pItemIndex)
		{
			int count = this.m_oBlendModeList.Count;
			int position = 0;
			// Coarse skip in strides of 20 while the entry 20 ahead is still not above pItemIndex;
			// one stride is then undone and a linear scan finishes the search.
			while (position + 20 < count && this.m_oBlendModeList[position + 20].Index <= pItemIndex)
			{
				position += 20;
			}
			if (position > 0)
			{
				position -= 20;
			}
			while (position < count && pItemIndex >= this.m_oBlendModeList[position].Index)
			{
				position++;
			}
			FlatGraphicStateList flatGraphicStateList = this;
			List<FlatGraphicStateList.BlendModeItem> list = this.m_oBlendModeList;
			int selected;
			if (position <= 0)
			{
				selected = 0;
			}
			else
			{
				selected = position - 1;
				position = selected;
			}
			flatGraphicStateList.m_oCurrentBlendModeItem = list[selected];
			return position > 0;
		}

		/// <summary>
		/// Performs the same lookup as NextBlendModeIndex; Vectorize uses this one to read the
		/// blend mode for each item.
		/// </summary>
		public bool GetBlendModeIndex(uint pItemIndex)
		{
			int count = this.m_oBlendModeList.Count;
			int position = 0;
			while (position + 20 < count && this.m_oBlendModeList[position + 20].Index <= pItemIndex)
			{
				position += 20;
			}
			if (position > 0)
			{
				position -= 20;
			}
			while (position < count && pItemIndex >= this.m_oBlendModeList[position].Index)
			{
				position++;
			}
			FlatGraphicStateList flatGraphicStateList = this;
			List<FlatGraphicStateList.BlendModeItem> list = this.m_oBlendModeList;
			int selected;
			if (position <= 0)
			{
				selected = 0;
			}
			else
			{
				selected = position - 1;
				position = selected;
			}
			flatGraphicStateList.m_oCurrentBlendModeItem = list[selected];
			return position > 0;
		}

		/// <summary>
		/// Same lookup over the clip history, but the result compares indices: it is true when the
		/// newly selected clip's Index is not below the one current before the call. Rasterize
		/// therefore reapplies the clip while the history moves forward or stays on the same entry.
		/// </summary>
		internal bool NextClipIndex(uint pItemIndex)
		{
			int count = this.m_oClipList.Count;
			int position = 0;
			while (position + 20 < count && this.m_oClipList[position + 20].Index <= pItemIndex)
			{
				position += 20;
			}
			if (position > 0)
			{
				position -= 20;
			}
			while (position < count && pItemIndex >= this.m_oClipList[position].Index)
			{
				position++;
			}
			uint index = this.m_oCurrentClipItem.Index;
			FlatGraphicStateList flatGraphicStateList = this;
			List<FlatGraphicStateList.ClipItem> list = this.m_oClipList;
			int selected;
			if (position <= 0)
			{
				selected = 0;
			}
			else
			{
				selected = position - 1;
				position = selected;
			}
			flatGraphicStateList.m_oCurrentClipItem = list[selected];
			return index <= this.m_oCurrentClipItem.Index;
		}

		/// <summary>
		/// Clip lookup used by ApplyClip; it returns true only when the selected entry is not the
		/// default infinite clip.
		/// </summary>
		private bool GetClipIndex(uint pItemIndex)
		{
			int count = this.m_oClipList.Count;
			int position = 0;
			while (position + 20 < count && this.m_oClipList[position + 20].Index <= pItemIndex)
			{
				position += 20;
			}
			if (position > 0)
			{
				position -= 20;
			}
			while (position < count && pItemIndex >= this.m_oClipList[position].Index)
			{
				position++;
			}
			FlatGraphicStateList flatGraphicStateList = this;
			List<FlatGraphicStateList.ClipItem> list = this.m_oClipList;
			int selected;
			if (position <= 0)
			{
				selected = 0;
			}
			else
			{
				selected = position - 1;
				position = selected;
			}
			flatGraphicStateList.m_oCurrentClipItem = list[selected];
			return position > 0;
		}

		public GraphicsUtil.BlendModeEnum BlendMode
		{
			get
			{
				return this.m_oCurrentBlendModeItem.BlendMode;
			}
		}

		public int AlphaFill
		{
			get
			{
				return this.m_oCurrentBlendModeItem.AlphaFill;
			}
		}

		public int AlphaStroke
		{
			get
			{
				return this.m_oCurrentBlendModeItem.AlphaStroke;
			}
		}

		/// <summary>
		/// Opacity lives in the top byte. For example, AlphaFill 128 &lt;&lt; 24 is negative as an
		/// int, the arithmetic shift gives -128, and the byte cast yields 128 again.
		/// </summary>
		public byte FillOpacity
		{
			get
			{
				return (byte)(this.m_oCurrentBlendModeItem.AlphaFill >> 24);
			}
		}

		public byte StrokeOpacity
		{
			get
			{
				return (byte)(this.m_oCurrentBlendModeItem.AlphaStroke >> 24);
			}
		}

		public Region Clip
		{
			get
			{
				return this.m_oCurrentClipItem.ClipRegion;
			}
		}

		/// <summary>
		/// Wraps the region without clipping. An empty bounding box yields null; otherwise the box
		/// grows by 1 on every side before the item is created.
		/// </summary>
		internal RegionFlatItem ApplyClip(uint pNewItemIndex, Region pItemRegion, BBRectangleF pBBox, int pColor)
		{
			if (!pBBox.IsEmpty)
			{
				pBBox.Inflate(1f, 1f);
				return new RegionFlatItem(pItemRegion, pBBox, pColor, pNewItemIndex);
			}
			return null;
		}

		/// <summary>
		/// Intersects pItemRegion in place with the clip in force at pClipIndex, and skips this
		/// when that clip is the default infinite one. As a side effect, the current clip pointer
		/// moves to that entry.
		/// </summary>
		internal RegionFlatItem ApplyClip(uint pNewItemIndex, Region pItemRegion, BBRectangleF pBBox, int pColor, uint pClipIndex)
		{
			if (!pBBox.IsEmpty)
			{
				FlatGraphicStateList.ClipItem clipItem = null;
				if (this.GetClipIndex(pClipIndex))
				{
					clipItem = this.m_oCurrentClipItem;
				}
				if (clipItem != null)
				{
					pItemRegion.Intersect(this.m_oCurrentClipItem.ClipRegion);
				}
				pBBox.Inflate(1f, 1f);
				return new RegionFlatItem(pItemRegion, pBBox, pColor, pNewItemIndex);
			}
			return null;
		}

		internal RegionFlatItem ApplyClip(uint pNewItemIndex, Region pItemRegion, BBRectangleF pBBox, int pColor, uint pClipIndex1, uint pClipIndex2)
		{
			if (!pBBox.IsEmpty)
			{
				FlatGraphicStateList.ClipItem clipItem = null;
				if (this.GetClipIndex(pClipIndex1))
				{
					clipItem = this.m_oCurrentClipItem;
				}
				if (clipItem != null)
				{
					pItemRegion.Intersect(this.m_oCurrentClipItem.ClipRegion);
				}
				FlatGraphicStateList.ClipItem clipItem2 = null;
				if (this.GetClipIndex(pClipIndex2))
				{
					clipItem2 = this.m_oCurrentClipItem;
				}
				// Applies the second clip only when it is a different entry from the first, so the
				// same region is not intersected twice.
				if (clipItem2 != null && (clipItem == null || clipItem2.Index != clipItem.Index))
				{
					pItemRegion.Intersect(this.m_oCurrentClipItem.ClipRegion);
				}
				pBBox.Inflate(1f, 1f);
				return new RegionFlatItem(pItemRegion, pBBox, pColor, pNewItemIndex);
			}
			return null;
		}

		/// <summary>
		/// Checks every recorded entry, not only the current one, so a single translucent or
		/// blended state anywhere makes the whole history count.
		/// </summary>
		internal bool HasTransparency
		{
			get
			{
				foreach (FlatGraphicStateList.BlendModeItem blendModeItem in this.m_oBlendModeList)
				{
					// Takes the opacity from the top byte of the stored values and compares it with 254.
					if ((byte)(blendModeItem.AlphaFill >> 24) < 254 || (byte)(blendModeItem.AlphaStroke >> 24) < 254 || blendModeItem.BlendMode != GraphicsUtil.BlendModeEnum.Normal)
					{
						return true;
					}
				}
				return false;
			}
		}

		private FlatGraphicStateList.BlendModeItem m_oCurrentBlendModeItem;

		private List<FlatGraphicStateList.BlendModeItem> m_oBlendModeList;

		private FlatGraphicStateList.ClipItem m_oCurrentClipItem;

		private List<FlatGraphicStateList.ClipItem> m_oClipList;

		private class BlendModeItem
		{
			internal BlendModeItem()
			{
				this.Index = 0U;
				this.BlendMode = GraphicsUtil.BlendModeEnum.Normal;
				// The top byte of this value is 255, so FillOpacity and StrokeOpacity read 255 and
				// HasTransparency treats the default entry as opaque.
				this.AlphaFill = -16777216;
				this.AlphaStroke = -16777216;
			}

			internal BlendModeItem(IPDFGraphicsState pGrapicsState, uint pIndex)
			{
				this.Index = pIndex;
				this.BlendMode = pGrapicsState.BlendMode;
				// Shifts the opacity into the top byte and leaves the lower 24 bits zero.
				this.AlphaFill = pGrapicsState.FillOpacity << 24;
				this.AlphaStroke = pGrapicsState.StrokeOpacity << 24;
			}

			public uint Index;

			public GraphicsUtil.BlendModeEnum BlendMode;

			public int AlphaStroke;

			public int AlphaFill;
		}

		private class ClipItem
		{
			internal ClipItem(PDFGraphicsGDIFlattener pPDFGraphics)
			{
				// An infinite region means the default entry clips nothing.
				this.ClipRegion = new Region();
				this.ClipRegion.MakeInfinite();
				this.Index = 0U;
			}

			internal ClipItem(Region pClip, uint pIndex)
			{
				this.ClipRegion = pClip;
				this.Index = pIndex;
			}

			public override string ToString()
			{
				return "ClipItem: " + this.Index;
			}

			public uint Index;

			public Region ClipRegion;
		}
	}
}
