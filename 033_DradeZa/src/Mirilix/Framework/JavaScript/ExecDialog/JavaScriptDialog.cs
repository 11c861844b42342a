using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.JavaScript;
using System.Runtime.InteropServices;
namespace Mirilix.Framework.JavaScript.ExecDialog
{
	internal class DialogEditTextElement : DialogControlElement
	{
		private string m_sLastValue;

		private bool m_bSpin;
		private bool m_bMultiLine;

		private bool m_bReadOnly;

		private bool m_bPassword;
		public DialogEditTextElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog) : base(cx, pMonObject, pDialog)
		{
			m_sLastValue = null;
		}
		public override bool Parse(IntPtr pObjPtr, ADialogElement.DialogAlignmentEnum? pParentAlignment)
		{
			//multiLine:	Boolean indicating if the edit text field should be a multi-line text box. If false, you cannot add carriage returns in the text.
			//readonly:		Boolean indicating if the edit text box should be read only. The default is false.
			//password:		Boolean indicating if the edit text box should be for a password. The default value is false.
			//SpinEdit:		Boolean indicating if the edit box is a spin edit.

			//multiLine
			m_bMultiLine = false;
			bool? tempbool = null;
			// A missing property leaves the flag false. A read that fails stops the parse before
			// base.Parse runs.
			if (!TryParseBool(pObjPtr, "multiline", out tempbool))
			{
				return false;
			}
			else if (tempbool != null)
			{
				m_bMultiLine = (bool)tempbool;
			}

			//readonly
			m_bReadOnly = false;
			if (!TryParseBool(pObjPtr, "readonly", out tempbool))
			{
				return false;
			}
			else if (tempbool != null)
			{
				m_bReadOnly = (bool)tempbool;
			}

			//password
			m_bPassword = false;
			if (!TryParseBool(pObjPtr, "password", out tempbool))
			{
				return false;
			}
			else if (tempbool != null)
			{
				m_bPassword = (bool)tempbool;
			}

			//SpinEdit
			m_bSpin = false;
			if (!TryParseBool(pObjPtr, "SpinEdit", out tempbool))
			{
				return false;
			}
			else if (tempbool != null)
			{
				m_bSpin = (bool)tempbool;
			}

			return base.Parse(pObjPtr, pParentAlignment);
		}
		protected override Control ConstructControl()
		{
			if (m_bSpin)
			{
				//We are handling UpButton and DownButton and managing the text ourselves.
				//This is to handle empty values which should give an empty field and not parse back 0 like NumbericUpDown.
				NumericUpDownCustom m_oNumericUpDown = new NumericUpDownCustom();
				// The full Int32 range is allowed so that any integer a script loads is accepted.
				m_oNumericUpDown.Minimum = Int32.MinValue;
				m_oNumericUpDown.Maximum = Int32.MaxValue;
				m_oNumericUpDown.Value = 0;
				m_oNumericUpDown.Enter += m_oControl_Enter_NumericUpDown; 
				m_oNumericUpDown.Leave += m_oControl_Leave_NumericUpDown;
				return m_oNumericUpDown;
			}

			TextBox m_oTextBox = new TextBox();
			m_oTextBox.Text = string.Empty;
			m_oTextBox.Name = m_sID ?? string.Empty;
			m_oTextBox.Enter += m_oControl_Enter_TextBox;
			m_oTextBox.Leave += m_oControl_Leave_TextBox;
			if (m_bMultiLine)
			{
				m_oTextBox.Multiline = true;
				m_oTextBox.AcceptsReturn = true;
			}
			// Because of the else, readonly is not applied when password is set.
			if (m_bPassword)
			{
				m_oTextBox.UseSystemPasswordChar = true;
			}
			else if (m_bReadOnly)
			{
				m_oTextBox.ReadOnly = true;
			}
			return m_oTextBox;
		}

		/// <summary>
		/// The text is captured on focus, so the handler runs at most once per visit and only if
		/// the text differs when focus leaves.
		/// </summary>
		private void m_oControl_Enter_NumericUpDown(object sender, EventArgs e)
		{
			m_sLastValue = (sender as NumericUpDownCustom).GetText();
		}

		private void m_oControl_Leave_NumericUpDown(object sender, EventArgs e)
		{
			NumericUpDownCustom tempNumericUpDown = sender as NumericUpDownCustom;
			if (tempNumericUpDown.GetText() != m_sLastValue)
			{
				m_sLastValue = tempNumericUpDown.GetText();
				if (!string.IsNullOrEmpty(m_sID))
				{
					this.TryExecuteFunction(m_sID);
				}
			}
		}

