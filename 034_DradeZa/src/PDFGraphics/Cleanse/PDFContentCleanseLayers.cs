/*
 * Removes or redacts page or form content according to optional-content layers, using two passes
 * and a save step. ParseCleanseData reads the content stream operator by operator, tracks
 * graphics, text and transform state, and records each operator as a command item. Nested forms
 * are parsed recursively with the same settings. CleanseData then walks the recorded items with a
 * stack of marked-content layers, marking items droppable or redacting shapes and forms, and runs
 * the base cleanup passes. DataStreamSavePostProcess later copies back to the saved stream the
 * annotation references that the layer rules keep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.Fonts;
using DradeZa.Fonts.TextData;
using DradeZa.Annotations;

namespace DradeZa.PDFGraphics.Cleanse
{
  /// <summary>
  /// Cleanse pass driven by a set of chosen layers and two switches: one deletes content on a
  /// chosen layer, the other deletes content outside any layer. RunProcess must run
  /// ParseCleanseData before CleanseData, because CleanseData only reads the item list that parsing
  /// fills.
  /// </summary>
  internal class PDFContentCleanseLayers: PDFContentCleanseBase
  {
    /// <summary>
    /// Layers whose content is targeted; membership is tested with HashSet lookups against OCGroup
    /// casts of the resolved groups.
    /// </summary>
    private HashSet<OCGroup> m_oOCGroups;
    /// <summary>
    /// When true, shapes and forms inside marked content tagged with a chosen layer are redacted or
    /// dropped.
    /// </summary>
    private bool m_bDeleteContentOnLayer;
    /// <summary>
    /// When true, content outside any resolved layer is redacted or dropped; nested forms get a
    /// per-form value from GetFormCleanse.
    /// </summary>
    private bool m_bDeleteLayerless;
    /// <summary>
    /// Redaction regions passed to every shape and form redaction; it holds only the one white
    /// region added in the constructor.
    /// </summary>
    private List<RedactItem> m_oRedactItems;

    #region Constructors
    /// <summary>
    /// Builds the cleanse for a page-level object whose dictionary is its content stream, with an
    /// empty bounding rectangle and no parent form pointers.
    /// </summary>
    internal PDFContentCleanseLayers(DocObject pDocObject,
                                     HashSet<OCGroup> pOCGroups,
                                     bool pDeleteContentOnLayer,
                                     bool pDeleteLayerless,
                                     int pProgressID)
        : base(pDocObject, BuildList(pDocObject.Dict as PDFStream), BBRectangleF.Empty, pProgressID, null)
    {
      m_oOCGroups = pOCGroups;
      m_bDeleteContentOnLayer = pDeleteContentOnLayer;
      m_bDeleteLayerless = pDeleteLayerless;
      m_oRedactItems = new List<RedactItem>();
      // One white region with very large coordinates, so redaction of a flagged shape is not
      // limited to part of the page.
      m_oRedactItems.Add(new RedactItem(new BBRectangle(-32768, -32768, 65534, 65534), BBColor.White));
    }

    /// <summary>
    /// Builds the cleanse for an explicit list of streams, as used for nested forms; the parent
    /// form pointer set is shared so reference loops across nesting levels can be detected.
    /// </summary>
    internal PDFContentCleanseLayers(DocObject pDocObject,
                                     List<PDFStream> pPDFStreamList,
                                     HashSet<OCGroup> pOCGroups,
                                     bool pDeleteContentOnLayer,
                                     bool pDeleteLayerless,
                                     int pProgressID, 
                                     HashSet<PDFXRefPtr> pParentFormPtrs = null)
        : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, pParentFormPtrs)
    {
      m_oOCGroups = pOCGroups;
      m_bDeleteContentOnLayer = pDeleteContentOnLayer;
      m_bDeleteLayerless = pDeleteLayerless;
      m_oRedactItems = new List<RedactItem>();
      m_oRedactItems.Add(new RedactItem(new BBRectangle(-32768, -32768, 65534, 65534), BBColor.White));
    }
    #endregion

    /// <summary>
    /// Creates the child cleanse for a form drawn with Do, passing on the layer set, the on-layer
    /// switch, the progress ID and the shared parent pointers. The layerless switch stays on for
    /// the child only if it was on here and the form's own /OC does not resolve to a group, so a
    /// form that carries a layer is not treated as layerless inside.
    /// </summary>
    protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
    {
      var deleteWhenOFF = m_bDeleteLayerless;
      if (deleteWhenOFF)
      {
        // A missing /OC entry gives a null pointer, which counts as no layer.
        var ptr = formObject.Dict["OC"] as PDFXRefPtr;
        deleteWhenOFF = ((ptr == null) ? null : m_oDoc.DocCatalog.OCPropertiesLookup(ptr)) == null;
      }
      var formParse = new PDFContentCleanseLayers(formObject,
                                                  formObject.StreamList,
                                                  m_oOCGroups,
                                                  m_bDeleteContentOnLayer,
                                                  deleteWhenOFF,
                                                  m_iProgressID,
                                                  m_oParentFormPtrs);
      // The child shares this cleanse's resource pointer manager rather than building its own.
      formParse.SetResourcePtrManager(m_oResourcePtrManager);
      return formParse;
    }

    /// <summary>
    /// Returns true as soon as any entry on the marked-content stack is a chosen group. Untagged
    /// entries are pushed as null, and entries that are not OCGroup instances are cast to null
    /// before the lookup.
    /// </summary>
    private bool ContainsChosenLayer(Stack<IOCGroup> pLayerStack)
    {
      foreach (IOCGroup t in pLayerStack)
      {
        if (m_oOCGroups.Contains(t as OCGroup))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Resets the resource counters of the image, form and font item types before the base run, and
    /// resets them again afterwards with false. Any page reload needed by this run or a sub-form
    /// marks the document as redacted.
    /// </summary>
    public override bool RunProcess(bool pDoUnload = true)
    {
      ParseCommandItemImage.ResetResourceCounter(true);
      ParseCommandItemFormObject.ResetResourceCounter(true);
      ParseCommandItemTextFont.ResetResourceCounter(true);
      var bParseResult = base.RunProcess(pDoUnload);
      if (m_bRequiresPageReload) { m_oDoc.Redacted = true; }
      ParseCommandItemImage.ResetResourceCounter(false);
      ParseCommandItemFormObject.ResetResourceCounter(false);
      ParseCommandItemTextFont.ResetResourceCounter(false);
      return bParseResult;
    }

    /// <summary>
    /// Tokenises the content stream and builds m_oParseCmdItemList. Operands are collected into
    /// oSyntaxBlockArray until an operator token arrives, then the operator reads them backwards
    /// from iIndex. For "10 20 m", slot 0 holds 10, slot 1 holds 20 and iIndex is 2, so ty is slot
    /// 1 and tx is slot 0. Returns false if the stream has no data, fails to load or is cancelled.
    /// </summary>
    protected override bool ParseCleanseData(AColorSpace pDefaultStrockCS, AColorSpace pDefaultFillCS)
    {
      if (!m_oContentStream.HasDataStream())
      {
        return false;
      }
      if (!m_oContentStream.DataStreamLoad(_cancellationToken))
      {
        return false;
      }

      int iCommandCount = 0;
      IColorspaceFactory oColorSpaceFactory = PDFFactory.Internal.GetColorSpaceFactory();
      // Missing default colour spaces fall back to DeviceGray for both stroke and fill.
      BuildGraphicsStates oGState = new BuildGraphicsStates(null, (pDefaultStrockCS != null ? pDefaultStrockCS : oColorSpaceFactory.CreateDeviceGray()), (pDefaultFillCS != null ? pDefaultFillCS : oColorSpaceFactory.CreateDeviceGray()));
      Stack<BuildGraphicsStates> oGSStack = new Stack<BuildGraphicsStates>(32);
      Stack<PDFTextState> oTextStack = null;
      PDFTextState oTextState = new PDFTextState();
      // The text stack starts with the initial text state so that it stays in step with the
      // graphics stack on q and Q.
      oTextStack = new Stack<PDFTextState>(64);
      oTextStack.Push(oTextState);

      PDFPathBuilder oPathBuilder = new PDFPathBuilder();
      // The starting clip is an empty even-odd path; it is replaced whenever W or W* appears and
      // is handed to shading items.
      PDFPath oClipPath = oPathBuilder.CreateFillAlternate();

      #region Large Object Allocations
      PDFTextData oPDFTextData = new PDFTextData(m_oPage, PDFTextData.TextDataModeEnum.Generic);
      BBPointF oPathPoint2D = BBPointF.Empty;
      BBPointF oPrevMoveToPoint2D = BBPointF.Empty;
      Stack<BBMatrix> oCTMStack = new Stack<BBMatrix>(64);
      // Working copy of the current transform; cm changes it in place, and q/Q save and restore
      // clones of it.
      BBMatrix oCTMCache = m_oCurrentMatrix;
      // Holds the item recorded for each q so the matching Q can mark it droppable.
      Stack<ParseCommandItem> oGSClosedCmdItemStack = new Stack<ParseCommandItem>(64);
      ParseCommandItem oLastOperation;
      int iIndex = 0;
      #endregion

      // Operand buffer sized by the content stream; operands beyond its length are discarded
      // without error.
      PDFBlockStream[] oSyntaxBlockArray = PDFContentStream.BuildBlockDataArray();
      if (m_bCancelParseUser) { m_oContentStream.DataStreamRelease(); return false; }

      try
      {
        PDFUtil.Report.TimerStart("Cleanse.ParseData");
        // Registers this object as being on the current form chain so that a Do which reaches it
        // again is skipped; the finally block removes it.
        m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);
        m_oProgressUpdate.ProgressInitalize((int)m_oContentStream.Length);
        int iBTCount = 0;
        // Text, image and form items record their positions with this hit tester, which is created
        // without bounds.
        m_oHitTester = WinHitTestFactory.CreateInfinite();
        while (true)
        {
          // Progress is reported by stream position whenever the operator count is a multiple of
          // 100, including at 0 before the first operator.
          if (((iCommandCount % 100) == 0))
          {
            m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);
          }
          if ((m_bParseComplete) == true)
          {
            break;
          }
          if (m_bCancelParseUser)
          {
            return false;
          }

          PDFBlockStream oToken = GetToken();
          if ((oToken != null))
          {
            if ((oToken.Count > 0))
            {
              // Only tokens of up to three characters are tried as operators; longer tokens always
              // go into the operand buffer.
              if ((oToken.Count <= 3))
              {
                try
                {
                  // Case labels pack an operator's characters into successive bytes with the last
                  // one lowest, so "re" is ('r' << 8) + 'e' and "SCN" uses three bytes.
                  switch (oToken.ToIntBin4())
                  {
                    #region Graphics State
                    //Line Width
                    case ((int)'w' << 0):
                      {
                        // Most operators are recorded with their operand count; the operands are
                        // taken from the slots just before iIndex.
                        AddCmdItem('w', iIndex, 1, oSyntaxBlockArray);
                        oGState.SetLineWidth(oSyntaxBlockArray[iIndex - 1].ToFloat());
                        break;
                      }

                    //Line Cap
                    case ((int)'J' << 0):
                      {
                        AddCmdItem('J', iIndex, 1, oSyntaxBlockArray);
                        oGState.SetLineCap(oSyntaxBlockArray[iIndex - 1].ToInt());
                        break;
                      }

                    //Line Join
                    case ((int)'j' << 0):
                      {
                        AddCmdItem('j', iIndex, 1, oSyntaxBlockArray);
                        oGState.SetLineJoin(oSyntaxBlockArray[iIndex - 1].ToInt());
                        break;
                      }

                    //Miter Limit
                    case ((int)'M' << 0):
                      {
                        AddCmdItem('M', iIndex, 1, oSyntaxBlockArray);
                        oGState.SetMiterLimit(oSyntaxBlockArray[iIndex - 1].ToFloat());
                        break;
                      }

                    //Dash Pattern
                    case ((int)'d' << 0):
                      {
                        // Dash pattern and rendering intent do not change tracked values, but they
                        // set the clone type of the current state to Full.
                        oGState.GSCloneType = GSCloneEnum.Full;
                        AddCmdItem('d', iIndex, 2, oSyntaxBlockArray);
                        break;
                      }

                    //Rendering Intent
                    case ((int)'r' << 8) + ((int)'i' << 0):
                      {
                        oGState.GSCloneType = GSCloneEnum.Full;
                        AddCmdItem((('r' << 8) + 'i'), iIndex, 1, oSyntaxBlockArray);
                        break;
                      }

                    //Flatness
                    case ((int)'i' << 0):
                      {
                        AddCmdItem('i', iIndex, 1, oSyntaxBlockArray);
                        break;
                      }

                    //Set All Graphics State for Parameters
                    case ((int)'g' << 8) + ((int)'s' << 0):
                      {
                        // Resolves the named ExtGState dictionary from the resources and copies
                        // the line settings into the tracked state. Keys that are not tracked,
                        // such as the dash, font, blend mode and alpha entries, set the clone type
                        // to Full.
                        AddCmdItem((('g' << 8) + 's'), iIndex, 1, oSyntaxBlockArray);
                        oGState.GSCloneType = GSCloneEnum.Full;
                        bool bOPFlag = false;
                        PDFName oGStateDicName = new PDFName(oSyntaxBlockArray[iIndex - 1].ToString(), true);
                        PDFDictionary oGStateDictionary = m_oDoc.GetXRefItem(m_oDocObject.GetResource("ExtGState", oGStateDicName.Value)) as PDFDictionary;
                        // A name that does not resolve to a dictionary throws here; the outer
                        // catch reports it, clears the operands and goes on with the next token.
                        foreach (string sKey in oGStateDictionary.GetKeys())
                        {
                          PDFObject oValue = oGStateDictionary[sKey];
                          if (oValue != null)
                          {
                            switch (sKey)
                            {
                              case "LW":
                                oGState.SetLineWidth((oValue as PDFNumber).ValueFloat);
                                break;
                              case "LC":
                                oGState.SetLineCap((oValue as PDFNumber).ValueInt);
                                break;

                              case "LJ":
                                oGState.SetLineJoin((oValue as PDFNumber).ValueInt);
                                break;

                              case "ML":
                                oGState.SetMiterLimit((oValue as PDFNumber).ValueFloat);
                                break;

                              case "D":
                                oGState.GSCloneType = GSCloneEnum.Full;
                                break;
                              case "OP":
                              case "op":
                              case "OPM":
                                {
                                  // OP, op and OPM are read together the first time any of them is
                                  // met, so the later keys of the group are skipped.
                                  if (bOPFlag == true)
                                  {
                                    break;
                                  }
                                  bOPFlag = true;
                                  bool bFillOP = false;
                                  bool bStrokeOP = false;
                                  PDFBool oTemp = oGStateDictionary["OP"] as PDFBool;
                                  if (oTemp != null)
                                  {
                                    bFillOP = oTemp.Value;
                                  }
                                  oTemp = oGStateDictionary["op"] as PDFBool;
                                  if (oTemp != null)
                                  {
                                    bStrokeOP = oTemp.Value;
                                  }
                                  PDFNumber oNum = oGStateDictionary["OPM"] as PDFNumber;
                                  if (oNum == null)
                                  {
                                    break;
                                  }
                                  int iOPM = oNum.ValueInt;
                                  break;
                                }
                              case "Font":
                                oGState.GSCloneType = GSCloneEnum.Full;
                                PDFUtil.Report.Msg(@"Reactor\GraphicsState", "Found Font Entry");
                                break;
                              case "BM":
                                oGState.GSCloneType = GSCloneEnum.Full;
                                break;
                              case "CA":
                                oGState.GSCloneType = GSCloneEnum.Full;
                                break;
                              case "ca":
                                oGState.GSCloneType = GSCloneEnum.Full;
                                break;
                            }
                          }
                        }
                        break;
                      }

                    //Save Graphics State
                    case ((int)'q' << 0):
                      {
                        // Saves the graphics, text and transform state, then continues on a clone
                        // so changes made before the matching Q do not reach the saved copy.
                        oGSClosedCmdItemStack.Push(AddCmdItem('q'));
                        oGSStack.Push(oGState);
                        oGState = oGState.Clone();
                        oTextStack.Push(oTextState.Clone());
                        oCTMStack.Push(oCTMCache.Clone());
                        break;
                      }

                    //Restore Graphics State
                    case ((int)'Q' << 0):
                      {
                        // A Q without a matching q is ignored and not recorded.
                        if ((oGSStack.Count > 0))
                        {

                          //OK, we have to see if we can redact this for sure
                          oLastOperation = oGSClosedCmdItemStack.Pop();
                          // When PreparePOP accepts the pop, passing whether text is open, the
                          // matching q is marked droppable and this Q is never recorded, so the
                          // pair leaves the output together. Otherwise Q is recorded normally.
                          if (oGState.PreparePOP((iBTCount > 0)))
                          {
                            oLastOperation.Droppable = true;
                          }
                          else
                          {
                            AddCmdItem('Q');
                          }
                          // All three stacks are popped together, which keeps them the same depth
                          // as the q entries.
                          oGState = oGSStack.Pop();
                          oTextState = oTextStack.Pop();
                          oCTMCache = oCTMStack.Pop();
                        }
                        break;
                      }

                    //Modify CTM
                    case ((int)'c' << 8) + ((int)'m' << 0):
                      {
                        // Operands a to f occupy the six slots before iIndex, with a in the lowest
                        // slot. The new matrix is prepended to the cached transform, so it applies
                        // before the transform already in effect.
                        oGState.GSCloneType = GSCloneEnum.Matrix;
                        float f = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        float e = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        float d = oSyntaxBlockArray[iIndex - 3].ToFloat();
                        float c = oSyntaxBlockArray[iIndex - 4].ToFloat();
                        float b = oSyntaxBlockArray[iIndex - 5].ToFloat();
                        BBMatrix oCTMEdit = new BBMatrix(oSyntaxBlockArray[(iIndex - 6)].ToFloat(), b, c, d, e, f);
                        oCTMCache.MultiplyPrepend(oCTMEdit);
                        AddCmdItem((('c' << 8) + 'm'), iIndex, 6, oSyntaxBlockArray);
                        break;
                      }
                    #endregion

                    #region Path Operations
                    //Move To
                    case ((int)'m' << 0):
                      {
                        // Path construction operators are recorded as sub-items; a painting
                        // operator later turns the built path into one path item.
                        AddSubCmdItem('m', iIndex, 2, oSyntaxBlockArray);
                        float ty = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        float tx = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        oPathBuilder.MoveTo(tx, ty);
                        // Despite the name, this field holds the current point after every path
                        // segment, not only after m.
                        oPrevMoveToPoint2D = new BBPointF(tx, ty);
                        break;
                      }

                    //Line To
                    case ((int)'l' << 0):
                      {
                        AddSubCmdItem('l', iIndex, 2, oSyntaxBlockArray);
                        oPathPoint2D.Y = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        oPathPoint2D.X = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        // A line to the current point is moved up by 0.001 so that no segment has
                        // zero length. For "5 5 m 5 5 l" the builder receives a line to 5, 5.001.
                        if (oPrevMoveToPoint2D != oPathPoint2D)
                        {
                          oPathBuilder.LineTo(oPathPoint2D);
                        }
                        else
                        {
                          oPathPoint2D.Y += 0.001f;
                          oPathBuilder.LineTo(oPathPoint2D);
                        }
                        oPrevMoveToPoint2D = oPathPoint2D;
                        break;
                      }

                    //Bézier Curve
                    case ((int)'c' << 0):
                      {
                        AddSubCmdItem('c', iIndex, 6, oSyntaxBlockArray);
                        float @by = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        float t = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        float s = oSyntaxBlockArray[iIndex - 3].ToFloat();
                        float r = oSyntaxBlockArray[iIndex - 4].ToFloat();
                        float q = oSyntaxBlockArray[iIndex - 5].ToFloat();
                        float p = oSyntaxBlockArray[iIndex - 6].ToFloat();
                        // All six operands feed the builder, and the end point becomes the current
                        // point.
                        oPathBuilder.CurveTo(p, q, r, s, t, @by);
                        oPrevMoveToPoint2D = new BBPointF(t, @by);
                        break;
                      }

                    //BÉzier Curve with 2nd point as start
                    case ((int)'v' << 0):
                      {
                        AddSubCmdItem('v', iIndex, 4, oSyntaxBlockArray);
                        float @by = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        float t = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        float s = oSyntaxBlockArray[iIndex - 3].ToFloat();
                        float r = oSyntaxBlockArray[iIndex - 4].ToFloat();
                        oPathBuilder.CurveToV(r, s, t, @by);
                        oPrevMoveToPoint2D = new BBPointF(t, @by);
                        break;
                      }

                    //BÉzier Curve with 3rd point as end
                    case ((int)'y' << 0):
                      {
                        AddSubCmdItem('y', iIndex, 4, oSyntaxBlockArray);
                        float @by = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        float t = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        float s = oSyntaxBlockArray[iIndex - 3].ToFloat();
                        float r = oSyntaxBlockArray[iIndex - 4].ToFloat();
                        oPathBuilder.CurveToY(r, s, t, @by);
                        oPrevMoveToPoint2D = new BBPointF(t, @by);
                        break;
                      }

                    //Closes the current path
                    case ((int)'h' << 0):
                      {
                        AddSubCmdItem('h');
                        oPathBuilder.CloseFigure();
                        break;
                      }

                    //Add a rectangle to the path
                    case ((int)'r' << 8) + ((int)'e' << 0):
                      {
                        AddSubCmdItem((('r' << 8) + 'e'), iIndex, 4, oSyntaxBlockArray);
                        float @by = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        float t = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        float s = oSyntaxBlockArray[iIndex - 3].ToFloat();
                        float r = oSyntaxBlockArray[iIndex - 4].ToFloat();
                        oPathBuilder.Rectangle(r, s, t, @by);
                        // After re, the rectangle's x, y corner is treated as the current point.
                        oPrevMoveToPoint2D = new BBPointF(r, s);
                        break;
                      }

                    //Stroke Current Path
                    case ((int)'S' << 0):
                      {
                        // Painting passes the builder's finished path and the current transform to
                        // a path item. The closing variants s, b and b* close the figure first.
                        AddCmdItemPath('S', oPathBuilder.Stroke(), oCTMCache);
                        break;
                      }

                    //Stroke Current Path and close
                    case ((int)'s' << 0):
                      {
                        oPathBuilder.CloseFigure();
                        AddCmdItemPath('s', oPathBuilder.Stroke(), oCTMCache);
                        break;
                      }

                    //Fill Current Path
                    case ((int)'f' << 0):
                    // F is recorded as f, so both produce the same item.
                    case ((int)'F' << 0):
                      {
                        AddCmdItemPath('f', oPathBuilder.FillWinding(), oCTMCache);
                        break;
                      }

                    //Fill Current Path using even-odd
                    case ((int)'f' << 8) + ((int)'*' << 0):
                      {
                        AddCmdItemPath((('f' << 8) + '*'), oPathBuilder.FillAlternate(), oCTMCache);
                        break;
                      }

                    //Fill and Stroke Path
                    case ((int)'B' << 0):
                      {
                        AddCmdItemPath('B', oPathBuilder.FillStrokeWinding(), oCTMCache);
                        break;
                      }

                    //Fill and Stroke Path using even-odd fill algorithm
                    case ((int)'B' << 8) + ((int)'*' << 0):
                      {
                        AddCmdItemPath((('B' << 8) + '*'), oPathBuilder.FillStrokeAlternate(), oCTMCache);
                        break;
                      }

                    //Close, Fill and Stroke Path
                    case ((int)'b' << 0):
                      {
                        oPathBuilder.CloseFigure();
                        AddCmdItemPath('b', oPathBuilder.FillStrokeWinding(), oCTMCache);
                        break;
                      }

                    //Close, Fill and Stroke Path using even-odd fill algorithm
                    case ((int)'b' << 8) + ((int)'*' << 0):
                      {
                        oPathBuilder.CloseFigure();
                        AddCmdItemPath((('b' << 8) + '*'), oPathBuilder.FillStrokeAlternate(), oCTMCache);
                        break;
                      }

                    //End path, no fill
                    //"n" can mean other things not related to path operations, this logic will
                    //need to be reviewed to ensure more complex processing will centinue to work
                    case ((int)'n' << 0):
                      {
                        // n is recorded as a path item with a no-op paint result; a clip set just
                        // before it is already recorded by W or W*.
                        AddCmdItemPath('n', oPathBuilder.Noop(), oCTMCache);
                        break;
                      }

                    //Clip Path
                    case ((int)'W' << 0):
                      {
                        // The clip is kept in two forms: the untransformed path for the recorded
                        // item, and a copy transformed by the current matrix for later shading
                        // items.
                        PDFPath oClipPathLocal = oPathBuilder.CreateFillWinding();
                        oClipPath = oClipPathLocal.Clone();
                        oClipPath.Transform(oCTMCache);
                        AddCmdItemPath('W', oClipPathLocal, oCTMCache);
                        oGState.GSCloneType = GSCloneEnum.Matrix;
                        break;
                      }

                    //Clip Path using even-odd fill
                    case ((int)'W' << 8) + ((int)'*' << 0):
                      {
                        PDFPath oClipPathLocal = oPathBuilder.CreateFillAlternate();
                        oClipPath = oClipPathLocal.Clone();
                        oClipPath.Transform(oCTMCache);
                        AddCmdItemPath((('W' << 8) + '*'), oClipPathLocal, oCTMCache);
                        oGState.GSCloneType = GSCloneEnum.Matrix;
                        break;
                      }
                    #endregion

                    #region Text Commands
                    //Begin Text
                    case ((int)'B' << 8) + ((int)'T' << 0):
                      {
                        // iBTCount counts open text objects; PreparePOP receives whether it is
                        // positive when Q is reached.
                        oTextState.BeginText();
                        iBTCount += 1;
                        AddCmdItem((('B' << 8) + 'T'));
                        break;
                      }

                    //End Text
                    case ((int)'E' << 8) + ((int)'T' << 0):
                      {
                        oTextState.EndText();
                        iBTCount -= 1;
                        AddCmdItem((('E' << 8) + 'T'));
                        break;
                      }

                    //Char Space
                    case ((int)'T' << 8) + ((int)'c' << 0):
                      {
                        AddCmdItem((('T' << 8) + 'c'), iIndex, 1, oSyntaxBlockArray);
                        float charSpace = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        oTextState.CharSpace = charSpace;
                        break;
                      }

                    //Word Space
                    case ((int)'T' << 8) + ((int)'w' << 0):
                      {
                        AddCmdItem((('T' << 8) + 'w'), iIndex, 1, oSyntaxBlockArray);
                        float wordSpace = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        oTextState.WordSpace = wordSpace;
                        break;
                      }

                    //Text Scale
                    case ((int)'T' << 8) + ((int)'z' << 0):
                      {
                        AddCmdItem((('T' << 8) + 'z'), iIndex, 1, oSyntaxBlockArray);
                        float scale = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        // Tz is given as a percentage: 150 Tz gives a scale of 1.5.
                        oTextState.Scale = scale / 100F;
                        break;
                      }

                    //Text Leading
                    case ((int)'T' << 8) + ((int)'L' << 0):
                      {
                        AddCmdItem((('T' << 8) + 'L'), iIndex, 1, oSyntaxBlockArray);
                        //I believe this is supposed to be absolute
                        float leading = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        // Leading is stored negated, so 14 TL stores -14 and T* then moves the
                        // line by 0 and -14.
                        oTextState.Leading = -(leading);
                        break;
                      }

                    //Text Font and Size
                    case ((int)'T' << 8) + ((int)'f' << 0):
                      {
                        // Font name and size come from the two slots before iIndex. The item is
                        // added directly, and a font that fails to load is reported while the
                        // previous font stays in the text state.
                        ParseCommandItemTextFont fontState = new ParseCommandItemTextFont(oSyntaxBlockArray[iIndex - 2], oSyntaxBlockArray[iIndex - 1], this);
                        m_oParseCmdItemList.Add(fontState);
                        try
                        {
                          var pdfFont = m_oDoc.FontCatalog.Load(m_oDocObject, fontState.ResourceName.Value, false);
                          oTextState.PDFFont = pdfFont;
                          oTextState.FontSize = fontState.FontSize;
                        }
                        catch (Exception ee)
                        {
                          PDFUtil.Report.Err(ee);
                        }
                        break;
                      }

                    //Text Rendering Mode
                    case ((int)'T' << 8) + ((int)'r' << 0):
                      {
                        AddCmdItem((('T' << 8) + 'r'), iIndex, 1, oSyntaxBlockArray);
                        oGState.GSCloneType = GSCloneEnum.Matrix;
                        int render = oSyntaxBlockArray[iIndex - 1].ToInt();
                        oTextState.Render = render;
                        break;
                      }

                    //Text Rise
                    case ((int)'T' << 8) + ((int)'s' << 0):
                      {
                        //There seems to be some confusion about this command, I think this is what it should do
                        //Not sure if this is a relative or absolute change
                        AddCmdItem((('T' << 8) + 's'), iIndex, 1, oSyntaxBlockArray);
                        float rise = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        oTextState.Rise = rise;
                        break;
                      }

                    //TD
                    case ((int)'T' << 8) + ((int)'D' << 0):
                      {
                        // TD is recorded as two items, a TL with the negated y offset and a Td.
                        // For "0 -14 TD" the output gains "14 TL" and "0 -14 Td", and Leading
                        // becomes -14, which matches how TL stores it.
                        float ty = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        float tx = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        AddCmdItem((('T' << 8) + 'L'), new PDFNumberFloat(-ty).ToPDFString());
                        AddCmdItem((('T' << 8) + 'd'), iIndex, 2, oSyntaxBlockArray);
                        oTextState.Leading = ty;
                        oTextState.TextNewLine(tx, ty);
                        break;
                      }

                    //Td
                    case ((int)'T' << 8) + ((int)'d' << 0):
                      {
                        AddCmdItem((('T' << 8) + 'd'), iIndex, 2, oSyntaxBlockArray);
                        float ty = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        float tx = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        oTextState.TextNewLine(tx, ty);
                        break;
                      }

                    //T*
                    case ((int)'T' << 8) + ((int)'*' << 0):
                      {
                        AddCmdItem((('T' << 8) + '*'));
                        oTextState.TextNewLine(0, oTextState.Leading);
                        break;
                      }

                    //Tm
                    case ((int)'T' << 8) + ((int)'m' << 0):
                      {
                        // The recorded Tm keeps the original operands; the rounding below affects
                        // only the tracked text matrix.
                        AddCmdItem((('T' << 8) + 'm'), iIndex, 6, oSyntaxBlockArray);
                        float f = oSyntaxBlockArray[iIndex - 1].ToFloat();
                        float e = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        float d = oSyntaxBlockArray[iIndex - 3].ToFloat();
                        float c = oSyntaxBlockArray[iIndex - 4].ToFloat();
                        float b = oSyntaxBlockArray[iIndex - 5].ToFloat();
                        float a = oSyntaxBlockArray[iIndex - 6].ToFloat();

                        //Apparently CommandIO likes to output floats as exponents for some matrix values...
                        //Now this "fix" could have major consequences
                        float testA = Math.Abs(a);
                        float testB = Math.Abs(b);

                        // When |a| is smaller than |b| the matrix is treated as rotated, and a and
                        // d below 0.0005 become 0; otherwise b and c below that limit become 0.
                        // With a=0.0001, b=1, c=-1 and d=0.0002, both a and d become 0.
                        if ((testA < testB))
                        {
                          float testC = Math.Abs(d);

                          if ((testA < 0.0005f))
                          {
                            a = 0;
                          }
                          if ((testC < 0.0005f))
                          {
                            d = 0;
                          }
                        }
                        else
                        {
                          float testC = Math.Abs(c);
                          if ((testB < 0.0005f))
                          {
                            b = 0;
                          }
                          if ((testC < 0.0005f))
                          {
                            c = 0;
                          }
                        }

                        BBMatrix m = new BBMatrix(a, b, c, d, e, f);
                        oTextState.TextMatrix(m);
                        break;
                      }

                    //"
                    case ((int)'"' << 0):
                      {
                        // The double-quote operator is split into spacing items followed by a
                        // single-quote text item, so later passes see one text form.
                        oTextState.TextNewLine(0, oTextState.Leading);
                        float asc = oSyntaxBlockArray[iIndex - 2].ToFloat();
                        float aw = oSyntaxBlockArray[iIndex - 3].ToFloat();
                        oTextState.CharSpace = asc;
                        oTextState.WordSpace = aw;
                        m_oParseCmdItemList.Add(new ParseCommandItem((('T' << 8) + 'w'), iIndex - 2, 1, oSyntaxBlockArray));
                        m_oParseCmdItemList.Add(new ParseCommandItem((('T' << 8) + 'c'), iIndex - 1, 1, oSyntaxBlockArray));
                        m_oParseCmdItemList.Add(new ParseCommandItemText(oPDFTextData, '\'', iIndex, 1, oSyntaxBlockArray, oTextState, oCTMCache, m_oHitTester));
                        break;
                      }

                    //'
                    case ((int)'\'' << 0):
                      {
                        oTextState.TextNewLine(0, oTextState.Leading);
                        m_oParseCmdItemList.Add(new ParseCommandItemText(oPDFTextData, '\'', iIndex, 1, oSyntaxBlockArray, oTextState, oCTMCache, m_oHitTester));
                        break;
                      }

                    //Tj
                    case ((int)'T' << 8) + ((int)'j' << 0):
                      {
                        // Text items capture the current text state, transform and hit tester when
                        // they are created, so later state changes do not move them.
                        m_oParseCmdItemList.Add(new ParseCommandItemText(oPDFTextData, (('T' << 8) + 'j'), iIndex, 1, oSyntaxBlockArray, oTextState, oCTMCache, m_oHitTester));
                        break;
                      }

                    //TJ
                    case ((int)'T' << 8) + ((int)'J' << 0):
                      {
                        // TJ is recorded only when at least one operand is buffered and iIndex is
                        // still inside the buffer.
                        if (((iIndex >= 1) && (iIndex <= oSyntaxBlockArray.Length)))
                        {
                          m_oParseCmdItemList.Add(new ParseCommandItemText(oPDFTextData, (('T' << 8) + 'J'), iIndex, 1, oSyntaxBlockArray, oTextState, oCTMCache, m_oHitTester));
                        }
                        break;
                      }
                    #endregion

                    #region Marked Content
                    //Mark Point
                    case ((int)'M' << 8) + ((int)'P' << 0):
                      {
                        AddCmdItem((('M' << 8) + 'P'), iIndex, 1, oSyntaxBlockArray);
                        break;
                      }

                    //Mark Point with Properties
                    case ((int)'D' << 8) + ((int)'P' << 0):
                      {
                        AddCmdItem((('D' << 8) + 'P'), iIndex, 2, oSyntaxBlockArray);
                        break;
                      }

                    #endregion

                    #region Color
                    // CS Stroke Color Space
                    case ((int)'C' << 8) + ((int)'S' << 0):
                      {
                        AddCmdItem((('C' << 8) + 'S'), iIndex, 1, oSyntaxBlockArray);
                        // The operand is parsed as a PDF name and resolved against this object's
                        // resources to set the tracked stroke colour space.
                        PDFName oColorName = new PDFName(oSyntaxBlockArray[iIndex - 1].ToString(), true);
                        oGState.CurrentStrokeColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, oColorName);
                        break;
                      }

                    // cs Fill Color Space
                    case ((int)'c' << 8) + ((int)'s' << 0):
                      {
                        AddCmdItem((('c' << 8) + 's'), iIndex, 1, oSyntaxBlockArray);
                        PDFName oColorName = new PDFName(oSyntaxBlockArray[iIndex - 1].ToString(), true);
                        oGState.CurrentFillColorSpace = AColorSpace.FromPDFName(m_oDoc, m_oDocObject, oColorName);
                        break;
                      }

                    // SC SCN Stroke Color
                    case ((int)'S' << 8) + ((int)'C' << 0):
                    case ((int)'S' << 16) + ((int)'C' << 8) + ((int)'N' << 0):
                      {
                        // SC, SCN, sc and scn take a variable number of operands, so iIndex itself
                        // is passed as the count and every buffered operand is attached.
                        AddCmdItem(oToken.ToIntBin4(), iIndex, iIndex, oSyntaxBlockArray);
                        oGState.GSCloneType = GSCloneEnum.Full;
                        break;
                      }

                    // sc scn Fill Color
                    case ((int)'s' << 8) + ((int)'c' << 0):
                    case ((int)'s' << 16) + ((int)'c' << 8) + ((int)'n' << 0):
                      {
                        AddCmdItem(oToken.ToIntBin4(), iIndex, iIndex, oSyntaxBlockArray);
                        oGState.GSCloneType = GSCloneEnum.Full;
                        break;
                      }

                    // Gray Stroke Color
                    case ((int)'G' << 0):
                      {
                        AddCmdItem(((int)'G'), iIndex, 1, oSyntaxBlockArray);
                        // Device colour operators also switch the tracked colour space to the
                        // matching device space.
                        AColorSpace pColorSpace = oColorSpaceFactory.CreateDeviceGray();
                        oGState.CurrentStrokeColorSpace = pColorSpace;
                        break;
                      }

                    //Gray Fill Color
                    case ((int)'g' << 0):
                      {
                        AddCmdItem(((int)'g'), iIndex, 1, oSyntaxBlockArray);
                        AColorSpace pColorSpace = oColorSpaceFactory.CreateDeviceGray();
                        oGState.CurrentFillColorSpace = pColorSpace;
                        break;
                      }

                    //RGB Stroke Color
                    case ((int)'R' << 8) + ((int)'G' << 0):
                      {
                        AddCmdItem((('R' << 8) + 'G'), iIndex, 3, oSyntaxBlockArray);
                        AColorSpace pColorSpace = oColorSpaceFactory.CreateDeviceRGB();
                        oGState.CurrentStrokeColorSpace = pColorSpace;
                        break;
                      }

                    //RGB Fill Color
                    case ((int)'r' << 8) + ((int)'g' << 0):
                      {
                        AddCmdItem((('r' << 8) + 'g'), iIndex, 3, oSyntaxBlockArray);
                        AColorSpace pColorSpace = oColorSpaceFactory.CreateDeviceRGB();
                        oGState.CurrentFillColorSpace = pColorSpace;
                        break;
                      }

                    // CMYK Stroke Color
                    case ((int)'K' << 0):
                      {
                        AddCmdItem(((int)'K'), iIndex, 4, oSyntaxBlockArray);
                        AColorSpace pColorSpace = oColorSpaceFactory.CreateDeviceCMYK();
                        oGState.CurrentStrokeColorSpace = pColorSpace;
                        break;
                      }

                    // CMYK Fill Color
                    case ((int)'k' << 0):
                      {
                        AddCmdItem(((int)'k'), iIndex, 4, oSyntaxBlockArray);
                        AColorSpace pColorSpace = oColorSpaceFactory.CreateDeviceCMYK();
                        oGState.CurrentFillColorSpace = pColorSpace;
                        break;
                      }
                    #endregion

                    #region External Content

                    //SH Shading Pattern
                    case ((int)'s' << 8) + ((int)'h' << 0):
                      {
                        // Shading items receive the most recent clip transformed to device space,
                        // which limits the area they cover.
                        this.AddCmdItemShading(oSyntaxBlockArray[iIndex - 1], oClipPath);
                        oGState.GSCloneType = GSCloneEnum.Full;
                        break;
                      }

                    //Inline Image
                    case ((int)'B' << 8) + ((int)'I' << 0):
                      {
                        // Inline image data is read directly from the content stream at the
                        // current position, not from the operand buffer.
                        var inlineImage = this.m_oContentStream.GetInlineImage();

                        ParseCommandItemInLine cmdInLine = new ParseCommandItemInLine(inlineImage, oCTMCache, m_oHitTester);
                        m_oParseCmdItemList.Add(cmdInLine);

                        break;
                      }

                    //Draw the XObject (Image or Form)
                    case ((int)'D' << 8) + ((int)'o' << 0):
                      {
                        PDFName objName = new PDFName(oSyntaxBlockArray[iIndex - 1].ToString(), true);
                        PDFObject oXObject = m_oDocObject.GetResource("XObject", objName.Value);
                        // Non-stream XObjects and subtypes other than Image and Form are only
                        // reported and produce no item.
                        if (oXObject is PDFStream)
                        {
                          PDFStream xObjectStream = oXObject as PDFStream;
                          string subType = (xObjectStream["Subtype"] as PDFName).Value;
                          switch (subType)
                          {
                            case "Image":
                              ParseCommandItemImage cmdImage = new ParseCommandItemImage(new PDFImage(m_oDocObject, xObjectStream), oSyntaxBlockArray[iIndex - 1], oCTMCache, m_oHitTester);
                              m_oParseCmdItemList.Add(cmdImage);
                              break;
                            case "Form":
                              {
                                // A form already on the current chain of forms is skipped, which
                                // stops endless recursion through self-referencing forms.
                                if (m_oParentFormPtrs.Contains(xObjectStream.PDFXRefPtr))
                                {
                                  PDFUtil.Report.Debug("PDFContentCleanseLayers.ParseCleanseData", "XObject reference loop found");
                                  break;
                                }
                                // The state is saved around the form so that anything the nested
                                // parse does cannot change this level's state; it is restored
                                // after the item is added.
                                oGSStack.Push(oGState);
                                oGState.GSCloneType = GSCloneEnum.Full;
                                oCTMStack.Push(oCTMCache.Clone());
                                oTextStack.Push(oTextState.Clone());

                                //Expand any Cross Reference Streams, there is no point in doing it twice
                                xObjectStream.TrimToLength(m_oDoc, false);

                                FormObject oFormObject = new FormObject(m_oDocObject, xObjectStream);
                                // The child cleanse is started with the current transform and kept
                                // in the sub-form list; CleanseData finishes it with
                                // RunProcessEnd.
                                PDFContentCleanseBase oPDFContentParseBase = this.GetFormCleanse(oFormObject);
                                if (oPDFContentParseBase != null)
                                {
                                  oPDFContentParseBase.RunProcessBeginForm(oFormObject, oCTMCache, 1);
                                  m_oPDFContentCleanseSubForms.Add(oPDFContentParseBase);
                                }
                                var cmdForm = new ParseCommandItemFormObject(oSyntaxBlockArray[iIndex - 1], oCTMCache, oPDFContentParseBase, false);
                                m_oParseCmdItemList.Add(cmdForm);

                                if ((oGSStack.Count > 0))
                                {
                                  oGState = oGSStack.Pop();
                                  oCTMCache = oCTMStack.Pop();
                                  oTextState = oTextStack.Pop();
                                }
                              }
                              break;
                            default:
                              PDFUtil.Report.Msg("XObject//Found", "Found : " + subType);
                              break;
                          }
                        }
                        else
                        {
                          PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                        }
                        break;
                      }
                    #endregion

                    #region Type3 Fonts
                    // Type3 glyph metric operators, with two and six operands, are kept unchanged.
                    case ((int)'d' << 8) + ((int)'0' << 0):
                      {
                        AddCmdItem((('d' << 8) + '0'), iIndex, 2, oSyntaxBlockArray);
                        break;
                      }
                    case ((int)'d' << 8) + ((int)'1' << 0):
                      {
                        AddCmdItem((('d' << 8) + '1'), iIndex, 6, oSyntaxBlockArray);
                        break;
                      }

                    #endregion

                    #region Compatibility Tokens
                    //Begin Marked Content
                    case ((int)'B' << 16) + ((int)'M' << 8) + ((int)'C' << 0):
                      {
                        // Marked-content operators are recorded so CleanseData can rebuild the
                        // layer nesting from the item list.
                        AddCmdItem((('B' << 16) + ('M' << 8) + 'C'), iIndex, 1, oSyntaxBlockArray);
                        break;
                      }

                    //Begin Marked Content with Properties
                    case ((int)'B' << 16) + ((int)'D' << 8) + ((int)'C' << 0):
                      {
                        AddCmdItem((('B' << 16) + ('D' << 8) + 'C'), iIndex, 2, oSyntaxBlockArray);
                        break;
                      }

                    //End Marked Content
                    case ((int)'E' << 16) + ((int)'M' << 8) + ((int)'C' << 0):
                      {
                        AddCmdItem((('E' << 16) + ('M' << 8) + 'C'));
                        break;
                      }

                    //Compatibility Section
                    case ((int)'B' << 8) + ((int)'X' << 0):
                      {
                        AddCmdItem((('B' << 8) + 'X'));
                        break;
                      }

                    case ((int)'E' << 8) + ((int)'X' << 0):
                      {
                        AddCmdItem((('E' << 8) + 'X'));
                        break;
                      }
                    #endregion


                    default:
                      {
                        // Any token that is not a known operator is buffered as an operand, and
                        // continue skips both the reset of iIndex and the operator count.
                        if (iIndex < oSyntaxBlockArray.Length)
                        {
                          oSyntaxBlockArray[iIndex++] = oToken;
                        }
                        continue;
                      }
                  }
                  // After each handled operator the operand buffer is reused from slot 0.
                  iIndex = 0;
                }
                catch (Exception e1)
                {
                  // A failing operator is reported, its operands are discarded and parsing
                  // continues with the next token.
                  iIndex = 0;
                  PDFUtil.Report.Err(e1);
                }
              }
              else
              {
                if (iIndex < oSyntaxBlockArray.Length)
                {
                  oSyntaxBlockArray[iIndex++] = oToken;
                }
                continue;
              }
              iCommandCount++;
            }
          }
        }
      }
      finally
      {
        m_oProgressUpdate.ProgressUpdateLoad((int)m_oContentStream.Position, true);
        // The depth of the graphics stack at the end is left in m_iStackCount, so unbalanced q
        // operators stay visible to the base class.
        if (oGSStack != null) { m_iStackCount = oGSStack.Count; }
        m_oContentStream.DataStreamRelease();
        oSyntaxBlockArray = null;
        oGState = null;
        oGSStack = null;
        oPDFTextData = null;
        // Removes this object from the form chain, so a later, non-nested Do of the same form is
        // parsed again.
        m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);
        PDFUtil.Report.TimerEnd("Cleanse.ParseData");
      }
      return true;
    }

    /// <summary>
    /// Walks the recorded items in order and decides what each one keeps. bRedactorFlag says
    /// whether the current content is targeted, starting from the layerless switch and recalculated
    /// at each marked-content boundary. Shapes and forms under the flag are redacted or dropped.
    /// The base cleanup passes then tidy text and graphics state, and forms queued for dropping
    /// release their resources last.
    /// </summary>
    protected internal override bool CleanseData()
    {
      var oRedactOpts = new RedactionOptions();
      var oDropperList = new List<ParseCommandItemFormObject>();

      //Test any form fields to see if we can drop them now
      foreach(PDFContentCleanseBase oSubForm in this.m_oPDFContentCleanseSubForms)
      {
        // Sub-forms are finished first; any of them requiring a reload makes this page require one
        // too.
        m_bRequiresPageReload |= oSubForm.RunProcessEnd(false, true);
      }

      #region Variable Initialization
      // Saves bIsClipSet at q and restores it at Q while the flag is set.
      Stack<bool> oBoolStack = new Stack<bool>();
      // One entry per open marked-content block: the resolved group for an /OC tag, otherwise
      // null, so every EMC pops its own BMC or BDC.
      Stack<IOCGroup> oLayerStack = new Stack<IOCGroup>();
      bool bRedactorFlag = m_bDeleteLayerless;
      bool bIsClipSet = false;
      int iCount = m_oParseCmdItemList.Count;
      #endregion

      for(int iIndex=0; iIndex < iCount; iIndex++)
      {
        ParseCommandItem oCmd = m_oParseCmdItemList[iIndex];

        switch (oCmd.Command)
        {
          #region Layer Management
          case (((int)'B' << 16) + ('M' << 8) + 'C'):
            {
              // BMC carries no properties, so it opens an untagged block.
              oLayerStack.Push(null);
              break;
            }

          //If content is achored to a layer, then we mark the layer and move on
          case (((int)'B' << 16) + ('D' << 8) + 'C'):
            {
              // Only BDC with the /OC tag refers to a layer; the property name is resolved through
              // the Properties resources to an optional-content group.
              if ((oCmd.GetParameter(0).ToString() == "/OC"))
              {
                int i = 0; //start position in pParamData (not used explicit)
                PDFName oGeoTagName = PDFName.ParseData(oCmd.GetParameter(1), ref i);
                PDFXRefPtr oPtr = m_oDocObject.GetResourcePtr("Properties", oGeoTagName.Value);
                IOCGroup oGeoTag = m_oDoc.DocCatalog.OCPropertiesLookup(oPtr);
                oLayerStack.Push(oGeoTag);

                if (oGeoTag != null)
                {
                  // With on-layer deletion on, content is redacted while any layer on the stack,
                  // not just the innermost one, is in the chosen set, so a chosen outer layer
                  // still covers content nested inside an unchosen inner layer.
                  bRedactorFlag = m_bDeleteContentOnLayer && ContainsChosenLayer(oLayerStack);

                  // A BDC that opens a chosen layer is dropped along with its matching EMC below,
                  // so the layer marking disappears from the output.
                  if (m_oOCGroups.Contains(oGeoTag as OCGroup))
                  {
                    oCmd.Droppable = true;
                  }
                }
                else
                {
                  // An /OC tag whose properties resolve to no known group follows a chosen outer
                  // layer when one is open, and is otherwise treated like content with no layer.
                  bRedactorFlag = ContainsChosenLayer(oLayerStack) ? m_bDeleteContentOnLayer : m_bDeleteLayerless;
                }
              }
              else
              {
                oLayerStack.Push(null);
              }
              break;
            }

          case ((int)'E' << 16) + ((int)'M' << 8) + ((int)'C' << 0):
            {
              if (oLayerStack.Count > 0)
              {
                // The block being closed is popped first, so the new flag depends only on the
                // layers that are still open.
                IOCGroup oGeoTag = oLayerStack.Pop();
                if (oGeoTag != null)
                {
                  bRedactorFlag = m_bDeleteContentOnLayer && ContainsChosenLayer(oLayerStack);
                  if (m_oOCGroups.Contains(oGeoTag as OCGroup))
                  {
                    oCmd.Droppable = true;
                  }
                }
                else
                {
                  // Closing an untagged block follows a chosen outer layer that is still open, and
                  // otherwise falls back to the layerless rule rather than keeping the flag from
                  // inside the block.
                  bRedactorFlag = ContainsChosenLayer(oLayerStack) ? m_bDeleteContentOnLayer : m_bDeleteLayerless;
                }
              }
              else
              {
                // An EMC with no open block falls back to the layerless rule.
                bRedactorFlag = m_bDeleteLayerless;
              }
              break;
            }
          #endregion
        }

        // With both switches off, items are only collected for the cleanup passes and nothing is
        // redacted.
        if (m_bDeleteContentOnLayer || m_bDeleteLayerless)
        {
          // Items already marked droppable, such as those removed by q/Q pairing, are skipped.
          if (bRedactorFlag && oCmd is ParseCommandItemShape && !oCmd.Droppable)
          {
            ParseCommandItemShape item = oCmd as ParseCommandItemShape;
            // Once a clip path has been dropped, later flagged shapes are dropped outright,
            // because their clipping could no longer be reproduced.
            if (bIsClipSet)
            {
              item.Droppable = true;
            }
            else
            {
              item.Redact(m_oParseCmdItemList, iIndex, m_oRedactItems, BBRectangleF.Empty);
              // When the redacted item is a clip path, bIsClipSet follows whether redaction
              // dropped it; a Q later restores the value saved at the matching q.
              if (item is ParseCommandItemPath && (item as ParseCommandItemPath).IsClip)
              {
                bIsClipSet = item.Droppable;
              }
            }
          }
          else if (oCmd is ParseCommandItemFormObject)
          {
            // A form's own /OC decides first: a form on a chosen layer is always dropped, even
            // when the flag is off.
            var tag = (oCmd as ParseCommandItemFormObject).FormObject.Dict["OC"] as PDFXRefPtr;
            IOCGroup layer = tag == null ? null : m_oDoc.DocCatalog.OCPropertiesLookup(tag);

            if (layer != null)
            {
              // A form on a layer that is not chosen is kept, whatever the flag.
              if (m_oOCGroups.Contains(layer as OCGroup))
              {
                oCmd.Droppable = true;
                oDropperList.Add(oCmd as ParseCommandItemFormObject);
              }
            }
            else if (bRedactorFlag && layer == null)
            {
              // A form with no layer of its own is dropped when the surrounding content is
              // targeted, and its resources are released after cleanup.
              oCmd.Droppable = true;
              oDropperList.Add(oCmd as ParseCommandItemFormObject);
            }
            else if (bRedactorFlag & bIsClipSet)
            {
              oCmd.Droppable = true;
              oDropperList.Add(oCmd as ParseCommandItemFormObject);
            }
            else if (bRedactorFlag)
            {
              (oCmd as ParseCommandItemFormObject).Redact(oRedactOpts, m_oRedactItems, BBRectangleF.Empty);
            }
          }
          else if (bRedactorFlag)
          {
            switch (oCmd.Command)
            {
              case ((int)'q' << 0):
                {
                  oBoolStack.Push(bIsClipSet);
                  break;
                }

              case ((int)'Q' << 0):
                {
                  if (oBoolStack.Count > 0)
                  {
                    bIsClipSet = oBoolStack.Pop();
                  }
                }
                break;
            }
          }
        }
      }

      // The cleanup passes run after every item has been marked, so they see the final droppable
      // state.
      CleanseDataTextCleanup();
      CleanseDataGeneralGSCleanup();
      CleanseDataGSCorrection();

      // All that is left now, is any subsequent forms, these need to be
      // dropped now since the data they depend on have been lost.
      foreach (ParseCommandItemFormObject formDropper in oDropperList)
      {
        formDropper.DropResource();
      }

      return true;
    }

    /// <summary>
    /// Rebuilds the annotation list of the saved stream from source streams that carry both BBType
    /// and Annots. Each annotation is kept or left out by the same layer rules as page content, and
    /// kept references are appended to the target's Annots.
    /// </summary>
    internal override PDFObject DataStreamSavePostProcess(PDFStream pPDFStream, List<PDFStream> pDataStreamList)
    {
      PDFArray updatedAnnotPtrList = new PDFArray();
      //These will later remove the annotations from the stream, just left here incase it cannot find the annotation any other way.
      foreach (PDFStream stream in pDataStreamList)
      {
        if (stream != null && stream.ContainsKey("BBType") && stream.ContainsKey("Annots"))
        {
          foreach (PDFObject annot in m_oDoc.GetXRefItem(stream["Annots"]) as PDFArray)
          {
            PDFDictionary annotDict = m_oDoc.GetXRefItem(annot) as PDFDictionary;
            if (annotDict != null)
            {
              OCGroup layer = null;
              if (annotDict.ContainsKey("OC"))
              {
                // The annotation's own /OC is tried first; a value that is not a pointer, or does
                // not resolve to an OCGroup, gives no layer.
                layer = m_oDoc.DocCatalog.OCPropertiesLookup(annotDict["OC"] as PDFXRefPtr) as OCGroup;
              }
              //If it is orphaned then it will  have the AP in the annotation dict and the OC in that dict
              if (layer == null)
              {
                // With no layer on the annotation, the /OC of its normal appearance stream is
                // checked instead.
                PDFXRefPtr annotNormalPtr = Annotation.GetNormalStreamPtr(m_oDoc, annotDict.PDFXRefPtr);
                if (annotNormalPtr != null)
                {
                  PDFStream apStream = m_oDoc.GetXRefItem(annotNormalPtr) as PDFStream;
                  if (apStream != null && apStream.ContainsKey("OC"))
                  {
                    layer = m_oDoc.DocCatalog.OCPropertiesLookup(apStream["OC"] as PDFXRefPtr) as OCGroup;
                  }
                }
              }
              // Keeps a layerless annotation unless layerless deletion is on, and keeps a layered
              // one unless its layer is chosen and on-layer deletion is on. An annotation on a
              // chosen layer is therefore still kept when only layerless deletion is on.
              if ((layer == null && !m_bDeleteLayerless) || (layer != null && (!m_oOCGroups.Contains(layer) ||!m_bDeleteContentOnLayer)))
              {
                // A clone of the pointer is stored, so the new array shares no pointer object with
                // the source dictionary.
                updatedAnnotPtrList.Add(annotDict.PDFXRefPtr.Clone());
              }
            }
          }
        }
      }
      if (updatedAnnotPtrList != null && updatedAnnotPtrList.Length > 0)
      {
        if (!pPDFStream.ContainsKey("Annots"))
        {
          // A target without Annots receives a copy of the collected list; otherwise the list is
          // appended to the existing array.
          pPDFStream["Annots"] = updatedAnnotPtrList.Clone();
        }
        else
        {
          (pPDFStream["Annots"] as PDFArray).Append(updatedAnnotPtrList);
        }
        if (!pPDFStream.ContainsKey("BBType"))
        {
          // BBType is set only when missing, so a value already present is not replaced.
          pPDFStream["BBType"] = new PDFName("Melted", false);
          
        }
        // When annotations were added, the base result is wrapped in a new array; otherwise it is
        // returned unchanged.
        return new PDFArray() { base.DataStreamSavePostProcess(pPDFStream, pDataStreamList) };
      }
      return(base.DataStreamSavePostProcess(pPDFStream, pDataStreamList));
    }

  }
}
