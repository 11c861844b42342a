/*
 * Keeps one text stamp's settings in a list-view row and defines when two such rows count as the
 * same stamp. TextStampItem stores each value in a field and mirrors name, path, X, Y and layout
 * into subitems so the row shows them; rotation, blend mode, opacity and scale are stored but not
 * shown. TextStampItemComparer lets a HashSet hold one entry per distinct set of stamp values.
 */
using System;
using System.Collections.Generic;
using SelviDex;
using Mirilix.Windows.Utilities;
using Mirilix.Utilities;
using LocalizationUtil = Mirilix.Windows.Utilities.LocalizationUtil; // both usings now name one: the tabs' forms (FileAttachForm, FormAddTextStamp) import only Mirilix.Windows.Utilities, whose keywords they unlocalize

namespace Mirilix.Tab
{
	public class TextStampItemComparer : IEqualityComparer<TextStampItem>
	{
		#region IEqualityComparer<TextStampItem> Members

		/// <summary>
		/// Path and layout are compared ignoring case and the six numeric values exactly; Name is
		/// not compared, so rows that differ only in name count as equal.
		/// </summary>
		public bool Equals(TextStampItem one, TextStampItem two)
		{
			return StringComparer.InvariantCultureIgnoreCase.Compare(one.Path, two.Path) == 0 &&
				   one.X == two.X &&
				   one.Y == two.Y &&
				   one.Rotation == two.Rotation &&
				   one.BlendMode == two.BlendMode &&
				   one.Opacity == two.Opacity &&
				   one.Scale == two.Scale &&
				   StringComparer.InvariantCultureIgnoreCase.Compare(one.Layout, two.Layout) == 0;
		}

		/// <summary>
		/// Hashes only path, X, Y and layout, joined into one string, with the same
		/// case-insensitive comparer that Equals applies to path and layout.
		/// </summary>
		public int GetHashCode(TextStampItem item)
		{
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(
				item.Path +
				item.X +
				item.Y +
				item.Layout);
		}

		#endregion
	}

	public class TextStampItem : System.Windows.Forms.ListViewItem
	{
		private string m_sName;
		private string m_sPath;
		private double m_dX;
		private double m_dY;
		/// <summary>
		/// Raw layout name, used for storage and sheet matching; m_sDisplayLayout is its localized
		/// form shown in the list.
		/// </summary>
		private string m_sLayout;
		private string m_sDisplayLayout;
		private int m_iRotation;
		private int m_iBlendMode;
		/// <summary>
		/// Opacity and scale are percentages that OnAddPage divides by 100, so the default of 100
		/// becomes 1.0.
		/// </summary>
		private int m_iOpacity;
		private int m_iScale;

		public TextStampItem()
		{
			Init();
			m_sLayout = "";
			m_sDisplayLayout = "";
			SubItems[4].Text = m_sLayout;
		}

		public TextStampItem(string pLayout)
		{
			Init();
			m_sLayout = pLayout;
			m_sDisplayLayout = LocalizationUtil.GetLocalizedKeyword(pLayout);
			SubItems[4].Text = m_sDisplayLayout;
		}

		/// <summary>
		/// The item's own text is subitem 0 and the four Adds create indexes 1 to 4, so there are
		/// five subitems for the setters to address, one per column of the stamp list.
		/// </summary>
		private void Init()
		{
			m_sName = "";
			m_sPath = "";
			m_dX = 0;
			m_dY = 0;
			m_iRotation = 0;
			m_iBlendMode = 0;
			m_iOpacity = 100;
			m_iScale = 100;
			SubItems.Add(m_sName);
			SubItems.Add(m_sPath);
			SubItems.Add(m_dX.ToString());
			SubItems.Add(m_dY.ToString());

			StateImageIndex = 0;
		}

		public string Name
		{
			get
			{
				return m_sName;
			}
			set
			{
				m_sName = value;
				this.SubItems[0].Text = m_sName;
			}
		}

		public string Path
		{
			get
			{
				return m_sPath;
			}
			set
			{
				m_sPath = value;
				SubItems[1].Text = m_sPath;
			}
		}

		public double X
		{
			get
			{
				return m_dX;
			}
			set
			{
				SubItems[2].Text = value.ToString();
				m_dX = value;
			}
		}

		public double Y
		{
			get
			{
				return m_dY;
			}
			set
			{
				SubItems[3].Text = value.ToString();

				m_dY = value;
			}
		}

		public string Layout
		{
			get
			{
				return m_sLayout;
			}
			set
			{
				// The localized text is derived before the raw value is stored; the getter returns
				// the raw value, not the localized one.
				m_sDisplayLayout = LocalizationUtil.GetLocalizedKeyword(value);
				SubItems[4].Text = m_sDisplayLayout;
				m_sLayout = value;
			}
		}

		public int Rotation
		{
			get
			{
				return m_iRotation;
			}
			set
			{
				m_iRotation = value;
			}
		}

		public int BlendMode
		{
			get
			{
				return m_iBlendMode;
			}
			set
			{
				m_iBlendMode = value;
			}
		}

		public int Opacity
		{
			get
			{
				return m_iOpacity;
			}
			set
			{
				m_iOpacity = value;
			}
		}

		public int Scale
		{
			get
			{
				return m_iScale;
			}
			set
			{
				m_iScale = value;
			}
		}

		/// <summary>
		/// Builds a detached row with the same values, set through the properties so its subitems
		/// are refreshed. Modify edits such a copy, so the listed row is unchanged until Replace
		/// swaps it in.
		/// </summary>
		public TextStampItem copy()
		{
			TextStampItem oTextStampItem = new TextStampItem(m_sLayout);

			oTextStampItem.Name = m_sName;
			oTextStampItem.Path = m_sPath;
			oTextStampItem.X = m_dX;
			oTextStampItem.Y = m_dY;
			oTextStampItem.Rotation = m_iRotation;
			oTextStampItem.BlendMode = m_iBlendMode;
			oTextStampItem.Opacity = m_iOpacity;
			oTextStampItem.Scale = m_iScale;
			return oTextStampItem;
		}
	}
}
