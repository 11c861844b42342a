/*
 * Turns a PDF content stream into three kinds of output. Parse builds a PDFContent command list
 * for pages, forms, annotations, Type3 glyphs and pattern cells; ParseText passes shown strings
 * with their text state to a PDFTextData; ParseVector passes painted paths to an APDFVectorData.
 * Each loop loads the data stream and keeps operand tokens in a fixed array. It dispatches short
 * tokens through ToIntBin4, reading operands backwards from the array, and releases the stream in
 * finally. Form XObjects recurse through a new PDFContentParse that shares a set of in-progress
 * form references to stop loops. At Q, TryReducePushPop may fold a small q...Q block into fewer
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.Measurement.Vector;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphics
{
	/// <summary>
	/// This is the class that parse the Content stream in order to create
	/// meaningful instruction that will later constitute what is represented in the PDF Document.
	/// </summary>
	public class PDFContentParse
	{
		/// <summary>
		/// Timer keys for PDFUtil.Report; ParsePage times itself under the page key, and
		/// ParseAnnotation uses the form key.
		/// </summary>
		private const string TIMER_PARSE_FORM = "ParseForm";
		private const string TIMER_PARSE_PAGE = "ParsePage";
		private const string TIMER_PARSE_COMMAND = "Parse.Command";

		/// <summary>
		/// Holds the command count seen by the last TryReduceClip call. Parse resets it to -10 each
		/// time, and -10 can never equal a command count minus two, so the first clip of a parse is
		/// never merged with anything.
		/// </summary>
		private int _lastClipIndex = -10;
		/// <summary>
		/// Set by GetToken through its ref parameter once the stream has no more tokens. Every loop
		/// tests it before reading, and the clip-skip loop in Parse tests it too, so a stream that
		/// ends inside a skipped block ends the parse.
		/// </summary>
		private bool _parseComplete;

		/// <summary>
		/// Copied from the content stream at construction; _page may be null, and every page call
		/// below checks for that first.
		/// </summary>
		private Document _doc;
		private Page _page;
		private DocObject _docObject;
		private PDFContentStream _contentStream;

		/// <summary>
		/// Lives as long as the parser instance, so patterns built by scn/SCN and the logs written
		/// by sh and plain color operators carry over between Parse calls on the same object.
		/// </summary>
		private PatternCache _patternCache;

		/// <summary>
		/// Resolves possibly indirect entries such as BBox, ExtGState values and pattern data;
		/// every resource lookup in Parse goes through it.
		/// </summary>
		private IXRefPtrResolver _ptrResolver
		{
			get { return _doc; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="streams">The PDF content stream.</param>
		public PDFContentParse(PDFContentStream streams)
		{
			// All state comes from the supplied stream, and the pattern cache starts empty, so the
			// first use of each pattern name builds that pattern.
			_contentStream = streams;
			_doc = _contentStream.Document;
			_page = _contentStream.Page;
			_docObject = _contentStream.DocObject;

			_patternCache = new PatternCache();
		}

		/// <summary>
		/// Parse the Page contents of the PDF content stream
		/// </summary>
		public bool ParsePage(PDFContent pContent, IDocumentProgressUpdate pProgressUpdate, BBRectangleF pClipRect, CancellationToken cancel)
		{
			// A document still waiting for a password is not parsed at all: false is returned
			// before the timer starts or the content is initialized.
			if (_doc.PromptForPassword)
			{
				return false;
			}

			PDFUtil.Report.TimerStart(TIMER_PARSE_PAGE);

			Stopwatch sw = Stopwatch.StartNew();

			//Creates an instruction buffer
			pContent.Initialize(_contentStream, true, 1024);
			// The page clip comes from the caller, while forms and annotations take theirs from
			// their BBox or Rect instead.
			pContent.BaseClipRect = pClipRect;

			AColorSpace baseFillColorSpace = null;
			AColorSpace baseStrokeColorSpace = null;
			// The page object's group settings may supply starting color spaces; any that stay
			// null make Parse fall back to DeviceGray.
			PDFContentStream.InitializeFromGroup(pContent, _docObject, ref baseFillColorSpace, ref baseStrokeColorSpace);

			// Parse returns the number of operators handled, 0 when there is no data to read, or
			// -1 when it stops for cancellation.
			int commandCount = Parse(pProgressUpdate, cancel, pContent, baseFillColorSpace, baseStrokeColorSpace);

			sw.Stop();
			PDFUtil.Report.TimerEnd(TIMER_PARSE_PAGE, commandCount.ToString());

			// LoadTime is wall time in milliseconds for the whole call, group setup included, not
			// just the token loop.
			pContent.LoadTime = sw.ElapsedMilliseconds;

			// Returns false for a cancelled parse; the commands added before cancellation stay in
			// pContent.
			if (cancel.IsCancellationRequested || commandCount < 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Parse the Form contents.
		/// </summary>
		/// <param name="cancel">Cancel Token.</param>
		internal void ParseForm(PDFContent pContent, FormObject pFormObject, CancellationToken cancel)
		{
			BBRectangleF formBounds;
			// Parses at identity and discards the bounds; passing null makes Parse start a fresh
			// loop-detection set.
			ParseForm(pContent, pFormObject, BBMatrix.Identity, cancel, out formBounds, null);
		}

		/// <summary>
		/// Parse the Form contents using a transformation matrix
		/// </summary>
		internal void ParseForm(PDFContent pContent, FormObject pFormObject,
			BBMatrix pCtm, CancellationToken cancel)
		{
			// Delegates to the main overload with the caller's CTM and a fresh loop-detection set;
			// the computed bounds are discarded.
			BBRectangleF formBounds;
			ParseForm(pContent, pFormObject, pCtm, cancel, out formBounds);
		}

		/// <summary>
		/// Parse the Form contents using a transformation matrix
		/// </summary>
		internal void ParseForm(PDFContent pContent, FormObject pFormObject, 
			BBMatrix pCtm, CancellationToken cancel, out BBRectangleF bounds,
			HashSet<PDFXRefPtr> parentFormPtrs = null)
		{
			pContent.Initialize(_contentStream, true, 32);

			// The form is wrapped in a full-clone PushGS and its Matrix is emitted as a CGMatrix
			// inside it, so the PopGS added after parsing restores the caller's state and matrix
			// together.
			pContent.CommandList.Add(new GCommand(GCommandEnum.PushGS, GSCloneEnum.Full));
			BBMatrix formMatrix = pFormObject.Matrix;
			pContent.CommandList.Add(new GCommand(GCommandEnum.CGMatrix, formMatrix, true));

			// newCTM is the caller's CTM combined with the form matrix; Parse tracks it for image
			// and clip bounds and hands it to nested forms.
			BBMatrix newCTM = pCtm * formMatrix;

			PDFArray bboxArray = _ptrResolver.GetXRefItem(pFormObject.PDFDict["BBox"]) as PDFArray;

			// Without a BBox, bounds stays BBRectangleF.NotActuallyInfinite and no clip command is
			// added.
			bounds = BBRectangleF.NotActuallyInfinite;

			if (bboxArray != null)
			{
				// The BBox is in form space. Because one point array is transformed twice in
				// place, it becomes the base clip after the form matrix only, and the out bounds
				// after both the form matrix and the caller's CTM.
				bounds = PDFRectangle.ArrayToRectangleF(_ptrResolver, bboxArray);
				
				//setup the form bbox for clipRect
				var boundsPoints = PDFRectangle.RectangleFToPointFArray(bounds);
				GraphicUtil.TransformPoints(formMatrix, boundsPoints);
				pContent.BaseClipRect = GraphicUtil.FindBoundingBoxPoints(boundsPoints);
                // A BBox covering NotActuallyInfinite needs no clip. Otherwise a nonzero clip
                // followed by a NoopRect of the BBox limits drawing to it, the same clip-then-path
                // order that W followed by n produces in Parse.
                if (!bounds.Contains(BBRectangleF.NotActuallyInfinite))
				{
					pContent.CommandList.Add(new GCommand(GCommandEnum.ClipNonZeroWinding));
					pContent.CommandList.Add(new GCommandBound(GCommandEnum.NoopRect, bounds, bounds));
				}

				// The corners, already under the form matrix, are transformed again by pCtm before
				// their bounding box is taken, so a rotated form reports the axis-aligned box
				// around its rotated BBox.
				GraphicUtil.TransformPoints(pCtm, boundsPoints);
				bounds = GraphicUtil.FindBoundingBoxPoints(boundsPoints);
			}

			AColorSpace baseFillColorSpace = null;
			AColorSpace baseStrokeColorSpace = null;
			// The form's own group settings, not the page's, supply its starting color spaces.
			PDFContentStream.InitializeFromGroup(pContent, pFormObject, ref baseFillColorSpace, ref baseStrokeColorSpace);

			// parentFormPtrs is passed on, so a form that draws itself directly or through another
			// form is caught by the Do handler; pIsType3 is false here.
			this.Parse(null, cancel, pContent, baseFillColorSpace, baseStrokeColorSpace, newCTM, false, parentFormPtrs);

			// Closes the PushGS opened above and is added even when Parse returned -1, so the push
			// and pop stay paired in the command list.
			pContent.CommandList.Add(new GCommand(GCommandEnum.PopGS));
		}

		/// <summary>
		/// Parse the Annotation contents.
		/// </summary>
		/// <param name="cancel">Cancel Token.</param>
		public void ParseAnnotation(PDFContent pContent, DradeZa.Annotations.Annotation pAnnotation, FormObject pFormObject, CancellationToken cancel)
		{
			// Uses the form timer key. Unlike ParseForm, the annotation content is not wrapped in
			// PushGS/PopGS or a form matrix here.
			PDFUtil.Report.TimerStart(TIMER_PARSE_FORM);

			//Creates an instruction buffer
			pContent.Initialize(_contentStream, false, 32);
			// The annotation's Rect is the clip fallback; a BBox on the appearance form replaces
			// it untransformed, since no form matrix is applied here.
			pContent.BaseClipRect = pAnnotation.Rect;
			PDFArray bboxArray = _ptrResolver.GetXRefItem(pFormObject.PDFDict["BBox"]) as PDFArray;
			if (bboxArray != null)
			{
				pContent.BaseClipRect = PDFRectangle.ArrayToRectangleF(_ptrResolver, bboxArray);
			}

			AColorSpace baseFillColorSpace = null;
			AColorSpace baseStrokeColorSpace = null;
			PDFContentStream.InitializeFromGroup(pContent, pFormObject, ref baseFillColorSpace, ref baseStrokeColorSpace);

			// Runs at identity with no progress reporting; the result goes only to the timer, so
			// cancellation is not reported to the caller.
			int commandCount = Parse(null, cancel, pContent, baseFillColorSpace, baseStrokeColorSpace);

			PDFUtil.Report.TimerEnd(TIMER_PARSE_FORM, commandCount.ToString());
		}

		/// <summary>
		/// Parse the Type3 into a Content Stream
		/// </summary>
		/// <param name="cancel">Cancel Token.</param>
		internal void ParseType3(PDFContent pContent, BBMatrix pMatrix, CancellationToken cancel)
		{
			//Creates an instruction buffer
			pContent.Initialize(_contentStream, false, 32);

			//check if gscloneenum.full or .text
			bool textInType3 = _docObject.ContainsText;
			// The push kind depends on whether the glyph's DocObject contains text.
			if (textInType3)
			{
				pContent.CommandList.Add(new GCommand(GCommandEnum.PushGS, GSCloneEnum.FullwText));
			}
			else
			{
				pContent.CommandList.Add(new GCommand(GCommandEnum.PushGS, GSCloneEnum.Full));
			}
			// pMatrix from the caller is emitted as a CGMatrix inside the pushed state, so it
			// applies only to this glyph's commands.
			pContent.CommandList.Add(new GCommand(GCommandEnum.CGMatrix, pMatrix, true));
			
			//hopefully we can use the default color spaces.
			Parse(null, cancel, pContent, null, null, BBMatrix.Identity, true);

			// Parse has run with null color spaces, so both defaulted to DeviceGray, and with
			// pIsType3 set, so a d1 switched off later color operators. A FullwText push is
			// matched by PopText before PopGS, unwinding in reverse order.
			if (textInType3)
			{
				pContent.CommandList.Add(new GCommand(GCommandEnum.PopText));
			}

			pContent.CommandList.Add(new GCommand(GCommandEnum.PopGS));
		}

		/// <summary>
		/// Parse the pattern cell into a Content Stream
		/// </summary>
		/// <param name="cancel">Cancel Token.</param>
		internal void ParsePatternCell(PDFContent pContent, CSPattern pCSPattern, CancellationToken cancel)
		{
			//Creates an instruction buffer
			pContent.Initialize(_contentStream, false, 32);

			// BaseColorType decides the starting color. For Fill and for Stroke alike, both stroke
			// and fill are set to BaseColor, while None only pushes the state.
			switch (pCSPattern.BaseColorType)
			{
				case CSPattern.BaseColorTypeEnu.None:
					pContent.CommandList.Add(new GCommand(GCommandEnum.PushGS, GSCloneEnum.Full));
					break;
				case CSPattern.BaseColorTypeEnu.Fill:
					pContent.CommandList.Add(new GCommand(GCommandEnum.PushGS, GSCloneEnum.Full));
					pContent.CommandList.Add(new GCommand(GCommandEnum.StrokeColor, pCSPattern.BaseColor));
					pContent.CommandList.Add(new GCommand(GCommandEnum.FillColor, pCSPattern.BaseColor));
					break;
				case CSPattern.BaseColorTypeEnu.Stroke:
					pContent.CommandList.Add(new GCommand(GCommandEnum.PushGS, GSCloneEnum.Full));
					pContent.CommandList.Add(new GCommand(GCommandEnum.StrokeColor, pCSPattern.BaseColor));
					pContent.CommandList.Add(new GCommand(GCommandEnum.FillColor, pCSPattern.BaseColor));
					break;

			}


			// True only for tiling patterns whose PaintType is ColoredPattern2. Parse starts with
			// type3FirstGlyphFound set from it, so every color operator inside the cell is ignored
			// and the base color set above stays in force.
			bool checkType2 = pCSPattern.Pattern is PatternTiling && 
				((PatternTiling)pCSPattern.Pattern).PaintType == PatternTiling.PatternType.ColoredPattern2;

			//hopefully we can use the default color spaces.
			this.Parse(null, cancel, pContent, pCSPattern.FillSpace, pCSPattern.StrokeSpace, BBMatrix.Identity, false, null, checkType2);
				
			// Closes the state opened in the switch above after all of the cell's commands.
			pContent.CommandList.Add(new GCommand(GCommandEnum.PopGS));
		}

		/// <summary>
		/// Parse the commands in a Content Stream
		/// </summary>
		private int Parse(IDocumentProgressUpdate pProgressUpdate, CancellationToken cancel, PDFContent parsedContent,
			AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
		{
			// Short form used by pages and annotations: identity CTM, not a Type3 glyph, a fresh
			// loop set and no pattern-paint suppression.
			return Parse(pProgressUpdate, cancel, parsedContent, pDefaultStrockCS, pDefaultFillCS, BBMatrix.Identity, false, null, false);
		}

		/// <summary>
		/// Parse the commands in a Content Stream with transformation matrix
		/// </summary>
		private int Parse(IDocumentProgressUpdate pProgressUpdate, CancellationToken cancel, PDFContent parsedContent,
			AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS,
			BBMatrix pCtm, bool pIsType3,
			HashSet<PDFXRefPtr> parentFormPtrs = null,
			bool pPatternPaintType2 = false)
		{
			// Returns -1 on cancellation, 0 when the object has no data stream or it fails to
			// load, and otherwise the count of operators handled. BeginParse is called before any
			// of these checks.
			_contentStream.BeginParse();

			if (cancel.IsCancellationRequested)
			{
				return -1;
			}

			// A missing or unloadable stream gives 0 unless cancellation was requested by then,
			// which gives -1; nothing is released here because nothing was loaded.
			if (!_contentStream.HasDataStream() || !_contentStream.DataStreamLoad(cancel))
			{
				if (!cancel.IsCancellationRequested)
				{
					return 0;
				}
				return -1;
			}


			// Counts operator tokens that reach the switch, including ignored operators and ones
			// whose handler threw; it sets the progress update rate and is the normal return
			// value.
			int tokenCount = 0;
			IColorspaceFactory defaultCSFactory = PDFFactory.Internal.GetColorSpaceFactory();
			
			// The working graphics state writes into the same command list. Missing defaults
			// become DeviceGray, so a sc with no prior cs still has a one-component space to read.
			BuildGraphicsStates gsParameters 
				= new BuildGraphicsStates(parsedContent.CommandList, 
				pDefaultStrockCS != null ? 
				pDefaultStrockCS : defaultCSFactory.CreateDeviceGray(),
				pDefaultFillCS != null ?
				pDefaultFillCS : defaultCSFactory.CreateDeviceGray());

			//Create a Graphics State Save Stack
			Stack<BuildGraphicsStates> gsStack = new Stack<BuildGraphicsStates>(32);

			//Create an optional content state Stack
			Stack<IOCGroup> ocmStack = new Stack<IOCGroup>();

			//Create a PDFPath Builder
			PDFPathBuilder pathBuilder = new PDFPathBuilder();

			//Create a CTM save Stack
			Stack<BBMatrix> ctmStack = new Stack<BBMatrix>(64);
			// Pushed in step with gsStack and ctmStack by q. Each entry is the command count at
			// that q, which TryReducePushPop uses as the start of the block it may fold.
			Stack<int> ctmParsedContentIndexStack = new Stack<int>(64);

			//Create a Forms cache
			Dictionary<string, PDFContent> preParsedForms = new Dictionary<string, PDFContent>();

			//Text flag when inside a BT/ET
			int textMatrixNestingCnt = 0;

			// Reset because the same instance can parse again, and an index left from an earlier
			// list could otherwise match a position in the new one.
			_lastClipIndex = -10;

			// Operands pile up here until an operator arrives; tokenBlockCnt is their count and
			// operators read tokens[tokenBlockCnt - 1] as the last operand. For 2 0 0 2 10 20 cm,
			// tokens[0] to tokens[5] hold the six numbers in order. The array has room for 64
			// operands.
			int tokenBlockCnt = 0;
			PDFBlock[] tokens = new PDFBlock[64];

			if (cancel.IsCancellationRequested)
			{
				_contentStream.DataStreamRelease();
				return -1;
			}

			// While true, every color-setting operator is ignored. It starts true for
			// ColoredPattern2 pattern cells and becomes true at d1 inside a Type3 glyph.
			bool type3FirstGlyphFound = pPatternPaintType2;

			//set when a clip operator is found without a current path,
			//the following 'n' then skips the clipped block
			bool emptyClipFound = false;

			//the preceeding code may have dropped the input parentFormPtrs so 
			//we check if we need to create it again.
			if (parentFormPtrs == null)
			{
				// The set is shared with nested form parses: each Parse adds the reference of the
				// object it reads and removes it in finally, so the set holds the chain of objects
				// currently being parsed.
				parentFormPtrs = new HashSet<PDFXRefPtr>();
			}
			parentFormPtrs.Add(_docObject.PDFXRefPtr);

			try
			{
				// Cleared here as well, since the field outlives any earlier parse on this
				// instance.
				_parseComplete = false;

				//Update the progress dialog if we have one
				if (pProgressUpdate != null)
				{
					// Progress is measured in stream positions: initialized with the stream
					// length, then updated from Position once here, every 256 operators, and again
					// in finally.
					pProgressUpdate.ProgressInitalize((int)_contentStream.Length);
				}
				if (pProgressUpdate != null)
				{
					pProgressUpdate.ProgressUpdateLoad((int)_contentStream.Position, true);
				}

				// Ways out: _parseComplete returns tokenCount, cancellation breaks to the return
				// of -1, and an exception escaping the per-operator catch lands in the outer
				// catch, after which tokenCount is returned.
				while (true)
				{
					if (_parseComplete)
					{
						return tokenCount;
					}

					//Get the next content stream token
					PDFBlock tokenBlock = _contentStream.GetToken(ref _parseComplete);
					// Empty tokens and tokens without data are skipped and never become operands.
					int tokenLength = tokenBlock.Count;
					if (tokenLength == 0)
					{
						continue;
					}
					if (tokenBlock.Data == null)
					{
						continue;
					}

					//this is to optimize the processing time of common tokens by using the ChArToIntBin function
					if (tokenLength > 3)
					{
						// Tokens longer than three bytes can never be an operator handled below,
						// so they go straight into the operand array.
						tokens[tokenBlockCnt++] = tokenBlock;
						continue;
                    }

					//Found operator token add a new instruction to the stream
                    try
					{
						// ToIntBin4 turns the operator bytes into the integer matched by the
						// cases. A short token that is no known operator, like 12 or /F1, reaches
						// the default case and is stored as an operand.
						int cmdKeyword = tokenBlock.ToIntBin4();
						switch (cmdKeyword)
						{
							case 119: //w line width
                                // Line-style operators take one operand, the last buffered token,
                                // and record it on gsParameters; TryReducePushPop later reads
                                // LineWidth from that state to rescale widths.
                                gsParameters.SetLineWidth(tokens[tokenBlockCnt - 1].ToFloat());
                               break;
							case 74: //J  line cap style
                                gsParameters.SetLineCap(tokens[tokenBlockCnt - 1].ToInt());
                                break;
							case 106: //j line join style
                                gsParameters.SetLineJoin(tokens[tokenBlockCnt - 1].ToInt());
                                break;
							case 77: //M miter limit
                                gsParameters.SetMiterLimit(tokens[tokenBlockCnt - 1].ToFloat());
                                break;
							case 100: //d line dash pattern
                                {
                                    // A dash makes the state need a full clone. The array is the
                                    // second-to-last operand and the phase the last; a one-element
                                    // array is doubled, so [3] 0 d becomes [3 3] with phase 0.
                                    gsParameters.GSCloneType = GSCloneEnum.Full;
                                    PDFArray dashArrayOuter = new PDFArray(new PDFBlockStream(tokens[tokenBlockCnt - 2]));
                                    int pLength = dashArrayOuter.Length;
                                    switch (pLength)
                                    {
                                        case 1:
                                            dashArrayOuter.Add(dashArrayOuter[0]);
                                            goto default;
                                        case 2:
                                            // Two elements whose off length is under 0.0001, as in
                                            // [5 0] 0 d, mean a solid line: an empty array with
                                            // phase 0 is emitted and DashPattern is left
                                            // unchanged.
                                            if ((dashArrayOuter[1] as PDFNumber).ValueFloat < .0001)
                                            {
                                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.DashPattern, new PDFArray(), 0.0f));
                                                break;
                                            }
                                            goto default;
                                        default:
                                            // An empty array, [] 0 d, clears DashPattern and emits
                                            // an empty pattern. Any element under 0.0001, zero and
                                            // negatives included, becomes 0.0001, so no dash or
                                            // gap has zero length.
                                            gsParameters.DashPattern = (dashArrayOuter.Length != 0);
                                            for (int i = 0; i < dashArrayOuter.Length; i++)
                                            {
                                                if ((dashArrayOuter[i] as PDFNumber).ValueFloat < .0001)
                                                {
                                                    dashArrayOuter[i] = new PDFNumberFloat(.0001f);
                                                }
                                            }
                                            float phase = tokens[tokenBlockCnt - 1].ToFloat();
                                            parsedContent.CommandList.Add(new GCommand(GCommandEnum.DashPattern, dashArrayOuter, phase));
                                            break;
                                    }
                                }
                                break;
							case 26483: //gs ExtGState
                                {
                                    int offset = 0;
                                    // The last operand names an ExtGState resource; a missing or
                                    // non-dictionary entry changes nothing.
                                    PDFName targetResource = PDFName.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref offset);
                                    PDFDictionary extGState = _ptrResolver.GetXRefItem(_docObject.GetResource("ExtGState", targetResource.Value)) as PDFDictionary;
                                    if (extGState == null)
                                    {
                                        break;
                                    }
                                    // Keys are applied in the order GetKeys returns them; null
                                    // values and unknown keys are skipped with continue.
                                    foreach (string key in extGState.GetKeys())
                                    {
                                        PDFObject val = extGState[key];
                                        if (val == null)
                                        {
                                            continue;
                                        }
                                        switch (key)
                                        {
                                            case "Type": //Must be 'ExtGState'
                                                continue;
                                            case "LW"://Settings from gs from this dict
                                                gsParameters.SetLineWidth(((PDFNumber)val).ValueFloat);
                                                break;
                                            case "LC"://Settings from gs from this dict
                                                gsParameters.SetLineCap(((PDFNumber)val).ValueInt);
                                                break;
                                            case "LJ"://Settings from gs from this dict
                                                gsParameters.SetLineJoin(((PDFNumber)val).ValueInt);
                                                break;
                                            case "ML"://Settings from gs from this dict
                                                gsParameters.SetMiterLimit(((PDFNumber)val).ValueFloat);
                                                break;
                                            case "D": //Settings from gs from this dict
                                                {
                                                    gsParameters.GSCloneType = GSCloneEnum.Full;
                                                    // D holds [dashArray phase], so [[2] 1] gives [2 2]
                                                    // with phase 1. Elements under 0.0001 are raised to
                                                    // 0.0001 as for d, but a zero off length is not
                                                    // turned into a solid line here.
                                                    PDFArray dashArrayDash = (PDFArray)val;
                                                    PDFArray innerDash = (PDFArray)dashArrayDash[0];
                                                    //Dash values in PDF are defined as x on y off. in graphics an odd number of dashes
                                                    //means y on x off so we need to add another element to the dash pattern to fix this.
                                                    if (innerDash.Length == 1)
                                                    {
                                                        innerDash.Add(innerDash[0]);
                                                    }
                                                    for (int i = 0; i < innerDash.Length; i++)
                                                    {
                                                        if ((innerDash[i] as PDFNumber).ValueFloat < .0001)
                                                        {
                                                            innerDash[i] = new PDFNumberFloat(.0001f);
                                                        }
                                                    }
                                                    float dashOffsetPhase = ((PDFNumber)dashArrayDash[1]).ValueFloat;
                                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.DashPattern, innerDash, dashOffsetPhase));
                                                }
                                                break;
                                            case "Font": //Settings from gs from this dict
                                                // A Font entry is only logged: it forces a full
                                                // clone but emits no font command.
                                                gsParameters.GSCloneType = GSCloneEnum.Full;
                                                PDFUtil.Report.Msg(@"Reactor\GraphicsState", "Found Font Entry");
                                                break;
                                            case "BM": //Settings from gs from this dict
                                                {
                                                    gsParameters.GSCloneType = GSCloneEnum.Full;

                                                    PDFName tmpBMVal = _ptrResolver.GetXRefItem(extGState["BM"]) as PDFName;
                                                    //Test for null does not work on Ptr types so the above cast is neccessary to access the type
                                                    if (tmpBMVal == null)
                                                    {
                                                        continue;
                                                    }

                                                    //turning on 'BM' triggers a limited draw mode on the Bmp renderer when used without
                                                    //supported modes, so we stop inserting them when we are certain it will be drawn correctly
                                                    //backdrop & source color are now handled in code.
                                                    if (tmpBMVal.Value != "Normal" && tmpBMVal.Value != "Compatible")
                                                    {
                                                        // Any blend mode other than Normal or Compatible
                                                        // turns on EnableBlending. The BlendMode command is
                                                        // emitted for every name through Enum.Parse, so a
                                                        // name with no BlendModeEnum member throws, is
                                                        // logged by the per-operator catch, and the
                                                        // remaining keys of this gs are skipped.
                                                        parsedContent.EnableBlending = true;
                                                    }

                                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.BlendMode, Enum.Parse(typeof(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum), tmpBMVal.Value)));

                                                    break;
                                                }
                                            case "SMask": //Settings from gs from this dict
                                                {
                                                    gsParameters.GSCloneType = GSCloneEnum.Full;
                                                    // SMask can be the name None, which emits
                                                    // ClearSMask, another name, which is only logged, or
                                                    // a dictionary, which emits BuildSMask with that
                                                    // dictionary and sets both EnableBlending and
                                                    // HasGSSMask.
                                                    PDFObject tmpSMaskVal = _ptrResolver.GetXRefItem(extGState["SMask"]);
                                                    PDFName sMaskName = tmpSMaskVal as PDFName;
                                                    if (sMaskName != null)
                                                    {
                                                        if (sMaskName.Value == "None")
                                                        {
                                                            parsedContent.CommandList.Add(new GCommand(GCommandEnum.ClearSMask));
                                                        }
                                                        else
                                                        {
                                                            PDFUtil.Report.Msg("GS", "SMask : " + tmpSMaskVal);
                                                        }
                                                        break;
                                                    }
                                                    PDFDictionary sMaskDict = tmpSMaskVal as PDFDictionary;
                                                    if (sMaskDict != null)
                                                    {
                                                        parsedContent.CommandList.Add(new GCommand(GCommandEnum.BuildSMask, tmpSMaskVal));
                                                        //SMask can behave like a transparency in some cases (particularly luminosity)
                                                        //so we should add this flag here.
                                                        parsedContent.EnableBlending = true;
                                                        parsedContent.HasGSSMask = true;
                                                    }
                                                }
                                                break;
                                            case "CA": //Settings from gs from this dict
                                                {
                                                    gsParameters.GSCloneType = GSCloneEnum.Full;
                                                    // Stroke alpha above 1 is clamped: 1.5 becomes 1 and
                                                    // emits 255. Any value other than exactly 1 marks
                                                    // transparency; 0.5 emits (int)127.5, that is 127.
                                                    float strokeAlpha
                                                        = ((PDFNumber)_ptrResolver.GetXRefItem(val)).ValueFloat;
                                                    if (strokeAlpha > 1f)
                                                    {
                                                        strokeAlpha = 1f;
                                                    }
                                                    if (strokeAlpha != 1f)
                                                    {
                                                        parsedContent.HasTransparency = true;
                                                    }
                                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TransparentStroke, (int)(strokeAlpha * 255f)));
                                                }
                                                break;
                                            case "ca": //Settings from gs from this dict
                                                {
                                                    gsParameters.GSCloneType = GSCloneEnum.Full;
                                                    // Fill alpha follows the same steps as CA and emits
                                                    // TransparentFill.
                                                    float fillAlpha = ((PDFNumber)_ptrResolver.GetXRefItem(val)).ValueFloat;
                                                    if (fillAlpha > 1f)
                                                    {
                                                        fillAlpha = 1f;
                                                    }
                                                    if (fillAlpha != 1f)
                                                    {
                                                        parsedContent.HasTransparency = true;
                                                    }
                                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TransparentFill, (int)(fillAlpha * 255f)));
                                                }
                                                break;
                                            default:
                                                continue;
                                        }

                                    }
                                    break;
                                }
							case 113: //q Graphics Save
                                // q saves the current state object and continues with a clone, so
                                // later changes never reach the saved copy. The CTM clone and
                                // current command count are pushed alongside, keeping all three
                                // stacks the same depth.
                                gsStack.Push(gsParameters);
                                gsParameters = gsParameters.Clone();

                                ctmStack.Push(pCtm.Clone());
                                ctmParsedContentIndexStack.Push(parsedContent.CommandList.Count);

                                break;
							case 81: //Q Graphics Restore
                                {
                                    // Q without a matching q is ignored; since q pushes all three
                                    // stacks together, gsStack's count also guards the CTM and
                                    // index pops.
                                    if (gsStack.Count <= 0)
                                    {
						                break;
					                }

					                pCtm = ctmStack.Pop();
					                // TryReducePushPop gets the command count recorded at the
					                // matching q and may fold the block; only when it declines
					                // does PreparePOP close the state. Either way the saved state
					                // then replaces the inner one.
					                if (!TryReducePushPop(parsedContent, gsParameters, (textMatrixNestingCnt > 0), ctmParsedContentIndexStack.Pop()))
					                {
						                gsParameters.PreparePOP(textMatrixNestingCnt > 0);
					                }
					                gsParameters = gsStack.Pop();
									emptyClipFound = false; //on G Q we should clear this flag

					                break;
				                }
							case 25453: //cm Modify CTM
                                {
                                    // cm needs only a matrix clone. Operands are read last to
                                    // first into positions 5 down to 0, so 2 0 0 2 10 20 cm gives
                                    // [2,0,0,2,10,20]. The tracked CTM is premultiplied by it and
                                    // a CGMatrix passes the same six values on.
                                    gsParameters.GSCloneType = GSCloneEnum.Matrix;

                                    float[] ctmValues = new float[6];
                                    ctmValues[5] = tokens[tokenBlockCnt - 1].ToFloat();
                                    ctmValues[4] = tokens[tokenBlockCnt - 2].ToFloat();
                                    ctmValues[3] = tokens[tokenBlockCnt - 3].ToFloat();
                                    ctmValues[2] = tokens[tokenBlockCnt - 4].ToFloat();
                                    ctmValues[1] = tokens[tokenBlockCnt - 5].ToFloat();
                                    ctmValues[0] = tokens[tokenBlockCnt - 6].ToFloat();
                                    pCtm.MultiplyPrepend(new BBMatrix(ctmValues));
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.CGMatrix, ctmValues, false));
                                    break;
                                }
							case 109: //m Move to
                                {
                                    // m and l take x as the second-to-last operand and y as the
                                    // last, so 10 20 m moves to (10,20); the later path operators
                                    // index the same way.
                                    float f1002 = tokens[tokenBlockCnt - 1].ToFloat();
                                    float f1003 = tokens[tokenBlockCnt - 2].ToFloat();
                                    pathBuilder.MoveTo(f1003, f1002);
                                    break;
                                }
							case 108: //l Line to
                                {
                                    float f1005 = tokens[tokenBlockCnt - 1].ToFloat();
                                    float f1004 = tokens[tokenBlockCnt - 2].ToFloat();
                                    pathBuilder.LineTo(f1004, f1005);
                                    break;
                                }
							case 99: //c Curve to
                                {
                                    // c has six operands: f1015/f1014 are the first control point,
                                    // f1017/f1016 the second and f1019/f1018 the end point, passed
                                    // in that order.
                                    float f1018 = tokens[tokenBlockCnt - 1].ToFloat();
                                    float f1019 = tokens[tokenBlockCnt - 2].ToFloat();
                                    float f1016 = tokens[tokenBlockCnt - 3].ToFloat();
                                    float f1017 = tokens[tokenBlockCnt - 4].ToFloat();
                                    float f1014 = tokens[tokenBlockCnt - 5].ToFloat();
                                    float f1015 = tokens[tokenBlockCnt - 6].ToFloat();
                                    pathBuilder.CurveTo(f1015, f1014, f1017, f1016, f1019, f1018);
                                    break;
                                }
							case 118: //v Curve to (use current point as first control point)
                                {
                                    // v has four operands: f1021/f1020 are the second control
                                    // point and f1023/f1022 the end point.
                                    float f1022 = tokens[tokenBlockCnt - 1].ToFloat();
                                    float f1023 = tokens[tokenBlockCnt - 2].ToFloat();
                                    float f1020 = tokens[tokenBlockCnt - 3].ToFloat();
                                    float f1021 = tokens[tokenBlockCnt - 4].ToFloat();
                                    pathBuilder.CurveToV(f1021, f1020, f1023, f1022);
                                    break;
                                }
							case 121: //y Curve to (use 2nd point as control point)
                                {
                                    // y has four operands: f1029/f1028 are the first control point
                                    // and f1025/f1024 the end point.
                                    float f1024 = tokens[tokenBlockCnt - 1].ToFloat();
                                    float f1025 = tokens[tokenBlockCnt - 2].ToFloat();
                                    float f1028 = tokens[tokenBlockCnt - 3].ToFloat();
                                    float f1029 = tokens[tokenBlockCnt - 4].ToFloat();
                                    pathBuilder.CurveToY(f1029, f1028, f1025, f1024);
                                    break;
                                }
							case 104: //h Close
                                pathBuilder.CloseFigure();
                                break;
							case 29285: //re Rectangle
                                {
                                    // re takes x y width height: 10 20 30 40 re gives f1033=10,
                                    // f1030=20, f1031=30, f1032=40 and calls Rectangle(10, 20, 30,
                                    // 40).
                                    float f1032 = tokens[tokenBlockCnt - 1].ToFloat();
                                    float f1031 = tokens[tokenBlockCnt - 2].ToFloat();
                                    float f1030 = tokens[tokenBlockCnt - 3].ToFloat();
                                    float f1033 = tokens[tokenBlockCnt - 4].ToFloat();
                                    pathBuilder.Rectangle(f1033, f1030, f1031, f1032);
                                    break;
                                }
							case 83: //S Stroke path
                                // Each painting operator wraps the built path in a PDFPathBuilder
                                // command with one color space: stroke-only operators pass the
                                // stroke space, and every fill or fill-and-stroke operator passes
                                // the fill space.
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.PDFPathBuilder, pathBuilder.Stroke(gsParameters.CurrentStrokeColorSpace)));
								break;
							case 115: //s Close and stroke path
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.PDFPathBuilder, pathBuilder.StrokeClose(gsParameters.CurrentStrokeColorSpace)));
								break;
							// F and f share one handler.
							case 70: //F Fill path using winding rule
							case 102: //f Fill path using winding rule
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.PDFPathBuilder, pathBuilder.FillWinding(gsParameters.CurrentFillColorSpace)));
								break;
							case 26154: //f* Fill path using alternating rule
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.PDFPathBuilder, pathBuilder.FillAlternate(gsParameters.CurrentFillColorSpace)));
								break;
							case 66: //B Fill and then stroke path using winding rule
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.PDFPathBuilder, pathBuilder.FillStrokeWinding(gsParameters.CurrentFillColorSpace)));
								break;
							case 16938: //B* Fill and then stroke path using alternating rule
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.PDFPathBuilder, pathBuilder.FillStrokeAlternate(gsParameters.CurrentFillColorSpace)));
								break;
							case 98: //b Close, fill, and then stroke path using winding rule
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.PDFPathBuilder, pathBuilder.FillStrokeCloseWinding(gsParameters.CurrentFillColorSpace)));
								break;
							case 25130: //b* Close, fill, and then stroke path using alternating rule
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.PDFPathBuilder, pathBuilder.FillStrokeCloseAlternate(gsParameters.CurrentFillColorSpace)));
                                break;
							case 110: //n No fill/stroke, used to end path
                                {
                                    // A preceding W or W* has already emitted its clip command, so
                                    // this path lands right after it. TryReduceClip may first drop
                                    // an earlier rectangular clip pair, and the path is stored
                                    // with its bounds under the current CTM.
                                    if (pathBuilder.PathCount > 0)//If we did not just render a path (due to GSRestore) then add this path.
                                    {

										var path = pathBuilder.Noop();
										TryReduceClip(parsedContent, path);
										//usually never called because this looks at the path prior to a  Get Restore @ 'Q' from a clip
										var bounds = path.GetBounds(pCtm);
										// When the last command is at most one past the state's
										// push marker, as after q W, the push command is rebuilt
										// as a GCommandBound carrying these bounds.
										if (parsedContent.CommandList.Count - 1 - gsParameters.PushCommandIndex <= 1)
										{
											gsParameters.PushCommand = new GCommandBound(gsParameters.PushCommand, bounds);
										}
										parsedContent.CommandList.Add(new GCommandBound(GCommandEnum.PDFPathBuilder, 
                                            bounds, path));
										// A real path ends any pending empty-clip skip.
										emptyClipFound = false;
										break;
                                    }

                                    // With no current path Noop still runs; the enclosing block is
                                    // skipped only when the preceding W or W* found no path.
                                    pathBuilder.Noop();
                                    //If we have a clip right before this then we need to find the end of the Clip object.
                                    if (!emptyClipFound)
                                    {
                                        break;
                                    }
                                    emptyClipFound = false;
                                    // savCnt counts open q levels, starting with the one holding
                                    // the empty clip. For W n 0 0 m 5 5 l S Q, the m, l and S are
                                    // passed over and the Q brings it to 0. A nested q...Q adds
                                    // and removes a level, and operands are not buffered.
                                    int savCnt = 1;
                                    while (savCnt > 0)
                                    {
                                        // A stream that ends inside the skipped block ends the
                                        // whole parse with the current count; finally still
                                        // releases the stream.
                                        if (_parseComplete)
                                        {
                                            return tokenCount;
                                        }
                                        tokenBlock = _contentStream.GetToken(ref _parseComplete);
                                        tokenLength = tokenBlock.Count;
                                        if (tokenLength == 0)
                                        {
                                            continue;
                                        }
                                        if (tokenBlock.Data == null)
                                        {
                                            continue;
                                        }
                                        // Tokens of four or more bytes cannot be q, Q or BI and
                                        // are passed over.
                                        if (tokenLength > 3)
                                        {
                                            continue;
                                        }
                                        switch (tokenBlock.ToIntBin4())
                                        {
                                            case 113: //'q'
                                                savCnt++;
                                                continue;
                                            case 81: //'Q'
                                                savCnt--;
                                                continue;
                                            case 16969: //'BI' inline image
                                                // The inline image is read and discarded so the
                                                // stream moves past its data before the skip
                                                // continues.
                                                _contentStream.GetInlineImageData();
                                                continue;
                                            default:
                                                continue;
                                        }
                                    }
                                    //the skipped block ends with a 'Q', so restore the graphics state
									goto case 81;
                                }
							case 87: //W nonzero Clip path
                                // W and W* need only a matrix clone. emptyClipFound records
                                // whether the builder holds no path; then no clip is emitted and
                                // the next n skips to the end of the block. Otherwise the clip
                                // goes in now and its path follows at n.
                                gsParameters.GSCloneType = GSCloneEnum.Matrix;
                                if ((emptyClipFound = (pathBuilder.PathCount == 0)))
                                {
                                    break;
					            }
					            parsedContent.CommandList.Add(new GCommand(GCommandEnum.ClipNonZeroWinding));
                                break;
							case 22314://W* even/odd Clip path
                                gsParameters.GSCloneType = GSCloneEnum.Matrix;
                                if ((emptyClipFound = (pathBuilder.PathCount == 0)))
                                {
                                    break;
					            }
					            parsedContent.CommandList.Add(new GCommand(GCommandEnum.ClipOddEven));
                                break;
							// BT and ET emit markers and keep textMatrixNestingCnt, which tells
							// TryReducePushPop and PreparePOP whether a Q falls inside a text
							// object.
							case 16980: // BT Begin text
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.BeginText));
                                textMatrixNestingCnt++;
                                break;
							case 17748: // ET End text
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.EndText));
                                textMatrixNestingCnt--;
                                break;
							case 21603: // Tc Set Character spacing
                                {
                                    // Tc, Tw, Tz, TL, Tf, Tr, Ts, TD, Tm and " set GSCloneType to
                                    // MatrixwText before emitting; Td, T*, ', Tj and TJ leave it
                                    // alone.
                                    gsParameters.GSCloneType = GSCloneEnum.MatrixwText;
                                    float charSpace = tokens[tokenBlockCnt - 1].ToFloat();
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextCharSpace, charSpace));
                                    break;
                                }
							case 21623: // Tw Set word spacing
                                {
                                    gsParameters.GSCloneType = GSCloneEnum.MatrixwText;
                                    float wordSpace = tokens[tokenBlockCnt - 1].ToFloat();
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextWordSpace, wordSpace));
                                    break;
                                }
							case 21626: // Tz  Horzontal text scaling factory
                                {
                                    gsParameters.GSCloneType = GSCloneEnum.MatrixwText;
                                    float textScale = tokens[tokenBlockCnt - 1].ToFloat();
                                    // Tz is a percentage: 50 Tz emits a factor of 0.5.
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TestHorizScale, textScale / 100f));
                                    break;
                                }
							case 21580: // TL Text Leading
                                {
                                    gsParameters.GSCloneType = GSCloneEnum.MatrixwText;
                                    float textLead = tokens[tokenBlockCnt - 1].ToFloat();
                                    // Leading is stored negated: 14 TL emits -14.
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextLeading, textLead * -1f));
                                    break;
                                }
							case 21606: // Tf Set font
                                try
                                {
                                    gsParameters.GSCloneType = GSCloneEnum.MatrixwText;
                                    // With two or more operands the second-to-last is the font
                                    // name, so /F1 12 Tf gives F1 at size 12. A lone positive size
                                    // uses Helvetica; a lone operand without a positive size is
                                    // read as the name, with size 12.
                                    float textSize = tokens[tokenBlockCnt - 1].ToFloat();
                                    string textFont = "";
                                    if (tokenBlockCnt >= 2)
                                    {
                                        int os = 0;
                                        textFont = PDFName.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 2]), ref os).Value;
                                    }
                                    else if (textSize > 0f)
                                    {
                                        textFont = "Helvetica";
                                    }
                                    else //Broken Text size
                                    {
                                        textSize = 12;
                                        int os = 0;
                                        textFont = PDFName.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref os).Value;
                                    }
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextFontSize, textSize, textFont));
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextFontSizeLoad, textSize, textFont));
                                    break;
                                }
                                catch (System.Exception t)
                                {
                                    // A bad Tf is logged here; the buffer is still cleared and the
                                    // operator counted afterwards.
                                    PDFUtil.Report.Err(t);
                                    break;
                                }
							case 21618: // Tr Text Render Mode
                                {
                                    gsParameters.GSCloneType = GSCloneEnum.MatrixwText;
                                    int mode = tokens[tokenBlockCnt - 1].ToInt();
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextRenderMode, mode));
                                    break;
                                }
							case 21619: // Ts rise
                                {
                                    gsParameters.GSCloneType = GSCloneEnum.MatrixwText;
                                    float rise = tokens[tokenBlockCnt - 1].ToFloat();
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextRise, rise));
                                    break;
                                }
							case 21572: // TD
                                {
                                    // TD sets leading to ty as given, without the negation TL
                                    // applies, then moves the line: 0 -14 TD emits leading -14 and
                                    // a new line at (0, -14).
                                    gsParameters.GSCloneType = GSCloneEnum.MatrixwText;
                                    float f1051 = tokens[tokenBlockCnt - 1].ToFloat();
                                    float f1050 = tokens[tokenBlockCnt - 2].ToFloat();
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextLeading, f1051));
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextNewLine, f1050, f1051));
                                    break;

                                }
							case 21604: // Td
                                {
                                    float f1053 = tokens[tokenBlockCnt - 1].ToFloat();
                                    float f1052 = tokens[tokenBlockCnt - 2].ToFloat();
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextNewLine, f1052, f1053));
                                    break;
                                }
							case 21546: // T*
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextNewLineLeading));
                                break;
							case 21613: // Tm
                                {
                                    gsParameters.GSCloneType = GSCloneEnum.MatrixwText;
                                    // Operands a to f are read backwards. Components under 0.0005
                                    // in magnitude are zeroed: a and d when |a| < |b|, otherwise b
                                    // and c. For 1 0.0001 -0.0002 1 72 700, |a| is not below |b|,
                                    // so b and c become 0, giving (1 0 0 1 72 700).
                                    float v_1 = tokens[tokenBlockCnt - 1].ToFloat();
                                    float v5 = tokens[tokenBlockCnt - 2].ToFloat();
                                    float v4 = tokens[tokenBlockCnt - 3].ToFloat();
                                    float v3 = tokens[tokenBlockCnt - 4].ToFloat();
                                    float v2 = tokens[tokenBlockCnt - 5].ToFloat();
                                    float v1 = tokens[tokenBlockCnt - 6].ToFloat();
                                    float abs1 = Math.Abs(v1);
                                    float abs2 = Math.Abs(v2);
                                    if (abs1 < abs2)
                                    {
                                        float abs4 = Math.Abs(v4);
                                        if (abs1 < 0.0005f)
                                        {
                                            v1 = 0f;
                                        }
                                        if (abs4 < 0.0005f)
                                        {
                                            v4 = 0f;
                                        }
                                    }
                                    else
                                    {
                                        float abs3 = Math.Abs(v3);
                                        if (abs2 < 0.0005f)
                                        {
                                            v2 = 0f;
                                        }
                                        if (abs3 < 0.0005f)
                                        {
                                            v3 = 0f;
                                        }
                                    }
                                    BBMatrix bm = new BBMatrix(v1, v2, v3, v4, v5, v_1);
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextMatrix, bm));
                                    break;
                                }
							case 34: // "
                                {
                                    gsParameters.GSCloneType = GSCloneEnum.MatrixwText;

                                    // " moves to the next line first, then takes character spacing
                                    // from the second-to-last operand and word spacing from the
                                    // third-to-last; for 2 1 (Hi) ", word spacing is 2 and
                                    // character spacing 1.
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextNewLineLeading));
                                    int os = 0;
                                    PDFString textOut = PDFString.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref os);
                                    float v2 = tokens[tokenBlockCnt - 2].ToFloat();
                                    float v1 = tokens[tokenBlockCnt - 3].ToFloat();
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextCharSpace, v2));
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextWordSpace, v1));
                                    // CreateShowTextCommand is passed the Tj code for ", ' and Tj
                                    // alike, so all three emit TextTj.
                                    parsedContent.CommandList.Add(CreateShowTextCommand(21610, textOut, gsParameters.CurrentFillColorSpace));
                                    break;
                                }
							case 39: // '
                                {
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.TextNewLineLeading));
                                    int os = 0;
                                    PDFString textOut = PDFString.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref os);
                                    parsedContent.CommandList.Add(CreateShowTextCommand(21610, textOut, gsParameters.CurrentFillColorSpace));
                                    break;
                                }
							case 21610: // Tj
                                {
                                    // Tj with nothing buffered is ignored.
                                    if (tokenBlockCnt < 1)
                                    {
                                        break;
                                    }
                                    int os = 0;
                                    PDFString textOut = PDFString.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref os);
                                    parsedContent.CommandList.Add(CreateShowTextCommand(21610, textOut, gsParameters.CurrentFillColorSpace));
                                    break;
                                }
							case 21578: // TJ
                                {
                                    // The single operand is parsed as an array of strings and
                                    // offsets; the fill color space goes with it only when it is a
                                    // pattern.
                                    if (tokenBlockCnt < 1 || tokenBlockCnt > tokens.Length)
                                    {
                                        break;
                                    }
                                    PDFArray textArray = new PDFArray(new PDFBlockStream(tokens[tokenBlockCnt - 1]));
                                    parsedContent.CommandList.Add(CreateShowTextCommand(21578, textArray, gsParameters.CurrentFillColorSpace));
                                    break;
                                }
							case 25649: // d1 Type 3 Cache Font
                                // d1 takes effect only in a Type3 glyph, where it turns off color
                                // operators for the rest of the glyph; elsewhere it is logged. Its
                                // operands are not read.
                                if (pIsType3)
                                {
                                    type3FirstGlyphFound = true;
                                }
                                else
                                {
                                    PDFUtil.Report.Msg("PDFContent", "d1 command found outside of Type3 Glyph");
                                }
                                break;
							case 17235://CS Stroke colorspace
                                {
                                    // cs and CS replace the current space from a name resolved by
                                    // AColorSpace.FromPDFName; no color command is emitted until a
                                    // color operator follows.
                                    if (type3FirstGlyphFound)
                                    {
						                break;
					                }
                                    int os = 0;
                                    PDFName bs = PDFName.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref os);
                                    gsParameters.CurrentStrokeColorSpace = AColorSpace.FromPDFName(_ptrResolver, _docObject, bs);
                                    break;
                                }
							case 25459://cs Fill Colorspace
                                {
                                    if (type3FirstGlyphFound)
                                    {
								        break;
					                }
                                    int os = 0;
                                    PDFName bs = PDFName.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref os);
                                    gsParameters.CurrentFillColorSpace = AColorSpace.FromPDFName(_ptrResolver, _docObject, bs);
                                    break;
                                }
							case 21315://SC Stroke color value
							case 5456718://SCN
                                // SC and SCN take the stroke path of ParseSetColorOperator and sc
                                // and scn the fill path; pattern names and plain components are
                                // both handled there.
                                if (type3FirstGlyphFound)
                                {
					                break;
				                }
                                ParseSetColorOperator(true, gsParameters, parsedContent, tokens, tokenBlockCnt);

                            break;
						    case 29539://sc Fill color value
						    case 7562094://scn
                                if (type3FirstGlyphFound)
                                {
                                    break;
					            }
                                ParseSetColorOperator(false, gsParameters, parsedContent, tokens, tokenBlockCnt);

                                break;
						    case 71: //G Stroke colorspace DeviceGray
                                if (type3FirstGlyphFound)
                                {
                                    break;
					            }
                                // G, g, RG, rg, K and k switch to the device space and emit the
                                // color at once; for 1 0 0 RG red is read from
                                // tokens[tokenBlockCnt - 3] and blue from the last operand.
                                gsParameters.CurrentStrokeColorSpace = defaultCSFactory.CreateDeviceGray();
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.StrokeColor, gsParameters.CurrentStrokeColorSpace.ParseColor(new float[]{ tokens[tokenBlockCnt - 1].ToFloat() })));
                                break;
						    case 103://g Fill colorspace DeviceGray
                                if (type3FirstGlyphFound)
                                {
					                break;
				                }
                                gsParameters.CurrentFillColorSpace = defaultCSFactory.CreateDeviceGray();
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.FillColor, gsParameters.CurrentFillColorSpace.ParseColor(new float[]{ tokens[tokenBlockCnt - 1].ToFloat() })));
                                break;
						    case 21063://RG Stroke color RGB
                                if (type3FirstGlyphFound)
                                {
                                    break;
				                }
                                gsParameters.CurrentStrokeColorSpace = defaultCSFactory.CreateDeviceRGB();
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.StrokeColor, gsParameters.CurrentStrokeColorSpace.ParseColor(new float[3] 
															{ tokens[tokenBlockCnt - 3].ToFloat(), tokens[tokenBlockCnt - 2].ToFloat(), tokens[tokenBlockCnt - 1].ToFloat() })));
                                break;
						    case 29287://rg Fill color RGB
                                if (type3FirstGlyphFound)
                                {
                                    break;
				                }
                                gsParameters.CurrentFillColorSpace = defaultCSFactory.CreateDeviceRGB();
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.FillColor, gsParameters.CurrentFillColorSpace.ParseColor(new float[3] 
															{ tokens[tokenBlockCnt - 3].ToFloat(), tokens[tokenBlockCnt - 2].ToFloat(), tokens[tokenBlockCnt - 1].ToFloat() })));
                                break;
						    case 75://K Stroke color CMYK
                                if (type3FirstGlyphFound)
                                {
                                    break;
				                }
                                gsParameters.CurrentStrokeColorSpace = defaultCSFactory.CreateDeviceCMYK();
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.StrokeColor, gsParameters.CurrentStrokeColorSpace.ParseColor(new float[4] 
						{ tokens[tokenBlockCnt - 4].ToFloat(), tokens[tokenBlockCnt - 3].ToFloat(), tokens[tokenBlockCnt - 2].ToFloat(), tokens[tokenBlockCnt - 1].ToFloat() })));
                                break;
						    case 107://k Fill color CMYK
                                if (type3FirstGlyphFound)
                                {
                                    break;
				                }
                                gsParameters.CurrentFillColorSpace = defaultCSFactory.CreateDeviceCMYK();
                                parsedContent.CommandList.Add(new GCommand(GCommandEnum.FillColor, gsParameters.CurrentFillColorSpace.ParseColor(new float[4]
						{ tokens[tokenBlockCnt - 4].ToFloat(), tokens[tokenBlockCnt - 3].ToFloat(), tokens[tokenBlockCnt - 2].ToFloat(), tokens[tokenBlockCnt - 1].ToFloat() })));
                                break;
						    case 29544: // sh Shading
                                {
                                    // The named shading goes into a CSPattern with no pattern
                                    // dictionary, given the current stroke and fill spaces, built
                                    // without an image cache and emitted as Shade; the command is
                                    // also logged in the pattern cache under the shading name.
                                    gsParameters.GSCloneType = GSCloneEnum.Full;
                                    int os = 0;
                                    PDFName shadingName = PDFName.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref os);
                                    CSPattern shadingPattern = new CSPattern(_ptrResolver, _docObject, null);
                                    if (shadingPattern != null)
                                    {
                                        shadingPattern.SetPatternColors(gsParameters.CurrentStrokeColorSpace, gsParameters.CurrentFillColorSpace); //needed for shading type 1
                                        shadingPattern.SetShading(_docObject, shadingName);
                                        shadingPattern.Build(null);

                                        GCommand cmd = new GCommand(GCommandEnum.Shade, shadingPattern.Pattern);
                                        parsedContent.CommandList.Add(cmd);
                                        _patternCache.SetPatternLog(shadingName.Value, new List<GCommand> { cmd });
                                    }
                                    else
                                    {
                                        PDFUtil.Report.Msg("PDFContent", "sh command Error");
                                    }
                                }
                                break;
						    case 16969: // BI Inline Image
                                {
                                    // The image data is read first, since it follows the operator
                                    // in the stream. Bounds are the unit square under the current
                                    // CTM: with 100 0 0 50 10 20 cm they span 10 to 110 across and
                                    // 20 to 70 up.
                                    PDFInlineImageData inlineImageData = _contentStream.GetInlineImageData();
                                    BBRectangleF inlineImageBounds = PDFRectangle.TransformRectangle(pCtm, BBRectangleF.UnitRect);
                                    // When a fill pattern is active, the pattern variant of the
                                    // command carries it alongside the image.
                                    if (gsParameters.CurrentFillPattern != null)
                                    {
                                        parsedContent.CommandList.Add(new GCommand(GCommandEnum.ImageBIPattern, inlineImageData, inlineImageBounds,
                                            gsParameters.CurrentFillPattern, new ImageCommandAnalytics()));
                                    }
                                    else
                                    {
                                        parsedContent.CommandList.Add(new GCommand(GCommandEnum.ImageBI, inlineImageData, inlineImageBounds, new ImageCommandAnalytics()));
                                    }
                                    if (_page == null)
                                    {
                                        break;
                                    }
                                    // Only a parse with a page reports image bounds to
                                    // CheckMonoImageBased.
                                    _page.CheckMonoImageBased(inlineImageBounds);
                                    break;
                                }
							case 17519: // Do
                                {
                                    int os = 0;
                                    PDFName resName = PDFName.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref os);
                                    FormObject formObj = null;
                                    PDFContent preParsedContent;
                                    // A form name already parsed in this call is drawn again
                                    // without reparsing: its clone type and blending flag are
                                    // applied, and the command carries no bounds and no
                                    // optional-content bracket.
                                    if (preParsedForms.TryGetValue(resName.Value, out preParsedContent))
                                    {
                                        if (preParsedContent.DocObject.ContainsText)
                                        {
                                            gsParameters.GSCloneType = GSCloneEnum.FullwText;
                                        }
                                        else
                                        {
                                            gsParameters.GSCloneType = GSCloneEnum.Full;
                                        }
                                        if (preParsedContent.EnableBlending)
                                        {
                                            parsedContent.EnableBlending = true;
                                        }
                                        parsedContent.CommandList.Add(new GCommand(GCommandEnum.PageContentDraw, preParsedContent));
                                        break;
                                    }
                                    // Otherwise the name is looked up in the XObject resources; a
                                    // result that is not a stream is only logged.
                                    PDFObject xobjOut = _docObject.GetResource("XObject", resName.Value);
                                    if (xobjOut is PDFStream)
                                    {
                                        PDFStream xobj = (PDFStream)xobjOut;
                                        string subType = ((PDFName)xobj["Subtype"]).Value;
                                        // An OC entry that resolves to a group registers it on the
                                        // page and brackets the drawing with OptionalContentBegin
                                        // and the OptionalContentEnd added after the switch.
                                        PDFXRefPtr ocProperty = xobj["OC"] as PDFXRefPtr;
                                        IOCGroup oGroup = null;
                                        if (ocProperty != null)
                                        {
                                            oGroup = _ptrResolver.OCPropertiesLookup(ocProperty);
                                        }
                                        if (oGroup != null)
                                        {
                                            if (_page != null)
                                            {
                                                _page.OptionalContentGroupAdd(oGroup);
                                            }
                                            parsedContent.CommandList.Add(new GCommand(GCommandEnum.OptionalContentBegin, oGroup));
                                        }
                                        switch (subType)
                                        {
                                            case "Image":
                                                {
                                                    // Image XObjects get the same unit-square bounds and
                                                    // pattern choice as inline images.
                                                    BBRectangleF imageBounds = PDFRectangle.TransformRectangle(pCtm, BBRectangleF.UnitRect);
                                                    if (gsParameters.CurrentFillPattern != null)
                                                    {
                                                        parsedContent.CommandList.Add(new GCommand(GCommandEnum.ImageDoPattern, xobj, imageBounds,
                                                            gsParameters.CurrentFillPattern, new ImageCommandAnalytics()));
                                                    }
                                                    else
                                                    {
                                                        parsedContent.CommandList.Add(new GCommand(GCommandEnum.ImageDo, xobj, imageBounds,
                                                            new ImageCommandAnalytics()));
                                                    }
                                                    if (_page == null)
                                                    {
                                                        break;
                                                    }
                                                    _page.CheckMonoImageBased(imageBounds);
                                                    break;
                                                }
                                            case "Form":
                                                xobj.TrimToLength(_doc, false);
                                                // A form whose reference is already in
                                                // parentFormPtrs is reported as a loop and draws
                                                // nothing. Otherwise a child parser over the form's
                                                // own stream list fills a fresh PDFContent that
                                                // shares this content's image cache and tracker.
                                                if (!parentFormPtrs.Contains(xobj.PDFXRefPtr))
                                                {
                                                    formObj = new FormObject(_docObject, xobj);
                                                    PDFContentParse formParser = new PDFContentParse(new PDFContentStream(formObj, formObj.StreamList, _contentStream.ReleaseStream));
                                                    // Forms containing text set GSCloneType to
                                                    // FullwText, others to Full.
                                                    if (formObj.ContainsText)
                                                    {
                                                        gsParameters.GSCloneType = GSCloneEnum.FullwText;
                                                    }
                                                    else
                                                    {
                                                        gsParameters.GSCloneType = GSCloneEnum.Full;
                                                    }
                                                    preParsedContent = new PDFContent(parsedContent.ImageCache, parsedContent.ImageTracker);

                                                    BBRectangleF formBounds;
                                                    // The current CTM goes in so the form's bounds come
                                                    // back in this content's space, and the shared
                                                    // parentFormPtrs lets nested forms see the chain.
                                                    formParser.ParseForm(preParsedContent, formObj, pCtm, cancel, out formBounds, parentFormPtrs);
                                                    
                                                    // Blending inside the form turns it on for the
                                                    // parent content too.
                                                    if (preParsedContent.EnableBlending)
                                                    {
                                                        parsedContent.EnableBlending = true;
                                                    }
                                                    parsedContent.CommandList.Add(new GCommandBound(GCommandEnum.PageContentDraw, 
                                                        formBounds, preParsedContent));

                                                    // Cached only after a successful parse, and only
                                                    // without an OC entry, as the cached reuse adds no
                                                    // OCShow/OCEnd. Dictionary.Add would throw on a
                                                    // duplicate name, but a name found in the cache
                                                    // returns earlier.
                                                    if (oGroup == null)
                                                    {
                                                        preParsedForms.Add(resName.Value, preParsedContent);
                                                    }
                                                    break;
                                                }
                                                PDFUtil.Report.Debug("PDFContent.Parse", "XObject reference loop found");
                                                break;
                                            default:
                                                // Other subtypes are logged and draw nothing; an OC
                                                // bracket opened above is still closed below.
                                                PDFUtil.Report.Msg("XObject//Found", "Found : " + subType);
                                                break;
                                        }
                                        if (oGroup == null)
                                        {
                                            break;
                                        }
                                        parsedContent.CommandList.Add(new GCommand(GCommandEnum.OptionalContentEnd));
                                        break;
                                    }
                                    PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                    break;
                                }
							case 4345155://BMC marked content without properties
                                // Every BMC and BDC pushes one entry, null when it is not optional
                                // content, so each EMC pops exactly one and emits
                                // OptionalContentEnd only for a real group.
                                ocmStack.Push(null);
                                break;
							case 4342851://BDC marked content with properties
                                // BDC compares the second-to-last operand's text with /OC and
                                // takes the last as the Properties resource name. A lookup that
                                // finds no group still pushes null, keeping the EMC pairing.
                                if (tokens[tokenBlockCnt - 2].ToString() == "/OC")
                                {
                                    int os = 0;
                                    PDFName targetProperty = PDFName.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref os);
                                    PDFXRefPtr ocmPtr = _docObject.GetResourcePtr("Properties", targetProperty.Value);
                                    IOCGroup ocm = _ptrResolver.OCPropertiesLookup(ocmPtr);
                                    ocmStack.Push(ocm);
                                    if (ocm == null)
                                    {
                                        break;
                                    }
                                    if (_page != null)
                                    {
                                        _page.OptionalContentGroupAdd(ocm);
                                    }
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.OptionalContentBegin, ocm));
                                }
                                else
                                {
                                    ocmStack.Push(null);
                                }
                                break;
							case 4541763://EMC
                                // EMC with an empty stack is ignored.
                                if (ocmStack.Count > 0 && ocmStack.Pop() != null)
                                {
                                    parsedContent.CommandList.Add(new GCommand(GCommandEnum.OptionalContentEnd));
                                }
                                break;
							case 105: //i flatness tolerance
							// These operators are known and counted but change nothing; their
							// operands are discarded when the buffer is cleared below.
							case 16984: //BX
							case 17488: //DP
							case 17752: //EX
							case 19792: //MP
							case 25648: //d0
							case 29289: //ri
								break;
							default:
                                // Any other short token is an operand: it is buffered and the loop
                                // continues without counting or clearing.
                                tokens[tokenBlockCnt++] = tokenBlock;
                                continue;
						}
					}
					catch (Exception e)
					{
						// An operator that throws, as when operands are missing and an index falls
						// below zero, is only logged.
						PDFUtil.Report.Err(e);
						//Just log the error - Keep on moving
					}
					// Reached after every handled operator, including one that threw, so operands
					// never carry over to the next operator.
					tokenBlockCnt = 0;
					//Update the progress dialog if we have one
					if (((++tokenCount) & 0xff) == 0 && pProgressUpdate != null)
					{
						// (++tokenCount) & 0xff is zero every 256 operators, at 256, 512 and so
						// on, which limits progress calls.
						pProgressUpdate.ProgressUpdateLoad((int)_contentStream.Position, true);
					}
					// Cancellation is checked once per operator; the break leads to the return of
					// -1 after finally runs.
					if (cancel.IsCancellationRequested)
					{
						break;
					}
				}
				return -1;
			}
			catch (Exception e)
			{
				// An error outside a single operator ends the parse, and the count reached so far
				// is returned.
				PDFUtil.Report.Err(e);
			}
			finally
			{
				// Runs on every exit, including the returns inside the loop and the skip.
				if (pProgressUpdate != null)
				{
					pProgressUpdate.ProgressUpdateLoad((int)_contentStream.Position, true);
				}
				_contentStream.DataStreamRelease();

				if (pProgressUpdate != null)
				{
					//Clear the status message
					pProgressUpdate.ProgressReset();
				}

				// Removing the reference on exit lets a later Do draw the same form again; only
				// forms still being parsed count as a loop.
				parentFormPtrs.Remove(_docObject.PDFXRefPtr);
			}

			return tokenCount;
		}

		/// <summary>
		/// pDataIndex is the operand count, so the last operand is pDataArr[pDataIndex - 1].
		/// pStroke picks both the current space read and the command kind emitted.
		/// </summary>
		private void ParseSetColorOperator(bool pStroke, 
			BuildGraphicsStates pBuildGS, PDFContent pParsedContent,
			PDFBlock[] pDataArr, int pDataIndex)
		{
			AColorSpace colorSpace;
			GCommandEnum command;

			if (pStroke)
			{
				colorSpace = pBuildGS.CurrentStrokeColorSpace;
				command = GCommandEnum.StrokeColor;
			}
			else
			{
				colorSpace = pBuildGS.CurrentFillColorSpace;
				command = GCommandEnum.FillColor;
			}

			var colorSpacePattern = colorSpace as CSPattern;
			// In a pattern space the last operand is a pattern name, and the cache is keyed by it.
			// A cached pattern is reused as is unless it is a ColoredPattern2 tiling, which is set
			// up again from the resources with the cached one passed along.
			if (colorSpacePattern != null)
			{
				pBuildGS.GSCloneType = GSCloneEnum.Full;

				int os = 0;
				PDFName tilingName = PDFName.ParseData(new PDFBlockStream(pDataArr[pDataIndex - 1]), ref os);

				APattern existingColoredPattern = _patternCache.GetCachedPattern(tilingName.Value);

				//set the color space to use cached pattern if we can.
				if (existingColoredPattern == null || (existingColoredPattern as PatternTiling)?.PaintType == PatternTiling.PatternType.ColoredPattern2)
				{
					//if  we have a colored pattern type 2, we might have to rebuild often anyway
					colorSpacePattern.SetPattern(_docObject, tilingName, _contentStream.ReleaseStream, existingColoredPattern);
				}
				else
				{
					colorSpacePattern.SetPattern(existingColoredPattern);
				}

				//if  we have a colored pattern type 2, we have to resolve the colors later, then we have to set them.
				var patternTiling = colorSpacePattern.Pattern as PatternTiling;
				// Any tiling pattern, whatever its paint type, sets HasPatternTiling and
				// HasTransparency further down.
				if (patternTiling != null)
				{
					if(patternTiling.PaintType == PatternTiling.PatternType.ColoredPattern2)
					{
						// A ColoredPattern2 tiling takes its color from the operands before the
						// name, in the pattern's base space or the pattern space itself. With an
						// RGB base, 0.2 0.4 0.6 /P1 scn has pDataIndex 4, and offsets 3, 2, 1 read
						// indexes 0, 1, 2.
						AColorSpace baseColorSpace = colorSpacePattern.BaseColorSpace ?? colorSpace;
						float[] fillColor = new float[baseColorSpace.ComponentCount];
						for (int offset = fillColor.Length; offset > 0; offset--)
						{
							fillColor[fillColor.Length - offset] = pDataArr[pDataIndex - offset - 1].ToFloat();
						}

						colorSpacePattern.SetFillColor(fillColor, baseColorSpace);
						//update log now to optimize next pattern usage
						if (existingColoredPattern != null)
						{
							// Only a reused pattern refreshes its command list and cache log with
							// the new base color; a new pattern gets the color before it is built
							// below.
							patternTiling.UpdateCommandList(colorSpacePattern.BaseColor);
							_patternCache.UpdatePatternLog(patternTiling);
						}
					}

					pParsedContent.HasPatternTiling = true;
					pParsedContent.HasTransparency = true; //tiling patterns have to be checked 
				}

				// A first use builds the pattern with this content's image cache and stores it
				// under its name, so later uses skip the build.
				if (existingColoredPattern == null)
				{
					//create pattern and build if required
					colorSpacePattern.Build(pParsedContent.ImageCache);

					//add to colorspace cache for re-use
					_patternCache.SetCachedPattern(tilingName.Value, colorSpacePattern.Pattern);
				}
			}
			else
			{
				// Plain spaces read the last ComponentCount operands in order, and an index below
				// zero is clamped to 0. For DeviceRGB with 0.5 sc, pDataIndex is 1 and all three
				// components read index 0, giving 0.5 0.5 0.5.
				pBuildGS.GSCloneType = GSCloneEnum.Value;

				int colorCount = colorSpace.ComponentCount;
				float[] cscolorComponents = new float[colorCount];

				//add the cc command, using the values from pDataArr
				for (int componentOffset = colorCount; componentOffset > 0; componentOffset--)
				{
					int dataOffset = pDataIndex - componentOffset;
					if (dataOffset < 0)
					{
						dataOffset = 0;
					}
					cscolorComponents[colorCount - componentOffset] = pDataArr[dataOffset].ToFloat();
				}
				GCommand colorCommand = new GCommand(command, colorSpace.ParseColor(cscolorComponents));
				pParsedContent.CommandList.Add(colorCommand);
				// The color command is also logged in the pattern cache under this DocObject's
				// key.
				_patternCache.SetPatternLog(_docObject.Key, new List<GCommand> { colorCommand });
			}
		}

		/// <summary>
		/// 21578 selects TextTJ and any other code TextTj. A pattern fill space travels with the
		/// command; any other space is left out and only the text argument is stored.
		/// </summary>
		private static GCommand CreateShowTextCommand(int pCommand, object pArg, AColorSpace pColorSpace)
		{
			GCommandEnum tmp = pCommand == 21578 ? GCommandEnum.TextTJ : GCommandEnum.TextTj;
			if (pColorSpace is CSPattern)
			{
				return new GCommand(tmp, pArg, pColorSpace);
			}
			else
			{
				return new GCommand(tmp, pArg);
			}
		}

		/// <summary>
		/// This method will examine the most recent instructions before the instruction
		/// that are about to be updated and see if the prespecified clipping/cliping pair
		/// can be removed.
		/// 
		/// Advanced analysis of the clipping information might also be able to determine
		/// which results in a small speedup, but maybe not enough to justify the code complexity
		/// </summary>
		/// <param name="pNewClipPath"></param>
		private void TryReduceClip(PDFContent parsedContent, PDFPath pNewClipPath)
		{
			// Merges two back-to-back clips. It needs the previous clip's path at count - 2, clip
			// commands at count - 1 and count - 3, and a rectangular new path. For a clip at 10,
			// its path at 11 and a new clip at 12, the call sees count 13 and _lastClipIndex 11.
			pNewClipPath.TrySimplifyRect();

			int commandCount = parsedContent.CommandList.Count;
			if (_lastClipIndex == commandCount - 2 &&
				pNewClipPath.IsRecangle &&
				parsedContent.CommandList[commandCount - 1].IsClipCmd &&
				parsedContent.CommandList[commandCount - 2].CommandEnum == GCommandEnum.PDFPathBuilder &&
				parsedContent.CommandList[commandCount - 3].IsClipCmd)
			{
				GCommand previusClipPath = parsedContent.CommandList[commandCount - 2];
				PDFPath pFromClipPath = previusClipPath.CommandData[0] as PDFPath;

				// The earlier clip and its path are dropped only when that path is a single
				// PDFPath and IntersectRect with the new rectangle succeeds, leaving the new path
				// to clip alone.
				if (pFromClipPath != null &&
					previusClipPath.CommandData.Length == 1 &&
					pNewClipPath.IntersectRect(pFromClipPath))
				{
					previusClipPath.Drop();
					parsedContent.CommandList[commandCount - 3].Drop();
				}
			}

			// Recorded on every call, so even a non-rectangular clip becomes the reference for the
			// next one.
			_lastClipIndex = commandCount;
		}

		/// <summary>
		/// We would like to find 
		/// 
		/// Q
		/// q
		///     cm
		///     L
		///     W n
		///     
		/// combinations and remove, or execute, without a traiping queqe, and
		/// return the document to the condition before the queqe was called
		/// </summary>
		/// <param name="pInText">bool pInText</param>
		/// <returns>bool </returns>
		private bool TryReducePushPop(PDFContent parsedContent, BuildGraphicsStates pBuildGS, bool pInText, int pPopIndex)
		{
			// Called at Q with pPopIndex, the command count at the matching q; returning true
			// makes the caller skip PreparePOP. Block size picks the attempt: exactly two
			// commands, fewer than twelve, or a setter-only pass when GSCloneType is Value.
			int parseCmdLstCnt = parsedContent.CommandList.Count;
			int indKeepMe = parseCmdLstCnt;
			//very first Operation we can handle is a cm or a path rendering since PreparePOP resets the state
			if (parseCmdLstCnt - pPopIndex == 2)
			{
				// With exactly two commands after q, the first must be a CGMatrix and the command
				// before q's index a PushGS; the second decides what happens.
				GCommand path = parsedContent.CommandList[--parseCmdLstCnt]; //Stroke or fill operator
				GCommand mtx = parsedContent.CommandList[--parseCmdLstCnt]; //Push marker
						   //Although the spot prior to our pushMtx should always be a save we check for being unexpectedly different
				if (parsedContent.CommandList[--parseCmdLstCnt].CommandEnum == GCommandEnum.PushGS && 
					mtx.CommandEnum == GCommandEnum.CGMatrix)
				{
					switch (path.CommandEnum)
					{
						case GCommandEnum.PDFPathBuilder:
                            {
                                // A dash pattern or a non-uniform matrix declines the fold.
                                if (pBuildGS.DashPattern)
                                {
                                    return false;
                                }
						        float[] floatMtx = (float[])mtx.CommandData[0];
                                if (GraphicUtil.CheckNonUniformScale(floatMtx))
                                {
                                    return false;
                                }
                                // Only when PreparePOPDrop agrees is anything rewritten. A scale
                                // of 1 drops the matrix; otherwise its slot becomes LineWidth_R,
                                // so a GetScale of 2 with LineWidth 1.5 gives LineWidth_R 3, and
                                // RecoverState is appended. True is returned even when
                                // PreparePOPDrop declines.
                                if (pBuildGS.PreparePOPDrop(pInText, false))
						        {
						            float scale = GraphicUtil.GetScale(floatMtx);
						            if (scale == 1f)
						            {
							            mtx.Drop();
							            path.AddParam(floatMtx);
						            }
						            else
						            {
							            mtx.Reset(GCommandEnum.LineWidth_R, pBuildGS.LineWidth * scale);
							            path.AddParam(floatMtx);
							            parsedContent.CommandList.Add(new GCommand(GCommandEnum.RecoverState));
						            }
						        }
                                return true;
                            }
						case GCommandEnum.ImageBI:
						case GCommandEnum.ImageDo:
							// Images take the matrix as an extra parameter and the matrix command
							// is dropped; no line width is involved.
							if (pBuildGS.PreparePOPDrop(pInText, false))
							{
								path.AddParam((float[])mtx.CommandData[0]);
								mtx.Drop();
							}
							return true;
						default:
							return false;
					}
				}
				// The pattern did not match, so the count is restored for the longer search.
				parseCmdLstCnt = indKeepMe; //set length vatiable back to prior index 
			}

			// Under twelve commands, the walk goes back to pPopIndex: one path or image draw is
			// allowed, matrices must come before it and fold into one, setters mark pLine, _R and
			// recovery commands are ignored, and anything else declines.
			if (parseCmdLstCnt - pPopIndex < 12)
			{//try a longer accumulator search

				GCommand mtxLst = null, 
					commLast, 
					cMove = null;
				bool reduced = false, 
					pLine = false;
				int indLineWidth = -1;
				while (parseCmdLstCnt > pPopIndex)
				{
					commLast = (parsedContent.CommandList[--parseCmdLstCnt]);
					switch (commLast.CommandEnum)
					{
						case GCommandEnum.PDFPathBuilder:
						case GCommandEnum.ImageBI:
						case GCommandEnum.ImageDo:
							// A second draw found on the way back means more than one draw in the
							// block.
							if (mtxLst != null)
							{//there should only be one direct draw command
								//if there is a dangling mtx then the rest of the commands are invalid
								return false;
							}
							mtxLst = commLast;
							indLineWidth = parseCmdLstCnt;
							break;
						case GCommandEnum.CGMatrix:
							// A matrix found before any draw lies after the last draw in the
							// block, so the fold is declined.
							if (mtxLst == null)
							{
								return false;
							}
							if (cMove == null)
							{
								cMove = commLast;
							}
							else
							{
								// cMove is the last matrix before the draw; each earlier one is
								// multiplied in as MatrixMultiply(earlier, later) and dropped, so
								// cm A then cm B leaves one command holding A times B.
								cMove.CommandData[0] = GraphicUtil.MatrixMultiply(
									(float[])commLast.CommandData[0],
									(float[])cMove.CommandData[0]);
								commLast.Drop();
							}
							break;
						case GCommandEnum.LineWidth:
						case GCommandEnum.LineCap:
						case GCommandEnum.LineJoin:
						case GCommandEnum.MiterLimit:
						case GCommandEnum.StrokeColor:
						case GCommandEnum.FillColor:
								pLine = true; //This causes the commands with these commands contained in a 
								//path or image draw command to be moved after the gs.
							break;
						case GCommandEnum.LineWidth_R:
						case GCommandEnum.LineCap_R:
						case GCommandEnum.LineJoin_R:
						case GCommandEnum.MiterLimit_R:
						case GCommandEnum.FlattnessTolerance:
						case GCommandEnum.StrokeColor_R:
						case GCommandEnum.FillColor_R:
						case GCommandEnum.RecoverState:
						case GCommandEnum.DroppedCommand:
							break;
						default:
							return false; //we suspect that some level of clip should 
							//still be respected and abort the reduce call
							//potential set of commands. [All may be moved into the gs
							//except the first path render or Image command]
							//Clip Path, Clip AlternatePath, Blendmode, StrokeAlpha, FillAlpha, dashes
							//Pattern Colors(Fcol, Scol)(less sure regarding these two)
					}
				}

				//a queqe was not executed
				if (mtxLst == null)
				{
					return false;
				}

				switch (mtxLst.CommandEnum)
				{
					case GCommandEnum.ImageBI:
					case GCommandEnum.ImageDo:
                        {
                            // If PreparePOPDrop declines, nothing moves and pLine is cleared, yet
                            // the block still counts as reduced. Otherwise the folded matrix
                            // becomes the image's fourth parameter, or is multiplied in front of
                            // one already there.
                            if (!pBuildGS.PreparePOPDrop(pInText, true))
					        {
						        pLine = false;
					        }
					        else
					        {

						        if (cMove != null)
						        {
							        if (mtxLst.CommandData.Length == 3)
							        {
								        mtxLst.AddParam((float[])cMove.CommandData[0]);
							        }
							        else
							        {
								        mtxLst.CommandData[3] = GraphicUtil.MatrixMultiply((float[])cMove.CommandData[0], (float[])mtxLst.CommandData[3]);
							        }

							        cMove.Drop();
						        }
					        }
							reduced = true;
							break;
                        }
					//a path image path containing a line width is being moved to the after the 
					case GCommandEnum.PDFPathBuilder:
                        {
						    //need some more work to fully support this case by setting dash alongside LineWidthMod
                            if (pBuildGS.DashPattern)
                            {
                                return false;
                            }
                            // Paths with a dash pattern decline before this point. When
                            // PreparePOPDrop declines, the block counts as reduced with nothing
                            // moved.
                            if (!pBuildGS.PreparePOPDrop(pInText, true))
					        {
						        pLine = false;
						        reduced = true;
						        break;
					        }
					        float[] floatMtx = null;
					        float scale = 1f;
					        //scale factor from Pen
					        if (cMove != null)
					        {
						        floatMtx = (float[])cMove.CommandData[0];
						        scale = GraphicUtil.GetScale(floatMtx);
					        }
					        // At scale 1 the matrix simply moves onto the path's second parameter,
					        // multiplied in front of an existing one.
					        if (scale == 1f)
					        {
						        if (cMove != null)
						        {
							        cMove.Drop();
							        if (mtxLst.CommandData.Length == 1)
							        {
								        mtxLst.AddParam(floatMtx);
							        }
							        else
							        {
								        mtxLst.CommandData[1] = GraphicUtil.MatrixMultiply(floatMtx,(float[])mtxLst.CommandData[1]);
							        }
						        }
					        }
					        else
					        {
						        //this will parse faster than the modifying the LineWidth command first
						        cMove.Drop();
						        // A scale other than 1 implies cMove is set; its matrix moves onto
						        // the path the same way.
						        if (mtxLst.CommandData.Length == 1)
						        {
							        mtxLst.AddParam(floatMtx);
						        }
						        else
						        {
							        floatMtx = GraphicUtil.MatrixMultiply(floatMtx, (float[])mtxLst.CommandData[1]);
							        mtxLst.CommandData[1] = floatMtx;
						        }

						        // The width is rescaled from the combined matrix. The command just
						        // before the draw is reused when it is LineWidth_R, LineWidth or
						        // dropped; otherwise a new LineWidth_R is inserted there and
						        // indKeepMe grows by one so the later walk covers the longer list.
						        scale = GraphicUtil.GetScale(floatMtx);

						        GCommand lincCom = parsedContent.CommandList[indLineWidth - 1];
						        switch (lincCom.CommandEnum)
						        {
							        case GCommandEnum.LineWidth_R:
								        lincCom.Reset(GCommandEnum.LineWidth_R,pBuildGS.LineWidth * scale);
								        break;
							        case GCommandEnum.LineWidth:
							        case GCommandEnum.DroppedCommand:
								        lincCom.Reset(GCommandEnum.LineWidth_R, pBuildGS.LineWidth * scale);
								        pLine = true;
								        break;
							        default:
								        parsedContent.CommandList.Insert(indLineWidth - 1, new GCommand(GCommandEnum.LineWidth_R, pBuildGS.LineWidth * scale));
								        indKeepMe++;
								        pLine = true;
								        break;
						        }
					        }
							reduced = true;
							break;
                        }
				}


				// With pLine set, every line and color setter in the block becomes its _R form and
				// RecoverState is appended after them.
				if (pLine)
				{
					parseCmdLstCnt = indKeepMe;
					while (parseCmdLstCnt > pPopIndex)
					{
						commLast = (parsedContent.CommandList[--parseCmdLstCnt]);
						switch (commLast.CommandEnum)
						{
							case GCommandEnum.StrokeColor:
								commLast.CommandEnum = GCommandEnum.StrokeColor_R;
								continue;
							case GCommandEnum.LineWidth:
								commLast.CommandEnum = GCommandEnum.LineWidth_R;
								continue;
							case GCommandEnum.LineCap:
								commLast.CommandEnum = GCommandEnum.LineCap_R;
								continue;
							case GCommandEnum.LineJoin:
								commLast.CommandEnum = GCommandEnum.LineJoin_R;
								continue;
							case GCommandEnum.MiterLimit:
								commLast.CommandEnum = GCommandEnum.MiterLimit_R;
								continue;
							case GCommandEnum.FillColor:
								commLast.CommandEnum = GCommandEnum.FillColor_R;
								continue;
							default:
								continue;
						}
					}
					parsedContent.CommandList.Add(new GCommand(GCommandEnum.RecoverState));
				}


				return reduced;
			}

			// Larger blocks are handled only when GSCloneType is Value and the list holds under
			// 100 commands in all. Setters become _R forms walking back; meeting an _R or
			// RecoverState from an earlier fold undoes this pass's conversions and returns false.
			if (pBuildGS.GSCloneType == GSCloneEnum.Value && parseCmdLstCnt < 100)
			{
				int tmpKeepMe = parseCmdLstCnt - 1; //tracks the commands we should reset if we fail.
				bool keepMeDirty = false;
				while (parseCmdLstCnt > pPopIndex)
				{
					GCommand commLast = (parsedContent.CommandList[--parseCmdLstCnt]);
					switch (commLast.CommandEnum)
					{
						case GCommandEnum.FillColor:
							commLast.CommandEnum = GCommandEnum.FillColor_R;
							keepMeDirty = true;
							continue;
						case GCommandEnum.StrokeColor:
							commLast.CommandEnum = GCommandEnum.StrokeColor_R;
							keepMeDirty = true;
							continue;
						case GCommandEnum.LineWidth:
							commLast.CommandEnum = GCommandEnum.LineWidth_R;
							keepMeDirty = true;
							continue;
						case GCommandEnum.LineCap:
							commLast.CommandEnum = GCommandEnum.LineCap_R;
							keepMeDirty = true;
							continue;
						case GCommandEnum.LineJoin:
							commLast.CommandEnum = GCommandEnum.LineJoin_R;
							keepMeDirty = true;
							continue;
						case GCommandEnum.MiterLimit:
							commLast.CommandEnum = GCommandEnum.MiterLimit_R;
							keepMeDirty = true;
							continue;
						case GCommandEnum.LineWidth_R:
						case GCommandEnum.LineCap_R:
						case GCommandEnum.LineJoin_R:
						case GCommandEnum.MiterLimit_R:
						case GCommandEnum.StrokeColor_R:
						case GCommandEnum.FillColor_R:
						case GCommandEnum.RecoverState:
							break;
						default:
							continue;
					}

					//we should not mark dirty if there was no dirting operation.
					while (keepMeDirty && parseCmdLstCnt < tmpKeepMe)
					{
						// The forward walk starts just after the found command, so only the
						// commands this pass converted are turned back.
						commLast = (parsedContent.CommandList[++parseCmdLstCnt]);
						switch (commLast.CommandEnum)
						{
							case GCommandEnum.StrokeColor_R:
								commLast.CommandEnum = GCommandEnum.StrokeColor;
								break;
							case GCommandEnum.LineWidth_R:
								commLast.CommandEnum = GCommandEnum.LineWidth;
								break;
							case GCommandEnum.LineCap_R:
								commLast.CommandEnum = GCommandEnum.LineCap;
								break;
							case GCommandEnum.LineJoin_R:
								commLast.CommandEnum = GCommandEnum.LineJoin;
								break;
							case GCommandEnum.MiterLimit_R:
								commLast.CommandEnum = GCommandEnum.MiterLimit;
								break;
							case GCommandEnum.FillColor_R:
								commLast.CommandEnum = GCommandEnum.FillColor;
								break;
						}
					}
					return false;
				}

				// Reaching q's index without meeting an earlier fold drops the state and appends
				// RecoverState.
				pBuildGS.PreparePOPDrop(pInText, true);
				parsedContent.CommandList.Add(new GCommand(GCommandEnum.RecoverState));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Parse the text contents of the PDF content stream
		/// </summary>
		///  <param name="pTextData">The text data object</param>
		internal bool ParseText(PDFTextData pTextData, CancellationToken cancel)
		{
			// Text positions are scaled by the page's UserUnit; a UserUnit of 2 doubles every
			// coordinate, and without a page the identity is kept.
			BBMatrix text2UserMatrix = BBMatrix.Identity;
            if (pTextData.Page != null)
            {
                text2UserMatrix.Scale(pTextData.Page.UserUnit, pTextData.Page.UserUnit);
            }
 
			return ParseText(pTextData, text2UserMatrix, cancel);
		}

		/// <summary>
		/// Parse the text contents of the PDF content stream using a transformation matrix
		/// </summary>
		///  <param name="pTextData">The text data object</param>
		///  <param name="pCTM">The Current Transformation Matrix</param>
		private bool ParseText(PDFTextData pTextData, BBMatrix pCTM, CancellationToken cancel, HashSet<PDFXRefPtr> pParentFormPtrs = null)
		{
			// Tracks q/Q, cm, text state and forms, handing each shown string with its text state
			// and CTM to BuildCommand. Returns true when the stream ends or there is none, and
			// false on cancellation or a failed load.
			_contentStream.BeginParse();

			_parseComplete = false;
			if (_parseComplete || cancel.IsCancellationRequested)
			{
				return false;
			}

			if (!_contentStream.HasDataStream())
			{
				return true;
			}

			if (!_contentStream.DataStreamLoad(cancel))
			{
				return false;
			}

			int commandCount = 0;
			// A clone kind is kept per q level, None until a cm at that level changes it to
			// Matrix, and saved on cmdArray by q.
			GCommand command = new GCommand(GCommandEnum.PushGS, GSCloneEnum.None);
			Stack<GCommand> cmdArray = new Stack<GCommand>(32);

			Stack<IOCGroup> ocmStack = new Stack<IOCGroup>();
			List<IOCGroup> ocmActiveList = new List<IOCGroup>();
			PDFTextState textState = new PDFTextState();
			// The initial text state is pushed first; q pushes a clone, so Q restores spacing,
			// font and text matrices together with the CTM.
			Stack<PDFTextState> textStack = new Stack<PDFTextState>(64);
			textStack.Push(textState);

			Stack<BBMatrix> ctmStack = new Stack<BBMatrix>(64);

			int tokenBlockCnt = 0;
			PDFBlock[] tokens = new PDFBlock[64];

			if (_parseComplete || cancel.IsCancellationRequested)
			{
				return false;
			}

			//the preceeding code may have dropped the input parentFormPtrs so 
			//we check if we need to create it again.
			if (pParentFormPtrs == null)
			{
				pParentFormPtrs = new HashSet<PDFXRefPtr>();
			}
			// As in Parse, the chain of objects being read guards nested Do against loops and is
			// cleaned up in finally.
			pParentFormPtrs.Add(_docObject.PDFXRefPtr);

			try
			{
				_parseComplete = false;

				while (true)
				{
					if (_parseComplete)
					{
						return true;
					}

					if (cancel.IsCancellationRequested)
					{
						return false;
					}

					//Get the next content stream token
					PDFBlock tokenBlock = _contentStream.GetToken(ref _parseComplete);
					int tokenLength = tokenBlock.Count;
					if (tokenLength == 0)
					{
						continue;
					}
					if (tokenBlock.Data == null)
					{
						continue;
					}

					//this is to optimize the processing time of common tokens by using the ChArToIntBin function
					if (tokenLength <= 3)
					{
						try
						{
							// Known operators clear the operand buffer and are counted; other
							// short tokens fall back to operands. Tokens of four or more bytes are
							// always operands.
							switch (tokenBlock.ToIntBin4())
							{
								case 113: //q Graphics state save
									cmdArray.Push(command);
									textStack.Push(textState.Clone());
									ctmStack.Push(pCTM.Clone());
									command = new GCommand(GCommandEnum.PushGS, GSCloneEnum.None);
									break;
								case 81: //Q Graphics state recover
									// Q pops the clone kind, text state and CTM together; a Q
									// without q is ignored.
									if (cmdArray.Count <= 0)
									{
										break;
									}
									command = cmdArray.Pop();
									textState = textStack.Pop();
									pCTM = ctmStack.Pop();
									break;
								case 25453: //cm Modify CTM
									// Only a None kind becomes Matrix; any other kind is kept.
									// pCTM is premultiplied by the six operands, read last to
									// first.
									if ((GSCloneEnum)command.CommandData[0] == GSCloneEnum.None)
									{
										command.CommandData[0] = GSCloneEnum.Matrix;
									}


									float f2015 = tokens[tokenBlockCnt - 1].ToFloat();
									float f2013 = tokens[tokenBlockCnt - 2].ToFloat();
									float f2012 = tokens[tokenBlockCnt - 3].ToFloat();
									float f2011 = tokens[tokenBlockCnt - 4].ToFloat();
									float f2010 = tokens[tokenBlockCnt - 5].ToFloat();
									float f2009 = tokens[tokenBlockCnt - 6].ToFloat();
									BBMatrix mtx = new BBMatrix(f2009, f2010, f2011, f2012, f2013, f2015);
									pCTM.MultiplyPrepend(mtx);
									break;
								case 16980: // BT Begin text
									textState.BeginText();
									break;
								case 17748: // ET End text
									textState.EndText();
									break;
								case 21603: // Tc Set Character spacing
									float charSpace = tokens[tokenBlockCnt - 1].ToFloat();
									textState.CharSpace = charSpace;
									break;
								case 21623: // Tw Set word spacing
									float wordSpace = tokens[tokenBlockCnt - 1].ToFloat();
									textState.WordSpace = wordSpace;
									break;
								case 21626: // Tz  Horzontal text scaling factory
									float textScale = tokens[tokenBlockCnt - 1].ToFloat();
									// Same conversions as Parse: 50 Tz gives scale 0.5 and 14 TL
									// gives leading -14.
									textState.Scale = textScale / 100f;
									break;
								case 21580: // TL
									float textLead = tokens[tokenBlockCnt - 1].ToFloat();
									textState.Leading = textLead * -1f;
									break;
								case 21606: // Tf
									try
									{
										// The font is loaded through the document's font catalog
										// with the same Helvetica and size-12 fallbacks as Parse;
										// a failed load is logged and leaves the text state
										// unchanged.
										float textSize = tokens[tokenBlockCnt - 1].ToFloat();

										PDFFont textFont = null;
										if (tokenBlockCnt >= 2)
										{
											PDFName fontCatName = new PDFName(tokens[tokenBlockCnt - 2].ToString(), true);
											textFont = _doc.FontCatalog.Load(_docObject, fontCatName.Value, false, false);
										}
										else if (textSize > 0f)
										{
											textFont = _doc.FontCatalog.Load(_docObject, "Helvetica", false, false);
										}
										else
										{//Broken Text size
											textSize = 12;
											int offset = 0;
											PDFName fontCatName = PDFName.ParseData(new PDFBlockStream(tokens[tokenBlockCnt - 1]), ref offset);
											textFont = _doc.FontCatalog.Load(_docObject, fontCatName.Value, false, false);
										}
										textState.PDFFont = textFont;
										textState.FontSize = textSize;
										break;
									}
									catch (System.Exception e1)
									{
										PDFUtil.Report.Err(e1);
										break;
									}
								case 21618: // Tr
									int mode = tokens[tokenBlockCnt - 1].ToInt();
									textState.Render = mode;
									break;
								case 21619: // Ts rise
									float rise = tokens[tokenBlockCnt - 1].ToFloat();
									textState.Rise = rise;
									break;
								case 21572: // TD
									float f2019 = tokens[tokenBlockCnt - 1].ToFloat();
									float f2018 = tokens[tokenBlockCnt - 2].ToFloat();
									// TD sets leading to ty as given and moves by (tx, ty); T*
									// later moves by (0, Leading), so after 14 TL it moves by (0,
									// -14).
									textState.Leading = f2019;
									textState.TextNewLine(f2018, f2019);
									break;
								case 21604: // Td
									float f2021 = tokens[tokenBlockCnt - 1].ToFloat();
									float f2020 = tokens[tokenBlockCnt - 2].ToFloat();
									textState.TextNewLine(f2020, f2021);
									break;
								case 21546: // T*
									textState.TextNewLine(0f, textState.Leading);
									break;
								case 21613: // Tm
									float f2023 = tokens[tokenBlockCnt - 1].ToFloat();
									float f2022 = tokens[tokenBlockCnt - 2].ToFloat();
									float f2017 = tokens[tokenBlockCnt - 3].ToFloat();
									float f2016 = tokens[tokenBlockCnt - 4].ToFloat();
									float f2014 = tokens[tokenBlockCnt - 5].ToFloat();
									float f20142 = tokens[tokenBlockCnt - 6].ToFloat();
									BBMatrix bm = new BBMatrix(f20142, f2014, f2016, f2017, f2022, f2023);
									// The text matrix is replaced without the near-zero snapping
									// Parse applies.
									textState.TextMatrix(bm);
									break;
								case 34: // "
									// " and ' move to the next line first; " then sets character
									// spacing from the second-to-last operand and word spacing
									// from the third-to-last before the string is built.
									textState.TextNewLine(0f, textState.Leading);
									
									PDFString textOut = PDFString.ParseData(tokens[tokenBlockCnt - 1].ToString());
									float v2 = tokens[tokenBlockCnt - 2].ToFloat();
									float v1 = tokens[tokenBlockCnt - 3].ToFloat();
									textState.CharSpace = v2;
									textState.WordSpace = v1;
									pTextData.BuildCommand(textState, textOut, pCTM);
									break;
								case 39: // '
									textState.TextNewLine(0f, textState.Leading);
									PDFString textOut1 = PDFString.ParseData(tokens[tokenBlockCnt - 1].ToString());
									pTextData.BuildCommand(textState, textOut1, pCTM);
									break;
								case 21610: // Tj
									if (tokenBlockCnt < 1)
									{
										break;
									}
									textOut1 = PDFString.ParseData(tokens[tokenBlockCnt - 1].ToString());
									pTextData.BuildCommand(textState, textOut1, pCTM);
									break;
								case 21578: // TJ
									if (tokenBlockCnt < 1 || tokenBlockCnt > tokens.Length)
									{
										break;
									}
									PDFArray textArray = new PDFArray(new PDFBlockStream(tokens[tokenBlockCnt - 1]));
									pTextData.BuildCommand(textState, textArray, pCTM);
									break;
								case 25649: // d1 Type 3 Cache Font
									// The six operands are only read; a missing one throws and is
									// logged like any other operator.
									tokens[tokenBlockCnt - 1].ToFloat();
									tokens[tokenBlockCnt - 2].ToFloat();
									tokens[tokenBlockCnt - 3].ToFloat();
									tokens[tokenBlockCnt - 4].ToFloat();
									tokens[tokenBlockCnt - 5].ToFloat();
									tokens[tokenBlockCnt - 6].ToFloat();
									break;
								case 16969: // BI Inline Image
									 // The inline image is read off the stream so its data is not
									 // taken for tokens.
									 _contentStream.GetInlineImage();
									break;
								case 17519: // Do
									// Only forms are followed; images and other subtypes add
									// nothing. An OC group on the XObject stays in ocmActiveList
									// for the call, and pTextData is told on entry and exit.
									PDFName resName = new PDFName(tokens[tokenBlockCnt - 1].ToString(), true);
									PDFObject xobjOut = _docObject.GetResource("XObject", resName.Value);
									if (xobjOut is PDFStream)
									{
										PDFStream xobj = (PDFStream)xobjOut;
										string subType = ((PDFName)xobj["Subtype"]).Value;
										PDFXRefPtr ocProperty = xobj["OC"] as PDFXRefPtr;
										IOCGroup oGroup = null;
										if (ocProperty != null)
										{
											oGroup = _doc.DocCatalog.OCPropertiesLookup(ocProperty);
										}
										if (oGroup != null)
										{
											ocmActiveList.Add(oGroup);
											pTextData.UpdateOptionalContentFlag(ocmActiveList);
										}
										if (subType == "Form")
										{
											if (pParentFormPtrs.Contains(xobj.PDFXRefPtr))
											{
												PDFUtil.Report.Debug("PDFContent.ParseText", "XObject reference loop found");
											}
											else
											{
												// The clone kind and CTM are saved, the form's
												// Matrix, if any, is premultiplied into pCTM, and
												// the child parser adds text with that CTM; both are
												// restored after.
												cmdArray.Push(command);
												BBMatrix ctmSaved = pCTM.Clone();
												xobj.TrimToLength(_doc, false);
												FormObject formObj = new FormObject(_docObject, xobj);
												PDFArray xObjMatrix = _doc.GetXRefItem(formObj.PDFDict["Matrix"]) as PDFArray;
												if (xObjMatrix != null)
												{
													float f2 = ((PDFNumber)xObjMatrix[0]).ValueFloat;
													float f3 = ((PDFNumber)xObjMatrix[1]).ValueFloat;
													float f4 = ((PDFNumber)xObjMatrix[2]).ValueFloat;
													float f5 = ((PDFNumber)xObjMatrix[3]).ValueFloat;
													float f6 = ((PDFNumber)xObjMatrix[4]).ValueFloat;
													float f7 = ((PDFNumber)xObjMatrix[5]).ValueFloat;
													BBMatrix ctmForm = new BBMatrix(f2, f3, f4, f5, f6, f7);
													pCTM.MultiplyPrepend(ctmForm);
												}
												PDFContentParse formParser = new PDFContentParse(new PDFContentStream(formObj, formObj.StreamList, _contentStream.ReleaseStream));
												formParser.ParseText(pTextData, pCTM, cancel, pParentFormPtrs);

												pCTM = ctmSaved;
												if (cmdArray.Count > 0)
												{
													command = cmdArray.Pop();
												}
											}
										}
										if (oGroup == null)
										{
											break;
										}
										ocmActiveList.Remove(oGroup);
										pTextData.UpdateOptionalContentFlag(ocmActiveList);
										break;
									}
									PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
									break;
								case 4345155://BMC
									// Marked content mirrors Parse: one ocmStack entry per BMC or
									// BDC, null when it is not optional content.
									ocmStack.Push(null);
									break;
								case 4342851://BDC
									if (tokens[tokenBlockCnt - 2].ToString() == "/OC")
									{
										PDFName targetProperty = new PDFName(tokens[tokenBlockCnt - 1].ToString(), true);
										PDFXRefPtr ocmPtr = _docObject.GetResourcePtr("Properties", targetProperty.Value);
										IOCGroup ocm = _doc.DocCatalog.OCPropertiesLookup(ocmPtr);
										ocmStack.Push(ocm);
										if (ocm == null)
										{
											break;
										}
										ocmActiveList.Add(ocm);
										pTextData.UpdateOptionalContentFlag(ocmActiveList);
										break;
									}
									ocmStack.Push(null);
									break;
								case 4541763://EMC
									if (ocmStack.Count > 0 && ocmStack.Pop() != null)
									{
										if (ocmActiveList.Count > 0)
										{
											// EMC removes the most recently added active group
											// before pTextData is updated.
											ocmActiveList.RemoveAt(ocmActiveList.Count - 1);
										}
										pTextData.UpdateOptionalContentFlag(ocmActiveList);
									}
									break;
								//operators without effect on the text
								case 66:
								// Listing these keeps them from being buffered as operands; they
								// are counted and their operands discarded.
								case 70:
								case 71:
								case 74:
								case 75:
								case 77:
								case 83:
								case 87:
								case 98:
								case 99:
								case 100:
								case 102:
								case 103:
								case 104:
								case 105:
								case 106:
								case 107:
								case 108:
								case 109:
								case 110:
								case 115:
								case 118:
								case 119:
								case 121:
								case 16938:
								case 16984:
								case 17235:
								case 17488:
								case 17752:
								case 19792:
								case 21063:
								case 21315:
								case 22314:
								case 25130:
								case 25459:
								case 25648:
								case 26154:
								case 26483:
								case 29285:
								case 29287:
								case 29289:
								case 29539:
								case 29544:
								case 5456718:
								case 7562094:
									break;
								default:
									tokens[tokenBlockCnt++] = tokenBlock;
									continue;
							}
							// Reached only after a handled operator, since the default case
							// continues the loop first.
							tokenBlockCnt = 0;
						}
						catch (Exception e)
						{
							PDFUtil.Report.Err(e);
						}
					}
					else
					{
						tokens[tokenBlockCnt++] = tokenBlock;
						continue;
					}

					// Counts operators that reach the switch, including ones that threw.
					commandCount++;
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			finally
			{
				_contentStream.DataStreamRelease();

				//release our arrays just to be safe
				tokens = null;
				command = null;
				cmdArray = null;
				pTextData = null;

				// The object's reference leaves the shared chain on every exit.
				pParentFormPtrs.Remove(_docObject.PDFXRefPtr);
			}

			// Reached only after an exception escaped the loop; any operator handled before it
			// gives true.
			return commandCount > 0;
		}

		/// <summary>
		/// Parse the vector contents of the PDF content stream
		/// </summary>
		///  <param name="pVectorData">The vector data object</param>
		internal bool ParseVector(APDFVectorData pVectorData, CancellationToken cancel)
		{
			// Starts at identity; unlike ParseText, no UserUnit scaling is applied.
			return ParseVector(pVectorData, BBMatrix.Identity, cancel);
		}

		/// <summary>
		/// Parse the vector contents of the PDF content stream using a transformation matrix
		/// </summary>
		///  <param name="pVectorData">The vector data object</param>
		///  <param name="pCTM">The Current Transformation Matrix</param>
		internal bool ParseVector(APDFVectorData pVectorData,
			BBMatrix pCTM, CancellationToken cancel, HashSet<PDFXRefPtr> pParentFormPtrs = null)
		{
			// Tracks q/Q and cm, builds paths and hands each painted path with the CTM in force at
			// the paint operator to PushVector. Return values follow ParseText.
			_contentStream.BeginParse();

			_parseComplete = false;
			if (_parseComplete || cancel.IsCancellationRequested)
			{
				return false;
			}

			if (!_contentStream.HasDataStream())
			{
				return true;
			}

			if (!_contentStream.DataStreamLoad(cancel))
			{
				return false;
			}

			int commandCount = 0;

			GCommand command = new GCommand(GCommandEnum.PushGS, GSCloneEnum.None);
			Stack<GCommand> cmdArray = new Stack<GCommand>(32);

			Stack<IOCGroup> ocmStack = new Stack<IOCGroup>();
			List<IOCGroup> ocmActiveList = new List<IOCGroup>();

			PDFPathBuilder pdfPathBuilder = new PDFPathBuilder();

			Stack<BBMatrix> ctmStack = new Stack<BBMatrix>(64);

			int tokenBlockCnt = 0;
			PDFBlock[] tokens = new PDFBlock[64];

			if (_parseComplete || cancel.IsCancellationRequested)
			{
				return false;
			}

			//the preceeding code may have dropped the input parentFormPtrs so 
			//we check if we need to create it again.
			if (pParentFormPtrs == null)
			{
				pParentFormPtrs = new HashSet<PDFXRefPtr>();
			}
			pParentFormPtrs.Add(_docObject.PDFXRefPtr);

			try
			{
				_parseComplete = false;

				while (true)
				{
					if (_parseComplete)
					{
						return true;
					}

					if (cancel.IsCancellationRequested)
					{
						return false;
					}

					//Get the next content stream token
					PDFBlock tokenBlock = _contentStream.GetToken(ref _parseComplete);
					int tokenLength = tokenBlock.Count;
					if (tokenLength == 0)
					{
						continue;
					}
					if (tokenBlock.Data == null)
					{
						continue;
					}

					//this is to optimize the processing time of common tokens by using the ChArToIntBin function
					if (tokenLength <= 3)
					{
						try
						{
							switch (tokenBlock.ToIntBin4())
							{
								case 113: //q Graphics state save
									cmdArray.Push(command);
									ctmStack.Push(pCTM.Clone());
									command = new GCommand(GCommandEnum.PushGS, GSCloneEnum.None);
									break;
								case 81: //Q Restore graphics state
									// Q without q is ignored; otherwise the clone kind and CTM are
									// restored together.
									if (cmdArray.Count <= 0)
									{
										break;
									}
									command = cmdArray.Pop();
									pCTM = ctmStack.Pop();
									break;
								case 25453: //cm Modify CTM
									if ((GSCloneEnum)command.CommandData[0] == GSCloneEnum.None)
									{
										command.CommandData[0] = GSCloneEnum.Matrix;
									}

									// Operands are read in order a to f, so 1 0 0 1 50 100 cm
									// premultiplies a translation by (50, 100).
									BBMatrix mtx = new BBMatrix(
										tokens[tokenBlockCnt - 6].ToFloat(),
										tokens[tokenBlockCnt - 5].ToFloat(),
										tokens[tokenBlockCnt - 4].ToFloat(),
										tokens[tokenBlockCnt - 3].ToFloat(),
										tokens[tokenBlockCnt - 2].ToFloat(),
										tokens[tokenBlockCnt - 1].ToFloat());
									pCTM.MultiplyPrepend(mtx);
									break;
								case 109: //m Move to
									// Path operands are read exactly as in Parse.
									float f1002 = tokens[tokenBlockCnt - 1].ToFloat();
									float f1003 = tokens[tokenBlockCnt - 2].ToFloat();
									pdfPathBuilder.MoveTo(f1003, f1002);
									break;
								case 108: //l Line to
									float f1005 = tokens[tokenBlockCnt - 1].ToFloat();
									float f1004 = tokens[tokenBlockCnt - 2].ToFloat();
									pdfPathBuilder.LineTo(f1004, f1005);
									break;
								case 99: //c Curve to
									float f1018 = tokens[tokenBlockCnt - 1].ToFloat();
									float f1019 = tokens[tokenBlockCnt - 2].ToFloat();
									float f1016 = tokens[tokenBlockCnt - 3].ToFloat();
									float f1017 = tokens[tokenBlockCnt - 4].ToFloat();
									float f1014 = tokens[tokenBlockCnt - 5].ToFloat();
									float f1015 = tokens[tokenBlockCnt - 6].ToFloat();
									pdfPathBuilder.CurveTo(f1015, f1014, f1017, f1016, f1019, f1018);
									break;
								case 118: //v Curve to (use current point as first control point)
									float f1022 = tokens[tokenBlockCnt - 1].ToFloat();
									float f1023 = tokens[tokenBlockCnt - 2].ToFloat();
									float f1020 = tokens[tokenBlockCnt - 3].ToFloat();
									float f1021 = tokens[tokenBlockCnt - 4].ToFloat();
									pdfPathBuilder.CurveToV(f1021, f1020, f1023, f1022);
									break;
								case 121: //y Curve to (use 2nd point as control point)
									float f1024 = tokens[tokenBlockCnt - 1].ToFloat();
									float f1025 = tokens[tokenBlockCnt - 2].ToFloat();
									float f1028 = tokens[tokenBlockCnt - 3].ToFloat();
									float f1029 = tokens[tokenBlockCnt - 4].ToFloat();
									pdfPathBuilder.CurveToY(f1029, f1028, f1025, f1024);
									break;
								case 104: //h Close
									pdfPathBuilder.CloseFigure();
									break;
								case 29285: //re Rectangle
									// re is expanded into segments: 10 20 30 40 re moves to
									// (10,20) and draws lines to (40,20), (40,60), (10,60) and
									// back to (10,20), with no CloseFigure.
									float f1032 = tokens[tokenBlockCnt - 1].ToFloat();
									float f1031 = tokens[tokenBlockCnt - 2].ToFloat();
									float f1030 = tokens[tokenBlockCnt - 3].ToFloat();
									float f1033 = tokens[tokenBlockCnt - 4].ToFloat();
									pdfPathBuilder.MoveTo(f1033, f1030);
									pdfPathBuilder.LineTo(f1033 + f1031, f1030);
									pdfPathBuilder.LineTo(f1033 + f1031, f1030 + f1032);
									pdfPathBuilder.LineTo(f1033, f1030 + f1032);
									pdfPathBuilder.LineTo(f1033, f1030);
									break;
								case 83: //S Stroke path
                                    // Paint operators pass a null color space and push the path
                                    // with the current CTM.
                                    pVectorData.PushVector(pdfPathBuilder.Stroke(null), pCTM);
									break;
								case 115: //s Close and stroke path
                                    pVectorData.PushVector(pdfPathBuilder.StrokeClose(null), pCTM);
                                    break;
								case 70: //F Fill path using winding rule
								case 102: //f Fill path using winding rule
                                    pVectorData.PushVector(pdfPathBuilder.FillWinding(null), pCTM);
                                    break;
								case 26154: //f* Fill path using alternating rule
                                    pVectorData.PushVector(pdfPathBuilder.FillAlternate(null), pCTM);
                                    break;
								case 66: //B Fill and then stroke path using winding rule
                                    pVectorData.PushVector(pdfPathBuilder.FillStrokeWinding(null), pCTM);
                                    break;
								case 16938: //B* Fill and then stroke path using alternating rule
                                    pVectorData.PushVector(pdfPathBuilder.FillStrokeAlternate(null), pCTM);
                                    break;
								case 98: //b Close, fill, and then stroke path using winding rule
                                    pVectorData.PushVector(pdfPathBuilder.FillStrokeCloseWinding(null), pCTM);
                                    break;
								case 25130: //b* Close, fill, and then stroke path using alternating rule
                                    pVectorData.PushVector(pdfPathBuilder.FillStrokeCloseAlternate(null), pCTM);
                                    break;
								case 110: //n No fill/stroke, used to end path
                                    // n ends the path without pushing it, so clipping paths are
                                    // never reported.
                                    pdfPathBuilder.Noop();
									break;
								case 16969: // BI Inline Image
									// The inline image is read off the stream so its data is not
									// taken for tokens.
									_contentStream.GetInlineImage();
									break;
								case 17519: // Do
									// Do matches ParseText: forms recurse with their Matrix
									// premultiplied, other subtypes are passed over, and an OC
									// group is active only during the call.
									PDFName resName = new PDFName(tokens[tokenBlockCnt - 1].ToString(), true);
									PDFObject xobjOut = _docObject.GetResource("XObject", resName.Value);
									if (xobjOut is PDFStream)
									{
										PDFStream xobj = (PDFStream)xobjOut;
										string subType = ((PDFName)xobj["Subtype"]).Value;
										PDFXRefPtr ocProperty = xobj["OC"] as PDFXRefPtr;
										IOCGroup oGroup = null;
										if (ocProperty != null)
										{
											oGroup = _doc.DocCatalog.OCPropertiesLookup(ocProperty);
										}
										if (oGroup != null)
										{
											ocmActiveList.Add(oGroup);
											pVectorData.UpdateOptionalContentFlag(ocmActiveList);
										}
										if (subType == "Form")
										{
											if (pParentFormPtrs.Contains(xobj.PDFXRefPtr))
											{
												PDFUtil.Report.Debug("PDFContent.ParseVector", "XObject reference loop found");
											}
											else
											{
												cmdArray.Push(command);
												BBMatrix ctmSaved = pCTM.Clone();
												xobj.TrimToLength(_doc, false);
												FormObject formObj = new FormObject(_docObject, xobj);
												PDFArray xObjMatrix = _doc.GetXRefItem(formObj.PDFDict["Matrix"]) as PDFArray;
												if (xObjMatrix != null)
												{
													BBMatrix ctmForm = new BBMatrix(
														((PDFNumber)xObjMatrix[0]).ValueFloat, 
														((PDFNumber)xObjMatrix[1]).ValueFloat,
														((PDFNumber)xObjMatrix[2]).ValueFloat, 
														((PDFNumber)xObjMatrix[3]).ValueFloat, 
														((PDFNumber)xObjMatrix[4]).ValueFloat,
														((PDFNumber)xObjMatrix[5]).ValueFloat);
													pCTM.MultiplyPrepend(ctmForm);
												}
												PDFContentParse formParser = new PDFContentParse(new PDFContentStream(formObj, formObj.StreamList, 
													_contentStream.ReleaseStream));
												formParser.ParseVector(pVectorData, pCTM, cancel, pParentFormPtrs);

												pCTM = ctmSaved;
												if (cmdArray.Count > 0)
												{
													command = cmdArray.Pop();
												}
											}
										}
										if (oGroup == null)
										{
											break;
										}
										ocmActiveList.Remove(oGroup);
										pVectorData.UpdateOptionalContentFlag(ocmActiveList);
										break;
									}
									PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
									break;
								case 4345155://BMC
									// Marked content is tracked as in ParseText, with pVectorData
									// told of each change.
									ocmStack.Push(null);
									break;
								case 4342851://BDC
									if (tokens[tokenBlockCnt - 2].ToString() == "/OC")
									{
										PDFName targetProperty = new PDFName(tokens[tokenBlockCnt - 1].ToString(), true);
										PDFXRefPtr ocmPtr = _docObject.GetResourcePtr("Properties", targetProperty.Value);
										IOCGroup ocm = _doc.DocCatalog.OCPropertiesLookup(ocmPtr);
										ocmStack.Push(ocm);
										if (ocm == null)
										{
											break;
										}
										ocmActiveList.Add(ocm);
										pVectorData.UpdateOptionalContentFlag(ocmActiveList);
										break;
									}
									ocmStack.Push(null);
									break;
								case 4541763://EMC
									if (ocmStack.Count > 0 && ocmStack.Pop() != null)
									{
										if (ocmActiveList.Count > 0)
										{
											ocmActiveList.RemoveAt(ocmActiveList.Count - 1);
										}
										pVectorData.UpdateOptionalContentFlag(ocmActiveList);
									}
									break;
								//operators without effect on the vectors
								case 34:
								// Text, color, line-style and clip operators are listed so they
								// are counted and their operands dropped rather than buffered.
								case 39:
								case 71:
								case 74:
								case 75:
								case 77:
								case 87:
								case 100:
								case 103:
								case 105:
								case 106:
								case 107:
								case 119:
								case 16980:
								case 16984:
								case 17235:
								case 17488:
								case 17748:
								case 17752:
								case 19792:
								case 21063:
								case 21315:
								case 21546:
								case 21572:
								case 21578:
								case 21580:
								case 21603:
								case 21604:
								case 21606:
								case 21610:
								case 21613:
								case 21618:
								case 21619:
								case 21623:
								case 21626:
								case 22314:
								case 25459:
								case 25648:
								case 25649:
								case 26483:
								case 29287:
								case 29289:
								case 29539:
								case 29544:
								case 5456718:
								case 7562094:
									break;
								default:
									tokens[tokenBlockCnt++] = tokenBlock;
									continue;
							}
							tokenBlockCnt = 0;
						}
						catch (Exception e)
						{
							PDFUtil.Report.Err(e);
						}
					}
					else
					{
						tokens[tokenBlockCnt++] = tokenBlock;
						continue;
					}
					// Counts operators that reach the switch, including ones that threw.
					commandCount++;
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			finally
			{
				_contentStream.DataStreamRelease();

				//release our arrays just to be safe
				tokens = null;
				command = null;
				cmdArray = null;

				// Removed on every exit, so a later Do of the same form is not taken for a loop.
				pParentFormPtrs.Remove(_docObject.PDFXRefPtr);
			}

			// Reached only after an exception escaped the loop; any operator handled before it
			// gives true.
			return commandCount > 0;
		}
	}
}