		private void m_oControl_Enter_TextBox(object sender, EventArgs e)
		{
			m_sLastValue = (sender as TextBox).Text;
		}

		private void m_oControl_Leave_TextBox(object sender, EventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb.Text != m_sLastValue)
			{
				m_sLastValue = tb.Text;
				if (!string.IsNullOrEmpty(m_sID))
				{
					this.TryExecuteFunction(m_sID);
				}
			}
		}

		internal override bool Load(IntPtr pVal)
		{
			// Only string values are accepted, even for a spin edit; numeric text becomes the
			// number and anything else is shown as text.
			if (JavaScriptEngine.JSVAL_IS_STRING(pVal) == false)
			{
				return false;
			}
			IntPtr str = JavaScriptEngine.JSVAL_TO_STRING(pVal);
			string value = JavaScriptEngine.JS_GetStringBytes(str);
			if (m_bSpin)
			{
				(m_oControl as NumericUpDownCustom).SetText(value);
			}
			else
			{
				(m_oControl as TextBox).Text = value;
			}
			return true;
		}
		internal override bool TryStore(out IntPtr pVal)
		{
			string text;
			if (m_bSpin)
			{
				text = (m_oControl as NumericUpDownCustom).GetText();
			}
			else
			{
				text = (m_oControl as TextBox).Text;
			}
			// The value is always passed back as a string, so a spin edit returns "5" rather than
			// 5.
			IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(m_iCx, text);
			pVal = JavaScriptEngine.STRING_TO_JSVAL(str);
			return true;
		}

		private class NumericUpDownCustom : NumericUpDown
		{
			//If the number value is entered in our text box not to UpDown/DownButton they would be replaced by the NumericUpDown's Text from its Value
			//Spin edits should replace empty values with empty values
			private bool m_bCustomTextShown = false;
			private string m_CustomText = null;

			//Used to ignore our call to this.Text to stop double counting our internal m_CustomTextShown.
			private bool m_bInHandleSpin = false;

			public NumericUpDownCustom()
			{
				m_bCustomTextShown = false;
				m_CustomText = null;
				m_bInHandleSpin = false;
			}
			public override void UpButton()
			{
				// Pressing a spin button drops the custom text, so the number takes over from that
				// point.
				m_bCustomTextShown = false;
				m_CustomText = null;
				base.UpButton();
			}
			public override void DownButton()
			{
				m_bCustomTextShown = false;
				m_CustomText = null;
				base.DownButton();
			}

			public string GetText()
			{
				// Value is limited to the Int32 range, so ToInt32 cannot overflow.
				return m_bCustomTextShown ? m_CustomText : decimal.ToInt32(this.Value).ToString();
			}
			public void SetText(string pText)
			{
				int pVal;
				// Only text that parses as an Int32 becomes the numeric value; any other text is
				// kept verbatim, and the Value property is left as it was.
				if (Int32.TryParse(pText, out pVal))
				{
					m_bCustomTextShown = false;
					m_CustomText = null;
					this.Value = pVal;
				}
				else
				{
					m_bCustomTextShown = true;
					m_CustomText = pText;
					this.UpdateEditText();
				}
			}
			protected override void UpdateEditText()
			{
				// Setting Text below can call UpdateEditText again; this flag makes that inner
				// call return, so the custom text is not overwritten.
				if (m_bInHandleSpin)
					return;

				// The base update runs first, and then the custom text is written over the number
				// it shows.
				base.UpdateEditText();

				if (m_bCustomTextShown)
				{
					try
					{
						m_bInHandleSpin = true;
						this.Text = m_CustomText;
					}
					finally
					{
						m_bInHandleSpin = false;
					}
				}
			}
			// Text typed by the user replaces any custom text, so the typed value is kept.
			protected override void OnTextBoxTextChanged(object source, EventArgs e)
			{
				if (!ChangingText && !m_bInHandleSpin)
				{
					m_bCustomTextShown = false;
					m_CustomText = null;
				}
				base.OnTextBoxTextChanged(source, e);
			}
		}
	}
	internal class DialogGapElement : DialogControlElement
	{
		public DialogGapElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog) : base(cx, pMonObject, pDialog)
		{
		}
		protected override Control ConstructControl()
		{
			Panel m_oPanel = new Panel();
			m_oPanel.Name = m_sID ?? string.Empty;
			return m_oPanel;
		}
	}
	internal class DialogHierListBoxElement : DialogControlElement
	{
		public DialogHierListBoxElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog) : base(cx, pMonObject, pDialog)
		{
		}
		protected override Control ConstructControl()
		{
			TreeView m_oTreeView = new TreeView();
			m_oTreeView.Name = m_sID ?? string.Empty;
			m_oTreeView.BeforeSelect += M_oControl_BeforeSelect;
			m_oTreeView.AfterSelect += M_oControl_AfterSelect;
			return m_oTreeView;
		}
		private void M_oControl_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			//The onSelect function. The function receives a string that is either the current string
			//if it was just selected (not clicked) or previous string, replacing the new selection.
			//If the function is dismissed by the actuator (pressed the close window widget on the dialog), then the value is the current value.
			
			TreeView tree = sender as TreeView;
			TreeNode node = tree.SelectedNode;
			// A node's int Tag keeps the script's value, and its sign marks selection: positive
			// means selected and negative means not. Parent nodes have no Tag and are skipped.
			if (node != null && node.Tag is int)
			{
				int index = (int)node.Tag;//this tag should be an int since HierListBox elements are only set to ints
				if (index > 0)
				{
					// For example, a selected value of 3 becomes -3 here, so the handler sees the
					// previous item as no longer selected. A value of 0 never changes sign and so
					// never counts as selected.
					node.Tag = -index;//This node is being deselected. If it was positive make it negative to return the previous value.
				}
			}
		}
		private void M_oControl_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeView tree = sender as TreeView;
			TreeNode node = tree.SelectedNode;
			if (node != null && node.Tag is int)
			{
				int index = (int)node.Tag;//this tag should be an int since HierListBox elements are only set to ints
				// A negative Tag is turned positive, so -3 becomes 3 again once its node is the
				// selection.
				if(index < 0)
				{
					node.Tag = -index;//This node is being selected. make it positive to return the new value.
				}
			}
			// Unknown is the action for a selection made from code, such as the one made in Load;
			// only user selections run the script's handler.
			if (m_bLoading || e.Action == TreeViewAction.Unknown)
			{
				return;
			}
			if (!string.IsNullOrEmpty(m_sID))
			{
				this.TryExecuteFunction(m_sID);
			}
		}
		internal override bool Load(IntPtr pVal)
		{
			TreeView tree = (m_oControl as TreeView);
			tree.Nodes.Clear();
			
			try
			{
				tree.BeginUpdate();
				
				List<TreeNode> nodes;
				TreeNode selectedNode = null;
				if (LoadNodes(pVal, out nodes, ref selectedNode))
				{
					tree.Nodes.AddRange(nodes.ToArray());
					// When no value in the tree is positive, the first top-level node is shown as
					// selected, but its Tag is not made positive until AfterSelect runs.
					if (selectedNode == null && nodes.Count > 0)
						selectedNode = nodes[0];

					if (selectedNode != null)
						tree.SelectedNode = selectedNode;
				}
				else
				{
					return false;
				}

			}
			finally
			{
				// This runs on success and on failure, so drawing is always resumed after
				// BeginUpdate.
				tree.EndUpdate();
				
				//Set ExpandAll here since it requires the form be visible.
				tree.ExpandAll();
			}
			return true;
		}
		private bool LoadNodes(IntPtr pVal, out List<TreeNode> pNodes, ref TreeNode selectedNode)
		{
			pNodes = new List<TreeNode>();

			IntPtr obj = JavaScriptEngine.JSVAL_TO_OBJECT(pVal);
			IntPtr iEnum = JavaScriptEngine.JS_Enumerate(m_iCx, obj);
			// The id array holds its count as an Int32 at the start and the ids after it at
			// pointer-sized steps, so on a 64-bit process id 0 is read at offset 8.
			int nNodeCount = Marshal.ReadInt32(iEnum);
			for (int i = 0; i < nNodeCount; i++)
			{
				IntPtr str = IntPtr.Zero;
				IntPtr iValue = Marshal.ReadIntPtr(iEnum, IntPtr.Size * (i + 1));
				if (JavaScriptEngine.JS_IdToValue(m_iCx, iValue, ref str))
				{
					string key;
					if (JavaScriptEngine.JSVAL_IS_INT(str))
					{
						key = JavaScriptEngine.JSVAL_TO_INT(str).ToString();
					}
					else
					{
						IntPtr jsStr = JavaScriptEngine.JSVAL_TO_STRING(str);
						key = JavaScriptEngine.JS_GetStringBytes(jsStr);
					}

					// Property names that are integer ids are looked up by their decimal text, so
					// "0" finds element 0 of an array.
					JavaScriptEngine.JS_LookupUCProperty(m_iCx, obj, key, ref str);

					if (JavaScriptEngine.JSVAL_IS_INT(str))
					{
						int value = JavaScriptEngine.JSVAL_TO_INT(str);
						TreeNode node = new TreeNode(key);
						node.Tag = value;
						// Only the first positive value in enumeration order, including values
						// inside nested objects, is selected; later positive values are made
						// negative.
						if (selectedNode == null && value > 0)
						{
							selectedNode = node;
						}
						else if (value > 0)
						{
							node.Tag = -value;
						}
						pNodes.Add(node);
					}
					else if (JavaScriptEngine.JSVAL_IS_OBJECT(str))
					{
						IntPtr subObject = JavaScriptEngine.JSVAL_TO_OBJECT(str);
						List<TreeNode> nodeChildren;
						if (LoadNodes(subObject, out nodeChildren, ref selectedNode))
						{
							TreeNode node = new TreeNode(key, nodeChildren.ToArray());
							pNodes.Add(node);
						}
						else
						{
							JavaScriptEngine.JS_DestroyIdArray(m_iCx, iEnum);
							return false;
						}
					}
					else
					{
						// A value that is neither an int nor an object fails the whole load, and
						// the nodes read so far are dropped.
						JavaScriptEngine.JS_DestroyIdArray(m_iCx, iEnum);
						return false;
					}
				}
			}

			JavaScriptEngine.JS_DestroyIdArray(m_iCx, iEnum);
			return true;
		}
		internal override bool TryStore(out IntPtr pVal)
		{
			TreeView tree = (m_oControl as TreeView);

			IntPtr iObject = JavaScriptEngine.JS_NewObject(m_iCx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			pVal = JavaScriptEngine.OBJECT_TO_JSVAL(iObject);

			foreach (TreeNode node in tree.Nodes)
			{
				StoreNode(iObject, node);
			}
			return true;
		}
		private void StoreNode(IntPtr pNodeObj, TreeNode pNode)
		{
			IntPtr iValue;
			if (pNode.Tag is int)
			{
				iValue = JavaScriptEngine.INT_TO_JSVAL((int)pNode.Tag);
			}
			else
			{
				IntPtr nodeObject = JavaScriptEngine.JS_NewObject(m_iCx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
				iValue = JavaScriptEngine.OBJECT_TO_JSVAL(nodeObject);

				foreach (TreeNode node in pNode.Nodes)
				{
					StoreNode(nodeObject, node);
				}
			}

			// Node text is the property name, so siblings with the same text write one property
			// and the last one stored wins.
			JavaScriptEngine.JS_SetUCProperty(m_iCx, pNodeObj, pNode.Text, ref iValue);
		}
	}
	internal class DialogImageElement : DialogControlElement
	{
		private System.Drawing.Bitmap m_oBitmap = null;

		public DialogImageElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
		 : base(cx, pMonObject, pDialog)
		{
			m_oBitmap = null;
		}
		protected override Control ConstructControl()
		{
			Panel oPanel = new Panel();
			oPanel.Paint += m_oControl_Paint;
			return oPanel;
		}
		internal override void AttachForm(Form pForm)
		{
			base.AttachForm(pForm);
			// The bitmap lives as long as the form, not the panel, so it is released when the form
			// is disposed.
			pForm.Disposed += m_oBitmap_Disposed;
		}
		private void m_oBitmap_Disposed(object sender, EventArgs e)
		{
			if(m_oBitmap != null)
			{
				m_oBitmap.Dispose();
				m_oBitmap = null;
			}
		}
		internal override bool Load(IntPtr pVal)
		{
			IntPtr o = JavaScriptEngine.JSVAL_TO_OBJECT(pVal);
			if(JavaScriptEngine.JSVAL_IS_OBJECT(pVal) == false)
			{
				return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.TypeError);
			}
			int w = 0;
			int h = 0;
			IntPtr v = IntPtr.Zero;
			JavaScriptEngine.JS_LookupUCProperty(m_iCx, o, "width", ref v);
			if (JavaScriptEngine.JSVAL_IS_INT(v) == false)
			{
				return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.TypeError);
			}
			w = JavaScriptEngine.JSVAL_TO_INT(v);
			v = IntPtr.Zero;
			JavaScriptEngine.JS_LookupUCProperty(m_iCx, o, "height", ref v);
			if (JavaScriptEngine.JSVAL_IS_INT(v) == false)
			{
				return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.TypeError);
			}
			h = JavaScriptEngine.JSVAL_TO_INT(v);
			// A bitmap cannot have a side below one.
			if (w <= 0 || h <= 0)
			{
				return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.TypeError);
			}

			JavaScriptEngine.JS_LookupUCProperty(m_iCx, o, "read", ref v);
			if (JavaScriptEngine.JSVAL_IS_OBJECT(v) == false)
			{
				return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.TypeError);
			}

			// The read call is asked for 8 hex characters per pixel, so a 2 x 3 image needs 2 * 8
			// * 3 = 48 characters; any other length makes Load return false before the bitmap is
			// touched.
			int l = System.Convert.ToInt32(w * 8 * h);
			IntPtr rval = IntPtr.Zero;
			IntPtr pStackPtr = IntPtr.Zero;
			IntPtr pArgv = JavaScriptEngine.JS_PushArguments(m_iCx, ref pStackPtr, "o", JavaScriptEngine.INT_TO_JSVAL(l));
			JavaScriptEngine.JS_CallFunctionValue(m_iCx, o, v, 1, pArgv, ref rval);
			JavaScriptEngine.JS_PopArguments(m_iCx, pStackPtr);
			if (JavaScriptEngine.JSVAL_IS_STRING(rval) == false)
			{
				return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.TypeError);
			}

			IntPtr str = JavaScriptEngine.JSVAL_TO_STRING(rval);
			string data = JavaScriptEngine.JS_GetStringBytes(str);

			if (data.Length != l)
			{
				return false;
			}
			//m_oBitmap.SetPixel(); is too slow, so lets try Bitmap.LockBits()

			Bitmap newBitmap = new Bitmap(w, h, PixelFormat.Format32bppArgb);
			bool valid = true;

			System.Drawing.Imaging.BitmapData bmpData = newBitmap.LockBits(new Rectangle(0, 0, w, h), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			try
			{
				unsafe
				{
					for (int i = 0; i < h; ++i)
					{
						//Inside pScan0 are 
						//		4 byte per pixel 32bpp PixelFormat. 
						//		(int)w number of pixels.
						//		(int)bmpData.Stride bytes per row.
						byte* pRow = (byte*)((byte*)bmpData.Scan0 + i * bmpData.Stride);

						for (int j = 0; j < w; ++j)
						{
							//Each pixel is 8 hex characters, two per byte.
							int iStr = (i * w * 8) + (j * 8);

							//Move over to the proper pixel.
							int iPixel = j * 4;
							//The characters give alpha, red, green and blue in that order.
							//In memory a 32bpp ARGB pixel is stored as B|G|R|A.
							//Thus set pRow[iPixel + 3] to the Alpha,
							//then pRow[iPixel + 2] to the Red,
							//then pRow[iPixel + 1] to the Green,
							//and finally pRow[iPixel] to the Blue.

							pRow[iPixel + 3] = (Byte)System.Convert.ToByte(data.Substring(iStr, 2), 16);
							iStr = iStr + 2;
							pRow[iPixel + 2] = (Byte)System.Convert.ToByte(data.Substring(iStr, 2), 16);
							iStr = iStr + 2;
							pRow[iPixel + 1] = (Byte)System.Convert.ToByte(data.Substring(iStr, 2), 16);
							iStr = iStr + 2;
							pRow[iPixel] = (Byte)System.Convert.ToByte(data.Substring(iStr, 2), 16);
							iStr = iStr + 2;
						}
					}
				}
			}
			catch (FormatException)
			{
				valid = false;
			}
			catch (ArgumentException)
			{
				valid = false;
			}
			finally
			{
				newBitmap.UnlockBits(bmpData);
			}
			if (!valid)
			{
				newBitmap.Dispose();
				return false;
			}

			// The previous bitmap is disposed only once the new one is filled, so only one bitmap
			// per element is held; the form's Disposed handler frees the last one.
			if (m_oBitmap != null)
			{
				m_oBitmap.Dispose();
			}
			m_oBitmap = newBitmap;
			return true;
		}
		private void m_oControl_Paint(object sender, PaintEventArgs e)
		{
			if (m_oBitmap != null)
			{
				e.Graphics.DrawImage(m_oBitmap, System.Drawing.Point.Empty);
			}
		}
	}
	internal class DialogListBoxElement : DialogControlElement
	{
		public DialogListBoxElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog) : base(cx, pMonObject, pDialog)
		{
		}
		protected override Control ConstructControl()
		{
			ListBox m_oListBox = new ListBox();
			m_oListBox.Name = m_sID ?? string.Empty;
			m_oListBox.SelectedIndexChanged += m_oControl_SelectedIndexChanged;
			return m_oListBox;
		}
		private void m_oControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			ListBox lb = sender as ListBox;
			DialogListItem selectedItem = lb.SelectedItem as DialogListItem;
			// Every item but the selected one is made negative and the selected one positive, so
			// the stored object shows exactly one positive index. With no selection, every index
			// is negative or zero.
			foreach (DialogListItem item in lb.Items)
			{
				if (item == selectedItem)
				{
					//set this item to positive
					//This is the item that was selected now and it was not before.
					if (item.Index < 0)
					{
						item.Index = -item.Index;
					}
				}
				else
				{
					//set this item to negative
					//This is the item was not selected now and was before.
					if (item.Index > 0)
					{
						item.Index = -item.Index;
					}
				}
			}
			// The signs are updated even while loading, but the script's handler runs only for
			// changes made after loading.
			if (m_bLoading)
			{
				return;
			}
			if (!string.IsNullOrEmpty(m_sID))
			{
				this.TryExecuteFunction(m_sID);
			}
		}
		internal override bool Load(IntPtr pVal)
		{
			ListBox lb = (m_oControl as ListBox);
			lb.Items.Clear();
			DialogListItem selectedItem = null;
			lb.BeginUpdate();
			IntPtr obj = JavaScriptEngine.JSVAL_TO_OBJECT(pVal);
			IntPtr iEnum = JavaScriptEngine.JS_Enumerate(m_iCx, obj);

			int nCount = Marshal.ReadInt32(iEnum);
			for (int i = 0; i < nCount; i++)
			{
				IntPtr pVal2 = IntPtr.Zero;
				IntPtr iValue = Marshal.ReadIntPtr(iEnum, IntPtr.Size * (i + 1));
				if (JavaScriptEngine.JS_IdToValue(m_iCx, iValue, ref pVal2))
				{
					string key;
					if(JavaScriptEngine.JSVAL_IS_INT(pVal2))
					{
						key = JavaScriptEngine.JSVAL_TO_INT(pVal2).ToString();
					}
					else
					{
						IntPtr str = JavaScriptEngine.JSVAL_TO_STRING(pVal2);
						key = JavaScriptEngine.JS_GetStringBytes(str);
					}

					JavaScriptEngine.JS_LookupUCProperty(m_iCx, obj, key, ref pVal2);
					if (!JavaScriptEngine.JSVAL_IS_INT(pVal2))
					{
						lb.EndUpdate();
						JavaScriptEngine.JS_DestroyIdArray(m_iCx, iEnum);
						return false;
					}
					int index = JavaScriptEngine.JSVAL_TO_INT(pVal2);
					DialogListItem li = new DialogListItem(key, index);
					lb.Items.Add(li);
					// The first positive index picks the shown item; with none, nothing is
					// selected.
					if(selectedItem==null && index > 0)
					{
						selectedItem = li;
					}
				}
			}
			lb.EndUpdate();
			lb.SelectedItem = selectedItem;
			JavaScriptEngine.JS_DestroyIdArray(m_iCx, iEnum);
			return true;
		}
		internal override bool TryStore(out IntPtr pVal)
		{
			ListBox lb = (m_oControl as ListBox);
			
			IntPtr iObject = JavaScriptEngine.JS_NewObject(m_iCx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			pVal = JavaScriptEngine.OBJECT_TO_JSVAL(iObject);
			IntPtr iValue;
			foreach (DialogListItem item in lb.Items)
			{
				iValue = JavaScriptEngine.INT_TO_JSVAL(item.Index);
				// Item text is the property name, so duplicate texts collapse into one property
				// holding the last item's index.
				JavaScriptEngine.JS_SetUCProperty(m_iCx, iObject, item.Item, ref iValue);
			}
			return true;
		}
	}
	internal class DialogListItem
	{
		private string m_sItem;
		private int m_iIndex;
		public DialogListItem(string pItem, int pIndex)
		{
			m_sItem = pItem;
			m_iIndex = pIndex;
		}
		public string Item
		{
			get
			{
				return m_sItem;
			}
		}

		public int Index
		{
			get
			{
				return m_iIndex;
			}
			set
			{
				m_iIndex = value;
			}
		}
		public override string ToString()
		{
			return m_sItem;
		}
	}
	internal class DialogPopupElement : DialogControlElement
	{
		public DialogPopupElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog) : base(cx, pMonObject, pDialog)
		{
		}
		protected override Control ConstructControl()
		{
			ComboBox m_oComboBox = new ComboBox();
			m_oComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			m_oComboBox.Name = m_sID ?? string.Empty;
			m_oComboBox.SelectedIndexChanged += M_oComboBox_SelectedIndexChanged;
			return m_oComboBox;
		}

		private void M_oComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			DialogListItem selectedItem = cb.SelectedItem as DialogListItem;
			// This keeps the same sign rule as the list box: the selected item is positive and all
			// the others are negative.
			foreach (DialogListItem item in cb.Items)
			{
				if (item == selectedItem)
				{
					//set this item to positive
					//This is the item that was selected now and it was not before.
					if (item.Index < 0)
					{
						item.Index = -item.Index;
					}
				}
				else
				{
					//set this item to negative
					//This is the item was not selected now and was before.
					if (item.Index > 0)
					{
						item.Index = -item.Index;
					}
				}
			}
			if (m_bLoading)
			{
				return;
			}
			if (!string.IsNullOrEmpty(m_sID))
			{
				this.TryExecuteFunction(m_sID);
			}
		}

		internal override bool Load(IntPtr pVal)
		{
			ComboBox cb = (m_oControl as ComboBox);
			cb.Items.Clear();
			DialogListItem selectedItem = null;
			cb.BeginUpdate();
			IntPtr obj = JavaScriptEngine.JSVAL_TO_OBJECT(pVal);
			IntPtr iEnum = JavaScriptEngine.JS_Enumerate(m_iCx, obj);
			int nCount = Marshal.ReadInt32(iEnum);
			for (int i = 0; i < nCount; i++)
			{
				IntPtr pVal2 = IntPtr.Zero;
				IntPtr iValue = Marshal.ReadIntPtr(iEnum, IntPtr.Size * (i + 1));
				if (JavaScriptEngine.JS_IdToValue(m_iCx, iValue, ref pVal2))
				{
					string key;
					if (JavaScriptEngine.JSVAL_IS_INT(pVal2))
					{
						key = JavaScriptEngine.JSVAL_TO_INT(pVal2).ToString();
					}
					else
					{
						IntPtr str = JavaScriptEngine.JSVAL_TO_STRING(pVal2);
						key = JavaScriptEngine.JS_GetStringBytes(str);
					}

					JavaScriptEngine.JS_LookupUCProperty(m_iCx, obj, key, ref pVal2); if (!JavaScriptEngine.JSVAL_IS_INT(pVal2))
					{
						cb.EndUpdate();
						JavaScriptEngine.JS_DestroyIdArray(m_iCx, iEnum);
						return false;
					}

					int index = JavaScriptEngine.JSVAL_TO_INT(pVal2);
					DialogListItem li = new DialogListItem(key, index);
					// Items are added in the order the engine enumerates the object's properties.
					cb.Items.Add(li);
					if (selectedItem == null && index > 0)
					{
						selectedItem = li;
					}
				}
			}
			cb.EndUpdate();
			cb.SelectedItem = selectedItem;
			JavaScriptEngine.JS_DestroyIdArray(m_iCx, iEnum);
			return true;
		}
		internal override bool TryStore(out IntPtr pVal)
		{
			ComboBox cb = (m_oControl as ComboBox);
			IntPtr iObject = JavaScriptEngine.JS_NewObject(m_iCx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			pVal = JavaScriptEngine.OBJECT_TO_JSVAL(iObject);
			IntPtr iValue;
			foreach (DialogListItem item in cb.Items)
			{
				iValue = JavaScriptEngine.INT_TO_JSVAL(item.Index);
				JavaScriptEngine.JS_SetUCProperty(m_iCx, iObject, item.Item, ref iValue);
			}
			return true;
		}
	}
	internal class DialogRadioElement : DialogControlElement
	{
		private RadioButton m_oRadioButton;
		private string m_sGroupID;
		public DialogRadioElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog) : base(cx, pMonObject, pDialog)
		{
		}
		public bool Checked
		{
			get
			{
				return m_oRadioButton.Checked;
			}
			set
			{
				m_oRadioButton.Checked = value;
			}
		}
		public override bool Parse(IntPtr pObjPtr, ADialogElement.DialogAlignmentEnum? pParentAlignment)
		{
			IntPtr pPropGroupId = IntPtr.Zero;
			JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "group_id", ref pPropGroupId);
			if (JavaScriptEngine.JSVAL_IS_NULL(pPropGroupId) || JavaScriptEngine.JSVAL_IS_VOID(pPropGroupId))
			{
				m_sGroupID = string.Empty;
			}
			else 
			{
				if (JavaScriptEngine.JSVAL_IS_STRING(pPropGroupId) == false)
				{
					return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.TypeError);
				}

				IntPtr str = JavaScriptEngine.JS_ValueToString(m_iCx, pPropGroupId);
				m_sGroupID = JavaScriptEngine.JS_GetStringBytes(str);
			}

			// The radio is registered under its group id before the base parse runs. A missing or
			// null group_id puts it in the group with the empty id.
			m_oDialog.AddGroupedRadio(this, m_sGroupID);
			return base.Parse(pObjPtr, pParentAlignment);
		}
		protected override Control ConstructControl()
		{
			// Each button sits in its own panel, so Windows Forms does not uncheck the others for
			// it. The group's exclusivity is kept in M_oControl_CheckedChanged instead.
			Panel m_oPanel = new Panel();
			m_oRadioButton = new RadioButton();
			m_oRadioButton.Text = m_sName ?? string.Empty;
			m_oRadioButton.Name = m_sID ?? string.Empty;
			m_oRadioButton.CheckedChanged += M_oControl_CheckedChanged;
			// A fixed size here would make the preferred size used by layout come out as 0 by 0.
			m_oRadioButton.AutoSize = true;//Otherwise GetPreferredSize returns 0,0
			m_oPanel.Controls.Add(m_oRadioButton);
			m_oPanel.Size = m_oRadioButton.Size;
			m_oPanel.AutoSize = true;
			return m_oPanel;
		}
		internal override void AttachForm(Form pForm)
		{
			base.AttachForm(pForm);
			pForm.Load += pForm_Load;
		}
		private void pForm_Load(object sender, EventArgs e)
		{
			//Yet another issue with the RadioButton's dimensions need to be preserved.
			//Since the choice text is disabled the default size of the radio button does not account for its text.
			if (m_oRadioButton.Width < m_oRadioButton.PreferredSize.Width)
			{
				m_oRadioButton.Width = m_oRadioButton.PreferredSize.Width;
			}
		}
		protected override void SetWidth(int pWidth)
		{
			m_oRadioButton.AutoSize = false;
			Size s = m_oRadioButton.PreferredSize;
			// The width is never set below the width the text needs.
			if(s.Width > pWidth)
			{
				pWidth = s.Width;
			}
			m_oRadioButton.Width = pWidth;
		}
		protected override void SetHeight(int pHeight)
		{
			m_oRadioButton.AutoSize = false;
			m_oRadioButton.Height = pHeight;
		}
		private void M_oControl_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton rb = sender as RadioButton;

			// Unchecking only happens as a result of another radio being checked, so only the
			// newly checked radio acts for the group.
			if (!rb.Checked)
			{
				return;
			}

			List<DialogRadioElement> radios;
			if (m_oDialog.GetGroupedRadios(m_sGroupID, out radios))
			{
				foreach (DialogRadioElement radio in radios)
				{
					if (radio != this)
					{
						if (radio.Checked)
						{
							// Setting this to false raises that radio's CheckedChanged, which
							// returns at once because it is no longer checked.
							radio.Checked = false;
						}
					}
				}
			}
			if (!m_bLoading)
			{
				if (!string.IsNullOrEmpty(m_sID))
				{
					this.TryExecuteFunction(m_sID);
				}
			}
		}
		internal override bool Load(IntPtr pVal)
		{
			if (JavaScriptEngine.JSVAL_IS_BOOLEAN(pVal) == false)
			{
				return false;
			}
			// Setting Checked here raises CheckedChanged, which unchecks the others in the group;
			// the script's handler is skipped while loading.
			bool val = JavaScriptEngine.JSVAL_TO_BOOLEAN(pVal);
			m_oRadioButton.Checked = val;
			return true;
		}
		internal override bool TryStore(out IntPtr pVal)
		{
			pVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_oRadioButton.Checked);
			return true;
		}
	}
}
