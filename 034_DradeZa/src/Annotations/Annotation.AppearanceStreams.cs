using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.Util;
using DradeZa.Fonts.RichText;
using Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
  /// <summary>
  /// General Annotation class
  /// </summary>
  public partial class Annotation : DocObject, IPDFRichTextHost
  {
    /// <summary>
    /// Writes an appearance form either way: a new form gets Matrix, BBox and content here before
    /// being added; an existing one is looked up by key and AS key and rewritten in place.
    /// </summary>
    internal void SetFormObject(FormObject pFormObject,  Stream pPcb,  PDFArray pMatrix,  bool pNewObject, BBRectangleF pBBox, string pKey, string pASKey, bool pUpdateASKey)
    {
      if (pNewObject)
      {
        pFormObject.PDFDict["Matrix"] = pMatrix;
        pFormObject.PDFDict["BBox"] = PDFRectangle.RectangleFToArray(pBBox);

        pFormObject.SetContentStream(pPcb);

        SetAPStream(pKey, pASKey, pUpdateASKey, pFormObject);
      }
      else
      {
        // When no stream is stored under these keys this passes null, and the overload below then
        // builds a fresh form object.
        PDFStream pdfStream = GetAPStream(pKey, pASKey);
        SetAPStream(pdfStream, pKey, pASKey, pUpdateASKey, pPcb, pMatrix, pBBox);
      }
    }
    
    /// <summary>
    /// Sets the glyph form object .
    /// Constructs the form object:
    /// 1. Main form object contains the ExtGState resource, with the annotation opacity values.
    /// 2. Wrapper Form object which contains the background and border in addition to the main form object
    /// </summary>
    /// <param name="pMain">Main Form Object. Must contain opacity properties</param>
    /// <param name="pWrapper">Wrapper form object</param>
    /// <param name="pMainPCB">PDFContentBuilder containing the main form object PCB. If its length exceeds 250  filters are used.</param>
    /// <param name="pMatrix">Matrix which maps the form object space to the new parent form object space</param>
    /// <param name="pNewMain">Flag to specify if the main form should be created new</param>
    /// <param name="pNewWrapper">Flag to specify if the wrapper form should be created new</param>
    /// <param name="pBBox">Bounding box of the form object</param>
    internal void SetGroupFormObjects(FormObject pMain, FormObject pWrapper, Stream pMainPCB,  
                                     BlendModeEnum pBlendMode, float pAlphaFill, float pAlphaStroke, 
                                     PDFArray pMatrix, bool pNewMain, bool pNewWrapper, BBRectangleF pBBox, string pKey)
    {
      // Shortcut with no background, border or dash pattern; transparent colors and a zero border
      // width make the wrapper draw only the opacity state and the main form, and one box serves
      // as both the wrapper and main BBox.
      SetGroupFormObjects(pMain, pWrapper, pMainPCB, 
                          pBlendMode, pAlphaFill, pAlphaStroke, 
                          BBColor.Transparent, BBColor.Transparent, null, null, 0.0f, 
                          pMatrix, pNewMain, pNewWrapper, pBBox, pBBox, pKey);
    }

    /// <summary>
    /// FinalizeGroupFormObject
    /// </summary>
    /// <param name="gfo">gfo</param>
    /// <param name="options">options</param>
    internal static void FinalizeGroupFormObject(GroupFormObject gfo, GroupFormObjectApperanceOptions options)
    {
      // Without a wrapper only the main form is written, with the caller's matrix and no
      // transparency group; with a wrapper the main form gets an identity matrix and the wrapper
      // carries the caller's matrix, so the transform is applied once.
      var doc = gfo.Main.Document;

      if (gfo.Wrapper == null)
      {
        doc.Edit(gfo.Main.PDFXRefPtr);

        // Remove any blending color space.
        if (gfo.Main.PDFDict != null)
          gfo.Main.PDFDict.Remove("Group");

        gfo.Main.PDFDict["Matrix"] = gfo.Matrix;
        gfo.Main.PDFDict["BBox"] = PDFRectangle.RectangleFToArray(gfo.MainBBox);

        PDFStream mainStream = gfo.Main.PDFStream;
        // Short content streams stay unfiltered; 250 bytes is the cut-off used throughout this
        // file for switching to Flate.
        if (gfo.MainPCB.Length > 250)
        {
          mainStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
        }
        else
        {
          mainStream.SetFilter(PDFStream.FilterEnum.NONE);
        }
        mainStream.Compress(gfo.Main.Document, gfo.MainPCB);
        return;
      }

      // Identity matrix [1 0 0 1 0 0] for the nested main form; the wrapper's Matrix already
      // places the whole appearance.
      PDFArray newMatrix = new PDFArray();
      newMatrix.Add(1.0f);
      newMatrix.Add(0.0f);
      newMatrix.Add(0.0f);
      newMatrix.Add(1.0f);
      newMatrix.Add(0.0f);
      newMatrix.Add(0.0f);

      doc.Edit(gfo.Main.PDFXRefPtr);

      // Check if we have separable opacity for stroke/fill or different blend mode

      if (options.BlendMode != BlendModeEnum.Normal || !BBMath.Equals(options.AlphaFill, 1.0f) || !BBMath.Equals(options.AlphaStroke, 1.0f))
      {
        // Force creating a new group
        var formGroup = new PDFDictionary();
        formGroup["S"] = new PDFName("Transparency", false);

        gfo.Main.PDFDict["Group"] = formGroup;
      }
      else
      {
        gfo.Main.PDFDict.Remove("Group");
      }

      gfo.Main.PDFDict["Matrix"] = newMatrix;
      gfo.Main.PDFDict["BBox"] = PDFRectangle.RectangleFToArray(gfo.MainBBox);

      PDFStream mainStroke = gfo.Main.PDFStream;
      if (gfo.MainPCB.Length > 250)
      {
        mainStroke.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
      }
      else
      {
        mainStroke.SetFilter(PDFStream.FilterEnum.NONE);
      }
      mainStroke.Compress(doc, gfo.MainPCB);

      // Only a new main stream is registered with the document; an existing one keeps its
      // reference and was marked edited above.
      if (gfo.MainIsNew)
        doc.Add(mainStroke);

      PDFExtendedGraphicsState gsOrig = null;
      PDFDictionary gsOrigDict = null;
      string egsKey = null;
      PDFDictionary wrapperResources2 = gfo.Wrapper.GetResources(Annotation.RES_KEY_EXTGSTATE);
      // Reuse the wrapper's single ExtGState entry when it has exactly one, so its resource name
      // stays stable; with zero or several entries a new state named R0 is added.
      if (wrapperResources2 != null && wrapperResources2.Count == 1)
      {
        var keys = new List<string>(wrapperResources2.GetKeys());
        egsKey = keys[0];

        gsOrigDict = doc.GetXRefItem(wrapperResources2[egsKey]) as PDFDictionary;
        gsOrig = new PDFExtendedGraphicsState(gsOrigDict);
        // The reused state dictionary is marked as edited before its alpha and blend values are
        // overwritten below.
        doc.Edit(gsOrigDict.PDFXRefPtrRoot);
      }
      else
      {
        gsOrig = new PDFExtendedGraphicsState();
        gsOrigDict = gsOrig.Dict;
        egsKey = "R0";
        gfo.Wrapper.AddResource(Annotation.RES_KEY_EXTGSTATE, egsKey, gsOrigDict);
      }
      gsOrig.AlphaFill = options.AlphaFill;
      gsOrig.AlphaStroke = options.AlphaStroke;
      gsOrig.BlendMode = options.BlendMode;

      string mainKey = null;
      PDFDictionary wrapperResources3 = gfo.Wrapper.GetResources(Annotation.RES_KEY_XOBJECT);
      // As with the graphics state, a single existing XObject entry is taken as the main form's
      // name; otherwise the main form is registered as MWFOForm.
      if (wrapperResources3 != null && wrapperResources3.Count == 1)
      {
        var keys = new List<string>(wrapperResources3.GetKeys());
        mainKey = keys[0];
      }
      else
      {
        mainKey = "MWFOForm";
        gfo.Wrapper.AddResource(Annotation.RES_KEY_XOBJECT, mainKey, gfo.Main.PDFXRefPtr);
      }

      PDFContentBuilder wrapperContent = new PDFContentBuilder();
      gfo.WrapperPCB = wrapperContent;

      // The graphics state is set first so the opacity and blend apply to the background, the main
      // form and the border alike.
      wrapperContent.SetGraphicsState(egsKey);
      // The background is drawn only when there is a border path to fill, and before the main form
      // so it sits underneath.
      if (!IsColorTransparent(options.BackgroundColor) && options.BorderPCB != null)
      {
        wrapperContent.Push();

        wrapperContent.SetFillRGB(options.BackgroundColor);
        wrapperContent.AppendPCB(options.BorderPCB);
        wrapperContent.Fill();

        wrapperContent.Pop();
      }

      // The border stroke comes after the main form so it is painted on top of it.
      wrapperContent.Do(mainKey);

      // The border is stroked only when there is a path, a positive width and a visible color; the
      // dash pattern stays inside Push/Pop so it does not leak.
      if (options.BorderPCB != null && options.BorderWidth > 0.0f && !IsColorTransparent(options.BorderColor))
      {
        wrapperContent.Push();

        if (options.BorderPattern != null)
        {
          wrapperContent.SetDashPattern(options.BorderPattern);
        }
        wrapperContent.SetStrokeRGB(options.BorderColor);
        wrapperContent.SetLineWidth(options.BorderWidth);
        wrapperContent.AppendPCB(options.BorderPCB);
        wrapperContent.Stroke();

        wrapperContent.Pop();
      }

      // A new wrapper is not yet in the document, so only an existing one needs to be marked
      // edited.
      if (!gfo.WrapperIsNew)
        gfo.Wrapper.Document.Edit(gfo.Wrapper.PDFXRefPtr);

      gfo.Wrapper.PDFDict["Matrix"] = gfo.Matrix;
      gfo.Wrapper.PDFDict["BBox"] = PDFRectangle.RectangleFToArray(gfo.BBox);

      gfo.Wrapper.SetContentStream(gfo.WrapperPCB);
    }

    internal void SetGroupFormObjects(GroupFormObject gfo, GroupFormObjectApperanceOptions options, string key)
    {
      // The forms are built first; then the outermost form is stored as the appearance under the
      // key: the wrapper if there is one, otherwise the main form.
      FinalizeGroupFormObject(gfo, options);
      if (gfo.Wrapper != null)
      {
        if (gfo.WrapperIsNew)
          SetAPStream(key, gfo.Wrapper);
        else
          SetAPStream(gfo.Wrapper.PDFStream, key, gfo.WrapperPCB, gfo.Matrix, gfo.BBox);
      }
      else
      {
        if (gfo.MainIsNew)
          SetFormObject(gfo.Main, gfo.MainPCB, gfo.Matrix, gfo.MainIsNew, gfo.BBox, key);
        else
          SetAPStream(gfo.Main.PDFStream, key, gfo.MainPCB, gfo.Matrix, gfo.BBox);
      }
    }

    /// <summary>
    /// Sets the glyph form object .
    /// Constructs the form object:
    /// 1. Main form object contains the ExtGState resource, with the annotation opacity values.
    /// 2. Wrapper Form object which contains the background and border in addition to the main form object
    /// </summary>
    /// <param name="pMain">Main Form Object. Must contain opacity properties</param>
    /// <param name="pWrapper">Wrapper form object</param>
    /// <param name="pMainPCB">PDFContentBuilder containing the main form object PCB. If its length exceeds 250  filters are used.</param>
    /// <param name="pMatrix">Matrix which maps the form object space to the new parent form object space</param>
    /// <param name="pNewMain">Flag to specify if the main form should be created new</param>
    /// <param name="pNewWrapper">Flag to specify if the wrapper form should be created new</param>
    /// <param name="pBBox">Bounding box of the form object</param>
    internal void SetGroupFormObjects(FormObject pMain, FormObject pWrapper, Stream pMainPCB, BlendModeEnum pBlendMode, float pAlphaFill, float pAlphaStroke,
                                     BBColor pBackgroundColor, BBColor pOutlineColor, float[] pBorderPattern, PDFContentBuilder pOutlinePCB,
                                     float pBorderWidth, PDFArray pMatrix, bool pNewMain, bool pNewWrapper, BBRectangleF pBBox, BBRectangleF pBBoxMain, string pKey = "N")
    {
      // MainPCB holds null when the stream passed in is not a PDFContentBuilder.
      GroupFormObject gfo = new GroupFormObject()
      {
        BBox = pBBox,
        Main = pMain,
        MainBBox = pBBoxMain,
        MainIsNew = pNewMain,
        MainPCB = pMainPCB as PDFContentBuilder,
        Matrix = pMatrix,
        Wrapper = pWrapper,
        WrapperIsNew = pNewWrapper,
        WrapperPCB = null
      };

      GroupFormObjectApperanceOptions options = new GroupFormObjectApperanceOptions()
      {
        BorderWidth = pBorderWidth,
        AlphaFill = pAlphaFill,
        AlphaStroke = pAlphaStroke,
        BackgroundColor = pBackgroundColor,
        BlendMode = pBlendMode,
        BorderColor = pOutlineColor,
        BorderPattern = pBorderPattern,
        BorderPCB = pOutlinePCB
      };

      SetGroupFormObjects(gfo, options, pKey);
    }

    internal static PDFExtendedGraphicsState GetExtendedGraphicsState(FormObject pFormObject)
    {
      return pFormObject.GetExtendedGraphicsState(EXTENDED_GRAPHICS_STATE_NAME);
    }

    internal static PDFExtendedGraphicsState GetExtendedGraphicsState(FormObject pFormObject, string pName)
    {
      return pFormObject.GetExtendedGraphicsState(pName);
    }

    internal static void DeleteExtendedGraphicsState(FormObject pFormObject, string pName)
    {
      if (pFormObject.GetResourcePtr(RES_KEY_EXTGSTATE, pName) != null)
      {
        pFormObject.DeleteResource(RES_KEY_EXTGSTATE, pName);
      }
    }

    /// <summary>
    /// Returns a builder for the named pattern, editing an existing pattern stream or adding an
    /// empty one to the form's resources.
    /// </summary>
    internal TilingCellBuilder GetTilingPattern(FormObject pFormObject, string pName)
    {
      PDFStream pdfTilingPattern = pFormObject.GetResource(Annotation.RES_KEY_PATTERN, pName) as PDFStream;
      if (pdfTilingPattern != null)
      {
        m_oDoc.Edit(pdfTilingPattern.PDFXRefPtr);
      }
      else
      {
        pdfTilingPattern = new PDFStream();
        pFormObject.AddResource(Annotation.RES_KEY_PATTERN, pName, pdfTilingPattern);
      }

      return new TilingCellBuilder(pFormObject, pdfTilingPattern);
    }

    internal void SetTilingPattern(FormObject pFormObject, PDFXRefPtr pPtr, string pName, float pRotation, float pScale)
    {
      pFormObject.SetResourcePtr(Annotation.RES_KEY_PATTERN, pName, pPtr);
      // A pattern entry named after the resource key itself is removed, as the resource addition
      // above can leave it as a second entry.
      if (pFormObject.GetResourcePtr(Annotation.RES_KEY_PATTERN, Annotation.RES_KEY_PATTERN) != null) // HACK_FIX - this method of resource addition makes two entries
      {
        pFormObject.SetResourcePtr(Annotation.RES_KEY_PATTERN, Annotation.RES_KEY_PATTERN, null);
      }

      PDFDictionary pdfTilingPattern = m_oDoc.GetXRefItem(pPtr) as PDFDictionary;

      m_oDoc.Edit(pPtr);

      // Scale the tiling pattern
      BBMatrix matrix = BBMatrix.Identity;
      matrix.Rotate(pRotation);
      matrix.Scale(pScale, pScale);

      float[] mat = matrix.Elements;
      PDFArray arr = new PDFArray();
      arr.Add(mat[0]);
      arr.Add(mat[1]);
      arr.Add(mat[2]);
      arr.Add(mat[3]);
      arr.Add(mat[4]);
      arr.Add(mat[5]);
      pdfTilingPattern["Matrix"] = arr;
    }

    internal void DeleteTilingPattern(FormObject pFormObject, string pName)
    {
      pFormObject.DeleteResource(Annotation.RES_KEY_PATTERN, pName);
    }

    /// <summary>
    /// Picks one stream to stand for the annotation's look, in the order N, D, R; inside a state
    /// dictionary the On state wins over Off. Returns null when nothing matching is found.
    /// </summary>
    internal static PDFXRefPtr GetNormalStreamPtr(Document pDocument, PDFXRefPtr pAnnPtr)
    {
      // Annotation actually exists in the document
      PDFDictionary pdfAnnotation = pDocument.GetXRefItem(pAnnPtr) as PDFDictionary;
      if (pdfAnnotation != null)
      {
        // We have AP dictionary
        PDFObject obj = pDocument.GetXRefItem(pdfAnnotation[KEY_AP]);
        if (obj is PDFStream)
        {
          // Appearance is a normal PDF Stream
          return obj.PDFXRefPtr;
        }
        else if (obj is PDFDictionary)
        {
          // Appearance streams based on PDF 1.3 - includes the special rollover (R), down (D), and normal 'N'. (page 341)
          PDFDictionary pdfAPStreams = obj as PDFDictionary;
          obj = pDocument.GetXRefItem(pdfAPStreams["N"]);
          if (obj is PDFStream)
          {
            return obj.PDFXRefPtr;
          }
          else if (obj is PDFDictionary)
          {
            PDFDictionary pdfStates = obj as PDFDictionary;

            obj = pDocument.GetXRefItem(pdfStates[Annotation.KEY_AP_ON]);
            if (obj is PDFStream)
            {
              return obj.PDFXRefPtr;
            }
            else
            {
              obj = pDocument.GetXRefItem(pdfStates[Annotation.KEY_AP_OFF]);
              if (obj is PDFStream)
              {
                return obj.PDFXRefPtr;
              }
            }
          }

          obj = pDocument.GetXRefItem(pdfAPStreams["D"]);
          if (obj is PDFStream)
          {
            return obj.PDFXRefPtr;
          }
          else if (obj is PDFDictionary)
          {
            PDFDictionary pdfStates = obj as PDFDictionary;

            obj = pDocument.GetXRefItem(pdfStates[Annotation.KEY_AP_ON]);
            if (obj is PDFStream)
            {
              return obj.PDFXRefPtr;
            }
            else
            {
              obj = pDocument.GetXRefItem(pdfStates[Annotation.KEY_AP_OFF]);
              if (obj is PDFStream)
              {
                return obj.PDFXRefPtr;
              }
            }
          }

          obj = pDocument.GetXRefItem(pdfAPStreams["R"]);
          if (obj is PDFStream)
          {
            return obj.PDFXRefPtr;
          }
          else if (obj is PDFDictionary)
          {
            PDFDictionary pdfStates = obj as PDFDictionary;

            obj = pDocument.GetXRefItem(pdfStates[Annotation.KEY_AP_ON]);
            if (obj is PDFStream)
            {
              return obj.PDFXRefPtr;
            }
            else
            {
              obj = pDocument.GetXRefItem(pdfStates[Annotation.KEY_AP_OFF]);
              if (obj is PDFStream)
              {
                return obj.PDFXRefPtr;
              }
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Returns null for a null stream, so the manager can hold empty slots for keys that are not
    /// streams.
    /// </summary>
    private AppearanceStream InitializeAppearanceStream(PDFStream pPDFStream)
    {
      if (pPDFStream != null)
      {
        // ignore extra data after EOF marker
        pPDFStream.TrimToLength(m_oDoc, false);
        FormObject formObject = new FormObject(this, pPDFStream);
        return new AppearanceStream(this, formObject);
      }

      return null;
    }

    internal void LoadAPStreamDict(PDFDictionary pDict, string pKeyGroup)
    {
      PDFObject pdfObject = m_oDoc.GetXRefItem(pDict[pKeyGroup]);
      if (pdfObject != null)
      {
        if (pdfObject is PDFStream)
        {
          // Standard appearance and ignored in rollover state (pg 342, PDF Reference 1.5).  If AS is not specified this
          // is the only Appearance Stream for the annotation
          AppearanceStreamManager.Set(pKeyGroup, "", InitializeAppearanceStream(pdfObject as PDFStream)); //NON-NLS
        }
        else if (pdfObject is PDFDictionary)
        {
          // Appearance is a dictionary, we have multiple appearance streams that are defined by the appearance subdictionary
          PDFDictionary pdfDict = pdfObject as PDFDictionary;
          // The keys are copied into a list before the loop, so each state gets its own entry.
          var keys = new List<string>(pdfDict.GetKeys());

          foreach (var key in keys)
          {
            // Lets try to find the appearance stream
            PDFObject pdfObj = m_oDoc.GetXRefItem(pdfDict[key]);
            AppearanceStreamManager.Set(pKeyGroup, key, InitializeAppearanceStream(pdfObj as PDFStream));
          }
        }
      }
    }

    internal void LoadAPStream(PDFObject pObj, PDFName pDefaultKey)
    {
      // The default state name is set before any streams are stored.
      AppearanceStreamManager.SetASKeyName(pDefaultKey);
      if (pObj is PDFStream)
      {
        // Standard appearance and ignored in rollover state (pg 342, PDF Reference 1.5).  If AS is not specified this
        // is the only Appearance Stream for the annotation
        AppearanceStreamManager.Set("N", "", InitializeAppearanceStream(pObj as PDFStream)); //NON-NLS
      }
      else if (pObj is PDFDictionary)
      {
        // Appearance is a dictionary, we have multiple appearance streams that are defined by the appearance subdictionary
        PDFDictionary pdfObject = pObj as PDFDictionary;
        LoadAPStreamDict(pdfObject, "N");
        LoadAPStreamDict(pdfObject, "D");
        LoadAPStreamDict(pdfObject, "R");
      }
    }

    internal void SetAPStream(PDFStream pPDFStream, string pKey, System.IO.Stream pPCBStream, PDFArray pMatrix, BBRectangleF pBoundingBox)
    {
      SetAPStream(pPDFStream, pKey, null, true, pPCBStream, pMatrix, pBoundingBox);
    }

    internal void SetAPStream(PDFStream pPDFStream, string pKey, string pASKey, bool pUpdateASKey, System.IO.Stream pPCBStream, PDFArray pMatrix, BBRectangleF pBoundingBox)
    {
      if (pPDFStream == null)
      {
        //lets create a new form object
        FormObject formObject = new FormObject(this, new PDFRectangle(pBoundingBox));
        formObject.PDFDict["Matrix"] = pMatrix;

        formObject.SetContentStream(pPCBStream);
        if (pASKey != null)
        {
          SetAPStream(pKey, pASKey, pUpdateASKey, formObject);
        }
        else
        {
          SetAPStream(pKey, formObject);
        }
      }
      else
      {
        // The edit happens before the AP entry and stream fields are changed, so all of these
        // changes land on the edited object.
        PDFXRef xRef = m_oDoc.Edit(pPDFStream.PDFXRefPtr);
        SetAPStreamNoEdit(pKey, pASKey, pUpdateASKey, xRef.GetXRefPtr());

        pPDFStream["BBox"] = PDFRectangle.RectangleFToArray(pBoundingBox);
        pPDFStream["Matrix"] = pMatrix;

        // Flate is used only for content over 250 bytes; shorter content is stored as is.
        if (pPCBStream.Length > 250) // only do this if needed
        {
          pPDFStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
        }
        else
        {
          pPDFStream.SetFilter(PDFStream.FilterEnum.NONE);
        }
        pPDFStream.Compress(m_oDoc, pPCBStream);
      }
    }

    internal void SetAPStreamNoEdit(string pKey, PDFXRefPtr pPtr)
    {
      PDFObject pdfAP = m_oDict[KEY_AP];
      if (pdfAP == null)
      {
        pdfAP = new PDFDictionary();
        m_oDict[KEY_AP] = pdfAP;
      }
      else if (pdfAP is PDFXRefPtr)
      {
        m_oDoc.Edit(pdfAP as PDFXRefPtr);
        pdfAP = m_oDoc.GetXRefItem(pdfAP);
      }

      // Cleanup AS key (To ensure our new AP is ok)
      m_oDict.Remove(KEY_AS);

      (pdfAP as PDFDictionary)[pKey] = pPtr;
    }

    internal void SetAPStreamNoEdit(string pKey, string pASKey, bool pUpdateASKey, PDFXRefPtr pPtr)
    {
      PDFObject pdfAP = m_oDict[KEY_AP];

      if (pdfAP == null)
      {
        pdfAP = new PDFDictionary();
        m_oDict[KEY_AP] = pdfAP;
      }
      else if (pdfAP is PDFXRefPtr)
      {
        m_oDoc.Edit(pdfAP as PDFXRefPtr);
        pdfAP = m_oDoc.GetXRefItem(pdfAP);
      }

      // With pUpdateASKey set, a null AS key removes AS and a non-null one sets it; when it is
      // false AS is left untouched.
      if (pUpdateASKey)
      {
        if (pASKey == null)
        {
          m_oDict.Remove(KEY_AS);
        }
        else
        {
          m_oDict[KEY_AS] = new PDFName(pASKey, false);
        }
      }

      PDFDictionary apDict = pdfAP as PDFDictionary;

      // With an AS key the entry under pKey must be a state dictionary; a reference to any other
      // type is deleted and replaced.
      if (pASKey != null)
      {
        PDFObject pdfKey = apDict[pKey];
        if (pdfKey == null)
        {
          pdfKey = new PDFDictionary();
          apDict[pKey] = pdfKey;
        }
        else if (pdfKey is PDFXRefPtr)
        {
          PDFXRefPtr ptr = pdfKey as PDFXRefPtr;
          pdfKey = m_oDoc.GetXRefItem(ptr);
          if (pdfKey is PDFDictionary)
          {
            m_oDoc.Edit(ptr);
          }
          else
          {
            // Wrong object type pointed by reference, delete it and make a new one
            PDFXRef xref = m_oDoc.GetXRef(ptr);
            m_oDoc.Delete(xref);
            pdfKey = new PDFDictionary();
            apDict[pKey] = pdfKey;
          }
        }
        else if (!(pdfKey is PDFDictionary))
        {
          // This replacement dictionary is stored back into the AP dictionary, so the state
          // pointer set below reaches the document.
          pdfKey = new PDFDictionary();
          apDict[pKey] = pdfKey;
        }

        PDFDictionary pdfApDict = pdfKey as PDFDictionary;
        pdfApDict[pASKey] = pPtr;
      }
      else
      {
        apDict[pKey] = pPtr;
      }
    }

    internal void RemoveAPStream(string pKey)
    {
      PDFDictionary pdfAP = m_oDoc.GetXRefItem(m_oDict[KEY_AP]) as PDFDictionary;
      if (pdfAP != null)
      {
        if (pdfAP.ContainsKey(pKey))
        {
          m_oDoc.Edit(pdfAP.PDFXRefPtrRoot);
          pdfAP.Remove(pKey);
        }
      }
    }

    internal void SetAPStream(string pKey, FormObject pFormObj)
    {
      PDFObject pdfAP = m_oDict[KEY_AP];
      if (pdfAP is PDFXRefPtr)
      {
        m_oDoc.Edit(pdfAP as PDFXRefPtr);
        pdfAP = m_oDoc.GetXRefItem(pdfAP);
      }
      else if (!(pdfAP is PDFDictionary))
      {
        pdfAP = new PDFDictionary();
        m_oDict[KEY_AP] = pdfAP;
      }

      // add the form object as a new object, and replace the old form object
      PDFDictionary pdfAPDict = pdfAP as PDFDictionary;
      // The form stream is always added as a new document object; an older stream under this key
      // is no longer referenced from here.
      PDFXRef newFormXRef = m_oDoc.Add(pFormObj.PDFStream);
      pdfAPDict[pKey] = newFormXRef.GetXRefPtr();

      // A single stream has no states, so a stale AS key would no longer match it.
      m_oDict.Remove(KEY_AS);
    }

    internal void SetAPStream(string pKey, string pASKey, bool pUpdateASKey, FormObject pFormObj)
    {
      PDFObject pdfAP = m_oDict[KEY_AP];
      if (pdfAP == null)
      {
        pdfAP = new PDFDictionary();
        m_oDict[KEY_AP] = pdfAP;
      }
      else if (pdfAP is PDFXRefPtr)
      {
        m_oDoc.Edit(pdfAP as PDFXRefPtr);
        pdfAP = m_oDoc.GetXRefItem(pdfAP);
      }

      // add the form object as a new object, and replace the old form object
      PDFDictionary pdfAPDict = pdfAP as PDFDictionary;
      PDFObject pdfKey = pdfAPDict[pKey];
      if (pdfKey == null)
      {
        pdfKey = new PDFDictionary();
        pdfAPDict[pKey] = pdfKey;
      }
      else if (pdfKey is PDFXRefPtr)
      {
        PDFXRefPtr ptr = pdfKey as PDFXRefPtr;
        pdfKey = m_oDoc.GetXRefItem(ptr);
        if (pdfKey is PDFDictionary)
        {
          m_oDoc.Edit(ptr);
        }
        else
        {
          // Wrong object type pointed by reference, delete it and make a new one
          PDFXRef xref = m_oDoc.GetXRef(ptr);
          m_oDoc.Delete(xref);
          pdfKey = new PDFDictionary();
          pdfAPDict[pKey] = pdfKey;
        }
      }
      else if (!(pdfKey is PDFDictionary))
      {
        // As above, this new dictionary is stored back into the AP dictionary.
        pdfKey = new PDFDictionary();
        pdfAPDict[pKey] = pdfKey;
      }
      PDFDictionary pdfApDict = pdfKey as PDFDictionary;
      PDFXRef newFormXRef = m_oDoc.Add(pFormObj.PDFStream);
      pdfApDict[pASKey] = newFormXRef.GetXRefPtr();
      if (pUpdateASKey)
      {
        m_oDict[KEY_AS] = new PDFName(pASKey, false);
      }
    }

    public virtual void DrawProperties(APDFGraphics pPDFGraphics, BBRectangle pRect)
    {
      IPDFPen linePen = pPDFGraphics.CreatePen(m_oColor, m_fBorderWidth);
      // Draws a horizontal line through the middle of the box, 8 units in from each side, e.g. X=0
      // and Width=100 gives a line from 8 to 92.
      int midY = pRect.Y + (pRect.Height / 2);
      pPDFGraphics.DrawLine(linePen, pRect.X + 8, midY, (pRect.X + pRect.Width) - 8, midY);
    }

    public void ParseAppearanceStream(PDFContentParse parser, PDFContent content, FormObject fo, CancellationToken cancel)
    {
      // Parsing takes the same lock as Rebuild, so it never runs while the data is being rebuilt.
      lock (_rebuildSync)
      {
        parser.ParseAnnotation(content, this, fo, cancel);
      }
    }

    /// <summary>
    /// Parse the appearance content for displaying annotation.
    /// </summary>
    public void Rebuild() { Rebuild(true, true); }

    /// <summary>
    /// Parse the appearance content for displaying annotation.
    /// </summary>
    public void Rebuild(bool pUpdateModDate, bool pEndTransaction = true)
    {
      bool bdone   = false;
      bool bIsnew = false;

      lock (_rebuildSync)
      {
        m_oCenterPoint = BBPointF.Empty;

        // Each call closes one update section; the rebuild only happens when the outermost section
        // closes.
        m_iUpdateSectionCount--;
        // More closes than opens: this is reported, except on temporary documents, and the count
        // is clamped to zero so later calls still rebuild.
        if (m_iUpdateSectionCount < 0) 
        {
          if (!m_oDoc.IsTemp)
          {
            PDFUtil.Report.Msg("Annotation UpdateSectionCount Mismatch");
            PDFUtil.Report.Msg(new System.Diagnostics.StackTrace().ToString());
          }
          m_iUpdateSectionCount = 0;
        }

        if (m_iUpdateSectionCount == 0)
        {
          if (pUpdateModDate && !SkipUpdateModDate)
          {
            PDFString pDateString = PDFDate.Now.DateString;
            m_oDict["M"] = pDateString;
          }

          RebuildData();

          // The first finished rebuild counts as the add; later ones count as changes.
          if (!AnnotationAdded)
          {
            AnnotationAdded = true;
            bIsnew = true;
          }

          bdone = true;
        }
      }
      // Notifications go out after the lock is released, so handlers that reach back into this
      // annotation do not run while the lock is held.
      if (bdone && notifyAnnotationChange)
      {
        if (bIsnew)
        {
          m_oDoc.Documents.DoAnnotationAdd(this);
          if (pEndTransaction)
          {
            m_oDoc.Documents.DoAnnotationAddTransactionEnd(this);
          }
        }
        else
        {
          NotifyAnnotationChanged();
          if (pEndTransaction)
          {
            m_oDoc.Documents.DoAnnotationUpdateTransactionEnd(this);
          }
        }
      }
    }

    // ====================================================================================
    // Callback Methods.
    // ====================================================================================

    /// <summary>
    /// Determines if the "FieldName" key should be set when the first annotation state is set.
    /// </summary>
    /// <remarks>
    /// This is checked within the internals of AnnotationStateManager.
    /// To make the internals as common as possible, a flag is used to determine 
    /// if "FieldName" should be set during the first call.
    /// </remarks>
    protected virtual bool SetNameIfMissing => true;

    /// <summary>
    /// Subclasses return true to keep the M date unchanged when they rebuild.
    /// </summary>
    protected virtual bool SkipUpdateModDate => false;
  }
}
