/*
 * Wraps the 3D stream object of a PDF 3D annotation. It is built either around an existing stream
 * or from a U3D file read from disk, which is Flate-compressed, tagged as a 3D stream and
 * registered as a new document object. Parse reads the subtype, the VA array of view dictionaries,
 * the default view and the animation style on its first call only. Views live in two places:
 * myViewList in memory and the VA array in the stream dictionary, and the editing methods change
 * both at matching positions. Before editing a dictionary or array, each method calls
 * Document.RemoveFromCache on the object it is about to change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Annotations;
using Mirilix.NORTEVEX.U3D;
using DxMath=Mirilix.NORTEVEX.DxMath;
using Mirilix.Framework;
using Mirilix.Framework.View;
using System.Drawing;

namespace DradeZa.PDFGraphics3D
{
  /// <summary>
  /// Contaains information about a 3D stream 
  /// </summary>
  public class Stream3D
  {
    /// <summary>
    /// Name of U3D Sub Type 
    /// </summary>
    public const string SUBTYPE_U3D = "U3D";

    /// <summary>
    /// Filled either from the stream's Subtype entry in Parse or from the first bytes of a U3D file
    /// in the file constructor.
    /// </summary>
    private string mySubType;
    private Annotation3D myAnnotation3D;
    private AnimationStyle3D myAnimationStyle;
    private List<View3D> myViewList;
    private PDFStream myPDFStream;
    private View3D myDefaultView;
    /// <summary>
    /// Set to true on the first Parse call so that later calls return at once without reading the
    /// stream again.
    /// </summary>
    private bool ShouldRead;
    /// <summary>
    /// Hex-encoded object ID of the stream, computed once in a constructor and handed out by
    /// GetHexReference.
    /// </summary>
    private string myHexRef;

 
    /// <summary>
    /// The Sub Type of the 3D stream 
    /// </summary>
    public string SubType
    {
      get
      {
        return mySubType;
      }
    }

    /// <summary>
    /// List of 3D Views 
    /// </summary>
    public List<View3D> View3DList
    {
      get
      {
        return myViewList;
      }
    }

    /// <summary>
    /// Shared setup for both public constructors; the view list starts empty rather than null, so
    /// other methods can use its Count without a null check.
    /// </summary>
    private Stream3D(Annotation3D pAnnotation3D)
    {
      ShouldRead = false;
      myAnnotation3D = pAnnotation3D;
      myAnimationStyle = null;
      myDefaultView = null;
      myViewList = new List<View3D>();
      
    }

    /// <summary>
    /// Wraps a stream already in the document; when pPDFStream is null, myPDFStream and myHexRef
    /// stay unset.
    /// </summary>
    internal Stream3D(Annotation3D pAnnotation3D, PDFStream pPDFStream)
      : this(pAnnotation3D)
    {
      if (pPDFStream != null)
      {
        myPDFStream = pPDFStream;
        PDFString lRefObj = new PDFString(myPDFStream.PDFXRefPtr.GetID());
        myHexRef = lRefObj.EncodeHexValue;
      }
    }

    internal Stream3D(Annotation3D pAnnotation3D, string pU3DFileName)
      : this(pAnnotation3D)
    {
      // The whole U3D file is read into memory before a stream is built around it.
      byte[] lData = PDFUtil.StreamToBuffer(pU3DFileName);

      myPDFStream = new PDFStream(new PDFBlock(lData));
      // The Flate filter is set and the data compressed before the dictionary keys are written.
      myPDFStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
      myPDFStream.Compress(myAnnotation3D.Document);

      // The subtype is the first three bytes decoded as UTF-8, so a file starting with the bytes
      // U, 3, D gives "U3D"; a file of three bytes or fewer gets the U3D default.
      if (lData.Length > 3)
      {
        mySubType = System.Text.Encoding.UTF8.GetString(lData, 0, 3);
      }
      else
      {
        mySubType = SUBTYPE_U3D;
      }

      myPDFStream[PDFDictionary.Name.Type] = new PDFName("3D");
      myPDFStream[PDFDictionary.Name.Subtype] = new PDFName(mySubType);

      // The stream must be registered as a document object first, because PDFXRefPtr is read on
      // the next line to build the hex reference.
      pAnnotation3D.Document.CreatePDFObject(myPDFStream);
      PDFString lRefObj = new PDFString(myPDFStream.PDFXRefPtr.GetID());
      myHexRef = lRefObj.EncodeHexValue;
    }

    /// <summary>
    /// Fills the view list in a fixed order: optional clearing, an optional default view named by
    /// pDefaultViewName, the control's current views, then one view per orientation flag set in
    /// pAddType, and finally a fallback view. Views appear in VA in the same order they are added
    /// here.
    /// </summary>
    internal void BuildViews(BB3DControl pRenderingControl, bool pAddCurrentViews, View3DAddType pAddType, Color pRenderColor, Lighting3D.Lighting3DEnum pRenderLightScheme, RenderMode3D.RenderModeEnum pRenderMode, string pDefaultViewName = null)
    {
      // Replace_Views drops the stream's VA entry and the in-memory list, so all later additions
      // start from an empty array.
      if ((pAddType & View3DAddType.Replace_Views) == View3DAddType.Replace_Views)
      {
        myAnnotation3D.Document.RemoveFromCache(myPDFStream);
        myPDFStream.Remove(PDFDictionary.Name.VA);
        myViewList.Clear();
      }

      if (pDefaultViewName != null)
      {        
        // The default view is built from a dictionary whose content is pDefaultViewName wrapped in
        // a PDFBlock, and is added through the one-argument Add overload.
        View3D lDefaultView = new View3D(myAnnotation3D, new PDFDictionary(new PDFBlock(pDefaultViewName)));
        lDefaultView.SetRenderOptions(pRenderColor, pRenderLightScheme, pRenderMode);
        Add(lDefaultView);
      }

      if (pAddCurrentViews && (pRenderingControl.CommandCenter.View3DDataList != null) && (pRenderingControl.CommandCenter.View3DDataList.Count > 0))
      {
        foreach (View3DData lData in pRenderingControl.CommandCenter.View3DDataList)
        {
          Add(new View3D(pRenderingControl, myAnnotation3D, lData, pRenderColor, pRenderLightScheme, pRenderMode), null);
        }
      }

      // These checks only write debug messages and do not stop the method.
      if (pRenderingControl == null)
      {
        Redline.DoMessageDebug("Stream.buildViews: control null");
      }
      if (myAnnotation3D == null)
      {
        Redline.DoMessageDebug("Stream.buildViews: annotation null");
      }


      // Each flag is tested on its own, so combined flags add several views; Left_Orthoginal
      // together with Top_Perspective adds the left view first and then the top view.
      if ((pAddType & View3DAddType.Left_Orthoginal) == View3DAddType.Left_Orthoginal)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Left_Orthoginal, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Left_Perspective) == View3DAddType.Left_Perspective)
      {
        Add(new View3D( pRenderingControl, myAnnotation3D, View3DAddType.Left_Perspective, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Top_Orthoginal) == View3DAddType.Top_Orthoginal)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Top_Orthoginal, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Top_Perspective) == View3DAddType.Top_Perspective)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Top_Perspective, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Front_Orthoginal) == View3DAddType.Front_Orthoginal)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Front_Orthoginal, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Front_Perspective) == View3DAddType.Front_Perspective)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Front_Perspective, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Right_Orthoginal) == View3DAddType.Right_Orthoginal)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Right_Orthoginal, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Right_Perspective) == View3DAddType.Right_Perspective)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Right_Perspective, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Bottom_Orthoginal) == View3DAddType.Bottom_Orthoginal)
      {
        Add(new View3D( pRenderingControl, myAnnotation3D, View3DAddType.Bottom_Orthoginal, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Bottom_Perspective) == View3DAddType.Bottom_Perspective)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Bottom_Perspective, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Back_Orthoginal) == View3DAddType.Back_Orthoginal)
      {
        Add(new View3D( pRenderingControl, myAnnotation3D, View3DAddType.Back_Orthoginal, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Back_Perspective) == View3DAddType.Back_Perspective)
      {
        Add(new View3D( pRenderingControl, myAnnotation3D, View3DAddType.Back_Perspective, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Iso_Orthoginal) == View3DAddType.Iso_Orthoginal)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Iso_Orthoginal, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      if ((pAddType & View3DAddType.Iso_Perspective) == View3DAddType.Iso_Perspective)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Iso_Perspective, pRenderColor, pRenderLightScheme, pRenderMode), null);
      }

      // When no earlier step added a view, one iso perspective view is added, so that, if Add
      // succeeds, the stream ends with at least one view.
      if (myViewList.Count == 0)
      {
        Add(new View3D(pRenderingControl, myAnnotation3D, View3DAddType.Iso_Perspective, pRenderColor, pRenderLightScheme, pRenderMode), null);          
      }
    }

    /// <summary>
    /// Returns the underlying stream as it is, including any changes the editing methods made.
    /// </summary>
    internal PDFStream AsPDFObject()
    {
      return myPDFStream;
    }

    internal void Parse()
    {
      if (myPDFStream != null && !ShouldRead)
      {
        ShouldRead = true;

        Document lDoc = myAnnotation3D.Document;
        // ShouldRead is already true here, so a document-less first call is not retried later.
        if (lDoc == null)
          return;

        // Get the Sub Type
        PDFName lName = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.Subtype]) as PDFName;
        if (lName != null)
        {
          mySubType = lName.Value;
        }

        // We dont care about other types for now so throw an error if invalid sub type
        if (mySubType != SUBTYPE_U3D)
        {
          // The error is reported, but parsing continues for any subtype.
          PDFUtil.Report.Err("Invalid 3D Stream");
        }

        // Get view list
        PDFArray lViewArray = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.VA]) as PDFArray;
        if (lViewArray != null)
        {
          foreach (PDFObject pObjView in lViewArray)
          {
            PDFDictionary lViewDict = lDoc.DeIndirectObject(pObjView) as PDFDictionary;

            // VA entries that do not resolve to a dictionary are skipped, so when such entries
            // exist, list positions and VA positions no longer line up.
            if (lViewDict != null)
            {
              myViewList.Add(new View3D(myAnnotation3D, lViewDict));
            }
          }
        }

        // Load default view
        PDFObject lDefObj = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.DV]);
        // DV may be a dictionary, which gives a separate View3D outside the list, or an index or a
        // name looked up in the list; with no usable DV entry the first view is used, or null if
        // there are none.
        if (lDefObj is PDFDictionary)
        {
          myDefaultView = new View3D(myAnnotation3D, lDefObj as PDFDictionary);
        }
        else if (lDefObj is PDFNumber)
        {
          myDefaultView = GetView((lDefObj as PDFNumber).ValueInt);
        }
        else if (lDefObj is PDFString)
        {
          myDefaultView = GetView((lDefObj as PDFString).Value);
        }
        else if (lDefObj is PDFName)
        {
          myDefaultView = GetView((lDefObj as PDFName).Value);
        }
        else
        {
          myDefaultView = GetView(0);
        }

        PDFObject lResources = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.Resources]);
        PDFStream lOnInstantiate = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.OnInstantiate]) as PDFStream;

        // Load annimation style
        PDFDictionary lAniDict = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.AN]) as PDFDictionary;
        // The animation style stays null when the stream has no AN dictionary.
        if (lAniDict != null)
        {
          myAnimationStyle = new AnimationStyle3D(myAnnotation3D, lAniDict);
        }       
      }
    }

    /// <summary>
    /// Clamps the index into range instead of failing: with 3 views, index 5 gives the view at
    /// index 2 and -1 gives the view at index 0; an empty list gives null.
    /// </summary>
    internal View3D GetView(int pIndex)
    {
      if (myViewList.Count == 0)
        return null;

      if (myViewList.Count <= pIndex)
      {
        pIndex = myViewList.Count - 1;
      }

      if (pIndex < 0)
      {
        pIndex = 0;
      }
      return myViewList[pIndex];
    }

    /// <summary>
    /// "F" and "L" pick the first and last views; any other name is matched against ExternalName.
    /// An unknown name falls back to the first view, and an empty list gives null.
    /// </summary>
    internal View3D GetView(string pName)
    {
      switch (pName)
      {
        case "F":
          if(myViewList.Count > 0)
          {
              return myViewList[0];
          }
          return null;
        case "L":
          if(myViewList.Count > 0)
          {
              return myViewList[myViewList.Count -1];
          }
          return null;
      }

      foreach (View3D lView in myViewList)
      {
        if (lView.ExternalName == pName)
        {
          return lView;
        }
      }

      return myViewList.Count > 0 ? myViewList[0] : null;
    }

    /// <summary>
    /// Follows the same lookup rules as GetView(string), but returns -1 for an unknown name or an
    /// empty list instead of falling back to the first view.
    /// </summary>
    internal int GetViewIndex(string pName)
    {
      switch (pName)
      {
        case "F":
          if(myViewList.Count > 0)
          {
              return 0;
          }
          return -1;
        case "L":
          if(myViewList.Count > 0)
          {
              return myViewList.Count - 1;
          }
          return -1;
      }

      for (int x = 0; x < myViewList.Count; ++x )
      {
        if (myViewList[x].ExternalName == pName)
        {
          return x;
        }
      }
      return -1;
    }

    /// <summary>
    /// The Default View for the 3D
    /// </summary>
    public View3D DefaultView
    {
      get { return myDefaultView;}
    }

    /// <summary>
    /// List of 3D Views 
    /// </summary>
    public List<View3D> Views
    {
      get
      { 
        return myViewList;
      }
    }

    /// <summary>
    /// Gets the actual u3d file in PDFStream3D
    /// </summary>
    /// <returns>u3Data or null</returns>
    public U3DFile GetU3DFile(ref bool pLoadCanceled)
    {
      // Decompresses the stream's data through the document and hands it to the U3DFile
      // constructor, which can set pLoadCanceled through the reference.
      return new U3DFile(myPDFStream.DeCompress(myAnnotation3D.Document),ref pLoadCanceled);
    }

    /// <summary>
    /// Registers the view's dictionary as a document object, appends its reference to VA and the
    /// view to myViewList, and returns true. It returns false when the view has no dictionary, or
    /// when the document is remote and 3D markup views are turned off.
    /// </summary>
    internal bool Add(View3D pView)
    {
      PDFDictionary lViewDict= pView.AsPDFObject();
      if (lViewDict != null)
      {
        Document lDoc = myAnnotation3D.Document;

        PDFXRefPtr lxRef = null;
        // For remote documents, views are only added when RemoteDocument.Enable3DMarkupViews is
        // on; otherwise nothing changes.
        if (lDoc.IsRemote)
        {
          if (lDoc.RemoteDocument.Enable3DMarkupViews)
          {
            lxRef = pView.AsPDFObjectxRef();
          }
          else
          {
            return false;
          }
        }
      
        lDoc.CreatePDFObject(lViewDict);
        lxRef = lViewDict.PDFXRefPtr;

        PDFArray lViewArray = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.VA]) as PDFArray;
        // There are three cases for VA: when it is missing, a new direct array is stored in the
        // stream; when it is a direct array, it is made an indirect object and the stream points
        // to its reference; when it is already indirect, only its cache entry is dropped.
        if (lViewArray == null)
        {
          lDoc.RemoveFromCache(myPDFStream);         
          lViewArray = new PDFArray();
          myPDFStream[PDFDictionary.Name.VA] =  lViewArray;
        }
        else if (lViewArray.PDFXRefPtr == null)
        {
          lDoc.CreatePDFObject(lViewArray);
          lDoc.RemoveFromCache(myPDFStream);
          myPDFStream[PDFDictionary.Name.VA] = lViewArray.PDFXRefPtr;
        }
        else
        {
          lDoc.RemoveFromCache(lViewArray.PDFXRefPtr);
        }

        lViewArray.Add(lxRef);
        myViewList.Add(pView);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Works like the one-argument Add, except that the view's dictionary is requested with
    /// pUseInternalState.
    /// </summary>
    internal bool Add(View3D pView, APart3D pDetailAP, bool pUseInternalState = true)
    {
      PDFDictionary lViewDict = pView.AsPDFObject(pUseInternalState);
      if (lViewDict != null)
      {
        Document lDoc = myAnnotation3D.Document;
        PDFXRefPtr lxRef = null;
        if (lDoc.IsRemote)
        {
          if (lDoc.RemoteDocument.Enable3DMarkupViews)
          {
            lxRef = pView.AsPDFObjectxRef();
          }
          else
          {
            return false;
          }
        }

        lDoc.CreatePDFObject(lViewDict);
        lxRef = lViewDict.PDFXRefPtr;

        PDFArray lViewArray = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.VA]) as PDFArray;
        if (lViewArray == null)
        {
          lDoc.RemoveFromCache(myPDFStream);
          lViewArray = new PDFArray();
          myPDFStream[PDFDictionary.Name.VA] = lViewArray;
        }
        else if (lViewArray.PDFXRefPtr == null)
        {
          lDoc.CreatePDFObject(lViewArray);
          lDoc.RemoveFromCache(myPDFStream);
          myPDFStream[PDFDictionary.Name.VA] = lViewArray.PDFXRefPtr;
        }
        else
        {
          lDoc.RemoveFromCache(lViewArray.PDFXRefPtr);
        }

        lViewArray.Add(lxRef);
        myViewList.Add(pView);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Overwrites the dictionary at pViewIndex in VA in place, so every reference to that object
    /// now sees the new contents. The list entry at the same index is rebuilt from that dictionary
    /// rather than storing pView. The index must lie within the VA array, and the method returns
    /// false otherwise.
    /// </summary>
    internal bool Replace(int pViewIndex, View3D pView, APart3D pDetailAP)
    {
      Document lDoc = myAnnotation3D.Document;

      PDFArray lViewArray = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.VA]) as PDFArray;

      if (lViewArray != null && pViewIndex >= 0 && pViewIndex < lViewArray.Length)
      {
        PDFDictionary lViewDict = pView.AsPDFObject(false);

        if (lViewDict != null)
        {
          PDFDictionary lOrgViewDict = lDoc.DeIndirectObject(lViewArray[pViewIndex]) as PDFDictionary;
          lDoc.RemoveFromCache(lOrgViewDict);
          // The old entries are cleared before the new ones are copied in, so no key from the old
          // view survives.
          lOrgViewDict.Clear();
          lOrgViewDict.SetContents(lViewDict, true);

          myViewList.RemoveAt(pViewIndex);
          myViewList.Insert(pViewIndex, new View3D(myAnnotation3D, lOrgViewDict));
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// For a view whose state is internal, makes sure the VA entry at pViewIndex is the reference
    /// to that view's own dictionary, creating the object first if needed. The list itself is left
    /// as it is. It returns true for an internal-state view in range, and false otherwise.
    /// </summary>
    internal bool RemoveView(int pViewIndex)
    {
      Document lDoc = myAnnotation3D.Document;

      PDFArray lViewArray = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.VA]) as PDFArray;

      if (lViewArray != null && pViewIndex >= 0 && pViewIndex < lViewArray.Length)
      {
        View3D lView = this.Views[pViewIndex];
        if (lView.IsStateInternal())
        {
          if (lViewArray[pViewIndex] != lView.AsPDFObject().PDFXRefPtr)
          {
            // The cache entry for the array's root object is dropped before the array is edited.
            lDoc.RemoveFromCache(lViewArray.PDFXRefPtrRoot);
            lViewArray.Remove(pViewIndex);
            if (lView.AsPDFObject().PDFXRefPtr == null)
            {
              lDoc.CreatePDFObject(lView.AsPDFObject());
            }
            lViewArray.Insert(pViewIndex, lView.AsPDFObject().PDFXRefPtr);
          }
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Finds the view by its position in myViewList and removes that position from both VA and the
    /// list. It returns false when the view is not in the list or its position lies beyond the VA
    /// array.
    /// </summary>
    internal bool RemoveView(View3D pView)
    {
      PDFArray lViewArray = myAnnotation3D.Document.DeIndirectObject(myPDFStream[PDFDictionary.Name.VA]) as PDFArray;

      if (lViewArray != null)
      {
        int lViewIndex = myViewList.IndexOf(pView);
        if (lViewIndex >= 0 && lViewIndex < lViewArray.Length)
        {
          myAnnotation3D.Document.RemoveFromCache(lViewArray.PDFXRefPtrRoot);
          lViewArray.Remove(lViewIndex);
          myViewList.RemoveAt(lViewIndex);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Moves a view, found by reference equality, to pNewIndex in both VA and the list. The index
    /// is read as a position before the removal: with [A,B,C,D], moving A to 3 gives [B,C,A,D], and
    /// moving A to 4 gives [B,C,D,A].
    /// </summary>
    internal bool MoveView(View3D pSrcView, int pNewIndex)
    {
      PDFArray lViewArray = myAnnotation3D.Document.DeIndirectObject(myPDFStream[PDFDictionary.Name.VA]) as PDFArray;

      if (lViewArray != null)
      {
        int lViewIndex = myViewList.FindIndex(delegate(View3D x) { return x == pSrcView; });

        if (lViewIndex >= 0 && lViewIndex < lViewArray.Length && pNewIndex >= 0)
        {
          myAnnotation3D.Document.RemoveFromCache(lViewArray.PDFXRefPtrRoot);

          View3D lSrcView = myViewList[lViewIndex];
          lViewArray.Remove(lViewIndex);
          myViewList.RemoveAt(lViewIndex);
          // Removing the source shifts every later position down by one, so a target after the
          // source is decremented to point at the same slot.
          if (lViewIndex < pNewIndex)
          {
            --pNewIndex;
          }

          // VA holds references, so the view's dictionary must be an indirect object before it is
          // put back.
          if (lSrcView.AsPDFObject().PDFXRefPtr == null)
          {
            myAnnotation3D.Document.CreatePDFObject(lSrcView.AsPDFObject());
          }

          // A target at or past the end appends the view; a negative target is rejected earlier.
          if (pNewIndex >= lViewArray.Length)
          {
            lViewArray.Add(lSrcView.AsPDFObject().PDFXRefPtr);
            myViewList.Add(lSrcView);
          }
          else
          {
            lViewArray.Insert(pNewIndex, lSrcView.AsPDFObject().PDFXRefPtr);
            myViewList.Insert(pNewIndex, lSrcView);
          }

          return true;
          
        }
      }

      return false;
    }

    /// <summary>
    /// Finds the first list view with the same ExternalName as pView and writes pView's dictionary
    /// directly into VA at that list position. It returns false when no name matches.
    /// </summary>
    internal bool Update(View3D pView)
    {
      int lIndex = 0;
      foreach (View3D lView in myViewList)
      {
        if (lView.ExternalName == pView.ExternalName)
        {
          Document lDoc = myAnnotation3D.Document;

          pView.GetExternalName();

          PDFArray lViewArray = lDoc.DeIndirectObject(myPDFStream[PDFDictionary.Name.VA]) as PDFArray;
          // A direct VA array is first made an indirect object, and the stream is pointed at its
          // reference.
          if (lViewArray.PDFXRefPtr == null)
          {
            lDoc.CreatePDFObject(lViewArray);
            lDoc.RemoveFromCache(myPDFStream);
            myPDFStream[PDFDictionary.Name.VA] = lViewArray.PDFXRefPtr;
          }

          lDoc.RemoveFromCache(lViewArray);
          lViewArray[lIndex] = pView.AsPDFObject();
          return true;
        }
        ++lIndex;
      }
      return false;
    }

    /// <summary>
    /// Replaces DV only when the current DV entry is a direct dictionary. When DV is an index, a
    /// name, a reference or missing, the method returns false and nothing changes.
    /// </summary>
    internal bool SetDefaultView(View3D pView)
    {
      if (myPDFStream[PDFDictionary.Name.DV] as PDFDictionary != null)
      {
        myAnnotation3D.Document.RemoveFromCache(myPDFStream);
        myPDFStream[PDFDictionary.Name.DV] = pView.AsPDFObject();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the value computed at construction, which is null for a stream built from a null
    /// PDFStream.
    /// </summary>
    internal String GetHexReference() 
    {
        return myHexRef;
    }
  }
}
