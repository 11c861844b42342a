using Mirilix.Core.Graphics;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData;
using DradeZa.Forms.XFA.Primitives;
using DradeZa.Measurement;
using DradeZa.Measurement.Vector;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Spaces;
using DradeZa.Tags;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DradeZa
{
	[DebuggerDisplay("Page: {Index}, Loaded: {Loaded}")]
	public partial class Page : DocObject
	{
		#region Public Constants

		public const string KEY_TYPE = "Type";

		public const string KEY_STREAM_BBTYPE = "BBType";
		public const string VALUE_BBTYPE_MELTED = "Melted";

		#endregion

		#region Private Constants

		private const int MAX_FONTS = 15;
		private const float CACHED_MIN_SCALE = 0.125F;
		private const int MAX_LARGE_IMAGE_IN_MEMORY = 0x10000000;	// 268,435,456
		private const int MAX_USERUNIT = 75000;
		
		// Object Distionary
		private const string KEY_PARENT = "Parent";						// R
		private const string KEY_LASTMODIFIED = "LastModified";			// -

		internal const string KEY_MEDIABOX = "MediaBox";					// R
		internal const string KEY_CROPBOX = "CropBox";					// -
		internal const string KEY_BLEEDBOX = "BleedBox";					// -
		internal const string KEY_TRIMBOX = "TrimBox";					// -
		internal const string KEY_ARTBOX = "ArtBox";						// -
		private const string KEY_BOXCOLORINFO = "BoxColorInfo";			// -
		internal const string KEY_CONTENTS = "Contents";					// -
		internal const string KEY_ROTATE = "Rotate";						// R
		private const string KEY_GROUP = "Group";							// -
		private const string KEY_THUMB = "Thumb";							// -
		internal const string KEY_B = "B";								// -
		private const string KEY_DUR = "Dur";								// -
		private const string KEY_TRANS = "Trans";							// -
		internal const string KEY_ANNOTS = "Annots";						// R
		private const string KEY_AA = "AA";								// -
		private const string KEY_METADATA = "Metadata";					// -
		private const string KEY_PIECEINFO = "PieceInfo";					// -
		private const string KEY_STRUCTPARENTS = "StructParents";			// R
		private const string KEY_ID = "ID";								// -
		private const string KEY_PZ = "PZ";								// -
		private const string KEY_SEPARATIONINFO = "SeparationInfo";		// -
		private const string KEY_TABS = "Tabs";							// R
		private const string KEY_TEMPINST = "TemplateInstantiated";		// -
		private const string KEY_PRESSTEPS = "PresSteps";					// -
		private const string KEY_VP = "VP";								// -
		private const string KEY_BSISPACES = "BSISpaces";					// R
		private const string KEY_BSITAGS = "BSITags";						// R
		private const string KEY_USERUNIT = "UserUnit";					// R
		private const string KEY_ACTION = "Action";						// -
		private const string KEY_LINKS = "Links";							// R

		private const string TYPE_PAGE = "Page";

		#endregion

		#region Member Variables

		private object m_oCancelSyncRoot = new object();
		private int m_iKillCountMax = -1;

		/// <summary>
		/// Recursion is required because LoadText and LoadVector hold this write lock and then call
		/// LoadPage, which enters the upgradeable and write locks again on the same thread.
		/// </summary>
		private ReaderWriterLockSlim _lockSlim = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

		private HashSet<OCGroup> m_oOptionalContentGroups;

		private string m_sTabOrder = string.Empty;

		protected List<IPDFXFAPrimitive> m_oPrimitives;

		Dictionary<string, double> _sortKeys = new Dictionary<string, double>();

		private object _textLoadingSyncRoot = new object();
		private Task<bool> _textLoadingTask;

		private List<ViewPort> m_oViewPorts;
		private ViewPort m_oViewPortWholePage;
		private List<Space> m_oSpaces;
		private int m_iSpaceTransactionCounter;

		#endregion

		private List<Tag> m_oTags;

		private PDFContentStream m_oPageContentStream;
		private PDFTextData m_oTextData;
		private PDFVectorData m_oVectorData;
		private SnapData m_oSnapData;

		private List<BBRectangleF> m_oGenericSelections;

		private long m_iSumImageByteSize;
		private int m_iSumImageCount;

		/// <summary>
		/// Load that states if the page resource and page content have
		/// been parsed.
		/// </summary>
		private bool m_bLoaded;
		/// <summary>
		/// Load that states if the page text data has
		/// been parsed.
		/// </summary>
		private bool m_bTextLoaded;
		/// <summary>
		/// Load that states if the page vector data has
		/// been parsed.
		/// </summary>
		private bool m_bVectorLoaded;

		private BBRectangleF m_rMediaBox;
		private BBRectangleF m_rCropBox;
		private BBRectangleF m_rBleedBox;
		private BBRectangleF m_rTrimBox;
		private BBRectangleF m_rArtBox;
		private int m_iRotation;
		private float m_fUserUnit;

		private int m_iIndex;

		private bool m_bImageBasedContent; // True if the page has lots of large images
		private float m_fSumImageArea;

		#region Members - Reference

		private string m_sCachedLabel;
		private bool m_bCachedLabelTried;
		private PageAnnotations m_oAnnotations;
		private PDFImageData m_oImageData;
		private TriggerPage m_oTriggerPage;

		#endregion		

		internal object LoadSyncRoot { get; private set; }

		private bool m_bDisposed;

        public void EnterWriteLock()
        {
            _lockSlim.EnterWriteLock();
        }

        public void ExitWriteLock()
        {
            _lockSlim.ExitWriteLock();
        }

		/// <summary>
		/// A timeout of 0 makes this return false at once instead of blocking.
		/// </summary>
		public bool TryEnterWriteLock()
		{
			return _lockSlim.TryEnterWriteLock(0);
		}

        public void EnterUpgradeableReadLock()
        {
            _lockSlim.EnterUpgradeableReadLock();
        }

        public void ExitUpgradeableReadLock()
        {
            _lockSlim.ExitUpgradeableReadLock();
        }

		public bool TryEnterUpgradeableReadLock()
		{
			return _lockSlim.TryEnterUpgradeableReadLock(0);
		}

        public void EnterReadLock()
        {
            _lockSlim.EnterReadLock();
        }

        public void ExitReadLock()
        {
            _lockSlim.ExitReadLock();
        }

		public bool TryEnterReadLock()
		{
			return _lockSlim.TryEnterReadLock(0);
		}

		public event Action<Page, bool> Unloaded;

		#region Methods - Fonts

		public string TabOrder
		{
			get { return m_sTabOrder; }
			// A null or empty value removes the Tabs key instead of writing an empty name.
			set
			{
				m_sTabOrder = value;
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
				if (string.IsNullOrEmpty(m_sTabOrder)) m_oDict.Remove(Page.KEY_TABS);
				else m_oDict[Page.KEY_TABS] = new PDFName(m_sTabOrder, false);
			}
		}
		
		#endregion

		#region Constructors

		internal static PDFDictionary CreateBlackPageDict()
		{
			PDFDictionary dict = new PDFDictionary();
			dict[Page.KEY_TYPE] = new PDFName(TYPE_PAGE, false);
			return dict;
		}

		/// <summary>
		/// Create a new page in the document.
		/// </summary>
		internal static Page CreateBlankPage(Document pDoc, PDFPages pParent, float pWidth, float pHeight,
											PageStyleEnum pPageStyle, PDFBitmap pPDFBmp, PDFTypes.ImageTypeEnum pImageType)
		{
			// The constructor registers the dictionary with the document before the page is added
			// to its parent.
			Page page = new Page(pDoc, pParent, pWidth, pHeight, pPageStyle, pPDFBmp, pImageType);
			pParent.AddPage(page);
			return page;
		}

		internal Page(Document pDoc, PDFPages pParent, float pWidth, float pHeight,
						PageStyleEnum pPageStyle, PDFBitmap pPDFBmp, PDFTypes.ImageTypeEnum pImageType)
			: base(pParent, new PDFDictionary())
		{
			m_bDisposed = false;
            m_sCachedLabel = null;
			m_bCachedLabelTried = false;
			LoadSyncRoot = new();

			m_bLoaded = false;
			m_bTextLoaded = false;
			m_bVectorLoaded = false;

			m_oDict[KEY_TYPE] = new PDFName(TYPE_PAGE, false);
			m_oDict[KEY_PARENT] = pParent.PDFXRefPtr;

			m_oDoc.Add(m_oDict);

			#region Step 1 - External Only

			PDFArray eMediaBox = new PDFArray();
			eMediaBox.Add(new PDFNumberFloat(0.0f));
			eMediaBox.Add(new PDFNumberFloat(0.0f));
			eMediaBox.Add(new PDFNumberFloat(pWidth));
			eMediaBox.Add(new PDFNumberFloat(pHeight));
			m_oDict[KEY_MEDIABOX] = eMediaBox;
			#endregion

			m_oAnnotations = new PageAnnotations(this);
			m_oPrimitives = new List<IPDFXFAPrimitive>();
			m_oOptionalContentGroups = null;
			m_oViewPorts = null;
			m_oSpaces = null;
			m_iSpaceTransactionCounter = 0;
			m_oViewPortWholePage = null;
			m_oPageContentStream = null;
			m_oTextData = null;
			m_oVectorData = null;
			m_oSnapData = null;
			m_iSumImageByteSize = 0;
			m_iSumImageCount = 0;
			m_iIndex = 0;
			m_bImageBasedContent = false;
			m_fSumImageArea = 0;
			m_oImageData = new PDFImageData();

			m_oGenericSelections = new List<BBRectangleF>();

			m_fUserUnit = 1.0f;

			// MediaBox must already be in the dictionary for LoadBoxes, and BuildPageSytle runs
			// after it because the drawing uses Width and Height.
			LoadBoxes();

			BuildPageSytle(pPageStyle, pPDFBmp, pImageType);
		}

		/// <summary>
		/// A page read from pDict; its index is set when the pages are numbered (SetIndex).
		/// </summary>
		internal Page(PDFPages pParent, PDFDictionary pDict)
			: this(pParent, pDict, 0)
		{
		}

		internal Page(PDFPages pParent, PDFDictionary pDict, int pIndex)
			: base(pParent, pDict)
		{
			m_bDisposed = false;
            m_sCachedLabel = null;
			m_bCachedLabelTried = false;
			LoadSyncRoot = new();

			m_bLoaded = false;

			if (pParent.PDFXRefPtr != null)
			{
				m_oDict[KEY_PARENT] = pParent.PDFXRefPtr;
			}

			m_oAnnotations = new PageAnnotations(this);

			m_oPrimitives = new List<IPDFXFAPrimitive>();
			m_oOptionalContentGroups = null;
			m_oViewPorts = null;
			m_oViewPortWholePage = null;
			m_oSpaces = null;
			m_iSpaceTransactionCounter = 0;

			m_oPageContentStream = null;
			m_oTextData = null;
			m_oVectorData = null;
			m_oSnapData = null;
			m_iSumImageByteSize = 0;
			m_iSumImageCount = 0;
			m_iIndex = pIndex;
			m_bImageBasedContent = false;
			m_fSumImageArea = 0;
			m_oImageData = new PDFImageData();

			m_oGenericSelections = new List<BBRectangleF>();

			// UserUnit is clamped to [1, 75000]. For example, 0.5 becomes 1 and 100000 becomes
			// 75000.
			PDFNumber eUnit = GetInheritance(KEY_USERUNIT) as PDFNumber;
			if (eUnit != null)
			{
				m_fUserUnit = Math.Max(1.0f, Math.Min(eUnit.ValueFloat, 75000));
			}
			else
			{
				m_fUserUnit = 1.0f;
			}

			LoadBoxes();
		}

		/// <summary>
		/// Takes the document read lock first and then the page lock, releasing them in reverse
		/// order. Resources and annotations load only on the first call, but content streams are
		/// loaded on every call. m_bLoaded is set before LoadResources, so a failure inside it
		/// still leaves the page marked loaded.
		/// </summary>
		public void LoadPage(int pProgressID)
		{
			try
			{
				m_oDoc.EnterReadLock();

				EnterUpgradeableReadLock();

				var initialIsLoaded = m_bLoaded;
				if (!initialIsLoaded)
				{
					EnterWriteLock();

					try
					{
						m_bLoaded = true;
						LoadResources();
					}
					finally
					{
						ExitWriteLock();
					}
				}

				EnterWriteLock();

				try
				{
					LoadContentStreams();
				}
				finally
				{
					ExitWriteLock();
				}

				if (!initialIsLoaded)
				{
					EnterWriteLock();

					try
					{
						m_oAnnotations.LoadResources();
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			finally
			{
				ExitUpgradeableReadLock();
				m_oDoc.ExitReadLock();
			}
		}

		#endregion

		#region Methods - Thumbs

		public bool DeleteThumbnail()
		{
			try
			{
				if (m_oDict[KEY_THUMB] != null)
				{
					// Edit before removing.  MUST check for this or
					// we unnecessarily mark files as edited, which
					// breaks PDFA after import.
					m_oDoc.Edit(m_oDict.PDFXRefPtr);
					m_oDict.Remove(KEY_THUMB);
				}

				return true;
			}
			catch (Exception Exc)
			{
				PDFUtil.Report.Err(Exc);
			}

			return false;
		}

		#endregion		

		#region Methods - XFA

		/// <summary>
		/// Flatten a single inheritable into this page.  This code should only be used
		/// during import where we're flattening the object structure.
		/// </summary>
		/// <param name="pMediaBox"></param>
		/// <param name="pCropBox"></param>
		/// <param name="pRotate"></param>
		internal void FlattenInheritable(PDFObject pMediaBox, PDFObject pCropBox, PDFObject pRotate)
		{
			//This happens often enogh that we can bypass the typical editing steps. We know that the objects we'd edit are going to 
			//Show up on this dictionary itself, and because we're doing an import we aren't concerned about what it did before edits.
			//Just don't ever edit beyond page resources to this routine. 
			bool mediabox = false, boxes = false, rotate = false;
			mediabox = m_oDict.ContainsKey(Page.KEY_MEDIABOX);
			boxes = m_oDict.ContainsKey(Page.KEY_CROPBOX);
			rotate = m_oDict.ContainsKey(Page.KEY_ROTATE);
			if (!mediabox && pMediaBox != null || !boxes && pCropBox != null || !rotate && pRotate != null)
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
			}

			if (!mediabox && pMediaBox != null)
			{
				m_oDict[Page.KEY_MEDIABOX] = m_oDoc.GetXRefItem(pMediaBox);
			}

			if (!boxes && pCropBox != null)
			{
				m_oDict[Page.KEY_CROPBOX] = m_oDoc.GetXRefItem(pCropBox);
			}

			if (!rotate && pRotate != null)
			{
				m_oDict[Page.KEY_ROTATE] = m_oDoc.GetXRefItem(pRotate);
			}
		}

		#endregion

		#region Private Methods - Build Page Style

		/// <summary>
		/// Draws the chosen background into a new Flate-compressed content stream and sets it as
		/// the page's Contents. Blank pages return early and get no Contents entry. Any exception
		/// is reported and swallowed, so a failed build can leave the page without Contents rather
		/// than failing construction.
		/// </summary>
		private void BuildPageSytle(PageStyleEnum pPageStyle, PDFBitmap pPDFBmp, DradeZa.PDFTypes.ImageTypeEnum pImageType)
		{
			try
			{
				if (pPageStyle == PageStyleEnum.Blank)
				{
					return;
				}

				PDFContentBuilder eContentBuilder = new PDFContentBuilder();

				switch (pPageStyle)
				{
					#region Grid 1 inch on 4 squares
					case PageStyleEnum.Grid_1_4:

						eContentBuilder.SetStrokeRGB(BBColor.LightBlue);
						// Lines start one step below the top and stop before 0, so neither page
						// edge gets a line. 18 pt is a quarter inch at 72 pt per inch.
						for (float i = (this.Height - 18.0F); i > 0; i -= 18.0F)
						{
							eContentBuilder.MoveTo(0.0F, i);
							eContentBuilder.LineTo(this.Width, i);
							eContentBuilder.Stroke();
						}
						for (float i = 18.0F; i < this.Width; i += 18.0F)
						{
							eContentBuilder.MoveTo(i, 0.0F);
							eContentBuilder.LineTo(i, this.Height);
							eContentBuilder.Stroke();
						}
						break;
					#endregion

					#region Grid 1 inch on 8 squares
					case PageStyleEnum.Grid_1_8:
		
						eContentBuilder.SetStrokeRGB(BBColor.LightBlue);
						for (float i = (this.Height - 9.0F); i > 0; i -= 9.0F)
						{
							eContentBuilder.MoveTo(0.0F, i);
							eContentBuilder.LineTo(this.Width, i);
							eContentBuilder.Stroke();
						}
						for (float i = 9.0F; i < this.Width; i += 9.0F)
						{
							eContentBuilder.MoveTo(i, 0.0F);
							eContentBuilder.LineTo(i, this.Height);
							eContentBuilder.Stroke();
						}
						break;
					#endregion

					#region Grid 0.5 cm on squares
					case PageStyleEnum.Grid_0_5_CM:
					{

						// 0.5 cm in points, 72 / 2.54 * 0.5.
						float step = 14.173228f;

						eContentBuilder.SetStrokeRGB(BBColor.LightBlue);
						for (float i = (this.Height - step); i > 0; i -= step)
						{
							eContentBuilder.MoveTo(0.0F, i);
							eContentBuilder.LineTo(this.Width, i);
							eContentBuilder.Stroke();
						}
						for (float i = step; i < this.Width; i += step)
						{
							eContentBuilder.MoveTo(i, 0.0F);
							eContentBuilder.LineTo(i, this.Height);
							eContentBuilder.Stroke();
						}
						break;
					}
					#endregion

					#region Grid 1 cm on squares
					case PageStyleEnum.Grid_1_0_CM:
					{
						
						// 1 cm in points, 72 / 2.54.
						float step = 28.346457f;

						eContentBuilder.SetStrokeRGB(BBColor.LightBlue);
						for (float i = (this.Height - step); i > 0; i -= step)
						{
							eContentBuilder.MoveTo(0.0F, i);
							eContentBuilder.LineTo(this.Width, i);
							eContentBuilder.Stroke();
						}
						for (float i = step; i < this.Width; i += step)
						{
							eContentBuilder.MoveTo(i, 0.0F);
							eContentBuilder.LineTo(i, this.Height);
							eContentBuilder.Stroke();
						}
						break;
					}
					#endregion

					#region Isometric - 1/2 inch
					case PageStyleEnum.GridIsometric_1_2:
						BuildIsometricGrid(eContentBuilder, 36);
						break;
					#endregion

					#region Isometric - 1 cm
					case PageStyleEnum.GridIsometric_1_0_CM:
						BuildIsometricGrid(eContentBuilder, 28.346457f);
						break;
					#endregion

					#region Engineering
					case PageStyleEnum.Grid_Engineering:
					{
						float horzMargin = 28.8f;
						eContentBuilder.SetStrokeRGB(BBColor.LightGreen);							
						int counter = 0;
						// 14.4 pt is 72/5, so every fifth line falls on a whole inch and gets the
						// 1.5 width.
						float nStepH = 14.4f;
						// The division is truncated to whole inches before multiplying by 5 minor
						// lines per inch. For a 612 x 792 page this gives (int)(720/72)*5 = 50
						// horizontal steps and (int)(540/72)*5 = 35 vertical steps.
						int downHorzLineNum = (int)((this.Height - 72) / 72) * 5;
						int nStepCountW = (int)((this.Width - 72) / 72) * 5;
						// This is the bottom of the horizontal grid, truncated to an int. For a
						// height of 792 it is (int)(792 - 50*14.4 - 28.8) = 43, and the vertical
						// lines span from here up to 43 + 720.
						int leftHorzLinePos = (int)(Height - downHorzLineNum * nStepH - horzMargin);
						for (float y = Height - horzMargin; y > 0 && counter <= downHorzLineNum; y -= nStepH)
						{								
							if (counter % 5 == 0)
							{
								eContentBuilder.SetLineWidth(1.5f);
							}
							else
							{
								eContentBuilder.SetLineWidth(0.5f);
							}
							++counter; 
							eContentBuilder.MoveTo(horzMargin, y);
							eContentBuilder.LineTo(nStepCountW * nStepH + horzMargin, y);
							eContentBuilder.Stroke();
						}
						counter = 0;
						eContentBuilder.SetStrokeRGB(BBColor.LightGreen);
						for (float x = horzMargin; x <= Width - 30 && counter <= nStepCountW; x += nStepH)
						{
							if (counter % 5 == 0)
							{
								eContentBuilder.SetLineWidth(1.5f);
							}
							else
							{
								eContentBuilder.SetLineWidth(0.5f);
							}
							++counter;
							eContentBuilder.MoveTo(x, leftHorzLinePos);
							eContentBuilder.LineTo(x, downHorzLineNum * nStepH + leftHorzLinePos);
							eContentBuilder.Stroke();
						}							
						break;
					}

					#endregion

					#region Notebook
					case PageStyleEnum.NoteBook1:

						eContentBuilder.SetStrokeRGB(BBColor.LightBlue);
						// The first rule sits 72 pt below the top, with rules every 22.5 pt after
						// that. The red margin line below is at x = 72.
						for (float i = (this.Height - 72.0F); i > 0; i -= 22.5f)
						{
							eContentBuilder.MoveTo(0.0F, i);
							eContentBuilder.LineTo(this.Width, i);
							eContentBuilder.Stroke();
						}
						eContentBuilder.SetStrokeRGB(BBColor.Red);
						eContentBuilder.MoveTo(72, this.Height);
						eContentBuilder.LineTo(72, 0);
						eContentBuilder.Stroke();
						break;
					#endregion
					#region Image
					case PageStyleEnum.Image:
						// built image resource first.
						new PDFImage(this, pPDFBmp, RES_KEY_XOBJECT_IMAGE, pImageType, false);

						// then content stream
						eContentBuilder.TransformMatrix(new BBMatrix(Width, 0, 0, Height, 0, 0));
						eContentBuilder.Do(RES_KEY_XOBJECT_IMAGE);

						break;
					#endregion
				}

				PDFStream eContentStream = new PDFStream();
				eContentStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
				eContentStream.Compress(m_oDoc, eContentBuilder);

				m_oDict[KEY_CONTENTS] = m_oDoc.Add(eContentStream).GetXRefPtr();
			}
			catch (Exception Exc)
			{
				PDFUtil.Report.Err(Exc);
			}
		}

		/// <summary>
		/// Draws two families of diagonal lines, each clipped to the page box, plus vertical lines
		/// every half step. The constant is √3, so each diagonal family repeats every pStep/√3
		/// vertically. For example, a 36 pt step gives about 20.78 pt.
		/// </summary>
		private void BuildIsometricGrid(PDFContentBuilder pPCB, float pStep)
		{
			const float cosIsometricAngle = 1.7320508075688772935274463415059f;
			float isometricStepY = pStep / cosIsometricAngle;

			float nMoveCount = Width / cosIsometricAngle;

			pPCB.SetStrokeRGB(BBColor.LightBlue);

			BBRectangleF iBoxF = new BBRectangleF(0, 0, this.Width, this.Height);
			// Starts high enough above the page that the diagonals still cross the left part of
			// the page once they have moved down by the page width divided by √3.
			float y = this.Height + (float)Math.Ceiling(nMoveCount / isometricStepY) * isometricStepY;
			float yTop = y;

			float xLeft = -nMoveCount;
			float xCenter = 0;
			float bBL = y - isometricStepY;
			float yBL = bBL - nMoveCount;
			float stepVert = pStep / 2;
			// The loop runs until y passes -nMoveCount, so the lowest diagonals still reach the
			// bottom-right corner.
			while (y > xLeft)
			{
				if (GraphicUtil.ClipLine(iBoxF, new BBPointF(0, y), new BBPointF(xCenter, yTop), out var p1, out var p2))
				{
					pPCB.MoveTo(p1);
					pPCB.LineTo(p2);
					pPCB.Stroke();
				}

				if (GraphicUtil.ClipLine(iBoxF, new BBPointF(0, bBL), new BBPointF(this.Width, yBL), out var p3, out var p4))
				{
					pPCB.MoveTo(p3);
					pPCB.LineTo(p4);
					pPCB.Stroke();
				}
				xCenter += pStep;
				bBL -= isometricStepY;
				yBL -= isometricStepY;
				y -= isometricStepY;
			}

			// Vertical lines sit every pStep/2 and stop before the right edge.
			for (float pos = stepVert; pos < Width; pos += (stepVert))
			{
				pPCB.MoveTo(pos, 0);
				pPCB.LineTo(pos, Height);
				pPCB.Stroke();
			}
		}
		#endregion

		#region Content Load - Text Data

		public bool IsTextLoaded => m_bTextLoaded;

		/// <summary>
		/// Loads the text data for this page (if applicable).
		/// </summary>
		/// <returns>True if the page already had text data or the text data was successfully loaded. False is returned if this was an operation that needed to wait for other document access (like printing) or was canceled.</returns>
		public bool LoadText()
        {
			var task = LoadTextAsync();
			task.Wait();
			return task.Result;
        }

		/// <summary>
		/// Loads the text data for this page (if applicable) on a thread and returns immediately.
		/// </summary>
		/// <returns>True if the page already had text data or the text data or the text data was successfully loaded. False is returned if this was an operation that needed to wait for other document access (like printing) or was canceled.</returns>
		public Task<bool> LoadTextAsync()
		{
			lock (_textLoadingSyncRoot)
			{
				if (_textLoadingTask is null || (_textLoadingTask.IsCompleted && (_textLoadingTask.Status != TaskStatus.RanToCompletion || !_textLoadingTask.Result)))
				{
					_textLoadingTask = Task.Run(() => LoadText(PDFTextData.TextDataModeEnum.Generic, false, -1));
				}
				return _textLoadingTask;
			}
		}

		/// <summary>
		/// Loads the text data for this page (if applicable).
		/// </summary>
		/// <param name="pTextDataMode">The type of text data to load.</param>
		/// <param name="pAllowGenericSwitch">This will reload text data if it currently has a different mode than the mode being requested.</param>
		/// <param name="pProgressId">The id of the thumbnail progress to use while loading the text data.</param>
		/// <returns>True if the page already had text data or the text data was successfully loaded. False is returned if this was an operation that needed to wait for other document access (like printing) or was canceled.</returns>
		internal bool LoadText(PDFTextData.TextDataModeEnum pTextDataMode, bool pAllowGenericSwitch, int pProgressId)
		{
			if (!m_oDoc.IsBusy)
			{
				if (!m_bTextLoaded || ((m_oTextData.Mode != pTextDataMode) && (pAllowGenericSwitch || pTextDataMode == PDFTextData.TextDataModeEnum.Edit)))
				{
                    try
                    {
                        m_oDoc.EnterReadLock();
                        EnterWriteLock();
						m_bTextLoaded = false;
						LoadPage(-1);
						// Switching modes passes the old data to the new instance. The same mode,
						// or no earlier data, starts fresh.
						if (m_oTextData != null && pTextDataMode != m_oTextData.Mode)
							m_oTextData = new PDFTextData(this, pTextDataMode, m_oTextData);
						else
							m_oTextData = new PDFTextData(this, pTextDataMode);
						switch (pTextDataMode)
						{
							case PDFTextData.TextDataModeEnum.Generic:
								m_bTextLoaded = m_oTextData.Parse(m_oPageContentStream);
								break;
							case PDFTextData.TextDataModeEnum.Edit:
								m_bTextLoaded = m_oTextData.BuildEditCleanser(this, ContentStreamList, pProgressId);
								break;
							case PDFTextData.TextDataModeEnum.Positioning:
								m_bTextLoaded = m_oTextData.BuildPositioningCleanser(this, ContentStreamList, pProgressId);
								break;
						}
						if (!m_bTextLoaded)
							m_oTextData = null;
						else
							m_oTextData.Finish();
					}
					finally
					{
						ExitWriteLock();
						m_oDoc.ExitReadLock();
					}
					// The loaded event fires after both locks are released.
					if (m_bTextLoaded)
						m_oDoc.Documents.DoPageTextDataLoaded(this, m_oTextData);
                }
			}

			return m_bTextLoaded;
		}

		/// <summary>
		/// Takes the document write lock, not the read lock that LoadText uses, and only parses
		/// once per page.
		/// </summary>
		internal bool LoadVector()
		{
            if (!m_bVectorLoaded)
			{
                try
                {
				    m_oDoc.EnterWriteLock();
                    EnterWriteLock();
					m_bVectorLoaded = false;
					LoadPage(-1);
					m_oVectorData = new PDFVectorData(this);
					m_bVectorLoaded = m_oVectorData.Parse(m_oPageContentStream);
				}
				finally
				{
                    ExitWriteLock();
                    m_oDoc.ExitWriteLock();
                }
			}

			return m_bVectorLoaded;
		}

		/// <summary>
		/// The line segments of the page content, mapped through pTransform. Segments outside
		/// pClipBounds (in the transformed space; an empty rectangle clips nothing) or smaller
		/// than pMinSize in both directions (zero or less keeps all) are left out.
		/// </summary>
		public PDFVectorLineSegments GetVectorLineSegments(BBMatrix pTransform, BBRectangleF pClipBounds, float pMinSize)
		{
			var lineSegments = new PDFVectorLineSegments();
			try
			{
				m_oDoc.EnterWriteLock();
				EnterWriteLock();
				LoadPage(-1);
				if (m_oPageContentStream != null)
				{
					lineSegments.Parse(m_oPageContentStream, pTransform.Clone(), pClipBounds, pMinSize);
				}
			}
			finally
			{
				ExitWriteLock();
				m_oDoc.ExitWriteLock();
			}

			return lineSegments;
		}

		/// <summary>
		/// Maps page content onto the page as displayed at scale 1 (crop box, rotation and user
		/// unit applied, as the page is drawn). With autoAlign the origin is the top-left corner
		/// and y grows down, the space the auto-alignment matcher reads; otherwise the origin is
		/// the bottom-left corner and y grows up.
		/// </summary>
		public BBMatrix GetPageTransform(bool autoAlign)
		{
			var transform = BBMatrix.Identity;
			transform.Translate(Width / 2.0f, Height / 2.0f);
			transform.Rotate(m_iRotation);
			transform.Scale(1, -1);
			transform.Translate(-m_rCropBox.X - m_rCropBox.Width / 2.0f, -m_rCropBox.Y - m_rCropBox.Height / 2.0f);
			transform.Scale(UserUnit, UserUnit);
			if (!autoAlign)
			{
				transform.MultiplyAppend(new BBMatrix(1, 0, 0, -1, 0, Height));
			}
			return transform;
		}

		#endregion

		#region Content Load - Fonts

		/// <summary>
		/// Holds the document and page write locks throughout. It loads the page resources if
		/// needed, then every page font, then fonts of nested form XObjects. It always returns
		/// true, and exceptions propagate after the locks are released.
		/// </summary>
		public bool LoadFonts(bool pDelayLoad, bool pSkipLoadToUnicode = false)
		{
			try
			{
			    m_oDoc.EnterWriteLock();
                EnterWriteLock();

				// Always load the page first.
                if (!m_bLoaded)
				{
				    m_bLoaded = true;
				    LoadResources();
				}

			    PDFDictionary resFontDict = this.GetResources(RES_KEY_FONT);
			    if (resFontDict is not null)
			    {
			        // Iterates a copy of the keys so that loading fonts cannot disturb the
			        // enumeration.
			        List<string> resFontKeys = new List<string>(resFontDict.GetKeys());

			        foreach (string pResNameKey in resFontKeys)
			        {
						m_oDoc.FontCatalog.Load(this, pResNameKey, pDelayLoad, pSkipLoadToUnicode);
			        }
			    }

				// Now visit all XObjects to find any fonts they require that the page doesn't support.
				HashSet<PDFXRefPtr> visited = new HashSet<PDFXRefPtr>();
				LoadFormXObjectFonts(this, ref visited, pDelayLoad);
			}
			finally
            {
				ExitWriteLock();
                m_oDoc.ExitWriteLock();
            }

			return true;
		}

		/// <summary>
		/// Searches through a DocObject's XObject resource dictionary recursively to find
		/// fonts needed by forms.
		/// </summary>
		/// <param name="pParent"></param>
		/// <param name="pVisited"></param>
		/// <param name="pDelayLoad"></param>
		private void LoadFormXObjectFonts(DocObject pParent, ref HashSet<PDFXRefPtr> pVisited, bool pDelayLoad)
		{
			// Get the XObjects associated with the DocObject.
			PDFDictionary xobjDict = pParent.GetResources(RES_KEY_XOBJECT);
			if (xobjDict is null)
			{
				return;
			}

			foreach (string key in xobjDict.GetKeys())
			{
				PDFXRefPtr xobjPtr = xobjDict[key] as PDFXRefPtr;
				PDFStream xobj = null;
				if (xobjPtr is not null)
				{
					xobj = m_oDoc.GetXRefItem(xobjPtr) as PDFStream;
				}

				// Grab the stream if the XObject is a full object, if
				// it's inline, we can skip it..
				if (xobj is not null)
				{
					// Prevent circular reference loops.
					if (!pVisited.Contains(xobj.PDFXRefPtr))
					{
						pVisited.Add(xobj.PDFXRefPtr);

						// Grab the Subtype, if its a form,
						if (xobj["Subtype"] is PDFName &&
							(xobj["Subtype"] as PDFName).Value == RES_KEY_XOBJECT_FORM)
						{
							FormObject form = new FormObject(pParent, xobj);
							form.LoadResources();

							// If the form references its own resource dictionary instead
							// of our page's, we have to iterate it separately.
							if (!form.IsResourcesInherited)
							{
								// Load any new fonts used by the form.
								PDFDictionary resFontDict = form.GetResources(RES_KEY_FONT);
								if (resFontDict is not null)
								{
									foreach (string pResNameKey in resFontDict.GetKeys())
									{
										m_oDoc.FontCatalog.Load(form, pResNameKey, pDelayLoad, false);
									}
								}

								// Now go recursive to find any sub forms that need 
								// fonts loaded.
								LoadFormXObjectFonts(form, ref pVisited, pDelayLoad);
							}
						}
					}
				}
			}
		}
		#endregion

		#region Methods - Page Numbering

		/// <summary>
		/// The cached label depends on the index, so it is looked up again after a move.
		/// </summary>
		internal void SetIndex(int pIndex)
		{
			m_iIndex = pIndex;
			m_bCachedLabelTried = false;
		}

		/// <summary>
		/// The dictionary is marked edited only when the parent actually changes.
		/// </summary>
		internal void SetParent(PDFPages pages)
		{
			if (!ReferenceEquals(m_oParent, pages))
			{
				m_oDoc.Edit(PDFXRefPtr);
				m_oParent = pages;
				m_oDict[KEY_PARENT] = pages.PDFXRefPtr;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// The XRef key of the page.
		/// </summary>
		public string AnalyticsKey => PDFXRefPtr?.Index.ToString() ?? "";

		public int Index
		{
			get { return m_iIndex; }
		}

		/// <summary>
		/// With no label and pForceLabel set, returns the 1-based page number, for example "3" for
		/// index 2.
		/// </summary>
		public string PageLabel(bool pForceLabel)
		{
			if (!m_bCachedLabelTried)
			{
				m_sCachedLabel = m_oDoc.DocCatalog.GetPageLabel(m_iIndex);
				m_bCachedLabelTried = true;
			}

			if (m_sCachedLabel == null &  pForceLabel)
			{
				return (m_iIndex + 1).ToString();
			}

			return m_sCachedLabel;
		}

		public string PageLabel(string pPrependNoLabel)
		{
			if (!m_bCachedLabelTried)
			{
				m_sCachedLabel = m_oDoc.DocCatalog.GetPageLabel(m_iIndex);
				m_bCachedLabelTried = true;
			}

			if (m_sCachedLabel == null)
			{
				return pPrependNoLabel + (m_iIndex + 1).ToString();
			}

			return m_sCachedLabel;
		}

		/// <summary>
		/// Always returns the localized word for page plus the 1-based number, with the label
		/// appended after " - " only when one exists.
		/// </summary>
		public string PageLabel()
		{
			if (!m_bCachedLabelTried)
			{
				m_sCachedLabel = m_oDoc.DocCatalog.GetPageLabel(m_iIndex);
				m_bCachedLabelTried = true;
			}

			StringBuilder eSB = new StringBuilder();
			eSB.Append(Properties.Resources.StrPage);
			eSB.Append(' ');
			eSB.Append(m_iIndex + 1);
			if (m_sCachedLabel != null)
			{
				eSB.Append(" - ");
				eSB.Append(m_sCachedLabel);
			}
			return eSB.ToString();
		}

		public bool Loaded
		{
			get { return m_bLoaded; }
		}

		public PageAnnotations Annotations
		{
			get { return m_oAnnotations; }
		}

        public bool MonoImageBasedContent
        {
            get { return m_bImageBasedContent; }
        }

		/// <summary>
		/// Only images larger than 300 pt in both dimensions count toward the total. Once the flag
		/// is set it stays set. For a 612 x 792 page the threshold is 0.65 * 484704 ≈ 315058, so a
		/// single 600 x 600 image (360000) sets it.
		/// </summary>
		internal void CheckMonoImageBased(BBRectangleF pImageRect)
		{
			if (!m_bImageBasedContent)
			{
				if ((pImageRect.Width > 300f) && (pImageRect.Height > 300f))
				{
					// Work out ratios of the image to see if it's taking up most of the page.
					m_fSumImageArea += pImageRect.Width * pImageRect.Height;
					m_bImageBasedContent = m_fSumImageArea > (Height * Width * 0.65f);
				}
			}
		}

		public PDFTextData TextData
		{
			// Blocks until the text has loaded. It returns null if the document is busy or the
			// load failed.
			get { return LoadText() ? m_oTextData : null; }
		}

		/// <summary>
		/// Returns whatever is cached without loading, so the result can be null.
		/// </summary>
		public PDFTextData TryGetTextData()
		{
			return m_oTextData;
		}

		public PDFVectorData VectorData => LoadVector() ? m_oVectorData : null;

        public SnapData SnapData
		{
			get { return m_oSnapData; }
		}

		#endregion
	}
}
