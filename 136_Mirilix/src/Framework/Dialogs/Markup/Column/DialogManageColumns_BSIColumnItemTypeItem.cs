/*
 * Pairs a column type with its localized label, so lists that hold these items display the label
 * through ToString.
 */
using DradeZa.Columns;
using Mirilix.Properties;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Markup.Column
{
	public partial class DialogManageColumns : Dialog
	{
		internal class BSIColumnItemTypeItem
		{
			private BSIColumnItem.BSIColumnItemType mType;

			public BSIColumnItem.BSIColumnItemType Type
			{
				get
				{
					return this.mType;
				}
			}

			public override string ToString()
			{
				// Checkmark is the fallback label. Any type not matched by the cases above,
				// including Checkmark itself, shows the Checkmark text.
				switch (this.mType)
				{
				case BSIColumnItem.BSIColumnItemType.Choice:
					return Resources.StrChoice;
				case BSIColumnItem.BSIColumnItemType.Date:
					return Resources.StrDate;
				case BSIColumnItem.BSIColumnItemType.Formula:
					return Resources.StrFormula;
				case BSIColumnItem.BSIColumnItemType.Number:
					return Resources.StrNumber;
				case BSIColumnItem.BSIColumnItemType.Text:
					return Resources.StrText;
				default:
					return Resources.StrCheckmark;
				}
			}

			public BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType pType)
			{
				this.mType = pType;
			}
		}
	}
}
