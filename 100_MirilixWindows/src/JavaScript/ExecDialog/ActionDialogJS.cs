extern alias v8;
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.ClearScript;
using v8::Mirilix.JavaScript;
using Mirilix.Core.PDF;
using System.Collections.Generic;

namespace Mirilix.Windows.JavaScript.ExecDialog
{
	/*****************************************************************************/

	internal class DialogCheckBoxElement : DialogControlElement
	{
		public DialogCheckBoxElement(ScriptObject pMonObject, JSDialog pDialog)
			: base(pMonObject, pDialog) { }

		protected override Control ConstructControl()
		{
			// Build the control itself
			CheckBox oControl = new CheckBox();

			// Set a few control attributes
			oControl.Text = m_sName ?? string.Empty;
			oControl.Name = m_sID ?? string.Empty;
			oControl.AutoSize = true;
			oControl.Margin = new Padding(6, 3, 3, 3);

			// Add a click handler so we can execute JavaScript
			oControl.CheckedChanged += new EventHandler(checkBox_CheckedChanged);

			return oControl;
		}
		internal override void AttachForm(Form pForm)
		{
			// Call the base first, in case it needs to do something
			base.AttachForm(pForm);
			// The only thing we need is to set a minimum width once our form is loaded
			// The problem here is if a checkbox is put in a TLP with an AutoSize we don't enforce a minimum size
			// JavaScript does this by default and then allows you to override it, so we should mimic this behavior
			pForm.Load += new EventHandler(pForm_Load);
		}
		/// <summary>
		/// This runs after layout, so an explicit width smaller than the text is grown to fit. A
		/// wider width is never reduced.
		/// </summary>
		private void pForm_Load(object sender, EventArgs e)
		{
			CheckBox checkBox = m_oControl as CheckBox;
			if (checkBox.Width < checkBox.PreferredSize.Width)
				checkBox.Width = checkBox.PreferredSize.Width;
		}

		/// <summary>
		/// AutoSize must be turned off before the width is applied, or WinForms discards the width.
		/// </summary>
		protected override void SetWidth(int pWidth)
		{
			//NOTE: WinForms ignores if we try to set width/height on autosized objects, so turn it off
			(m_oControl as CheckBox).AutoSize = false;
			base.SetWidth(pWidth);
		}
		protected override void SetHeight(int pHeight)
		{
			//NOTE: WinForms ignores if we try to set width/height on autosized objects, so turn it off
			(m_oControl as CheckBox).AutoSize = false;
			base.SetHeight(pHeight);
		}

		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			// Changes made while the script is loading values must not call back into the script.
			if (m_bLoading) return;
			if (!string.IsNullOrEmpty(m_sID))
				TryExecuteFunction(m_sID);
		}

		/// <summary>
		/// Only a script boolean is accepted. Anything else returns false and leaves the box
		/// unchanged.
		/// </summary>
		internal override bool Load(object pVal)
		{
			// Need to return a boolean
			bool bVal;
			if (pVal is bool)
				bVal = (bool)pVal;
			else
				return false;

			// Load the value into the checkbox
			(m_oControl as CheckBox).Checked = bVal;
			return true;
		}

