/*
 * Removes content from a PDF page or form content stream according to the optional-content layers
 * it sits on, and keeps the rest. ParseCleanseData reads the stream one token at a time into a
 * list of command items. While doing so it tracks the graphics, text and matrix state and path
 * geometry, and starts a nested cleanse for each form XObject through GetFormCleanse. CleanseData
 * then walks that list with a stack of open marked-content groups and marks items droppable or
 * redacts shapes. It also finishes the nested form cleanses collected during parsing.
 * DataStreamSavePostProcess filters annotations by the same layer rules when the stream is saved.
 */
namespace DradeZa.PDFGraphics.Cleanse {
	/// <summary>
	/// Its settings are fixed at construction. The chosen groups and both deletion flags pass
	/// unchanged to nested form cleanses, except for the layerless flag, which GetFormCleanse may
	/// turn off.
	/// </summary>
	internal class PDFContentCleanseLayers : PDFContentCleanseBase {
		/// <summary>
		/// The layers chosen for removal. Lookups cast an IOCGroup to OCGroup, so only OCGroup
		/// instances in this set can match.
		/// </summary>
		private System.Collections.Generic.HashSet<DradeZa.OptionalContent.OCGroup> m_oOCGroups;

		/// <summary>
		/// When true, content inside a marked-content block of a chosen layer is removed, including
		/// content nested in it, as CleanseData decides.
		/// </summary>
		private bool m_bDeleteContentOnLayer;

		/// <summary>
		/// When true, content that sits in no layer is removed. Annotations with no layer are then
		/// also left out of the saved Annots array.
		/// </summary>
		private bool m_bDeleteLayerless;

		/// <summary>
		/// The redaction areas passed to shape and form redaction in CleanseData. Both constructors
		/// fill it with one rectangle.
		/// </summary>
		private System.Collections.Generic.List<RedactItem> m_oRedactItems;

		/// <summary>
		/// Page-level constructor. It builds the stream list from the object's own dictionary taken
		/// as a stream. The second constructor takes an explicit list, which GetFormCleanse uses
		/// for form XObjects.
		/// </summary>
		internal PDFContentCleanseLayers(Document pDoc, DocObject pDocObject, System.Collections.Generic.HashSet<DradeZa.OptionalContent.OCGroup> pOCGroups, bool pDeleteContentOnLayer, bool pDeleteLayerless, int pProgressID) : base(pDoc, pDocObject, PDFContentCleanseBase.BuildList(pDocObject.GetDictionary() as DradeZa.PDFTypes.PDFStream), System.Drawing.RectangleF.Empty, pProgressID) {
			m_oOCGroups = pOCGroups;
			m_bDeleteContentOnLayer = pDeleteContentOnLayer;
			m_bDeleteLayerless = pDeleteLayerless;
			m_oRedactItems = new System.Collections.Generic.List<RedactItem>();
			// The rectangle starts at -32768 with a width of 65534, so it spans -32768 to 32766 on
			// both axes. It therefore covers any shape whose coordinates fall in that range.
			m_oRedactItems.Add(new RedactItem(new System.Drawing.RectangleF(-32768, -32768, 65534, 65534), System.Drawing.Color.White, false));
		}

		/// <summary>
		/// Constructor for a nested form. The caller supplies the form's data streams directly
		/// instead of deriving them from the object's dictionary.
		/// </summary>
		internal PDFContentCleanseLayers(Document pDoc, DocObject pDocObject, System.Collections.Generic.List<DradeZa.PDFTypes.PDFStream> pPDFStreamList, System.Collections.Generic.HashSet<DradeZa.OptionalContent.OCGroup> pOCGroups, bool pDeleteContentOnLayer, bool pDeleteLayerless, int pProgressID) : base(pDoc, pDocObject, pPDFStreamList, System.Drawing.RectangleF.Empty, pProgressID) {
			m_oOCGroups = pOCGroups;
			m_bDeleteContentOnLayer = pDeleteContentOnLayer;
			m_bDeleteLayerless = pDeleteLayerless;
			m_oRedactItems = new System.Collections.Generic.List<RedactItem>();
			m_oRedactItems.Add(new RedactItem(new System.Drawing.RectangleF(-32768, -32768, 65534, 65534), System.Drawing.Color.White, false));
		}

		/// <summary>
		/// Creates the cleanse for a form XObject met at a Do operator in ParseCleanseData. The
		/// layerless flag is narrowed for a form that carries its own layer.
		/// </summary>
		protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject) {
			bool deleteLayerless = m_bDeleteLayerless;
			DradeZa.PDFTypes.PDFXRefPtr ocPtr;
			DradeZa.OptionalContent.IOCGroup ocGroup;
			// A form that resolves to a layer through its /OC entry counts as layered. Its content
			// is then not treated as layerless, even when the parent deletes layerless content.
			// For example, with the parent flag true and the form's /OC resolving to a group, the
			// child gets false.
			if (deleteLayerless) {
				ocPtr = formObject.GetDictionary()[CMD_DO_OC] as DradeZa.PDFTypes.PDFXRefPtr;
				ocGroup = ocPtr != null ? m_oDoc.DocCatalog.GetOCGroup(ocPtr) : null;
				deleteLayerless = ocGroup == null;
			}
			PDFContentCleanseBase formCleanse = new PDFContentCleanseLayers(m_oDoc, formObject, formObject.GetDataStreamList(), m_oOCGroups, m_bDeleteContentOnLayer, deleteLayerless, m_iProgressID);
			// The nested cleanse shares the parent's resource pointer manager instead of getting
			// one of its own.
			formCleanse.SetResourcePtrManager(m_oResourcePtrManager);
			return formCleanse;
		}

