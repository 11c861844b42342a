namespace Mirilix.Framework.View.Input.Select
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.Remoting.Messaging;
	using System.Timers;
	using System.Windows.Forms;
	using Mirilix.Core.Graphics;
	using DradeZa.Annotations;
	using DradeZa;
	using DradeZa.Dependencies;
	using DradeZa.Util;
	using DradeZa.Security;
	using System.Threading;
	using Mirilix.Core.Utilities;
	using Mirilix.Utilities.Interop;
	using DradeZa.Fonts;
	using DradeZa.Fonts.TextData;
	using DradeZa.Fonts.TextData.TextCommand;
	using Mirilix.Framework.JavaScript;
	using Mirilix.Framework.View;
	using Mirilix.Core.Utilities.Interop;

	/// <summary>
	/// An extension for text selection
	/// </summary>
	public class SelectText : SelectRectangle
	{
		#region Members

		/// <summary>
		/// An n-s i-beam cursor
		/// </summary>
		protected Cursor m_oIBeamVerticalCursor = null;

		/// <summary>
		/// Last mouse cursor down location
		/// </summary>
		private BBPoint m_oMouseDown = BBPoint.Empty;

		/// <summary>
		/// Cached last hover command
		/// </summary>
		private APDFTextCommand m_oMouseHoverCommand = null;

		/// <summary>
		/// The node that the cursor is appendix to, or <c>Empty</c> if the cursor is not appended to a character
		/// </summary>
		protected PDFTextChar m_oCursorNode = null;

		/// <summary>
		/// The node for the smart cursor
		/// </summary>
		protected PDFTextChar m_oCursorSmart = null;

		/// <summary>
		/// Reference to the starting position
		/// </summary>
		protected PDFTextChar m_oSelectionStartNode = null;

		/// <summary>
		/// Order of the selection start and the cursor at the last selection update
		/// </summary>
		private PDFTextData.CharacterOrderEnum m_ePreviousSelectionOrder = PDFTextData.CharacterOrderEnum.Equal;

		/// <summary>
		/// Simple reentrance control
		/// </summary>
		protected bool m_bSmartSelectionProcessing = false;

		/// <summary>
		/// When moving over different lines, keep track of the horizontal position so when moving vertical the 
		/// cursor will align
		/// </summary>
		protected float m_fCachedUpDownPosition = -1;

		/// <summary>
		/// When the cursor is in the x-direction, this will state whether it is in front or behind of the character
		/// </summary>
		protected bool m_bCursorIsAfterCharacter = false;

		/// <summary>
		/// If there is no selection start point, or the selection start point is the same as the cursor, this will
		/// allow the selection to be depicted not by a selection, but by the cursor simply being out of position from
		/// it's original
		/// </summary>
		protected bool m_bPhantomSelectionStart = false;

		/// <summary>
		/// High-frequency timer used to toggle cursor
		/// </summary>
		protected System.Windows.Forms.Timer m_oCursorTimer = null;

		/// <summary>
		/// This will toggle the cursor in order to make the cursor visible or invisible using XOR.
		/// </summary>
		/// <remarks>
		/// We toggle a value rather than actually comparing our up-to-date values with the snapshot values in order
		/// to keep this executing as fast as possible. We want this to be as light-weight as possible because we need
		/// the cursor to blink smoothly and at a predictable frequency.
		/// </remarks>
		protected bool m_bCursorToggle = false;

		/// <summary>
		/// Control adjusting cursor time to system preference
		/// </summary>
		private bool m_bCaretTimeAdjust = false;

		/// <summary>
		/// Scrolling variable
		/// </summary>
		private System.Windows.Forms.Timer m_oMouseTimerScrolling;

		/// <summary>
		/// Worker scrolling point
		/// </summary>
		private Core.Graphics.BBPoint m_oMouseLeftTimerScrollingPoint;

		/// <summary>
		/// Refresh settler timer
		/// </summary>
		private System.Windows.Forms.Timer m_oRefreshSettler;

		/// <summary>
		/// Active selection type
		/// </summary>
		protected SelectionTypeEnu m_eActiveSelectionType = SelectionTypeEnu.None;

		/// <summary>
		/// <c>true</c> if left mouse button is down
		/// </summary>
		protected bool m_bMouseLeftDown = false;

		/// <summary>
		/// Keep track if the Clear/DeSelect from DeSelectAllText should 
		/// clear out the UpDown Star position
		/// </summary>
		private bool m_bClearUpDown = true;

		/// <summary>
		/// A hash table of the document context and the node where the cursor was when the document context changed, meaning if the text data changes and the cursor node is not part of it, it's position will default back to the start
		/// </summary>
		protected Dictionary<DocumentContext, PDFTextChar> m_oCursorHash = null;

		/// <summary>
		/// Keep CursorRectangle on insert mode
		/// </summary>
		private bool m_bInsertMode = false;

		#endregion


		#region Construction/Destruction

		/// <summary>
		/// Constructor
		/// </summary>
		public SelectText(string pKey) : this(null, null, null, pKey)
		{
		}

		public SelectText(InputManager pInputManager, Mirilix.Framework.Support.Units.UnitsManager pUnitsManager, Mirilix.Framework.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false)
		{
			m_oIBeamVerticalCursor = Input.AInteraction.LoadCursor("SelectTextVertical.cur");
			OnSelectRectangle += new Input.Select.SelectRectangle.SelectRectangleHandler(SelectText_OnSelectRectangle);
			m_oMouseDown = Core.Graphics.BBPoint.Empty;
			m_oMouseHoverCommand = null;
			m_oCursorNode = null;
			m_oCursorSmart = null;
			m_oSelectionStartNode = null;
			m_ePreviousSelectionOrder = PDFTextData.CharacterOrderEnum.Equal;
			m_bSmartSelectionProcessing = false;
			m_oCursorTimer = new System.Windows.Forms.Timer();
			// The 500 ms blink is replaced by the system caret blink time in Init when the system
			// gives a positive value.
			m_oCursorTimer.Interval = 500;
			m_oCursorTimer.Tick += new EventHandler(m_oCursorTimer_Tick);
			m_oMouseTimerScrolling = new System.Windows.Forms.Timer();
			// The auto-scroll tick runs every 33 ms, about 30 steps a second.
			m_oMouseTimerScrolling.Interval = 33;
			m_oMouseTimerScrolling.Tick += new System.EventHandler(this.OnTimedEventMouseTimerScrolling);
			m_oRefreshSettler = new System.Windows.Forms.Timer();
			// The settler fires 500 ms after the last selection change.
			m_oRefreshSettler.Interval = 500;
			m_oRefreshSettler.Tick += new System.EventHandler(OnTimedEventRefreshViewSettler);
			m_bCursorToggle = false;
			m_bCursorIsAfterCharacter = false;
			m_bPhantomSelectionStart = false;
			m_fCachedUpDownPosition = -1f;
			m_eActiveSelectionType = GetSelectionTypeDefault();
			m_bMouseLeftDown = false;
			m_bClearUpDown = true;
			m_oCursorHash = new Dictionary<DocumentContext, PDFTextChar>();
			// The tool starts in insert mode, and Reset sets it back. The Insert key toggles it.
			m_bInsertMode = true;
			Redline.Core.OnDocumentContextClosed += Redline_OnDocumentContextClosed;
		}

		/// <summary>
		/// Extension validation version of <c>DocSecurityFlags</c> of the <c>Document</c>.
		/// </summary>
		/// <param name="pDocSecurityFlags">The document security</param>
		/// <returns>Return true if extension supports the language settings in the document security</returns>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			if (null == pDocSecurityFlags) return false;
			// Text selection is only offered when the document allows copying. Missing flags deny
			// it.
			return pDocSecurityFlags.CanCopy;
		}

		/// <summary>Where the cursor is</summary>
		public PDFTextChar CursorNode { get { return m_oCursorNode; } protected set { m_oCursorNode = value; } }

		/// <summary>Where the selection starts</summary>
		public PDFTextChar SelectionStartNode { get { return m_oSelectionStartNode; } internal set { m_oSelectionStartNode = value; } }

		/// <summary>Cursor position relative to letter</summary>
		public bool CursorIsAfterCharacter { get { return m_bCursorIsAfterCharacter; } protected set { m_bCursorIsAfterCharacter = value; } }

		/// <summary>Phantom selection flag</summary>
		public bool PhantomSelectionStart { get { return m_bPhantomSelectionStart; } }

		/// <summary>
		/// Clear the selection start node
		/// </summary>
		public void SelectionStartNodeClear()
		{
			m_oSelectionStartNode = null;
		}

		/// <summary>
		/// Check if mode supports mouse pan via OnPanMouseWheel
		/// </summary>
		protected internal override AutoPanTypeEnu AutoPan { get { return AutoPanTypeEnu.None; } }

		/// <summary>
		/// Start cursor timer
		/// </summary>
		public void StartCursorTimer()
		{
			m_oCursorTimer.Start();
		}

		/// <summary>
		/// Clear cursor positions when a document is closed
		/// </summary>
		/// <param name="docContext"></param>
		private void Redline_OnDocumentContextClosed(DocumentContext docContext)
		{
			if (docContext != null)
			{
				if (m_oCursorHash.ContainsKey(docContext))
				{
					// Saved carets for a closed document are dropped so the dictionary does not
					// keep its text data.
					m_oCursorHash.Remove(docContext);
				}
			}
		}

		/// <summary>
		/// In case old mode was SelectText - cursor always is always turned off
		/// </summary>
		/// <param name="pNewMode">the new mode about to be activated</param>
		/// <param name="pPush">special parameter where we are unsure why this is true yet</param>
		public override void OnBeforeInteractionModeSwitch(Input.AInteraction pNewMode, bool pPush)
		{
			// turn off the cursor - if supported
			if (this.IsCursorSupported)
			{
				m_oCursorTimer.Stop();
				// Before a mode switch the caret is erased if it is drawn, so no XOR line is left
				// on the page.
				if (m_bCursorToggle)
				{
					ToggleCursorShown();
				}
			}
		}

		/// <summary>
		/// Select rectangle event
		/// </summary>
		/// <param name="pRectangle">The rectangle</param>
		/// <param name="pRightToLeft">If it's right-to-left</param>
		private void SelectText_OnSelectRectangle(Core.Graphics.BBRectangleF pRectangle, bool pRightToLeft)
		{
			m_oMouseDown = Core.Graphics.BBPoint.Empty;
			Redline.Core.RefreshDisplay();
			switch (m_eActiveSelectionType)
			{
				case SelectionTypeEnu.Generic: OnSelectGeneric(pRectangle, pRightToLeft); break;
			}
		}

		/// <summary>
		/// Only allow text box to scroll the page with mouse selection
		/// </summary>
		protected virtual bool SupportTextBoxSelection { get { return true; } }

		/// <summary>
		/// Indicates whether the text context menu is supported
		/// </summary>
		public virtual bool SupportTextContextMenu { get { return true; } }

		/// <summary>
		/// On some successful text selection events
		/// </summary>
		/// <param name="pSelectedText">The selected text</param>
		protected virtual void OnSelectText(List<BBRectangleF> pSelectedText)
		{
		}

		/// <summary>
		/// On some successful generic selection events
		/// </summary>
		/// <param name="pRectangle">The rectangle</param>
		/// <param name="pRightToLeft">is it right-to-left?</param>
		protected virtual void OnSelectGeneric(Core.Graphics.BBRectangleF pRectangle, bool pRightToLeft)
		{
		}

		/// <summary>
		/// On some successful text selection events
		/// </summary>
		/// <param name="pRectangle">The rectangle</param>
		protected virtual void OnSelectImage(Core.Graphics.BBRectangleF pRectangle)
		{
		}

		/// <summary>
		/// Change the Cursor to the I-Beam
		/// </summary>
		public override Cursor Cursor
		{
			get
			{
				switch (m_eActiveSelectionType)
				{
					case SelectionTypeEnu.TextFlow:
						{
							if (null != m_oMouseHoverCommand)
							{
								DocumentContext pDocumentContext = ActiveDocumentCanvas.DocumentContext;
								if (pDocumentContext == null)
									return Cursors.Default;
								DradeZa.Page oPageContext = pDocumentContext.ActivePage;
								// Text rotation relative to the page, folded into 0 to 359. For
								// example, text at 0 with a page rotate of 270 gives -270, which
								// becomes 90 and uses the vertical I-beam.
								int iPageRotate = (int)m_oMouseHoverCommand.Rotation;
								iPageRotate -= oPageContext.Rotate;
								iPageRotate = iPageRotate % 360;
								if (iPageRotate < 0) iPageRotate += 360;
								// the half range is for the vertical, this can be compared to make sure they match
								const int iCursorDownDiff = 45;
								// Within 45 degrees of 0 or 180 the text runs horizontally, so the
								// normal I-beam is used. For example, 190 is horizontal and 100 is
								// vertical.
								if (iPageRotate < iCursorDownDiff || iPageRotate > (360 - iCursorDownDiff) ||
									(iPageRotate > (180 - iCursorDownDiff) && iPageRotate < (180 + iCursorDownDiff)))
								{
									return AInteraction.CURSOR_IBEAM;
								}
								return m_oIBeamVerticalCursor;
							}
							else
								return AInteraction.CURSOR_IBEAM;
						}
					case SelectionTypeEnu.TextBox:
						return AInteraction.CURSOR_IBEAM_BOX;
					case SelectionTypeEnu.Generic:
						return AInteraction.CURSOR_CROSSHAIR;
					default:
						return Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Refresh cursor
		/// </summary>
		protected void UpdateMouseCursor()
		{
			Redline.Core.InputManager.SetDocumentViewCursor(this.Cursor);
		}
		#endregion


		#region Input Operations

		#region State

		/// <summary>
		/// After calling Init, we need to re-initialize our cursor to the beginning of the document - make sure the
		/// active page is made visible
		/// </summary>
		public override void Init()
		{
			InitNewPage(Redline.Core.ActiveDocumentContext);
			// A non-positive blink time leaves m_bCaretTimeAdjust false. The timer then ticks
			// without toggling, so the caret stays as last drawn.
			int iCaretTime = (int)User32.GetCaretBlinkTime();
			m_bCaretTimeAdjust = iCaretTime > 0;
			if (m_bCaretTimeAdjust) m_oCursorTimer.Interval = iCaretTime;
			base.Init();
		}


		/// <summary>
		/// Whenever the page changes in the document, it is imperative that we reset the cursor position to the
		/// beginning of the document.
		/// </summary>
		public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{
			InitNewPage(pDocumentContext);
		}
		/// <summary>
		/// Whenever the page changes in the document, it is imperative that we reset the cursor position to the
		/// beginning of the document.
		/// </summary>
		public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
		{
			if (null != pDocumentContextOld)
			{
				if (null != m_oCursorNode)
				{
                    // The caret for the outgoing document is stored before InitNewPage replaces
                    // it, so returning to that document can restore it.
                    m_oCursorHash[pDocumentContextOld] = m_oCursorNode;
				}
			}
			InitNewPage(pDocumentContextNew);
		}


		/// <summary>
		/// Clear annotation reference in <see cref="InitNewPage"/>
		/// </summary>
		protected virtual bool ClearAnnotationInInit { get { return true; } }

		/// <summary>
		/// Reset the cursor to the beginning of the document
		/// </summary>
		protected virtual void InitNewPage(DocumentContext pDocumentContext)
		{
			m_oCursorSmart = null;
			m_bSmartSelectionProcessing = false;
			if (null != pDocumentContext)
			{
				if (this.ClearAnnotationInInit)
				{
					// do not allow a selected annotation to stay in flux during the change - there are many reasons
					// why this is not a brilliant idea
					pDocumentContext.ActiveAnnotation = null;
				}
				DradeZa.Page oPage = pDocumentContext.ActivePage;
				if (null != oPage)
				{
					Redline.Core.PageManager.ProtectTextPage(oPage);
					PDFTextData oTextData = oPage.TextData;
					if (null == oTextData)
					{
						// With no text data there is nothing to place a caret in, so the tool
						// falls back to the default interaction.
						Redline.Core.InputManager.SetDefaultInteraction(); // previous textdata was not loaded in time normally so no exception but we need to revert back to selecttool.
						return;
					}
				}
				LoadCursorPosition(pDocumentContext);
				m_bPhantomSelectionStart = false;
				m_fCachedUpDownPosition = -1f;
				// Start the cursor - if supported
				if (this.IsCursorSupported)
				{
					// The flag starts false here, so this call draws the caret at its new
					// position.
					ToggleCursorShown(); // we need to update to the newly set position
					m_oCursorTimer.Start();
				}
			}
		}

		/// <summary>
		/// Places the caret on the active page of the document context: at the caret saved for that
		/// context when it still belongs to the page's text data, else at the first character.
		/// </summary>
		protected void LoadCursorPosition(DocumentContext pDocumentContext)
		{
			PDFTextChar first = null;
			PDFTextData oTextData = pDocumentContext.ActivePage?.TextData;
			if (null != oTextData)
			{
                    PDFTextChar oTextChar;
                    // A saved caret is reused only if it belongs to the same text data and is
                    // still in its character list. Otherwise the caret goes to the first
                    // character.
                    if (m_oCursorHash.TryGetValue(pDocumentContext, out oTextChar))
                    {
                        if (oTextChar.TextCommand.PDFTextData == oTextData)
                        {
                            var ptc = oTextData.First;
                            while (ptc != null)
                            {
                                if (ptc == oTextChar)
                                {
                                    first = oTextChar;
                                    break;
                                }
                                ptc = ptc.Next;
                            }
                            if (ptc == null) first = oTextData.First;
                        }
                        else
                        {
                            first = oTextData.First;
                        }
                    }
                    else
                    {
                        first = oTextData.First;
                    }
			}
			this.UpdateCursor(first, false);
		}

		/// <summary>
		/// Whenever the optional content changes, the textdata changes which means saved PDFTextChars might
		/// become invalid - just simplify the code to the default mode
		/// </summary>
		/// <param name="pDocument">The document</param>
		public override void OnOptionalContentBeforeChanged(DradeZa.Document pDocument)
		{
			Redline.Core.InputManager.SetDefaultInteraction();
		}

		/// <summary>
		/// Reset 
		/// </summary>
		public override void Reset()
		{
			// m_bClearUpDown is false during the base TextBox mouse-up. A Reset raised from there
			// keeps the selection start.
			m_bInsertMode = true;
			Redline.Core.PageManager.ProtectTextPage(null);
			if (m_bClearUpDown && this.DeselectAllText(true))
			{
				m_oSelectionStartNode = null;
			}
			base.Reset();
		}
		#endregion


		#region Overrides

		/// <summary>
		/// Get status bar message
		/// </summary>
		public override String Message { get { return Mirilix.Properties.Resources.StrSelectTextMsg; } }

		/// <summary>
		/// Indicates whether this extension allow do annotation selection
		/// </summary>
		public override bool AllowAnnotationSelection { get { return false; } }

		/// <summary>
		/// Indicates if this extension supports SHIFT key
		/// </summary>
		public override bool SupportSHIFT { get { return false; } }

		/// <summary>
		/// True to tell page viewer to talk to mouse if key up, false to ignore
		/// </summary>
		public override bool InterceptShift { get { return true; } }


		/// <summary>
		/// Tell keydown whether we are in insert mode or not
		/// </summary>
		protected bool InsertMode { get { return m_bInsertMode; } }


		/// <summary>
		/// Check if <c>GenericSelection</c> is allowed
		/// </summary>
		public virtual bool GenericSelectionSupported { get { return false; } }
		
		/// <summary>
		/// Select Image or TextBox as Default
		/// </summary>
		public virtual bool UseTextBoxAsDefault { get { return true; } }

		/// <summary>
		/// Get the default selection type - first test if generic selection allowed, otherwise
		/// it will be <c>TextBox</c> if supported and used as default, else <c>None</c>
		/// </summary>
		/// <returns></returns>
		private SelectionTypeEnu GetSelectionTypeDefault()
		{
			if (GenericSelectionSupported) return SelectionTypeEnu.Generic;
			if (SupportTextBoxSelection && UseTextBoxAsDefault) return SelectionTypeEnu.TextBox;
			return SelectionTypeEnu.None;
		}

		/// <summary>
		/// Offsets the temp point vertically when in text box selection mode
		/// </summary>
		protected override BBPointF ScreenTempPoint
		{
			get
			{
				return base.ScreenTempPoint;
			}
			set
			{
				var selectionType = m_eActiveSelectionType;
				if (selectionType == SelectionTypeEnu.TextBox)
				{
					// In TextBox mode the temp point sits 16 pixels below the mouse. For example,
					// a mouse at y 100 stores y 116.
					value.Y += 16f;
				}
				base.ScreenTempPoint = value;
			}
		}

		/// <summary>
		/// False to prevent the usage of the cursor - where the cursor just does nothing like not show the cursor,
		/// but also the ArrowKeys just do nothing when this is false
		/// </summary>
		public virtual bool IsCursorSupported { get { return true; } }

		/// <summary>
		/// Tick off the caret blink time and blink the text cursor if cursor is visible
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event</param>
		private void m_oCursorTimer_Tick(Object sender, EventArgs e)
		{
			if (m_bCaretTimeAdjust)
				ToggleCursorShown();
		}
		/// <summary>
		/// Handles toggling cursor
		/// </summary>
		private void ToggleCursorShown()
		{
			// do not draw the cursor when the user has selected text, hide the cursor
			if (!Redline.Core.TextManager.IsTextSelected() && this.IsCursorSupported && null != m_oCursorNode)
			{
				DocumentCanvas oPageViewer = this.ActiveDocumentCanvas;
				Graphics oGDIGraphics = oPageViewer.CreateGraphics();
				ToggleCursorShown(oGDIGraphics);
				oGDIGraphics.Dispose();
			}
		}

		/// <summary>
		/// Hook into the m_bCursorToggle and XOR the canvas with white, thus reversing the pixels we drew previously
		/// (black), which has the effect of making the cursor erased from the page.
		/// </summary>
		/// <param name="pGDIGraphics">The graphics to draw the cursor with</param>
		private void ToggleCursorShown(Graphics pGDIGraphics)
		{
			DocumentCanvas oPageViewer = this.ActiveDocumentCanvas;
			// A white pen with R2_XORPEN inverts the pixels it covers. Drawing the same line twice
			// restores the page exactly, which is how the caret blinks without a repaint.
			IntPtr hPen = GDI32.CreatePen(0, 1, ColorTranslator.ToWin32(Color.White));
			IntPtr hDC = pGDIGraphics.GetHdc();
			IntPtr hPrevPen = GDI32.SelectObject(hDC, hPen);
			GDI32.SetROP2(hDC, 7); // R2_XORPEN
			// This reads m_oCursorNode without a null check. Callers check it before they call.
			BBPointF[] aCursorPointsPDF = m_oCursorNode.GetCursor(m_bCursorIsAfterCharacter);
			BBPoint cursorScreen1 = BBPoint.Round(oPageViewer.PDFToScreen(aCursorPointsPDF[0])); 
			BBPoint cursorScreen2 = BBPoint.Round(oPageViewer.PDFToScreen(aCursorPointsPDF[1]));
			GDI32.MoveToEx(hDC, cursorScreen1.X, cursorScreen1.Y, IntPtr.Zero);
			GDI32.LineTo(hDC, cursorScreen2.X, cursorScreen2.Y); // using GDI to paint the line
			GDI32.SelectObject(hDC, hPrevPen);
			pGDIGraphics.ReleaseHdc(hDC);
			GDI32.DeleteObject(hPen);
			// m_bCursorToggle is true while the inverted caret line is on screen. Every caller
			// must pair draws, or the caret is left stuck on or off.
			m_bCursorToggle = !m_bCursorToggle; // query this value first thing when this is called to toggle the caret
		}

		/// <summary>
		/// Check if the cursor is visible 
		/// </summary>
		/// <returns>True if allowed, false otherwise</returns>
		private bool IsCursorVisible
		{
			get
			{
				if (m_oCursorNode == null)
					return false;

				var canvasCmd = ActiveDocumentCanvas;
				if (canvasCmd == null)
					return false;

				BBPointF[] aCursorPointsPDF = m_oCursorNode.GetCursor(m_bCursorIsAfterCharacter);
				BBPoint cursorScreen1 = BBPoint.Round(canvasCmd.PDFToScreen(aCursorPointsPDF[0]));
				BBPoint cursorScreen2 = BBPoint.Round(canvasCmd.PDFToScreen(aCursorPointsPDF[1]));

				var rect = canvasCmd.Bounds.ToBB();
				return rect.Contains(cursorScreen1) && rect.Contains(cursorScreen2);
			}
		}

		/// <summary>
		/// Get a rectangle (in screen space) around the cursor of the given character
		/// </summary>
		/// <param name="pChar">The character</param>
		/// <param name="pIsAfterCharacter">True if the cursor is after the character</param>
		/// <returns>The in screen space rectangle</returns>
		private BBRectangle GetCursorScreenRectangle(PDFTextChar pChar, bool pIsAfterCharacter)
		{
			DocumentCanvas oPageViewer = this.ActiveDocumentCanvas;
			BBPointF[] aCursorPoints = pChar.GetCursor(pIsAfterCharacter);
			aCursorPoints[0] = oPageViewer.PDFToScreen(aCursorPoints[0]);
			aCursorPoints[1] = oPageViewer.PDFToScreen(aCursorPoints[1]);
			// The screen rectangle is padded 4 pixels on every side. For example, caret ends at
			// (10,20) and (10,35) give x 6, y 16, width 8 and height 23.
			int x = (int)Math.Min(aCursorPoints[0].X, aCursorPoints[1].X) - 4;
			int y = (int)Math.Min(aCursorPoints[0].Y, aCursorPoints[1].Y) - 4;
			int w = (int)Math.Abs(aCursorPoints[0].X - aCursorPoints[1].X) + 8;
			int h = (int)Math.Abs(aCursorPoints[0].Y - aCursorPoints[1].Y) + 8;
			var r = new BBRectangle(x, y, w, h);
			return r;
		}

		/// <summary>
		/// Allow KeyDown when this is true - this control whether keydown is the selecttext version or the base version
		/// </summary>
		protected virtual bool AllowBaseKeyDown { get { return true; } }

		/// <summary>
		/// Handles the cursor navigation by incrementing or decrementing the appropriate variables
		/// </summary>
		/// <param name="e">The event arguments received from the event handler</param>
		/// <returns>True</returns>
		public override bool KeyDown(KeyEventArgs e)
		{
			if (!IsCursorSupported)
			{
				return base.KeyDown(e);
			}
			bool bHandled = false;
			BBRectangleF rcInvalidPDF = BBRectangleF.Empty;
			DocumentCanvas oPageViewer = this.ActiveDocumentCanvas;
			bool bModeRefresh;
			BBRectangle rcInvalid;
			bool bBaseKey;
			if (e.KeyData.Equals(Keys.Escape))
			{
				Redline.Core.InputManager.SetDefaultInteraction(false);
			}
			else if (null == m_oCursorNode)
			{
				return true;
			}
			else
			{
				// The caret is hidden before any movement, so the XOR line is erased at its old
				// position rather than the new one.
				m_oCursorTimer.Stop();
				if (m_bCursorToggle)
				{
					ToggleCursorShown();
				}
				bModeRefresh = false;
				bBaseKey = false;
				try
				{
					#region Refresh managment
					// manage the refresh's within each region
					// can only adjust the valid ones whenever the DocumentCanvas is updated (performance sake)
					// this is necessary since some of the operations change the height and refreshes may continue scrolling
					// invalid rect with ensure enough entities are refreshed to maintain the correct paint
					#endregion

					if (0 == (e.Modifiers & Keys.Control))
					{
						if (0 == (e.Modifiers & Keys.Alt))
						{
							if (0 == (e.Modifiers & Keys.Shift))
							{
								// No modifiers
								#region Navigation
								switch (e.KeyCode)
								{
									case Keys.Left: LeftKeySelect(false); bModeRefresh = true; break;
									case Keys.Right: RightKeySelect(false); bModeRefresh = true; break;
									case Keys.Up: UpKeySelect(false); bModeRefresh = true; break;
									case Keys.Down: DownKeySelect(false); bModeRefresh = true; break;
									case Keys.Home: HomeKeySelect(false); bModeRefresh = true; break;
									case Keys.End: EndKeySelect(false); bModeRefresh = true; break;
									case Keys.Delete:
										if (!DeleteKey(out rcInvalidPDF))
											break;
										bModeRefresh = true;
										bHandled = true;
										break;
									case Keys.Insert:
										m_bInsertMode = !m_bInsertMode;
										break;
									default:
										bBaseKey = true;
										break;
								} // switch
								#endregion
							}
							else
							{
								#region Selection with SHIFT
								switch (e.KeyCode)
								{
									case Keys.Left: LeftKeySelect(true); break;
									case Keys.Right: RightKeySelect(true); break;
									case Keys.Up: UpKeySelect(true); break;
									case Keys.Down: DownKeySelect(true); break;
									case Keys.Home: HomeKeySelect(true); break;
									case Keys.End: EndKeySelect(true); break;
									default: bBaseKey = true; break;
								}
								#endregion
							}
						}
						else
						{
							// ALT is down
							// ignore for now
						}
					}
					else
					{
						if (0 == (e.Modifiers & Keys.Alt))
						{
							if (0 == (e.Modifiers & Keys.Shift))
							{
								// only CTRL is down

								#region CTRL Modifications
								switch (e.KeyCode)
								{
									case Keys.A:
										// select all
										Redline.Core.InputManager.SelectAllText();
										break;
									case Keys.B:
										if (!SetBold()) bBaseKey = true;
										break;
									case Keys.C:
										if (!Redline.Core.TextManager.IsTextSelected()) break;
										Redline.Core.Container.CopyItem();
										break;
									case Keys.I:
										if (!SetItalic()) bBaseKey = true;
										break;
									case Keys.S:
										Redline.Core.InputManager.SetDefaultInteraction(false);
										return base.KeyDown(e);
									case Keys.V:
										// With paste support the override handles CTRL+V.
										// Otherwise plain clipboard text goes to the container
										// paste.
										if (SupportPaste)
										{
											if (!Paste())
												break;
											bModeRefresh = true;
											bHandled = true;
											break;
										}
										if (!Clipboard.ContainsText(TextDataFormat.Text)) break;
										Redline.Core.Container.PasteItem(true);
										break;
									case Keys.X:
										if (!Cut())
											break;
										bModeRefresh = true;
										bHandled = true;
										break;
									case Keys.Insert:
										if (!Redline.Core.TextManager.IsTextSelected()) break;
										Redline.Core.Container.CopyItem();
										break;
									case Keys.Left: CTRLLeftKey(false); bModeRefresh = true; break;
									case Keys.Right: CTRLRightKey(false); bModeRefresh = true; break;
									case Keys.Home: CTRLHomeKey(false); bModeRefresh = true; break;
									case Keys.End: CTRLEndKey(false); bModeRefresh = true; break;
									default: bBaseKey = true; break;
								}
								#endregion
							}
							else
							{
								// only when CTRL - SHIFT is down
								#region CTRL String Modifications with SHIFT
								switch (e.KeyCode)
								{
									case Keys.A:
										Redline.Core.InputManager.SelectAllText();
										break;
									case Keys.S:
										Redline.Core.InputManager.SetDefaultInteraction(false);
										return base.KeyDown(e);
									case Keys.Left: CTRLLeftKey(true); break;
									case Keys.Right: CTRLRightKey(true); break;
									case Keys.Home: CTRLHomeKey(true); break;
									case Keys.End: CTRLEndKey(true); break;
									default: bBaseKey = true; break;
								}
								#endregion
							}
						}
						else
						{
							// ALT is down
							// ignore for now
						}
					} // CTRL
					// Plain moves and edits drop the selection and its anchor. Shifted moves keep
					// them.
					if (bModeRefresh)
					{
						bHandled |= this.DeselectAllText(false);
						m_oSelectionStartNode = null;
					}

					// A key that left the caret off-screen also counts as handled, so the code
					// below scrolls to it.
					bHandled |= !IsCursorVisible && !bBaseKey;
					if (bBaseKey && AllowBaseKeyDown)
						return base.KeyDown(e);

				}
				finally
				{
					// When the key changed the view, the flag is set to shown before the
					// invalidate. Paint then redraws the caret once on the fresh canvas.
					if (bHandled)
					{
						m_bCursorToggle = true;
						if (!ForceCursorVisible())
						{
							if (!rcInvalidPDF.IsEmpty)
							{
								rcInvalid = BBRectangle.Round(oPageViewer.PDFToScreen(rcInvalidPDF));
								rcInvalid.Inflate(10, 10);
								oPageViewer.Invalidate(rcInvalid.ToGDI());
							}
							else oPageViewer.Invalidate();
						}
					}
					else
					{
						// When nothing was repainted, the caret hidden at the start of the key is
						// drawn again here by XOR.
						ToggleCursorShown();
					}
					// The blink restarts only if this tool is still active. Escape or CTRL+S may
					// have switched to the default interaction above.
					if (Redline.Core.InputManager.CurrentInteraction.Key != Redline.Core.InputManager.DefaultInterractionMode)
					{
						m_oCursorTimer.Start();
					}
				} // when finally
			}  // else (of if e.keydata)
			return true;
		}
		/// <summary>
		/// Handles the pressing of keys that are implementation dependent and may not be traditional
		/// </summary>
		/// <param name="e">The event arguments received from the event handler</param>
		public override void KeyPress(KeyPressEventArgs e)
		{
			if (!IsCursorSupported)
			{
				base.KeyPress(e);
				return;
			}
			e.Handled = true;
			// Any key with no caret is swallowed, which stops base processing of CTRL+S.
			if (m_oCursorNode == null) // special hack to override base key processing on CTRL+S
				return;
			m_oCursorTimer.Stop();
			int iPressedKey = e.KeyChar;
			bool bHandled = false;
			BBRectangleF rcInvalidPDF = BBRectangleF.Empty;
			bool bModeRefresh = false;
			DocumentCanvas oPageViewer;
			BBRectangle rcInvalid;
			switch (iPressedKey)
			{
				case 8: // backspace
					bHandled = BackspaceKey(out rcInvalidPDF);
					break;
				case 13: // CR
					bHandled = EnterKey();
					break;
				default:
					// Control characters other than backspace and CR are ignored.
					if (iPressedKey >= 32) bHandled = GenericKey((Char)iPressedKey, out bModeRefresh, out rcInvalidPDF);
					break;
			} // switch
			#region Refresh managment
			// manage the refresh's within each region
			// can only adjust the valid ones whenever the DocumentCanvas is updated (performance sake)
			// this is necessary since some of the operations change the height and refreshes may continue scrolling
			// invalid rect with ensure enough entities are refreshed to maintain the correct paint
			#endregion
			if (bHandled)
			{
				oPageViewer = this.ActiveDocumentCanvas;
				m_bCursorToggle = true;
				if (!ForceCursorVisible())
				{
					if (!rcInvalidPDF.IsEmpty)
					{
						rcInvalid = BBRectangle.Round(oPageViewer.PDFToScreen(rcInvalidPDF));
						rcInvalid.Inflate(10, 10);
						oPageViewer.Invalidate(rcInvalid.ToGDI());
					}
					else oPageViewer.Invalidate();
				}
			}
			// When a generic key switched mode, the blink is not restarted.
			if (!bModeRefresh) m_oCursorTimer.Start();
		}

		#region Overriden cut/copy/paste operations

		/// <summary>
		/// Do text based cut
		/// </summary>
		protected virtual bool Cut() { return false; }
		/// <summary>
		/// Acknowledge if extension supports text paste. Default false.
		/// </summary>
		protected virtual bool SupportPaste { get { return false; } }
		/// <summary>
		/// Do text based paste if supported
		/// </summary>
		protected virtual bool Paste() { return false; }
		#endregion

		#region Overriden keyboard processors
		/// <summary>
		/// Overridable generic key. Generic keys are characters or other like charachters 
		/// commands like delete and backspace
		/// </summary>
		/// <param name="pChar">Last pressed character</param>
		/// <param name="pModeSwitched">True if mode switched, false otherwise</param>
		/// <param name="pInvalidRectPDF">reference to an invalid area that needs to be redrawn</param>
		/// <returns>True if handled, false otherwise</returns>
		protected virtual bool GenericKey(Char pChar, out bool pModeSwitched, out BBRectangleF pInvalidRectPDF)
		{
			pModeSwitched = false;
			pInvalidRectPDF = BBRectangleF.Empty;
			return false;
		}
		/// <summary>
		/// Overridable delete key
		/// </summary>
		/// <param name="pInvalidRectPDF">reference to an invalid area that needs to be redrawn</param>
		/// <returns>True if handled, false otherwise</returns>
		protected virtual bool DeleteKey(out BBRectangleF pInvalidRectPDF)
		{
			pInvalidRectPDF = BBRectangleF.Empty;
			return false;
		}
		/// <summary>
		/// Overrideable backspace key
		/// </summary>
		/// <param name="pInvalidRectPDF">reference to an invalid area that needs to be redrawn</param>
		/// <returns>True if handled, false otherwise</returns>
		protected virtual bool BackspaceKey(out BBRectangleF pInvalidRectPDF)
		{
			pInvalidRectPDF = BBRectangleF.Empty;
			return false;
		}
		/// <summary>
		/// Overrideable Enter key
		/// </summary>
		/// <returns>True if handled, false otherwise</returns>
		protected virtual bool EnterKey() { return false; }

		/// <summary>
		/// Set the bold property on the selected text
		/// </summary>
		/// <returns>True value if handled, false otherwise</returns>
		public virtual bool SetBold() { return false; }
		/// <summary>
		/// Set the ilatic property on the selected text
		/// </summary>
		/// <returns>True value if handled, false otherwise</returns>
		public virtual bool SetItalic() { return false; }

		/// <summary>
		/// Moves cursor / text selection left by one character
		/// </summary>
		/// <param name="pSelectText">True to select changed text, false otherwise</param>
		private void LeftKeySelect(bool pSelectText)
		{
			DocumentContext pDocContext = this.ActiveDocumentCanvas.DocumentContext;
			if (pDocContext == null) return;
			PDFTextData oTextData = pDocContext.ActivePage.TextData;
			m_fCachedUpDownPosition = -1f; // forget our cached updown position
			PDFTextChar pNewPlainCursor = m_oCursorNode;
			if (!pSelectText && Redline.Core.TextManager.IsTextSelected())
			{
				// there is a selection - collapse it towards its start
				PDFTextData.CharacterOrderEnum eOrder = oTextData.CompareOrder(m_oSelectionStartNode, m_oCursorNode);
				// An unshifted Left with a selection collapses to whichever end comes first.
				if (PDFTextData.CharacterOrderEnum.Forward == eOrder)
					pNewPlainCursor = m_oSelectionStartNode;
				m_bCursorIsAfterCharacter = false;
				m_bPhantomSelectionStart = false;
			}
			else if (m_bCursorIsAfterCharacter)
			{
				// this is just displaced cursor
				m_bCursorIsAfterCharacter = false;
				if (pSelectText && null == m_oSelectionStartNode)
				{
					m_oSelectionStartNode = m_oCursorNode;
					m_bPhantomSelectionStart = true;
				}
			}
			else if (null != m_oCursorNode.Previous)
			{
				pNewPlainCursor = m_oCursorNode.Previous;
				if (pNewPlainCursor.AllowsCursorToBeAfter)
					m_bCursorIsAfterCharacter = true;
				else
					m_bCursorIsAfterCharacter = false;
			}
			if (pSelectText)
			{
				m_bCursorIsAfterCharacter = false;
				// A new shifted move anchors at the character after the new caret, which is where
				// the caret stood before the move.
				if (null == m_oSelectionStartNode) m_oSelectionStartNode = pNewPlainCursor.Next;
				// If the selection has shrunk back to its anchor on the same side, it is empty.
				// The anchor is dropped and a plain caret is drawn.
				if (m_oSelectionStartNode == pNewPlainCursor && m_bCursorIsAfterCharacter == m_bPhantomSelectionStart)
				{ // very special case for invalidation
					DeselectAllText(false);
					this.UpdateCursor(pNewPlainCursor, m_bCursorIsAfterCharacter);
					m_oSelectionStartNode = null;
				}
				else
				{
					this.UpdateSelection(pNewPlainCursor, false);
				}
			}
			else
			{
				UpdateCursor(pNewPlainCursor, m_bCursorIsAfterCharacter);
				m_oSelectionStartNode = null;
			}
		}
		/// <summary>
		/// Moves cursor / text selection to the beginning of the previous word
		/// </summary>
		/// <param name="pSelectText">True to select Text, false otherwise</param>
		private void CTRLLeftKey(bool pSelectText)
		{
			m_fCachedUpDownPosition = -1f; // forget our cached updown position
			var currChar = m_oCursorNode;
			var prevChar = m_oCursorNode.Previous;

			while (null != prevChar)
			{
				// Walk back to the previous boundary character. The target is the character just
				// after it, unless that one is itself a line mark or allows an after position.
				if (prevChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space) ||
					prevChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Punctuation) ||
					prevChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine) ||
					prevChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.PhantomSpace))
				{
					if (prevChar.Next != currChar)
					{
						var prevNearChar = prevChar.Next;
						if (!prevNearChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space) &&
							!prevNearChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Punctuation) &&
							!prevNearChar.AllowsCursorToBeAfter)
						{
							prevChar = prevNearChar;
							break;
						}
					}
				}
				prevChar = prevChar.Previous;
			}

			// No boundary before the caret means the word starts at the first character of the
			// text.
			if (null == prevChar)
			{
				currChar = currChar.TextCommand.PDFTextData.First;
			}
			else
			{
				currChar = prevChar;
			}

			if (pSelectText)
			{
				if (null == m_oSelectionStartNode) m_oSelectionStartNode = m_bCursorIsAfterCharacter ? m_oCursorNode.Next : m_oCursorNode;
				m_bCursorIsAfterCharacter = false;

				this.UpdateSelection(currChar, false);
			}
			else
			{
				UpdateCursor(currChar, false);
				m_oSelectionStartNode = null;
			}
		}
		/// <summary>
		/// Moves cursor / text selection right by one character
		/// </summary>
		/// <param name="pSelectText">True to select Text, false otherwise</param>
		private void RightKeySelect(bool pSelectText)
		{
			DocumentContext pDocContext = this.ActiveDocumentCanvas.DocumentContext;
			if (pDocContext == null) return;
			m_fCachedUpDownPosition = -1f; // forget our cached updown position
			PDFTextData oTextData = pDocContext.ActivePage.TextData;
			PDFTextChar pNewPlainCursor = m_oCursorNode;
			bool bNewCursorPosition = m_bCursorIsAfterCharacter;
			if (!pSelectText && Redline.Core.TextManager.IsTextSelected())
			{
				// there is a selection - collapse it towards its end
				PDFTextData.CharacterOrderEnum eOrder = oTextData.CompareOrder(m_oSelectionStartNode, m_oCursorNode);
				// An unshifted Right collapses to whichever end comes last, keeping the phantom
				// side of that end.
				if (PDFTextData.CharacterOrderEnum.Backward == eOrder)
				{
					pNewPlainCursor = m_oSelectionStartNode;
					m_bCursorIsAfterCharacter = m_bPhantomSelectionStart;
				}
				m_bPhantomSelectionStart = false;
			}
			else if (m_oCursorNode.AllowsCursorToBeAfter && !m_bCursorIsAfterCharacter)
				m_bCursorIsAfterCharacter = true;
			else if (null != m_oCursorNode.Next)
			{
				m_bCursorIsAfterCharacter = false;
				pNewPlainCursor = m_oCursorNode.Next;
			}
			else m_bCursorIsAfterCharacter = true;
			if (pSelectText)
			{
				if (null == m_oSelectionStartNode)
				{
					// If the caret was after its character, the anchor is the next character.
					// Otherwise it is the caret character.
					if (bNewCursorPosition && null != m_oCursorNode.Next)
						m_oSelectionStartNode = m_oCursorNode.Next;
					else m_oSelectionStartNode = m_oCursorNode;
				}
				if (m_oSelectionStartNode == pNewPlainCursor && m_bCursorIsAfterCharacter == m_bPhantomSelectionStart)
				{ // very special case for invalidation
					DeselectAllText(false);
					this.UpdateCursor(pNewPlainCursor, m_bCursorIsAfterCharacter);
					m_oSelectionStartNode = null;
				}
				else
				{
					this.UpdateSelection(pNewPlainCursor, false);
				}
			}
			else
			{
				UpdateCursor(pNewPlainCursor, m_bCursorIsAfterCharacter);
				m_oSelectionStartNode = null;
			}
		}
		/// <summary>
		/// Moves cursor / text selection to the start of the next word
		/// </summary>
		/// <param name="pSelectText">True to select text, false otherwise</param>
		private void CTRLRightKey(bool pSelectText)
		{
			m_fCachedUpDownPosition = -1f; // forget our cached updown position
			PDFTextChar pNewPlainCursor = m_oCursorNode;
			bool bNewCursorPosition = m_bCursorIsAfterCharacter;
			if (m_oCursorNode.AllowsCursorToBeAfter && !m_bCursorIsAfterCharacter)
			{
				// this is just displaced cursor
				m_bCursorIsAfterCharacter = true;
			}
			else
			{
				PDFTextChar pSearchCharacter = pNewPlainCursor.Next;
				bool bNonWhiteSpaceFlag = false;
				while (null != pSearchCharacter)
				{
					// Stop at a line end. Otherwise skip the boundary run and stop at the first
					// ordinary character after it.
					if (pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine))
					{
						break; // we've reached the end of the first parragraph
					}
					if (pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space) ||
						pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Punctuation) ||
						pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.PhantomSpace))
					{
						// we don't want to stop here, but we need to remember that we've seen it
						bNonWhiteSpaceFlag = true;
					}
					else if (bNonWhiteSpaceFlag) break;
					pSearchCharacter = pSearchCharacter.Next;
				}
				// Running off the end puts the caret after the last character.
				if (null == pSearchCharacter)
				{
					pNewPlainCursor = pNewPlainCursor.TextCommand.PDFTextData.Last;
					m_bCursorIsAfterCharacter = true;
				}
				else
				{
					if (pSearchCharacter.AllowsCursorToBeAfter)
						m_bCursorIsAfterCharacter = true;
					else m_bCursorIsAfterCharacter = false;
					pNewPlainCursor = pSearchCharacter;
				}
			}
			if (pSelectText)
			{
				if (null == m_oSelectionStartNode)
				{
					if (bNewCursorPosition && null != m_oCursorNode.Next)
						m_oSelectionStartNode = m_oCursorNode.Next;
					else m_oSelectionStartNode = m_oCursorNode;
				}
				this.UpdateSelection(pNewPlainCursor, false);
			}
			else
			{
				UpdateCursor(pNewPlainCursor, m_bCursorIsAfterCharacter);
				m_oSelectionStartNode = null;
			}
		}
		/// <summary>
		/// Move cursor / selection text up a line
		/// </summary>
		/// <param name="pSelectText">True to select text, false otherwise</param>
		private void UpKeySelect(bool pSelectText)
		{
			PDFTextChar pOldCursor = m_oCursorNode;
			if (null == pOldCursor) return;
			DradeZa.Page oPage = pOldCursor.TextCommand.PDFTextData.Page;
			int iRotate = oPage.Rotate % 360;
			bool bRotated = 90 == iRotate || 270 == iRotate;
			BBPointF oLocation;
			float fSize;
			// The column is set on the first vertical move only. Repeated Up and Down then keep
			// the original column across short lines. Left, Right, Home and End reset it to -1.
			if (m_fCachedUpDownPosition < 0f)
			{
				m_oCursorNode.GetPDFSpaceMetrics(out oLocation, out fSize);
				// On pages rotated 90 or 270, lines run vertically, so the column is measured on
				// Y.
				m_fCachedUpDownPosition = bRotated ? oLocation.Y : oLocation.X;
			}
			// find the line break that ends the previous line
			PDFTextChar pSearchCharacter = m_oCursorNode;
			// The caret may sit on its own line end, so the search starts one character back. That
			// way the end of the previous line is found, not this one.
			if (pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine))
				pSearchCharacter = pSearchCharacter.Previous;
			while (null != pSearchCharacter && !pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine))
			{
				pSearchCharacter = pSearchCharacter.Previous;
			}
			if (null != pSearchCharacter)
			{
				PDFTextChar pLineEnd = pSearchCharacter;
				while (null != pSearchCharacter)
				{
					pSearchCharacter.GetPDFSpaceMetrics(out oLocation, out fSize);
					float fPosition = bRotated ? oLocation.Y : oLocation.X;
					// Scan the previous line from its end backwards. Take the first character
					// within half its size of the column, or the first left of it.
					if (Math.Abs(fPosition - m_fCachedUpDownPosition) < fSize / 2f || fPosition < m_fCachedUpDownPosition)
					{
						if (pSearchCharacter.AllowsCursorToBeAfter)
							m_bCursorIsAfterCharacter = true;
						break;
					}
					// Reaching the line end before that one means the previous line is shorter
					// than the column, so the caret goes to its first character.
					if (pSearchCharacter != pLineEnd && pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine))
					{
						pSearchCharacter = pSearchCharacter.Next;
						break;
					}
					pSearchCharacter = pSearchCharacter.Previous;
				}
				// Running off the start of the text puts the caret after the line end that was
				// found.
				if (null == pSearchCharacter)
				{
					m_bCursorIsAfterCharacter = true;
					pSearchCharacter = pLineEnd;
				}
			}
			else if (pSelectText)
			{
				pSearchCharacter = pOldCursor.TextCommand.PDFTextData.First;
				m_bCursorIsAfterCharacter = false;
			}
			else return;
			if (null != pSearchCharacter)
			{
				if (pSelectText)
				{
					if (null == m_oSelectionStartNode) m_oSelectionStartNode = pOldCursor;
					this.UpdateSelection(pSearchCharacter, false);
				}
				else
				{
					UpdateCursor(pSearchCharacter, m_bCursorIsAfterCharacter);
					m_oSelectionStartNode = null;
				}
			}
		}
		/// <summary>
		/// Moves cursor / text selection down a line
		/// </summary>
		/// <param name="pSelectText">True to select Text, false otherwise</param>
		private void DownKeySelect(bool pSelectText)
		{
			PDFTextChar pOldCursor = m_oCursorNode;
			if (null == pOldCursor) return;
			DradeZa.Page oPage = pOldCursor.TextCommand.PDFTextData.Page;
			int iRotate = oPage.Rotate % 360;
			bool bRotated = 90 == iRotate || 270 == iRotate;
			BBPointF oLocation;
			float fSize;
			if (m_fCachedUpDownPosition < 0f)
			{
				m_oCursorNode.GetPDFSpaceMetrics(out oLocation, out fSize);
				m_fCachedUpDownPosition = bRotated ? oLocation.Y : oLocation.X;
			}
			// find the line break that ends the current line
			PDFTextChar pSearchCharacter = m_oCursorNode;
			while (null != pSearchCharacter && !pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine))
			{
				pSearchCharacter = pSearchCharacter.Next;
			}
			if (null != pSearchCharacter)
			{
				pSearchCharacter = pSearchCharacter.Next;
				PDFTextChar pLineStart = pSearchCharacter;
				while (null != pSearchCharacter)
				{
					pSearchCharacter.GetPDFSpaceMetrics(out oLocation, out fSize);
					float fPosition = bRotated ? oLocation.Y : oLocation.X;
					// Scan the next line forward and stop at the first character at or right of
					// the column.
					if (Math.Abs(fPosition - m_fCachedUpDownPosition) < fSize / 2f || fPosition > m_fCachedUpDownPosition)
						break;
					// A character that allows an after position ends the line, so the caret stops
					// after it.
					if (pSearchCharacter.AllowsCursorToBeAfter)
					{
						m_bCursorIsAfterCharacter = true;
						break;
					}
					pSearchCharacter = pSearchCharacter.Next;
				}
				if (null == pSearchCharacter)
					pSearchCharacter = pLineStart;
			}
			else if (pSelectText)
			{
				pSearchCharacter = pOldCursor.TextCommand.PDFTextData.Last;
				m_bCursorIsAfterCharacter = true;
			}
			else return;
			if (null != pSearchCharacter)
			{
				if (pSelectText)
				{
					if (null == m_oSelectionStartNode) m_oSelectionStartNode = pOldCursor;
					this.UpdateSelection(pSearchCharacter, false);
				}
				else
				{
					UpdateCursor(pSearchCharacter, m_bCursorIsAfterCharacter);
					m_oSelectionStartNode = null;
				}
			}
		}
		/// <summary>
		/// Put the cursor at the end of the page text
		/// </summary>
		/// <param name="pSelectText">True to select text, false otherwise</param>
		private void CTRLEndKey(bool pSelectText)
		{
			DocumentContext pDocContext = this.ActiveDocumentCanvas.DocumentContext;
			if (pDocContext == null) return;
			DradeZa.Page oPage = pDocContext.ActivePage;
			PDFTextData oTextData = oPage.TextData;
			PDFTextChar pFirst = oTextData.First;
			PDFTextChar pLast = oTextData.Last;
			if (null != pFirst && null != pLast)
			{
				if (pSelectText)
				{
					// Shift with CTRL+End always selects the whole text from the first character,
					// ignoring any existing anchor.
					m_oSelectionStartNode = pFirst;
					m_bCursorIsAfterCharacter = true; // this is important to handle the invalidation properly
					m_bPhantomSelectionStart = false;
					this.UpdateSelection(pLast, false);
				}
				else
				{
					UpdateCursor(pLast, true);
					m_oSelectionStartNode = null;
				}
			}
		}
		/// <summary>
		/// Put the cursor at the beginning of the page text
		/// </summary>
		/// <param name="pSelectText">True to select text, false otherwise</param>
		private void CTRLHomeKey(bool pSelectText)
		{
			DocumentContext pDocContext = this.ActiveDocumentCanvas.DocumentContext;
			if (pDocContext == null) return;
			DradeZa.Page oPage = pDocContext.ActivePage;
			PDFTextData oTextData = oPage.TextData;
			PDFTextChar pFirst = oTextData.First;
			PDFTextChar pLast = oTextData.Last;
			if (null != pFirst && null != pLast)
			{
				if (pSelectText)
				{
					// Shift with CTRL+Home anchors at the last character with a phantom start, so
					// that character stays selected while the caret runs back to the first.
					m_oSelectionStartNode = pLast;
					m_bCursorIsAfterCharacter = false; // this is important to handle the invalidation properly
					m_bPhantomSelectionStart = true;
					this.UpdateSelection(pFirst, false);
				}
				else
				{
					UpdateCursor(pFirst, false);
					m_oSelectionStartNode = null;
				}
			}
		}
		/// <summary>
		/// Moves the cursor / text selection to the end of the line
		/// </summary>
		/// <param name="pSelectText">True to select text, false otherwise</param>
		private void EndKeySelect(bool pSelectText)
		{
			m_fCachedUpDownPosition = -1f; // forget our cached updown position
			PDFTextChar pNewPlainCursor = m_oCursorNode;
			PDFTextChar pSearchCharacter = m_oCursorNode;
			// The line end is the next character that ends a line. If there is none, it is the
			// last character of the page.
			while (null != pSearchCharacter && !pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine))
			{
				pSearchCharacter = pSearchCharacter.Next; // while keep going forward
			}
			if (null == pSearchCharacter)
			{ // if we got to the end, then the end of the line is the last character of the page
				DocumentContext pDocContext = this.ActiveDocumentCanvas.DocumentContext;
				if (pDocContext == null) return;
				DradeZa.Page oPage = pDocContext.ActivePage;
				PDFTextData oTextData = oPage.TextData;
				pSearchCharacter = oTextData.Last;
			}
			m_bCursorIsAfterCharacter = true;
			if (pSelectText)
			{
				if (null == m_oSelectionStartNode) m_oSelectionStartNode = pNewPlainCursor;
				this.UpdateSelection(pSearchCharacter, false);
			}
			else
			{
				UpdateCursor(pSearchCharacter, m_bCursorIsAfterCharacter);
				m_oSelectionStartNode = null;
			}
		}
		/// <summary>
		/// Moves to beginning of line
		/// </summary>
		/// <param name="pSelectText">True to select text, false otherwise</param>
		private void HomeKeySelect(bool pSelectText)
		{
			m_fCachedUpDownPosition = -1f; // forget our cached updown position
			PDFTextChar pNewPlainCursor = m_oCursorNode;
			PDFTextChar pSearchCharacter = m_oCursorNode;
			// The caret may be on the line end itself, so the backward search starts one character
			// earlier. That way the start of this line is found.
			if (pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine))
			{
				pSearchCharacter = pSearchCharacter.Previous;
			}
			while (null != pSearchCharacter && !pSearchCharacter.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine))
			{
				pSearchCharacter = pSearchCharacter.Previous; // while keep going forward (backwards in terms of characters)
			}

			if (null != pSearchCharacter)
			{
				// The line starts one character after the previous line end.
				pSearchCharacter = pSearchCharacter.Next;
			}
			if (null == pSearchCharacter)
			{
				// if we got to the end, then the start of the line is the first character of the page
				DocumentContext pDocContext = this.ActiveDocumentCanvas.DocumentContext;
				if (pDocContext == null) return;
				DradeZa.Page oPage = pDocContext.ActivePage;
				PDFTextData oTextData = oPage.TextData;
				pSearchCharacter = oTextData.First;
			}
			m_bCursorIsAfterCharacter = false;
			if (pSelectText)
			{
				if (null == m_oSelectionStartNode) m_oSelectionStartNode = pNewPlainCursor;
				this.UpdateSelection(pSearchCharacter, false);
			}
			else
			{
				UpdateCursor(pSearchCharacter, m_bCursorIsAfterCharacter);
				m_oSelectionStartNode = null;
			}
		}
		#endregion


		#region Mouse Input

		#region Mouse Action State

		/// <summary>
		/// On CTRL down quick SHIFT refresh
		/// </summary>
		protected internal override void OnCTRLDown()
		{
			// The selection type is not changed while a left-button drag is in progress.
			if (m_bMouseLeftDown) return;
			if (!m_bGettingRectangle && SupportTextBoxSelection)
			{
				m_eActiveSelectionType = SelectionTypeEnu.TextBox;
				this.UpdateMouseCursor();
			}
		}

		/// <summary>
		/// On SHIFT down 
		/// </summary>
		protected internal override void OnSHIFTDown()
		{
			if (m_bMouseLeftDown) return;
			if (GenericSelectionSupported)
			{
				m_eActiveSelectionType = SelectionTypeEnu.Generic;
				this.UpdateMouseCursor();
			}
		}

		/// <summary>
		/// On SHIFT up quick SHIFT refresh
		/// </summary>
		protected internal override void OnSHIFTUp()
		{
			if (m_bMouseLeftDown) return;
			if (GenericSelectionSupported)
			{
				// No SHIFT refresh
				DocumentCanvas oPageViewer = this.ActiveDocumentCanvas;
				if (null != oPageViewer)
				{
					// After SHIFT is released, a synthetic move recomputes the selection type for
					// the pointer's current spot.
					var pt = oPageViewer.PointToClient(System.Windows.Forms.Cursor.Position);
					this.MouseMove(oPageViewer, new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, 0), null);
				}
			}
		}
		/// <summary>
		/// left mouse button down in <see cref="SelectRectangle"/>
		/// </summary>
		/// <param name="e">The event</param>
		/// <param name="pAnnotation">The annotation under the mouse, or <c>null</c></param>
		protected void MouseDownLeftRectangle(MouseEventArgs e, Annotation pAnnotation)
		{
			base.MouseDownLeft(e, pAnnotation);
		}

		/// <summary>
		/// Left mouse button up in <see cref="SelectRectangle"/>
		/// </summary>
		/// <param name="e">The event</param>
		/// <param name="pAnnotation">The annotation under the mouse, or <c>null</c></param>
		protected void MouseUpLeftRectangle(MouseEventArgs e, Annotation pAnnotation)
		{
			base.MouseUpLeft(e, pAnnotation);
		}

		/// <summary>
		/// Right button mouse event in <see cref="SelectRectangle"/>
		/// </summary>
		/// <param name="e">The event</param>
		/// <param name="pAnnotation">The annotation under the mouse, or <c>null</c></param>
		protected void MouseDownRightRectangle(MouseEventArgs e, Annotation pAnnotation)
		{
			base.MouseDownRight(e, pAnnotation);
		}

		/// <summary>
		/// Mouse move in <see cref="SelectRectangle"/>
		/// </summary>
		/// <param name="pDocumentCanvas">Control</param>
		/// <param name="e">The event</param>
		/// <param name="pAnnotation">The annotation under the mouse, or <c>null</c></param>
		protected void MouseMoveRectangle(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			base.MouseMove(pDocumentCanvas, e, pAnnotation);
		}

		/// <summary>
		/// Left mouse move in <see cref="SelectRectangle"/>
		/// </summary>
		/// <param name="e">The event</param>
		/// <param name="pAnnotation">The annotation under the mouse, or <c>null</c></param>
		protected void MouseMoveLeftRectangle(MouseEventArgs e, Annotation pAnnotation)
		{
			base.MouseMoveLeft(e, pAnnotation);
		}
		#endregion


		#region Mouse Event Operation Processors

		/// <summary>
		/// Handles the mouse down events for the right mouse button
		/// </summary>
		/// <param name="e">The event arguments received from the event handler</param>
		/// <param name="pAnnotation">The annotation under the mouse, or <c>null</c></param>
		public override void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
		{
			if (SelectionTypeEnu.TextFlow == m_eActiveSelectionType &&
				!Redline.Core.TextManager.IsTextSelected())
			{
				// disable the timer while the cursor is repositioned
				m_oCursorTimer.Stop();
				if (m_bCursorToggle)
					ToggleCursorShown();
				UpdateCursor(null, false);
				m_oSelectionStartNode = null;
				m_bPhantomSelectionStart = false;
				m_fCachedUpDownPosition = -1f;
				bool bPhantom;
				// Right-click moves the caret to the clicked point only in text flow with no
				// selection, so the context menu acts on an existing selection.
				PDFTextChar oCache = Redline.Core.TextManager.FindCharAtLocation(e.Location.ToBB(), out bPhantom);
				if (null != oCache)
				{
					UpdateCursor(oCache, bPhantom);
					m_ePreviousSelectionOrder = PDFTextData.CharacterOrderEnum.Equal; // reset key
					m_bSmartSelectionProcessing = false;
				}
				ToggleCursorShown();
				m_oCursorTimer.Start();
			}
			base.MouseDownRight(e, pAnnotation);
		}

		/// <summary>
		/// Handles the mouse down event for the left mouse button
		/// </summary>
		/// <param name="e">The event arguments received from the event handler</param>
		/// <param name="pAnnotation">The annotation under the mouse, or <c>null</c></param>
		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// Clicks on an annotation are left to other handlers.
			if (null != pAnnotation) return;
			m_oMouseDown = e.Location.ToBB();
			m_bMouseLeftDown = true;
			// check for double click
			if (e.Clicks == 2)
			{
				DoubleClick(e);
				return;
			}
			switch (m_eActiveSelectionType)
			{
				case SelectionTypeEnu.TextFlow:
					{
						// disable the timer while the cursor is repositioned
						m_oCursorTimer.Stop();
						if (m_bCursorToggle) ToggleCursorShown();

						// Spell check is off while the caret is cleared on press.
						UpdateCursor(null, false, false, false);

						m_oSelectionStartNode = null;
						m_bPhantomSelectionStart = false;
						m_fCachedUpDownPosition = -1f;
						// DeselectAllText's result decides between a full refresh and a plain XOR
						// redraw of the caret.
						bool oPhantom = DeselectAllText(false);
						bool bPhantom;
						PDFTextChar oCache = Redline.Core.TextManager.FindCharAtLocation(m_oMouseDown, out bPhantom);
						if (null != oCache)
						{
							UpdateCursor(oCache, bPhantom);
							m_ePreviousSelectionOrder = PDFTextData.CharacterOrderEnum.Equal; // reset key
							m_bSmartSelectionProcessing = false;
						}
						// A full refresh is coming, so the flag is marked shown and Paint draws
						// the caret.
						if (oPhantom)
						{
							m_bCursorToggle = true;
							Redline.Core.DoViewRefresh();
						}
						else
						{
							ToggleCursorShown();
						}
						m_oCursorTimer.Start();
						break;
					}
				case SelectionTypeEnu.TextBox:
					{
						// The rectangle corner starts 7 pixels left of the click, matching the
						// offset of the box cursor.
						ScreenRectangleMousePosition = new BBPointF(e.X - 7, e.Y);
						ScreenTempPoint = new BBPointF(e.X, e.Y);
						m_bGettingRectangle = true;
						// must deselect text to not deal with blue-selection
						DeselectAllText(true);
						break;
					}
				case SelectionTypeEnu.None:
					m_oSelectionStartNode = null;
					m_bPhantomSelectionStart = false;
					DeselectAllText(true);
					base.MouseDownLeft(e, pAnnotation);
					break;
				case SelectionTypeEnu.Generic:
					m_oSelectionStartNode = null;
					m_bPhantomSelectionStart = false;
					DeselectAllText(true);
					base.MouseDownLeft(e, pAnnotation);
					break;
				case SelectionTypeEnu.Image:
					break;
			} // switch
		}
		/// <summary>
		/// Handles the mouse up event for the left mouse button
		/// </summary>
		/// <param name="e">The event arguments received from the event handler</param>
		/// <param name="pAnnotation">The annotation under the mouse, or <c>null</c></param>
		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// A release without a press seen by this tool is ignored, which keeps OnSelectText
			// from firing twice.
			if (!m_bMouseLeftDown) return;
			m_bMouseLeftDown = false;
			m_oMouseTimerScrolling.Stop();
			switch (m_eActiveSelectionType)
			{
				case SelectionTypeEnu.TextFlow:
					{
						// the mouse down processing handles VERY well, we just need to handle the after case
						if (Redline.Core.TextManager.IsTextSelected())
						{
							OnSelectText(Redline.Core.TextManager.GetSelectedTextRectangles());
						}
						break;
					}
				case SelectionTypeEnu.TextBox:
					if (m_bGettingRectangle)
					{
						// m_bClearUpDown stays false only for the duration of this base call.
						// Reset then leaves m_oSelectionStartNode alone, and the flag is put back
						// even if the call throws.
						m_bClearUpDown = false;
						try
						{
							base.MouseUpLeft(e, pAnnotation);
						}
						finally
						{
							m_bClearUpDown = true;
						}
						if (Redline.Core.TextManager.IsTextSelected())
						{
							// the base class does not do this, but we do / must for this specific select text mode
							OnSelectText(Redline.Core.TextManager.GetSelectedTextRectangles());
						}
					}
					break;
				case SelectionTypeEnu.Generic: base.MouseUpLeft(e, pAnnotation); break;
				case SelectionTypeEnu.Image: break;
			} // switch
		}
		/// <summary>
		/// Handles the mouse double click event
		/// </summary>
		/// <param name="e">The event arguments received from the event handler</param>
		public override void DoubleClick(MouseEventArgs e)
		{
			switch (m_eActiveSelectionType)
			{
				case SelectionTypeEnu.TextFlow:
					{
						m_bCursorIsAfterCharacter = false;
						m_bPhantomSelectionStart = false;
						DeselectAllText(false);
						// GetWordFromPoint returns all the characters of the word, so the selection starts where the word starts
						Core.Graphics.BBPoint aPoint = new BBPoint(e.Location.X, e.Location.Y);
						List<PDFTextChar> textChars = Redline.Core.TextManager.GetWordFromPoint(aPoint);
						if (textChars != null && textChars.Count > 0)
						{
							foreach (var t in textChars)
								t.Selected = true;
							m_oSelectionStartNode = textChars[0];
							var oCache = textChars[textChars.Count - 1];
							m_bPhantomSelectionStart = false;
							// The caret goes after the word's last character. When that isn't
							// allowed, it moves before the next one, so the whole word stays
							// selected.
							if (oCache.AllowsCursorToBeAfter || null == oCache.Next)
							{
								m_bCursorIsAfterCharacter = true;
							}
							else if (null != oCache.Next)
							{ // go to the next character
								oCache = oCache.Next;
							}
							UpdateCursor(oCache, m_bCursorIsAfterCharacter);
						} // if
						
						if (RefreshAfterDoubleClick)
							Redline.Core.DoViewRefresh();
						break;
					}
			}
		}

		/// <summary>
		/// Should we refresh after double click - some mode need to set the cursor and not refresh (I'm looking at you 
		/// Search Text extension)
		/// </summary>
		protected virtual bool RefreshAfterDoubleClick
		{
			get { return true; }
		}

		/// <summary>
		/// Handles the mouse movement event
		/// </summary>
		/// <param name="pDocumentCanvas">PageViewer</param>
		/// <param name="e">The event arguments received from the event handler</param>
		/// <param name="pAnnotation">The annotation under the mouse, or <c>null</c></param>
		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			// With generic selection, SHIFT or an in-progress rectangle keeps generic mode until
			// the drag ends.
			if (GenericSelectionSupported)
			{
				if (SHIFTDown || m_bGettingRectangle)
				{
					m_eActiveSelectionType = SelectionTypeEnu.Generic;
					UpdateMouseCursor();
					base.MouseMove(pDocumentCanvas, e, pAnnotation);
					return;
				}
			}
			// Hit testing uses a point 8 pixels below the mouse pointer.
			BBPointF mousePointScreen = new BBPointF(e.X, e.Y + 8);
			BBPointF mousePointPDF = pDocumentCanvas.ScreenToPDF(mousePointScreen);
			// The cached hover command is kept while the point stays on it, which avoids scanning
			// every command on each move.
			bool isOverFlowCommand = m_oMouseHoverCommand != null && m_oMouseHoverCommand.IsVisible(mousePointPDF);
			bool shouldSwitchToTextFlow = false;
			if (!isOverFlowCommand)
			{
				m_oMouseHoverCommand = null;
				DocumentContext pDocumentContext = pDocumentCanvas.DocumentContext;
				if (pDocumentContext != null)
				{
					DradeZa.Page oPageContext;
					// Get the current hover command
					if (pDocumentContext.TryFindPage(mousePointPDF, out oPageContext, out mousePointPDF))
					{
						PDFTextData oPageTextData = oPageContext.TextData;
						// Test point with a wider border as well in the X direction
						BBRectangleF testRectPDF = new BBRectangleF(mousePointPDF.X - 18, mousePointPDF.Y - 18, 36, 36);
						for (var oCommand = oPageTextData.FirstCommand; oCommand != null; oCommand = oCommand.Next)
						{
							BBPointF pointToCount;
							BBRectangleF rectToCount;
							switch (oCommand.WritingMode)
							{
								case WritingModeEnum.Vertical:
									{
										pointToCount = mousePointPDF;
										rectToCount = new BBRectangleF(pointToCount.X - 18, pointToCount.Y - 18, 36, 36);
										break;
									}
								case WritingModeEnum.Horizontal:
								default:
									{
										pointToCount = mousePointPDF;
										rectToCount = testRectPDF;
										break;
									}
							}
							if (oCommand.IsVisible(pointToCount))
							{
								m_oMouseHoverCommand = oCommand;
								break;
							}
							else if (oCommand.IsVisible(rectToCount))
							{
								shouldSwitchToTextFlow = true;
							}
						}
					}
					else
					{
						// An invalid point was given. Return a null MouseCommand.
						m_oMouseHoverCommand = null;
					}
				}
			}

			// Check if control is down to switch to TextBox, otherwise check if we should change to 
			// TextFlow mode or None based on the mouse location.
			bool cntrl = CTRLDown;
			// CTRL forces box selection even over text, so text flow is only chosen when CTRL is
			// up.
			if (!cntrl)
			{
				if (null != m_oMouseHoverCommand || shouldSwitchToTextFlow)
				{
					m_eActiveSelectionType = SelectionTypeEnu.TextFlow;
					UpdateMouseCursor();
					base.MouseMove(pDocumentCanvas, e, pAnnotation);
					return;
				}
			}
			if (cntrl && SupportTextBoxSelection)
			{
				m_eActiveSelectionType = SelectionTypeEnu.TextBox;
			}
			else
			{
				m_eActiveSelectionType = GetSelectionTypeDefault();
			}
			UpdateMouseCursor();
			base.MouseMove(pDocumentCanvas, e, pAnnotation);
		}
		/// <summary>
		/// Left mouse move event
		/// </summary>
		/// <param name="e">mouse event</param>
		/// <param name="pAnnotation">The annotation under the mouse, or <c>null</c></param>
		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas page = ActiveDocumentCanvas;
			DocumentContext pDocumentContext = page.DocumentContext;
			if (pDocumentContext == null) return;
			m_oMouseTimerScrolling.Stop();

			// If the mouse hasnt moved past the threshold, dont process anything
			if (Math.Abs(m_oMouseDown.X - e.X) < 4 && Math.Abs(m_oMouseDown.Y - e.Y) < 4) return;

			DradeZa.Page oPageContext = pDocumentContext.ActivePage;
			PDFTextData oPageTextData = oPageContext.TextData;
			switch (m_eActiveSelectionType)
			{
				case SelectionTypeEnu.TextFlow:
					{
						// The first real drag anchors the selection at the caret placed on mouse
						// down, and keeps its before or after side.
						if (m_oSelectionStartNode == null)
						{
							m_oSelectionStartNode = m_oCursorNode;
							m_bPhantomSelectionStart = m_bCursorIsAfterCharacter;
						}
						bool bPhantom;
						var p = e.Location.ToBB();
						PDFTextChar oCache = Redline.Core.TextManager.FindCharAtLocation(p, out bPhantom);
						if (null != oCache)
						{
							m_bCursorIsAfterCharacter = bPhantom;
							this.UpdateSelection(oCache, true);
						}

						BBRectangle oControlRectangle = page.ClientRectangle.ToBB();
						// Leaving the client area starts the 33 ms scroll timer, which keeps
						// extending the selection toward the stored point.
						if (!oControlRectangle.Contains(p))
						{
							m_oMouseTimerScrolling.Start();
							m_oMouseLeftTimerScrollingPoint = p;
						}
						break;
					}
				case SelectionTypeEnu.TextBox:
					{
						if (m_bGettingRectangle)
						{
							// A smaller 3-pixel threshold applies here, though the 4-pixel check
							// above already filters these moves.
							if (Math.Abs(e.X - m_oMouseDown.X) < 3 && Math.Abs(e.Y - m_oMouseDown.Y) < 3)
								break;
							// First clear the old rectangle if there was one
							BBRectangle rect = ProcessMoveLeft(e, pAnnotation, false);

							BBRectangleF selRectPDF = page.ScreenToPDF(GetRectangle());

							if (oPageTextData != null)
							{
								// Each text command marks its own characters that fall inside the
								// dragged PDF rectangle.
								using (var hitTester = Factory.Worker.GetHitTestFactory().CreateRectangleHitTester(selRectPDF))
								{
									for (var oCommand = oPageTextData.FirstCommand; oCommand != null; oCommand = oCommand.Next)
									{
										oCommand.ProcessSelectedText(hitTester, selRectPDF);
									}
								}
								page.Invalidate(rect.ToGDI());
							}
						}
						break;
					}
				case SelectionTypeEnu.Generic: base.MouseMoveLeft(e, pAnnotation); break;
				case SelectionTypeEnu.Image: break;
			} // switch
		}
		#endregion
		#endregion

		#region Select All Text

		/// <summary>
		/// Do select all text
		/// </summary>
		public override void SelectAllText()
		{
			DocumentContext pDocContext = this.ActiveDocumentCanvas.DocumentContext;
			if (pDocContext == null) return;
			base.SelectAllText();
			DradeZa.Page oPageContext = pDocContext.ActivePage;
			PDFTextData oPageTextData = oPageContext.TextData;
			m_oSelectionStartNode = oPageTextData.First;
			UpdateCursor(oPageTextData.Last, true);
		}
		#endregion

		#region Update PDFTextData
		/// <summary>
		/// Update the pNewCursor - this prevents direct call back to the selection object
		/// </summary>
		/// <param name="pNewCursor">The new cursor value</param>
		/// <param name="pIsPhantom">The new cursor isPhantom state</param>
		protected virtual void UpdateCursor(PDFTextChar pNewCursor, bool pIsPhantom)
		{
			UpdateCursor(pNewCursor, pIsPhantom, true, false);
		}
		/// <summary>
		/// Update the pNewCursor - this prevents direct call back to the selection
		/// object. Valued can be passed by reference.
		/// </summary>
		/// <param name="pNewCursor">The new cursor value</param>
		/// <param name="pIsPhantom">The new cursor isPhantom state</param>
		/// <param name="pSpellCheck">Indicates if update should lint Ink textmarkup</param>
		/// <param name="pIsFromTSF">Indicates that text is being entered through the Tablet Input Panel (Text Services Framework).</param>
		protected virtual void UpdateCursor(PDFTextChar pNewCursor, bool pIsPhantom, bool pSpellCheck, bool pIsFromTSF)
		{
			// We do not use pSpellCheck and pIsFromTSF here
			m_oCursorNode = pNewCursor;
			m_bCursorIsAfterCharacter = pIsPhantom;
		}

		/// <summary>
		/// Updates the selection
		/// </summary>
		/// <param name="pNewCursor">The new cursor</param>
		/// <param name="pMouseTextFlow">True to update by Textflow, otherwise box</param>
		protected virtual void UpdateSelection(PDFTextChar pNewCursor, bool pMouseTextFlow)
		{
			PDFTextChar pPrevCursor = m_oCursorNode;
			PDFTextChar pNewPlainCursor = m_oCursorNode;
			DocumentCanvas oPageViewer = this.ActiveDocumentCanvas;
			try
			{
				m_oRefreshSettler.Stop();
				DocumentContext pDocContext = oPageViewer.DocumentContext;
				if (null == pDocContext) return;
				DradeZa.Page oPageContext = pDocContext.ActivePage;
				PDFTextData oPageTextData = oPageContext.TextData;

				// in the presence of operation like the smart, we need to keep track of the special pointer to area.
				PDFTextChar pExpandedCursor = null != m_oCursorSmart ? m_oCursorSmart : pPrevCursor;
				var order = oPageTextData.CompareOrder(pExpandedCursor, pNewCursor);
				// we actually break up the pMouseTextFlow mode if this is the case - processing is taking too long
				if (m_bSmartSelectionProcessing &&
						PDFTextData.CharacterOrderEnum.Equal == order && !m_bCursorIsAfterCharacter)
					return;
				// now if we are simply in a re-process of the smart selection, we can return
				if (m_bSmartSelectionProcessing && m_ePreviousSelectionOrder == order &&
						pNewCursor.Selected) // pNewCursor is within selected region
				{
					// don't touch assignment / selection, are just spinning, and need the whole area anyway to 
					// check for match
					m_oCursorSmart = pNewCursor;
					return;
				}
				// given the new value setup most everything is the same, in fact unless special events are going on
				// in this function, just update the value and it will be a magic update
				pNewPlainCursor = pNewCursor;

				if (null == m_oSelectionStartNode) m_oSelectionStartNode = pNewPlainCursor;
				// Order of start against the new caret: A means they are the same character, B
				// means the start comes first, and C means the start comes after the caret.
				m_ePreviousSelectionOrder = oPageTextData.CompareOrder(m_oSelectionStartNode, pNewPlainCursor);
				bool bSelectPhantom = false;
				PDFTextChar pNewSelection = null;
				PDFTextChar pNewCursor2 = null;
				// we select the STARTING point from the inverse of the ending point, since on reverse selections
				// nothing will be selected
				switch (m_ePreviousSelectionOrder)
				{
					case PDFTextData.CharacterOrderEnum.Equal:
						pNewSelection = pNewCursor; pNewCursor2 = pNewCursor;
						bSelectPhantom = m_bPhantomSelectionStart || m_bCursorIsAfterCharacter;
						break;
					case PDFTextData.CharacterOrderEnum.Forward:
						pNewSelection = m_oSelectionStartNode; pNewCursor2 = pNewCursor;
						bSelectPhantom = m_bCursorIsAfterCharacter;
						// A phantom start means the caret was after the start character. So a
						// forward selection really begins at the next character, and the phantom
						// flag is used up here.
						if (m_bPhantomSelectionStart && null != m_oSelectionStartNode.Next)
						{
							m_oSelectionStartNode = m_oSelectionStartNode.Next;
							pNewSelection = m_oSelectionStartNode;
							m_bPhantomSelectionStart = false;
						}
						break;

					case PDFTextData.CharacterOrderEnum.Backward:
						pNewSelection = pNewCursor; pNewCursor2 = m_oSelectionStartNode;
						bSelectPhantom = m_bPhantomSelectionStart;
						break;
				} // switch

				// check to see if we are forcing some unique special cases upon the selection update
				PDFTextChar pContinueLast = null;
				PDFTextChar pBound;
				bool bBoundPhantom;
				// Snapping is only considered for mouse text-flow updates whose direction has not
				// flipped since the last update.
				if (pMouseTextFlow && m_ePreviousSelectionOrder == order)
				{
					if (m_bSmartSelectionProcessing)
					{
						switch (m_ePreviousSelectionOrder)
						{
							case PDFTextData.CharacterOrderEnum.Forward:
								Find_PDFTextData_Bound_Forward(pNewCursor2, out pBound, out bBoundPhantom);
								if (null != pBound)
								{
									pNewPlainCursor = pBound;
									pNewCursor2 = pNewPlainCursor;
									m_bCursorIsAfterCharacter = bBoundPhantom;
									bSelectPhantom = bBoundPhantom;
									m_oCursorSmart = pNewCursor;
								}
								break;
							case PDFTextData.CharacterOrderEnum.Backward:
								Find_PDFTextData_Bound(pNewSelection.Previous, out pBound, out bBoundPhantom);
								if (null != pBound)
								{
									pNewPlainCursor = pBound;
									pNewSelection = pNewPlainCursor;
									m_bCursorIsAfterCharacter = bBoundPhantom;
									m_oCursorSmart = pNewCursor;
								}
								break;
						}
					}
					else
					{
						// only smart select on first pMouseTextFlow selection interations, not replays
						// count the characters before and after the first line break of the selection
						pContinueLast = pNewSelection;
						bool bLineBreak = false;
						int iAfterBreak = 0;
						int iBeforeBreak = 0;
						while (null != pContinueLast && pContinueLast != pNewCursor2)
						{
							if (bLineBreak) ++iAfterBreak;
							else ++iBeforeBreak;
							if (pContinueLast.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space) ||
									pContinueLast.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Punctuation))
							{
								bLineBreak = true;
							}
							pContinueLast = pContinueLast.Next;
						}
						switch (m_ePreviousSelectionOrder)
						{
							// get another instance in order to force a smart selction on the two new objects
							case PDFTextData.CharacterOrderEnum.Forward:
								{
									// A forward drag only snaps once at least one character lies
									// past a line break. The start is then pulled back to its run
									// start and the caret pushed out to its run end.
									if (!bLineBreak || iAfterBreak <= 0) break;
									Find_PDFTextData_Bound(pNewSelection.Previous, out pBound, out bBoundPhantom);
									if (null != pBound)
									{
										m_oSelectionStartNode = pBound;
										pNewSelection = m_oSelectionStartNode;
										pPrevCursor = m_oSelectionStartNode;
										m_bPhantomSelectionStart = bBoundPhantom;
									}
									// m_bSmartSelectionProcessing is set even when no bound was
									// found. Later updates in this drag then take the replay
									// branch above instead of counting again.
									m_bSmartSelectionProcessing = true;
									Find_PDFTextData_Bound_Forward(pNewCursor2, out pBound, out bBoundPhantom);
									if (null != pBound)
									{
										pNewPlainCursor = pBound;
										pNewCursor2 = pNewPlainCursor;
										m_bCursorIsAfterCharacter = bBoundPhantom;
										bSelectPhantom = bBoundPhantom;
										m_oCursorSmart = pNewCursor;
									}
									break;
								}
							case PDFTextData.CharacterOrderEnum.Backward:
								{
									// A backward drag needs more than one character before the
									// break before it snaps. The threshold is one higher than for
									// a forward drag.
									if (!bLineBreak || iBeforeBreak <= 1) break;
									Find_PDFTextData_Bound_Forward(pNewCursor2, out pBound, out bBoundPhantom);
									if (null != pBound)
									{
										m_oSelectionStartNode = pBound;
										pNewCursor2 = m_oSelectionStartNode;
										pPrevCursor = m_oSelectionStartNode;
										m_bPhantomSelectionStart = bBoundPhantom;
										bSelectPhantom = bBoundPhantom;
									}

									m_bSmartSelectionProcessing = true;
									Find_PDFTextData_Bound(pNewSelection.Previous, out pBound, out bBoundPhantom);
									if (null != pBound)
									{
										pNewPlainCursor = pBound;
										pNewSelection = pNewPlainCursor;
										m_bCursorIsAfterCharacter = bBoundPhantom;
										m_oCursorSmart = pNewCursor;
									}
									break;
								}
							case PDFTextData.CharacterOrderEnum.Equal:
								{
									// Start and caret are the same character. Unless the phantom
									// makes it a one-character selection, everything is cleared
									// and the start forgotten.
									if (bSelectPhantom) break;
									oPageTextData.ClearTextSelectedFlag();
									m_oSelectionStartNode = null;
									break;
								}
						}
					}
				}
				else
				{
					m_oCursorSmart = null;
					// Same character on the same side of it means an empty selection. The flags
					// are wiped and the start is dropped so the next move creates a new anchor.
					if (PDFTextData.CharacterOrderEnum.Equal == m_ePreviousSelectionOrder && m_bCursorIsAfterCharacter == m_bPhantomSelectionStart)
					{
						oPageTextData.ClearTextSelectedFlag();
						m_oSelectionStartNode = null;
					}
				}

				// now simply select over the characters required to be selected
				pContinueLast = oPageTextData.First;
				while (pContinueLast != pNewSelection)
				{
					pContinueLast.Selected = false;
					pContinueLast = pContinueLast.Next;
				}
				// From pNewSelection up to pNewCursor2 is selected, but pNewCursor2 itself is not.
				// For example, with start at index 3 and cursor at index 7, characters 3 to 6 are
				// selected.
				while (pContinueLast != pNewCursor2)
				{
					pContinueLast.Selected = true;
					pContinueLast = pContinueLast.Next;
				}
				// A phantom end means the caret sits after the end character, so that character is
				// selected too. With start 3 and cursor 7, characters 3 to 7 are selected.
				if (bSelectPhantom)
				{
					pContinueLast.Selected = true;
					pContinueLast = pContinueLast.Next;
				}
				// Everything after the selected run is cleared, so each call rewrites the Selected
				// flag of every character on the page.
				while (null != pContinueLast)
				{
					pContinueLast.Selected = false;
					pContinueLast = pContinueLast.Next;
				}
			} // when
			finally
			{
				// remember to tell the object to update itself just in case
				UpdateCursor(pNewPlainCursor, m_bCursorIsAfterCharacter);
				// When nothing had to scroll, only the area spanning the old and new caret
				// commands is repainted, clipped to the client area.
				if (!this.ForceCursorVisible())
				{
					System.Drawing.Region pNewRegion = GetRectangleFromCommands(pPrevCursor, m_oCursorNode);
					try
					{
						System.Drawing.Rectangle clientRect = oPageViewer.ClientRectangle;
						pNewRegion.Intersect(clientRect);
						oPageViewer.Invalidate(pNewRegion);
					}
					finally
					{
						if (pNewRegion != null)
							pNewRegion.Dispose();
					}
				}
				// The settler is stopped at the top and started again here. The other views are
				// refreshed once, 500 ms after the last selection change, rather than on every
				// mouse move.
				m_oRefreshSettler.Start();
			}
		}
		#endregion


		#region Additional "selection-like" operations
		/// <summary>
		/// Searches backwards from the given character for the start of its line or word run
		/// </summary>
		/// <param name="pCurrentTest">The current test point to check backwards, should not be null</param>
		/// <param name="pExpandedCursor">Out variable that contains the expanded result, or <c>null</c> if the
		/// test point is itself a boundary</param>
		/// <param name="pIsPhantom">The phantom found out to be associated with the pExpandedCursor value</param>
		private void Find_PDFTextData_Bound(PDFTextChar pCurrentTest, out PDFTextChar pExpandedCursor, out bool pIsPhantom)
		{
			pExpandedCursor = null;
			pIsPhantom = false;
			PDFTextChar pSearchChar = pCurrentTest;
			while (null != pSearchChar)
			{
				if (pSearchChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space) ||
						pSearchChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Punctuation) ||
						pSearchChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine) ||
						pSearchChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.PhantomSpace))
				{ //character
					break; // we've reached the end of the first parragraph
				}
				pSearchChar = pSearchChar.Previous;
			}
			// A start that is already a boundary returns null. Otherwise the result is the
			// character after the boundary, or the first character when there is none.
			if (pSearchChar != pCurrentTest)
			{
				if (null == pSearchChar) // no boundary found - go all the way to the beggining of the text
					pExpandedCursor = pCurrentTest.TextCommand.PDFTextData.First;
				else pExpandedCursor = pSearchChar.Next; // one character forward from the return carriage
				pIsPhantom = false;
			}
		}
		/// <summary>
		/// Searches forwards from the given character for the end of its line or word run
		/// </summary>
		/// <param name="pCurrentTest">The current test point to check forward, should not be null</param>
		/// <param name="pExpandedCursor">Out variable that contains the expanded result, or <c>null</c> if the
		/// test point is itself a boundary</param>
		/// <param name="pIsPhantom">The phantom found out to be associated with the pExpandedCursor value</param>
		private void Find_PDFTextData_Bound_Forward(PDFTextChar pCurrentTest, out PDFTextChar pExpandedCursor, out bool pIsPhantom)
		{
			pExpandedCursor = null;
			pIsPhantom = false;
			PDFTextChar pSearchChar = pCurrentTest;
			while (null != pSearchChar)
			{
				if (pSearchChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space) ||
						pSearchChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Punctuation) ||
						pSearchChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.EndOfLine) ||
						pSearchChar.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.PhantomSpace))
				{ //character
					break; // we've reached the end of the first parragraph
				}
				pSearchChar = pSearchChar.Next;
			}
			// A start that is already a boundary returns null. Otherwise the result is the
			// boundary character itself, or the last character with the caret after it when the
			// text ends first.
			if (pSearchChar != pCurrentTest)
			{
				if (null == pSearchChar) // no boundary found - go all the way to the end of the text
				{
					pExpandedCursor = pCurrentTest.TextCommand.PDFTextData.Last;
					pIsPhantom = true;
				}
				else
				{
					pExpandedCursor = pSearchChar;
					// The caret goes after the bound only if it is not a line mark and allows an
					// after position.
					if (!pExpandedCursor.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Space) &&
						!pExpandedCursor.SpecialType.HasFlag(PDFTextChar.SpecialCharTypeEnu.Punctuation) &&
						pExpandedCursor.AllowsCursorToBeAfter) pIsPhantom = true;
					else pIsPhantom = false;
				}
			}
		}

		/// <summary>
		/// Get the selected commands
		/// </summary>
		/// <returns>A list of selected command, or <c>null</c> if canvas is invalid</returns>
		public List<APDFTextCommand> GetSelectedCommands()
		{
			DocumentContext pDocContext = this.ActiveDocumentCanvas.DocumentContext;
			if (pDocContext == null) return null;
			// first assemble a list of all things included in this command
			DradeZa.Page oPageContext = pDocContext.ActivePage;
			List<APDFTextCommand> aCommandList = new List<APDFTextCommand>();
			// Text that is not loaded gives an empty list rather than null.
			if (!oPageContext.TextLoaded) return aCommandList;
			PDFTextData oPageTextData = oPageContext.TextData;
			// individual params are used for the operations, we need to activate all the text in these regions
			for (var cmd = oPageTextData.FirstCommand; null != cmd; cmd = cmd.Next)
			{
				List<PDFTextChar> selTextChars = cmd.Chars;
				foreach (PDFTextChar selTextChar in selTextChars)
				{
					if (selTextChar.Selected)
					{
						aCommandList.Add(cmd);
						break;
					}
				}
			}

			// With nothing selected, the caret's command is used. If the caret has a previous
			// character, that character's command is taken instead.
			if (aCommandList.Count == 0 && m_oCursorNode != null)
			{
				// The command list is empty; add the last click point as the selection
				PDFTextChar oTemp = m_oCursorNode;
				if (null != oTemp.Previous) oTemp = oTemp.Previous;
				aCommandList.Add(oTemp.TextCommand);
			}

			return aCommandList;
		}
		#endregion


		#region testing commands
		/// <summary>
		/// From two given PDFTextChars - it will find the commands from the pStart to the pEnd character and then
		/// convert the FULL command into a Drawing.Region and return the region
		/// </summary>
		/// <param name="pStart">The starting PDFTextChar to look at. This is INCLUSIVE</param>
		/// <param name="pEnd">The ending PDFTextChar to look at. This is INCLUSIVE</param>
		/// <returns>The new gdi region to paint with a 2 point border</returns>
		private System.Drawing.Region GetRectangleFromCommands(PDFTextChar pStart, PDFTextChar pEnd)
		{
			DocumentCanvas oPageViewer = this.ActiveDocumentCanvas;
			DocumentContext pDocContext = oPageViewer.DocumentContext;
			if (pDocContext == null) return null;
			// first assemble a list of all things included in this command
			DradeZa.Page oPageContext = pDocContext.ActivePage;
			PDFTextData oPageTextData = oPageContext.TextData;
			// check to see if the commands are switched around - if so, swap them
			PDFTextData.CharacterOrderEnum eOrder = oPageTextData.CompareOrder(pStart, pEnd);
			// The order is swapped so the walk always goes forward. If pEnd is never reached, the
			// loop runs to the end of the text.
			if (PDFTextData.CharacterOrderEnum.Backward == eOrder)
			{
				PDFTextChar pHolder = pStart;
				pStart = pEnd;
				pEnd = pHolder;
			}
			// now we have a top-to-bottom ordering like it should be
			BBRectangleF? v = new BBRectangleF?();
			PDFTextChar pChar = pStart;
			APDFTextCommand pHoldCommand = null;
			while (null != pChar)
			{
				if (pChar.TextCommand != pHoldCommand)
				{
					pHoldCommand = pChar.TextCommand;
					// process now the command
					BBRectangleF pHoldRect = oPageViewer.PDFToScreen(pHoldCommand.GetBounds(2.0f));
					if (null == v) v = pHoldRect;
					else v = GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { v.Value, pHoldRect });
				}
				if (pChar == pEnd) break;
				pChar = pChar.Next;
			}
			if (null != v)
				return new System.Drawing.Region(v.Value.ToGDI());
			// When there are no commands, an explicitly emptied region is returned, so callers can
			// intersect and dispose of it as usual.
			System.Drawing.Region oEmptyRegion = new System.Drawing.Region();
			oEmptyRegion.MakeEmpty();
			return oEmptyRegion;
		}
		#endregion
		#endregion
		#endregion

		#region Cursors logic


		/// <summary>
		/// Scrolls the view so the cursor (or the scrolling point while auto-scrolling) becomes visible
		/// </summary>
		/// <returns>true if forced refresh, false otherwise</returns>
		protected bool ForceCursorVisible()
		{
			DocumentCanvas page = ActiveDocumentCanvas;
			DocumentContext context = page.DocumentContext;
			if (context == null) return false;
			if (m_oCursorNode == null) return false;
			var cursorPDF = m_oCursorNode.GetCursor(m_bCursorIsAfterCharacter);
			var cursorScreen1 = page.PDFToScreen(cursorPDF[0]);
			var cursorScreen2 = page.PDFToScreen(cursorPDF[1]);
			BBPointF midPoint;
			// During auto-scroll the view follows the mouse point rather than the caret.
			if (m_oMouseTimerScrolling.Enabled)
				midPoint = new BBPointF(m_oMouseLeftTimerScrollingPoint.X, m_oMouseLeftTimerScrollingPoint.Y);
			else
				midPoint = GraphicUtil.MidPoint(cursorScreen1, cursorScreen2);
			var canvasRect = new BBRectangleF(0, 0, page.Width, page.Height);
			// Returns false when no scroll was needed, so callers do their own invalidate. True
			// means the page moved and is being redrawn.
			if (canvasRect.Contains(midPoint))
				return false;
			context.PageShowCursorPoint(page.ScreenToPDF(midPoint), true);
			return true;
		}

		#region Scrolling
		/// <summary>
		/// Called when the scrolling tick occus
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event arguments for the timer operation</param>
		private void OnTimedEventMouseTimerScrolling(Object sender, EventArgs e)
		{
			DocumentCanvas page = ActiveDocumentCanvas;
			DocumentContext document = page.DocumentContext;
			if (document == null) { m_oMouseTimerScrolling.Stop(); return; }
			// first test is to make sure we are still out of focus
			BBRectangle rect = page.ClientRectangle.ToBB();
			// Scrolling stops once the pointer is above the client area with the page top already
			// shown, or below it with the page bottom shown.
			if ((m_oMouseLeftTimerScrollingPoint.Y < rect.Top && document.ActivePageTopVisible) || (m_oMouseLeftTimerScrollingPoint.Y > rect.Bottom && document.ActivePageBottomVisible))
			{ m_oMouseTimerScrolling.Stop(); return; }
			bool bPhantom;
			PDFTextChar oCache = Redline.Core.TextManager.FindCharAtLocation(m_oMouseLeftTimerScrollingPoint, out bPhantom);
			if (null != oCache)
			{
				m_bCursorIsAfterCharacter = bPhantom;
				UpdateSelection(oCache, false);
			}
		}
		#endregion


		/// <summary>
		/// Tick of the refresh settler timer
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event arguments for the timer operation</param>
		private void OnTimedEventRefreshViewSettler(Object sender, EventArgs e)
		{
			m_oRefreshSettler.Stop();
			OnRefreshSettler();
		}
		/// <summary>
		/// Starts <see cref="m_oRefreshSettler"/>
		/// </summary>
		protected void StartViewRefreshSettler()
		{
			m_oRefreshSettler.Start();
		}
		/// <summary>
		/// Called when the refresh settler has elapsed; refreshes the other views
		/// of the document, or the display if there are none.
		/// </summary>
		protected virtual void OnRefreshSettler()
		{
			DocumentContext c = this.ActiveDocumentCanvas.DocumentContext;
			if (c == null) return;
			var arr = Redline.Core.Container.GetDocumentContexts(c.Document);
			// With more than one view of the document, only the other views are refreshed. This
			// view was already invalidated during the selection.
			if (null != arr && arr.Count > 1)
			{
				foreach (var docv in arr)
				{
					if (docv != c)
						Redline.Core.DoViewRefresh(docv.DocumentView);
				}
			}
			else
			{
				Redline.Core.RefreshDisplay();
			}
		}
		#endregion


		#region IViewerAbility methods
		/// <summary>
		/// Override pain functions that indicates the rendering is already finished
		/// </summary>
		/// <param name="pDocumentCanvas">PageViewer</param>
		/// <param name="pGDIGraphics">Graphic</param>
		public override void Paint(DocumentCanvas pDocumentCanvas, System.Drawing.Graphics pGDIGraphics)
		{
			if (!Redline.Core.TextManager.IsTextSelected() && this.IsCursorSupported && null != m_oCursorNode)
			{
				// The canvas has just been repainted, so any earlier XOR line is gone. The flag is
				// set to false first so that after the flip it reads "shown" again for the caret
				// drawn here.
				if (m_bCursorToggle)
				{
					// turn off the cursor from the screen since we are currently on
					m_bCursorToggle = false;
					ToggleCursorShown(pGDIGraphics);
				}
			}
		}
		#endregion

		/// <summary>
		/// Kind of selection the tool is currently doing
		/// </summary>
		protected enum SelectionTypeEnu : int
		{
			None = 0,
			TextFlow = 1,
			TextBox = 2,
			Image = 3,
			Generic = 4,
		}
	}
}
