/*
 * Routes mouse, keyboard, wheel, hover and clipboard input from the document views to one active
 * interaction object, chosen by the application's current interaction mode. The ActiveInteraction
 * getter builds each interaction on first use. Whenever the mode has changed since its last read,
 * it resets the old interaction and initializes the new one, and since nearly every handler here
 * reads it, any input or application event can be where a mode switch takes effect. Key state
 * (space, Ctrl, Shift), the annotation under the pointer, tooltip state and two timers for key
 * panning and edge auto-panning live in fields shared across the handlers. Copy, cut, paste and
 * apply-to-all-pages carry selected annotations in a BBCopyItem, with a tablet ink clipboard path
 * and image, text and metafile fallbacks. Changes to annotations are wrapped in AppManager Begin
 * and End, or Cancel, calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.TextData;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Redline.CreatePDF;
using Mirilix.Redline.Dialogs.Actions;
using Mirilix.Redline.Dock;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.Thumbnail;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Support.Annotations.RichText;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PackageTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.DocumentTab.WebTab;
using Mirilix.Redline.View.Input.Add;
using Mirilix.Redline.View.Input.Edit;
using Mirilix.Redline.View.Input.Get;
using Mirilix.Redline.View.Input.Measurement;
using Mirilix.Redline.View.Input.Select;
using Mirilix.Redline.View.Input.Tablet;
using Mirilix.Redline.View.Input.Text;
using Mirilix.Utilities.Features;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.Redline;
using Microsoft.Ink;

namespace Mirilix.Redline.View.Input
{
	/// <summary>
	/// Manages all interaction modes.
	/// </summary>
	public class InputManager
	{
		//reference back to main app
		private Redline _app;

		//interaction member variables
		private SelectMulti _select;
		/// <summary>
		/// Every interaction field except _panzoom and _addImage starts null and is created on
		/// first use by ActiveInteraction. Several fields share one class with a different
		/// constructor argument, such as the three AddLine fields or the three AddPoly fields.
		/// </summary>
		private PanZoomInteraction _panzoom;
		private SelectRectangle _selectrectangle;
		private ZoomRectangle _zoomrectangle;
		private SelectMulti _multiselect;
		private ZoomTablet _zoomtablet;
		private SelectLasso _selectLasso;
		private GetPDFRectangle _getPDFRectangle;
		private GetPDFPoints _getPDFPoints;
		private GetPDFLine _getPDFLine;
		private SelectText _selectText;
		private SelectSnapshot _selectSnapshot;
		private SelectCropBox _selectCropBox;
		private GetPDFColor _getPDFColor;
		private EditText _editText;
		private AddRectangle _addRectangle;
		private AddCircle _addCircle;
		private AddArc _addArc;
		private AddLine _addLine;
		private AddLine _addArrow;
		private AddLine _addLeaderLine;
		private AddPoly _addPolyLine;
		private AddPoly _addPolygon;
		private AddPoly _addCloud;
		private AddInkTablet _addInk;
		private AddInkTablet _addInkHighlight;
		private AddFreeText _addFreeText;
		private AddFreeText _addTypewriter;
		private AddFreeText _addCallout;
		private AddFreeText _addFlag;
		private AddLink _addLink;
		private AddFileAttachment _addFileAttachment;
		private AddDigitalSignature _signDocument;
		private AddDigitalSignature _addDigitalSignature;
		private AddBBImage _addImage;
		private AddNote _addText;
		private AddRedact _addRedact;
		private AddStamp _addStamp;
		private ReviewText _reviewText;
		private AddTextMarkup _addUnderline;
		private AddTextMarkup _addSquiggly;
		private AddTextMarkup _addStrikeOut;
		private EditMarkup _editMarkup;
		private EditLine _editLine;
		private DefaultInteraction _editLeaderText;
		private EditPoly _editPoly;
		private EditRectangle _editRectangle;
		private EditImage _editImage;
		private EditEllipse _editEllipse;
		private EditArc _editArc;
		private EditInk _editInk;
		private EditLink _editLink;
		private EditDigitalSignature _editSignature;
		private EditFreeTextBox _editFreeTextBox;
		private DefaultInteraction _editFreeTextContent;
		private EditRedact _editRedact;
		private EditStamp _editStamp;
		private EditPopupBox _editPopupBox;
		private DefaultInteraction _editPopupContent;
		private EditFormTextFieldRichTextContent _editTextFieldContent;
		private EditFormComboBoxFieldContent _editComboBoxContent;
		private EditFormListBoxFieldContent _editListBoxContent;
		private EraseInk _eraseInk;
		private MeasureAngle _measureAngle;
		private MeasureArea _measureArea;
		private MeasureArea _measureVolume;
		private MeasureDiameter _measureDiameter;
		private MeasureLength _measureLength;
		private MeasurePerimeter _measurePerimeter;
		private MeasureCount _measureCount;
		private EditMeasureArea _editMeasureArea;
		private EditMeasureCount _editMeasureCount;
		private Calibrate _calibrate;
		private AddViewport _addViewport;
		private EditViewport _editViewport;
		private EditControlPoint _addControlPoint;
		private EditControlPoint _subtractControlPoint;
		private EditControlPoint _convertControlPoint;
		private PopupHandler _popupHandler;

		private AddMyToolChest _addMyToolChest;

		//the active interaction
		private DefaultInteraction _active;

		//stored mouse position
		private PointF _mousepos = PointF.Empty;

		//handles tooltip popups
		private ToolTip _tooltip;

		//stores the annotation and page showing the tooltip
		private Annotation _hotlinkAnnot;
		/// <summary>
		/// _hotlinkAnnot and _hotlinkPage record what the tooltip currently belongs to. A URL
		/// tooltip sets only the page and leaves the annotation unchanged, so a non-null page is
		/// what tells tab and page switches to hide the tooltip.
		/// </summary>
		private Page _hotlinkPage;

		//offset sequence for pasting outside the view
		private int _snapSequenceID;

		// store the annot the pointer is over
		private Annotation _current;

		/// <summary>
		/// KeyDown and UpdateShiftState set these flags. ReleaseKeys, which runs on every KeyUp,
		/// clears all three, so releasing any key drops every modifier flag.
		/// </summary>
		private bool _spaceBarDown;					//is the space bar down
		private bool _CTRLDown;							//is the control key down
		private bool _SHIFTDown;						//is the shift key down

		/// <summary>
		/// MouseDown stores this only when Shift is held over an annotation. MouseUp compares the
		/// release point against it to tell a shift-click from a drag, and both key-release paths
		/// reset it to Point.Empty.
		/// </summary>
		private Point _clickLocation;				//original mouse click location

		//key pan support
		private KeyPanDirectionEnu _panDirection;	//which direction are we pressing
		/// <summary>
		/// Direction of the held arrow key. None stops the key-pan timer and closes any nudge
		/// transaction left open by KeyPanStep.
		/// </summary>
		public enum KeyPanDirectionEnu
		{
			Up,
			Down,
			Left,
			Right,
			None
		}
		/// <summary>
		/// Non-null from the first nudge step until SetKeyPanDirection receives None, so every
		/// nudge during one key hold falls inside a single AppManager Begin and End pair.
		/// </summary>
		private Document _currentDocument;	//store the document we are currently editing
		/// <summary>
		/// Drives KeyPanStep while an arrow is held. The first tick waits 250 ms, after which the
		/// tick handler drops the interval to 10 ms.
		/// </summary>
		private Timer _checkTimer;							//key pan timer
		/// <summary>
		/// Replays AutoPan and MouseMove every 10 ms while the pointer sits in an edge band, so
		/// panning continues without mouse movement.
		/// </summary>
		private Timer _autoPanTimer;						//mouse auto pan timer
		/// <summary>
		/// Last event accepted by AutoPan. The auto-pan tick copies its button, clicks and delta
		/// into a new event at the current cursor position.
		/// </summary>
		private MouseEventArgs _lastMouseEvent;	//store for the auto pan

		/// <summary>
		/// Key under which a binary-serialized BBCopyItem is stored in the extended properties of
		/// ink put on the clipboard, so a paste can tell ink copied here from foreign ink and
		/// restore full annotations.
		/// </summary>
		private static Guid BBCopyItemGUID = new Guid("{80CF4490-7622-4de2-98F8-0E644989E19C}");
		/// <summary>
		/// Clipboard format name for BBCopyItem data placed directly on the clipboard when the ink
		/// path is not used or fails.
		/// </summary>
		private const string BBCopyItemFormat = "Mirilix.Redline.View.Input.BBCopyItem";
		/// <summary>
		/// Standard Windows clipboard format identifiers, passed to GetClipboardData and
		/// DataFormats.GetFormat when pasting an enhanced metafile or a version 5
		/// device-independent bitmap.
		/// </summary>
		private const uint CF_ENHMETAFILE = 14;
		private const uint CF_DIBV5 = 17;

		//binds the ink's extended data only to the types a copied BBCopyItem is made of
		private sealed class BBCopyItemBinder : System.Runtime.Serialization.SerializationBinder
		{
			/// <summary>
			/// The only types BindToType will return. Matching is by full type name alone; the
			/// assembly name plays no part.
			/// </summary>
			private static readonly Type[] _types = { typeof(BBCopyItem), typeof(BBCopyItemItem), typeof(List<BBCopyItemItem>), typeof(Dictionary<string, string>), typeof(KeyValuePair<string, string>), EqualityComparer<string>.Default.GetType(), typeof(PointF) };

			/// <summary>
			/// Returns the first listed type whose FullName equals typeName. Any other name throws
			/// SerializationException, which ends deserialization of the ink's extended data before
			/// an object is built.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				foreach (Type type in _types)
				{
					if (type.FullName == typeName)
						return type;
				}
				throw new System.Runtime.Serialization.SerializationException(typeName);
			}
		}

		/// <summary>
		/// Only the pan/zoom, image and popup handlers are created here; every other interaction is
		/// created lazily in ActiveInteraction. _active stays null until the first read of
		/// ActiveInteraction, which then initializes whatever the current mode selects. The
		/// subscriptions below forward application and document events to whichever interaction is
		/// active when they fire.
		/// </summary>
		public InputManager(Redline pRedline)
		{
			_app = pRedline;
			_snapSequenceID = 0;
			_panzoom = new PanZoomInteraction(_app);
			_addImage = new AddBBImage(_app);
			_popupHandler = new PopupHandler(_app);
			_active = null;

			_app.OnInteractionModeSwitch += AppinputInteractionModeSwitched;
			_app.OnDocumentTabSwitch += AppinputPageSwitch;
			_app.OnDocumentTabPageSwitch += AppinputPageSwitched;
			_app.OnBeforeDocumentTabPageSwitch += AppinputDocPageSwitch;
			_app.OnBeforeViewSwitch += AppinputViewSwitch;
			_app.OnViewSwitch += AppinputViewSwitched;
			_app.OnBeforeInteractionModeSwitch += AppinputBeforeInteractionModeSwitch;
			_app.OnBeforeDocumentTabSwitch += AppinputDocTabSwitch;
			_app.OnAnnotationsSwitch += AppinputAnnotationsSwitched;
			_app.OnBeforeCheckClosingDocuments += AppinputBeforeCheckClosingDocuments;
			_app.Documents.OnDocSave += DocumentsDocSave;
			_app.Documents.OnOptionalContentBeforeChanged += DocumentsOptionalContentBeforeChanged;

			_tooltip = new ToolTip();
			_tooltip.ReshowDelay = 500;
			_tooltip.AutomaticDelay = 500;
			_hotlinkAnnot = null;
			_hotlinkPage = null;
			_spaceBarDown = false;
			_CTRLDown = false;
			_SHIFTDown = false;
			_clickLocation = Point.Empty;
			_panDirection = KeyPanDirectionEnu.None;

			// Both timers start disabled. SetKeyPanDirection enables the key timer and AutoPan
			// enables the auto-pan timer.
			_checkTimer = new Timer();
			_checkTimer.Enabled = false;
			_checkTimer.Interval = 250;
			_currentDocument = null;
			_autoPanTimer = new Timer();
			_autoPanTimer.Enabled = false;
			_autoPanTimer.Interval = 10;
			_lastMouseEvent = null;

			// Escape and ConsumeEditControlPoint fall back to PanZoom until
			// SetDefaultInteractionMode records another default.
			_defaultInteractionMode = InteractionModeEnu.PanZoom;
			_controlPointNextMode = InteractionModeEnu.PanZoom;
			_isEditControlPoint = false;

			_checkTimer.Tick += _checkTimer_Tick;
			_autoPanTimer.Tick += _autoPanTimer_Tick;
		}

		//store the default interaction mode
		private InteractionModeEnu _defaultInteractionMode;
		/// <summary>
		/// Only records the mode and does not switch the current interaction.
		/// ClearDefaultInteractionMode restores PanZoom, which Escape does just before asking the
		/// application to apply its default.
		/// </summary>
		internal void SetDefaultInteractionMode(InteractionModeEnu pDefaultMode)
		{
			_defaultInteractionMode = pDefaultMode;
		}
		internal void ClearDefaultInteractionMode()
		{
			_defaultInteractionMode = InteractionModeEnu.PanZoom;
		}
		public InteractionModeEnu DefaultInterractionMode
		{
			get
			{
				return _defaultInteractionMode;
			}
		}

		//the following few functions act to decouple the ui from the interaction
		//control points
		private InteractionModeEnu _controlPointNextMode;
		/// <summary>
		/// One-shot request. SetEditControlPoint raises the flag and records the wanted
		/// control-point mode; ConsumeEditControlPoint returns that mode once and clears the flag.
		/// After that, or with no pending request, it returns the default interaction mode.
		/// </summary>
		private bool _isEditControlPoint;
		public bool IsEditControlPoint
		{
			get
			{
				return _isEditControlPoint;
			}
		}
		/// <summary>
		/// Maps the recorded next mode back to the control-point enum. Any mode other than the
		/// three control-point modes, including the initial PanZoom, reads as Add.
		/// </summary>
		public EditControlPoint.EditControlPointEnu EditControlPointType
		{
			get
			{
				switch (_controlPointNextMode)
				{
					case InteractionModeEnu.AddControlPoint:
						return EditControlPoint.EditControlPointEnu.Add;
					case InteractionModeEnu.SubtractControlPoint:
						return EditControlPoint.EditControlPointEnu.Subtract;
					case InteractionModeEnu.ConvertControlPoint:
						return EditControlPoint.EditControlPointEnu.Convert;
				}
				return EditControlPoint.EditControlPointEnu.Add;
			}
		}
		/// <summary>
		/// An enum value outside the three cases still raises the flag but keeps the previously
		/// recorded next mode.
		/// </summary>
		public void SetEditControlPoint(EditControlPoint.EditControlPointEnu pMode)
		{
			_isEditControlPoint = true;
			switch (pMode)
			{
				case EditControlPoint.EditControlPointEnu.Add:
					_controlPointNextMode = InteractionModeEnu.AddControlPoint;
					break;
				case EditControlPoint.EditControlPointEnu.Subtract:
					_controlPointNextMode = InteractionModeEnu.SubtractControlPoint;
					break;
				case EditControlPoint.EditControlPointEnu.Convert:
					_controlPointNextMode = InteractionModeEnu.ConvertControlPoint;
					break;
			}
		}

		/// <summary>
		/// Example: after SetEditControlPoint(Subtract), the first call returns
		/// SubtractControlPoint and the next call returns DefaultInterractionMode.
		/// </summary>
		public InteractionModeEnu ConsumeEditControlPoint()
		{
			if (_isEditControlPoint)
			{
				_isEditControlPoint = false;
				return _controlPointNextMode;
			}
			return DefaultInterractionMode;
		}

		/// <summary>
		/// Document view of the active view manager. Every helper that reads it assumes an active
		/// view manager exists.
		/// </summary>
		protected DocumentView ActiveDocumentView
		{
			get { return _app.ActiveViewManager.DocumentView; }
		}

		/// <summary>
		/// Update keyboard status for key panning.
		/// </summary>
		/// <param name="pKeyPanDirection"></param>
		public void SetKeyPanDirection(KeyPanDirectionEnu pKeyPanDirection)
		{
			// Whether panning was idle before this call marks a fresh press. Only then does one
			// step run at once, so repeated calls while a key is held add no extra steps beyond
			// the timer's.
			bool wasNone = (_panDirection == KeyPanDirectionEnu.None);
			_panDirection = pKeyPanDirection;

			switch (_panDirection)
			{
				case KeyPanDirectionEnu.Up:
				case KeyPanDirectionEnu.Down:
				case KeyPanDirectionEnu.Left:
				case KeyPanDirectionEnu.Right:
					if (wasNone)
					{
						//first iteration pause for a bit
						_checkTimer.Interval = 250;
						// The immediate step gives a single tap exactly one move, and the timer
						// then waits 250 ms before it repeats.
						KeyPanStep();
					}
					_checkTimer.Enabled = true;
					break;
				case KeyPanDirectionEnu.None:
					// Releasing restores the 250 ms first-repeat delay for the next press and ends
					// the nudge transaction KeyPanStep opened, if there is one.
					_checkTimer.Interval = 250;
					_checkTimer.Enabled = false;
					if (_currentDocument != null)
					{
						_app.AppManager.End(_currentDocument);
						_currentDocument = null;
					}
					break;
			}
		}

		/// <summary>
		/// When key down is held, these events fire.
		/// </summary>
		/// <param name="pSender"></param>
		/// <param name="pE"></param>
		private void _checkTimer_Tick(object pSender, EventArgs pE)
		{
			// After the first tick, steps repeat every 10 ms until the direction returns to None.
			_checkTimer.Interval = 10;
			KeyPanStep();
		}

		/// <summary>
		/// Nudge the selected annotations or pan the view in the key pan direction.
		/// </summary>
		private void KeyPanStep()
		{
			//the active view
			DocumentView docview = ActiveDocumentView;

			// Key panning and nudging apply only to PDF tabs; on other tab types the arrow keys do
			// nothing here.
			PDFDocumentTab pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return;

			// Nudging needs comment permission, at least one selected annotation, and no selected
			// annotation that is locked or read-only. In every other case the arrows pan the view
			// instead.
			bool nudge = false;

			//get the selected list
			List<Annotation> sel = pdfdoctab.PDFTab.ActiveAnnotations;

			//see if we have any annots and if any are locked, then we can't nudge
			if (pdfdoctab.Document.DocSecurityFlags.CanComment)
			{
				nudge = (sel.Count > 0);
				foreach (Annotation annot in sel)
				{
					if (annot.Locked || annot.ReadOnly)
					{
						//no dice
						nudge = false;
						break;
					}
				}
			}

			RectangleF rp;

			//translate the relative key press into an actual movement
			if (nudge)
			{
				//arrow nudge things instead
				float offset;
				// Step size. With snap to grid it is a quarter grid cell, or a whole cell with
				// Shift; without snapping it is 1, or 4.5 with Shift. Example: a 12 point grid
				// gives 3 per step and 12 with Shift.
				if (PreferenceKeg.SnapToGrid)
				{
					//include grid in shift offset
					float cell = _app.RedlineState.GridSpacingInPoints;
					offset = cell / 4f;
					//if shift down, nudge by grid size
					if (_app.InputManager.SHIFTDown)
						offset = cell;
				}
				else
				{
					//original shift offset
					offset = 1.0f;
					//hold shift for larger nudges
					if (_app.InputManager.SHIFTDown)
						offset = 4.5f;
				}

				// MoveTo gets a true proportion flag only when more than one annotation is
				// selected.
				bool proportion = (sel.Count > 1);

				//x and y will be positive, apply according to nudge direction
				float x = 0f;
				// Up is positive y and Down negative y, and Right is positive x, before the page
				// rotation is applied below.
				float y = 0f;
				switch (_panDirection)
				{
					case KeyPanDirectionEnu.Up:
						y = offset;
						break;
					case KeyPanDirectionEnu.Down:
						y = -offset;
						break;
					case KeyPanDirectionEnu.Left:
						x = -offset;
						break;
					case KeyPanDirectionEnu.Right:
						x = offset;
						break;
					case KeyPanDirectionEnu.None:
						_checkTimer.Stop();
						return;
				}

				int selcount = sel.Count;
				if (selcount > 0)
				{
					//All annots are going to the same page, just take the first one.
					Page page = sel[0].Page;
					// The page rotation remaps the direction so the arrow moves annotations the
					// way they appear on screen. Every selected annotation is taken to be on the
					// first one's page. Example: Right gives x=1, y=0, which becomes x=0, y=1 at
					// 90 degrees. Any remainder other than 90, 180 or 270 leaves x and y
					// unchanged.
					int rotate = page.Rotate % 360;
					switch (rotate)
					{
						case 90:
							{
								var tmp = x;
								x = -y;
								y = tmp;
								break;
							}
						case 180:
							{
								x = -x;
								y = -y;
								break;
							}
						case 270:
							{
								var tmp = x;
								x = y;
								y = -tmp;
								break;
							}
						case 0:
							break;
					}

					// The transaction opens on the first step only and stays open across timer
					// steps. SetKeyPanDirection(None) closes it, so one key hold produces a single
					// change-location entry.
					var doc = ((DocObject)sel[0]).Doc;
					if (_currentDocument == null)
					{
						_currentDocument = doc;
						_app.AppManager.Begin(_currentDocument, Resources.kChangeLocation, pdfdoctab.PDFTab.GetPagePosition());
					}

					//nudge all the objects according to zoom, and doc rotate
					foreach (Annotation annot in sel)
					{
						// Each annotation moves to the origin of its current screen rectangle plus
						// the offset, so all selected annotations shift by the same amount.
						rp = pdfdoctab.GetScreenRectFromAnnot(annot);
						//move this item to a new location
						annot.MoveTo(new PointF(rp.X + x, rp.Y + y), proportion, true);
					}
				}

				// Returning here keeps a nudge step from also panning the view.
				_app.Invoke(new Redline.RedlineHandlerBool(docview.RefreshView), new object[] { false });
				return;
			}

			//If no annots are selected then just do panning.
			float xpan = 0;
			// Each pan step moves the view by 25. Left gives +25 x and Right -25 x, the reverse of
			// the nudge x signs, while Up and Down keep the nudge's y signs.
			float ypan = 0;
			switch (_panDirection)
			{
				case KeyPanDirectionEnu.Up:
					xpan = 0;
					ypan = 25;
					break;
				case KeyPanDirectionEnu.Down:
					xpan = 0;
					ypan = -25;
					break;
				case KeyPanDirectionEnu.Left:
					xpan = 25;
					ypan = 0;
					break;
				case KeyPanDirectionEnu.Right:
					xpan = -25;
					ypan = 0;
					break;
				case KeyPanDirectionEnu.None:
					_checkTimer.Stop();
					return;
			}

			if ((xpan != 0) || (ypan != 0))
			{
				// When the caller is not on the view's thread, MoveRelative goes through the
				// view's Invoke using the MoveRelativeHandler delegate declared below.
				if (docview.InvokeRequired)
					docview.Invoke(new InputManager.MoveRelativeHandler(docview.MoveRelative), new object[] { xpan, ypan });
				else
					docview.MoveRelative(xpan, ypan);
				_app.Invoke(new Redline.RedlineHandlerBool(docview.RefreshView), new object[] { false });
			}
		}

		internal delegate void MoveRelativeHandler(float pX, float pY);

		/// <summary>
		/// Runs when another document tab becomes active. A transient edit mode falls back to the
		/// default mode, and any tooltip tied to a page is removed. The interaction is then told of
		/// the switch, and the off-view paste offset sequence restarts at zero. Because the mode
		/// changes before ActiveInteraction is read, the notification reaches the new default
		/// interaction.
		/// </summary>
		private void AppinputPageSwitch(ADocumentTab pActiveTab)
		{
			if (IsTransientMode())
			{
				//return to the default mode when the tab changes
				_app.CurrentInteractionMode = _app.InputManager.DefaultInterractionMode;
			}

			if (_hotlinkPage != null)
			{
				ResetPopups();
			}

			ActiveInteraction.OnDocumentTabSwitch(pActiveTab);

			_snapSequenceID = 0;
		}

		/// <summary>
		/// After a page change within a tab, the tooltip is dropped only if it was raised on a page
		/// other than the one the tab now shows.
		/// </summary>
		private void AppinputPageSwitched(ADocumentTab pActiveTab)
		{
			if (_hotlinkPage != null)
			{
				PDFDocumentTab pdfdoctab = pActiveTab as PDFDocumentTab;
				if ((pdfdoctab != null) && (pdfdoctab.PDFTab.CurrentPage != _hotlinkPage))
				{
					ResetPopups();
				}
			}

			ActiveInteraction.OnDocumentTabPageSwitch(pActiveTab);
		}

		/// <summary>
		/// This and the handlers below just forward the event to the interaction that is active
		/// when it fires. Reading ActiveInteraction may first switch the interaction if the mode
		/// has changed.
		/// </summary>
		private void AppinputDocPageSwitch(ADocumentTab pActiveTab)
		{
			ActiveInteraction.OnBeforeDocumentTabPageSwitch(pActiveTab);
		}

		private void AppinputViewSwitch(ViewManager pViewManager)
		{
			ActiveInteraction.OnBeforeViewSwitch(pViewManager);
		}

		private void AppinputViewSwitched(ViewManager pViewManager)
		{
			ActiveInteraction.OnViewSwitch(pViewManager);
		}

		private void AppinputBeforeInteractionModeSwitch(InteractionModeEnu pNewMode, InteractionModeEnu pOldMode)
		{
			ActiveInteraction.OnBeforeInterractionModeSwitch(pNewMode, pOldMode);
		}

		private void AppinputDocTabSwitch(ADocumentTab pOldTab, ADocumentTab pNewTab)
		{
			ActiveInteraction.OnBeforeDocumentTabSwitch(pOldTab, pNewTab);
		}

		private void AppinputAnnotationsSwitched(List<Annotation> pAnnotations)
		{
			ActiveInteraction.OnAnnotationSwitch(pAnnotations);
		}

		private void AppinputBeforeCheckClosingDocuments()
		{
			ActiveInteraction.OnBeforeCheckClosingDocuments();
		}

		private void DocumentsDocSave(Document pDocument)
		{
			ActiveInteraction.OnDocSave(pDocument);
		}

		private void DocumentsOptionalContentBeforeChanged(Document pDocument)
		{
			ActiveInteraction.OnOptionalContentBeforeChanged(pDocument);
		}

		private void AppinputInteractionModeSwitched(InteractionModeEnu pMode)
		{
			// Stops any edge auto-pan left from the previous mode. Reading ActiveInteraction into
			// an unused local is what performs the switch: the getter resets the previous
			// interaction, initializes the new one and sets the cursor.
			_autoPanTimer.Enabled = false;
			//switch the active interaction to the new mode
			DefaultInteraction interaction = ActiveInteraction;
		}

		/// <summary>
		/// Sets the cursor on the document view of every view manager, not just the active one,
		/// skipping views that already show it.
		/// </summary>
		internal void MousePointer(System.Windows.Forms.Cursor pCursor)
		{
			foreach (ViewManager vm in _app.DockContainer.DocumentManager)
			{
				if (vm.DocumentView.Cursor != pCursor)
					vm.DocumentView.Cursor = pCursor;
			}
		}

		/// <summary>
		/// Clears the space flag and lowers Shift through UpdateShiftState, so the interaction and
		/// pen plugin hear the release. It raises OnCTRLUp if Ctrl was down and forgets the
		/// shift-click location. The view is invalidated only when the Shift change was actually
		/// applied.
		/// </summary>
		internal void ReleaseKeys(DocumentView pDocumentView)
		{
			_spaceBarDown = false;
			bool refresh = false;
			if (_SHIFTDown)
			{
				refresh = UpdateShiftState(false);
			}
			if (_CTRLDown)
			{
				CTRLDown = false;
				ActiveInteraction.OnCTRLUp();
			}
			_clickLocation = Point.Empty;
			if (refresh)
			{
				pDocumentView.Invalidate();
			}
		}

		/// <summary>
		/// Same clearing as ReleaseKeys, but without invalidating a view, for callers that have
		/// none to redraw.
		/// </summary>
		internal void CancelKeys()
		{
			_spaceBarDown = false;
			if (_SHIFTDown)
			{
				UpdateShiftState(false);
			}
			if (_CTRLDown)
			{
				CTRLDown = false;
				ActiveInteraction.OnCTRLUp();
			}
			_clickLocation = Point.Empty;
		}

		/// <summary>
		/// The mode-completed text appears only while no interaction has been activated yet.
		/// </summary>
		public string StatusMessage
		{
			get
			{
				if (_active != null)
					return _active.Message;
				else
					return Resources.kModeCompleted;
			}
		}

		private bool _mouseOverDocView = false;
		public bool MouseOverDocView
		{
			get
			{
				return _mouseOverDocView;
			}
			set
			{
				_mouseOverDocView = value;
			}
		}

		/// <summary>
		/// Only a DocumentView sender marks the pointer as over the document view, while leaving
		/// any control clears the flag. PasteItem(bool) reads the flag to choose between the mouse
		/// position and a stepped position inside the view.
		/// </summary>
		internal void DocOnMouseEnter(Control sender)
		{
			if (sender is DocumentView)
			{
				MouseOverDocView = true;
			}
			ActiveInteraction.OnMouseEnter(sender);
		}

		internal void DocOnMouseLeave(Control sender)
		{
			MouseOverDocView = false;
			ActiveInteraction.OnMouseLeave(sender);
		}

		/// <summary>
		/// Holds the annotation found under the pointer by MouseDown, or the focused or active
		/// annotation set by KeyDown. MouseUpRight receives it without a new hit test.
		/// </summary>
		public Annotation CurrentInputAnnotation
		{
			get
			{
				return _current;
			}
			set
			{
				_current = value;
			}
		}

		internal delegate void RefreshHandler(ViewManager pViewManager);

		public PopupHandler PopupHandler
		{
			get { return _popupHandler; }
		}

		/// <summary>
		/// Page selection runs at most once per press. It runs early when nothing was current and
		/// the interaction does not select annotations; otherwise it runs at the end if no
		/// annotation ended up current. Each pressed button is handled separately, so a chord can
		/// reach several branches.
		/// </summary>
		public void MouseDown(MouseEventArgs e)
		{
			var docview = _app.ActiveViewManager.DocumentView;
			bool pageSelected = false;
			// At this point _current still holds the result of the previous mouse or key event.
			if ((_current == null) && (!ActiveInteraction.AllowAnnotationSelection))
			{
				pageSelected = true;
				docview.PageSelector.SelectPageAt(e);
			}

			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			PDFTabInfo tabinfo = null;
			if (pdfdoctab != null)
				tabinfo = pdfdoctab.PDFTab;
			Page page = tabinfo != null ? tabinfo.CurrentPage : null;
			// The press point is converted once to PDF coordinates and used by the trigger and hit
			// tests below.
			var pdfpoint = docview.ScreenToPDF((PointF)e.Location);

			//hide any visible tooltip
			if (_tooltip.Active)
			{
				_tooltip.SetToolTip(docview, null);
				_tooltip.Active = false;
			}

			//Handle left button
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				// A left drag with the space bar held pans like a middle-button drag and skips
				// annotation triggers.
				if (_spaceBarDown)
				{
					//perform a pan
					ActiveInteraction.MouseDownMiddle(e, null);
				}
				else if ((page != null) && (tabinfo != null) && (ActiveInteraction.AllowAnnotationSelection))
				{
					//process triggers
					TriggerItem triggeritem = new TriggerItem(pdfpoint, TriggerItem.TriggerItemEnu.MouseDown, e);
					// ProcessTrigger runs the page's mouse-down triggers and returns the
					// annotation hit, which becomes _current. The scale arguments combine the tab
					// zoom with the base scale.
					_current = page.ProcessTrigger(triggeritem,
						tabinfo.Rotation,
						tabinfo.Scale * Redline.BaseScaleX,
						tabinfo.Scale * Redline.BaseScaleY,
						Redline.BaseScaleX,
						Redline.BaseScaleY, SHIFTDown, CTRLDown);

					// A hit on a popup makes the popup's parent the active annotation instead of
					// the popup itself.
					var popup = _current as AnnotationPopup;
					if (popup != null)
					{
						// move activate annotation to the parent.
						tabinfo.ActiveAnnotation = popup.PopupParent;
					}
					else if (_current != null)
					{
						// With Shift held, the annotation is not selected here. The press location
						// is kept so MouseUp can add the annotation to the multi-selection if the
						// mouse barely moved.
						if (_SHIFTDown)
						{
							//store this location for use later
							_clickLocation = e.Location;
						}
						else if (_current.AllowSimpleSelection)
						{
							tabinfo.ActiveAnnotation = _current;
						}

						if (_current.CanFocus)
						{
							tabinfo.SetFocusedAnnotation(_current, true);
						}
					}
					else
					{
						// Clicking empty space clears the active annotation unless Shift is held,
						// and always clears the focused annotation.
						if (!_SHIFTDown)
						{
							tabinfo.ActiveAnnotation = null;
						}
						tabinfo.ClearFocusedAnnotation();
					}
					ActiveInteraction.MouseDownLeft(e, _current);
				}
				else
				{
					ActiveInteraction.MouseDownLeft(e, null);
				}
			}

			//Handle middle button
			if ((e.Button & MouseButtons.Middle) == MouseButtons.Middle)	//middle button press - wheel pan
			{
				ActiveInteraction.MouseDownMiddle(e, null);
			}

			//Handle right button
			if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
			{
				// The right button uses a plain hit test (OverAnnotation) instead of running
				// triggers. It selects or focuses the hit, so the command states refreshed just
				// after reflect the new selection.
				if (ActiveInteraction.AllowAnnotationSelection)
				{
					_current = (tabinfo != null) ? _app.ActivePage.OverAnnotation(pdfpoint, tabinfo.Rotation, tabinfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX) : null;
					if (tabinfo != null)
					{
						if (_current != null)
						{
							if (_current.AllowSimpleSelection)
							{
								tabinfo.ActiveAnnotation = _current;
							}
							else if (_current.CanFocus)
							{
								tabinfo.SetFocusedAnnotation(_current, true);
							}
						}
						else
						{
							tabinfo.ActiveAnnotation = null;
							tabinfo.ClearFocusedAnnotation();
						}
					}
				}
				else
				{
					_current = null;
				}

				_app.UpdateCommandStates();

				ActiveInteraction.MouseDownRight(e, _current);
			}

			// The extra mouse buttons step the navigation bar's history backward and forward.
			if ((e.Button & MouseButtons.XButton1) == MouseButtons.XButton1)
			{
				_app.DockContainer.DocumentManager.PDFNavBar.Backward();
			}

			if ((e.Button & MouseButtons.XButton2) == MouseButtons.XButton2)
			{
				_app.DockContainer.DocumentManager.PDFNavBar.Forward();
			}

			if ((_current == null) && (!pageSelected))
			{
				docview.PageSelector.SelectPageAt(e);
			}
		}

		/// <summary>
		/// Auto-pan always stops on release. For the left button, release triggers run only if the
		/// interaction allows them, and the interaction receives the hit only if it allows
		/// selection. With selection allowed and nothing hit, the method returns at once, which
		/// also skips the middle and right handling for that event.
		/// </summary>
		public void MouseUp(MouseEventArgs e)
		{
			_autoPanTimer.Enabled = false;

			//Handle left button
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				if (_spaceBarDown)
				{
					//perform a pan
					ActiveInteraction.MouseUpMiddle(e, null);
				}
				else
				{
					var docview = _app.ActiveViewManager.DocumentView;
					var page = _app.ActivePage;
					PDFTabInfo tabinfo = null;
					var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
					if (pdfdoctab != null)
						tabinfo = pdfdoctab.PDFTab;
					if ((page != null) && (tabinfo != null))
					{
						Annotation mouseUpAnnotation = null;

						//process triggers
						var pdfpoint = docview.ScreenToPDF((PointF)e.Location);
						var triggeritem = new TriggerItem(pdfpoint, TriggerItem.TriggerItemEnu.MouseUp, e);

						DefaultInteraction interactionmode = ActiveInteraction;

						Annotation mouseUpAnnot = null;
						if (interactionmode.AllowAnnotationTriggers)
						{
							mouseUpAnnot = page.ProcessTrigger(triggeritem,
							tabinfo.Rotation,
							tabinfo.Scale * Redline.BaseScaleX,
							tabinfo.Scale * Redline.BaseScaleY,
							Redline.BaseScaleX,
							Redline.BaseScaleY,
							SHIFTDown, CTRLDown);
						}
						if (interactionmode.AllowAnnotationSelection)
						{
							mouseUpAnnotation = mouseUpAnnot;

							interactionmode.MouseUpLeft(e, mouseUpAnnotation);

							if (mouseUpAnnotation == null)	//We did not click on anything, so nothing was selected
								return;	//Break out
						}
						else
						{
							interactionmode.MouseUpLeft(e, null);	//Pass null so they don't check annotations
						}

						bool skipannotation = interactionmode.SkipProcessMultiSelect;

						if (_SHIFTDown)
						{
							Point shiftAreaFirstPoint = _clickLocation;
							Point currentPoint = e.Location;
							// A release within 6 pixels of the shift-press point on both axes
							// counts as a shift-click. The hit annotation then goes to
							// ProcessMultiSelectAnnotation unless the interaction sets
							// SkipProcessMultiSelect. Example: press at (100,100) and release at
							// (104,103) qualifies, while a release at (107,100) is treated as a
							// drag.
							if ((Math.Abs(currentPoint.X - shiftAreaFirstPoint.X) < 6) &&
								Math.Abs(e.Location.Y - shiftAreaFirstPoint.Y) < 6)
							{
								// we didn't select an annotation in mouse down,
								// select mouse up annotation
								if (mouseUpAnnotation == null && ActiveInteraction.AllowAnnotationSelection)
								{
									pdfpoint = docview.ScreenToPDF((PointF)e.Location);
									triggeritem = new TriggerItem(pdfpoint, TriggerItem.TriggerItemEnu.MouseUp, e);

									mouseUpAnnotation = page.ProcessTrigger(triggeritem,
									tabinfo.Rotation,
									tabinfo.Scale * Redline.BaseScaleX,
									tabinfo.Scale * Redline.BaseScaleY,
									Redline.BaseScaleX,
									Redline.BaseScaleY,
									SHIFTDown, CTRLDown);
								}
								if (mouseUpAnnotation != null && !skipannotation)
								{
									tabinfo.ProcessMultiSelectAnnotation(mouseUpAnnotation);
								}
							}
						}
					}
					else
					{
						//try calling the interaction mode with just button presses
						ActiveInteraction.MouseUpLeft(e, null);
					}
				}
			}

			//Handle middle button
			if ((e.Button & MouseButtons.Middle) == MouseButtons.Middle)
			{
				ActiveInteraction.MouseUpMiddle(e, null);
			}

			//Handle right button
			if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
			{
				// The right-button release gets the annotation MouseDown stored, not a fresh hit
				// test.
				ActiveInteraction.MouseUpRight(e, _current);
			}
		}

		/// <summary>
		/// Handles pointer movement over a PDF page in a document view; other senders, non-PDF tabs
		/// and tabs without a current page are ignored. Moves that map to the same PDF point as the
		/// last one are dropped. So _mousepos always holds the latest distinct position, which
		/// hover, paste and auto-pan read.
		/// </summary>
		public void MouseMove(Control pSender, MouseEventArgs e)
		{
			PDFTabInfo tabinfo = null;

			DocumentView docview = pSender as DocumentView;
			if (docview == null)
				return;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return;
			var page = pdfdoctab.PDFTab.CurrentPage;
			if (page == null)
				return;

			PointF newPDFPoint = docview.ScreenToPDF((PointF)e.Location);
			if (GraphicUtil.ComparePoints(newPDFPoint, _mousepos))
				return;
			_mousepos = newPDFPoint;

			DefaultInteraction interactionmode = ActiveInteraction;
			// While the interaction is panning, auto-pan, the reported mouse location and move
			// triggers are all skipped.
			bool panning = interactionmode.Panning;

			if (!panning)
			{
				AutoPan(docview, e);
				//update the mouse coords
				var screenmouse = (PointF)_app.ActiveViewManager.DocumentView.ScreenToPDF(e.Location);
				// The reported location is made page-relative and converted to the page's flipped
				// axis before it goes to UpdateMouseLocation.
				screenmouse = page.RemovePageOffset(screenmouse);
				screenmouse = page.ConvertPointToFlippedAxis(screenmouse, false);
				_app.UpdateMouseLocation(screenmouse);
			}

			tabinfo = pdfdoctab.PDFTab;

			//process the trigger
			Annotation overAnnot = null;
			// Move triggers run even when the interaction does not select annotations, but the hit
			// is passed on only when it does. _active is valid here because ActiveInteraction was
			// read just above.
			if ((!panning) && (page != null) && (tabinfo != null))
			{
				var triggeritem = new TriggerItem(_mousepos, TriggerItem.TriggerItemEnu.MouseMove, e);
				Annotation newAnnot = page.ProcessTrigger(triggeritem,
					tabinfo.Rotation,
					tabinfo.Scale * Redline.BaseScaleX,
					tabinfo.Scale * Redline.BaseScaleY,
					Redline.BaseScaleX,
					Redline.BaseScaleY, SHIFTDown, CTRLDown);

				if (_active.AllowAnnotationSelection)
				{
					overAnnot = newAnnot;
				}
			}

			//Check if the ToolTip is active
			if (_tooltip.Active)
			{
				// An open tooltip stays only while the pointer remains over the annotation it
				// belongs to, with grouped children counted as their group parent. A URL tooltip
				// stays only while a URL is still found and the interaction allows hyperlinks.
				if (_hotlinkAnnot != null)
				{
					var cannot = overAnnot;
					if ((overAnnot is AnnotationMarkup) && ((overAnnot as AnnotationMarkup).IsGroupedChild))
						cannot = (overAnnot as AnnotationMarkup).GroupParent;
					//See if we still hover the annotation that had the ToolTip
					if (cannot != _hotlinkAnnot)
					{
						ResetPopups();
					}
				}
				else if (interactionmode.AllowHyperlinksInPDF)
				{
					string url;
					//if we're not hovering any hotlinks then kill the Tooltip
					if (!TryGetURL((PointF)e.Location, out url))
					{
						ResetPopups();
					}
				}
				else
				{
					//since hyperlinks are not supported, kill ToolTip
					ResetPopups();
				}
			}

			bool handled = false;

			// Subscribers to MouseMoveEvent see every distinct movement before the interaction
			// handles it.
			RaiseMouseMoveEvent(pSender, e);
			// Each pressed button goes to its matching handler, and the space bar turns a left
			// drag into a middle-style pan. Only a move with no button pressed reaches the plain
			// MouseMove handler.
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				if (_spaceBarDown)
				{
					//space bar pan
					interactionmode.MouseMoveMiddle(e, null);
				}
				else
				{
					interactionmode.MouseMoveLeft(e, overAnnot);
				}
				handled = true;
			}

			if ((e.Button & MouseButtons.Middle) == MouseButtons.Middle)
			{
				interactionmode.MouseMoveMiddle(e, overAnnot);
				handled = true;
			}

			if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
			{
				interactionmode.MouseMoveRight(e, overAnnot);
				handled = true;
			}

			//Check if the mouse button is not being pressed at this point
			if (!handled)
			{
				interactionmode.MouseMove(docview, e, overAnnot);
			}
		}

		/// <summary>
		/// Hides the tooltip, detaches it from the active view, deactivates it, and forgets the
		/// annotation and page it belonged to.
		/// </summary>
		private void ResetPopups()
		{
			var docview = _app.ActiveViewManager.DocumentView;
			_tooltip.Hide((IWin32Window)docview);
			_tooltip.SetToolTip(docview, null);
			_tooltip.Active = false;

			_hotlinkAnnot = null; //Reset info used to compare and for hotlinking
			_hotlinkPage = null;
		}

		/// <summary>
		/// Raised from MouseMove for every distinct pointer movement over a PDF page.
		/// </summary>
		public event MouseEventHandler MouseMoveEvent;

		private void RaiseMouseMoveEvent(Control pSender, MouseEventArgs e)
		{
			if (MouseMoveEvent != null)
			{
				MouseMoveEvent(pSender, e);
			}
		}

		/// <summary>
		/// Horizontal wheel input reaches the interaction only when both the horizontal scrollbar
		/// and horizontal wheel preferences are on.
		/// </summary>
		public void HMouseWheel(Control pSender, MouseEventArgs e)
		{
			if (PreferenceKeg.HorizontalScrollbar && PreferenceKeg.HorizontalMouseWheel)
			{
				ActiveInteraction.HMouseWheel(e, null);
			}
		}

		/// <summary>
		/// Wheel messages can arrive at a control the pointer is not over. When the location falls
		/// outside the sender's bounds, the point is turned into screen coordinates and redirected.
		/// The first target tried is the first visible document view containing the point, which is
		/// made active. Next come hidden views hosting a package or web panel, and last a visible
		/// docked tab.
		/// </summary>
		public void MouseWheel(Control pSender, MouseEventArgs e)
		{
			//check to see if the mouse wheel is out of the client area
			Rectangle bounds = pSender.Bounds;
			if (!bounds.Contains(e.Location))
			{
				//convert to screen
				Point test = pSender.PointToScreen(e.Location);

				foreach (ViewManager viewman in _app.DockContainer.DocumentManager)
				{
					var docview = viewman.DocumentView;
					if (docview.Visible)
					{
						// p2 is the screen point in this view's client coordinates, and the event
						// is rebuilt with it before forwarding.
						Point p2 = docview.PointToClient(test);
						if (!docview.Bounds.Contains(p2))
							continue;

						//point to client coords
						e = new MouseEventArgs(e.Button, e.Clicks, p2.X, p2.Y, e.Delta);

						//if not on the current document, make it the current document
						if (_app.ActiveViewManager != viewman)
						{
							_app.DockContainer.DocumentManager.SetActiveViewManager(viewman);
						}

						ActiveInteraction.MouseWheel(e, null);
						return;
					}
					else
					{
						// A hidden document view may host a package or web panel that handles the
						// wheel itself. The matching view manager is only made active, and the
						// event is not forwarded.
						if (viewman.ActiveTab is PDFPackageTab)
						{
							PDFPackageTab packagetab = viewman.ActiveTab as PDFPackageTab;
							PDFPackagePanel packagepanel = packagetab.PackagePanel;
							Point p2 = packagepanel.PointToClient(test);
							if (!packagepanel.Bounds.Contains(p2))
								continue;

							//if not on the current document, make it the current document
							if (_app.ActiveViewManager != viewman)
							{
								_app.DockContainer.DocumentManager.SetActiveViewManager(viewman);
							}

							//don't forward events because it's handled directly in the package view
							return;
						}
						else if (viewman.ActiveTab is WebDocumentTab)
						{
							WebDocumentTab webdocumenttab = viewman.ActiveTab as WebDocumentTab;
							WebPanel webpanel = webdocumenttab.WebPanel;
							Point p2 = webpanel.PointToClient(test);
							if (webpanel.Bounds.Contains(p2))
							{
								//if not on the current document, make it the current document
								if (_app.ActiveViewManager != viewman)
								{
									_app.DockContainer.DocumentManager.SetActiveViewManager(viewman);
								}
								return;
							}
						}
					}
				}
				// A visible docked tab under the point receives the event in its own client
				// coordinates.
				foreach (DockTab dock in _app.DockContainer.DockTabs)
				{
					if (dock.DockParent != null && dock.Visible)
					{
						Point p2 = dock.PointToClient(test);
						if (dock.Bounds.Contains(p2))
						{
							//point to client coords
							e = new MouseEventArgs(e.Button, e.Clicks, p2.X, p2.Y, e.Delta);
							dock.OnMouseWheel(dock, e);
							return;
						}
					}
				}
			}

			// A wheel inside the sender, or one that matched no view or dock, goes to the active
			// interaction unchanged.
			ActiveInteraction.MouseWheel(e, null);
		}

		/// <summary>
		/// Shows a hover tooltip for the annotation under the last mouse position, or for a URL in
		/// the page text. Nothing is shown in rich-text editing modes, or when the interaction
		/// allows neither selection nor hyperlinks. The finally block resets hover tracking on the
		/// view handle on every exit, early returns included, so the next hover is reported.
		/// </summary>
		public void MouseHover(EventArgs e)
		{
			var docview = _app.ActiveViewManager.DocumentView;
			try
			{
				DefaultInteraction interactionmode = ActiveInteraction;
				if ((!interactionmode.AllowAnnotationSelection) && (!interactionmode.AllowHyperlinksInPDF))
					return;

				if (interactionmode is AEditRichText)
					return;

				var page = _app.ActivePage;
				if (page == null)
					return;

				// get the annot the pointer is over.
				Annotation overAnnot = null;
				PDFTabInfo tabinfo = null;
				var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
				if (pdfdoctab != null)
					tabinfo = pdfdoctab.PDFTab;
				if ((page != null) && (tabinfo != null) && (interactionmode.AllowAnnotationSelection))
				{
					overAnnot = page.OverAnnotation(_mousepos, tabinfo.Rotation, tabinfo.Scale * Redline.BaseScaleX, Redline.BaseScaleX);
				}
				// Grouped children are shown and tracked as their group parent, matching the
				// comparison MouseMove makes.
				var markup = overAnnot as AnnotationMarkup;
				if ((markup != null) && (markup.IsGroupedChild))
					overAnnot = markup.GroupParent;
				var overDesc = (overAnnot != null) ? overAnnot.ToolTipText : null;

				// Check to see if the page still has an open popup caused by this annot.
				bool stillShowingThisAnnot = false;
				// No tooltip is shown for an annotation whose popup is already open on this page.
				foreach (AnnotationPopup popup in page.AnnotationPopups)
				{
					if ((popup.PopupParent == overAnnot) && popup.Open)
					{
						stillShowingThisAnnot = true;
						break;
					}
				}

				// A tooltip needs non-empty ToolTipText and is never shown for free text or leader
				// lines. Hovering the annotation that already owns the tooltip returns without
				// showing it again.
				if ((!stillShowingThisAnnot) && (overDesc != null) && (!overDesc.Equals(string.Empty)) &&
				    !(overAnnot is AnnotationFreeText) &&
				    ((!(overAnnot is AnnotationLine)) || (((AnnotationLine)overAnnot).LineType != AnnotationLine.LineTypeEnum.LeaderLine)))
				{
					if (overAnnot == _hotlinkAnnot)
					{
						return;
					}

					_tooltip.Active = true;
					// The tooltip appears one cursor height below the pointer.
					var screenMouser = docview.PDFToScreen(_mousepos);
					_tooltip.Show(overDesc, docview, (int)screenMouser.X,
									(int)screenMouser.Y + docview.Cursor.Size.Height);
					_hotlinkAnnot = overAnnot;
					_hotlinkPage = page;
				}
				else
				{
					// Otherwise a URL under the pointer gets a tooltip tied only to the page, with
					// _hotlinkAnnot left as it was. When there is no URL, both hotlink fields are
					// cleared.
					if (interactionmode.AllowHyperlinksInPDF)
					{
						var screenMouser = docview.PDFToScreen(_mousepos);
						string url;
						// TryGetURL takes a screen point and converts it back to PDF coordinates
						// itself.
						if (TryGetURL(screenMouser, out url))
						{
							_tooltip.Active = true;
							_tooltip.Show(url, docview, (int)screenMouser.X,
							              (int)screenMouser.Y + docview.Cursor.Size.Height);
							_hotlinkPage = page;
						}
						else
						{
							_hotlinkAnnot = null; //Reset info used to compare and for hotlinking
							_hotlinkPage = null;
						}
					}
					else
					{
						_hotlinkAnnot = null; //Reset info used to compare and for hotlinking
						_hotlinkPage = null;
					}
				}
			}
			finally
			{
				FormsUtil.ResetMouseHover(docview.Handle);
			}
		}

		public bool SpaceBarDown
		{
			get
			{
				return _spaceBarDown;
			}
		}

		/// <summary>
		/// The setter is internal so only input handling changes the Ctrl state; Shift changes go
		/// through UpdateShiftState instead.
		/// </summary>
		public bool CTRLDown
		{
			get
			{
				return _CTRLDown;
			}
			internal set
			{
				_CTRLDown = value;
			}
		}

		public bool SHIFTDown
		{
			get
			{
				return _SHIFTDown;
			}
		}

		/// <summary>
		/// Applies a Shift change and returns true only when the state actually flipped, which
		/// tells the caller to invalidate the view. If the active interaction intercepts Shift,
		/// only a release is recorded, nothing is notified and the result is false. A real change
		/// notifies the pen plugin if one exists, then the interaction, then refreshes command
		/// states.
		/// </summary>
		internal bool UpdateShiftState(bool shiftDown)
		{
			if (ActiveInteraction.InterceptShift)
			{
				if (!shiftDown)
				{
					_SHIFTDown = false;
				}
				return false;
			}

			var docview = _app.ActiveViewManager.DocumentView;
			if (shiftDown && !_SHIFTDown)
			{
				_SHIFTDown = true;
				if (docview.DoesPenPluginExist)
				{
					docview.PenPlugin.OnShiftDown();
				}
				ActiveInteraction.OnSHIFTDown();
				_app.UpdateCommandStates();
				return true;
			}
			else if (!shiftDown && _SHIFTDown)
			{
				_SHIFTDown = false;
				if (docview.DoesPenPluginExist)
				{
					docview.PenPlugin.OnShiftUp();
				}
				ActiveInteraction.OnSHIFTUp();
				_app.UpdateCommandStates();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Every key release clears all modifier state through ReleaseKeys before the interaction
		/// sees the key.
		/// </summary>
		public void KeyUp(KeyEventArgs e)
		{
			var docview = _app.ActiveViewManager.DocumentView;
			ReleaseKeys(docview);
			ActiveInteraction.KeyUp(e);
		}

		/// <summary>
		/// Before dispatch, _current becomes the focused annotation, or the active one when none is
		/// focused. This lets Space and Return reach the form field of a focused widget.
		/// </summary>
		public void KeyDown(KeyEventArgs e)
		{
			var docview = _app.ActiveViewManager.DocumentView;
			PDFDocumentTab pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab != null)
			{
				var focusedAnnot = pdfdoctab.PDFTab.FocusedAnnotation;
				if (focusedAnnot != null)
				{
					_current = focusedAnnot;
				}
				else
				{
					_current = pdfdoctab.PDFTab.ActiveAnnotation;
				}
			}

			bool handledShortcutKey = false;
			// Keys with no modifier handle the function keys, Escape, Delete, Space and Return.
			// Ctrl combinations without Alt or Shift handle file and preference shortcuts. Any key
			// that is not returned from early still reaches the interaction at the end.
			if ((e.Modifiers & Keys.Control) != Keys.Control)
			{
				if ((e.Modifiers & Keys.Alt) != Keys.Alt &&
					(e.Modifiers & Keys.Shift) != Keys.Shift)
				{
					switch (e.KeyCode)
					{
						case Keys.F1:
							_app.ShowHelp();
							break;
						case Keys.F4:
							_app.HandleF4Key();
							break;
						case Keys.F8:
							_app.HandleF8Key();
							break;
						case Keys.F9:
							_app.HandleF9Key();
							break;
						case Keys.F12:
							_app.HandleF12Key();
							break;
						case Keys.Escape:
							{
								// An interaction that intercepts Escape keeps it. Otherwise Escape
								// drops the annotation and text selections, resets the stored
								// default to PanZoom and switches the application to its default
								// mode. SuppressKeyPress and the early return keep the key from
								// reaching the interaction or touching the modifier flags.
								DefaultInteraction interaction = ActiveInteraction;
								if (interaction.InterceptEscape)
									break;
								if (pdfdoctab != null)
									pdfdoctab.PDFTab.SelectAnnotations(null);
								interaction.ClearTextSelection(false);
								ClearDefaultInteractionMode();
								_app.SetDefaultInteractionMode();
								e.SuppressKeyPress = true;
								return;
							}
						// Delete removes items only in PDF tabs, and only when the interaction
						// does not claim the key itself.
						case Keys.Delete:
							if ((pdfdoctab != null) && (!ActiveInteraction.InterceptDelete))
								DeleteItem();
							break;
						// Space marks the space bar as held, which turns left drags into pans
						// until the next key release.
						case Keys.Space:
							{
								_spaceBarDown = true;
								var widget = _current as AnnotationWidget;
								if (widget != null)
									widget.FormField.OnSpaceBarKey();
								break;
							}
						case Keys.Return:
							{
								var widget = _current as AnnotationWidget;
								if (widget != null)
									widget.FormField.OnEnterKey();
								break;
							}
					}
				}
			}
			else if ((e.Modifiers & Keys.Alt) != Keys.Alt &&
				(e.Modifiers & Keys.Shift) != Keys.Shift)
			{
				switch (e.KeyCode)
				{
					// Ctrl+L, M and P do nothing here. Because they are not marked handled, they
					// still set the Ctrl flag below.
					case Keys.L:
					case Keys.M:
					case Keys.P:
						break;
					// Ctrl+N opens the create dialog only if the application can return to its
					// default mode and clear input flags, and it counts as handled either way.
					case Keys.N:
						// Can't kick off new
						// if in the middle of something
						handledShortcutKey = true;
						if (!_app.SetDefaultInteractionModeAndClearInputFlags())
							break;
						CreatePDFDialogs.ShowOpenDialog(_app, false);
						break;
					case Keys.O:
						handledShortcutKey = true;
						_app.Open();
						break;
					case Keys.Q:	//CTRL + Q - quit
						handledShortcutKey = true;
						_app.Exit();
						break;
					// Ctrl+K returns at once, so the interaction never receives this key and no
					// modifier flag is set.
					case Keys.K:
						handledShortcutKey = true;
						_app.ShowPreferences();
						return;
					case Keys.F12:
						_app.ShowPreferencesFeaturesTab();
						break;
				}
			}

			bool wasSHIFTDown = false;
			// Handled shortcuts skip the Ctrl flag and OnCTRLDown. Ctrl+F12 and the letters that
			// do nothing still set them.
			if (!handledShortcutKey && (e.Modifiers & Keys.Control) == Keys.Control)
			{
				_CTRLDown = true;
				ActiveInteraction.OnCTRLDown();
			}
			// Shift is raised only on its first down event. When that changes the state, the view
			// is invalidated after the interaction has handled the key.
			if ((e.Modifiers & Keys.Shift) == Keys.Shift && !_SHIFTDown)
			{
				wasSHIFTDown = UpdateShiftState(true);
			}
			ActiveInteraction.KeyDown(e);

			if (wasSHIFTDown)
			{
				docview.Invalidate();
			}
		}

		public void KeyPress(KeyPressEventArgs e)
		{
			ActiveInteraction.KeyPress(e);
		}

		/// <summary>
		/// Use selected text highlight to mark-for-redaction.
		/// </summary>
		public void MarkForRedactionSelectedText()
		{
			//check if redaction is allowed
			if (!PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.Redact))
				return;

			// Does nothing unless the redaction feature is enabled. The default redaction
			// annotation becomes the active default even when no text is selected. Redaction
			// annotations are added, inside one transaction, only when the selection yields
			// rectangles.
			List<RectangleF> selectedmetrics = GetSelectedMetricsList();
			var page = _app.ActivePage;
			_app.SetActiveDefaultAnnotation(_app.DefaultAnnotations.GetDefaultAnnotation(InteractionModeEnu.AddRedact));

			if (selectedmetrics.Count > 0)
			{
				try
				{
					_app.AppManager.Begin(((DocObject)page).Doc, Resources.kRedact, (PagePosition)null);

					foreach (var rect in selectedmetrics)
					{
						// Each selected text rectangle gets its own redaction, typed like the
						// default redaction when that default is a redaction annotation.
						var redact = page.AddAnnotation(AnnotationTypeEnu.Redact) as AnnotationRedact;
						if (_app.ActiveDefaultAnnotation is AnnotationRedact)
						{
							// set type
							redact.SetData(_app.ActiveDefaultAnnotation.GetData(false), false);
						}

						// set rect
						var r = rect;
						// Each rectangle grows by half a unit on every side, so (10, 20, 30, 8)
						// becomes (9.5, 19.5, 31, 9).
						r.Inflate(0.5f, 0.5f);
						redact.RectangleF = r;
						redact.Rebuild();
					}
				}
				finally
				{
					_app.AppManager.End(((DocObject)page).Doc, Resources.kRedact, Resources.kRedactIcon);
				}
			}
		}

		/// <summary>
		/// Returns one bounding rectangle per selection metric on the current page of a PDF tab.
		/// The list is empty for other tabs and for pages without text data.
		/// </summary>
		internal List<RectangleF> GetSelectedMetricsList()
		{
			var ret = new List<RectangleF>();
			var pdfdoctab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return ret;

			Page page = pdfdoctab.PDFTab.CurrentPage;
			PDFTextData pdfTextData = page.TextData;
			if (pdfTextData != null)
			{
				List<PDFTextSelectionMetric> textMetrics = pdfTextData.GetSelectedTextMetrics();

				foreach (var item in textMetrics)
				{
					ret.Add(item.GetPath().GetBounds());
				}
			}

			return ret;
		}

		/// <summary>
		/// Use the text highlight to highlight the text.
		/// </summary>
		public void HighlightSelectedText()
		{
			// The four selected-text commands differ only in the markup type and in which mode's
			// default annotation supplies the style. Each copies text as the preference says,
			// clears the selection afterwards and may make the new markup the default.
			var markup = _app.DefaultAnnotations.GetDefaultAnnotation(InteractionModeEnu.AddInkHighlight) as AnnotationMarkup;
			AddTextSelectedMarkup(AnnotationTypeEnu.Highlight,
				markup, PreferenceKeg.CopyTextIntoTextMarkups, true, true);
		}

		/// <summary>
		/// Create an underline around the selected text.
		/// </summary>
		public void UnderlineSelectedText()
		{
			var markup = _app.DefaultAnnotations.GetDefaultAnnotation(InteractionModeEnu.AddUnderline) as AnnotationMarkup;
			AddTextSelectedMarkup(AnnotationTypeEnu.Underline,
				markup, PreferenceKeg.CopyTextIntoTextMarkups, true, true);
		}

		/// <summary>
		/// Add a squiggly underline around text
		/// </summary>
		public void SquigglySelectedText()
		{
			var markup = _app.DefaultAnnotations.GetDefaultAnnotation(InteractionModeEnu.AddSquiggly) as AnnotationMarkup;
			AddTextSelectedMarkup(AnnotationTypeEnu.Squiggly,
				markup, PreferenceKeg.CopyTextIntoTextMarkups, true, true);
		}

		/// <summary>
		/// Create a strikeout of the text.
		/// </summary>
		public void StrikeOutSelectedText()
		{
			var markup = _app.DefaultAnnotations.GetDefaultAnnotation(InteractionModeEnu.AddStrikeOut) as AnnotationMarkup;
			AddTextSelectedMarkup(AnnotationTypeEnu.StrikeOut,
				markup, PreferenceKeg.CopyTextIntoTextMarkups, true, true);
		}

		/// <summary>
		/// Insert or replace text.
		/// </summary>
		public AnnotationMarkup InsertOrReplaceText(bool pWrapInTransaction)
		{
			// Places a caret annotation at the text cursor in SelectText mode. With a selection,
			// it also strikes the selected text out and groups the strikeout with the caret as a
			// replacement. Returns null outside a PDF tab or SelectText mode, otherwise the new
			// caret. The caller decides whether the work is wrapped in one transaction.
			var docview = _app.ActiveViewManager.DocumentView;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return null;
			SelectText st = ActiveInteraction as SelectText;
			if (st == null)
				return null;
			var page = pdfdoctab.PDFTab.CurrentPage;
			PDFTextData pdfTextData = page.TextData;

			//Check input for selected text
			bool selectedtext = st.IsTextSelected();

			//establish selection direction and cursor position
			PDFTextChar cursorend = st.CursorNode;
			PDFTextChar selectionstart = st.SelectionStartNode;
			bool useSeparatorAsTrailing = st.PhantomCursor;
			bool selectionstartsaftercursor = st.PhantomSelectionStart;

			// With a selection, the caret goes at whichever end comes first in text order. If the
			// selection start is before the cursor, the caret moves to the selection start and
			// takes its trailing flag from PhantomSelectionStart. A start equal to the cursor uses
			// the trailing separator.
			if (selectedtext)
			{
				//must clear selected flag because duplicates are added when the first is resized, which means index locator is off
				pdfTextData.ClearTextSelectedFlag();

				PDFTextData.CharacterOrderEnum selectionOrder = pdfTextData.CompareOrder(selectionstart, cursorend);
				switch (selectionOrder)
				{
					case PDFTextData.CharacterOrderEnum.Before:
						//set cursor place to before the selection
						cursorend = st.SelectionStartNode;
						useSeparatorAsTrailing = selectionstartsaftercursor;
						break;
					case PDFTextData.CharacterOrderEnum.Equal:
						useSeparatorAsTrailing = true;
						break;
				}
			}

			//Retrieve the cursor information
			var cursorlines = cursorend.GetCursor(useSeparatorAsTrailing);

			// GetCursor returns the cursor line as two points. The caret starts at the second
			// point and is as tall as the distance between the two.
			PointF startpoint = cursorlines[1];
			float height = GraphicUtil.LineLength(cursorlines[0], cursorlines[1]);

			AnnotationCaret caret = null;
			try
			{
				if (pWrapInTransaction)
				{
					_app.AppManager.Begin(((DocObject)page).Doc, Resources.kMisspell, pdfdoctab.PDFTab.GetPagePosition());
				}

				//Generate Caret annotation
				caret = page.AddAnnotation(AnnotationTypeEnu.Caret) as AnnotationCaret;

				//if there is a default caret, use it
				var defaultcaret = _app.DefaultAnnotations.GetDefaultAnnotation(InteractionModeEnu.ReviewText) as AnnotationCaret;
				// The review-text default, when it is a caret, supplies every setting; otherwise
				// the caret gets only its default color.
				if (defaultcaret != null)
				{
					//set the type
					caret.SetData(defaultcaret.GetData(false), false);
				}
				else
				{
					//use the default color
					caret.Color = caret.DefaultColor;
				}

				//draw it
				caret.SetCaret(startpoint, height);
				caret.Rebuild();

				// The caret is passed as the source markup. Being a different type, the strikeout
				// takes only its color, opacity and subject; no text is copied and the default
				// markup is left alone. SetReplacement and the rebuild run after grouping.
				if (selectedtext)
				{
					//create strikeout and group them
					var strikeOut = AddTextSelectedMarkup(AnnotationTypeEnu.StrikeOut, caret, false, false, false) as AnnotationStrikeOut;
					var annots = new List<Annotation> { caret };
					if (strikeOut != null)
						annots.Add(strikeOut);
					Annotation.GroupAnnotations(annots);
					caret.SetReplacement();
					caret.Rebuild();

					//clear selected text and selection start node
					st.ClearTextSelection(false, true);
					st.SelectionStartNode = null;
				}
			}
			finally
			{
				if (pWrapInTransaction)
				{
					_app.AppManager.End(((DocObject)page).Doc);
				}
			}
			// Runs after the transaction has closed, whether or not one was opened.
			_app.CheckInteractionMode();

			return caret;
		}

		/// <summary>
		/// Create an annotation of type pType with the quad points of all the
		/// selected text metrics.
		/// </summary>
		/// <param name="pType"></param>
		/// <param name="pSourceMarkup"></param>
		/// <returns></returns>
		internal AnnotationTextMarkup AddTextSelectedMarkup(AnnotationTypeEnu pType, AnnotationMarkup pSourceMarkup,
			bool pCopyText, bool pMarkupOperation, bool pSetDefaultMarkup)
		{
			// Creates one text markup of type pType covering every selected text metric on the
			// current page. Returns null when nothing is selected or the tab is not a PDF tab.
			// With pMarkupOperation, the call is a complete command that also clears the selection
			// and refreshes modes and command states; callers that build compound markups pass
			// false and tidy up themselves.
			var docview = _app.ActiveViewManager.DocumentView;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return null;
			var page = pdfdoctab.PDFTab.CurrentPage;
			PDFTextData pdfTextData = page.TextData;

			if (pMarkupOperation)
				pdfTextData.ClearTextSelectedFlag();

			AnnotationTextMarkup markup = null;
			List<PDFTextSelectionMetric> textMetrics = pdfTextData.GetSelectedTextMetrics();
			if (textMetrics.Count > 0)
			{
				markup = page.AddAnnotation(pType) as AnnotationTextMarkup;
				if (pSourceMarkup != null)
				{
					// A source of the same markup type passes all its settings; any other source
					// passes only color, opacity and subject. With no source, the markup gets its
					// type's default color.
					if (pSourceMarkup.GetType() == markup.GetType())
					{
						//use all settings
						markup.SetData(pSourceMarkup.GetData(false), false);
					}
					else
					{
						//use just the color, opacity and subject settings
						markup.Color = pSourceMarkup.Color;
						markup.Opacity = pSourceMarkup.Opacity;
						markup.Subject = pSourceMarkup.Subject;
					}
				}
				else
				{
					//defaults here
					markup.Color = markup.DefaultColor;
				}

				foreach (var metric in textMetrics)
				{
					// One quad point per selection metric, built from its start and end points
					// plus ascent and descent.
					markup.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
				}

				//copy the selected text into the contents
				if (pCopyText)
				{
					// Copied text uses single carriage returns, so each CR LF pair in the
					// selection becomes one CR.
					string text = ActiveInteraction.GetSelectedText().Replace("\r\n", "\r");
					markup.Contents = text;
				}

				markup.Rebuild();

				// The new markup becomes the default for its type only when asked and when the
				// application allows setting defaults.
				if (pSetDefaultMarkup && _app.CanSetDefaultAnnotation)
				{
					_app.DefaultAnnotations.SetDefaultAnnotation(markup);
				}
			}

			if (pMarkupOperation)
			{
				ActiveInteraction.ClearTextSelection(false, true);
				_app.CheckInteractionMode();
				_app.UpdateCommandStates();
			}

			//reset the selection start node
			SelectText st = ActiveInteraction as SelectText;
			// In SelectText mode the selection anchor is cleared, and the cursor timer restarts
			// where the mode supports a cursor.
			if (st != null)
			{
				st.SelectionStartNode = null;

				//only for dynamic cursors
				if (st.IsCursorSupported)
					st.StartCursorTimer();
			}
			return markup;
		}

		/// <summary>
		/// Create a hyperlink from selected text as long as the contents can be
		/// interpreted as a valid action.
		/// </summary>
		public void HyperlinkSelectedText()
		{
			//get the text data and see if anything is selected
			var docview = _app.ActiveViewManager.DocumentView;
			// Turns the selected text into a hyperlink whose action comes from the action dialog.
			// A single metric whose start and end share a y value gives a link exactly its bounds,
			// with no quad points. Several metrics, or one spanning lines, give the bounding box
			// of all metrics grown by 4 on each side, with one quad point per metric. Example:
			// bounds (100, 200, 50, 12) grow to (96, 196, 58, 20).
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return;
			var page = pdfdoctab.PDFTab.CurrentPage;
			PDFTextData pdfTextData = page.TextData;
			pdfTextData.ClearTextSelectedFlag();
			List<PDFTextSelectionMetric> textMetrics = pdfTextData.GetSelectedTextMetrics();
			if (textMetrics.Count > 0)
			{
				//a new rectangle containing all the rect's
				RectangleF rect = RectangleF.Empty;
				bool multiLine = true;

				if (textMetrics.Count == 1)
				{
					//We have only one selected quad.
					var metric = textMetrics[0];

					//Test if we are on the same line.
					var p = metric.StartPoint;
					if (PDFUtil.CompareFloat(p.Y, metric.EndPoint.Y))
						multiLine = false;

					//Set the web rect to the bounding box of this metric.
					rect = metric.Bounds;
				}
				else
				{
					//use the bounding rect of the entire selected text for the link
					var bounds = new List<RectangleF>();
					foreach (PDFTextSelectionMetric metric in textMetrics)
					{
						bounds.Add(metric.Bounds);
					}
					rect = GraphicUtil.FindBoundingBoxRectangles(bounds);
				}

				//give 4 points around the edge
				if (multiLine)
					rect.Inflate(4, 4);

				var activepage = _app.ActivePage;

				//Create action
				AAction act = null;
				// The transaction opens before the dialog. It is ended only if an action was
				// chosen and cancelled otherwise.
				_app.AppManager.Begin(pdfdoctab.Document, Resources.kCreateHyperlink, pdfdoctab.PDFTab.GetPagePosition());
				_app.DisableUI();
				try
				{
					act = DialogActions.GetAction(_app, pdfdoctab.Document, null);
					if (act != null)
					{
						//Create annot
						var hyperlink = activepage.AddAnnotation(AnnotationTypeEnu.Hyperlink) as AnnotationHyperlink;
						hyperlink.RectangleF = rect;

						//Fill the quad points array so that each line is covered.
						if (multiLine)
						{
							foreach (var metric in textMetrics)
							{
								hyperlink.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
							}
						}

						hyperlink.BorderWidth = 0;
						hyperlink.ActionClick = act;
						hyperlink.Rebuild();
					}
				}
				finally
				{
					if (act != null)
					{
						_app.AppManager.End(pdfdoctab.Document);
					}
					else
					{
						_app.AppManager.Cancel(pdfdoctab.Document);
					}
				}
			}

			//reset all flags
			ActiveInteraction.ClearTextSelection(false, true);
			// Selection and mode cleanup run whether or not a link was made, including when
			// nothing was selected.
			_app.CheckInteractionMode();
			_app.UpdateCommandStates();

			//reset the selection start node
			SelectText st = ActiveInteraction as SelectText;
			if (st != null)
			{
				st.SelectionStartNode = null;

				//only for dynamic cursors
				if (st.IsCursorSupported)
					st.StartCursorTimer();
			}
		}

		/// <summary>
		/// Select all annotations.
		/// </summary>
		public void SelectAll()
		{
			// Selects every markup annotation on the current page; other annotation kinds are left
			// out.
			var docview = _app.ActiveViewManager.DocumentView;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return;
			var annots = pdfdoctab.PDFTab.CurrentPage.Annotations;
			List<Annotation> inputs = new List<Annotation>();
			foreach (Annotation a in annots)
			{
				if (a is AnnotationMarkup)
				{
					inputs.Add(a);
				}
			}

			pdfdoctab.PDFTab.SelectAnnotations(inputs);
		}

		/// <summary>
		/// Select all text.
		/// </summary>
		public void SelectAllText()
		{
			var docview = _app.ActiveViewManager.DocumentView;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return;

			// Text selection commands do nothing when the document forbids copying.
			var docsecurityflags = pdfdoctab.Document.DocSecurityFlags;
			if (!docsecurityflags.CanCopy) //Cannot copy means cannot highlight or use text
				return;

			ActiveInteraction.SelectAll();
		}

		public void DeselectAll()
		{
			var docview = _app.ActiveViewManager.DocumentView;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return;
			var docsecurityflags = pdfdoctab.Document.DocSecurityFlags;
			if (!docsecurityflags.CanCopy) //Cannot copy means cannot highlight or use text
				return;

			ActiveInteraction.ClearTextSelection(true);
		}

		/// <summary>
		/// Works only in SelectText mode; every other mode returns null.
		/// </summary>
		public string GetHotWord()
		{
			//Return under cursor or selected word
			if (_app.CurrentInteractionMode == InteractionModeEnu.SelectText)
				return _selectText.GetHotWord();
			else
				return null;
		}

		/// <summary>
		/// May create the SelectText interaction without making it active, just to look up the word
		/// at a point. The word's characters are joined and stripped of white space.
		/// </summary>
		public string GetHotWord(PointF pPoint)
		{
			//return a word at pPoint, used to find word for dictionary lookup
			if (_selectText == null)
				_selectText = new SelectText(_app);

			var wordradicals = _selectText.GetWordFromPoint(Point.Round(pPoint));
			if (wordradicals != null)
			{
				StringBuilder sb = new StringBuilder();
				foreach (var radical in wordradicals)
				{
					sb.Append(radical.Unicode);
				}
				return SelectText.StripWhiteSpace(sb.ToString());
			}

			return null;
		}

		/// <summary>
		/// Looks up a URL in the page text at a screen point. It returns false with pURL null in
		/// these cases: the preference is off, the tab is not a PDF tab, or the current page has
		/// neither loaded text nor been drawn.
		/// </summary>
		public bool TryGetURL(PointF pPoint, out string pURL)
		{
			pURL = null;
			if (!PreferenceKeg.FindHyperlinksInPDF)
				return false;

			var docview = ActiveDocumentView;
			PDFTextData textdata = null;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab != null)
			{
				Page page = pdfdoctab.PDFTab.CurrentPage;
				if (page != null)
				{
					if (page.IsTextLoaded || page.Drawn)
						textdata = page.TextData;
				}
			}

			return ((textdata != null) && (textdata.TryFindHyperlink(docview.ScreenToPDF(pPoint), out pURL)));
		}

		public bool IsTextSelected()
		{
			return ActiveInteraction.IsTextSelected();
		}

		/// <summary>
		/// Deletes in priority order. First come selected thumbnail pages, then the active rich
		/// text editor's selection, then the text-editing interaction's selection, and last the
		/// selected annotations of a PDF tab. The tool chest is updated after the annotation path
		/// even when nothing was deleted.
		/// </summary>
		public void DeleteItem()
		{
			var thumbnails = _app.CurrentDockTab as ThumbnailView;
			if (thumbnails != null)
			{
				//delete the thumbnails
				_app.DocumentDeletePages(thumbnails.SelectedPageNumbers());
				return;
			}
			RichTextEditor richtext = _app.MemberManager.RichTextManager.ActiveEditor;
			if (richtext != null)
			{
				richtext.DeleteSelection();
				return;
			}
			if (ActiveInteraction == _editText)
			{
				_editText.DoDelete();
				return;
			}
			var docview = _app.ActiveViewManager.DocumentView;
			PDFDocumentTab pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab != null)
			{
				var docsecurityflags = pdfdoctab.Document.DocSecurityFlags;
				List<Annotation> active = pdfdoctab.PDFTab.ActiveAnnotations;
				if (active.Count > 0)
				{
					// Annotations are deleted only with comment permission and when none is locked
					// or read-only. The tab is refreshed whenever some were selected, even if none
					// could be deleted.
					if (docsecurityflags.CanComment)
					{
						//locked annotations may not be deleted
						bool locked = false;
						foreach (Annotation annot in active)
						{
							if (annot.ReadOnly || annot.Locked)
							{
								locked = true;
								break;
							}
						}
						if (!locked)
							pdfdoctab.PDFTab.DeleteAnnotations();
					}

					_app.RefreshTabWithAnnots(pdfdoctab.Document);
				}
			}
			var toolchest = _app.DockContainer.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
			if (toolchest != null)
			{
				toolchest.UpdateItems();
			}
		}

		/// <summary>
		/// Reports what copy, cut and delete may do, with the same priority as DeleteItem.
		/// Thumbnails defer to the thumbnail dock, and a rich text editor allows copy and cut but
		/// never delete. All three stay false outside PDF tabs.
		/// </summary>
		public void CanCopyItem(out bool pCanCopy, out bool pCanCut, out bool pCanDelete)
		{
			pCanCopy = false;
			pCanCut = false;
			pCanDelete = false;

			if (_app.CurrentDockTab is ThumbnailView)
			{
				DockTabThumbnails dock = _app.DockContainer.FindDockTab(typeof(DockTabThumbnails)) as DockTabThumbnails;
				if (dock != null)
					dock.CanCopyItem(out pCanCopy, out pCanCut, out pCanDelete);
				return;
			}

			RichTextEditor richtext = _app.MemberManager.RichTextManager.ActiveEditor;
			if (richtext != null)
			{
				pCanCopy = richtext.CanCopy;
				pCanCut = pCanCopy;
				return;
			}

			var docview = _app.ActiveViewManager.DocumentView;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return;

			DocSecurityFlags docsecurityflags = pdfdoctab.Document.DocSecurityFlags;

			List<Annotation> annots = pdfdoctab.PDFTab.ActiveAnnotations;
			// With no annotations selected, a text selection can be copied if the document allows
			// copying. Cut and delete also require the text-editing interaction.
			if (annots.Count == 0)
			{
				if (ActiveInteraction.IsTextSelected())
				{
					pCanCopy = docsecurityflags.CanCopy;
					pCanCut = pCanCopy && (ActiveInteraction == _editText);
					pCanDelete = pCanCut;
				}
				//We don't allow copying anything unless there is a selection
				return;
			}

			AnnotationMarkup asm;
			// The first selected annotation that is neither a markup nor a hyperlink disables
			// everything. The first text markup or count annotation allows delete only. Whichever
			// of these is met first decides; otherwise all three follow comment permission.
			foreach (Annotation annot in annots)
			{
				//user can only copy markups and hyperlinks
				asm = annot as AnnotationMarkup;
				if ((asm == null) && (!(annot is AnnotationHyperlink)))
					return;

				if (asm != null)
				{
					if ((asm.IsTextMarkup) || (asm is AnnotationMeasureCount))
					{
						//text markups and counts can only be deleted
						pCanDelete = docsecurityflags.CanComment;
						return;
					}
				}
			}
			pCanCopy = docsecurityflags.CanComment;
			pCanCut = pCanCopy;
			pCanDelete = pCanCut;
		}

		/// <summary>
		/// Copies the current selection after CanCopyItem allows it, with the same priority order.
		/// Selected annotations are stored in a BBCopyItem relative to their joint bounding box.
		/// When every one is ink and the tablet support and preference allow, they also travel as
		/// real ink strokes carrying the BBCopyItem. Otherwise, or if building the ink throws, the
		/// BBCopyItem goes on the clipboard in its own format. Command states refresh on every
		/// exit.
		/// </summary>
		public bool CopyItem()
		{
			bool canCopy, canCut, canDelete;
			CanCopyItem(out canCopy, out canCut, out canDelete);
			if (!canCopy)
				return false;

			try
			{
				// Copied thumbnail pages show up once the thumbnail view is repopulated.
				var thumbnails = _app.CurrentDockTab as ThumbnailView;
				if (thumbnails != null)
				{
					if (_app.DocumentCopyPages(thumbnails.SelectedPageNumbers()))
					{
						//Update thumbnails to show copied pages
						thumbnails.PopulateThumbnails();
						return true;
					}
					return false;
				}

				RichTextEditor richtext = _app.MemberManager.RichTextManager.ActiveEditor;
				if (richtext != null)
					return richtext.Copy();

				var docview = _app.ActiveViewManager.DocumentView;
				var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
				if (pdfdoctab != null)
				{
					var annots = pdfdoctab.PDFTab.ActiveAnnotations;
					if (annots.Count == 0)
					{
						if (ActiveInteraction.IsTextSelected())
						{
							//copy selected text to the clipboard
							ActiveInteraction.CopyText();
							return true;
						}
					}
					else
					{
						//center everything at center 0,0
						RectangleF boundrect = Annotation.FindBoundingBoxControlPoints(annots);
						// Each item is stored relative to the selection's bounding box, so a paste
						// can place the whole group at a new point.
						var copy = new BBCopyItem();

						bool allinks = true;
						foreach (Annotation annot in annots)
						{
							copy.AddItem(_app, annot, boundrect);
							if (!(annot is AnnotationInk))
								allinks = false;
						}

						//store the annots sorted in order of least utilized resources
						copy.SortAnnotations();

						copy.StoreGlobalResources(_app);

						bool tablettransfer = allinks && TabletUtil.SupportsTabletSDK && TabletUtil.SupportsInkCopy &&
											  PreferenceKeg.CopyInkForCompatibility;

						if (tablettransfer)
						{
							try
							{
								//get the number of pressure levels
								int presslevels = -1;
								// Pressure is copied only when every ink annotation reports the
								// same positive level count. The first non-positive or mismatching
								// value leaves -1, and the strokes are then copied as points only.
								// Example: 1024 and 1024 give 1024, while 1024 and 512 give -1.
								foreach (Annotation annot in annots)
								{
									var ink = annot as AnnotationInk;
									int apl = ink.PressureLevels;
									if (presslevels == -1)
									{
										//terminate on non-pressure annotation
										if (apl <= 0)
											break;
										presslevels = apl;
									}
									else
									{
										//terminate on mismatched pressure annotation
										if ((presslevels <= 0) || (apl <= 0) || (presslevels != apl))
										{
											presslevels = -1;
											break;
										}
									}
								}

								//create new ink that will be copied with extended metadata on the clipboard
								var ink2 = new Ink();
								TabletPropertyDescriptionCollection tpdc = null;
								// The packet layout is X, Y, then pressure, matching the triples
								// built for each point below, and the pressure maximum is the
								// shared level count.
								if (presslevels > 0)
								{
									TabletPropertyMetrics x = new TabletPropertyMetrics();
									TabletPropertyMetrics y = new TabletPropertyMetrics();
									TabletPropertyMetrics pressure = new TabletPropertyMetrics();
									pressure.Maximum = presslevels;
									pressure.Minimum = 0;
									pressure.Resolution = float.PositiveInfinity;
									pressure.Units = TabletPropertyMetricUnit.Default;
									tpdc = new TabletPropertyDescriptionCollection();
									tpdc.Add(new TabletPropertyDescription(PacketProperty.X, x));
									tpdc.Add(new TabletPropertyDescription(PacketProperty.Y, y));
									tpdc.Add(new TabletPropertyDescription(PacketProperty.NormalPressure, pressure));
								}

								// The first annotation's page supplies the rotation applied to all
								// the ink below.
								var sidecar = annots[0].Page;

								//store the copy item inside the ink
								var mem = new MemoryStream();
								// The BBCopyItem is binary-serialized and stored under
								// BBCopyItemGUID. PasteItem reads it back through BBCopyItemBinder
								// to restore the original annotations.
								var formatter = new BinaryFormatter();
								formatter.Serialize(mem, copy);
								var bits = mem.ToArray();
								ink2.ExtendedProperties.Add(BBCopyItemGUID, bits);

								foreach (Annotation annot in annots)
								{
									var ink3 = annot as AnnotationInk;
									List<PointF[]> aipts = ink3.GenerateInk();
									List<int[]> aipress = ink3.Pressure;
									// Each generated ink path becomes one stroke. Pressure arrays
									// are paired by index, and a path without one gets null
									// pressure.
									for (int i = 0; i < aipts.Count; i++)
									{
										PointF[] pts = aipts[i];
										int[] pressure = null;
										//parallel data is kept, might not match if the annotation has not been correctly built
										if (i < aipress.Count)
											pressure = aipress[i];

										RectangleF inkbounds = Annotation.FindBoundingBoxControlPoints(ink3, false);

										//origin translation
										float offsetX = inkbounds.X - boundrect.X;
										// offsetX minus inkbounds.X equals minus boundrect.X, so
										// each x ends up measured from the left edge of the whole
										// selection's bounding box.
										float offsetY = inkbounds.Y - boundrect.Y;

										int ptlen = pts.Length;
										//are we using points or x,y packets
										Point[] ptInput = null;
										int[] xyInput = null;
										if (tpdc == null)
											ptInput = new Point[ptlen];
										else
											xyInput = new int[ptlen * 3];

										for (int j = 0; j < ptlen; j++)
										{
											PointF pt = pts[j];

											//move the point over by the appropriate offset
											pt.X = pt.X + offsetX - inkbounds.X;
											pt.Y = boundrect.Height + boundrect.Y - (pt.Y + offsetY - inkbounds.Y); //reverse the y point

											// Points become ink units of 0.01 mm: the scaled value
											// divided by InkScale times 72 gives inches, which are
											// multiplied by 2540. Example: 72 at an ink scale of 1
											// becomes 2540, one inch.
											float pripointX = pt.X * Redline.BaseScaleX;
											float pripointY = pt.Y * Redline.BaseScaleY;

											//convert to ink space (0.01 mm)
											int AnnotationPointX = (int)((pripointX / (Redline.InkScaleX * 72f)) * 2540.0f);
											int AnnotationPointY = (int)((pripointY / (Redline.InkScaleY * 72f)) * 2540.0f);

											if (tpdc == null)
												ptInput[j] = new Point(AnnotationPointX, AnnotationPointY);
											else
											{
												// Each point fills three slots of the packet array,
												// so the path's pressure array must hold a value for
												// every point.
												xyInput[j * 3] = AnnotationPointX;
												xyInput[j * 3 + 1] = AnnotationPointY;
												xyInput[j * 3 + 2] = pressure[j];
											}
										}

										Stroke stroke = null;
										if (ptInput != null)
											stroke = ink2.CreateStroke(ptInput);
										else if (xyInput != null)
											stroke = ink2.CreateStroke(xyInput, tpdc);

										//copy the values
										stroke.DrawingAttributes.Color = ink3.Color;
										// Width is multiplied by 38.1 here and divided by the same
										// factor in SetStrokesInCurrentAnnotation, so widths
										// survive a round trip. A multiply blend is carried as
										// MaskPen.
										stroke.DrawingAttributes.Width = ink3.BorderWidth * 38.1f;
										stroke.DrawingAttributes.PenTip = PenTip.Ball;
										if (ink3.BlendMode == BlendModeEnum.Multiply)
											stroke.DrawingAttributes.RasterOperation = RasterOperation.MaskPen;
									}
								}

								// On a rotated page, all the strokes are rotated about the center
								// of their bounding box by the page rotation.
								if (sidecar.Rotate != 0)
								{
									//rotate around the center
									Rectangle boundsrect = ink2.GetBoundingBox(BoundingBoxMode.PointsOnly);
									Point rpoint = GraphicUtil.FindCenter(boundsrect);
									Matrix xfmrot = new Matrix();
									xfmrot.RotateAt(sidecar.Rotate, rpoint);
									ink2.Strokes.Transform(xfmrot);
									xfmrot.Dispose();
								}

								//stow the ink on the clipboard
								IDataObject dataObject = ink2.ClipboardCopy(InkClipboardFormats.InkSerializedFormat, InkClipboardModes.ExtractOnly);
								// The second argument keeps the data on the clipboard after the
								// application exits.
								Clipboard.SetDataObject(dataObject, true);
							}
							catch (Exception e)
							{
								// A failure while building the ink is reported, and the plain
								// clipboard format below is used instead.
								tablettransfer = false;
								PDFUtil.Report.Err(e);
							}
						}

						if (!tablettransfer)
						{
							DataObject data = new DataObject();
							data.SetData(BBCopyItemFormat, copy);

							// A single annotation with contents also offers that text as plain
							// text for other applications.
							if (annots.Count == 1)
							{
								//allow copying to other applications as plain text
								Annotation annot = annots[0];
								string text = annot.Contents;
								if ((text != null) && (text.Length > 0))
								{
									data.SetText(text);
								}
							}

							Clipboard.SetDataObject(data, true);
						}
						return true;
					}
				}
				return false;
			}
			finally
			{
				_app.UpdateCommandStates();
			}
		}

		/// <summary>
		/// Deletion follows only a copy that returned true, so a refused copy never deletes.
		/// </summary>
		public void CutItem()
		{
			if (CopyItem())
				DeleteItem();
		}

		/// <summary>
		/// Called by ui to paste a copied item into the current page.
		/// </summary>
		/// <returns>true if a paste operation is possible, false otherwise</returns>
		private bool PasteItem(bool paste, PointF pointPDF)
		{
			//Check which tab is selected.
			if (_app.CurrentDockTab is ThumbnailView)
			{
				// Serves both the can-paste query, with paste false, which only reports whether a
				// source is available, and the paste itself. Sources are tried in this order:
				// thumbnails, a focused rich text editor, text editing, then clipboard data in
				// this file's own format, ink, images, text, and finally enhanced metafiles.
				DockTabThumbnails dock = _app.DockContainer.FindDockTab(typeof(DockTabThumbnails)) as DockTabThumbnails;
				if (dock != null)
				{
					if (paste)
						return dock.PasteItem();
					return dock.CanPasteItem();
				}
				return false;
			}

			// Rich text takes the paste only while the document view holds focus.
			RichTextEditor richtext = _app.MemberManager.RichTextManager.ActiveEditor;
			DocumentView docview = _app.ActiveViewManager.DocumentView;
			//If its richtext and the view is focused
			if ((richtext != null) && (docview.Focused))
			{
				if (!paste)
					return richtext.CanPaste;

				return richtext.Paste();
			}

			//The current editor here is edit text.
			if (ActiveInteraction == _editText)
			{
				if (!paste)
					return _editText.CanPaste;
				return _editText.DoPaste();
			}

			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return false;

			// Pasting annotations requires comment permission.
			var docsecurityflags = pdfdoctab.Document.DocSecurityFlags;
			if (!docsecurityflags.CanComment)
				return false;
			var page = pdfdoctab.PDFTab.CurrentPage;
			Page newpage;
			PointF newpoint;
			// When the point lies over another page, that page is selected by simulating a left
			// click at the point's screen position, and the point is rebased onto it.
			if (pdfdoctab.PDFTab.TryFindPage(docview, pointPDF, out newpage, out newpoint) && (page != newpage))
			{
				//paste corner on new page
				var pos = Point.Round(docview.PDFToScreen(pointPDF));
				docview.PageSelector.SelectPageAt(new MouseEventArgs(MouseButtons.Left, 1, pos.X, pos.Y, 0));
				pointPDF = newpoint;
			}

			// Only a real paste snaps the point to the grid.
			if (paste)
			{
				//snap to grid
				pointPDF = _app.RedlineState.GetSnapPointPDF(docview, pointPDF, true, false);
			}

			//take the clipboard and convert it appropriately to the document view
			if (Clipboard.ContainsData(BBCopyItemFormat))
			{
				//raw internal data
				if (paste)
				{
					var p = _app.ActivePage;
					bool didpaste = false;
					if (p != null)
					{
						IDataObject data = Clipboard.GetDataObject();
						// Internal data is pasted through BBCopyItem at the point. The result is
						// false when there is no active page or the data does not read back as a
						// BBCopyItem.
						var copy = data.GetData(BBCopyItemFormat) as BBCopyItem;
						if (copy != null)
						{
							List<Annotation> pasted;
							didpaste = copy.Paste(_app, p, pdfdoctab, pointPDF, true, false, out pasted);
						}
					}
					return didpaste;
				}
				return true;
			}
			// Ink is offered only where the tablet library supports ink copying.
			if (Clipboard.ContainsData(Ink.InkSerializedFormat) && TabletUtil.SupportsInkCopy)
			{
				if (paste)
				{
					//ink native
					var p = _app.ActivePage;
					bool didpaste = false;
					if (p != null)
					{
						IDataObject data = Clipboard.GetDataObject();
						var ms = data.GetData(Ink.InkSerializedFormat) as MemoryStream;
						var ink2 = new Ink();

						ink2.Load(ms.ToArray());

						// Ink carrying a BBCopyItem, as CopyItem produces, restores the full
						// annotations. The binder restricts which types the formatter may create.
						if (ink2.ExtendedProperties.DoesPropertyExist(BBCopyItemGUID))
						{
							byte[] bits = (byte[])ink2.ExtendedProperties[BBCopyItemGUID].Data;

							ms = new MemoryStream(bits);
							var formatter = new BinaryFormatter();
							formatter.Binder = new BBCopyItemBinder();
							ms.Position = 0;

							var copy = formatter.Deserialize(ms) as BBCopyItem;
							if (copy != null)
							{
								List<Annotation> pasted;
								didpaste = copy.Paste(_app, p, pdfdoctab, pointPDF, true, false, out pasted);
							}

							return didpaste;
						}

						// Foreign ink is split into ink annotations by runs of consecutive strokes
						// that share color, width and raster operation. Example: strokes red, red,
						// blue, red give three annotations. All are added in one transaction,
						// which ends with the last annotation's name or is cancelled if none was
						// made.
						AnnotationInk current_annot = null;

						//begin transaction
						try
						{
							_app.AppManager.Begin(((DocObject)p).Doc, "", pdfdoctab.PDFTab.GetPagePosition());

							//get the ink stroke dimension
							var r = ink2.GetBoundingBox(BoundingBoxMode.PointsOnly);

							int lastcolorvalue = 0;
							float lastwidth = -1;
							RasterOperation lastblend = RasterOperation.CopyPen;
							bool initial = true;
							List<Stroke> tmpptslist = new List<Stroke>();
							foreach (Stroke curstroke in ink2.Strokes)
							{
								if (initial)
								{
									tmpptslist.Add(curstroke);
									lastcolorvalue = curstroke.DrawingAttributes.Color.ToArgb();
									lastwidth = curstroke.DrawingAttributes.Width;
									lastblend = curstroke.DrawingAttributes.RasterOperation;
									initial = false;
								}
								else
								{
									//compare current values with previous values
									var p1 = curstroke.DrawingAttributes.Color.ToArgb();

									//if annotation state is changing
									if ((p1 != lastcolorvalue) || (!PDFUtil.CompareFloat(curstroke.DrawingAttributes.Width, lastwidth)) || (curstroke.DrawingAttributes.RasterOperation != lastblend))
									{
										//then use the current values to create a new annotation
										if (tmpptslist.Count > 0)
											current_annot = SetStrokesInCurrentAnnotation(tmpptslist, r, pointPDF, Color.FromArgb(lastcolorvalue), lastwidth, lastblend);

										//reset the current point buffer
										tmpptslist.Clear();

										//update last with these new values
										lastcolorvalue = curstroke.DrawingAttributes.Color.ToArgb();
										lastwidth = curstroke.DrawingAttributes.Width;
										lastblend = curstroke.DrawingAttributes.RasterOperation;
									}

									//add these points to the buffer
									tmpptslist.Add(curstroke);
								}
							}

							//if there are any residual points, add them to a new annotation
							if (tmpptslist.Count > 0)
								current_annot = SetStrokesInCurrentAnnotation(tmpptslist, r, pointPDF, Color.FromArgb(lastcolorvalue), lastwidth, lastblend);
						}
						finally
						{
							if (current_annot != null)
							{
								_app.AppManager.End(((DocObject)p).Doc, Resources.kPaste + " " + current_annot.DisplayText, _app.GetAnnotationImage(current_annot));
							}
							else
							{
								//cancel transaction
								_app.AppManager.Cancel(((DocObject)p).Doc);
							}
						}
						return (current_annot != null);
					}
				}
				return true;
			}
			// Images prefer the version 5 DIB form, which can carry alpha. Any other layout or
			// compression, a failure, or a clipboard that cannot be opened falls back to the
			// WinForms clipboard image.
			if (Clipboard.ContainsImage())
			{
				//GDI bitmap/dib
				if (paste)
				{
					Bitmap bmp = null;
					var bmpdo = Clipboard.GetDataObject();
					var dataFormat = DataFormats.GetFormat((int)CF_DIBV5);
					if (bmpdo.GetDataPresent(dataFormat.Name) && User32.OpenClipboard(_app.Handle))
					{
						try
						{
							//acquire a packed DIB as DIBV5, capable of expressing alpha
							IntPtr handle = User32.GetClipboardData(CF_DIBV5);
							if (handle != IntPtr.Zero)
							{
								try
								{
									IntPtr header = Kernel32.GlobalLock(handle);
									User32.BITMAPV5HEADER hrea = (User32.BITMAPV5HEADER)Marshal.PtrToStructure(header, typeof(User32.BITMAPV5HEADER));

									// Only uncompressed 24 and 32 bit DIBs are read directly, and
									// 32 bit ones are treated as ARGB.
									if (hrea.bV5Compression == 0) //BI_RGB - no compression
									{
										bool rgbcompression = true;
										PixelFormat bits = PixelFormat.Format24bppRgb;
										switch (hrea.bV5BitCount)
										{
											case 24:
												bits = PixelFormat.Format24bppRgb;
												break;
											case 32:
												bits = PixelFormat.Format32bppArgb;
												break;
											default:
												rgbcompression = false;
												break;
										}
										if (rgbcompression)
										{
											//bottom up bitmap, so start at the last row with a negative stride
											int stride = (int)((long)hrea.bV5SizeImage / hrea.bV5Height);
											// The DIB is bottom-up, so scan0 points at the last
											// row and the stride is negated. Example: a height of
											// 100 and an image size of 40000 give a stride of 400,
											// and scan0 is the header start plus bV5Size plus 99
											// times 400. The Bitmap reads this locked memory in
											// place, which is why PasteBitmap runs before the
											// finally blocks unlock the handle and close the
											// clipboard.
											bmp = new Bitmap(hrea.bV5Width, hrea.bV5Height, -stride, bits, new IntPtr(header.ToInt64() + hrea.bV5Size + (hrea.bV5Height - 1) * stride));
											return PasteBitmap(pdfdoctab, bmp, pointPDF);
										}
									}
								}
								finally
								{
									Kernel32.GlobalUnlock(handle);
								}
							}
						}
						catch (Exception e)
						{
							PDFUtil.Report.Err(e);
						}
						finally
						{
							// The clipboard is closed on every path once OpenClipboard has
							// succeeded.
							User32.CloseClipboard();
						}
					}

					//fall back to the Winforms clipboard image
					bmp = Clipboard.GetImage() as Bitmap;
					return PasteBitmap(pdfdoctab, bmp, pointPDF);
				}
				return true;
			}
			if (Clipboard.ContainsText(TextDataFormat.Text))
			{
				//text
				if (paste)
				{
					// Text is cut to 2000 characters, CR LF pairs become CR, every tab is removed
					// and one trailing CR is dropped. Example: a tab-separated line ending in CR
					// LF loses its tabs and its line end.
					string tobepasted = Clipboard.GetText(TextDataFormat.Text);
					//trim at 2000 characters
					if (tobepasted.Length > 2000)
						tobepasted = tobepasted.Substring(0, 2000);
					//line breaks are a single character
					tobepasted = tobepasted.Replace("\r\n", "\r");
					//remove any tab characters
					int index = tobepasted.IndexOf('\t');
					while (index >= 0)
					{
						tobepasted = tobepasted.Remove(index, 1);
						index = tobepasted.IndexOf('\t');
					}
					//remove any ending return characters
					if (tobepasted.EndsWith("\r"))
						tobepasted = tobepasted.Remove(tobepasted.Length - 1);
					var p = _app.ActivePage;
					AnnotationFreeText freetext = null;
					if (p != null)
					{
						//begin transaction
						_app.AppManager.Begin(((DocObject)p).Doc, "", pdfdoctab.PDFTab.GetPagePosition());
						try
						{
							// The free text takes the free-text default annotation's settings.
							// Without that default, it becomes red 12 point Helvetica with no
							// border and a transparent fill.
							freetext = p.AddAnnotation(AnnotationTypeEnu.FreeText) as AnnotationFreeText;

							//use the default text box settings
							Annotation defaultannot = _app.DefaultAnnotations.GetDefaultAnnotation(InteractionModeEnu.AddFreeText);
							if (defaultannot != null)
							{
								freetext.SetData(defaultannot.GetData(false), false);
							}
							else
							{
								freetext.LineColor = Color.Red;
								freetext.Color = Color.Transparent;
								freetext.BorderWidth = 0f;
								freetext.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, 12f);
								freetext.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontName, _app.MemberManager.LookupStandard("Helvetica"));
								freetext.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontColor, Color.Red);
								freetext.SetSubject();
							}

							//temporary size so that the rebuild below doesn't fail
							freetext.RectangleF = new RectangleF(0, 0, 360, 10);

							// The box starts 360 wide and 10 high. Autosize then fits it to the
							// contents before it is rebuilt and positioned at the point.
							freetext.Contents = tobepasted;
							freetext.Autosize();
							freetext.Rebuild();

							freetext.PositionNormalized(pointPDF, false);
						}
						finally
						{
							_app.AppManager.End(((DocObject)p).Doc, Resources.kPaste + " " + freetext.DisplayText,
							                _app.GetAnnotationImage(freetext));
						}

						// The pasted box becomes the active annotation except in SelectText mode.
						if (!(ActiveInteraction is SelectText))
							pdfdoctab.PDFTab.ActiveAnnotation = freetext;
					}
					return !(freetext == null);
				}
				return true;
			}
			var metafiledata = Clipboard.GetDataObject();
			// Enhanced metafiles are rendered to a 32 bit bitmap and pasted as an image. The size
			// uses the snapshot resolution, or BaseScaleX times 72 when that preference is
			// negative. Example: a resolution of 144 and a metafile 480 wide at 96 horizontal dpi
			// give a bitmap 720 pixels wide.
			if (metafiledata != null && metafiledata.GetDataPresent(DataFormats.EnhancedMetafile, true))
			{
				//enhanced metafile, rendered to a bitmap
				if (paste && User32.OpenClipboard(_app.Handle))
				{
					try
					{
						IntPtr handle = User32.GetClipboardData(CF_ENHMETAFILE);
						if (handle != IntPtr.Zero)
						{
							var metafile = new Metafile(handle, false);
							float resolution = PreferenceKeg.SnapshotResolution;
							if (resolution < 0f)
								resolution = Redline.BaseScaleX * 72f;
							int width = (int)(resolution / metafile.HorizontalResolution * metafile.Width);
							int height = (int)(resolution / metafile.VerticalResolution * metafile.Height);
							var bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
							Graphics g = Graphics.FromImage(bmp);
							g.DrawImage(metafile, new RectangleF(0f, 0f, width, height));
							g.Dispose();
							metafile.Dispose();
							return PasteBitmap(pdfdoctab, bmp, pointPDF);
						}
					}
					catch (Exception e)
					{
						PDFUtil.Report.Err(e);
					}
					finally
					{
						User32.CloseClipboard();
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Paste a GDI bitmap onto the document.
		/// </summary>
		/// <param name="pBitmap"></param>
		/// <param name="pMouseLocationPDF"></param>
		private bool PasteBitmap(PDFDocumentTab pDoc, Bitmap pBitmap, PointF pMouseLocationPDF)
		{
			// Adds the bitmap as an image annotation on the active page, styled from the image
			// tool's default or else red with no border. It leaves snapshot mode, positions the
			// image at the point and selects it. Returns false only when there is no active page.
			Page page = _app.ActivePage;
			Annotation annot = null;
			if (page != null)
			{
				annot = page.AddAnnotation(AnnotationTypeEnu.BBImage);
				var pastedbmp = annot as AnnotationBBImage;
				var toolbaricon = _app.DefaultAnnotations.GetDefaultAnnotation(InteractionModeEnu.AddImage);

				//Defaults
				if (toolbaricon != null)
				{
					pastedbmp.SetData(toolbaricon.GetData(false), false);
				}
				else
				{
					pastedbmp.Color = Color.Red;
					pastedbmp.BorderWidth = 0;
					pastedbmp.SetSubject();
				}

				pastedbmp.DrawImage = DrawImageNormal2.FromBitmap(pBitmap);
				// Pixels are divided by the tab zoom and the base scale, so at the current zoom
				// the image covers one screen pixel per bitmap pixel. Example: 300 pixels at zoom
				// 1.5 with a base scale of 1 gives 200 units.
				pastedbmp.RectangleF = new RectangleF(0, 0, pBitmap.Width / pDoc.PDFTab.Scale / Redline.BaseScaleX,
								      pBitmap.Height / pDoc.PDFTab.Scale / Redline.BaseScaleY);

				if (_app.CurrentInteractionMode == InteractionModeEnu.SelectSnapshot)
				{
					//switch out of snapshot mode
					_app.CurrentInteractionMode = _app.InputManager.DefaultInterractionMode;
				}

				annot.PositionNormalized(pMouseLocationPDF, false);

				//select this created object
				pDoc.PDFTab.ActiveAnnotation = annot;
			}

			return !(annot == null);
		}

		/// <summary>
		/// Create and set a lot of strokes in an annotation.
		/// </summary>
		/// <returns></returns>
		private AnnotationInk SetStrokesInCurrentAnnotation(List<Stroke> pStroke, Rectangle pRect, PointF pMouseLocationPDF, Color pColor, float pStrokeWidth, RasterOperation pPenBlendMode)
		{
			// Builds one ink annotation from a run of strokes sharing color, width and blend. Ink
			// coordinates are made relative to the whole pasted ink's bounding box and turned into
			// screen units at the current zoom. They are then offset by the paste point's screen
			// position and converted back to PDF, so the box's top-left corner lands on the paste
			// point.
			var p = _app.ActivePage;
			var activedoc = ActiveDocumentView;

			var pditab = (activedoc.DocumentTab as PDFDocumentTab).PDFTab;

			float scale = pditab.Scale;

			//Mouse position to screen place, this gets relative position to the annotation
			PointF pt = activedoc.PDFToScreen(pMouseLocationPDF);

			//Store into pdf document
			AnnotationInk current_annot = p.AddAnnotation(AnnotationTypeEnu.Ink) as AnnotationInk;
			current_annot.Color = pColor;
			// Reverses the 38.1 width factor CopyItem applies, and MaskPen maps back to multiply
			// blending.
			current_annot.BorderWidth = pStrokeWidth / 38.1f;
			if (pPenBlendMode == RasterOperation.MaskPen)	//We mapped multiply to maskpen when copying
			{
				current_annot.BlendMode = BlendModeEnum.Multiply;
			}
			int presslevels = -1;

			foreach (var stroke in pStroke)
			{
				Point[] vertices = stroke.GetPoints();

				var tmparraylist = new List<PointF>();
				var pres = new List<int>();
				int[] pressure = null;
				// Pressure is read only from strokes whose packets include normal pressure. The
				// level count comes from the first such stroke.
				if (Array.IndexOf<Guid>(stroke.PacketDescription, PacketProperty.NormalPressure) >= 0)
				{
					TabletPropertyMetrics metrics = stroke.GetPacketDescriptionPropertyMetrics(PacketProperty.NormalPressure);
					pressure = stroke.GetPacketValuesByProperty(PacketProperty.NormalPressure);
					if (presslevels == -1)
						presslevels = metrics.Maximum;
				}

				for (int x = 0; x < vertices.Length; x++)
				{
					Point tmppoint = vertices[x];

					//convert them from ink space (0.01 mm) to screen points
					float inchwidth = 2540.0f / (Redline.InkScaleX * 72.0f);
					// inchwidth and inchheight are ink units per drawing unit, 2540 over InkScale
					// times 72. Dividing by them and multiplying by the zoom gives screen offsets.
					float inchheight = 2540.0f / (Redline.InkScaleY * 72.0f);

					//ink is relative to the app drawing space
					float transformedTmpPointX = (tmppoint.X - pRect.X) / inchwidth * scale;
					float transformedTmpPointY = (tmppoint.Y - pRect.Y) / inchheight * scale;

					//add the app drawing space point to the relative ink position on the device
					var absoluteInkPoint = new PointF(
						transformedTmpPointX + pt.X,
						transformedTmpPointY + pt.Y);

					//convert them to pdf points
					PointF pdfPoint = activedoc.ScreenToPDF(absoluteInkPoint);

					int count = tmparraylist.Count;
					if (count == 0)
					{
						tmparraylist.Add(pdfPoint);
						if (pressure != null)
							pres.Add(pressure[x]);
					}
					else
					{
						//skip points that are too close
						PointF p2 = tmparraylist[count - 1];
						// A point equal to the previous kept point is dropped along with its
						// pressure, so the point and pressure lists stay the same length.
						if (!GraphicUtil.ComparePoints(pdfPoint, p2))
						{
							tmparraylist.Add(pdfPoint);
							if (pressure != null)
								pres.Add(pressure[x]);
						}
					}
				}

				current_annot.AddPath(tmparraylist.ToArray());

				if (pres.Count > 0)
					current_annot.AddPathPressure(pres.ToArray());
			}

			// PressureLevels is left untouched when no stroke had pressure.
			if (presslevels >= 0)
				current_annot.PressureLevels = presslevels;

			current_annot.SetSubject();
			current_annot.Rebuild();

			return current_annot;
		}

		/// <summary>
		/// Query form of PasteItem; tabs that are not PDF tabs report false before the clipboard is
		/// checked.
		/// </summary>
		public bool CanPasteItem()
		{
			var docview = _app.ActiveViewManager.DocumentView;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab == null)
				return false;

			return PasteItem(false, PointF.Empty);
		}

		public void PasteItem(bool pUseCurrentPossition)
		{
			// Pastes at the last mouse position when the pointer is over the view or when asked
			// to. Otherwise it steps a position from a quarter of the view's size, so repeated
			// pastes don't stack; the step count restarts on a tab switch. With n the count, x
			// adds 10 times (n mod 10 plus n) and y adds 10 times (n mod 10). Example: n=1 gives
			// +20, +10 and n=12 gives +140, +20.
			if ((_mouseOverDocView) || (pUseCurrentPossition))
			{
				PasteItem(_mousepos);
			}
			else
			{
				//Paste item at top left of the view
				_snapSequenceID++;
				var docview = _app.ActiveViewManager.DocumentView;
				var screenpoint = new PointF(docview.Width / 4 + 10 * (_snapSequenceID % 10 + 10 * _snapSequenceID / 10), docview.Height / 4 + 10 * (_snapSequenceID % 10));
				var docview2 = _app.ActiveViewManager.DocumentView;
				PasteItem(docview2.ScreenToPDF(screenpoint));
			}
		}

		public void PasteItem(PointF pPoint)
		{
			var docview = _app.ActiveViewManager.DocumentView;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab != null)
			{
				// The tab's annotation displays refresh only after a successful paste.
				if (PasteItem(true, pPoint))
				{
					_app.RefreshTabWithAnnots(pdfdoctab.Document);
				}
			}
		}

		/// <summary>
		/// Copies the selected annotations onto every other page of the document at the matching
		/// position, in one transaction. The selection's bounding box is first turned into an
		/// unrotated corner relative to the source crop box. That corner is mapped onto each
		/// destination page by its rotation and size difference, gets the page offset, and the
		/// items are pasted and regrouped. The markup list is rebuilt afterwards.
		/// </summary>
		public void ApplyItemToAllPages()
		{
			var docview = _app.ActiveViewManager.DocumentView;
			var pdfdoctab = docview.DocumentTab as PDFDocumentTab;
			if (pdfdoctab != null)
			{
				var page = pdfdoctab.PDFTab.CurrentPage;

				var doc = pdfdoctab.Document;

				List<Annotation> annots = pdfdoctab.PDFTab.ActiveAnnotations;
				if (annots.Count > 0)
				{
					try
					{
						_app.AppManager.Begin(doc, Resources.kApplyToAllPages, true, (PagePosition)null);
						RectangleF boundrect = Annotation.FindBoundingBoxControlPoints(annots);

						//find the position for copying
						RectangleF cropbox = page.CropBox;
						int r = page.Rotate % 360;
						PointF newPos;
						// For an unrotated source, the corner is the box location minus the crop
						// box origin, so (50, 700) with a crop origin of (10, 10) gives (40, 690).
						switch (r)
						{
							case 90:
								newPos = new PointF(boundrect.Y, page.Height - boundrect.X - boundrect.Width);
								newPos = new PointF(newPos.X - cropbox.Y, newPos.Y + cropbox.X);
								break;
							case 180:
								newPos = new PointF(page.Width - boundrect.X - boundrect.Width, page.Height - boundrect.Y - boundrect.Height);
								newPos = new PointF(newPos.X + cropbox.X, newPos.Y + cropbox.Y);
								break;
							case 270:
								newPos = new PointF(page.Width - boundrect.Y - boundrect.Height, boundrect.X);
								newPos = new PointF(newPos.X + cropbox.Y, newPos.Y - cropbox.X);
								break;
							default:
								newPos = boundrect.Location;
								newPos = new PointF(newPos.X - cropbox.X, newPos.Y - cropbox.Y);
								break;	//0
						}

						var copy = new BBCopyItem();
						foreach (Annotation annot in annots)
						{
							copy.AddItem(_app, annot, boundrect);
						}

						//store the annots sorted in order of least utilized resources
						copy.SortAnnotations();
						copy.StoreGlobalResources(_app);

						foreach (Page destpage in doc.DocCatalog.Pages)
						{
							if (destpage == page) continue;

							//The resulting point (left bottom of the boundrect) on the destination page
							PointF loc2;
							// For an unrotated destination, only the height difference shifts y,
							// keeping page height minus y the same. Example: (40, 690) from a 792
							// high page onto a 612 high page gives (40, 510), since 792 - 690
							// equals 612 - 510.
							switch (destpage.Rotate % 360)
							{
								case 90:
									loc2 = new PointF(page.Height - newPos.Y, newPos.X);
									break;
								case 180:
									loc2 = new PointF(page.Width - newPos.X + (destpage.Width - page.Width), page.Height - newPos.Y);
									break;
								case 270:
									loc2 = new PointF(newPos.Y + (destpage.Height - page.Height), destpage.Width - newPos.X);
									break;
								default:
									loc2 = new PointF(newPos.X, newPos.Y + (destpage.Height - page.Height));
									break;	//0
							}

							//add page offset
							loc2 = destpage.AddPageOffset(loc2);

							List<Annotation> annotlist;
							copy.Paste(_app, destpage, pdfdoctab, loc2, false, true, out annotlist);

							// Group structure is rebuilt separately for each destination page's
							// pasted set.
							AnnotationMarkup.BuildGroupStructure(annotlist);
						}
					}
					finally
					{
						_app.AppManager.End(doc);

						// The markup list is rebuilt after the transaction ends, even when a paste
						// threw.
						var tabbox = _app.DockContainer.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
						tabbox.RebuildMarkupList(pdfdoctab);
					}
				}
			}
		}

		/// <summary>
		/// Paint the active interaction and the pen plugin.
		/// </summary>
		/// <param name="pDocumentView"></param>
		/// <param name="pGraphics"></param>
		public void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
		{
			// Only the active view paints the interaction, with the enabled pen plugin drawn on
			// top; other views paint nothing here.
			if (pDocumentView == _app.ActiveViewManager.DocumentView)
			{
				//call the active mode paint function
				ActiveInteraction.Paint(pDocumentView, pGraphics);

				if (pDocumentView.DoesPenPluginExist)
				{
					//draw the Tablet Support
					APenPlugin pen = pDocumentView.PenPlugin;
					if (pen.Enabled)
					{
						pen.Paint(pGraphics);
					}
				}
			}
		}

		/// <summary>
		/// These overloads pass straight to the active interaction, whichever view is asking.
		/// </summary>
		public void QuickPaint(Graphics pGraphics)
		{
			ActiveInteraction.QuickPaint(pGraphics);
		}

		public void Paint(DocumentView pDocumentView, Graphics pGraphics)
		{
			ActiveInteraction.Paint(pDocumentView, pGraphics);
		}

		/// <summary>
		/// The interaction for the current interaction mode, created on first use.
		/// Switching to a new interaction resets the old one and initializes the new one.
		/// </summary>
		internal DefaultInteraction ActiveInteraction
		{
			get
			{
				// Modes without a case fall back to pan/zoom. Each case creates its interaction on
				// first use and reuses it afterwards, so an interaction keeps its state between
				// activations except what Reset clears.
				DefaultInteraction interaction = _panzoom;
				switch (_app.CurrentInteractionMode)
				{
					case InteractionModeEnu.Select:
						interaction = _select ?? (_select = new SelectMulti(_app, true));
						break;
					case InteractionModeEnu.PanZoom:
						interaction = _panzoom;
						break;
					case InteractionModeEnu.SelectRectangle:
						interaction = _selectrectangle ?? (_selectrectangle = new SelectRectangle(_app));
						break;
					case InteractionModeEnu.ZoomRectangle:
						interaction = _zoomrectangle ?? (_zoomrectangle = new ZoomRectangle(_app));
						break;
					case InteractionModeEnu.MultiSelect:
						interaction = _multiselect ?? (_multiselect = new SelectMulti(_app, false));
						break;
					case InteractionModeEnu.ZoomTablet:
						interaction = _zoomtablet ?? (_zoomtablet = new ZoomTablet(_app));
						break;
					case InteractionModeEnu.LassoSelect:
						interaction = _selectLasso ?? (_selectLasso = new SelectLasso(_app));
						break;

					case InteractionModeEnu.SelectText:
						interaction = _selectText ?? (_selectText = new SelectText(_app));
						break;
					case InteractionModeEnu.SelectSnapshot:
						interaction = _selectSnapshot ?? (_selectSnapshot = new SelectSnapshot(_app));
						break;
					case InteractionModeEnu.SelectCropBox:
						interaction = _selectCropBox ?? (_selectCropBox = new SelectCropBox(_app));
						break;
					case InteractionModeEnu.GetColor:
						interaction = _getPDFColor ?? (_getPDFColor = new GetPDFColor(_app));
						break;

					case InteractionModeEnu.EditText:
						interaction = _editText ?? (_editText = new EditText(_app));
						break;

					case InteractionModeEnu.GetRectangle:
						interaction = _getPDFRectangle ?? (_getPDFRectangle = new GetPDFRectangle(_app));
						break;
					case InteractionModeEnu.GetPoints:
						interaction = _getPDFPoints ?? (_getPDFPoints = new GetPDFPoints(_app));
						break;
					case InteractionModeEnu.GetLine:
						interaction = _getPDFLine ?? (_getPDFLine = new GetPDFLine(_app));
						break;

					case InteractionModeEnu.AddRectangle:
						interaction = _addRectangle ?? (_addRectangle = new AddRectangle(_app));
						break;
					case InteractionModeEnu.AddCircle:
						interaction = _addCircle ?? (_addCircle = new AddCircle(_app));
						break;
					case InteractionModeEnu.AddArc:
						interaction = _addArc ?? (_addArc = new AddArc(_app));
						break;
					case InteractionModeEnu.AddLine:
						interaction = _addLine ?? (_addLine = new AddLine(_app, AnnotationLine.LineTypeEnum.Line));
						break;
					case InteractionModeEnu.AddArrow:
						interaction = _addArrow ?? (_addArrow = new AddLine(_app, AnnotationLine.LineTypeEnum.Arrow));
						break;
					case InteractionModeEnu.AddLeaderLine:
						interaction = _addLeaderLine ?? (_addLeaderLine = new AddLine(_app, AnnotationLine.LineTypeEnum.LeaderLine));
						break;
					case InteractionModeEnu.AddPolyLine:
						interaction = _addPolyLine ?? (_addPolyLine = new AddPoly(_app, PolyTypeEnum.Line));
						break;
					case InteractionModeEnu.AddPolygon:
						interaction = _addPolygon ?? (_addPolygon = new AddPoly(_app, PolyTypeEnum.Polygon));
						break;
					case InteractionModeEnu.AddCloud:
						interaction = _addCloud ?? (_addCloud = new AddPoly(_app, PolyTypeEnum.Cloud));
						break;
					case InteractionModeEnu.AddInk:
						interaction = _addInk ?? (_addInk = new AddInkTablet(_app, false));
						break;
					case InteractionModeEnu.AddInkHighlight:
						interaction = _addInkHighlight ?? (_addInkHighlight = new AddInkTablet(_app, true));
						break;
					case InteractionModeEnu.AddFreeText:
						interaction = _addFreeText ?? (_addFreeText = new AddFreeText(_app, AnnotationFreeText.FreeTextTypeEnu.FreeText));
						break;
					case InteractionModeEnu.AddTypewriter:
						interaction = _addTypewriter ?? (_addTypewriter = new AddFreeText(_app, AnnotationFreeText.FreeTextTypeEnu.Typewriter));
						break;
					case InteractionModeEnu.AddCallout:
						interaction = _addCallout ?? (_addCallout = new AddFreeText(_app, AnnotationFreeText.FreeTextTypeEnu.Callout));
						break;
					case InteractionModeEnu.AddFlag:
						interaction = _addFlag ?? (_addFlag = new AddFreeText(_app, AnnotationFreeText.FreeTextTypeEnu.Flag));
						break;
					case InteractionModeEnu.AddLink:
						interaction = _addLink ?? (_addLink = new AddLink(_app));
						break;
					case InteractionModeEnu.AddFileAttachment:
						interaction = _addFileAttachment ?? (_addFileAttachment = new AddFileAttachment(_app));
						break;
					// SignDocument and AddDigitalSignature each get their own AddDigitalSignature
					// instance, built with true and false respectively.
					case InteractionModeEnu.SignDocument:
						interaction = _addDigitalSignature ?? (_addDigitalSignature = new AddDigitalSignature(_app, true));
						break;
					case InteractionModeEnu.AddDigitalSignature:
						interaction = _signDocument ?? (_signDocument = new AddDigitalSignature(_app, false));
						break;
					// Scanner images share the AddBBImage instance created in the constructor.
					case InteractionModeEnu.AddImage:
					case InteractionModeEnu.AddImageFromScanner:
						interaction = _addImage ?? (_addImage = new AddBBImage(_app));
						break;
					case InteractionModeEnu.MyToolChest:
						interaction = _addMyToolChest ?? (_addMyToolChest = new AddMyToolChest(_app));
						break;
					case InteractionModeEnu.AddText:
						interaction = _addText ?? (_addText = new AddNote(_app));
						break;
					case InteractionModeEnu.AddRedact:
						interaction = _addRedact ?? (_addRedact = new AddRedact(_app));
						break;
					case InteractionModeEnu.AddStamp:
						interaction = _addStamp ?? (_addStamp = new AddStamp(_app));
						break;
					case InteractionModeEnu.ReviewText:
						interaction = _reviewText ?? (_reviewText = new ReviewText(_app));
						break;
					case InteractionModeEnu.AddUnderline:
						interaction = _addUnderline ?? (_addUnderline = new AddTextMarkup(_app, AnnotationTypeEnu.Underline));
						break;
					case InteractionModeEnu.AddSquiggly:
						interaction = _addSquiggly ?? (_addSquiggly = new AddTextMarkup(_app, AnnotationTypeEnu.Squiggly));
						break;
					case InteractionModeEnu.AddStrikeOut:
						interaction = _addStrikeOut ?? (_addStrikeOut = new AddTextMarkup(_app, AnnotationTypeEnu.StrikeOut));
						break;

					case InteractionModeEnu.EditMarkup:
						interaction = _editMarkup ?? (_editMarkup = new EditMarkup(_app));
						break;
					case InteractionModeEnu.EditLine:
						interaction = _editLine ?? (_editLine = new EditLine(_app));
						break;
					case InteractionModeEnu.EditLeaderLineText:
						interaction = _editLeaderText ?? (_editLeaderText = new EditLeaderLineRichTextContent(_app));
						break;
					case InteractionModeEnu.EditImage:
						interaction = _editImage ?? (_editImage = new EditImage(_app));
						break;
					case InteractionModeEnu.EditRectangle:
						interaction = _editRectangle ?? (_editRectangle = new EditRectangle(_app));
						break;
					case InteractionModeEnu.EditEllipse:
						interaction = _editEllipse ?? (_editEllipse = new EditEllipse(_app));
						break;
					case InteractionModeEnu.EditArc:
						interaction = _editArc ?? (_editArc = new EditArc(_app));
						break;
					case InteractionModeEnu.EditPoly:
						interaction = _editPoly ?? (_editPoly = new EditPoly(_app));
						break;
					case InteractionModeEnu.EditInk:
						interaction = _editInk ?? (_editInk = new EditInk(_app));
						break;
					case InteractionModeEnu.EditLink:
						interaction = _editLink ?? (_editLink = new EditLink(_app));
						break;
					case InteractionModeEnu.EditDigitalSignature:
						interaction = _editSignature ?? (_editSignature = new EditDigitalSignature(_app));
						break;
					case InteractionModeEnu.EditRedact:
						interaction = _editRedact ?? (_editRedact = new EditRedact(_app));
						break;
					case InteractionModeEnu.EditStamp:
						interaction = _editStamp ?? (_editStamp = new EditStamp(_app));
						break;
					case InteractionModeEnu.EditFreeTextBox:
						interaction = _editFreeTextBox ?? (_editFreeTextBox = new EditFreeTextBox(_app));
						break;
					case InteractionModeEnu.EditFreeTextContent:
						interaction = _editFreeTextContent ?? (_editFreeTextContent = new EditFreeTextRichTextContent(_app));
						break;
					case InteractionModeEnu.EditPopupBox:
						interaction = _editPopupBox ?? (_editPopupBox = new EditPopupBox(_app));
						break;
					case InteractionModeEnu.EditPopupContent:
						interaction = _editPopupContent ?? (_editPopupContent = new EditPopupRichTextContent(_app));
						break;
					case InteractionModeEnu.EditTextFieldContent:
						interaction = _editTextFieldContent ?? (_editTextFieldContent = new EditFormTextFieldRichTextContent(_app));
						break;
					case InteractionModeEnu.EditComboBoxContent:
						interaction = _editComboBoxContent ?? (_editComboBoxContent = new EditFormComboBoxFieldContent(_app));
						break;
					case InteractionModeEnu.EditListBoxContent:
						interaction = _editListBoxContent ?? (_editListBoxContent = new EditFormListBoxFieldContent(_app));
						break;
					case InteractionModeEnu.EraseInk:
						interaction = _eraseInk ?? (_eraseInk = new EraseInk(_app));
						break;

					case InteractionModeEnu.MeasureAngle:
						interaction = _measureAngle ?? (_measureAngle = new MeasureAngle(_app));
						break;
					case InteractionModeEnu.MeasureArea:
						interaction = _measureArea ?? (_measureArea = new MeasureArea(_app, false));
						break;
					case InteractionModeEnu.MeasureVolume:
						interaction = _measureVolume ?? (_measureVolume = new MeasureArea(_app, true));
						break;
					case InteractionModeEnu.MeasureDiameter:
						interaction = _measureDiameter ?? (_measureDiameter = new MeasureDiameter(_app));
						break;
					case InteractionModeEnu.MeasureLength:
						interaction = _measureLength ?? (_measureLength = new MeasureLength(_app));
						break;
					case InteractionModeEnu.MeasurePerimeter:
						interaction = _measurePerimeter ?? (_measurePerimeter = new MeasurePerimeter(_app));
						break;
					case InteractionModeEnu.MeasureCount:
						interaction = _measureCount ?? (_measureCount = new MeasureCount(_app));
						break;
					case InteractionModeEnu.EditMeasureArea:
						interaction = _editMeasureArea ?? (_editMeasureArea = new EditMeasureArea(_app));
						break;
					case InteractionModeEnu.EditMeasureCount:
						interaction = _editMeasureCount ?? (_editMeasureCount = new EditMeasureCount(_app));
						break;
					case InteractionModeEnu.Calibrate:
						interaction = _calibrate ?? (_calibrate = new Calibrate(_app));
						break;
					case InteractionModeEnu.AddViewport:
						interaction = _addViewport ?? (_addViewport = new AddViewport(_app));
						break;
					case InteractionModeEnu.EditViewport:
						interaction = _editViewport ?? (_editViewport = new EditViewport(_app));
						break;

					case InteractionModeEnu.AddControlPoint:
						interaction = _addControlPoint ?? (_addControlPoint = new EditControlPoint(_app, EditControlPoint.EditControlPointEnu.Add));
						break;
					case InteractionModeEnu.SubtractControlPoint:
						interaction = _subtractControlPoint ?? (_subtractControlPoint = new EditControlPoint(_app, EditControlPoint.EditControlPointEnu.Subtract));
						break;
					case InteractionModeEnu.ConvertControlPoint:
						interaction = _convertControlPoint ?? (_convertControlPoint = new EditControlPoint(_app, EditControlPoint.EditControlPointEnu.Convert));
						break;
				}

				// A mode change is applied on the next read. The previous interaction is reset
				// first, then tablet stylus support on every document view is set to what the new
				// interaction needs. The new interaction is then initialized and, unless it opts
				// out, the cursor is updated on all views.
				if (interaction != _active)
				{
					DefaultInteraction previous = _active;
					_active = interaction;
					if (previous != null)
					{
						previous.Reset();
					}
					if (_active != null)
					{
						bool stylus = _active.SupportsTabletStylus;
						foreach (ViewManager vm in _app.DockContainer.DocumentManager)
						{
							vm.DocumentView.EnableTabletStylus(stylus);
						}
						_active.Init();
						if (!_active.SkipSetCursor)
						{
							_app.InputManager.MousePointer(_active.Cursor);
						}
					}
				}
				return interaction;
			}
		}

		internal void SetPenStylusMode(APenPlugin.PenStylusModeEnu pMode)
		{
			foreach (ViewManager vm in _app.DockContainer.DocumentManager)
			{
				vm.DocumentView.PenPlugin.Mode = pMode;
			}
		}

		/// <summary>
		/// Only the markup-editing interaction counts as transient, and a tab switch returns it to
		/// the default mode.
		/// </summary>
		internal bool IsTransientMode()
		{
			return (_active is EditMarkup);
		}

		/// <summary>
		/// Whether the mouse wheel zooms (true) or scrolls (false) for the current page layout.
		/// </summary>
		internal bool MouseWheelZooms
		{
			// ZoomRectangle mode always zooms, even with Ctrl held. Single-page and two-page
			// layouts follow the single-page preference, and column layouts follow the continuous
			// one: 0 scrolls and 1 zooms. Any other value or layout keeps zoom, and Ctrl then
			// inverts the result.
			get
			{
				if (_app.CurrentInteractionMode == InteractionModeEnu.ZoomRectangle)
					return true;

				bool zoom = true;
				switch (_app.ActiveViewManager.PageLayout)
				{
					case PageLayoutEnum.SinglePage:
					case PageLayoutEnum.TwoPageLeft:
					case PageLayoutEnum.TwoPageRight:
						switch (PreferenceKeg.MouseWheelZoomSingle)
						{
							case 0:
								zoom = false;
								break;
							case 1:
								zoom = true;
								break;
						}
						break;
					case PageLayoutEnum.OneColumn:
					case PageLayoutEnum.TwoColumnLeft:
					case PageLayoutEnum.TwoColumnRight:
						switch (PreferenceKeg.MouseWheelZoomContinuous)
						{
							case 0:
								zoom = false;
								break;
							case 1:
								zoom = true;
								break;
						}
						break;
				}

				//holding control swaps the wheel behaviour
				if (_CTRLDown)
					zoom = !zoom;
				return zoom;
			}
		}

		internal float MouseWheelZoomFactor
		{
			get
			{
				// Sensitivity is read in tenths, so 10 gives a factor of 1.5 and 4 gives 1.2.
				float sensitivity = PreferenceKeg.MouseWheelSensitivity / 10f;
				return 1f + sensitivity * 0.5f;
			}
		}

		/// <summary>
		/// Pans the view when the pointer nears an edge, if the interaction wants auto-pan and its
		/// filter accepts the point. Depending on the interaction, that applies on any move or only
		/// with a button down. Panning happens only while the point is on the page crop box, or
		/// past a view edge the page still extends beyond. A successful step enables the repeat
		/// timer, and every other path disables it.
		/// </summary>
		internal void AutoPan(DocumentView pDocView, MouseEventArgs pMouseEvent)
		{
			DefaultInteraction defInt = ActiveInteraction;
			bool autoPan = false;

			switch (defInt.AutoPan)
			{
				case DefaultInteraction.AutoPanTypeEnu.MouseMove:
					autoPan = true;
					break;
				case DefaultInteraction.AutoPanTypeEnu.MouseMoveDown:
					autoPan = (pMouseEvent.Button != MouseButtons.None);
					break;
			}

			if (autoPan)
			{
				autoPan = defInt.AutoPanFilter(pMouseEvent.Location);
			}

			if (autoPan)
			{
				_lastMouseEvent = pMouseEvent;

				var ptscreen = (PointF)pMouseEvent.Location;
				var ptpdfpage = pDocView.ScreenToPDF(ptscreen);

				var docClient = pDocView.DocumentTab as PDFDocumentTab;
				var view = docClient.PDFTab;
				var page = view.CurrentPage;
				// w and h are the page size in screen pixels at the current zoom.
				float w = view.Width * view.Scale * Redline.BaseScaleX;
				float h = view.Height * view.Scale * Redline.BaseScaleY;

				//pan while the point is on the page
				autoPan = page.CropBox.Contains(ptpdfpage);
				// Past a view edge, panning continues only while the page's edge on that side
				// still reaches within 5 pixels of the view or beyond it.
				if (!autoPan)
				{
					//outside the page, pan only while the page still extends past that edge
					if ((ptscreen.X < 0) && (view.Offset.X < 5))
					{
						autoPan = true;
					}
					else if ((ptscreen.X > pDocView.Width) && (view.Offset.X + w > pDocView.Width - 5))
					{
						autoPan = true;
					}
					else if ((ptscreen.Y < 0) && (view.Offset.Y < 5))
					{
						autoPan = true;
					}
					else if ((ptscreen.Y > pDocView.Height) && (view.Offset.Y + h > pDocView.Height - 5))
					{
						autoPan = true;
					}
				}

				if (autoPan)
				{
					float zx = 0;
					float iy = 0;

					//the width and height of the app drawing space
					float ax = pDocView.Width;
					float ay = pDocView.Height;

					//mouse is within 25 pixels of the view edge in device coords
					if (ptscreen.X < 25)
					{
						// Within 25 pixels of an edge, the step is half the distance into that
						// band, capped at 25. Example: x = 5 gives 10, and x = -40 hits the cap of
						// 25. Near a corner, both axes pan.
						zx = Math.Min((25 - ptscreen.X) / 2f, 25f);

						if (ptscreen.Y < 25)
						{
							iy = Math.Min((25 - ptscreen.Y) / 2f, 25f);
						}
						else if (ptscreen.Y > ay - 25)
						{
							iy = -Math.Min((ptscreen.Y - (ay - 25)) / 2f, 25f);
						}
					}
					else if (ptscreen.X > ax - 25)
					{
						zx = -Math.Min((ptscreen.X - (ax - 25)) / 2f, 25f);

						if (ptscreen.Y < 25)
						{
							iy = Math.Min((25 - ptscreen.Y) / 2f, 25f);
						}
						else if (ptscreen.Y > ay - 25)
						{
							iy = -Math.Min((ptscreen.Y - (ay - 25)) / 2f, 25f);
						}
					}
					else if (ptscreen.Y < 25)
					{
						zx = 0;
						iy = Math.Min((25 - ptscreen.Y) / 2f, 25f);
					}
					else if (ptscreen.Y > ay - 25)
					{
						zx = 0;
						iy = -Math.Min((ptscreen.Y - (ay - 25)) / 2f, 25f);
					}

					if ((zx != 0) || (iy != 0))
					{
						//clamp panning so the page edge stays 5 pixels inside the view
						if ((zx != 0) && (view.Offset.X + zx > 5))
						{
							// The step is clamped so the page edge stops 5 pixels inside the view.
							// Example: an offset of 0 with a step of 10 would reach 10, beyond 5,
							// so the step becomes 5.
							zx = 5 - view.Offset.X;
						}
						else if ((zx != 0) && (view.Offset.X + zx + w < ax - 5))
						{
							zx = (ax - 5) - (view.Offset.X + w);
						}

						if ((iy != 0) && (view.Offset.Y + iy > 5))
						{
							iy = 5 - view.Offset.Y;
						}
						else if ((iy != 0) && (view.Offset.Y + iy + h < ay - 5))
						{
							iy = (ay - 5) - (view.Offset.Y + h);
						}

						// If clamping leaves no movement, control falls through and the timer is
						// stopped.
						if (!PDFUtil.CompareFloat(zx, 0.0f) || !PDFUtil.CompareFloat(iy, 0.0f))
						{
							pDocView.MoveRelative(zx, iy);
							pDocView.RefreshView(false);
							if (!_autoPanTimer.Enabled)
							{
								_autoPanTimer.Enabled = true;
							}
							return;
						}
					}
				}
			}
			_autoPanTimer.Enabled = false;
		}

		private void _autoPanTimer_Tick(object pSender, EventArgs pE)
		{
			DocumentView docview = ActiveDocumentView;
			if (docview != null)
			{
				// Rebuilds the last event at the current cursor position in view coordinates and
				// replays it through AutoPan and MouseMove, so panning and the interaction keep
				// tracking while the mouse is still. _lastMouseEvent is always set by the time the
				// timer runs, since AutoPan stores it before enabling the timer.
				Point pt = docview.PointToClient(System.Windows.Forms.Cursor.Position);
				_lastMouseEvent = new MouseEventArgs(_lastMouseEvent.Button, _lastMouseEvent.Clicks,
				                                         pt.X, pt.Y, _lastMouseEvent.Delta);
				AutoPan(docview, _lastMouseEvent);
				MouseMove(docview, _lastMouseEvent);
			}
		}
	}
}