		/// <summary>
		/// Returns true when any group on the open-group stack, not only the top one, is in the
		/// chosen set. Null entries, and entries that are not OCGroup, are looked up as null, which
		/// matches only if the set holds null.
		/// </summary>
		private bool ContainsChosenGroup(System.Collections.Generic.Stack<DradeZa.OptionalContent.IOCGroup> pGroupStack) {
			foreach (DradeZa.OptionalContent.IOCGroup group in pGroupStack) {
				if (m_oOCGroups.Contains(group as DradeZa.OptionalContent.OCGroup)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs the base process with layer cleanse mode turned on for the image, form-object and
		/// font command items, then turns it off again. The mode is set through the item types, not
		/// on this instance.
		/// </summary>
		public override bool RunProcess(bool pDoUnload = true) {
			DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemImage.SetLayerCleanseMode(true);
			DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject.SetLayerCleanseMode(true);
			DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text.ParseCommandItemTextFont.SetLayerCleanseMode(true);
			bool result = base.RunProcess(pDoUnload);
			// m_bRequiresPageReload is raised by CleanseData when a nested form cleanse reports
			// that a reload is needed.
			if (m_bRequiresPageReload) {
				m_oDoc.ReloadPages(true);
			}
			DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemImage.SetLayerCleanseMode(false);
			DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject.SetLayerCleanseMode(false);
			DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text.ParseCommandItemTextFont.SetLayerCleanseMode(false);
			return result;
		}

		/// <summary>
		/// Tokenises the content stream into m_oParseCmdItemList. Operand tokens collect in the
		/// operands array until an operator consumes them. Each operator records an item and
		/// updates the tracked state that later items read. It returns false when the stream cannot
		/// be loaded or the user cancels.
		/// </summary>
		protected override bool ParseCleanseData(DradeZa.PDFGraphics.ColorSpace.AColorSpace pDefaultStrockCS, DradeZa.PDFGraphics.ColorSpace.AColorSpace pDefaultFillCS) {
			if (!HasDataStream() || !DataStreamLoad()) {
				return false;
			}
			int commandCount = 0;
			// Without caller defaults, both the stroke and the fill colour space start as
			// DeviceGray(8).
			BuildGraphicsStates graphicsState = new BuildGraphicsStates(null, pDefaultStrockCS != null ? pDefaultStrockCS : new DradeZa.PDFGraphics.ColorSpace.DeviceGray(8), pDefaultFillCS != null ? pDefaultFillCS : new DradeZa.PDFGraphics.ColorSpace.DeviceGray(8));
			System.Collections.Generic.Stack<BuildGraphicsStates> graphicsStateStack = new System.Collections.Generic.Stack<BuildGraphicsStates>(32);
			PDFTextState textState = new PDFTextState();
			// The text state stack starts one entry deep with the initial state. After that, q and
			// Q push and pop it together with the graphics and matrix stacks.
			System.Collections.Generic.Stack<PDFTextState> textStateStack = new System.Collections.Generic.Stack<PDFTextState>(64);
			textStateStack.Push(textState);
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.Drawing2D.GraphicsPath clipPath = new System.Drawing.Drawing2D.GraphicsPath();
			m_oTextData = new DradeZa.Fonts.TextData.PDFTextData(m_oPage, DradeZa.Fonts.TextData.PDFTextData.TextDataModeEnum.Generic);
			System.Drawing.PointF point = System.Drawing.PointF.Empty;
			System.Drawing.PointF lastPoint = System.Drawing.PointF.Empty;
			System.Collections.Generic.Stack<System.Drawing.Drawing2D.Matrix> matrixStack = new System.Collections.Generic.Stack<System.Drawing.Drawing2D.Matrix>(64);
			// The parse starts from the current matrix of the object, which for a form is set
			// before parsing. cm changes it in place.
			System.Drawing.Drawing2D.Matrix matrix = m_oCurrentMatrix;
			System.Collections.Generic.Stack<DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItem> saveItemStack = new System.Collections.Generic.Stack<DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItem>(64);
			int operandCount = 0;
			// Up to 64 operands can be held before an operator consumes them.
			DradeZa.PDFTypes.PDFBlock[] operands = BuildBlockDataArray(64);
			if (CancelDraw) {
				return false;
			}
			try {
				DradeZa.Util.PDFUtil.Report.TimerStart("Cleanse.ParseData");
				ProgressInitalize(m_iProgressID);
				int textDepth = 0;
				// The include region starts infinite. It is handed to text, inline-image and image
				// items.
				m_oIncludeRegion = new System.Drawing.Region();
				m_oIncludeRegion.MakeInfinite();
				while (true) {
					// Progress is reported every 100 operators. commandCount only advances after
					// an operator, not after an operand token.
					if (commandCount % 100 == 0) {
						ProgressUpdateLoad(true);
					}
					if (m_bParseComplete) {
						break;
					}
					if (m_bCancelParseUser) {
						return false;
					}
					DradeZa.PDFTypes.PDFBlock token = GetToken();
					if (token == null || token.Count == 0) {
						continue;
					}
					// Tokens longer than three bytes are always operands. The longest operators
					// handled here, such as BMC or EMC, are three bytes.
					if (token.Count > 3) {
						operands[operandCount++] = token;
						continue;
					}
					try {
						// The case values are the operator's bytes packed big-endian. For example,
						// re is 114 * 256 + 101 = 29285 and gs is 103 * 256 + 115 = 26483. Short
						// tokens that match no case, such as numbers, fall through to the default
						// case and are stored as operands.
						int command = token.ToIntBin4();
						switch (command) {
							case 119: // w
								// AddCmdItem takes the operator, the number of operands collected
								// and how many of the last operands belong to it. In this case
								// that is the single line width.
								AddCmdItem(119, operandCount, 1, operands);
								graphicsState.SetLineWidth(operands[operandCount - 1].ToFloat());
								break;
							case 74: // J
								AddCmdItem(74, operandCount, 1, operands);
								graphicsState.SetLineCap(operands[operandCount - 1].ToInt());
								break;
							case 106: // j
								AddCmdItem(106, operandCount, 1, operands);
								graphicsState.SetLineJoin(operands[operandCount - 1].ToInt());
								break;
							case 77: // M
								AddCmdItem(77, operandCount, 1, operands);
								graphicsState.SetMiterLimit(operands[operandCount - 1].ToFloat());
								break;
							case 100: // d
								// Dash patterns, rendering intents, ExtGState and colour settings
								// set the clone type to Full. The lighter Matrix type is used for
								// cm, clipping and the text render mode. CanDropState reads these
								// settings at Q.
								graphicsState.GSCloneType = GSCloneEnum.Full;
								AddCmdItem(100, operandCount, 2, operands);
								break;
							case 29289: // ri
								graphicsState.GSCloneType = GSCloneEnum.Full;
								AddCmdItem(29289, operandCount, 1, operands);
								break;
							case 105: // i
								AddCmdItem(105, operandCount, 1, operands);
								break;
							case 26483: { // gs
								AddCmdItem(26483, operandCount, 1, operands);
								graphicsState.GSCloneType = GSCloneEnum.Full;
								// The operand is a name token; it is resolved against the
								// ExtGState resources of the object being parsed.
								DradeZa.PDFTypes.PDFName stateName = new DradeZa.PDFTypes.PDFName(operands[operandCount - 1].ToString(), true);
								DradeZa.PDFTypes.PDFDictionary extGState = m_oDoc.ResolveObject(m_oDocObject.GetResource("ExtGState", stateName.Value)) as DradeZa.PDFTypes.PDFDictionary;
								// Throws when the named ExtGState is missing. The outer catch logs
								// it, skips the command and clears the operands.
								System.Collections.Generic.ICollection<string> stateKeys = extGState.GetKeys();
								// Only line width, cap, join and miter limit are copied into the
								// tracked state. Dash, blend mode, alpha and font entries only
								// force a Full clone type, and other keys are ignored.
								foreach (string stateKey in stateKeys) {
									DradeZa.PDFTypes.PDFObject stateValue = extGState[stateKey];
									if (stateValue == null) {
										continue;
									}
									switch (stateKey) {
										case "LW":
											graphicsState.SetLineWidth((stateValue as DradeZa.PDFTypes.PDFNumber).ValueFloat);
											break;
										case "LC":
											graphicsState.SetLineCap((stateValue as DradeZa.PDFTypes.PDFNumber).ValueInt);
											break;
										case "LJ":
											graphicsState.SetLineJoin((stateValue as DradeZa.PDFTypes.PDFNumber).ValueInt);
											break;
										case "ML":
											graphicsState.SetMiterLimit((stateValue as DradeZa.PDFTypes.PDFNumber).ValueFloat);
											break;
										case "D":
										case "BM":
										case "CA":
										case "ca":
											graphicsState.GSCloneType = GSCloneEnum.Full;
											break;
										case "Font":
											graphicsState.GSCloneType = GSCloneEnum.Full;
											DradeZa.Util.PDFUtil.Report.MsgSilent("Reactor\\GraphicsState", "Found Font Entry");
											break;
									}
								}
								break;
							}
							case 113: // q
								// The live graphics state is pushed and parsing continues on a
								// clone. For the matrix it is the other way round: a clone is
								// saved and the live matrix keeps changing.
								saveItemStack.Push(AddCmdItem(113));
								graphicsStateStack.Push(graphicsState);
								graphicsState = graphicsState.Clone();
								textStateStack.Push(textState.Clone());
								matrixStack.Push(matrix.Clone());
								break;
							case 81: // Q
								// A Q with no open q adds no item and restores nothing.
								if (graphicsStateStack.Count > 0) {
									DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItem saveItem = saveItemStack.Pop();
									// When the state since q can be dropped, the matching q is
									// marked droppable and no Q item is recorded, so the pair
									// disappears together. Otherwise a Q item is added.
									if (graphicsState.CanDropState(textDepth > 0)) {
										saveItem.Droppable = true;
									} else {
										AddCmdItem(81);
									}
									// All three stacks pop together, so any cm since the matching
									// q is undone by taking back the copy saved at q.
									graphicsState = graphicsStateStack.Pop();
									textState = textStateStack.Pop();
									matrix.Dispose();
									matrix = matrixStack.Pop();
								}
								break;
							case 25453: { // cm
								// The operands are read as a to f, from six back to the last.
								// Matrix.Multiply prepends by default, so the new transform
								// applies before the existing matrix, as cm requires.
								graphicsState.GSCloneType = GSCloneEnum.Matrix;
								float f = operands[operandCount - 1].ToFloat();
								float e = operands[operandCount - 2].ToFloat();
								float d = operands[operandCount - 3].ToFloat();
								float c = operands[operandCount - 4].ToFloat();
								float b = operands[operandCount - 5].ToFloat();
								float a = operands[operandCount - 6].ToFloat();
								System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f);
								matrix.Multiply(transform);
								transform.Dispose();
								AddCmdItem(25453, operandCount, 6, operands);
								break;
							}
							case 109: { // m
								// Path construction operators are recorded as sub-items. The same
								// geometry is built in path, in user space, for the painting
								// operator that follows.
								AddSubCmdItem(109, operandCount, 2, operands);
								float moveY = operands[operandCount - 1].ToFloat();
								float moveX = operands[operandCount - 2].ToFloat();
								path.StartFigure();
								lastPoint = new System.Drawing.PointF(moveX, moveY);
								break;
							}
							case 108: // l
								AddSubCmdItem(108, operandCount, 2, operands);
								point.Y = operands[operandCount - 1].ToFloat();
								point.X = operands[operandCount - 2].ToFloat();
								// A line to the current point would add no length. Its end is
								// moved up by 0.001, so l from (10,10) to (10,10) adds a segment
								// to (10,10.001), and lastPoint becomes (10,10.001).
								if (lastPoint != point) {
									path.AddLine(lastPoint, point);
								} else {
									point.Y += 0.001f;
									path.AddLine(lastPoint, point);
								}
								lastPoint = point;
								break;
							case 99: { // c
								AddSubCmdItem(99, operandCount, 6, operands);
								float y3 = operands[operandCount - 1].ToFloat();
								float x3 = operands[operandCount - 2].ToFloat();
								float y2 = operands[operandCount - 3].ToFloat();
								float x2 = operands[operandCount - 4].ToFloat();
								float y1 = operands[operandCount - 5].ToFloat();
								float x1 = operands[operandCount - 6].ToFloat();
								path.AddBezier(lastPoint.X, lastPoint.Y, x1, y1, x2, y2, x3, y3);
								lastPoint = new System.Drawing.PointF(x3, y3);
								break;
							}
							case 118: { // v
								AddSubCmdItem(118, operandCount, 4, operands);
								float y3 = operands[operandCount - 1].ToFloat();
								float x3 = operands[operandCount - 2].ToFloat();
								float y2 = operands[operandCount - 3].ToFloat();
								float x2 = operands[operandCount - 4].ToFloat();
								// For v the first control point is the current point.
								path.AddBezier(lastPoint.X, lastPoint.Y, lastPoint.X, lastPoint.Y, x2, y2, x3, y3);
								lastPoint = new System.Drawing.PointF(x3, y3);
								break;
							}
							case 121: { // y
								AddSubCmdItem(121, operandCount, 4, operands);
								float y3 = operands[operandCount - 1].ToFloat();
								float x3 = operands[operandCount - 2].ToFloat();
								float y1 = operands[operandCount - 3].ToFloat();
								float x1 = operands[operandCount - 4].ToFloat();
								// For y the second control point equals the end point.
								path.AddBezier(lastPoint.X, lastPoint.Y, x1, y1, x3, y3, x3, y3);
								lastPoint = new System.Drawing.PointF(x3, y3);
								break;
							}
							case 104: // h
								AddSubCmdItem(104);
								path.CloseFigure();
								break;
							case 29285: { // re
								AddSubCmdItem(29285, operandCount, 4, operands);
								float height = operands[operandCount - 1].ToFloat();
								float width = operands[operandCount - 2].ToFloat();
								float top = operands[operandCount - 3].ToFloat();
								float left = operands[operandCount - 4].ToFloat();
								// The rectangle is its own closed figure, with corners in order
								// from (left, top). Afterwards the current point is its first
								// corner.
								path.StartFigure();
								System.Drawing.PointF corner1 = new System.Drawing.PointF(left, top);
								System.Drawing.PointF corner2 = new System.Drawing.PointF(left + width, top);
								System.Drawing.PointF corner3 = new System.Drawing.PointF(left + width, top + height);
								System.Drawing.PointF corner4 = new System.Drawing.PointF(left, top + height);
								path.AddLine(corner1, corner2);
								path.AddLine(corner2, corner3);
								path.AddLine(corner3, corner4);
								path.CloseFigure();
								lastPoint = corner1;
								break;
							}
							case 83: // S
								// Each painting operator hands the path, together with the current
								// matrix, to an item. The next path starts empty.
								AddCmdItemPath(83, path, matrix);
								path = new System.Drawing.Drawing2D.GraphicsPath();
								break;
							case 115: // s
								path.CloseFigure();
								AddCmdItemPath(115, path, matrix);
								path = new System.Drawing.Drawing2D.GraphicsPath();
								break;
							case 102: // f
							// F is recorded as f. f, F, B and b use the nonzero winding rule, and
							// the star forms use even-odd (Alternate).
							case 70: // F
								path.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
								AddCmdItemPath(102, path, matrix);
								path = new System.Drawing.Drawing2D.GraphicsPath();
								break;
							case 26154: // f*
								path.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
								AddCmdItemPath(26154, path, matrix);
								path = new System.Drawing.Drawing2D.GraphicsPath();
								break;
							case 66: // B
								path.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
								AddCmdItemPath(66, path, matrix);
								path = new System.Drawing.Drawing2D.GraphicsPath();
								break;
							case 16938: // B*
								path.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
								AddCmdItemPath(16938, path, matrix);
								path = new System.Drawing.Drawing2D.GraphicsPath();
								break;
							case 98: // b
								path.CloseFigure();
								path.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
								AddCmdItemPath(98, path, matrix);
								path = new System.Drawing.Drawing2D.GraphicsPath();
								break;
							case 25130: // b*
								path.CloseFigure();
								path.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
								AddCmdItemPath(25130, path, matrix);
								path = new System.Drawing.Drawing2D.GraphicsPath();
								break;
							case 110: // n
								AddCmdItemPath(110, path, matrix);
								path = new System.Drawing.Drawing2D.GraphicsPath();
								break;
							case 87: // W
								// The clip path is kept in transformed, device space for a later
								// sh. The path is not reset, because the painting operator that
								// follows, typically n, still consumes it.
								clipPath = path.Clone() as System.Drawing.Drawing2D.GraphicsPath;
								clipPath.Transform(matrix);
								AddCmdItemPath(87, path, matrix);
								graphicsState.GSCloneType = GSCloneEnum.Matrix;
								break;
							case 22314: // W*
								clipPath = path.Clone() as System.Drawing.Drawing2D.GraphicsPath;
								clipPath.Transform(matrix);
								AddCmdItemPath(22314, path, matrix);
								graphicsState.GSCloneType = GSCloneEnum.Matrix;
								break;
							case 29544: // sh
								// The shading is recorded with the last clip path seen, which is
								// not restored at Q.
								AddCmdItemShading(operands[operandCount - 1], clipPath);
								graphicsState.GSCloneType = GSCloneEnum.Full;
								break;
							case 16980: // BT
								textState.BeginText();
								// textDepth counts open BT blocks. Q uses it to decide whether a
								// state can be dropped inside text.
								textDepth++;
								AddCmdItem(16980);
								break;
							case 17748: // ET
								textState.EndText();
								textDepth--;
								AddCmdItem(17748);
								break;
							case 21603: // Tc
								AddCmdItem(21603, operandCount, 1, operands);
								textState.CharSpacing = operands[operandCount - 1].ToFloat();
								break;
							case 21623: // Tw
								AddCmdItem(21623, operandCount, 1, operands);
								textState.WordSpacing = operands[operandCount - 1].ToFloat();
								break;
							case 21626: // Tz
								AddCmdItem(21626, operandCount, 1, operands);
								// Tz is given in percent, so 100 becomes a scale of 1.
								textState.HorizontalScaling = operands[operandCount - 1].ToFloat() / 100f;
								break;
							case 21580: // TL
								AddCmdItem(21580, operandCount, 1, operands);
								// Leading is stored negated. T*, ' and " move by this value, and
								// TD stores the raw ty, which follows the same sign convention.
								textState.Leading = operands[operandCount - 1].ToFloat() * -1f;
								break;
							case 21606: { // Tf
								// The font item is added directly, with the resource name and size
								// operands. If the font lookup fails, the error is logged and the
								// item stays, while the text state keeps its previous font.
								DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text.ParseCommandItemTextFont fontItem = new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text.ParseCommandItemTextFont(operands[operandCount - 2], operands[operandCount - 1], this);
								m_oParseCmdItemList.Add(fontItem);
								try {
									DradeZa.Fonts.PDFFont font = m_oDoc.FontCatalog.GetFont(m_oDocObject, fontItem.ResourceName.Value, false);
									textState.Font = font;
									textState.FontSize = fontItem.FontSize;
								} catch (System.Exception fontException) {
									DradeZa.Util.PDFUtil.Report.Err(fontException);
								}
								break;
							}
							case 21618: // Tr
								AddCmdItem(21618, operandCount, 1, operands);
								graphicsState.GSCloneType = GSCloneEnum.Matrix;
								textState.RenderMode = operands[operandCount - 1].ToInt();
								break;
							case 21619: // Ts
								AddCmdItem(21619, operandCount, 1, operands);
								textState.Rise = operands[operandCount - 1].ToFloat();
								break;
							case 21572: { // TD
								float lineY = operands[operandCount - 1].ToFloat();
								float lineX = operands[operandCount - 2].ToFloat();
								// TD is recorded as TL with -ty followed by Td with the original
								// operands. The output therefore sets the same leading that TD
								// implies.
								AddCmdItem(21580, new string[] {
									new DradeZa.PDFTypes.PDFNumber(-lineY).ToPDFString()
								});
								AddCmdItem(21604, operandCount, 2, operands);
								textState.Leading = lineY;
								textState.TextNewLine(lineX, lineY);
								break;
							}
							case 21604: { // Td
								AddCmdItem(21604, operandCount, 2, operands);
								float offsetY = operands[operandCount - 1].ToFloat();
								float offsetX = operands[operandCount - 2].ToFloat();
								textState.TextNewLine(offsetX, offsetY);
								break;
							}
							case 21546: // T*
								AddCmdItem(21546);
								textState.TextNewLine(0f, textState.Leading);
								break;
							case 21613: { // Tm
								AddCmdItem(21613, operandCount, 6, operands);
								float f = operands[operandCount - 1].ToFloat();
								float e = operands[operandCount - 2].ToFloat();
								float d = operands[operandCount - 3].ToFloat();
								float c = operands[operandCount - 4].ToFloat();
								float b = operands[operandCount - 5].ToFloat();
								float a = operands[operandCount - 6].ToFloat();
								float absA = System.Math.Abs(a);
								float absB = System.Math.Abs(b);
								// Near-zero terms are snapped to 0 in the matrix's weaker pair: a
								// and d when |a| < |b|, otherwise b and c. For example, a = 1 and
								// b = 1e-7 zero b if it is below TEXT_MATRIX_EPSILON.
								if (absA < absB) {
									float absD = System.Math.Abs(d);
									if (absA < TEXT_MATRIX_EPSILON) {
										a = 0f;
									}
									if (absD < TEXT_MATRIX_EPSILON) {
										d = 0f;
									}
								} else {
									float absC = System.Math.Abs(c);
									if (absB < TEXT_MATRIX_EPSILON) {
										b = 0f;
									}
									if (absC < TEXT_MATRIX_EPSILON) {
										c = 0f;
									}
								}
								System.Drawing.Drawing2D.Matrix textMatrix = new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f);
								textState.TextMatrix(textMatrix);
								break;
							}
							case 34: { // "
								textState.TextNewLine(0f, textState.Leading);
								// The " operator has word spacing three back and character spacing
								// two back. It is recorded as Tw, then Tc, then ', which takes the
								// string as the last operand.
								float charSpacing = operands[operandCount - 2].ToFloat();
								// The Tw item passes operandCount - 2 with one operand, so its
								// last operand is index operandCount - 3, the word spacing. The Tc
								// item ends at operandCount - 2, the character spacing.
								float wordSpacing = operands[operandCount - 3].ToFloat();
								textState.CharSpacing = charSpacing;
								textState.WordSpacing = wordSpacing;
								m_oParseCmdItemList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItem(21623, operandCount - 2, 1, operands));
								m_oParseCmdItemList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItem(21603, operandCount - 1, 1, operands));
								m_oParseCmdItemList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text.ParseCommandItemText(m_oTextData, 39, operandCount, 1, operands, textState, matrix, m_oIncludeRegion));
								break;
							}
							case 39: // '
								textState.TextNewLine(0f, textState.Leading);
								m_oParseCmdItemList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text.ParseCommandItemText(m_oTextData, 39, operandCount, 1, operands, textState, matrix, m_oIncludeRegion));
								break;
							case 21610: // Tj
								m_oParseCmdItemList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text.ParseCommandItemText(m_oTextData, 21610, operandCount, 1, operands, textState, matrix, m_oIncludeRegion));
								break;
							case 21578: // TJ
								// TJ adds an item only when at least one operand was collected.
								if (operandCount >= 1 && operandCount <= operands.Length) {
									m_oParseCmdItemList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text.ParseCommandItemText(m_oTextData, 21578, operandCount, 1, operands, textState, matrix, m_oIncludeRegion));
								}
								break;
							case 25648: // d0
								AddCmdItem(25648, operandCount, 2, operands);
								break;
							case 25649: // d1
								AddCmdItem(25649, operandCount, 6, operands);
								break;
							case 17235: { // CS
								AddCmdItem(17235, operandCount, 1, operands);
								DradeZa.PDFTypes.PDFName strokeSpaceName = new DradeZa.PDFTypes.PDFName(operands[operandCount - 1].ToString(), true);
								graphicsState.CurrentStrokeColorSpace = DradeZa.PDFGraphics.ColorSpace.AColorSpace.FromPDFName(m_oDoc, m_oDocObject, strokeSpaceName);
								break;
							}
							case 25459: { // cs
								AddCmdItem(25459, operandCount, 1, operands);
								DradeZa.PDFTypes.PDFName fillSpaceName = new DradeZa.PDFTypes.PDFName(operands[operandCount - 1].ToString(), true);
								graphicsState.CurrentFillColorSpace = DradeZa.PDFGraphics.ColorSpace.AColorSpace.FromPDFName(m_oDoc, m_oDocObject, fillSpaceName);
								break;
							}
							case 21315: // SC
							case 5456718: // SCN
							case 29539: // sc
							case 7562094: // scn
								// These colour operators take a variable number of operands, so
								// every collected operand is passed to the item.
								AddCmdItem(token.ToIntBin4(), operandCount, operandCount, operands);
								graphicsState.GSCloneType = GSCloneEnum.Full;
								break;
							case 71: // G
								AddCmdItem(71, operandCount, 1, operands);
								graphicsState.CurrentStrokeColorSpace = new DradeZa.PDFGraphics.ColorSpace.DeviceGray(8);
								break;
							case 103: // g
								AddCmdItem(103, operandCount, 1, operands);
								graphicsState.CurrentFillColorSpace = new DradeZa.PDFGraphics.ColorSpace.DeviceGray(8);
								break;
							case 21063: // RG
								AddCmdItem(21063, operandCount, 3, operands);
								graphicsState.CurrentStrokeColorSpace = new DradeZa.PDFGraphics.ColorSpace.DeviceRGB();
								break;
							case 29287: // rg
								AddCmdItem(29287, operandCount, 3, operands);
								graphicsState.CurrentFillColorSpace = new DradeZa.PDFGraphics.ColorSpace.DeviceRGB();
								break;
							case 75: // K
								AddCmdItem(75, operandCount, 4, operands);
								graphicsState.CurrentStrokeColorSpace = new DradeZa.PDFGraphics.ColorSpace.DeviceCMYK();
								break;
							case 107: // k
								AddCmdItem(107, operandCount, 4, operands);
								graphicsState.CurrentFillColorSpace = new DradeZa.PDFGraphics.ColorSpace.DeviceCMYK();
								break;
							case 16969: { // BI
								// The inline image is taken from the stream after BI. Its item
								// carries the current matrix and include region.
								PDFInlineImage inlineImage = GetInlineImage();
								DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemInLine inlineItem = new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemInLine(inlineImage, matrix, m_oIncludeRegion);
								m_oParseCmdItemList.Add(inlineItem);
								break;
							}
							case 17519: { // Do
								DradeZa.PDFTypes.PDFName xObjectName = new DradeZa.PDFTypes.PDFName(operands[operandCount - 1].ToString(), true);
								DradeZa.PDFTypes.PDFObject xObject = m_oDocObject.GetResource("XObject", xObjectName.Value);
								DradeZa.PDFTypes.PDFStream xObjectStream = xObject as DradeZa.PDFTypes.PDFStream;
								// A non-stream XObject is logged, and no item is recorded for this
								// Do.
								if (xObjectStream == null) {
									DradeZa.Util.PDFUtil.Report.MsgSilent("XObject//Found", "Found : Nonstream!");
									break;
								}
								// A stream without a Subtype name throws here. The outer catch
								// logs it and the Do is skipped.
								string subtype = (xObjectStream[CMD_DO_SUBTYPE] as DradeZa.PDFTypes.PDFName).Value;
								switch (subtype) {
									case "Image":
										PDFImage image = new PDFImage(m_oPage, m_oDocObject, xObjectStream);
										DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemImage imageItem = new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemImage(image, operands[operandCount - 1], matrix, m_oIncludeRegion, false);
										m_oParseCmdItemList.Add(imageItem);
										break;
									case "Form":
										// The live state object itself is pushed. The Full clone
										// type set next therefore remains on it after the pop at
										// the end of this case.
										graphicsStateStack.Push(graphicsState);
										graphicsState.GSCloneType = GSCloneEnum.Full;
										matrixStack.Push(matrix.Clone());
										textStateStack.Push(textState.Clone());
										xObjectStream.TrimToLength(m_oDoc, false);
										FormObject formObject = new FormObject(m_oDoc, m_oDocObject, xObjectStream);
										// The nested form is parsed now, starting from the current
										// matrix. Its cleanse is stored so that CleanseData can
										// finish it through RunProcessEnd.
										PDFContentCleanseBase formCleanse = GetFormCleanse(formObject);
										if (formCleanse != null) {
											formCleanse.RunProcessBeginForm(formObject, matrix, 1f);
											m_oPDFContentCleanseSubForms.Add(formCleanse);
										}
										DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject formItem = new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject(operands[operandCount - 1], matrix, formCleanse, false);
										m_oParseCmdItemList.Add(formItem);
										// State pushed for the form is popped again. The form's
										// content therefore leaves no change in the graphics, text
										// or matrix state of this stream.
										if (graphicsStateStack.Count > 0) {
											graphicsState = graphicsStateStack.Pop();
											textState = textStateStack.Pop();
											matrix.Dispose();
											matrix = matrixStack.Pop();
										}
										break;
									default:
										DradeZa.Util.PDFUtil.Report.MsgSilent("XObject//Found", string.Concat("Found : ", subtype));
										break;
								}
								break;
							}
							case 19792: // MP
								// Marked-content operators are recorded with their operands so
								// that CleanseData can track layer blocks. BDC keeps both the tag
								// and the property operand.
								AddCmdItem(19792, operandCount, 1, operands);
								break;
							case 17488: // DP
								AddCmdItem(17488, operandCount, 2, operands);
								break;
							case 16984: // BX
								AddCmdItem(16984);
								break;
							case 17752: // EX
								AddCmdItem(17752);
								break;
							case 4345155: // BMC
								AddCmdItem(4345155, operandCount, 1, operands);
								break;
							case 4342851: // BDC
								AddCmdItem(4342851, operandCount, 2, operands);
								break;
							case 4541763: // EMC
								AddCmdItem(4541763);
								break;
							default:
								// An unknown token becomes an operand, and the loop continues
								// without clearing operands or counting a command.
								operands[operandCount++] = token;
								continue;
						}
						// Skipped when a command throws. The catch below clears the operands then.
						operandCount = 0;
					} catch (System.Exception ex) {
						DradeZa.Util.PDFUtil.Report.Err(ex);
						// A failed command drops its operands so they do not spill into the next
						// operator.
						operandCount = 0;
					}
					commandCount++;
				}
			} finally {
				// The finally block runs on every exit, including cancellation. The path is
				// disposed, the stream is released and the text data is cleared each time.
				ProgressUpdateLoad(true);
				if (path != null) {
					path.Dispose();
				}
				if (graphicsStateStack != null) {
					// This records how many q operators are still open when parsing stops.
					m_iStackCount = graphicsStateStack.Count;
				}
				DataStreamRelease();
				m_oTextData = null;
				DradeZa.Util.PDFUtil.Report.TimerEnd("Cleanse.ParseData");
			}
			return true;
		}

		/// <summary>
		/// Decides what to remove. A single pass over the parsed items tracks open layer blocks and
		/// marks items droppable or redacts shapes. Cleanup passes and the removal of dropped forms
		/// follow.
		/// </summary>
		protected internal override bool CleanseData() {
			RedactionOptions redactionOptions = new RedactionOptions();
			System.Collections.Generic.List<DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject> droppedForms = new System.Collections.Generic.List<DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject>();
			// Nested form cleanses are finished first, and any of them can request a page reload.
			foreach (PDFContentCleanseBase subFormCleanse in m_oPDFContentCleanseSubForms) {
				m_bRequiresPageReload |= subFormCleanse.RunProcessEnd(false, true);
			}
			System.Collections.Generic.Stack<bool> clipStateStack = new System.Collections.Generic.Stack<bool>();
			System.Collections.Generic.Stack<DradeZa.OptionalContent.IOCGroup> ocGroupStack = new System.Collections.Generic.Stack<DradeZa.OptionalContent.IOCGroup>();
			// Content before the first marked-content block is on no layer, so it follows the
			// layerless setting.
			bool removeContent = m_bDeleteLayerless;
			bool inDroppedClip = false;
			for (int count = m_oParseCmdItemList.Count, index = 0; index < count; index++) {
				DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItem item = m_oParseCmdItemList[index];
				switch (item.Command) {
					case 4345155: // BMC
						// BMC carries no property list, so it pushes null to keep the stack
						// aligned with its EMC.
						ocGroupStack.Push(null);
						break;
					case 4342851: // BDC
						// Only BDC blocks tagged /OC take part in layer handling. The property
						// name is resolved through the Properties resources to a layer.
						if (item.GetArgument(0).ToString() == "/OC") {
							int position = 0;
							DradeZa.PDFTypes.PDFName propertyName = DradeZa.PDFTypes.PDFName.ParseData(item.GetArgument(1), ref position);
							DradeZa.PDFTypes.PDFXRefPtr propertyPtr = m_oDocObject.GetResourcePtr("Properties", propertyName.Value);
							DradeZa.OptionalContent.IOCGroup openedGroup = m_oDoc.DocCatalog.GetOCGroup(propertyPtr);
							ocGroupStack.Push(openedGroup);
							if (openedGroup != null) {
								// With on-layer deletion on, content is removed when any open
								// group, not just the innermost, is a chosen layer. A chosen outer
								// layer therefore removes everything nested inside it, even
								// content on other layers.
								removeContent = m_bDeleteContentOnLayer && ContainsChosenGroup(ocGroupStack);
								// The BDC of a chosen layer is itself dropped. Its EMC is dropped
								// too, so the pair leaves the stream together.
								if (m_oOCGroups.Contains(openedGroup as DradeZa.OptionalContent.OCGroup)) {
									item.Droppable = true;
								}
							} else {
								// A non-layer /OC block, such as one whose property does not
								// resolve to a group, follows an outer chosen layer when one is
								// open, and otherwise falls back to the layerless rule.
								removeContent = ContainsChosenGroup(ocGroupStack) ? m_bDeleteContentOnLayer : m_bDeleteLayerless;
							}
						} else {
							ocGroupStack.Push(null);
						}
						break;
					case 4541763: // EMC
						// Non-OC blocks push null. Their EMC therefore takes the else branch, which
						// follows an outer chosen layer that is still open, and otherwise resets
						// removeContent to the layerless setting.
						if (ocGroupStack.Count > 0) {
							DradeZa.OptionalContent.IOCGroup closedGroup = ocGroupStack.Pop();
							if (closedGroup != null) {
								removeContent = m_bDeleteContentOnLayer && ContainsChosenGroup(ocGroupStack);
								// For example, with on-layer deletion on, the layerless flag off
								// and layer A chosen, content between BDC /OC A and its EMC is
								// removed. After this EMC the stack holds no chosen group, so
								// removeContent becomes false.
								if (m_oOCGroups.Contains(closedGroup as DradeZa.OptionalContent.OCGroup)) {
									item.Droppable = true;
								}
							} else {
								removeContent = ContainsChosenGroup(ocGroupStack) ? m_bDeleteContentOnLayer : m_bDeleteLayerless;
							}
						} else {
							removeContent = m_bDeleteLayerless;
						}
						break;
				}
				// When neither flag is set, nothing is removed here, and only layer markers of
				// chosen groups are marked droppable.
				if (m_bDeleteContentOnLayer || m_bDeleteLayerless) {
					if (removeContent && item is DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemShape && !item.Droppable) {
						DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemShape shapeItem = item as DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemShape;
						// Inside a clip that was dropped, removable shapes are dropped outright
						// instead of redacted.
						if (inDroppedClip) {
							shapeItem.Droppable = true;
						} else {
							// The shape is redacted against the single whole-area rectangle,
							// together with the item list and its own index.
							shapeItem.Redact(m_oParseCmdItemList, index, m_oRedactItems, System.Drawing.RectangleF.Empty);
							if (shapeItem is DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemPath && (shapeItem as DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemPath).IsClip()) {
								// Whether this clip path ended up dropped decides how the
								// following shapes are handled until the enclosing Q.
								inDroppedClip = shapeItem.Droppable;
							}
						}
					} else if (item is DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject) {
						// A form with its own layer follows only that layer. It is dropped when
						// the layer is chosen and kept when it is not, whatever the enclosing
						// block says.
						DradeZa.PDFTypes.PDFXRefPtr formOCPtr = (item as DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject).FormObject.GetDictionary()[CMD_DO_OC] as DradeZa.PDFTypes.PDFXRefPtr;
						DradeZa.OptionalContent.IOCGroup formOCGroup = formOCPtr != null ? m_oDoc.DocCatalog.GetOCGroup(formOCPtr) : null;
						if (formOCGroup != null) {
							if (m_oOCGroups.Contains(formOCGroup as DradeZa.OptionalContent.OCGroup)) {
								item.Droppable = true;
								droppedForms.Add(item as DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject);
							}
						} else if (removeContent && formOCGroup == null) {
							item.Droppable = true;
							droppedForms.Add(item as DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject);
						} else if (removeContent && inDroppedClip) {
							item.Droppable = true;
							droppedForms.Add(item as DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject);
						} else if (removeContent) {
							DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject formItem = item as DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject;
							formItem.Redact(redactionOptions, m_oRedactItems, System.Drawing.RectangleF.Empty);
						}
					} else if (removeContent) {
						int command = item.Command;
						// While content is being removed, each q saves the dropped-clip flag and
						// each Q restores it. A dropped clip therefore stops affecting shapes at
						// the end of its save level.
						if (command != 81) {
							if (command == 113) {
								clipStateStack.Push(inDroppedClip);
							}
						} else if (clipStateStack.Count > 0) {
							inDroppedClip = clipStateStack.Pop();
						}
					}
				}
			}
			// The cleanup passes run after all items have been marked.
			CleanseDataTextCleanup();
			CleanseDataGeneralGSCleanup();
			CleanseDataGSCorrection();
			// Dropped forms are removed only after the cleanup passes.
			foreach (DradeZa.PDFGraphics.Cleanse.ParseCommandItems.ParseCommandItemFormObject droppedForm in droppedForms) {
				droppedForm.RemoveForm();
			}
			return true;
		}

		/// <summary>
		/// On save, keeps annotations from the source data streams that the layer settings do not
		/// remove, and attaches them to the stream being written.
		/// </summary>
		protected override DradeZa.PDFTypes.PDFObject DataStreamSavePostProcess(DradeZa.PDFTypes.PDFStream pPDFStream, System.Collections.Generic.List<DradeZa.PDFTypes.PDFStream> pDataStreamList) {
			DradeZa.PDFTypes.PDFArray keptAnnots = new DradeZa.PDFTypes.PDFArray();
			DradeZa.PDFTypes.PDFArray annots;
			DradeZa.PDFTypes.PDFDictionary annotDict;
			DradeZa.OptionalContent.OCGroup ocGroup;
			DradeZa.PDFTypes.PDFXRefPtr appearancePtr;
			DradeZa.PDFTypes.PDFStream appearanceStream;
			foreach (DradeZa.PDFTypes.PDFStream dataStream in pDataStreamList) {
				// Only data streams that carry both a BBType and an Annots entry contribute
				// annotations.
				if (dataStream != null && dataStream.ContainsKey("BBType") && dataStream.ContainsKey("Annots")) {
					annots = m_oDoc.ResolveObject(dataStream["Annots"]) as DradeZa.PDFTypes.PDFArray;
					foreach (DradeZa.PDFTypes.PDFObject annotRef in annots) {
						annotDict = m_oDoc.ResolveObject(annotRef) as DradeZa.PDFTypes.PDFDictionary;
						if (annotDict != null) {
							ocGroup = null;
							// An annotation's own /OC entry decides its layer. When it has none,
							// the /OC of its appearance stream is used.
							if (annotDict.ContainsKey(CMD_DO_OC)) {
								ocGroup = m_oDoc.DocCatalog.GetOCGroup(annotDict[CMD_DO_OC] as DradeZa.PDFTypes.PDFXRefPtr) as DradeZa.OptionalContent.OCGroup;
							}
							if (ocGroup == null) {
								appearancePtr = DradeZa.Annotations.Annotation.GetAppearancePtr(m_oDoc, annotDict.GetXRefPtr());
								if (appearancePtr != null) {
									appearanceStream = m_oDoc.GetObject(appearancePtr) as DradeZa.PDFTypes.PDFStream;
									if (appearanceStream != null && appearanceStream.ContainsKey(CMD_DO_OC)) {
										ocGroup = m_oDoc.DocCatalog.GetOCGroup(appearanceStream[CMD_DO_OC] as DradeZa.PDFTypes.PDFXRefPtr) as DradeZa.OptionalContent.OCGroup;
									}
								}
							}
							// An annotation is kept when it has no layer and layerless deletion is
							// off, or when its layer is not chosen or on-layer deletion is off.
							// For example, with both flags on and layer A chosen, an annotation on
							// layer B is kept, one on A is dropped, and one with no layer is
							// dropped.
							if (ocGroup == null && !m_bDeleteLayerless || ocGroup != null && (!m_oOCGroups.Contains(ocGroup) || !m_bDeleteContentOnLayer)) {
								keptAnnots.Add(annotDict.GetXRefPtr().Clone());
							}
						}
					}
				}
			}
			// Kept pointers are appended to an existing Annots array, or become a new one. BBType
			// is only added when it is missing.
			if (keptAnnots != null && keptAnnots.Length > 0) {
				if (!pPDFStream.ContainsKey("Annots")) {
					pPDFStream["Annots"] = keptAnnots.Clone();
				} else {
					(pPDFStream["Annots"] as DradeZa.PDFTypes.PDFArray).AddRange(keptAnnots);
				}
				if (!pPDFStream.ContainsKey("BBType")) {
					pPDFStream["BBType"] = new DradeZa.PDFTypes.PDFName("Melted", false);
				}
				// When annotations were kept, the base result is returned wrapped in an array.
				// Otherwise it is returned as it is.
				return new DradeZa.PDFTypes.PDFArray(){
				base.DataStreamSavePostProcess(pPDFStream, pDataStreamList)
			};
			}
			return base.DataStreamSavePostProcess(pPDFStream, pDataStreamList);
		}
	}
}
