/*
 * Implements the script-driven dialog controls for text and numeric entry, spacers, tree lists,
 * flat lists, drop-down lists, images and radio buttons, each wrapping one Windows Forms control.
 * Each element builds its control in ConstructControl, fills it from a JavaScript value in Load,
 * and turns its state back into a new JavaScript value in TryStore. User changes call
 * TryExecuteFunction with the element's ID. The list, drop-down and tree elements share one value
 * shape: an object whose property names are the item texts and whose integer values carry the
 * selection in their sign, positive for the selected item. Radio elements register with the owning
 * dialog under a group ID, so checking one unchecks the rest of its group.
 */
namespace Mirilix.Framework.JavaScript.ExecDialog
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Mirilix.JavaScript;
    using DradeZa.JavaScript;

    /// <summary>
    /// Edits one string, either in a TextBox or, when the SpinEdit option is set, in a numeric
    /// up-down box that can still show non-numeric text. The script callback runs only when focus
    /// leaves the control and the text differs from what it was on entry.
    /// </summary>
    internal class DialogEditTextElement : DialogControlElement
    {
        /// <summary>
        /// Text captured when the control gains focus; the Leave handlers compare against it to
        /// decide whether the script must be called.
        /// </summary>
        private string m_sCurText;
        private bool m_bSpinEdit;
        private bool m_bMultiline;
        private bool m_bReadOnly;
        private bool m_bPassword;

        public DialogEditTextElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
          : base(cx, pMonObject, pDialog)
        {
            m_sCurText = null;
        }

        /// <summary>
        /// Reads four optional boolean options before handing the object to the base parser. Each
        /// flag is first reset to false, a null result from TryParseBool leaves it false, and a
        /// false return aborts parsing at once. ConstructControl reads these flags, so they must be
        /// set before the control is built.
        /// </summary>
        public override bool Parse(IntPtr pObjPtr, ADialogElement.DialogAlignmentEnum? pParentAlignment)
        {
            m_bMultiline = false;
            bool? vTmp;
            if (!TryParseBool(pObjPtr, "multiline", out vTmp))
            {
                return false;
            }
            if (vTmp.HasValue)
            {
                m_bMultiline = vTmp.Value;
            }

            m_bReadOnly = false;
            if (!TryParseBool(pObjPtr, "readonly", out vTmp))
            {
                return false;
            }
            if (vTmp.HasValue)
            {
                m_bReadOnly = vTmp.Value;
            }

            m_bPassword = false;
            if (!TryParseBool(pObjPtr, "password", out vTmp))
            {
                return false;
            }
            if (vTmp.HasValue)
            {
                m_bPassword = vTmp.Value;
            }

            m_bSpinEdit = false;
            if (!TryParseBool(pObjPtr, "SpinEdit", out vTmp))
            {
                return false;
            }
            if (vTmp.HasValue)
            {
                m_bSpinEdit = vTmp.Value;
            }

            return base.Parse(pObjPtr, pParentAlignment);
        }

        /// <summary>
        /// Builds either the spin box or a TextBox from the parsed flags, and wires Enter and Leave
        /// so that a change is reported once per focus visit rather than on every keystroke.
        /// </summary>
        protected override Control ConstructControl()
        {
            if (m_bSpinEdit)
            {
                NumericUpDownCustom retNumeric = new NumericUpDownCustom();
                // The range is set to the full int range so that GetText can convert Value with
                // decimal.ToInt32 without overflow.
                retNumeric.Minimum = new decimal(int.MinValue);
                retNumeric.Maximum = new decimal(int.MaxValue);
                retNumeric.Value = new decimal(0);
                retNumeric.Enter += OnSpinEnter;
                retNumeric.Leave += OnSpinChanged;
                return retNumeric;
            }
            TextBox retText = new TextBox();
            retText.Text = string.Empty;
            retText.Name = m_sID ?? string.Empty;
            retText.Enter += OnTextEnter;
            retText.Leave += OnTextChanged;
            if (m_bMultiline)
            {
                retText.Multiline = true;
                retText.AcceptsReturn = true;
            }
            // Password takes precedence: when both password and readonly are set, the box is
            // masked but stays editable, because the read-only branch is an else.
            if (m_bPassword)
            {
                retText.UseSystemPasswordChar = true;
            }
            else if (m_bReadOnly)
            {
                retText.ReadOnly = true;
            }
            return retText;
        }

        /// <summary>
        /// Records the spin box's shown text, including any override text, so OnSpinChanged can
        /// tell whether the user changed it.
        /// </summary>
        private void OnSpinEnter(object sender, EventArgs e)
        {
            NumericUpDownCustom ctrl = sender as NumericUpDownCustom;
            m_sCurText = ctrl.GetText();
        }

        /// <summary>
        /// A NumericUpDown that can also display a string that is not a whole number. Such a string
        /// is kept as override text and shown in place of the numeric value until the user presses
        /// an arrow button, types, or SetText receives a number.
        /// </summary>
        private class NumericUpDownCustom : NumericUpDown
        {
            /// <summary>
            /// True while the override string, not Value, is what the box shows and returns.
            /// </summary>
            private bool m_bOverride;
            private string m_sOverrideValue;
            /// <summary>
            /// Guards against re-entry while UpdateEditText writes the override text, and keeps
            /// OnTextBoxTextChanged from treating that write as user input.
            /// </summary>
            private bool m_bUpdating;

            public NumericUpDownCustom()
              : base()
            {
                m_bOverride = false;
                m_sOverrideValue = null;
                m_bUpdating = false;
            }

            /// <summary>
            /// Arrow buttons step the numeric Value, so the override is dropped first and the box
            /// returns to showing the number.
            /// </summary>
            public override void UpButton()
            {
                m_bOverride = false;
                m_sOverrideValue = null;
                base.UpButton();
            }

            public override void DownButton()
            {
                m_bOverride = false;
                m_sOverrideValue = null;
                base.DownButton();
            }

            /// <summary>
            /// Returns the override string when one is active; otherwise Value converted to int,
            /// for example a Value of 42 gives "42".
            /// </summary>
            public string GetText()
            {
                if (m_bOverride)
                {
                    return m_sOverrideValue;
                }
                return decimal.ToInt32(Value).ToString();
            }

            /// <summary>
            /// A string that int.TryParse accepts sets Value and clears any override. Anything
            /// else, such as "abc" or "1.5", becomes the override text and is pushed into the edit
            /// box at once through UpdateEditText.
            /// </summary>
            public void SetText(string pText)
            {
                int vNumeric;
                if (int.TryParse(pText, out vNumeric))
                {
                    m_bOverride = false;
                    m_sOverrideValue = null;
                    Value = new decimal(vNumeric);
                }
                else
                {
                    m_bOverride = true;
                    m_sOverrideValue = pText;
                    UpdateEditText();
                }
            }

            /// <summary>
            /// The base method rewrites the edit text from Value, so when an override is active the
            /// override string is written over it afterwards. The m_bUpdating flag stops that
            /// second write from re-entering this method or clearing the override.
            /// </summary>
            protected override void UpdateEditText()
            {
                if (m_bUpdating)
                {
                    return;
                }
                base.UpdateEditText();
                if (m_bOverride)
                {
                    try
                    {
                        m_bUpdating = true;
                        Text = m_sOverrideValue;
                    }
                    finally
                    {
                        m_bUpdating = false;
                    }
                }
            }

            /// <summary>
            /// Text typed by the user replaces any override text, so the typed value is kept.
            /// </summary>
            protected override void OnTextBoxTextChanged(object source, EventArgs e)
            {
                // ChangingText is true while the base class sets the text itself, and m_bUpdating
                // is true while UpdateEditText writes the override; only a change outside both
                // counts as user typing.
                if (!ChangingText && !m_bUpdating)
                {
                    m_bOverride = false;
                    m_sOverrideValue = null;
                }
                base.OnTextBoxTextChanged(source, e);
            }
        }

        /// <summary>
        /// Runs on Leave, not on each value change. If the shown text differs from the text
        /// captured on Enter, it updates the capture and calls the script function named by the ID,
        /// when there is one.
        /// </summary>
        private void OnSpinChanged(object sender, EventArgs e)
        {
            NumericUpDownCustom ctrl = sender as NumericUpDownCustom;
            if (ctrl.GetText() != m_sCurText)
            {
                m_sCurText = ctrl.GetText();
                if (!string.IsNullOrEmpty(m_sID))
                {
                    TryExecuteFunction(m_sID);
                }
            }
        }

        /// <summary>
        /// Captures the TextBox text on focus for comparison in OnTextChanged.
        /// </summary>
        private void OnTextEnter(object sender, EventArgs e)
        {
            TextBox ctrl = sender as TextBox;
            m_sCurText = ctrl.Text;
        }

        /// <summary>
        /// Runs on Leave: the script is called once per focus visit, and only if the text really
        /// changed and the element has an ID.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            TextBox ctrl = sender as TextBox;
            if (ctrl.Text != m_sCurText)
            {
                m_sCurText = ctrl.Text;
                if (!string.IsNullOrEmpty(m_sID))
                {
                    TryExecuteFunction(m_sID);
                }
            }
        }

        /// <summary>
        /// Accepts only a JavaScript string and returns false for any other type, leaving the
        /// control unchanged. In spin mode the string goes through SetText, so non-numeric text is
        /// kept as override text rather than rejected.
        /// </summary>
        internal override bool Load(IntPtr pVal)
        {
            if (!JavaScriptEngine.JSVAL_IS_STRING(pVal))
            {
                return false;
            }

            IntPtr pStr = JavaScriptEngine.JSVAL_TO_STRING(pVal);
            string sTemp = JavaScriptEngine.JS_GetStringBytes(m_iCx, pStr);

            if (m_bSpinEdit)
            {
                (m_oControl as NumericUpDownCustom).SetText(sTemp);
            }
            else
            {
                (m_oControl as TextBox).Text = sTemp;
            }
            return true;
        }

        /// <summary>
        /// Always succeeds and returns a fresh JavaScript string copied from the shown text. In
        /// spin mode this is GetText, so an override string comes back unchanged and a number comes
        /// back in decimal form.
        /// </summary>
        internal override bool TryStore(out IntPtr pVal)
        {
            string sTemp;
            if (m_bSpinEdit)
            {
                sTemp = (m_oControl as NumericUpDownCustom).GetText();
            }
            else
            {
                sTemp = (m_oControl as TextBox).Text;
            }
            IntPtr pTemp = JavaScriptEngine.JS_NewUCStringCopyZ(m_iCx, sTemp);
            pVal = JavaScriptEngine.STRING_TO_JSVAL(pTemp);
            return true;
        }
    }

    /// <summary>
    /// An empty Panel that takes part in layout as a spacer, with no value to load or store.
    /// </summary>
    internal class DialogGapElement : DialogControlElement
    {
        public DialogGapElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
          : base(cx, pMonObject, pDialog)
        {
        }

        protected override Control ConstructControl()
        {
            Panel retControl = new Panel();
            retControl.Name = m_sID ?? string.Empty;
            return retControl;
        }
    }

    /// <summary>
    /// Shows a nested JavaScript object as a TreeView. Integer properties become leaf nodes whose
    /// Tag holds the value, and object properties become group nodes with no Tag. Only the selected
    /// leaf keeps a positive Tag; the select handlers flip signs as the selection moves.
    /// </summary>
    internal class DialogHierListBoxElement : DialogControlElement
    {
        public DialogHierListBoxElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
          : base(cx, pMonObject, pDialog)
        {
        }

        protected override Control ConstructControl()
        {
            TreeView retControl = new TreeView();
            retControl.Name = m_sID ?? string.Empty;
            retControl.BeforeSelect += OnBeforeSelect;
            retControl.AfterSelect += OnAfterSelect;
            return retControl;
        }

        /// <summary>
        /// Before the selection moves, the leaf that is still selected has its positive Tag
        /// negated, marking it as no longer selected. Group nodes have no int Tag and are skipped.
        /// </summary>
        private void OnBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            TreeView vCtrl = sender as TreeView;
            TreeNode vCurrentNode = vCtrl.SelectedNode;
            if (vCurrentNode != null && vCurrentNode.Tag is int)
            {
                int vIndex = (int)vCurrentNode.Tag;
                if (vIndex > 0)
                {
                    vCurrentNode.Tag = -vIndex;
                }
            }
        }

        /// <summary>
        /// SelectedNode is now the new node, so a negative leaf Tag is made positive again. The
        /// script is then called only for user-driven selections: programmatic changes such as
        /// setting SelectedNode in Load report TreeViewAction.Unknown and return early, as do
        /// changes while loading.
        /// </summary>
        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeView vCtrl = sender as TreeView;
            TreeNode vCurrentNode = vCtrl.SelectedNode;
            if (vCurrentNode != null && vCurrentNode.Tag is int)
            {
                int vIndex = (int)vCurrentNode.Tag;
                if (vIndex < 0)
                {
                    vCurrentNode.Tag = -vIndex;
                }
            }

            if ((m_bLoading) || (e.Action == TreeViewAction.Unknown))
            {
                return;
            }
            if (!string.IsNullOrEmpty(m_sID))
            {
                TryExecuteFunction(m_sID);
            }
        }

        /// <summary>
        /// Rebuilds the tree from the object. If no leaf in it is positive, the first top-level
        /// node is selected. EndUpdate and ExpandAll run in the finally block, so they also run
        /// when parsing fails and the method returns false with the tree left empty.
        /// </summary>
        internal override bool Load(IntPtr pVal)
        {
            TreeView vCtrl = (m_oControl as TreeView);
            vCtrl.Nodes.Clear();
            try
            {
                vCtrl.BeginUpdate();
                List<TreeNode> vNewNodes;
                TreeNode vSelectedNode = null;
                if (!ParseNode(pVal, out vNewNodes, ref vSelectedNode))
                {
                    return false;
                }
                vCtrl.Nodes.AddRange(vNewNodes.ToArray());
                // Without a positive leaf, the first top-level node is selected; if that node is a
                // group, no Tag turns positive, so TryStore writes every leaf with a non-positive
                // value.
                if (vSelectedNode == null && vNewNodes.Count > 0)
                {
                    vSelectedNode = vNewNodes[0];
                }
                if (vSelectedNode != null)
                {
                    vCtrl.SelectedNode = vSelectedNode;
                }
            }
            finally
            {
                vCtrl.EndUpdate();
                vCtrl.ExpandAll();
            }
            return true;
        }

        /// <summary>
        /// Walks the object's own enumerable properties in JS_Enumerate order and builds one node
        /// per property. pSelected is shared across the recursion, so only the first positive leaf
        /// met depth-first stays positive; later positive leaves are negated here. Any value that
        /// is neither an int nor an object aborts the whole parse with false after the id array is
        /// freed.
        /// </summary>
        private bool ParseNode(IntPtr pObj, out List<TreeNode> pNodes, ref TreeNode pSelected)
        {
            pNodes = new List<TreeNode>();
            IntPtr pValue = JavaScriptEngine.JSVAL_TO_OBJECT(pObj);

            IntPtr pEnum = JavaScriptEngine.JS_Enumerate(m_iCx, pValue);
            // The id array starts with an Int32 count, and the ids follow at pointer-sized offsets
            // starting one pointer in, which is why element i is read at IntPtr.Size * (i + 1); on
            // a 64-bit process the first id is at offset 8.
            int vNumElements = Marshal.ReadInt32(pEnum);

            for (int i = 0; i < vNumElements; i++)
            {
                // A scratch slot is allocated per property to receive the id converted to a jsval,
                // and it is freed in the finally block on every path.
                IntPtr pIndex = Marshal.ReadIntPtr(pEnum, IntPtr.Size * (i + 1));
                IntPtr pValIndex = Marshal.AllocHGlobal(IntPtr.Size);

                try
                {
                    if (JavaScriptEngine.JS_IdToValue(m_iCx, pIndex, pValIndex))
                    {
                        string sIndex;
                        // Integer ids, as in arrays, are turned into their decimal text so that
                        // the property lookup and the node text both use a string name.
                        if (JavaScriptEngine.JSVAL_IS_INT(pValIndex))
                        {
                            sIndex = JavaScriptEngine.JSVAL_TO_INT(pValIndex).ToString();
                        }
                        else
                        {
                            IntPtr pIndexStr = JavaScriptEngine.JSVAL_TO_STRING(pValIndex);
                            sIndex = JavaScriptEngine.JS_GetStringBytes(m_iCx, pIndexStr);
                        }

                        IntPtr pValItem = IntPtr.Zero;
                        JavaScriptEngine.JS_LookupUCProperty(m_iCx, pValue, sIndex, ref pValItem);
                        // check if INT
                        if (JavaScriptEngine.JSVAL_IS_INT(pValItem))
                        {
                            int val = JavaScriptEngine.JSVAL_TO_INT(pValItem);
                            TreeNode vTreeNode = new TreeNode(sIndex);
                            vTreeNode.Tag = val;

                            // With values { a: 1, b: 2 }, node a becomes the selected node and
                            // keeps Tag 1, while b is stored as Tag -2. A value of zero has no
                            // sign to flip, so it stays zero either way.
                            if ((pSelected == null) && (val > 0))
                            {
                                pSelected = vTreeNode;
                            }
                            else if (val > 0)
                            {
                                vTreeNode.Tag = -val;
                            }
                            pNodes.Add(vTreeNode);
                        }
                        // check if object
                        else if (JavaScriptEngine.JSVAL_IS_OBJECT(pValItem))
                        {
                            IntPtr pGroup = JavaScriptEngine.JSVAL_TO_OBJECT(pValItem);
                            List<TreeNode> vList;
                            if (!ParseNode(pGroup, out vList, ref pSelected))
                            {
                                JavaScriptEngine.JS_DestroyIdArray(m_iCx, pEnum);
                                return false;
                            }
                            // A group node is created with no Tag, which is how StoreNode later
                            // tells groups apart from leaves.
                            TreeNode vTreeNode = new TreeNode(sIndex, vList.ToArray());
                            pNodes.Add(vTreeNode);
                        }
                        else
                        {
                            JavaScriptEngine.JS_DestroyIdArray(m_iCx, pEnum);
                            return false;
                        }
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(pValIndex);
                }
            }

            JavaScriptEngine.JS_DestroyIdArray(m_iCx, pEnum);
            return true;
        }

        /// <summary>
        /// Builds a new object whose shape mirrors the tree: each top-level node becomes a property
        /// named by its text.
        /// </summary>
        internal override bool TryStore(out IntPtr pVal)
        {
            TreeView vCtrl = (m_oControl as TreeView);
            IntPtr pTemp = JavaScriptEngine.JS_NewObject(m_iCx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            pVal = JavaScriptEngine.OBJECT_TO_JSVAL(pTemp);

            foreach (TreeNode vNode in vCtrl.Nodes)
            {
                StoreNode(pTemp, vNode);
            }

            return true;
        }

        /// <summary>
        /// A node with an int Tag is written as that integer, so its sign carries the current
        /// selection. Any other node becomes a nested object filled recursively from its children.
        /// Two sibling nodes with the same text write the same property name, and the later one
        /// overwrites the earlier.
        /// </summary>
        private void StoreNode(IntPtr pObj, TreeNode pNode)
        {
            IntPtr pVal;
            if (pNode.Tag is int)
            {
                pVal = JavaScriptEngine.INT_TO_JSVAL((int)pNode.Tag);
            }
            else
            {
                IntPtr pTemp = JavaScriptEngine.JS_NewObject(m_iCx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                pVal = JavaScriptEngine.OBJECT_TO_JSVAL(pTemp);
                foreach (TreeNode vNode in pNode.Nodes)
                {
                    StoreNode(pTemp, vNode);
                }
            }
            JavaScriptEngine.JS_SetUCProperty(m_iCx, pObj, pNode.Text, pVal);
        }
    }

    /// <summary>
    /// Shows a bitmap that a script supplies as hex text. The object passed to Load gives the pixel
    /// size and a read function that returns the pixels. The bitmap is drawn unscaled at the
    /// panel's top-left corner and disposed when the owning form is disposed.
    /// </summary>
    internal class DialogImageElement : DialogControlElement
    {
        /// <summary>
        /// The bitmap currently shown. It is replaced only after a new one decodes fully, and it is
        /// disposed when the form is disposed.
        /// </summary>
        private Bitmap m_objBitmap;

        public DialogImageElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
          : base(cx, pMonObject, pDialog)
        {
            m_objBitmap = null;
        }

        protected override Control ConstructControl()
        {
            Panel retControl = new Panel();
            retControl.Paint += OnPaint;
            return retControl;
        }

        /// <summary>
        /// The form's Disposed event is the only place the bitmap is released on shutdown, so this
        /// hook must stay after the base attachment.
        /// </summary>
        internal override void AttachForm(Form pForm)
        {
            base.AttachForm(pForm);
            pForm.Disposed += new EventHandler(OnDisposed);
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            if (m_objBitmap != null)
            {
                m_objBitmap.Dispose();
                m_objBitmap = null;
            }
        }

        /// <summary>
        /// Requires integer width and height properties and a read property, then calls read with
        /// the expected length and requires a string of exactly that length. Type errors raise a
        /// script error through ThrowError, while a wrong length or bad hex returns plain false. In
        /// every failure case the previous bitmap stays shown.
        /// </summary>
        internal override bool Load(IntPtr pVal)
        {
            IntPtr pObj = JavaScriptEngine.JSVAL_TO_OBJECT(pVal);
            if (!JavaScriptEngine.JSVAL_IS_OBJECT(pVal))
            {
                return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.kInvalidObjectError);
            }

            int vWidth = 0, vHeight = 0;
            IntPtr pProp = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObj, "width", ref pProp);
            if (!JavaScriptEngine.JSVAL_IS_INT(pProp))
            {
                return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.kInvalidObjectError);
            }
            vWidth = JavaScriptEngine.JSVAL_TO_INT(pProp);

            pProp = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObj, "height", ref pProp);
            if (!JavaScriptEngine.JSVAL_IS_INT(pProp))
            {
                return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.kInvalidObjectError);
            }
            vHeight = JavaScriptEngine.JSVAL_TO_INT(pProp);

            pProp = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObj, "read", ref pProp);
            if (!JavaScriptEngine.JSVAL_IS_OBJECT(pProp))
            {
                return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.kInvalidObjectError);
            }

            // Sizes below one are rejected before the byte count is computed, since a bitmap
            // cannot have a zero side and a negative width times a negative height would give a
            // positive count.
            if (vWidth <= 0 || vHeight <= 0)
            {
                return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.kInvalidObjectError);
            }

            // Each pixel takes eight hex characters, two per channel. The product is computed in
            // long so that large sizes cannot wrap: 3 by 2 pixels needs 48 characters, while 20000
            // by 20000 would need 3,200,000,000 and is rejected as above int.MaxValue.
            long vNumBytesLong = (long)vWidth * 8 * vHeight;
            if (vNumBytesLong > int.MaxValue)
            {
                return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.kInvalidObjectError);
            }

            int vNumBytes = (int)vNumBytesLong;
            IntPtr pNumBytes = JavaScriptEngine.INT_TO_JSVAL(vNumBytes);

            IntPtr pStr = Marshal.AllocHGlobal(IntPtr.Size);
            // The read function receives the character count as its single argument, and its
            // return value is written into the allocated slot, which is freed on both paths below.
            JavaScriptEngine.JS_CallFunctionValue(m_iCx, pObj, pProp, 1, pNumBytes, pStr);
            if (!JavaScriptEngine.JSVAL_IS_STRING(pStr))
            {
                Marshal.FreeHGlobal(pStr);
                return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.kInvalidObjectError);
            }

            IntPtr pStrVal = JavaScriptEngine.JSVAL_TO_STRING(pStr);
            string sTemp = JavaScriptEngine.JS_GetStringBytes(m_iCx, pStrVal);
            Marshal.FreeHGlobal(pStr);

            if (sTemp.Length != vNumBytes)
            {
                return false;
            }

            // Format32bppArgb is laid out in memory as blue, green, red and alpha, so within each
            // row pixel j occupies bytes 4j to 4j+3 and Stride gives the step from one row to the
            // next.
            Bitmap vNewBitmap = new Bitmap(vWidth, vHeight, PixelFormat.Format32bppArgb);
            BitmapData vData = vNewBitmap.LockBits(new Rectangle(0, 0, vWidth, vHeight), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            bool vValid = true;
            try
            {
                unsafe
                {
                    for (int i = 0; i < vHeight; i++)
                    {
                        byte* vRow = (byte*)vData.Scan0 + (i * vData.Stride);
                        for (int j = 0; j < vWidth; j++)
                        {
                            // The source string is tightly packed with no row padding: for width
                            // 3, the pixel at row 1, column 2 starts at character 1*3*8 + 2*8 =
                            // 40.
                            int vIndexTemp = i * vWidth * 8 + j * 8;
                            int vIndexRes = j * 4;

                            // Each pixel's characters are read as alpha, red, green, blue and
                            // written to byte offsets 3, 2, 1, 0. A non-hex pair makes
                            // Convert.ToByte throw FormatException, which marks the image invalid.
                            vRow[vIndexRes + 3] = Convert.ToByte(sTemp.Substring(vIndexTemp, 2), 16);
                            vIndexTemp += 2;
                            vRow[vIndexRes + 2] = Convert.ToByte(sTemp.Substring(vIndexTemp, 2), 16);
                            vIndexTemp += 2;
                            vRow[vIndexRes + 1] = Convert.ToByte(sTemp.Substring(vIndexTemp, 2), 16);
                            vIndexTemp += 2;
                            vRow[vIndexRes + 0] = Convert.ToByte(sTemp.Substring(vIndexTemp, 2), 16);
                            vIndexTemp += 2;
                        }
                    }
                }
            }
            catch (FormatException)
            {
                vValid = false;
            }
            catch (ArgumentException)
            {
                vValid = false;
            }
            finally
            {
                vNewBitmap.UnlockBits(vData);
            }
            // UnlockBits has already run in the finally block, so the bitmap that failed to decode
            // can be disposed safely here.
            if (!vValid)
            {
                vNewBitmap.Dispose();
                return false;
            }

            // The old bitmap is disposed only now, after the new one is complete, so a failed Load
            // never leaves the panel without an image.
            if (m_objBitmap != null)
            {
                m_objBitmap.Dispose();
                m_objBitmap = null;
            }
            m_objBitmap = vNewBitmap;

            return true;
        }

        /// <summary>
        /// Draws at the panel origin at the bitmap's own size; nothing here invalidates the panel
        /// after Load, so a new image shows on the next repaint.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
            if (m_objBitmap != null)
            {
                e.Graphics.DrawImage(m_objBitmap, Point.Empty);
            }
        }
    }

    /// <summary>
    /// Shows a flat JavaScript object as a ListBox of DialogListItem entries, one per integer
    /// property, with the selected item marked by a positive value.
    /// </summary>
    internal class DialogListBoxElement : DialogControlElement
    {
        public DialogListBoxElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
          : base(cx, pMonObject, pDialog)
        {
        }

        protected override Control ConstructControl()
        {
            ListBox retControl = new ListBox();
            retControl.Name = m_sID ?? string.Empty;
            retControl.SelectedIndexChanged += OnIndexChanged;
            return retControl;
        }

        /// <summary>
        /// Keeps the sign rule in step with the selection: the selected item is made positive and
        /// every other positive item is negated. This runs even while loading, and only the script
        /// call is suppressed then.
        /// </summary>
        private void OnIndexChanged(object sender, EventArgs e)
        {
            ListBox vCtrl = sender as ListBox;
            DialogListItem vCurrentNode = vCtrl.SelectedItem as DialogListItem;
            foreach (DialogListItem vNode in vCtrl.Items)
            {
                if (vNode == vCurrentNode)
                {
                    if (vNode.Index < 0)
                    {
                        vNode.Index = -vNode.Index;
                    }
                    continue;
                }
                else if (vNode.Index > 0)
                {
                    vNode.Index = -vNode.Index;
                }
            }

            if (m_bLoading)
            {
                return;
            }
            if (!string.IsNullOrEmpty(m_sID))
            {
                TryExecuteFunction(m_sID);
            }
        }

        /// <summary>
        /// Fills the list in JS_Enumerate order and selects the first item with a positive value,
        /// or nothing if none is positive. A non-integer value stops the fill and returns false,
        /// leaving the items added so far in the list. Setting SelectedItem raises the index-change
        /// handler, which negates any other positive values.
        /// </summary>
        internal override bool Load(IntPtr pVal)
        {
            ListBox vCtrl = (m_oControl as ListBox);
            vCtrl.Items.Clear();
            DialogListItem pSelected = null;
            vCtrl.BeginUpdate();
            IntPtr pValue = JavaScriptEngine.JSVAL_TO_OBJECT(pVal);

            IntPtr pEnum = JavaScriptEngine.JS_Enumerate(m_iCx, pValue);
            int vNumElements = Marshal.ReadInt32(pEnum);
            for (int i = 0; i < vNumElements; i++)
            {
                IntPtr pIndex = Marshal.ReadIntPtr(pEnum, IntPtr.Size * (i + 1));
                IntPtr pValIndex = Marshal.AllocHGlobal(IntPtr.Size);
                try
                {
                    if (JavaScriptEngine.JS_IdToValue(m_iCx, pIndex, pValIndex))
                    {
                        string sIndex;
                        if (JavaScriptEngine.JSVAL_IS_INT(pValIndex))
                        {
                            sIndex = JavaScriptEngine.JSVAL_TO_INT(pValIndex).ToString();
                        }
                        else
                        {
                            IntPtr pIndexStr = JavaScriptEngine.JSVAL_TO_STRING(pValIndex);
                            sIndex = JavaScriptEngine.JS_GetStringBytes(m_iCx, pIndexStr);
                        }

                        IntPtr pValItem = IntPtr.Zero;
                        JavaScriptEngine.JS_LookupUCProperty(m_iCx, pValue, sIndex, ref pValItem);
                        if (!JavaScriptEngine.JSVAL_IS_INT(pValItem))
                        {
                            vCtrl.EndUpdate();
                            JavaScriptEngine.JS_DestroyIdArray(m_iCx, pEnum);
                            return false;
                        }
                        int vIndex = JavaScriptEngine.JSVAL_TO_INT(pValItem);
                        DialogListItem vItem = new DialogListItem(sIndex, vIndex);
                        vCtrl.Items.Add(vItem);
                        if ((pSelected == null) && (vIndex > 0))
                        {
                            pSelected = vItem;
                        }
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(pValIndex);
                }
            }
            vCtrl.EndUpdate();
            // Assigning null clears the selection, so an object with no positive value loads with
            // nothing selected.
            vCtrl.SelectedItem = pSelected;

            JavaScriptEngine.JS_DestroyIdArray(m_iCx, pEnum);
            return true;
        }

        /// <summary>
        /// Writes each item back as a property of a new object, named by the item text with its
        /// signed value, so a script reads the selection from whichever value is positive.
        /// </summary>
        internal override bool TryStore(out IntPtr pVal)
        {
            ListBox vCtrl = (m_oControl as ListBox);

            IntPtr pTemp = JavaScriptEngine.JS_NewObject(m_iCx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            pVal = JavaScriptEngine.OBJECT_TO_JSVAL(pTemp);

            foreach (DialogListItem vNode in vCtrl.Items)
            {
                IntPtr pInt = JavaScriptEngine.INT_TO_JSVAL(vNode.Index);
                JavaScriptEngine.JS_SetUCProperty(m_iCx, pTemp, vNode.Item, pInt);
            }

            return true;
        }
    }

    /// <summary>
    /// One entry of a list or drop-down: the property name shown to the user and the signed integer
    /// value written back by TryStore.
    /// </summary>
    internal class DialogListItem
    {
        string m_sItem;
        int m_iIndex;

        public DialogListItem(string pItem, int pIndex)
        {
            m_sItem = pItem;
            m_iIndex = pIndex;
        }

        public string Item
        {
            get { return m_sItem; }
        }

        /// <summary>
        /// Settable because the selection handlers flip its sign in place as the selection moves.
        /// </summary>
        public int Index
        {
            get { return m_iIndex; }
            set { m_iIndex = value; }
        }

        /// <summary>
        /// ListBox and ComboBox display items through ToString, so this makes the property name the
        /// visible text.
        /// </summary>
        public override string ToString()
        {
            return m_sItem;
        }
    }

    /// <summary>
    /// The drop-down counterpart of the list element, backed by a ComboBox; it loads, marks
    /// selection and stores values by the same sign rule.
    /// </summary>
    internal class DialogPopupElement : DialogControlElement
    {
        public DialogPopupElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
          : base(cx, pMonObject, pDialog)
        {
        }

        protected override Control ConstructControl()
        {
            ComboBox retControl = new ComboBox();
            // DropDownList limits the ComboBox to its items, so the selected entry always
            // corresponds to a DialogListItem.
            retControl.DropDownStyle = ComboBoxStyle.DropDownList;
            retControl.Name = m_sID ?? string.Empty;
            retControl.SelectedIndexChanged += OnIndexChanged;
            return retControl;
        }

        /// <summary>
        /// Flips value signs so that only the newly selected item is positive, then calls the
        /// script unless loading or the element has no ID.
        /// </summary>
        private void OnIndexChanged(object sender, EventArgs e)
        {
            ComboBox vCtrl = sender as ComboBox;
            DialogListItem vCurrentNode = vCtrl.SelectedItem as DialogListItem;
            foreach (DialogListItem vNode in vCtrl.Items)
            {
                if (vNode == vCurrentNode)
                {
                    if (vNode.Index < 0)
                    {
                        vNode.Index = -vNode.Index;
                    }
                    continue;
                }
                else if (vNode.Index > 0)
                {
                    vNode.Index = -vNode.Index;
                }
            }

            if (m_bLoading)
            {
                return;
            }
            if (!string.IsNullOrEmpty(m_sID))
            {
                TryExecuteFunction(m_sID);
            }
        }

        /// <summary>
        /// Same fill rules as the list element: enumeration order, first positive value selected,
        /// and a non-integer value returns false, keeping the items added before it.
        /// </summary>
        internal override bool Load(IntPtr pVal)
        {
            ComboBox vCtrl = (m_oControl as ComboBox);
            vCtrl.Items.Clear();
            DialogListItem pSelected = null;
            vCtrl.BeginUpdate();
            IntPtr pValue = JavaScriptEngine.JSVAL_TO_OBJECT(pVal);

            IntPtr pEnum = JavaScriptEngine.JS_Enumerate(m_iCx, pValue);
            int vNumElements = Marshal.ReadInt32(pEnum);
            for (int i = 0; i < vNumElements; i++)
            {
                IntPtr pIndex = Marshal.ReadIntPtr(pEnum, IntPtr.Size * (i + 1));
                IntPtr pValIndex = Marshal.AllocHGlobal(IntPtr.Size);
                try
                {
                    if (JavaScriptEngine.JS_IdToValue(m_iCx, pIndex, pValIndex))
                    {
                        string sIndex;
                        if (JavaScriptEngine.JSVAL_IS_INT(pValIndex))
                        {
                            sIndex = JavaScriptEngine.JSVAL_TO_INT(pValIndex).ToString();
                        }
                        else
                        {
                            IntPtr pIndexStr = JavaScriptEngine.JSVAL_TO_STRING(pValIndex);
                            sIndex = JavaScriptEngine.JS_GetStringBytes(m_iCx, pIndexStr);
                        }

                        IntPtr pValItem = IntPtr.Zero;
                        JavaScriptEngine.JS_LookupUCProperty(m_iCx, pValue, sIndex, ref pValItem);
                        if (!JavaScriptEngine.JSVAL_IS_INT(pValItem))
                        {
                            vCtrl.EndUpdate();
                            JavaScriptEngine.JS_DestroyIdArray(m_iCx, pEnum);
                            return false;
                        }
                        int vIndex = JavaScriptEngine.JSVAL_TO_INT(pValItem);
                        DialogListItem vItem = new DialogListItem(sIndex, vIndex);
                        vCtrl.Items.Add(vItem);
                        if ((pSelected == null) && (vIndex > 0))
                        {
                            pSelected = vItem;
                        }
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(pValIndex);
                }
            }
            vCtrl.EndUpdate();
            vCtrl.SelectedItem = pSelected;

            JavaScriptEngine.JS_DestroyIdArray(m_iCx, pEnum);
            return true;
        }

        internal override bool TryStore(out IntPtr pVal)
        {
            ComboBox vCtrl = (m_oControl as ComboBox);

            IntPtr pTemp = JavaScriptEngine.JS_NewObject(m_iCx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            pVal = JavaScriptEngine.OBJECT_TO_JSVAL(pTemp);

            foreach (DialogListItem vNode in vCtrl.Items)
            {
                IntPtr pInt = JavaScriptEngine.INT_TO_JSVAL(vNode.Index);
                JavaScriptEngine.JS_SetUCProperty(m_iCx, pTemp, vNode.Item, pInt);
            }

            return true;
        }
    }

    /// <summary>
    /// A radio button placed inside its own Panel. Because of that, Windows Forms does not make it
    /// exclusive with its siblings, and the exclusion is done by hand through the group registered
    /// with the dialog.
    /// </summary>
    internal class DialogRadioElement : DialogControlElement
    {
        private RadioButton m_oRadio;
        /// <summary>
        /// The group key registered with the dialog; an absent or null group_id gives the empty
        /// string, so all such radios share one group.
        /// </summary>
        private string m_sGroupID;

        public DialogRadioElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
          : base(cx, pMonObject, pDialog)
        {
        }

        public bool Checked
        {
            get
            {
                return m_oRadio.Checked;
            }
            set
            {
                m_oRadio.Checked = value;
            }
        }

        /// <summary>
        /// Reads group_id, which must be a string when present or a script error is raised, and
        /// registers this element with the dialog under it before the base parse runs.
        /// </summary>
        public override bool Parse(IntPtr pObjPtr, ADialogElement.DialogAlignmentEnum? pParentAlignment)
        {
            IntPtr pPropVal = IntPtr.Zero;
            JavaScriptEngine.JS_LookupUCProperty(m_iCx, pObjPtr, "group_id", ref pPropVal);
            if (JavaScriptEngine.JSVAL_IS_NULL(pPropVal) || JavaScriptEngine.JSVAL_IS_VOID(pPropVal))
            {
                m_sGroupID = string.Empty;
            }
            else
            {
                if (!JavaScriptEngine.JSVAL_IS_STRING(pPropVal))
                {
                    return JSObject.ThrowError(m_iCx, JSObject.JSErrorEnum.kInvalidObjectError);
                }
                IntPtr pStr = JavaScriptEngine.JS_ValueToString(m_iCx, pPropVal);
                m_sGroupID = JavaScriptEngine.JS_GetStringBytes(m_iCx, pStr);
            }

            m_oDialog._RegisterRadioElement(this, m_sGroupID);

            return base.Parse(pObjPtr, pParentAlignment);
        }

        /// <summary>
        /// The panel sizes itself around the auto-sized radio so that the layout sees the radio's
        /// natural size.
        /// </summary>
        protected override Control ConstructControl()
        {
            Panel retPanel = new Panel();
            m_oRadio = new RadioButton();
            m_oRadio.Text = m_sName ?? string.Empty;
            m_oRadio.Name = m_sID ?? string.Empty;
            m_oRadio.CheckedChanged += OnRadioChanged;
            m_oRadio.AutoSize = true;
            retPanel.Controls.Add(m_oRadio);
            retPanel.Size = m_oRadio.Size;
            retPanel.AutoSize = true;
            return retPanel;
        }

        internal override void AttachForm(Form pForm)
        {
            base.AttachForm(pForm);
            pForm.Load += new EventHandler(OnFormLoad);
        }

        /// <summary>
        /// After the form loads, a radio narrower than its preferred width is widened so its
        /// caption is not clipped.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            if (m_oRadio.Width < m_oRadio.PreferredSize.Width)
            {
                m_oRadio.Width = m_oRadio.PreferredSize.Width;
            }
        }

        /// <summary>
        /// AutoSize is switched off so that the explicit width sticks, but the width is never set
        /// below the preferred width, keeping the caption fully visible.
        /// </summary>
        protected override void SetWidth(int pWidth)
        {
            m_oRadio.AutoSize = false;
            Size vSize = m_oRadio.PreferredSize;
            if (vSize.Width > pWidth)
            {
                pWidth = vSize.Width;
            }
            m_oRadio.Width = pWidth;
        }

        protected override void SetHeight(int pHeight)
        {
            m_oRadio.AutoSize = false;

            m_oRadio.Height = pHeight;
        }

        /// <summary>
        /// Only the radio that became checked does any work: it unchecks every other checked member
        /// of its group, and those members return early here because they are now unchecked. The
        /// script is then called unless loading or the element has no ID.
        /// </summary>
        private void OnRadioChanged(object sender, EventArgs e)
        {
            RadioButton vRadio = sender as RadioButton;
            if (!vRadio.Checked)
            {
                return;
            }
            List<DialogRadioElement> vList;
            if (m_oDialog._TryFindRadioElements(m_sGroupID, out vList))
            {
                foreach (DialogRadioElement vRadiobutton in vList)
                {
                    if (vRadiobutton != this && vRadiobutton.Checked)
                    {
                        vRadiobutton.Checked = false;
                    }
                }
            }

            if (!m_bLoading && !string.IsNullOrEmpty(m_sID))
            {
                TryExecuteFunction(m_sID);
            }
        }

        /// <summary>
        /// Accepts only a JavaScript boolean and returns false otherwise. Checking through Load
        /// also unchecks the rest of the group, since it raises CheckedChanged, but skips the
        /// script while loading.
        /// </summary>
        internal override bool Load(IntPtr pVal)
        {
            if (!JavaScriptEngine.JSVAL_IS_BOOLEAN(pVal))
            {
                return false;
            }

            bool vRet = JavaScriptEngine.JSVAL_TO_BOOLEAN(pVal);
            m_oRadio.Checked = vRet;
            return true;
        }

        /// <summary>
        /// Always succeeds, returning the radio's checked state as a JavaScript boolean.
        /// </summary>
        internal override bool TryStore(out IntPtr pVal)
        {
            pVal = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_oRadio.Checked);
            return true;
        }
    }
}