		internal override bool TryStore(out object pVal)
		{
			// Store the value, return success
			pVal = (m_oControl as CheckBox).Checked;
			return true;
		}
	}

	/*****************************************************************************/

	internal class DialogClusterElement : DialogControlElement
	{
		/// <summary>
		/// This reports a height one font line shorter than GroupBox computes. For example, with a
		/// base height of 100 and a font height of 13, it reports 87.
		/// </summary>
		private class ClusterGroupBox : GroupBox
		{
			public override Size GetPreferredSize(Size proposedSize)
			{
				var baseSize = base.GetPreferredSize(proposedSize);
				return new Size(baseSize.Width, baseSize.Height - Font.Height);
			}
		}

		public DialogClusterElement(ScriptObject pMonObject, JSDialog pDialog)
			: base(pMonObject, pDialog) { }

		protected override Control ConstructControl()
		{
			// Construct the overall control
			GroupBox oControl = new ClusterGroupBox();

			// Set a few attributes
			oControl.Text = m_sName ?? string.Empty;
			oControl.Name = m_sID ?? string.Empty;
			oControl.AutoSize = true;
			oControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;

			// Create a TLP to actually hold all of our children
			TableLayoutPanel oTLP = new TableLayoutPanel();
			if (SHOW_DEBUG_GUIDLINES) oTLP.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
			oTLP.AutoSize = true;
			oTLP.Margin = new Padding(0, 3, 0, 3);
			oTLP.Padding = new Padding(8, 8, 8, 8);

			// Default to 1 column but check padding option
			bool bSingleColumn = true;
			// Row alignments place the children side by side in one row. Every other case stacks
			// them in one column.
			if (m_eAlignChildren.HasValue)
			{
				switch (m_eAlignChildren.Value)
				{
					case DialogAlignmentEnum.align_row:
					case DialogAlignmentEnum.align_parent_row:
						oTLP.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
						bSingleColumn = false;
						break;
				}
			}

			//:NOTE: Don't need to handle inheriting align_children from parents, the parent of this will take care of this
			// Add the children to the TLP
			if (m_oChildren != null)
			{
				int iCurIndex = 0;
				foreach (DialogControlElement child in m_oChildren)
				{
					Control oChild = child.Control;
					if (bSingleColumn)
						oTLP.Controls.Add(oChild, 0, iCurIndex++);
					else
						oTLP.Controls.Add(oChild, iCurIndex++, 0);
				}
			}

			// Add the TLP to the cluster
			oControl.Controls.Add(oTLP);

			// Manually position the TLP, manually compute the size, and then let the cluster know
			oTLP.Location = new Point(8, 16);
			// The table is sized first, so the group box's preferred size includes it. The
			// location (8,16) leaves room for the border and caption.
			oTLP.Size = oTLP.PreferredSize;
			oControl.Size = oControl.PreferredSize;

			return oControl;
		}

		/// <summary>
		/// Children need the form too, for example so check boxes resize on load and images are
		/// freed on dispose.
		/// </summary>
		internal override void AttachForm(Form pForm)
		{
			// Forward this along to our children
			if (m_oChildren == null) return;
			foreach (DialogControlElement child in m_oChildren)
				child.AttachForm(pForm);
		}
	}

	/*****************************************************************************/

	internal class DialogControlElement : ADialogElement
	{
		protected string m_sID;
		protected Control m_oControl;
		protected bool m_bLoading;

		protected DialogAlignmentEnum m_eAlignment;
		public virtual DialogAlignmentEnum DefaultAlignment
		{
			get { return DialogAlignmentEnum.align_left; }
		}
		public DialogControlElement(ScriptObject pMonObject, JSDialog pDialog)
			: base(pMonObject, pDialog)
		{
			m_bLoading = false;
		}

		#region Properties
		public string ID
		{
			get { return m_sID; }
		}
		public Control Control
		{
			get { return m_oControl; }
		}
		#endregion

		#region Parsing
		/// <summary>
		/// A present item_id that is not a string throws a type error. A bad alignment string or
		/// bad bold/italic only returns false.
		/// </summary>
		public override bool Parse(ScriptObject pObj, DialogAlignmentEnum? pParentAlignment)
		{
			// ID is optional for most controls
			object oPropVal = pObj["item_id"];
			if (oPropVal is Undefined) m_sID = null;
			else
			{
				string pTempID = oPropVal as string;
				if (pTempID == null)
					throw new JSError(JSErrorEnum.Type);

				// Copy it over now
				m_sID = pTempID;
			}

			// Alignment is a little more complicated, but it will usually just be the default from our parent, so don't bother parsing it then
			if (!pParentAlignment.HasValue)
				m_eAlignment = DefaultAlignment;
			else
			{
				// Row alignments are never inherited. A child of a row falls back to its own
				// default.
				switch (pParentAlignment.Value)
				{
					case DialogAlignmentEnum.align_row:
					case DialogAlignmentEnum.align_parent_row:
						// The docs don't state they need this, but JS does this, so we need to ignore inherited "row" alignment
						m_eAlignment = DefaultAlignment;
						break;
					default:
						m_eAlignment = pParentAlignment.Value;
						break;
				}
			}
			// Check if this element has an alignment property to override
			oPropVal = pObj["alignment"];
			if (!(oPropVal is Undefined))
			{
				string sTemp = oPropVal as string;
				if (sTemp == null)
					return false;

				try
				{
					// Enum.Parse matches the enum member names exactly, such as "align_left".
					m_eAlignment = (DialogAlignmentEnum)Enum.Parse(typeof(DialogAlignmentEnum), sTemp);
				}
				catch
				{
					return false;
				}
			}

			// Check the font styles
			bool bBold = false;
			bool? bTemp;
			if (!TryParseBool(pObj, "bold", out bTemp)) return false;
			if (bTemp != null) bBold = (bool)bTemp;
			bool bItalic = false;
			if (!TryParseBool(pObj, "italic", out bTemp)) return false;
			if (bTemp != null) bItalic = (bool)bTemp;

			// Now give the base a chance to check the standard properties
			if (!base.Parse(pObj, pParentAlignment)) return false;

			// Build the control itself
			m_oControl = ConstructControl();

			// Set the font properties now
			if (bBold)
				if (bItalic)
					m_oControl.Font = m_oDialog.FontBoldItalic;
				else
					m_oControl.Font = m_oDialog.FontBold;
			else if (bItalic)
				m_oControl.Font = m_oDialog.FontItalic;

			// Set the width and height
			if (m_iWidth > 0)
				SetWidth(m_iWidth);
			// A width or height of zero or less keeps the control's own default size.
			if (m_iHeight > 0)
				SetHeight(m_iHeight);

			// Finally set the anchor for it now
			switch (m_eAlignment)
			{
				// A Left-only anchor keeps the control vertically centred in its table cell.
				// Top|Left pins it to the corner, None centres it, and Left|Right stretches it
				// across the cell. Alignments not listed keep the default anchor.
				case DialogAlignmentEnum.align_top:
					m_oControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					break;
				case DialogAlignmentEnum.align_left:
					m_oControl.Anchor = AnchorStyles.Left;
					break;
				case DialogAlignmentEnum.align_center:
					m_oControl.Anchor = AnchorStyles.None;
					break;
				case DialogAlignmentEnum.align_right:
					m_oControl.Anchor = AnchorStyles.Right;
					break;
				case DialogAlignmentEnum.align_fill:
				case DialogAlignmentEnum.align_offscreen:
					//:NOTE: align_offscreen is treated as fill
					m_oControl.Anchor = AnchorStyles.Left | AnchorStyles.Right;
					break;
			}
			return true;
		}
		/// <summary>
		/// Overrides must still end by setting the size on m_oControl.
		/// </summary>
		protected virtual void SetWidth(int pWidth)
		{
			m_oControl.Width = pWidth;
		}
		protected virtual void SetHeight(int pHeight)
		{
			m_oControl.Height = pHeight;
		}
		protected virtual Control ConstructControl()
		{
			return null;
		}
		#endregion

		internal virtual void AttachForm(Form pForm) { }

		/// <summary>
		/// DoBeforeLoad and DoAfterLoad bracket Load so that change handlers skip the script while
		/// values are being pushed in.
		/// </summary>
		internal void DoBeforeLoad()
		{
			m_bLoading = true;
		}
		internal virtual bool Load(object pVal)
		{
			return true;
		}
		/// <summary>
		/// Undefined tells the caller this element has no value to store.
		/// </summary>
		internal virtual bool TryStore(out object pVal)
		{
			pVal = Undefined.Value;
			return true;
		}
		internal void DoAfterLoad()
		{
			m_bLoading = false;
		}
	}

	/*****************************************************************************/

	internal class DialogEditTextElement : DialogControlElement
	{
		/// <summary>
		/// Numeric up/down that can also show custom, non-integer text
		/// </summary>
		private class NumericUpDownCustom : NumericUpDown
		{
			private bool m_bIsCustom;
			private string m_sCustomText;
			private bool m_bUpdating;

			public NumericUpDownCustom()
			{
				m_bIsCustom = false;
				m_sCustomText = null;
				m_bUpdating = false;
			}

			/// <summary>
			/// Spinning drops any custom text, so the arrows always step from the numeric Value.
			/// </summary>
			public override void UpButton()
			{
				m_bIsCustom = false;
				m_sCustomText = null;
				base.UpButton();
			}
			public override void DownButton()
			{
				m_bIsCustom = false;
				m_sCustomText = null;
				base.DownButton();
			}
			public string GetText()
			{
				if (m_bIsCustom)
					return m_sCustomText;
				// Minimum and Maximum are held to the int range, so this conversion always fits.
				return Decimal.ToInt32(Value).ToString();
			}
			public void SetText(string pText)
			{
				// Try to parse the input into a valid integer, if possible
				int valueIn;
				// For example, "12" sets Value to 12, while "1.5" or "" is kept as custom text
				// shown in place of the number.
				if (int.TryParse(pText, out valueIn))
				{
					// Valid format and we want normal, so set it
					m_bIsCustom = false;
					m_sCustomText = null;
					Value = new Decimal(valueIn);
				}
				else
				{
					// Invalid, need to use custom
					m_bIsCustom = true;
					m_sCustomText = pText;
					UpdateEditText();
				}
			}

			/// <summary>
			/// Text typed by the user replaces any custom text, so the typed value is kept.
			/// </summary>
			protected override void OnTextBoxTextChanged(object source, EventArgs e)
			{
				if (!ChangingText && !m_bUpdating)
				{
					m_bIsCustom = false;
					m_sCustomText = null;
				}
				base.OnTextBoxTextChanged(source, e);
			}

			/// <summary>
			/// While the custom text is being written, any nested call returns at once so it cannot
			/// overwrite that text.
			/// </summary>
			protected override void UpdateEditText()
			{
				//NOTE: This function gets called for base controls when they are created or when the user changes
				// things via the up/down arrows, so we need to watch out for these situations and let them happen normally

				if (m_bUpdating)
					return;

				// Let the parent do everything it normally does first
				base.UpdateEditText();

				// Force the text to be our custom text if we want our custom text
				if (m_bIsCustom)
				{
					try
					{
						m_bUpdating = true;
						base.Text = m_sCustomText;
					}
					finally
					{
						m_bUpdating = false;
					}
				}
			}
		}

		string m_sCachedText;
		bool m_bSpinEdit;
		bool m_bMultiline;
		bool m_bReadonly;
		bool m_bPassword;

		public DialogEditTextElement(ScriptObject pMonObject, JSDialog pDialog)
			: base(pMonObject, pDialog)
		{
			// Set some default values
			m_sCachedText = null;
		}

		#region Parsing
		public override bool Parse(ScriptObject pObjPtr, DialogAlignmentEnum? pParentAlignment)
		{
			// Then we need to check for multiline (SMALL)
			m_bMultiline = false;
			bool? bTemp;
			if (!TryParseBool(pObjPtr, "multiline", out bTemp)) return false;
			if (bTemp != null) m_bMultiline = (bool)bTemp;

			// Then we need to check for readonly (LARGE)
			m_bReadonly = false;
			if (!TryParseBool(pObjPtr, "readonly", out bTemp)) return false;
			if (bTemp != null) m_bReadonly = (bool)bTemp;

			// Then we need to check for password (LARGE)
			m_bPassword = false;
			if (!TryParseBool(pObjPtr, "password", out bTemp)) return false;
			if (bTemp != null) m_bPassword = (bool)bTemp;

			// Then we need to check for SpinEdit (LARGE)
			m_bSpinEdit = false;
			if (!TryParseBool(pObjPtr, "SpinEdit", out bTemp)) return false;
			if (bTemp != null) m_bSpinEdit = (bool)bTemp;

			// Now give the base a chance to parse things
			return base.Parse(pObjPtr, pParentAlignment);
		}
		protected override Control ConstructControl()
		{
			// SpinEdit is handled specially
			if (m_bSpinEdit)
			{
				// The JS code uses custom values to get around forcing the values to be integers
				// We need to emulate this behavior here, so use a custom numeric up down that suits our needs
				NumericUpDownCustom oControl = new NumericUpDownCustom();

				// Set some basic stuff to the control
				oControl.Minimum = new Decimal(int.MinValue);
				// The int range matches the int conversions in GetText and SetText.
				oControl.Maximum = new Decimal(int.MaxValue);
				oControl.Value = new Decimal();

				// Attach our handlers so we can respond to users input appropriately
				oControl.Enter += new EventHandler(numericUpDown_Enter);
				oControl.Leave += new EventHandler(numericUpDown_Leave);

				return oControl;
			}
			else
			{
				// Create a simple textbox
				TextBox oControl = new TextBox();
				oControl.Text = string.Empty;
				oControl.Name = m_sID ?? string.Empty;

				// Attach our handlers so we can respond to users input appropriately
				oControl.Enter += new EventHandler(textBox_Enter);
				oControl.Leave += new EventHandler(textBox_Leave);

				// Set the explicit type of textbox
				if (m_bMultiline)
				{
					oControl.Multiline = true;
					oControl.AcceptsReturn = true;
				}
				// When password is set, readonly is not applied.
				if (m_bPassword)
					oControl.UseSystemPasswordChar = true;
				else if (m_bReadonly)
					oControl.ReadOnly = true;

				return oControl;
			}
		}
		#endregion

		#region Value/Event Handlers
		/// <summary>
		/// The text on entering the field is kept so that leaving it runs the handler only if the
		/// text actually changed.
		/// </summary>
		private void numericUpDown_Enter(object sender, EventArgs e)
		{
			// Cache the value as soon as we enter
			m_sCachedText = (sender as NumericUpDownCustom).GetText();
		}
		private void numericUpDown_Leave(object sender, EventArgs e)
		{
			// Call the callback if the string changed
			NumericUpDownCustom oControl = sender as NumericUpDownCustom;
			// Custom text is compared as well, so changing from "1.5" to "2" counts as a change.
			if (oControl.GetText() != m_sCachedText)
			{
				m_sCachedText = oControl.GetText();
				if (!string.IsNullOrEmpty(m_sID))
					TryExecuteFunction(m_sID);
			}
		}
		private void textBox_Enter(object sender, EventArgs e)
		{
			// Cache the value as soon as we enter
			m_sCachedText = (sender as TextBox).Text;
		}
		private void textBox_Leave(object sender, EventArgs e)
		{
			// Call the callback if the string changed
			TextBox oControl = sender as TextBox;
			if (oControl.Text != m_sCachedText)
			{
				m_sCachedText = oControl.Text;
				if (!string.IsNullOrEmpty(m_sID))
					TryExecuteFunction(m_sID);
			}
		}
		#endregion

		/// <summary>
		/// Only strings are accepted. Any other value returns false and leaves the field unchanged.
		/// </summary>
		internal override bool Load(object pVal)
		{
			// Need to have a string
			string sVal = pVal as string;
			if (sVal == null)
				return false;

			// Load it in
			if (m_bSpinEdit)
				(m_oControl as NumericUpDownCustom).SetText(sVal);
			else
				(m_oControl as TextBox).Text = sVal;
			return true;
		}
		internal override bool TryStore(out object pVal)
		{
			// Grab the text as a string
			string sVal;
			if (m_bSpinEdit)
				sVal = (m_oControl as NumericUpDownCustom).GetText();
			else
				sVal = (m_oControl as TextBox).Text;

			// Then just output it
			pVal = sVal;
			return true;
		}
	}

	/*****************************************************************************/

	internal class DialogGapElement : DialogControlElement
	{
		public DialogGapElement(ScriptObject pMonObject, JSDialog pDialog)
			: base(pMonObject, pDialog) { }

		/// <summary>
		/// An empty panel that only takes up space. It has no value and no handler.
		/// </summary>
		protected override Control ConstructControl()
		{
			Panel oControl = new Panel();
			oControl.Name = m_sID ?? string.Empty;
			return oControl;
		}
	}

	/*****************************************************************************/

	internal class DialogHierListBoxElement : DialogControlElement
	{
		public DialogHierListBoxElement(ScriptObject pMonObject, JSDialog pDialog)
			: base(pMonObject, pDialog) { }

		protected override Control ConstructControl()
		{
			// Construct the underlying hierlistbox
			TreeView oControl = new TreeView();
			oControl.Name = m_sID ?? string.Empty;

			// Handle changing selected ids
			oControl.BeforeSelect += new TreeViewCancelEventHandler(treeView_BeforeSelect);
			oControl.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);

			// These are all set now
			return oControl;
		}

		/// <summary>
		/// A leaf node's int Tag holds its selection in its sign: positive means selected, negative
		/// means not. Before the selection moves, the node losing it is made negative.
		/// </summary>
		private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			TreeNode oNode = (sender as TreeView).SelectedNode;
			if (oNode != null && oNode.Tag is int)
			{
				int iVal = (int)oNode.Tag;
				if (iVal > 0)
					oNode.Tag = -iVal;
			}
		}
		/// <summary>
		/// The newly selected leaf is made positive. Branch nodes carry no int Tag and are left
		/// alone. Selections made in code report TreeViewAction.Unknown, so they never run the
		/// script handler.
		/// </summary>
		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode oNode = (sender as TreeView).SelectedNode;
			if (oNode != null && oNode.Tag is int)
			{
				int iVal = (int)oNode.Tag;
				if (iVal < 0)
					oNode.Tag = -iVal;
			}

			// We need to tell the script about it now
			if (m_bLoading || e.Action == TreeViewAction.Unknown) return;
			if (!string.IsNullOrEmpty(m_sID))
				TryExecuteFunction(m_sID);
		}

		internal override bool Load(object pVal)
		{
			TreeView oControl = m_oControl as TreeView;
			// The tree is cleared before parsing, so a failed load leaves it empty rather than
			// half filled.
			oControl.Nodes.Clear();
			try
			{
				oControl.BeginUpdate();
				List<TreeNode> oNodes;
				TreeNode pSelectedNode = null;
				// Returning false here still runs the finally block, so EndUpdate is always paired
				// with BeginUpdate.
				if (!TryLoadObject(pVal, out oNodes, ref pSelectedNode))
					return false;

				// Now add the nodes together after recursion
				oControl.Nodes.AddRange(oNodes.ToArray());

				// We should set anything selected that we found, otherwise make the first top level thing selected
				if (pSelectedNode == null && oNodes.Count > 0)
					pSelectedNode = oNodes[0];
				// If no leaf is positive, the first top-level node is selected, and that node may
				// be a branch.
				if (pSelectedNode != null)
					oControl.SelectedNode = pSelectedNode;
			}
			finally
			{
				oControl.EndUpdate();
				oControl.ExpandAll();
			}
			return true;
		}
		/// <summary>
		/// An int property becomes a leaf and a nested object becomes a branch. Any other value
		/// fails the whole load. An empty object yields no nodes and succeeds. Only the first
		/// positive leaf, in property order across all levels, becomes the selection.
		/// </summary>
		private bool TryLoadObject(object pVal, out List<TreeNode> pNodes, ref TreeNode pSelectedNode)
		{
			// Build our node list up when if we come across a scriptobject
			pNodes = new List<TreeNode>();
			ScriptObject oObj = pVal as ScriptObject;
			if (oObj != null)
			{
				// Iterate over properties here and add the lists to the parent list
				foreach (string sProp in oObj.PropertyNames)
				{
					object oPropVal = oObj[sProp];
					if (oPropVal is int)
					{
						// We've reach a leaf node that is just storing an id, so add it in
						int iVal = (int)oPropVal;
						TreeNode oNode = new TreeNode(sProp);
						oNode.Tag = iVal;

						// If this is selected and we haven't found a selected one yet, note it
						if (pSelectedNode == null && iVal > 0)
							pSelectedNode = oNode;
						// This node is done
						pNodes.Add(oNode);
					}
					else
					{
						// We want a parent node, check if this is an object that we can use
						ScriptObject oTemp = oPropVal as ScriptObject;
						if (oTemp != null)
						{
							// Recursively handle it
							List<TreeNode> oChildNodes;
							if (!TryLoadObject(oTemp, out oChildNodes, ref pSelectedNode))
								return false;

							// Add it after recursion returns
							TreeNode oNode = new TreeNode(sProp, oChildNodes.ToArray());
							pNodes.Add(oNode);
						}
						else
							return false;
					}
				}
			}
			return true;
		}

		internal override bool TryStore(out object pVal)
		{
			TreeView oControl = m_oControl as TreeView;
			// The parentheses make the engine read an object literal rather than an empty block.
			ScriptObject oObj = _monitorObject.Engine.Evaluate("({})") as ScriptObject;
			foreach (TreeNode node in oControl.Nodes)
				StoreNode(oObj, node);

			// Copy the info for output
			pVal = oObj;
			return true;
		}
		/// <summary>
		/// Each node's text becomes a property name. Sibling nodes with the same text overwrite
		/// each other, and the last one wins. Branches are always written as nested objects, even
		/// when they are empty.
		/// </summary>
		private void StoreNode(ScriptObject pObj, TreeNode pNode)
		{
			// Properly handle leaf nodes in the tree (which actually have values)
			object sVal;
			if (pNode.Tag is int)
			{
				// Simple leaft node, copy the value
				int iVal = (int)pNode.Tag;
				sVal = iVal;
			}
			else
			{
				// Need to recurse to build up hierarchy
				ScriptObject oObj = _monitorObject.Engine.Evaluate("({})") as ScriptObject;
				foreach (TreeNode node in pNode.Nodes)
					StoreNode(oObj, node);

				// Assign here
				sVal = oObj;
			}

			// Set the monitor object
			pObj[pNode.Text] = sVal;
		}
	}

	/*****************************************************************************/

	internal class DialogImageElement : DialogControlElement
	{
		private System.Drawing.Bitmap m_oImage;

		public DialogImageElement(ScriptObject pMonObject, JSDialog pDialog)
			: base(pMonObject, pDialog)
		{
			// Always start without an image
			m_oImage = null;
		}

		protected override Control ConstructControl()
		{
			// Construct a normal control
			Panel oControl = new Panel();

			// Handle painting the image inside of the panel
			oControl.Paint += new PaintEventHandler(panel_Paint);
			return oControl;
		}

		internal override void AttachForm(Form pForm)
		{
			// First call the base, as it might do something
			base.AttachForm(pForm);

			// Handle freeing our image when appropriate but from the form so it doesn't leak if never reloaded
			pForm.Disposed += new EventHandler(pForm_Disposed);
		}
		private void pForm_Disposed(object sender, EventArgs e)
		{
			if (m_oImage != null)
			{
				m_oImage.Dispose();
				m_oImage = null;
			}
		}

		internal override bool Load(object pVal)
		{
			// Need to parse as a scriptobject
			ScriptObject pObj = pVal as ScriptObject;
			// A bad argument shape throws a type error to the script. A wrong data length only
			// returns false, which keeps the previous image.
			if(!(pVal is ScriptObject))
				throw new JSError(JSErrorEnum.Type);

			// Collect the width and height
			int iWidth = 0;
			int iHeight = 0;


			// Width and height must both be script integers. Other number forms are rejected with
			// a type error.
			object oPropVal = pObj["width"];
			if (oPropVal is int)
				iWidth = (int)oPropVal;
			else
				throw new JSError(JSErrorEnum.Type);

			oPropVal = pObj["height"];
			if (oPropVal is int)
				iHeight = (int)oPropVal;
			else
				throw new JSError(JSErrorEnum.Type);

			// Then get the lambda function for grabbing data
			oPropVal = pObj["read"];
			ScriptObject pRead = oPropVal as ScriptObject;
			if (!(oPropVal is ScriptObject))
				throw new JSError(JSErrorEnum.Type);

			// Call the function to get a strign of data
			int iExpectedChars = iWidth * 8 * iHeight; //4 channels so, 2chars*4chan*width*height
			// The script's read function is passed the character count it must return. Anything
			// that is not a string raises a type error.
			var sImageData = pRead.InvokeAsFunction(iExpectedChars) as string;
			if (sImageData == null)
				throw new JSError(JSErrorEnum.Type);

			// Verify the count, do nothing if wrong
			if (sImageData.Length != iExpectedChars)
				return false;

			// Release any current image we may have
			if (m_oImage != null)
			{
				// The old bitmap is released only after the new data has passed the length check,
				// so a short read leaves the current image showing.
				m_oImage.Dispose();
				m_oImage = null;
			}

			// Construct a new bitmap
			m_oImage = new System.Drawing.Bitmap(iWidth, iHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			// Pixels are written straight into the locked bitmap memory. UnlockBits in the finally
			// keeps the bitmap usable even if a hex pair fails to parse.
			unsafe
			{
				// Lock the memory and copy the bytes over in their proper structure (they're just strings now though)
				System.Drawing.Imaging.BitmapData pData = m_oImage.LockBits(new System.Drawing.Rectangle(0, 0, iWidth, iHeight),
					System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				try
				{
					// Iterate over all of the data and fill it in correctly
					for (int row = 0; row < iHeight; row++)
					{
						// Rows are addressed through Stride, not width * 4, because the locked
						// buffer defines its own row pitch.
						byte* pRow = (byte*)pData.Scan0 + (row * pData.Stride);
						for (int col = 0; col < iWidth; col++)
						{
							// The character offset assumes rows packed with no gaps. For example,
							// width 4, row 1, col 2 gives 1*4*8 + 2*8 = 48.
							int iCharOffset = (row * iWidth * 8) + (col * 8);
							// Each 32bpp pixel takes 4 bytes in the row.
							int iByteOffset = col * 4;

							// The string order is A, R, G, B. Format32bppArgb stores bytes in
							// memory as B, G, R, A, so alpha goes to offset 3 and blue to offset
							// 0. Convert.ToByte with base 16 throws on a pair that is not hex.
							pRow[iByteOffset + 3] = Convert.ToByte(sImageData.Substring(iCharOffset, 2), 16); //alpha
							iCharOffset += 2;

							pRow[iByteOffset + 2] = Convert.ToByte(sImageData.Substring(iCharOffset, 2), 16);
							iCharOffset += 2;

							pRow[iByteOffset + 1] = Convert.ToByte(sImageData.Substring(iCharOffset, 2), 16);
							iCharOffset += 2;

							pRow[iByteOffset] = Convert.ToByte(sImageData.Substring(iCharOffset, 2), 16);
							iCharOffset += 2;
						}
					}
				}
				finally
				{
					m_oImage.UnlockBits(pData);
				}
			}

			// Invalidate the form since the new image will never be within bounds
			if (Control.IsHandleCreated)
				Control.Invalidate();

			// The bitmap is painted at the panel origin at its own size, with no scaling.
			return true;
		}
		private void panel_Paint(object sender, PaintEventArgs e)
		{
			if (m_oImage != null)
				e.Graphics.DrawImage((Image)m_oImage, Point.Empty);
		}
	}

	/*****************************************************************************/

	internal class DialogListBoxElement : DialogControlElement
	{
		public DialogListBoxElement(ScriptObject pMonObject, JSDialog pDialog)
			: base(pMonObject, pDialog) { }

		protected override Control ConstructControl()
		{
			// Construct the underlying listbox
			ListBox oControl = new ListBox();
			oControl.Name = m_sID ?? string.Empty;

			// Handle value changes
			oControl.SelectedIndexChanged += new EventHandler(listBox_SelectedIndexChanged);

			// These are all set now
			return oControl;
		}

		/// <summary>
		/// This keeps the sign rule of DialogListItem. Only the selected item is positive after any
		/// selection change. An item whose value is 0 cannot carry a sign, so it never reads back
		/// as selected.
		/// </summary>
		private void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ListBox oControl = sender as ListBox;
			DialogListItem oNowSelected = oControl.SelectedItem as DialogListItem;
			foreach (DialogListItem item in oControl.Items)
			{
				if (item == oNowSelected)
				{
					if (item.Index < 0)
						item.Index = -item.Index;
				}
				else
				{
					if (item.Index > 0)
						item.Index = -item.Index;
				}
			}

			// Notify that the change happened now
			if (m_bLoading) return;
			if (!string.IsNullOrEmpty(m_sID))
				TryExecuteFunction(m_sID);
		}

		/// <summary>
		/// Each property becomes an item in property order. Any value that is not an int makes the
		/// load return false.
		/// </summary>
		internal override bool Load(object pVal)
		{
			// Clear the old list and temporaily don't draw
			ListBox oControl = m_oControl as ListBox;
			oControl.Items.Clear();
			DialogListItem oNewSelected = null;
			oControl.BeginUpdate();

			// It must be an object
			ScriptObject oObj = pVal as ScriptObject;
			if (oObj == null) { oControl.EndUpdate(); return false; }
			foreach (string sProp in oObj.PropertyNames)
			{
				object oPropVal = oObj[sProp];
				if (!(oPropVal is int))
				{ oControl.EndUpdate(); return false; }

				// Construct a valid item with positive value
				int iVal = (int)oPropVal;
				DialogListItem item = new DialogListItem(sProp, iVal);
				oControl.Items.Add(item);

				// Select this now if nothing else (the 0th item if nothing is selected... again weird JS behavior)
				if (oNewSelected == null && iVal > 0)
					oNewSelected = item;
			}

			oControl.EndUpdate();
			// The first positive item is selected. If none is positive, the selection is set to
			// null and nothing is selected.
			oControl.SelectedItem = oNewSelected;
			return true;
		}
		/// <summary>
		/// The signed values are written back, so the script reads the selection from which entry
		/// is positive.
		/// </summary>
		internal override bool TryStore(out object pVal)
		{
			ListBox oControl = m_oControl as ListBox;
			ScriptObject oObj = _monitorObject.Engine.Evaluate("({})") as ScriptObject;
			foreach (DialogListItem item in oControl.Items)
				oObj[item.Item] = item.Index;

			// Copy the info for output
			pVal = oObj;
			return true;
		}
	}

	/*****************************************************************************/

	/// <summary>
	/// Item tracked internally by the list and popup elements
	/// </summary>
	internal class DialogListItem
	{
		private string m_sItem;
		public string Item { get { return m_sItem; } }

		/// <summary>
		/// The sign holds the selection. A positive value marks the chosen entry and a negative one
		/// marks the others. The magnitude is the script's value.
		/// </summary>
		private int m_iIndex;
		public int Index
		{
			get { return m_iIndex; }
			set { m_iIndex = value; }
		}

		public DialogListItem(string pItem, int pIndex)
		{
			m_sItem = pItem;
			m_iIndex = pIndex;
		}

		public override string ToString()
		{
			return m_sItem;
		}
	}

	/*****************************************************************************/

	internal class DialogPopupElement : DialogControlElement
	{
		public DialogPopupElement(ScriptObject pMonObject, JSDialog pDialog)
			: base(pMonObject, pDialog) { }

		protected override Control ConstructControl()
		{
			// Construct the underlying combobox
			ComboBox oControl = new ComboBox();
			oControl.DropDownStyle = ComboBoxStyle.DropDownList;
			oControl.Name = m_sID ?? string.Empty;

			// Handle value changes
			oControl.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);

			// These are all set now
			return oControl;
		}

		/// <summary>
		/// This uses the same sign rule as the list box. The selected item is made positive and
		/// every other item negative.
		/// </summary>
		private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox oControl = sender as ComboBox;
			DialogListItem oNowSelected = oControl.SelectedItem as DialogListItem;
			foreach(DialogListItem item in oControl.Items)
			{
				if (item == oNowSelected)
				{
					if(item.Index < 0)
						item.Index = -item.Index;
				}
				else
				{
					if (item.Index > 0)
						item.Index = -item.Index;
				}
			}

			// Notify that the change happened now
			if (m_bLoading) return;
			if (!string.IsNullOrEmpty(m_sID))
				TryExecuteFunction(m_sID);
		}

		/// <summary>
		/// This loads the same way as the list box. Every property value must be an int, and the
		/// first positive one is selected.
		/// </summary>
		internal override bool Load(object pVal)
		{
			// Clear the old list and temporaily don't draw
			ComboBox oControl = m_oControl as ComboBox;
			oControl.Items.Clear();
			DialogListItem oNewSelected = null;
			oControl.BeginUpdate();

			// It must be an object
			ScriptObject oObj = pVal as ScriptObject;
			if (oObj == null) { oControl.EndUpdate(); return false; }
			foreach (string sProp in oObj.PropertyNames)
			{
				object oPropVal = oObj[sProp];
				if (!(oPropVal is int))
				{ oControl.EndUpdate(); return false; }

				// Construct a valid item with positive value
				int iVal = (int)oPropVal;
				DialogListItem item = new DialogListItem(sProp, iVal);
				oControl.Items.Add(item);

				// Select this now if nothing else (the 0th item if nothing is selected... again weird JS behavior)
				if (oNewSelected == null && iVal > 0)
					oNewSelected = item;
			}

			oControl.EndUpdate();
			oControl.SelectedItem = oNewSelected;
			return true;
		}
		/// <summary>
		/// The signed values are returned so the script can see which entry is chosen.
		/// </summary>
		internal override bool TryStore(out object pVal)
		{
			ComboBox oControl = m_oControl as ComboBox;
			ScriptObject oObj = _monitorObject.Engine.Evaluate("({})") as ScriptObject;
			foreach (DialogListItem item in oControl.Items)
				oObj[item.Item] = item.Index;

			// Copy the info for output
			pVal = oObj;
			return true;
		}
	}

	/*****************************************************************************/
}
