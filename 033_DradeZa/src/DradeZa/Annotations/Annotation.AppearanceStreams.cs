/*
 * Builds and attaches PDF appearance streams for an annotation: content is written into form
 * XObjects, and those forms are recorded in the annotation's AP dictionary under an appearance
 * name (N, D or R) and an optional state, with AS kept in step. The main CreateAP overload wraps a
 * parent form inside a resource form whose content selects an ExtGState for blend mode and alpha,
 * optionally fills a path behind the parent and strokes it on top, and draws the parent with Do.
 * SetAPContents, SetActiveAP and SetAP do the AP dictionary bookkeeping the CreateAP overloads
 * rely on, while other helpers manage ExtGState and pattern resources, locate an annotation's
 * appearance stream and load AP entries into Content. Rebuild decrements a nesting counter and
 * calls RebuildData only when the counter reaches zero.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using DradeZa.Util;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Annotations.Attributes;

using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using DradeZa.Localization;

namespace DradeZa.Annotations
{
    public partial class Annotation : DocObject
    {
        /// <summary>
        /// When pCreateDirectly is set, Matrix, BBox and the content go straight into the parent
        /// form's own dictionary, and that form is registered as the appearance; otherwise a stream
        /// is obtained from CreatePDFStream and SetAPContents fills it, or builds a fresh
        /// FormObject when that stream is null.
        /// </summary>
        internal void CreateAP(FormObject pParentFormObject, Stream pOpStream, PDFArray pFormMatrix, bool pCreateDirectly, RectangleF pBBox, string pName, string pState, bool pSetName)
        {
            if (pCreateDirectly)
            {
                PDFDictionary dic = pParentFormObject.PDFDictionary;
                dic["Matrix"] = pFormMatrix;
                dic["BBox"] = PDFRectangle.RectangleFToArray(pBBox);
                pParentFormObject.SetContentStream(pOpStream);
                SetAP(pName, pState, pSetName, pParentFormObject);
            }
            else
            {
                PDFStream wMainAPStream = CreatePDFStream(pName, pState);
                SetAPContents(wMainAPStream, pName, pState, pSetName, pOpStream, pFormMatrix, pBBox);
            }
        }

        /// <summary>
        /// Passes transparent fill and stroke colours, a null dash and path and a zero line width,
        /// so only the parent form is drawn under the graphics state, and pBBox serves as both the
        /// outer BBox and the transform box.
        /// </summary>
        internal void CreateAP(FormObject pParentFormObject, FormObject pResFormObject, Stream pOpStream, BlendModeEnum pBlendMode, float pAlphaFill, float pAlphaStroke, PDFArray pFormMatrix, bool pCreateDirectly, bool pIsGroup, RectangleF pBBox, string pName)
        {
            CreateAP(pParentFormObject, pResFormObject, pOpStream, pBlendMode, pAlphaFill, pAlphaStroke, System.Drawing.Color.Transparent, System.Drawing.Color.Transparent, null, null, 0, pFormMatrix, pCreateDirectly, pIsGroup, pBBox, pBBox, pName);
        }

        /// <summary>
        /// With a resource form, the parent form becomes an XObject drawn by a new content stream
        /// in the resource form, under an ExtGState carrying pBlendMode and the alphas, optionally
        /// with pPCB filled in pFillColor behind it and stroked in pStrokeColor over it; without
        /// one, the parent form alone becomes the appearance.
        /// </summary>
        internal void CreateAP(FormObject pParentFormObject, FormObject pResFormObject, Stream pOpStream, BlendModeEnum pBlendMode, float pAlphaFill, float pAlphaStroke, System.Drawing.Color pFillColor, System.Drawing.Color pStrokeColor, float[] pDash, PDFContentBuilder pPCB, float pLineWidth, PDFArray pFormMatrix, bool pCreateDirectly, bool pIsGroup, RectangleF pBBox, RectangleF pBoxTransform, string pName)
        {
            if (pResFormObject == null)
            {
                if (pParentFormObject.PDFDictionary != null)
                {
                    // With no wrapping form there is no blend or alpha to apply, so any leftover
                    // Group entry is dropped from the parent form.
                    pParentFormObject.PDFDictionary.Remove("Group");
                }

                if (pCreateDirectly)
                {
                    CreateAP(pParentFormObject, pOpStream, pFormMatrix, pCreateDirectly, pBBox, pName);
                    return;
                }
                
                SetAPContents(pParentFormObject.PDFDictionary, pName, pOpStream, pFormMatrix, pBBox);
            }
            else
            {
                // The parent is drawn at its own coordinates inside the resource form, so it gets
                // the identity matrix [1 0 0 1 0 0] and pBoxTransform as its BBox; the outer
                // pFormMatrix goes onto the resource form instead.
                PDFArray identityMatrix = new PDFArray();
                identityMatrix.Add(1f);
                identityMatrix.Add(0f);
                identityMatrix.Add(0f);
                identityMatrix.Add(1f);
                identityMatrix.Add(0f);
                identityMatrix.Add(0f);

                // As elsewhere in this file, an existing object is handed to m_oDoc._AddPDFObject
                // before its entries are rewritten.
                m_oDoc._AddPDFObject(pParentFormObject.PDFDictionary);
                pParentFormObject.PDFDictionary["Matrix"] = identityMatrix;
                pParentFormObject.PDFDictionary["BBox"] = PDFRectangle.RectangleFToArray(pBoxTransform);

                // Example: Normal blend with both alphas 1 gives no group; Normal blend with fill
                // alpha 0.5 gives a /Group << /S /Transparency >> entry.
                bool needGroup = (pBlendMode != BlendModeEnum.Normal) ||
                                 (!PDFUtil.CompareFloat(pAlphaFill, 1) ||
                                  !PDFUtil.CompareFloat(pAlphaStroke, 1));

                if (needGroup)
                {
                    PDFDictionary groupDic = new PDFDictionary();
                    groupDic["S"] = new PDFName("Transparency", false);
                    pParentFormObject.PDFDictionary["Group"] = groupDic;
                }
                else
                {
                    pParentFormObject.PDFDictionary.Remove("Group");
                }
                
                PDFStream parentStream = pParentFormObject.PDFDictionary;
                // The filter has to be chosen before Compress writes the data: a 300-byte operator
                // stream is Flate-encoded, while a 200-byte one is stored with no filter.
                if (pOpStream.Length > 250)
                {
                    parentStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
                }
                else
                {
                    parentStream.SetFilter(PDFStream.FilterEnum.NONE);
                }

                parentStream.Compress(m_oDoc, pOpStream);

                if (pCreateDirectly)
                {
                    m_oDoc.AddIndirect(parentStream);
                }
                
                PDFGraphics.PDFExtendedGraphicsState currentGS = null;
                PDFDictionary currentGSDic = null;
                string currentGSName = null;

                // If the resource form already holds exactly one ExtGState, that state and its
                // name are reused; with none or several, a new state is created and registered
                // under R0.
                PDFDictionary resDic = pResFormObject._GetResourceDictionary(RES_KEY_EXTGSTATE);
                if (resDic != null && resDic.Count == 1)
                {
                    var curKeys = new List<string>(resDic.GetKeys());
                    currentGSName = curKeys[0];
                    currentGSDic = m_oDoc.Obj(resDic[currentGSName]) as PDFDictionary;
                    currentGS = new PDFGraphics.PDFExtendedGraphicsState(currentGSDic);
                    m_oDoc._AddPDFObject(currentGSDic.PDFXRefPtrRoot);
                }
                else
                {
                    currentGS = new PDFGraphics.PDFExtendedGraphicsState();
                    currentGSDic = currentGS.PDFDictionary;
                    currentGSName = "R0";
                    pResFormObject._SetResourceEntry(RES_KEY_EXTGSTATE, currentGSName, currentGSDic);
                }

                // These values are assigned in both branches, so a reused state always ends up
                // with the current alpha and blend settings.
                currentGS.AlphaFill = pAlphaFill;
                currentGS.AlphaStroke = pAlphaStroke;
                currentGS.BlendMode = pBlendMode;

                string xObjectKey = null;

                // The same rule applies to XObjects: a single existing key is reused as it stands,
                // without being repointed at pParentFormObject, and otherwise the parent form is
                // registered under MWFOForm.
                PDFDictionary xObjectDic = pResFormObject._GetResourceDictionary(RES_KEY_XOBJECT);
                if (xObjectDic != null && xObjectDic.Count == 1)
                {
                    var curKeys = new List<string>(xObjectDic.GetKeys());
                    xObjectKey = curKeys[0];
                }
                else
                {
                    xObjectKey = "MWFOForm";
                    pResFormObject._SetResourceEntry(RES_KEY_XOBJECT, xObjectKey, pParentFormObject.PDFDictionary);
                }

                // Drawing order is: select the state, fill the path, draw the parent with Do, then
                // stroke the path, so the fill lies beneath the parent and the stroke above it.
                PDFContentBuilder pcb = new PDFContentBuilder();
                pcb.SetGraphicsState(currentGSName);

                // The fill runs only when a path was given and the fill colour is not transparent;
                // Push and Pop keep the fill colour from leaking into the Do that follows.
                if (!IsColorTransparent(pFillColor) && pPCB != null)
                {
                    pcb.Push();
                    pcb.SetFillRGB(pFillColor);
                    pcb.AppendPCB(pPCB);
                    pcb.Fill();
                    pcb.Pop();
                }

                pcb.Do(xObjectKey);

                // The stroke needs a path, a positive line width and a non-transparent stroke
                // colour, and any dash pattern starts at phase 0.
                if (pPCB != null && pLineWidth > 0 && !IsColorTransparent(pStrokeColor))
                {
                    pcb.Push();
                    if (pDash != null)
                    {
                        pcb.SetDashPattern(pDash, 0);
                    }
                    pcb.SetStrokeRGB(pStrokeColor);
                    pcb.SetLineWidth(pLineWidth);
                    pcb.AppendPCB(pPCB);
                    pcb.Stroke();
                    pcb.Pop();
                }

                // As a group, the resource form itself takes the outer Matrix, BBox and the new
                // content and is registered under pName; otherwise SetAPContents writes those into
                // the resource form's stream.
                if (pIsGroup)
                {
                    pResFormObject.PDFDictionary["Matrix"] = pFormMatrix;
                    pResFormObject.PDFDictionary["BBox"] = PDFRectangle.RectangleFToArray(pBBox);
                    pResFormObject.SetContentStream(pcb);
                    SetAP(pName, pResFormObject);
                }
                else
                {
                    SetAPContents(pResFormObject.PDFDictionary, pName, pcb, pFormMatrix, pBBox);
                }
            }
        }

        /// <summary>
        /// The active state is the ExtGState stored under the fixed resource name BBGS.
        /// </summary>
        internal PDFExtendedGraphicsState GetActiveExtendedGraphicsState(FormObject pFormObject)
        {
            return pFormObject.GetExtendedGraphicsState("BBGS");
        }

        internal PDFExtendedGraphicsState GetExtendedGraphicsState(FormObject pFormObject, string pName)
        {
            return pFormObject.GetExtendedGraphicsState(pName);
        }

        /// <summary>
        /// The entry is removed only after a lookup finds it, so an unknown name changes nothing.
        /// </summary>
        internal void RemoveExtendedGraphicsState(FormObject pFormObject, string pName)
        {
            if (pFormObject.GetNamedResourceObject(RES_KEY_EXTGSTATE, pName) != null)
            {
                pFormObject.RemoveResourceEntry(RES_KEY_EXTGSTATE, pName);
            }
        }

        /// <summary>
        /// An existing pattern stream under pKey is reused and its xref passed to _AddPDFObject;
        /// otherwise an empty stream is registered under pKey. The returned builder is bound to
        /// this form and that stream for writing the tiling cell.
        /// </summary>
        internal TilingCellBuilder AddPattern(FormObject pFormObject, string pKey)
        {
            PDFStream patternStream = pFormObject._GetResourceObject(RES_KEY_PATTERN, pKey) as PDFStream;

            if (patternStream != null)
            {
                m_oDoc._AddPDFObject(patternStream.PDFXRef);
            }
            else
            {
                patternStream = new PDFStream();
                pFormObject._SetResourceEntry(RES_KEY_PATTERN, pKey, patternStream);
            }

            return new TilingCellBuilder(m_oDoc, pFormObject, patternStream);
        }

        /// <summary>
        /// Registers the pattern under pPatternName, nulls any entry literally named Pattern inside
        /// the Pattern resources, then sets the pattern's Matrix from a rotation and a uniform
        /// scale; pPatternStream must resolve to a dictionary, because Matrix is set on it without
        /// a null check.
        /// </summary>
        internal void SetHatchPattern(FormObject pFormObject, PDFXRefPtr pPatternStream, string pPatternName, float pRotationAngle, float pScaleFactor)
        {
            pFormObject._SetResourceEntry(RES_KEY_PATTERN, pPatternName, pPatternStream);
            
            if (pFormObject.GetNamedResourceObject(RES_KEY_PATTERN, RES_KEY_PATTERN) != null)
            {
                ((DocObject)pFormObject)._SetResourceEntry(RES_KEY_PATTERN, RES_KEY_PATTERN, (PDFXRefPtr)null);
            }

            PDFDictionary patternDic = m_oDoc.Obj(pPatternStream) as PDFDictionary;
            m_oDoc._AddPDFObject(pPatternStream);

            // System.Drawing's Elements order [m11 m12 m21 m22 dx dy] matches PDF's [a b c d e f];
            // for example, a rotation of 90 and a scale of 2 give about [0 2 -2 0 0 0].
            Matrix matrix = new Matrix();
            matrix.Rotate(pRotationAngle);
            matrix.Scale(pScaleFactor, pScaleFactor);
            float[] matrixElements = matrix.Elements;
            matrix.Dispose();
            
            PDFArray wNewMatrix = new PDFArray();
            wNewMatrix.Add(matrixElements[0]);
            wNewMatrix.Add(matrixElements[1]);
            wNewMatrix.Add(matrixElements[2]);
            wNewMatrix.Add(matrixElements[3]);
            wNewMatrix.Add(matrixElements[4]);
            wNewMatrix.Add(matrixElements[5]);
            patternDic["Matrix"] = wNewMatrix;
        }

        /// <summary>
        /// Unlike RemoveExtendedGraphicsState, this removes the entry without first checking that
        /// it exists.
        /// </summary>
        internal void RemoveHatchPattern(FormObject pFormObject, string pPatternName)
        {
            pFormObject.RemoveResourceEntry(RES_KEY_PATTERN, pPatternName);
        }

        /// <summary>
        /// Returns the first appearance stream found: AP itself if it is a stream, otherwise N,
        /// then D, then R, each either a stream or a state dictionary in which On is tried before
        /// Off. Example: N = &lt;&lt; /Off s1 &gt;&gt; with D = &lt;&lt; /On s2 &gt;&gt; yields s1.
        /// Other state names are never examined, and null is returned when the annotation is not a
        /// dictionary or nothing matches.
        /// </summary>
        internal static PDFXRefPtr FindSelectedAnnotationAP(Document pDoc, PDFXRefPtr pAnnotationDicPtr)
        {
            PDFDictionary annotationDic = pDoc.Obj(pAnnotationDicPtr) as PDFDictionary;
            if (annotationDic != null)
            {
                PDFObject refObj = pDoc.Obj(annotationDic["AP"]);
                if (refObj is PDFStream)
                {
                    return refObj.PDFXRef;
                }

                if (refObj is PDFDictionary)
                {
                    PDFDictionary refDic = refObj as PDFDictionary;

                    refObj = pDoc.Obj(refDic["N"]);
                    if (refObj is PDFStream)
                    {
                        return refObj.PDFXRef;
                    }
                    
                    if (refObj is PDFDictionary)
                    {
                        PDFDictionary nDic = refObj as PDFDictionary;
                        PDFObject curObj = pDoc.Obj(nDic["On"]);
                        if (curObj is PDFStream)
                        {
                            return curObj.PDFXRef;
                        }

                        curObj = pDoc.Obj(nDic["Off"]);
                        if (curObj is PDFStream)
                        {
                            return curObj.PDFXRef;
                        }
                    }

                    refObj = pDoc.Obj(refDic["D"]);
                    if (refObj is PDFStream)
                    {
                        return refObj.PDFXRef;
                    }

                    if (refObj is PDFDictionary)
                    {
                        PDFDictionary nDic = refObj as PDFDictionary;
                        PDFObject curObj = pDoc.Obj(nDic["On"]);
                        if (curObj is PDFStream)
                        {
                            return curObj.PDFXRef;
                        }

                        curObj = pDoc.Obj(nDic["Off"]);
                        if (curObj is PDFStream)
                        {
                            return curObj.PDFXRef;
                        }
                    }

                    refObj = pDoc.Obj(refDic["R"]);
                    if (refObj is PDFStream)
                    {
                        return refObj.PDFXRef;
                    }

                    if (refObj is PDFDictionary)
                    {
                        PDFDictionary nDic = refObj as PDFDictionary;
                        PDFObject curObj = pDoc.Obj(nDic["On"]);
                        if (curObj is PDFStream)
                        {
                            return curObj.PDFXRef;
                        }

                        curObj = pDoc.Obj(nDic["Off"]);
                        if (curObj is PDFStream)
                        {
                            return curObj.PDFXRef;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The stream is trimmed to its length, wrapped in a FormObject and turned into PDFContent
        /// over the annotation's m_rRectBox before DisplayObject is called; a null stream gives
        /// null.
        /// </summary>
        private PDFContent _CreateContentFromStream(PDFStream pPDFStream)
        {
            if (pPDFStream != null)
            {
                pPDFStream.TrimToLength(m_oDoc);
                FormObject wFormObject = new FormObject(m_oDoc, this, pPDFStream);
                PDFContent pcAP = new PDFContent(m_oDoc, wFormObject, wFormObject.PDFDictionary, m_rRectBox, false, true, false);
                pcAP.DisplayObject(this, wFormObject);
                return pcAP;
            }
            return null;
        }

        /// <summary>
        /// A stream under pKey is stored with an empty category, and a state dictionary stores one
        /// entry per state name; a non-stream state is still stored as null so the category
        /// appears. A missing key leaves Content untouched.
        /// </summary>
        internal void _AssignAPContents(PDFDictionary pPDFDictionary, string pKey)
        {
            PDFObject obj = m_oDoc.Obj(pPDFDictionary[pKey]);
            if (obj != null)
            {
                if (obj is PDFStream)
                {
                    Content.SetContentDictionary(pKey, "", _CreateContentFromStream(obj as PDFStream));
                }
                else if (obj is PDFDictionary)
                {
                    PDFDictionary wDic = obj as PDFDictionary;
                    foreach (string category in wDic.GetKeys())
                    {
                        obj = m_oDoc.Obj(wDic[category]);
                        if (obj is PDFStream)
                        {
                            Content.SetContentDictionary(pKey, category, _CreateContentFromStream(obj as PDFStream));
                        }
                        else
                        {
                            Content.SetContentDictionary(pKey, category, null);
                        } 
                    }
                }
            }
        }

        internal void _UpdateAPObject(PDFObject pDA, PDFName pKey)
        {
            // The AS key name is recorded before any content is loaded; a stream-only AP fills
            // just N, while a dictionary AP loads N, D and R.
            Content.SetASKeyName(pKey);
            if (pDA is PDFStream)
            {
                Content.SetContentDictionary("N", "", _CreateContentFromStream(pDA as PDFStream));
            }
            else if (pDA is PDFDictionary)
            {
                PDFDictionary refObj = pDA as PDFDictionary;

                _AssignAPContents(refObj, "N");
                _AssignAPContents(refObj, "D");
                _AssignAPContents(refObj, "R");
            }
        }

        /// <summary>
        /// Passes a null state with pSetName true, so the appearance is stored directly under
        /// pName.
        /// </summary>
        internal void SetAPContents(PDFStream pAPStream, string pName, Stream pOpStream, PDFArray pFormMatrix, RectangleF pBBox)
        {
            SetAPContents(pAPStream, pName, null, true, pOpStream, pFormMatrix, pBBox);
        }

        internal void SetAPContents(PDFStream pAPStream, string pName, string pState, bool pSetName, Stream pOpStream, PDFArray pFormMatrix, RectangleF pBBox)
        {
            FormObject wFormObject;

            // With no target stream, a new form sized to pBBox receives the matrix and content and
            // is registered through the state-aware SetAP when pState is given, or the plain one
            // when it is not.
            if (pAPStream == null)
            {
                wFormObject = new FormObject(m_oDoc, this, new PDFRectangle(pBBox));
                wFormObject.PDFDictionary["Matrix"] = pFormMatrix;
                wFormObject.SetContentStream(pOpStream);

                if (pState != null)
                {
                    SetAP(pName, pState, pSetName, wFormObject);
                }
                else
                {
                    SetAP(pName, wFormObject);
                }
            }
            else
            {
                // The existing stream is registered in AP first, and then its BBox, Matrix and
                // compressed content are written into the same stream object.
                PDFXRef ap = m_oDoc.RelativeXRef(pAPStream.PDFXRef);
                SetActiveAP(pName, pState, pSetName, ap.GetXRefPtr());
                pAPStream["BBox"] = PDFRectangle.RectangleFToArray(pBBox);
                pAPStream["Matrix"] = pFormMatrix;

                // def best case, we one-time compress stream
                if (pOpStream.Length > 250)
                {
                    pAPStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
                }
                else
                {
                    pAPStream.SetFilter(PDFStream.FilterEnum.NONE);
                }

                pAPStream.Compress(m_oDoc, pOpStream);
            }
        }

        /// <summary>
        /// Ensures AP is a dictionary, creating a direct one or resolving an indirect one, then
        /// stores the pointer directly under pName, replacing any state subdictionary. AS is
        /// removed because a plain appearance has no state.
        /// </summary>
        internal void SetActiveAP(string pName, PDFXRefPtr pAPXRef)
        {
            PDFObject wRoot = PDFDic["AP"];
            if (wRoot == null)
            {
                wRoot = new PDFDictionary();
                PDFDic["AP"] = wRoot;
            }
            else if (wRoot is PDFXRefPtr)
            {
                m_oDoc._AddPDFObject(wRoot as PDFXRefPtr);
                wRoot = m_oDoc.Obj(wRoot);
            }

            PDFDic.Remove("AS");

            PDFDictionary wPDFDictionary = wRoot as PDFDictionary;

            wPDFDictionary[pName] = pAPXRef;
        }

        /// <summary>
        /// AS is changed only when pSetActiveState is set: it becomes pState, or is removed when
        /// pState is null. With a state, the entry under pName becomes a state subdictionary that
        /// maps pState to pAPXRef; without one, the pointer is stored directly.
        /// </summary>
        internal void SetActiveAP(string pName, string pState, bool pSetActiveState, PDFXRefPtr pAPXRef)
        {
            PDFObject wRoot = PDFDic["AP"];
            if (wRoot == null)
            {
                wRoot = new PDFDictionary();
                PDFDic["AP"] = wRoot;
            }
            else if (wRoot is PDFXRefPtr)
            {
                m_oDoc._AddPDFObject(wRoot as PDFXRefPtr);
                wRoot = m_oDoc.Obj(wRoot);
            }

            if (pSetActiveState)
            {
                if (pState == null)
                {
                    PDFDic.Remove("AS");
                }
                else
                {
                    PDFDic["AS"] = new PDFName(pState, false);
                }
            }
            
            PDFDictionary wPDFDictionary = wRoot as PDFDictionary;

            if (pState != null)
            {
                PDFObject stemp = wPDFDictionary[pName];
                if (stemp == null)
                {
                    stemp = new PDFDictionary();
                    wPDFDictionary[pName] = stemp;
                }
                else if (stemp is PDFXRefPtr)
                {
                    // An indirect entry that resolves to a dictionary is reused in place; one that
                    // resolves to anything else, such as a single stream, is replaced by a new
                    // direct state dictionary, so the previous single appearance is no longer
                    // referenced from pName.
                    PDFXRefPtr wPtr = stemp as PDFXRefPtr;
                    stemp = m_oDoc.Obj(wPtr);
                    if (stemp is PDFDictionary)
                    {
                        m_oDoc._AddPDFObject(wPtr);
                    }
                    else
                    {
                        PDFXRef wXRef = m_oDoc._GetPDFObjectXRef(wPtr);
                        m_oDoc._AddPDFObject(wXRef);
                        stemp = new PDFDictionary();
                        wPDFDictionary[pName] = stemp;
                    }
                }
                else if (!(stemp is PDFDictionary))
                {
                    stemp = new PDFDictionary();
                }

                PDFDictionary wStateDic = stemp as PDFDictionary;
                wStateDic[pState] = pAPXRef;
            }
            else
            {
                wPDFDictionary[pName] = pAPXRef;
            }
        }

        /// <summary>
        /// Acts only when AP resolves to a dictionary that holds pName; the dictionary's root
        /// pointer goes to _AddPDFObject before the entry is removed.
        /// </summary>
        internal void RemoveActiveAP(string pName)
        {
            PDFDictionary wRoot = m_oDoc.Obj(PDFDic["AP"]) as PDFDictionary;
            if (wRoot != null)
            {
                if (wRoot.ContainsKey(pName))
                {
                    m_oDoc._AddPDFObject(wRoot.PDFXRefPtrRoot);
                    wRoot.Remove(pName);
                }
            }
        }

        /// <summary>
        /// An indirect AP is resolved, and any other non-dictionary value, null included, is
        /// replaced by a new direct dictionary. The form is converted to an xref, its pointer is
        /// stored under pName, and AS is removed because the appearance is no longer state-based.
        /// </summary>
        internal void SetAP(string pName, FormObject pAPFormObject)
        {
            PDFObject wRoot = PDFDic["AP"];

            if (wRoot is PDFXRefPtr)
            {
                m_oDoc._AddPDFObject(wRoot as PDFXRefPtr);
                wRoot = m_oDoc.Obj(wRoot);
            }
            else if (!(wRoot is PDFDictionary))
            {
                wRoot = new PDFDictionary();
                PDFDic["AP"] = wRoot;
            }

            PDFDictionary wPDFDictionary = wRoot as PDFDictionary;
            PDFXRef wXRef = m_oDoc._ConvertPDFObjectToPDFXRef(pAPFormObject.PDFDictionary);
            wPDFDictionary[pName] = wXRef.GetXRefPtr();
            PDFDic.Remove("AS");
        }

        /// <summary>
        /// Example: SetAP("N", "On", true, form) produces /AP &lt;&lt; /N &lt;&lt; /On ref &gt;&gt;
        /// &gt;&gt; /AS /On. This overload never removes AS; with pSetActiveState false it leaves
        /// AS as it was.
        /// </summary>
        internal void SetAP(string pName, string pState, bool pSetActiveState, FormObject pAPFormObject)
        {
            PDFObject wRoot = PDFDic["AP"];
            if (wRoot == null)
            {
                wRoot = new PDFDictionary();
                PDFDic["AP"] = wRoot;
            }
            else if (wRoot is PDFXRefPtr)
            {
                m_oDoc._AddPDFObject(wRoot as PDFXRefPtr);
                wRoot = m_oDoc.Obj(wRoot);
            }

            PDFDictionary wPDFDictionary = wRoot as PDFDictionary;

            PDFObject stemp = wPDFDictionary[pName];
            if (stemp == null)
            {
                stemp = new PDFDictionary();
                wPDFDictionary[pName] = stemp;
            }
            else if (stemp is PDFXRefPtr)
            {
                PDFXRefPtr wPtr = stemp as PDFXRefPtr;
                stemp = m_oDoc.Obj(wPtr);
                if (stemp is PDFDictionary)
                {
                    m_oDoc._AddPDFObject(wPtr);
                }
                else
                {
                    PDFXRef wXRef = m_oDoc._GetPDFObjectXRef(wPtr);
                    m_oDoc._AddPDFObject(wXRef);
                    stemp = new PDFDictionary();
                    wPDFDictionary[pName] = stemp;
                }
            }
            else if (!(stemp is PDFDictionary))
            {
                stemp = new PDFDictionary();
            }
            
            PDFDictionary wStateDic = stemp as PDFDictionary;
            PDFXRef wXRefObj = m_oDoc._ConvertPDFObjectToPDFXRef(pAPFormObject.PDFDictionary);
            wStateDic[pState] = wXRefObj.GetXRefPtr();

            if (pSetActiveState)
            {
                PDFDic["AS"] = new PDFName(pState, false);
            }
        }

        /// <summary>
        /// Override this method to support drawing the actual annotation in the toolbars.
        /// </summary>
        public virtual void DrawProperties(APDFGraphics pPDFGraphics, Rectangle pRect)
        {
            // The default preview is a horizontal line in the annotation colour and border width,
            // centred vertically and inset 8 pixels on each side; a rect of (0,0,100,20) draws
            // from (8,10) to (92,10).
            IPDFPen pen = pPDFGraphics.CreatePen(m_oColor, m_fBorderWidth);
            int y = pRect.Y + pRect.Height / 2;
            pPDFGraphics.DrawLine(pen, pRect.X + 8, y, pRect.X + pRect.Width - 8, y);
        }

        public void Rebuild()
        {
            // The parameterless form always asks for the modification date to be updated.
            Rebuild(true);
        }

        public void Rebuild(bool pUpdateModDate)
        {
            // Each call consumes one level of the update counter: at 2 it drops to 1 and nothing
            // is rebuilt, and the next call reaches 0 and rebuilds. Going below zero is reported
            // silently with a stack trace, except in temporary documents, and the counter is
            // clamped back to 0.
            --m_iUpdateSectionCount;
            if (m_iUpdateSectionCount < 0)
            {
                if (!m_oDoc.IsTemp)
                {
                    PDFUtil.Report.MsgSilent("Annotation UpdateSectionCount Mismatch");
                    StackTrace stackTrace = new StackTrace();
                    PDFUtil.Report.MsgSilent(stackTrace.ToString());
                }
                m_iUpdateSectionCount = 0;
            }

            if (m_iUpdateSectionCount == 0)
            {
                // At zero, M is set to the current date unless the caller or SkipUpdateModDate
                // suppresses it, and RebuildData runs after that.
                if (pUpdateModDate && !SkipUpdateModDate)
                {
                    PDFString wModDate = PDFDate.Now.DateString;
                    PDFDic["M"] = wModDate;
                }
                RebuildData();
            }
        }

        /// <summary>
        /// Returns true here; subclasses can override it to return false.
        /// </summary>
        protected virtual bool SetNameIfMissing
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// When a subclass returns true, Rebuild never writes M, even if pUpdateModDate is set.
        /// </summary>
        protected virtual bool SkipUpdateModDate
        {
            get
            {
                return false;
            }
        }
    }
}
