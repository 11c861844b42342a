using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using Mirilix.Properties;
using System.Linq;

using System.Drawing;                                       // GDI+
using System.Drawing.Drawing2D;

using Mirilix.Framework.View.BB3D;
using Mirilix.Utilities.Redline;

using DradeZa.Actions;
using DradeZa.BSIColumns;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.GenericPDFObjects;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Markup3D;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Sequences;
using DradeZa.Spaces;
using DradeZa.Util;
using DradeZa.Annotations.Status;
using DradeZa.Remote;

namespace DradeZa.Annotations
{
   #region Class AnnotationMarkup
   /// <summary>
   /// Facilitates markup annotation manipulation and access.
   /// </summary>
   public class AnnotationMarkup : Annotation
   {
      public const string NAME = "DradeZa.Annotations.AnnotationMarkup";
      protected const string KEY_T = "T";                                 //name, optional, human readable title/author
      protected const string KEY_RC = "RC";                                //string, optional, we rich text version of contents
      protected const string KEY_CREATIONDATE = "CreationDate";            // date, optional, date the annotation was created
      protected const string KEY_TEMP_IRT = "TempIRT";
      protected const string KEY_TEMP_RT = "TempRT";
      protected const string KEY_RT = "RT";
      protected const string KEY_EXDATA = "ExData";
      public const string KEY_ROTATION = "Rotation";
      public const string KEY_GROUP_ROTATION = "GroupRotation";
      public const string KEY_DEPTH = "Depth";
      public const string KEY_DEPTHUNIT = "DepthUnit";

      //Caption the text within the Free text annotation
      public const string KEY_CR = "CaptionRotation";
      public const float CR_NOROTATION = 9999;

#pragma warning disable 1591
      // Class Properties
      protected string m_sSubject = "";
      protected string m_sTitle;
      protected AnnotationPopup m_oPopup;
      protected float m_fOpacity;
      protected float m_fCaptionRotation = CR_NOROTATION;
      protected RectangleF m_oCachedBoundingBox = RectangleF.Empty;
      internal PDFDate m_oCreationDate;
      protected string m_sRT; // Reply Type 
      // I believe the IT property was only ever used by AnnotationMarkup, but if it's used elsewhere, it should 
      // probably be moved to Annotation.
      protected string m_sIT;                //name, optional, name describing intent
      protected float m_fRotation;                 // float, optional, degrees of rotation to apply 
      protected float m_fGroupRotation;            // float, optional, group rotation is rotation around the group center, including all members of the group.
      protected PointF m_pGroupCenter;
      protected AnnotationMarkup m_oInReplyTo;
      protected GroupNestingNode m_oGroupNestingTree;
      protected PDFRichText m_oRichText;                        // Build From the RC property and store it here.
      protected Measure m_oMeasure;
      protected string m_sLabel;                                       // this is basically the first line of the contents.  When the contents are parsed, the m_sLabel field is filled, and the m_sContents no longer contains the line that is represented by m_sLabel.
      protected float m_fDepth;
      protected NumberFormatChain m_oDepthUnit;

      BSIActionItem m_oAction;
      Dictionary<Type, IAnnotationMarkupComponent> m_oComponents;
      Markup3DExternalData m_oMarkup3DExtData;

      protected List<AnnotationMarkup> m_oReplies;
      protected List<AnnotationText> m_oReviewObjs;
      protected List<AnnotationMarkup> m_oGroupies;             // These are the annotations that belong to a group, but are not actually the parent.  
      protected AnnotationText m_oMarkedObj;             //singleton, optional, indicates that the markup is "marked" for followup action

      // Make it easier to hook up to the event model.
      public bool SuppressAddingToToolchest;
      public bool SuppressStatusUpdateChatMessage;

      List<FileAttachment> m_oAttachments;
#pragma warning restore 1591
      #region public AnnotationMarkup Members

      /// <summary>
      /// All markup annotations return True
      /// </summary>	
      public override AnnotationTypeEnu TYPE
      {
         get { return AnnotationTypeEnu.UnknownMarkup; }
      }

      /// <summary>
      /// Constructor where we are parsing an existing annotation
      /// </summary>
      /// <param name="pDoc">The document where this annotation belongs</param>
      /// <param name="pParent">Page containing this markup</param>
      /// <param name="pDict">Pdf dictionary containing the markup data</param>
      internal AnnotationMarkup(Document pDoc, Page pParent, PDFDictionary pDict)
         : base(pDoc, pParent, pDict)
      {
      }

      /// <summary>
      /// Constructor where we are creating a new annotation
      /// </summary>
      /// <param name="pDoc">The document where this annotation belongs</param>
      /// <param name="pParent">Page containing this markup</param>
      internal AnnotationMarkup(Document pDoc, Page pParent)
         : base(pDoc, pParent)
      {
      }

      protected override void Init()
      {
         base.Init();
         m_oReplies = new List<AnnotationMarkup>();
         m_oReviewObjs = new List<AnnotationText>();
         m_oMarkedObj = null;
         m_oGroupies = new List<AnnotationMarkup>();
         m_oAttachments = new List<FileAttachment>();
         m_oComponents = null;
      }

      /// <summary>
      /// The display text simply uses the subject of the annotation.  Be sure to load an appropriate subject with the appropriate text used for display on the renderlist.
      /// </summary>
      public override string DisplayText
      {
         get { return m_sSubject; }
      }

      protected override bool Invisible
      {
         get { return false; }
      }

      internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
      {
         // Export drops author, online user ID, action link and creation date from the data being
         // compared. The 3D external data is re-encoded from the live object, so the exported form
         // matches what a rebuild would write.
         if ((pGetDataFlgs & GetDataFlgs.ForExport) == GetDataFlgs.ForExport)
         {
            RemvData(pDict, KEY_T);
            RemvData(pDict, "RemoteUserID");
            RemvData(pDict, "Action");
            if (m_oMarkup3DExtData != null)
            {
               pDict.Add(KEY_EXDATA, m_oMarkup3DExtData.GetNewPDFObject());
            }
            RemvData(pDict, KEY_CREATIONDATE);
            CopyData(pDict, "Attachments");
         }

         // Opacity, subject and, when drawing data is included, rich text and rotations are all
         // handled here rather than by the base class. The base pass therefore never sees them in
         // raw form.
         RemvData(pDict, "CA");

         if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
         {
            RemvData(pDict, KEY_RC);
            RemvData(pDict, KEY_ROTATION);
            RemvData(pDict, KEY_GROUP_ROTATION);
            RemvData(pDict, KEY_CR);
         }

         // Subject
         RemvData(pDict, "Subj");

         // Don't pass the PDFMeasureDict to comparison hash (we will store the computed ratio instead.)
         if ((pGetDataFlgs & GetDataFlgs.ForCompare) != GetDataFlgs.ForCompare)
         {
            CopyData(pDict, "Measure");

            // The label travels as TempLabel because ParseData removes it from the contents.
            // SetData reads it back into m_sLabel.
            if (String.IsNullOrEmpty(m_sLabel) == false)
            {
               PDFTextString labelString = new PDFTextString(m_sLabel);
               pDict["TempLabel"] = labelString.Encode();
            }

            // For export - use the persistant structure to determine if markup is grouped or replying.
            if ((pGetDataFlgs & GetDataFlgs.ForExport) == GetDataFlgs.ForExport)
            {
               // For export the parent link in the stored data is normalized to a name. A pointer
               // is resolved through the page and replaced by the parent's NameID, so the receiver
               // can match it without object numbers. If it cannot be resolved, it is left as
               // stored.
               PDFObject irtData = m_oBag["IRT"];
               if (irtData != null)
               {
                  PDFName irtName = irtData as PDFName;
                  if (irtName == null)
                  {
                     PDFXRefPtr xrefPtr = irtData as PDFXRefPtr;
                     if (xrefPtr != null)
                     {
                        Annotation irt = m_oPage.FindAnnotation(xrefPtr);
                        if (irt != null)
                        {
                           irtName = new PDFName(irt.NameID, false);
                        }
                     }
                  }

                  if (irtName != null)
                  {
                     // this markups IS grouped or replying to another markup
                     RemvData(pDict, KEY_RT);
                     pDict["IRT"] = irtName;
                  }
               }


               if (m_oGroupNestingTree != null)
                  pDict["GroupNesting"] = m_oGroupNestingTree.GetNewPDFObject();
               else
                  RemvData(pDict, "GroupNesting");
            }
            else // Now we are checking for syncing.  Otherwise known as "TempRemoteAnnotations".
            {
               RemvData(pDict, KEY_TEMP_RT);
               RemvData(pDict, KEY_TEMP_IRT);
               RemvData(pDict, "TempNameID");
               RemvData(pDict, "TempGroupNesting");
               RemvData(pDict, "TempGroupNestingName");

               // Check for children or parent.
               if (m_sRT == "Group" && m_oInReplyTo != null)
               {
                  pDict[KEY_TEMP_RT] = new PDFName("Group", false);
                  pDict[KEY_TEMP_IRT] = new PDFName(m_oInReplyTo.NameID, false);
               }
               else if (m_oGroupies.Count > 0)
               {
                  pDict["TempNameID"] = new PDFName(m_sNameID, false);
               }

               if (m_oGroupNestingTree != null && m_oGroupNestingTree.HasChildren == true)
               {
                  pDict["TempGroupNesting"] = m_oGroupNestingTree.GetNewPDFObject();
               }
               // The nesting name is added only when not already present. A grouped markup that is
               // a leaf of someone else's tree can then be renamed in the lead's tree.
               if (IsGrouped == true && pDict["TempGroupNestingName"] == null)
               {
                  pDict["TempGroupNestingName"] = new PDFName(m_sNameID, false);
               }
            }
         }
         else
         {
            // Comparison uses the measure's display ratio and the attachment checksums instead of
            // the dictionaries, so identical content in different objects compares equal.
            if (m_oMeasure != null)
               pDict["MeasureScaleRatio"] = new PDFTextString(m_oMeasure.DisplayRatio).Encode();

            // Add on checksums.
            if (m_oAttachments.Count > 0)
            {
               PDFArray attachmentChecksums = new PDFArray();

               foreach (var f in m_oAttachments)
               {
                  string checksum = f.ComputeChecksum();
                  attachmentChecksums.Add(new PDFString(checksum, PDFStringEncodeEnum.Text));
               }

               pDict["AttachmentChecksums"] = attachmentChecksums;
            }
         }

         if (SupportsDepth == true)
         {
            RemvData(pDict, KEY_DEPTH);
            RemvData(pDict, KEY_DEPTHUNIT);
         }

         return base.GetData(pDict, pGetDataFlgs);
      }

      internal override void SetData(PDFDictionary pDict)
      {
         // Reply type, parent link and group tree are removed here and not copied. They are
         // rebuilt through the event model and BuildGroupStructure, not taken straight from the
         // incoming data.
         CopyData(pDict, KEY_T);
         CopyData(pDict, "RemoteUserID");
         RemvData(pDict, "Action");
         CopyData(pDict, KEY_CREATIONDATE);
         RemvData(pDict, "CA");
         RemvData(pDict, KEY_RC);
         RemvData(pDict, "Subj");
         RemvData(pDict, KEY_ROTATION);
         RemvData(pDict, KEY_GROUP_ROTATION);
         RemvData(pDict, KEY_CR);

         // A missing incoming Attachments entry also clears the local one, so deleting every
         // attachment remotely takes effect here.
         if (CopyData(pDict, "Attachments") == false)
            m_oBag.Remove("Attachments");

         CopyData(pDict, "Measure");

         PDFString labelString = pDict["TempLabel"] as PDFString;
         if (labelString != null)
         {
            m_sLabel = new PDFTextString(labelString).Value;
         }
         RemvData(pDict, KEY_TEMP_RT);
         RemvData(pDict, KEY_TEMP_IRT);
         RemvData(pDict, "TempNameID");
         RemvData(pDict, "TempGroupNesting");
         RemvData(pDict, "TempGroupNestingName");

         // Remove these, they re-assigned in the event model.
         RemvData(pDict, KEY_RT);
         RemvData(pDict, "IRT");
         RemvData(pDict, "GroupNesting");

         // Incoming 3D external data is kept only if validation returns a dictionary. Otherwise
         // the entry is removed, so a markup never keeps data that failed validation.
         if (pDict.ContainsKey(KEY_EXDATA) == true && pDict[KEY_EXDATA] is PDFDictionary)
         {
            var newDict = Markup3DExternalData.CleanDictForValidation(this, pDict[KEY_EXDATA] as PDFDictionary);
            if (newDict != null)
            {
               m_oBag[KEY_EXDATA] = newDict;
               RebuildMarkup3DExtData();
            }
            else
               m_oBag.Remove(KEY_EXDATA);
         }
         else
            m_oBag.Remove(KEY_EXDATA);

         if (SupportsDepth == true)
         {
            RemvData(pDict, KEY_DEPTH);
            RemvData(pDict, KEY_DEPTHUNIT);
         }


         base.SetData(pDict);
      }

      #region Owner properties

      public bool IsRemote
      {
         get { return (m_oBag.ContainsKey("RemoteUserID")); }
      }

      /// <summary>
      /// gets or sets the measure object.  A new copy is automatically created during the new. 
      /// </summary>
      public Measure Measure
      {
         get { return m_oMeasure; }
         set
         {
            // A measure from another document is copied into this one. A measure from the same
            // document is wrapped around the same dictionary, so the two stay shared. The value
            // must not be null.
            if (value.Document != m_oDoc)
            {
               m_oMeasure = new Measure(m_oDoc);
               m_oMeasure.LoadFromExisting(value);
            }
            else
               m_oMeasure = new Measure(m_oDoc, value.PDFMeasurementDict);
         }
      }

      public T GetComponent<T>()
         where T : class, IAnnotationMarkupComponent
      {
         if (m_oComponents == null)
            return null;

         IAnnotationMarkupComponent component;
         if (m_oComponents.TryGetValue(typeof(T), out component) == true)
            return component as T;

         return null;
      }

      public void AttachComponent(IAnnotationMarkupComponent pComponent)
      {
         if (m_oComponents == null)
            m_oComponents = new Dictionary<Type, IAnnotationMarkupComponent>();

         Type type = pComponent.GetType();

         // Components are keyed by their runtime type. GetComponent<T> finds a component only when
         // T is that exact type, and a second component of the same type throws.
         if (m_oComponents.ContainsKey(type) == true)
            throw new Exception("Component already attached");

         m_oComponents.Add(type, pComponent);
      }

      /// <summary>
      /// If an annotation type supports a depth value.
      /// </summary>
      public virtual bool SupportsDepth
      {
         get
         {
            return false;
         }
      }

      /// <summary>
      /// Measurement depth for 3D annotations
      /// </summary>
      public virtual float Depth
      {
         get { return m_fDepth; }
         set { m_fDepth = value; }
      }

      /// <summary>
      /// Number format chain for depth in 3D annotations
      /// </summary>
      public virtual NumberFormatChain DepthUnit
      {
         get { return m_oDepthUnit; }
         set { m_oDepthUnit = value; }
      }

      public void UpdateContentsFromRichText(string pContents)
      {
         if (m_oMeasure != null)
         {
            // Split the contents - first var is the label
            string[] splitRT = pContents.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
            // A single line leaves the label unchanged and stores all of the text as contents, so
            // plain notes on a measurement never lose their text into the label.
            if (splitRT.Length > 1)
            {
               m_sLabel = splitRT[0];
               m_sContents = pContents.Substring(m_sLabel.Length + 1);
               return;
            }
         }

         m_sContents = pContents;
      }

      public string Label
      {
         get { if (m_sLabel == null) return ""; return m_sLabel; }
         set { m_sLabel = value; }
      }

      /// <summary>
      /// Indicates whether or not the annotation should be shown in the UI
      /// </summary>
      public override bool Hidden
      {
         get
         {
            // Is annotation in rendering node explicitly hidden
            bool hiddenInRendeningNode = m_oMarkup3DExtData != null && !m_oMarkup3DExtData.InView();
            return (hiddenInRendeningNode || base.Hidden);
         }
      }

      public override bool GlobalResNeededForDefault
      {
         get
         {
            return m_oMeasure != null;
         }
      }

      /// <summary>
      /// Used internally to mimic the OLD behavior of not sharing measurements.
      /// </summary>
      internal void UnshareMeasure()
      {
         if (m_oMeasure == null)
            return;

         // This gives the markup its own copy, so edits no longer reach other markups that shared
         // the dictionary.
         Measure newMeasurement = new Measure(m_oDoc);
         newMeasurement.LoadFromExisting(m_oMeasure);
         m_oMeasure = newMeasurement;
      }

      public virtual bool IsMeasure
      {
         get { return false; }
      }

      /// <summary>
      /// Calls Measure.Format. Only valid for measure annots.
      /// </summary>
      public virtual void ReformatMeasure()
      {
      }

      protected void UpdateViewportMeasure(PointF pPoint)
      {
         bool needsReplacement = false;
         // A markup inside a viewport adopts that viewport's measure, unless it already shares the
         // exact same dictionary.
         Measure measureInViewPort = m_oPage.FindEmbeddedMeasure(pPoint);
         if (measureInViewPort != null)
         {
            if (m_oMeasure == null)
               needsReplacement = true;
            // Borrowed measure is checking the reference dict, so only replace it if it's not the exact same reference.
            else if (m_oMeasure.PDFMeasurementDict.GetDataPointer() != measureInViewPort.PDFMeasurementDict.GetDataPointer())
               needsReplacement = true;

            // Replace the measurement pointer with a copy of the measurement in the viewport area.
            if (needsReplacement == true)
            {
               Measure = measureInViewPort; // markup.Measurement = () copies the dictionary
            }
         }
         else
         {
            // If the point is an no longer in the viewport, check to see if the measurement
            // for this markup is being used by another viewport on the page, if not, then
            // create a copy of it.
            if (m_oMeasure != null && m_oPage.ViewPorts != null && m_oPage.ViewPorts.Count > 0)
            {
               foreach (var viewport in m_oPage.ViewPorts)
               {
                  if (viewport.Measure.PDFMeasurementDict.GetDataPointer().Equals(m_oMeasure.PDFMeasurementDict.GetDataPointer()) == true)
                  {
                     needsReplacement = true;
                     break;
                  }
               }
            }
               
            if (needsReplacement == true)
            {
               Measure clone = Measure.NewDuplicate(this);
               Measure = clone;   // markup.Measurement = () copies the dictionary
            }
         }
      }

      /// <summary>
      /// States weather the annotation is allowed to be selected by small clicks within the markups bounds, or if it should instead drag select.
      /// </summary>
      public override bool AllowSimpleSelection
      {
         get { return true; }
      }

      /// <summary>
      /// Each type of markup should declare this.  This should be aware of the derived type
      /// so that authorship can accurately be detected
      /// </summary>
      public virtual void SetSubject()
      {
         m_oBag["Subj"] = new PDFTextString("").Encode();
      }

      /// <summary>
      /// Will return true if the annotation is a type that uses the PDFRichText editor.
      /// </summary>
      public virtual bool IsTextMarkup
      {
         get { return false; }
      }

      /// <summary>
      /// control points are added in the main anchor point class, and now we need to make sure that we add the rotation as well.
      /// </summary>
      /// <param name="pCPD"></param>
      public void DefineControlPoints(ControlPointData pCPD)
      {
         DefineControlPoints(pCPD, true);
      }

      internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
      {
         base.DefineControlPoints(pCPD, pResetAnchor);
         DefineControlPointRotation(pCPD, false);

         if (true == IsGroupedParent)
         {
            // A group with any text markup, whether the parent or a child, gets no group handles.
            // The children are still given fresh control points first, because the group box is
            // built from them.
            var containsTextMarkup = IsTextMarkup;
            if (false == containsTextMarkup)
            {
               // A batch update is opened here only if none is already open, so a caller's outer
               // batch is never ended early by this nested call.
               bool usingBatch = BatchUpdate;
               if (false == usingBatch)
                  BeginBatchUpdate();

               foreach (AnnotationMarkup child in GroupChildren)
               {
                  if (child.IsTextMarkup)
                     containsTextMarkup = true;

                  child.DefineControlPoints(child.ControlPointData);
               }

               if (false == usingBatch)
                  EndBatchUpdate();
            }

            if (false == containsTextMarkup)
            {
               // The normalized box corners come back in the order of
               // PDFRectangle.RectangleFToPointFArray. Indices 2 and 3 are stored in swapped
               // order, so ControlPointsGroup always holds upper-left, upper-right, lower-left,
               // lower-right, then the rotation ball at index 4.
               PointF[] controlPoints = FindGroupControlPointBBoxNormalizedPoints();

               if (pCPD.ControlPointsGroup == null)
                  pCPD.ControlPointsGroup = new List<ControlPoint>();

               PointF pointUL = controlPoints[0];
               PointF pointUR = controlPoints[1];
               PointF pointLL = controlPoints[3];
               PointF pointLR = controlPoints[2];

               // When there are five group points they are reused and only moved, so ControlPoint
               // objects held elsewhere, such as a handle being dragged, stay valid. Any other
               // count rebuilds the whole list.
               if (pCPD.ControlPointsGroup.Count == 5) // no need to remake them
               {
                  pCPD.ControlPointsGroup[0].PointF = pointUL;
                  pCPD.ControlPointsGroup[1].PointF = pointUR;
                  pCPD.ControlPointsGroup[2].PointF = pointLL;
                  pCPD.ControlPointsGroup[3].PointF = pointLR;
               }
               else
               {
                  pCPD.ControlPointsGroup.Clear();
                  pCPD.ControlPointsGroup.Add(new ControlPoint(this, pointUL, true));
                  pCPD.ControlPointsGroup.Add(new ControlPoint(this, pointUR, true));
                  pCPD.ControlPointsGroup.Add(new ControlPoint(this, pointLL, true));
                  pCPD.ControlPointsGroup.Add(new ControlPoint(this, pointLR, true));
                  pCPD.ControlPointsGroup.Add(new ControlPoint(this, PointF.Empty, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotate, true));
               }

               // The center must be recomputed before the rotation ball is placed, because the
               // ball's stem is measured toward m_pGroupCenter and RotationBoxJoinPointGroup also
               // uses it.
               CacheGroupCenter();

               PointF pointJoin = RotationBoxJoinPointGroup;
               // Index 4 is the rotation ball added above. Its position is set on every pass, even
               // when the list was reused, because the join point moves with the group box.
               pCPD.ControlPointsGroup[4].PointF = pointJoin.GetLineIndent(m_pGroupCenter, ControlPoint.ROTATION_STEM_LENGTH);
            }
            else
            {
               pCPD.ControlPointsGroup = null;
            }
         }
         else
         {
            pCPD.ControlPointsGroup = null;
         }

         // Check to see if this is a reply and it's part of a group
         if (m_oInReplyTo != null && m_oInReplyTo.IsDisposed == false && m_sRT == "Group")
         {
            // recalculate CPD on the original markup if it's selected.  This might be expensive.
            m_oInReplyTo.DefineControlPoints(m_oInReplyTo.ControlPointData);
         }
      }

      private void CacheGroupCenter()
      {
         // Rotation handles are left out because they sit a stem length outside the shape and
         // would pull the center off the group's geometry.
         List<PointF> list = new List<PointF>();

         ControlPointData cpdData = ControlPointData;

         foreach (ControlPoint cPts in cpdData.ControlPoints)
         {
            if (cPts.BallType != ControlPoint.TypeEnum.Rotation)
               list.Add(cPts.PointF);
         }

         foreach (Annotation markup in GroupChildren)
         {
            foreach (ControlPoint cPts in markup.ControlPoints)
            {
               if (cPts.BallType != ControlPoint.TypeEnum.Rotation)
                  list.Add(cPts.PointF);
            }
         }

         // The group center is found in the group's unrotated frame. The points are turned by the
         // group angle about the first point, boxed, and the box center is turned back by the same
         // angle. With an angle of 0 this is simply the center of the points' bounding box.
         if (list.Count > 0)
         {
            // The first collected point is the pivot for both turns, so its choice does not change
            // the result. Turning by +angle and then by -angle about the same point cancels out
            // except for the boxing step in between.
            PointF[] points = list.ToArray();
            PointF anchorPoint = points[0];
            Matrix matrix = new Matrix();
            matrix.RotateAt(m_fGroupRotation, anchorPoint);
            GraphicUtil.TransformPoints(matrix, points);
            matrix.Dispose();

            RectangleF bbox = points.FindBoundingBoxPoints();
            points = new PointF[] { bbox.FindCenter() };
            matrix = new Matrix();
            matrix.RotateAt(-m_fGroupRotation, anchorPoint);
            GraphicUtil.TransformPoints(matrix, points);
            matrix.Dispose();
            m_pGroupCenter = points[0];
         }
      }

      protected virtual void DefineControlPointRotation(ControlPointData pCPD, bool bForceAdd)
      {
         if (SupportRotation == true)
         {
            ControlPoint controlPoint = pCPD.GetControlPointDefaultAnchor();
            if (controlPoint != null)
            {
               PointF located = (controlPoint.Annotation as AnnotationMarkup).RotationHandlePoint;

               if (pCPD.ControlPointRotation == null)
               {
                  pCPD.ControlPointRotation = new ControlPoint(this, located, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotate);
                  pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
               }
               else
               {
                  pCPD.ControlPointRotation.PointF = located;
                  if (bForceAdd == true)
                     pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
               }
            }
         }

         if (SupportCaptionRotation == true)
         {
            if (pCPD.ControlPointCaptionRotation == null)
            {
               pCPD.ControlPointCaptionRotation = new ControlPoint(this, CaptionRotationHandlePoint, ControlPoint.TypeEnum.Rotation, ControlPoint.CursorTypeEnum.Rotate);
               pCPD.ControlPoints.Add(pCPD.ControlPointCaptionRotation);
            }
            else
            {
               pCPD.ControlPointCaptionRotation.PointF = CaptionRotationHandlePoint;
               if (bForceAdd == true)
                  pCPD.ControlPoints.Add(pCPD.ControlPointCaptionRotation);
            }
         }
      }



      /// <summary>
      /// Find location of the Rotation Stem origin according to its standard position. Note: this may not match the Stem's actual position.
      /// </summary>
      public virtual PointF RotationBoxJoinPoint
      {
         get
         {
            if (m_oCachedBoundingBox.IsEmpty == false)
            {
               PointF startPoint = PointF.Empty, endPoint = PointF.Empty;
               int rotation = Page.Rotate;

               // The handle edge follows page rotation so it always appears as the visual bottom
               // edge. At 0 it is the rectangle's bottom edge; at 90 the left edge; at 180 the top
               // edge, walked right to left; at 270 the right edge. Any other page rotation leaves
               // both ends at the origin.
               switch (rotation)
               {
                  case 0:
                     startPoint = new PointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                     endPoint = new PointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                     break;
                  case 90:
                     startPoint = new PointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                     endPoint = new PointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                     break;
                  case 180:
                     startPoint = new PointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                     endPoint = new PointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                     break;
                  case 270:
                     startPoint = new PointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                     endPoint = new PointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                     break;
               }

               PointF midPt = GraphicUtil.MidPoint(startPoint, endPoint);
               Matrix unrotateMatrix = new Matrix();
               PointF[] points = new PointF[] { midPt };
               // The cached box is in unrotated annotation space, so the midpoint is turned by
               // -Rotation about RotationPoint to follow the drawn shape.
               unrotateMatrix.RotateAt(-Rotation, RotationPoint);
               unrotateMatrix.TransformPoints(points);
               return points[0];
            }

            ControlPoint cp = this.ControlPointData.GetControlPointDefaultAnchor();
            if (cp != null)
            {
               ControlPoint adjacentCP = GetAdjacentControlPointAnnotation(cp);
               if (adjacentCP != null)
               {
                  PointF adjacentPoint = adjacentCP.PointF;
                  PointF point = cp.PointF;
                  PointF midPointBetweenControlPoints = GraphicUtil.MidPoint(point, adjacentPoint);
                  return midPointBetweenControlPoints;
               }
            }

            return PointF.Empty;
         }
      }


      /// <summary>
      /// Find location of the Rotation Ball according to its standard position. Note: this may not match the Ball's actual position.
      /// </summary>
      public virtual PointF RotationHandlePoint
      {
         get
         {
            if (m_oCachedBoundingBox.IsEmpty == false)
            {
               PointF startPoint = PointF.Empty, endPoint = PointF.Empty;
               int rotation = Page.Rotate;

               switch (rotation)
               {
                  case 0:
                     startPoint = new PointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                     endPoint = new PointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                     break;
                  case 90:
                     startPoint = new PointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                     endPoint = new PointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Bottom);
                     break;
                  case 180:
                     startPoint = new PointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                     endPoint = new PointF(m_oCachedBoundingBox.Left, m_oCachedBoundingBox.Top);
                     break;
                  case 270:
                     startPoint = new PointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Bottom);
                     endPoint = new PointF(m_oCachedBoundingBox.Right, m_oCachedBoundingBox.Top);
                     break;
               }

               PointF midPt = GraphicUtil.MidPoint(startPoint, endPoint);
               // The ball sits on the normal to the handle edge at its midpoint,
               // ROTATION_STEM_LENGTH away, so it stays clear of the box on every page rotation.
               PointF pSTLNormal = midPt.GetNormalFromLine(startPoint, (float)ControlPoint.ROTATION_STEM_LENGTH);
               Matrix unrotateMatrix = new Matrix();
               PointF[] points = new PointF[] { pSTLNormal };
               unrotateMatrix.RotateAt(-Rotation, RotationPoint);
               unrotateMatrix.TransformPoints(points);
               return points[0];
            }

            ControlPoint cp = this.ControlPointData.GetControlPointDefaultAnchor();
            if (cp != null)
            {
               ControlPoint adjacentCP = GetAdjacentControlPointAnnotation(cp);
               if (adjacentCP != null)
               {
                  PointF point = cp.PointF;
                  PointF adjacentPoint = adjacentCP.PointF;
                  PointF midPointBetweenControlPoints = GraphicUtil.MidPoint(point, adjacentPoint);

                  // If we are on the first control point (west), use the secondary control point for adjacent, yielding 
                  // a normal point above the annotation and both left/right control points.
                  PointF pSTLNormal;

                  // When the midpoint equals the anchor point itself, the normal from the anchor
                  // is undefined. The next adjacent point is used instead, to push the ball
                  // outward along that line.
                  if (midPointBetweenControlPoints == point)
                  {
                     ControlPoint rightCP = GetAdjacentControlPoint(adjacentCP);
                     pSTLNormal = midPointBetweenControlPoints.GetLineIndent(rightCP.PointF, ControlPoint.ROTATION_STEM_LENGTH);
                  }
                  else
                  {
                     pSTLNormal = midPointBetweenControlPoints.GetNormalFromLine(point, (float)ControlPoint.ROTATION_STEM_LENGTH);
                  }

                  return pSTLNormal;
               }
            }

            return PointF.Empty;
         }
      }

      /// <summary>
      /// Find location of the Rotation Stem origin according to its standard position. Note: this may not match the Stem's actual position.
      /// </summary>
      public virtual PointF RotationBoxJoinPointGroup
      {
         get
         {
            ControlPoint cpa = ControlPointDefaultAnchor;
            if (cpa != null)
            {
               ControlPoint adjacentCPA = ControlPointData.GetAdjacentControlPointGroup(cpa);
               if (adjacentCPA != null)
               {
                  PointF pCPA_A = cpa.PointF;
                  PointF pCPA_C = adjacentCPA.PointF;
                  // The group stem joins the handle edge at the foot of the perpendicular from the
                  // group center, so the stem points straight away from the center even on a
                  // rotated group.
                  return pCPA_A.GetNormalOnLine(pCPA_C, m_pGroupCenter);
               }
            }

            return PointF.Empty;
         }
      }

      /// <summary>
      /// used for derived classes.
      /// </summary>
      protected override void CreateDefault()
      {
         // LO-25858 - Adding a set subject method here so that we can catch annotations before they're committed.
         // The bot/plugin developers need to be able to check the subject so that they can override it.  We should
         // probably define a new event that'll be fired off when an annotation is fully created programatically.
         SetSubject();

         base.CreateDefault();
         // Creation date, author and online user ID are stamped only when the markup is first
         // created. A temporary copy stamps the local user name, because it is a local document.
         m_oBag[KEY_CREATIONDATE] = PDFDate.Now.DateString;

         if (m_oDoc.IsRemote == true)
         {
            m_oBag[KEY_T] = new PDFTextString(m_oDoc.RemoteDocument.UserName).Encode();
            m_oBag["RemoteUserID"] = new PDFString(m_oDoc.RemoteDocument.UserID, PDFStringEncodeEnum.Text);
         }
         else
         {
            // since we use the local settings for the username and temp remote documents are actually
            // just local documents, it doesn't make sense to use the username from the temp remote when
            // the markup is initially being created
            m_oBag[KEY_T] = new PDFTextString(PreferenceKeg.UserName).Encode();
         }
      }

      /// <summary>
      /// Gets the file attachments.
      /// </summary>
      /// <value>The attachments.</value>
      public IReadOnlyList<FileAttachment> Attachments
      {
         get { return m_oAttachments; }
      }

      /// <summary>
      /// Adds the attachment.
      /// </summary>
      /// <param name="pFileName">Name of the p file.</param>
      /// <returns><see cref="FileAttachment" />added; null otherwise.</returns>
      public FileAttachment AddAttachment(string pFileName)
      {

         // A path that does not exist gives null and adds nothing.
         if (File.Exists(pFileName) == false)
            return null;

         // Build the file spec
         PDFFileSpec fileSpec = new PDFFileSpec(m_oDoc, pFileName, false, true);

         // Wrap it in the FileAttachment
         FileAttachment attachment = new FileAttachment(m_oDoc, null, fileSpec.PDFXrefPtr, null);

         // Add the attachment
         m_oAttachments.Add(attachment);
         return attachment;
      }

      /// <summary>
      /// Deletes the attachment.
      /// </summary>
      /// <param name="pIndex">The index.</param>
      public void DeleteAttachment(int pIndex)
      {
         m_oAttachments.RemoveAt(pIndex);
      }

      /// <summary>
      /// When the contents of the markup have changed, a db row needs to get inserted for the new edit.
      /// </summary>
      public override bool ReadOnly
      {
         get
         {
            // In an online document a markup is editable only by the user whose ID it carries. A
            // markup without an ID is read-only there, and every markup in a temporary copy is
            // read-only.
            if (m_oDoc.IsRemote == true)
            {
               PDFString userId = m_oBag["RemoteUserID"] as PDFString;
               // The IDs are compared ordinally, so case differences count as different users.
               return (userId == null || String.CompareOrdinal(userId.Value, m_oDoc.RemoteDocument.UserID) != 0) || base.ReadOnly;
            }

            if (m_oDoc.IsTempRemote == true)
               return true;

            return base.ReadOnly;
         }
      }

      protected string InternalContents
      {
         get
         {
            // This builds the same label-plus-contents text as RebuildData, without changing
            // m_sContents. The rich text is compared against the full stored form.
            if (!string.IsNullOrEmpty(m_sLabel))
            {
               var sb = new StringBuilder();
               sb.Append(m_sLabel);
               sb.Append('\r');
               sb.Append(m_sContents);
               return sb.ToString();
            }
            return m_sContents;
         }
      }

      protected void ValidateRichTextForRebuild()
      {
         string contents = InternalContents;
         // The rich text is not reloaded while editing, so text the user is typing is not
         // overwritten. It is reloaded only when its flat text differs from the stored contents.
         if (Editing == false && m_oRichText != null && false == m_oRichText.CompareToFlatText(contents))
            m_oRichText.LoadFlatText(contents);
      }

      protected virtual bool AlwaysStoreRotation
      {
         get { return false; }
      }

      /// <summary>
      /// Sets the line pattern, also sets the border effect according to the style.  
      /// </summary>
      /// <param name="pLineStyle">ALineStyle object that contains the data necessary to build a MarkupPath</param>
      public virtual void SetLineStyle(ALineStyle pLineStyle)
      {
         LineStyleBuiltIn lineStyle = pLineStyle as LineStyleBuiltIn;
         if (lineStyle != null)
         {
            if (lineStyle.Pattern != null)
            {
               BorderStyle = Annotation.BorderStyleEnu.Dashed;
               BorderPattern = lineStyle.Pattern;
               BorderEffect = BorderEffectEnum.None;
               BorderEffectIntensity = 0;
               BorderEffectInverted = false;
            }
            else
            {
               if (lineStyle.CloudIntensity >= 0 && (SupportedProperties & AnnotationPropertyEnu.LineEffect) == AnnotationPropertyEnu.LineEffect)
               {
                  BorderStyle = Annotation.BorderStyleEnu.Solid;
                  BorderPattern = null;
                  BorderEffect = BorderEffectEnum.Cloudy;
                  BorderEffectIntensity = lineStyle.CloudIntensity;
                  BorderEffectInverted = lineStyle.CloudInverted;
               }
               else
               {
                  BorderStyle = Annotation.BorderStyleEnu.Solid;
                  BorderPattern = null;
                  BorderEffect = BorderEffectEnum.None;
                  BorderEffectIntensity = 0;
                  BorderEffectInverted = false;
               }
            }
         }
         else
         {
            BorderStyle = Annotation.BorderStyleEnu.Solid;
            BorderPattern = null;
            BorderEffect = BorderEffectEnum.None;
            BorderEffectIntensity = 0;
            BorderEffectInverted = false;
         }

      }

      protected override void RebuildData()
      {
         // Rebuild the string for the contents
         if (!string.IsNullOrEmpty(m_sLabel))
         {
            var sb = new StringBuilder();
            sb.Append(m_sLabel);
            sb.Append('\r');
            sb.Append(m_sContents);
            m_sContents = sb.ToString();
         }

         if (m_sTitle == null || m_sTitle == "")
            m_oBag.Remove(KEY_T);
         else
         {
            PDFTextString strTitle = new PDFTextString(m_sTitle);
            m_oBag[KEY_T] = strTitle.Encode();
         }

         if (m_oPopup != null)
            m_oBag["Popup"] = m_oPopup.GetPDFXrefPtr();
         else
            m_oBag.Remove("Popup");

         // An opacity of exactly 1 is stored by leaving CA out, so parsing it back gives 1 through
         // the default above.
         if (m_fOpacity == 1)
            m_oBag.Remove("CA");
         else
            m_oBag["CA"] = new PDFNumber(m_fOpacity);

         // Store styles to rich text BEFORE encoding PDF text string value.
         if (m_oRichText == null || m_oRichText.Count == 0)
            m_oBag.Remove(KEY_RC);
         else
         {
            // Default styles have to go into the rich text before it is serialized. After
            // encoding, a style change would not reach the stored RC string.
            m_oRichText.ApplyDefaultStlyles(RichTextDefaultStyle);

            PDFTextString textString = new PDFTextString(m_oRichText.SaveXML());
            PDFString encodedText = textString.Encode();
            // Rich text that encodes to nothing removes RC entirely, so no empty entry is stored.
            if (encodedText == null || encodedText.Value == "")
               m_oBag.Remove(KEY_RC);
            else
               m_oBag[KEY_RC] = encodedText;
         }

         if (m_oInReplyTo != null)
         {
            StudioRemoteDocument markupWRD = m_oDoc.RemoteDocument as StudioRemoteDocument;

            // if there is no regular remote document, check to see if it is a temp remote document and
            // that there is a real remote document working from behind the scenes
            if (markupWRD == null && m_oDoc.IsTempRemote)
               markupWRD = m_oDoc.RealRemoteDocument as StudioRemoteDocument;

            // In an online session the parent is named by its NameID. A pointer is used only while
            // a temporary document is saving, or when there is no online document at all.
            if (markupWRD != null && (!markupWRD.HasTempDocument || markupWRD.IsSaving == false))
               m_oBag["IRT"] = new PDFName(m_oInReplyTo.NameID, false);
            else
               m_oBag["IRT"] = m_oInReplyTo.GetPDFXrefPtr();
         }
         else
            m_oBag.Remove("IRT");

         // We might want to eventually make this a recursive call to TempRemoteAnnotations in BuildDiffTree.
         // For the moment, we are just encoding the tree for changes, and all structure modification will
         // be done during the Document.Save.
         if (m_oGroupNestingTree != null && m_oGroupNestingTree.ChildNodes.Count > 0)
            m_oBag["GroupNesting"] = m_oGroupNestingTree.GetNewPDFObject();
         else
            m_oBag.Remove("GroupNesting");

         if (m_sSubject == null || m_sSubject == "")
            m_oBag.Remove("Subj");
         else
         {
            PDFTextString strSubject = new PDFTextString(m_sSubject);
            m_oBag["Subj"] = strSubject.Encode();
         }

         if (m_sRT == null || m_sRT == "")
            m_oBag.Remove(KEY_RT);
         else
            m_oBag[KEY_RT] = new PDFName(m_sRT, false); // I think this is putting in the right DirectString bool flag.

         // A zero rotation is left out unless the type forces it through AlwaysStoreRotation. A
         // missing key parses back as 0.
         if (m_fRotation == 0 && AlwaysStoreRotation == false)
            m_oBag.Remove(KEY_ROTATION);
         else
            m_oBag[KEY_ROTATION] = new PDFNumber(m_fRotation);

         // Only a group parent stores a group rotation. Children always have the key removed,
         // because their share is already in their own Rotation.
         if (IsGroupedParent)
         {
            if (m_fGroupRotation == 0)
               m_oBag.Remove(KEY_GROUP_ROTATION);
            else
               m_oBag[KEY_GROUP_ROTATION] = new PDFNumber(m_fGroupRotation);
         }
         else
            m_oBag.Remove(KEY_GROUP_ROTATION);

         if (m_oMeasure != null)
         {
            // Measurement dictionaries raise the document version to 1.7. When the measure wraps
            // an indirect dictionary, the reference is stored so several markups can keep sharing
            // one measure.
            m_oDoc.DefineVersion(1.7f);
            m_oMeasure.UpdateMeasurementDescription();
            if (m_oMeasure.PDFMeasurementDict.GetDataPointer() != null)
               m_oBag["Measure"] = m_oMeasure.PDFMeasurementDict.GetDataPointer();
            else
               m_oBag["Measure"] = m_oMeasure.PDFMeasurementDict;
         }
         else
            m_oBag.Remove("Measure");

         if (m_oAction != null)
            m_oBag["Action"] = new PDFString(m_oAction.InstanceID, PDFStringEncodeEnum.Text);
         else
            m_oBag.Remove("Action");

         if (m_oAttachments.Count > 0)
         {
            PDFArray fileAttachments = new PDFArray();
            foreach (var f in m_oAttachments)
            {
               // Don't export pt to disk file spec. Not allowed.
               if (f.FileSpec != null)
                  fileAttachments.Add(f.FileSpec);
               else
                  fileAttachments.Add(f.PDFXrefPtr);
            }

            m_oBag["Attachments"] = fileAttachments;
         }
         else
            m_oBag.Remove("Attachments");

         ProcessBSIColumns();
         // The 3D view link is refreshed on every rebuild, because moving the markup can change
         // which 3D annotation it overlaps.
         UpdateMarkup3DExtData();

         base.RebuildData();
      }



      void UpdateMarkup3DExtData()
      {

         #region Annotation3D

         // Check for intersecting Aannotation3D annotation. External data is only valid if intersecting annotation
         // is an Annotation3D.
         Annotation3D markupAnnotation = null;
         Page page = m_oPage;

         // If the markup is from a temp remote document, then we will look for an 
         // Annotation3D in the real remote document.
         if (Document.IsTempRemote == true)
         {
            StudioRemoteDocument realRemoteDoc = Document.RealRemoteDocument as StudioRemoteDocument;
            if (realRemoteDoc != null)
            {
               page = realRemoteDoc.Document.DocCatalog.Pages[page.Index];
            }
         }

         // The first 3D annotation overlapping this markup's rectangle wins. A temporary copy
         // searches the real document's page, because that is where the 3D content lives.
         foreach (var annotation in page.AnnotationsWithRemoteBackwards)
         {
            if (annotation is Annotation3D)
            {
               if (annotation.Rect.IntersectsWith(Rect) == true)
               {
                  markupAnnotation = annotation as Annotation3D;
                  break;
               }
            }
         }

         if (markupAnnotation != null)
         {
            // Is AR3D configured correctly to permit Annotation3DRenderingNodes. Check is necessary here because we don't
            // want to perpetuate bad files, when this markup save ins invoked. Perpetuating bad data is necessary for runtime.
            if (markupAnnotation.Document != null &&
               markupAnnotation.Document.RemoteDocument != null &&
               markupAnnotation.Document.RemoteDocument.Enable3DMarkupViews == false)
            {
               return;
            }

            // External data is rebuilt and a change is queued only when the overlapped 3D
            // annotation changes. Leaving the 3D area removes the data and also queues a change.
            if (m_oMarkup3DExtData == null || m_oMarkup3DExtData.Annotation3D != markupAnnotation)
            {
               // If intersection is new, calculate new ext data.
               m_oMarkup3DExtData = new Markup3DExternalData(markupAnnotation, this);
               m_oBag[KEY_EXDATA] = m_oMarkup3DExtData.GetNewPDFObject();
               m_oDoc.Documents.QueueMarkup3DExtDataChange(markupAnnotation, this);
            }
         }
         else if (m_oMarkup3DExtData != null)
         {
            // If there is no longer an intersecting annotation, remove existing ext data.
            m_oMarkup3DExtData = null;
            m_oBag.Remove(KEY_EXDATA);
            m_oDoc.Documents.QueueMarkup3DExtDataChange(markupAnnotation, this);
         }

         #endregion
      }

      #endregion

      internal PointF ComputeTransformation(FormObject pFormObject, bool pTransparencyGroup,
         PDFContentBuilder pContentBuilder, RectangleF pDestRect)
      {
         return ComputeTransformation(pFormObject, null, pTransparencyGroup, false, pContentBuilder, pDestRect,
            "N", BlendModeEnum.Normal, 1f, 1f);
      }

      internal PointF ComputeTransformation(FormObject pFormObject, bool pTransparencyGroup,
         PDFContentBuilder pContentBuilder, RectangleF pDestRect, string pAPType)
      {
         return ComputeTransformation(pFormObject, null, pTransparencyGroup, false, pContentBuilder, pDestRect,
            pAPType, BlendModeEnum.Normal, 1f, 1f);
      }

      internal PointF ComputeTransformation(FormObject pDestFormObject, FormObject pSrcFormObject, bool pTransparencyGroup, bool pTopLevelIsGroup,
         PDFContentBuilder pContentBuilder, RectangleF pDestRect, string pAPType, BlendModeEnum pBlendMode, float pAlpha,
         float pLineWidthScale)
      {
         PointF[] pDestPoints = PDFRectangle.RectangleFToPointFArray(pDestRect);

         // Find the center to use as the rotation point.
         float cX = pDestRect.X + (pDestRect.Width / 2);
         float cY = pDestRect.Y + (pDestRect.Height / 2);

         float x = 0, y = 0;

         ControlPointData cpd = ControlPointData;

         // When an anchor point was recorded, the rotation origin is chosen so that the anchor
         // stays put on the page while the content turns. The anchor is consumed here, so the next
         // call falls back to centering on pDestRect.
         if (cpd.AnchorPoint != null)
         {
            PointF pAnchorPoint = cpd.AnchorPoint.PointF;
            Matrix m = new Matrix();
            m.Rotate(-m_fRotation);
            m.Translate(-cX, -cY);
            PointF[] p = new[] { BackThroughTheAAMatrix(pAnchorPoint) };
            GraphicUtil.TransformPoints(m, p);
            x = pAnchorPoint.X - p[0].X;
            y = pAnchorPoint.Y - p[0].Y;

            // zero out since we just used it.
            cpd.AnchorPoint = null;
         }
         else
         {
            x = cX;
            y = cY;
         }

         // Set up a matrix that will move us into rotation space, and then rotate inplace
         Matrix m2 = new Matrix();
         m2.Translate(x, y);
         m2.Rotate(-m_fRotation);
         m2.Translate(-cX, -cY);
         GraphicUtil.TransformPoints(m2, pDestPoints);

         m_rRectBox = pDestPoints.FindBoundingBoxPoints();

         PointF pBBoxCenter = m_rRectBox.FindCenter();
         PointF pDestRectCenter = pDestRect.FindCenter();

         PointF returnedOriginMatrix = PointF.Empty;
         // If rotation moved the box center away from the destination center, the destination
         // rectangle and the content stream are shifted by that offset. The shift is returned so
         // callers can apply the same offset. Otherwise the returned value is PointF.Empty.
         if (GraphicUtil.ComparePoints(pBBoxCenter, pDestRectCenter) == false)
         {
            x = pBBoxCenter.X - pDestRectCenter.X;
            y = pBBoxCenter.Y - pDestRectCenter.Y;
            returnedOriginMatrix = new PointF(x, y);

            // Position the destRect in the center of the bbox.
            pDestRect.Offset(x, y);

            // Add a translation onto the content stream.
            PDFContentBuilder cb = new PDFContentBuilder();
            cb.TransformMatrix(1, 0, 0, 1, x, y);
            cb.AppendPCB(pContentBuilder);
            pContentBuilder = cb;
         }

         // This maps annotation space into the form's bounding box. It rotates about the box
         // center and places the result with the box's lower-left corner at the origin, with a
         // half-width and half-height offset.
         Matrix m3 = new Matrix();
         m3.Translate(m_rRectBox.Width / 2, m_rRectBox.Height / 2);
         m3.Rotate(-m_fRotation);
         m3.Translate(-pBBoxCenter.X, -pBBoxCenter.Y);
         PDFArray annotRotateToBBoxMatrix = PDFArray.FromMatrix(m3);

         ComputeTransformation(pDestFormObject, pSrcFormObject, pContentBuilder, pBlendMode, pAlpha, pLineWidthScale,
            annotRotateToBBoxMatrix, pTransparencyGroup, pTopLevelIsGroup, pDestRect, pAPType);

         // Store this off.
         m_oCachedBoundingBox = pDestRect;
         return returnedOriginMatrix;
      }

      protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
      {
         base.ParseData(pBuildStreams, pApplyUserUnitScale);

         PDFObject tempObj = m_oBag[KEY_T];
         if (tempObj != null)
         {
            m_sTitle = new PDFTextString(tempObj as PDFString).Value;
         }
         else
         {
            m_sTitle = null;
         }

         tempObj = m_oBag["CA"];
         // Missing CA means fully opaque. Values outside 0..1 read from a file are clamped, so 1.4
         // becomes 1 and -0.2 becomes 0.
         m_fOpacity = (tempObj != null) ? (tempObj as PDFNumber).ValueFloat : 1;
         if (m_fOpacity < 0)
            m_fOpacity = 0;
         if (m_fOpacity > 1)
            m_fOpacity = 1;

         tempObj = m_oBag[KEY_CREATIONDATE];
         m_oCreationDate = (tempObj != null) ? new PDFDate(tempObj as PDFString) : null;

         tempObj = m_oBag["Subj"];
         if (tempObj != null)
         {
            m_sSubject = new PDFTextString(tempObj as PDFString).Value;
         }
         else
         {
            m_sSubject = null;
         }

         tempObj = m_oBag[KEY_RT];
         PDFName assignedReplyType = tempObj as PDFName;
         if (assignedReplyType != null)
         {
            m_sRT = assignedReplyType.Value;
         }
         else
         {
            PDFString oReplyType = tempObj as PDFString;
            if (oReplyType != null)
            {
               m_sRT = oReplyType.Value;
            }
            else
            {
               m_sRT = null;
            }
         }

         if (false == m_oBag.ContainsKey("GroupNesting"))
            m_oGroupNestingTree = null;

         PDFNumber numRotation = m_oBag[KEY_ROTATION] as PDFNumber;
         if (numRotation != null)
            m_fRotation = numRotation.ValueFloat;
         else
            m_fRotation = 0;

         numRotation = m_oBag[KEY_GROUP_ROTATION] as PDFNumber;
         if (numRotation != null)
            m_fGroupRotation = numRotation.ValueFloat;
         else
            m_fGroupRotation = 0;



         tempObj = m_oBag[KEY_RC];
         // Rich text is not reparsed while editing, which keeps the live editor object. A rich
         // text string that fails to parse is reported and dropped, and is rebuilt from flat
         // contents below.
         if (tempObj is PDFString && Editing == false)
         {
            string sContentsXML = new PDFTextString(tempObj as PDFString).Value;
            try
            {
               m_oRichText = new PDFRichText(this, sContentsXML, RichTextDefaultStyle, RichTextEmbedFonts);
            }
            catch (Exception e)
            {
               PDFUtil.Report.Err(e, @"Error parsing RichText: " + sContentsXML);
               m_oRichText = null;
            }
         }

         bool oNull = (m_oRichText == null || m_oRichText.Count == 0);
         bool bMismatch = (oNull == false && m_oRichText.CompareToFlatText(m_sContents) == false && String.IsNullOrEmpty(m_sContents) == false);
         // Load the flat text if there's something here that needs to
         // be pushed into RichText.
         if (oNull == false && String.IsNullOrEmpty(m_sContents) == true)
         {
            UpdateContentsFromRichText(m_oRichText.GetFlatText());
         }
         // When there is no rich text, or it disagrees with non-empty contents, the flat contents
         // win and a fresh rich text object is built from them.
         if (oNull == true || bMismatch == true)
         {
            // Migration to a default style runs only when no rich text existed but flat contents
            // did, so styled text already in the file is never restyled.
            bool inFormField = (oNull == true && (m_sContents != null && m_sContents.Length > 0));

            m_oRichText = new PDFRichText(this, RichTextDefaultStyle, RichTextEmbedFonts);
            m_oRichText.Add(m_sContents);

            if (inFormField == true)
               MigrateToRichText(m_oRichText);
         }

         var tempDict = m_oDoc.SanitizeXrefHelper(m_oBag["Measure"]) as PDFDictionary;
         if (tempDict != null)
         {
            m_oMeasure = new Measure(m_oDoc, tempDict);
         }
         else
         {
            m_oMeasure = null;
         }

         // The label is split off only when there are more lines than the type expects. With the
         // default of 1, "5 m" stays whole as contents, while "5 m\rCheck" puts "5 m" in the
         // label.
         if (IsMeasure && string.IsNullOrEmpty(m_sContents) == false)
         {
            string[] splitRT = m_sContents.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (splitRT.Length > ExpectedNumberOfContentsLines)
            {
               m_sLabel = splitRT[0];
               m_sContents = m_sContents.Substring(m_sLabel.Length + 1);
            }
         }

         // Assigned action link
         BSIActions actions = m_oDoc.DocCatalog.BSIActions;
         PDFString actionID = m_oBag["Action"] as PDFString;
         if (actionID != null && actions != null)
         {
            m_oAction = actions.FindInstance(actionID.Value);
         }
         else
         {
            m_oAction = null;
         }

         // Parse out file attachments
         m_oAttachments.Clear();
         var attachments = m_oDoc.SanitizeXrefHelper(m_oBag["Attachments"]) as PDFArray;
         if (attachments != null)
         {
            foreach (var att in attachments)
            {
               FileAttachment fa = new FileAttachment(m_oDoc, null, att, null);
               m_oAttachments.Add(fa);
            }
         }
      }

      protected virtual int ExpectedNumberOfContentsLines
      {
         get { return 1; }
      }

      /// <summary>
      /// Title/Author of the Document.  NULL if none present
      /// </summary>
      public string Title
      {
         get { return m_sTitle; }
         set
         {
            m_sTitle = value;
         }
      }

      /// <summary>
      /// Opacity value, valid range [0..1]
      /// </summary>
      public virtual float Opacity
      {
         get { return m_fOpacity; }
         set
         {
            m_fOpacity = value;
         }
      }

      /// <summary>
      /// Action attached to the Markup annotation. 
      /// </summary>
      public BSIActionItem Action
      {
         get { return m_oAction; }
         set
         {
            // Clearing a set action runs the action's reset for this markup and then drops the
            // link. Assigning null when no action is set does nothing.
            if (m_oAction != null && value == null)
            {
               NoActionInitialization(false);
            }
            else
               m_oAction = value;
         }
      }

      /// <summary>
      /// Assigned sequence. Descendent classes should return NULL in a context where a sequence is impossible.
      /// </summary>
      public virtual BSISequenceItem Sequence
      {
         get
         {
            // A group takes its sequence and index from the first free-text member that has one.
            // Otherwise the result is null and -1.
            if (GroupChildren.Count > 0)
            {
               foreach (AnnotationMarkup child in GroupChildren)
               {
                  var faChild = child as AnnotationFreeText;
                  if (faChild != null && faChild.Sequence != null)
                     return faChild.Sequence;
               }
            }

            return null;
         }
      }

      /// <summary>
      /// Assigned sequence index. Descendent classes should return -1 in a context where a sequence index is impossible.
      /// </summary>
      public virtual int SequenceIndex
      {
         get
         {
            // A Markup groups has a SequenceIndex
            if (GroupChildren.Count > 0)
            {
               foreach (AnnotationMarkup child in GroupChildren)
               {
                  var faChild = child as AnnotationFreeText;
                  if (faChild != null && faChild.Sequence != null)
                     return faChild.SequenceIndex;
               }
            }

            return -1;
         }
      }

      /// <summary>
      /// Returns true if the Markup has an assigned Action or Sequence.
      /// </summary>
      public virtual bool HasToolchestFeature
      {
         get
         {
            if (Action != null) return true;
            if (Sequence != null) return true;
            return false;
         }
      }

      /// <summary>
      /// RichText object built from the rich text contents of the markup.
      /// </summary>
      public PDFRichText RichText { get { return m_oRichText; } }

      /// <summary>
      /// Creation Date of the Markup
      /// </summary>
      public DateTime CreationDate
      {
         get
         {
            if (m_oCreationDate != null)
               return m_oCreationDate.DateTime;
            return DateTime.MinValue;
         }
      }

      /// <summary>
      /// WARNING: Rich Text configuration properties should be used with extreme caution. This property will not reset DefaultMarkupTextProperties,
      /// which could reconfigure the Rich Text Settings. In general: use caution with anything resembling Rich Text.
      /// </summary>
      public string RichTextRaw
      {
         get { var raw = m_oBag[KEY_RC] as PDFString; return raw == null ? null : new PDFTextString(raw).Value; }
         set
         {
            PDFTextString tsRCEncoder = new PDFTextString(value);
            PDFString pstrEncodedRC = tsRCEncoder.Encode();
            m_oBag[KEY_RC] = pstrEncodedRC;

            // We do need to rebuild the PDFRichText object, because in this case,
            // the rich text was generated from the comments panel box, where we cannot create PDFRichText.
            m_oRichText = new PDFRichText(this, value, RichTextDefaultStyle, RichTextEmbedFonts);
         }
      }

      /// <summary>
      /// Use this method to define the default style definition string.
      /// </summary>
      protected virtual void MigrateToRichText(PDFRichText pRichText)
      {
         // Implement in derived classes
      }

      /// <summary>
      /// Base does not define a default definition string.
      /// </summary>
      protected virtual string RichTextDefaultStyle
      {
         get { return null; }
      }

      /// <summary>
      /// Base does not embed fonts
      /// </summary>
      protected virtual bool RichTextEmbedFonts
      {
         get { return false; }
      }

      /// <summary>
      /// Get/set the Subject of the markup.  This property is a quick and dirty way to find out what type of annotation a given markup is, but does work for our vanilla markup annotations.  
      /// </summary>
      public string Subject
      {
         get { return m_sSubject; }
         set
         {
            m_sSubject = value;
         }
      }

      /// <summary>
      /// Get/Set the Annotation Reply Type.  The setter is internal
      /// as the user shouldn't need to know the reply type.
      /// </summary>
      /// <remarks>There is also a public method on this class that can be used
      /// in determining if a given annotation is grouped or not.</remarks>
      public string RT { get { return m_sRT; } internal set { m_sRT = value; } }

      /// <summary>
      /// The set is the group parent plus its direct members, whichever of them is passed in. A
      /// markup that is not grouped gives null.
      /// </summary>
      public static HashSet<AnnotationMarkup> GetGroupHash(AnnotationMarkup pAnnMarkup)
      {
         if (pAnnMarkup.IsGrouped == false)
            return null;

         AnnotationMarkup parent = pAnnMarkup;
         if (parent.IsGroupedChild == true)
            parent = parent.GroupParent as AnnotationMarkup;

         HashSet<AnnotationMarkup> groupHash = new HashSet<AnnotationMarkup>();
         groupHash.Add(parent);
         foreach (var m in parent.GroupChildren)
            groupHash.Add(m);

         return groupHash;
      }

      public AnnotationPopup Popup
      {
         get { return m_oPopup; }
         set
         {
            m_oPopup = value;
         }
      }

      /// <summary>
      /// Get the tool tip text that should be shown when hovering over the markup.
      /// </summary>  
      /// <remarks>
      /// If the markup is a grouped child (reply to root markup), then the parent's contents will be returned.
      /// </remarks>
      public override string ToolTipText
      {
         get
         {
            // A grouped child shows its parent's contents, so every member of a group shows the
            // same tip.
            if (IsGroupedChild == true && m_oInReplyTo != null)
            {
               return m_oInReplyTo.Contents;
            }

            return base.ToolTipText;
         }
      }


      /// <summary>
      /// Gets or sets the display Rotation of the annotation, including Acroform rotation.
      /// </summary>
      public float DisplayRotation
      {
         get { return IsGroupedParent ? GroupRotation : Rotation; }

         set
         {
            if (IsGroupedParent)
               GroupRotation = value;
            else
               Rotation = value;
         }
      }

      /// <summary>
      /// Flag to determine if annotation should rotate. By default, annotation rotates.
      /// </summary>
      protected virtual bool SupportRotation
      {
         get
         {
            return true;
         }
      }

      /// <summary>
      /// Use this to set a ROTATION and position it during a rotation operation.
      /// </summary>
      public virtual PointF RotationPoint
      {
         get
         {
            return Rect.FindCenter();
         }
      }

      /// <summary>
      /// Flag to determine if the caption can be offset. Default: false
      /// </summary>
      public virtual bool SupportCaptionOffset
      {
         get 
         { 
            return false; 
         }
      }

      /// <summary>
      /// Allow offsetting the caption.
      /// </summary>
      public virtual PointF CaptionOffset
      {
         get { return PointF.Empty; }
         set { }
      }

      /// <summary>
      /// Flag to determine if annotation should rotate. If yes, rotation handles will be displayed. Default: false
      /// </summary>
      public virtual bool SupportCaptionRotation
      {
         get { return false; }
      }

      /// <summary>
      /// Use this to adjust the caption rotation.
      /// </summary>
      public virtual float CaptionRotation
      {
         get { return m_fCaptionRotation; }
         set { m_fCaptionRotation = value; }
      }

      /// <summary>
      /// The point used to rotated and move the content.
      /// </summary>
      public virtual PointF CaptionRotationPoint
      {
         get
         {
            return PointF.Empty;
         }
      }

      public virtual PointF CaptionRotationHandlePoint
      {
         get
         {
            PointF returnedPoint = CaptionRotationPoint;
            if (m_oRichText != null)
            {
               // An unbounded layout box lets the renderer report the caption's natural size with
               // wrapping only at line returns. Half that size offsets the handle past the
               // caption's visual top on each page rotation.
               var size = new RectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);

               DeviceRTRenderer boundingRenderer = new DeviceRTRenderer(m_oRichText,
                  size, ARTRenderer.DisplayModeEnu.LeaderLine, ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
               SizeF renderSize = boundingRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
               switch (this.Page.Rotate)
               {
                  case 0:
                     // increase in positive-Y unit direction
                     returnedPoint.Y += renderSize.Height / 2;
                     break;
                  case 90:
                     // increase in negative-X unit direction
                     returnedPoint.X -= renderSize.Width / 2;
                     break;
                  case 180:
                     // increase in negative-Y unit direction
                     returnedPoint.Y -= renderSize.Height / 2;
                     break;
                  case 270:
                     // increase in positive-X unit direction
                     returnedPoint.X += renderSize.Width / 2;
                     break;
               }
            }


            // Apply rotation on the page
            Matrix m = new Matrix();
            // CR_NOROTATION (9999) is a sentinel meaning no caption angle of its own. The caption
            // then follows the annotation's Rotation, and only if either that or the page rotation
            // is non-zero.
            if (m_fCaptionRotation != CR_NOROTATION)
            {
               m.RotateAt(-m_fCaptionRotation, CaptionRotationPoint);
            }
            else if (Rotation != 0 || this.Page.Rotate != 0)
            {
               m.RotateAt(-Rotation, CaptionRotationPoint);
            }

            PointF[] points = new[] { returnedPoint };
            m.TransformPoints(points);
            returnedPoint = points[0];
            return returnedPoint;
         }
      }



      /// <summary>
      /// Callers should make sure the Rotation is normalized beforehand
      /// </summary>
      public virtual float Rotation
      {
         get { return m_fRotation; }
         set { m_fRotation = value; }
      }

      /// <summary>
      /// Callers should make sure the Rotation is normalized beforehand
      /// this is super important, because in order to set the group rotation, 
      /// you need to iterate through all of the annotations.
      /// NOTE:  This supports +/- values greater than 360
      /// </summary>
      public virtual float GroupRotation
      {
         get { return m_fGroupRotation; }
         set { SetGroupRotation(value); }
      }

      internal void SetGroupRotationImmediately(float value)
      {
         m_fGroupRotation = value;
      }

      /// <summary>
      /// for grouped annotations, the center point of the group
      /// </summary>
      public PointF GroupCenter
      {
         get { return m_pGroupCenter; }
      }

      /// <summary>
      /// Looks at only the control points to find the bounding box for alll of the annotations in a group.
      /// This finds the normalized coordinates of the bounding box.  This replaces the FingBoundingBoxNormalized function 
      /// and should be used throughout the code.
      /// </summary>
      public override RectangleF FindGroupControlPointBBoxNormalized()
      {
         // Any failure while gathering points gives RectangleF.Empty rather than throwing, so
         // callers treat a broken group like a markup that is not a group parent.
         try
         {
            if (false == IsGroupedParent)
               return RectangleF.Empty;

            // The stored angle is negated and then negated again in RotateAt, so the points are
            // turned by +m_fGroupRotation about the group center. This makes the box axis-aligned
            // in the group's own frame.
            float fRotationAngle = -m_fGroupRotation;

            List<Annotation> lstAnnotations = new List<Annotation>();
            lstAnnotations.Add(this);
            lstAnnotations.AddRange(GroupChildren.ToArray());

            List<PointF> lstControlPoints = new List<PointF>();
            foreach (Annotation markup in lstAnnotations)
            {
               List<ControlPoint> controlPoints = markup.ControlPoints;
               if (controlPoints != null && controlPoints.Count > 0)
               {
                  foreach (ControlPoint cPts in controlPoints)
                  {
                     // Points flagged as group handles are skipped, so the group box is measured
                     // from member geometry only and does not feed back on itself.
                     if (cPts.BallType != ControlPoint.TypeEnum.Rotation &&
                         cPts.Group == false)
                        lstControlPoints.Add(cPts.PointF);
                  }
               }
               else
               {
                  // A member that has no control points still contributes its rectangle's
                  // location, so it cannot drop out of the group box entirely.
                  lstControlPoints.Add(markup.Rect.Location);
               }
            }

            Matrix clockwiseMatrix = new Matrix();
            clockwiseMatrix.RotateAt(-fRotationAngle, m_pGroupCenter);

            PointF[] points = lstControlPoints.ToArray();
            GraphicUtil.TransformPoints(clockwiseMatrix, points);
            clockwiseMatrix.Dispose();

            // return this rect
            return points.FindBoundingBoxPoints();
         }
         catch
         {
            return RectangleF.Empty;
         }
      }

      /// <summary>
      /// Given the control points from the control point data, this will produce a RectangleF that encompasses the group control points.
      /// </summary>
      /// <returns></returns>
      public RectangleF FindBoundingBoxGroupControlPoints()
      {
         ControlPointData cpd = ControlPointData;
         PointF controlPoint_UL = cpd.ControlPointsGroup[0].PointF;
         PointF controlPoint_UR = cpd.ControlPointsGroup[1].PointF;
         PointF controlPoint_LL = cpd.ControlPointsGroup[2].PointF;
         PointF controlPoint_LR = cpd.ControlPointsGroup[3].PointF;
         return new PointF[] { controlPoint_UL, controlPoint_UR, controlPoint_LL, controlPoint_LR }.FindBoundingBoxPoints();
      }

      private PointF[] FindGroupControlPointBBoxNormalizedPoints()
      {
         RectangleF bbox = FindGroupControlPointBBoxNormalized();
         PointF[] bboxPoints = PDFRectangle.RectangleFToPointFArray(bbox);

         float fRotationAngle = -m_fGroupRotation;
         Matrix clockwiseMatrix = new Matrix();
         clockwiseMatrix = new Matrix();
         // This is the reverse turn of FindGroupControlPointBBoxNormalized. The axis-aligned box
         // corners are turned back by -m_fGroupRotation about the group center, giving page-space
         // corners for the rotated group.
         clockwiseMatrix.RotateAt(fRotationAngle, m_pGroupCenter);

         GraphicUtil.TransformPoints(clockwiseMatrix, bboxPoints);
         clockwiseMatrix.Dispose();

         return bboxPoints;
      }

      private void SetGroupRotation(float fGroupRotation)
      {
         //
         // If the annotation is not part of a group, get outta here.
         //
         if (IsGroupedParent == false)
         {
            m_fGroupRotation = 0;
            m_pGroupCenter = PointF.Empty;
            return;
         }
         //
         // Build up a list of all of the annotations involved, including this one.
         //
         float fRotationDifference = fGroupRotation - m_fGroupRotation;
         // Returning early when the difference is within the numeric epsilon matters. Otherwise a
         // call with an unchanged angle would still walk every member, move it by a near-zero
         // amount and rebuild all control points.
         if (PDFNumber.NumericalCompareEpsilon(fRotationDifference, 0f) == 0)
            return;

         m_fGroupRotation = fGroupRotation;


         List<Annotation> lstOfAnnotations = new List<Annotation>();
         lstOfAnnotations.Add(this);
         foreach (Annotation annotation in GroupChildren)
            lstOfAnnotations.Add(annotation);

         Matrix clockwiseMatrix = new Matrix();
         // Members are turned by the change in angle, not by the new absolute angle, because each
         // member already carries the earlier group rotation. For example, going from 30 to 45
         // degrees turns each member by 15 degrees about the cached group center.
         clockwiseMatrix.RotateAt(-fRotationDifference, m_pGroupCenter);

         PointF[] pointF = new PointF[1];
         // The member moves run inside one batch update. Each member's control points are still
         // redefined inside the loop, because the group box below is built from those points.
         BeginBatchUpdate();
         foreach (Annotation markup in lstOfAnnotations)
         {
            AnnotationMarkup annMarkup = markup as AnnotationMarkup;
            if (annMarkup != null)
            {
               RectangleF rectangleF = annMarkup.Rect;
               PointF pCenter = rectangleF.FindCenter();
               //
               // rotating the center
               //
               pointF[0] = pCenter;
               GraphicUtil.TransformPoints(clockwiseMatrix, pointF);
               PointF result = pointF[0];

               //
               // need the delta rotation, which is the difference between the center,
               // and the second place the center moved to.
               //
               float moveX = result.X - pCenter.X;
               float moveY = result.Y - pCenter.Y;

               // This adds the same angle difference to the member's own rotation, so after any
               // number of group turns each member's Rotation stays equal to its starting value
               // plus the total group turn.
               annMarkup.Rotation = annMarkup.Rotation + fRotationDifference;
               annMarkup.MoveTo(new PointF(rectangleF.X + moveX, rectangleF.Y + moveY), true, false);

               // this is expensive, the only place a batch update works better is the RealRemoteDocument/TempRemoteAnnotations .Save() calls
               annMarkup.DefineControlPoints(annMarkup.ControlPointData);
            }
         }

         EndBatchUpdate();
         // This must run after EndBatchUpdate and after every member has its new control points,
         // because the group handles and the group center are rebuilt from the members' current
         // points.
         DefineControlPoints(ControlPointData, true);
      }

      /// <summary>
      /// Gets the bounding path of the annotation's appearance, transformed through the appearance matrix.
      /// </summary>
      public PointF[] GetBoundingPath(int pDocRotation, float pScale, float pBaseScale)
      {
         RectangleF rContentRectangle = GetRect(m_rAPBBox, pDocRotation, pScale, pBaseScale);
         PointF[] bboxPoints = PDFRectangle.RectangleFToPointFArray(rContentRectangle);
         ThroughTheAAMatrix(bboxPoints);
         return bboxPoints;
      }

      public PointF[] GetGroupBoundingPath(int pDocRotation, float pScale, float pBaseScale)
      {
         if (IsGroupedParent == false)
            return null;

         // The same normalize, box and un-normalize steps as the control-point version, but built
         // from each member's appearance bounding path instead of its handles.
         float fRotationAngle = -m_fGroupRotation;

         List<Annotation> lstAnnotations = new List<Annotation>();
         lstAnnotations.Add(this);
         lstAnnotations.AddRange(GroupChildren.ToArray());

         List<PointF> listOfPoints = new List<PointF>();
         foreach (Annotation annotation in lstAnnotations)
         {
            AnnotationMarkup mu = annotation as AnnotationMarkup;
            if (mu != null)
            {
               listOfPoints.AddRange(mu.GetBoundingPath(pDocRotation, pScale, pBaseScale));
            }
         }

         Matrix clockwiseMatrix = new Matrix();
         clockwiseMatrix.RotateAt(-fRotationAngle, m_pGroupCenter);
         PointF[] points = listOfPoints.ToArray();
         GraphicUtil.TransformPoints(clockwiseMatrix, points);
         clockwiseMatrix.Dispose();
         RectangleF r_bbox = points.FindBoundingBoxPoints();
         PointF[] boundingPath = PDFRectangle.RectangleFToPointFArray(r_bbox);
         clockwiseMatrix = new Matrix();
         clockwiseMatrix.RotateAt(fRotationAngle, m_pGroupCenter);
         GraphicUtil.TransformPoints(clockwiseMatrix, boundingPath);
         clockwiseMatrix.Dispose();
         return boundingPath;
      }

      /// <summary>
      /// minimal will mirror to the ndoc rect.
      /// </summary>
      public virtual void Mirror(MirrorModeEnum pMode)
      {
         // Implement in derived classes for each annotation supporting mirroring.
      }

      public void MirrorGroup(MirrorModeEnum pMode)
      {
         if (IsGroupedParent == false)
            return;


         List<Annotation> lstAnnotations = new List<Annotation>();
         lstAnnotations.Add(this);
         lstAnnotations.AddRange(GroupChildren.ToArray());

         // Find the bbox of the group
         PointF[] pntToTest = FindGroupControlPointBBoxNormalizedPoints();
         PointF ptP1 = PointF.Empty;
         PointF ptP2 = PointF.Empty;

         switch (pMode)
         {
            case MirrorModeEnum.Horizontal:
               // On pages turned 90 or 270 degrees the mirror axis uses the other pair of box
               // edges, so "horizontal" stays horizontal on screen.
               if (Page.Rotate % 180 == 0)
               {
                  ptP1 = GraphicUtil.MidPoint(pntToTest[3], pntToTest[2]);
                  ptP2 = GraphicUtil.MidPoint(pntToTest[0], pntToTest[1]);
               }
               else
               {
                  ptP1 = GraphicUtil.MidPoint(pntToTest[0], pntToTest[3]);
                  ptP2 = GraphicUtil.MidPoint(pntToTest[1], pntToTest[2]);
               }
               break;
            case MirrorModeEnum.Vertical:
               if (Page.Rotate % 180 == 0)
               {
                  ptP1 = GraphicUtil.MidPoint(pntToTest[0], pntToTest[3]);
                  ptP2 = GraphicUtil.MidPoint(pntToTest[1], pntToTest[2]);
               }
               else
               {
                  ptP1 = GraphicUtil.MidPoint(pntToTest[3], pntToTest[2]);
                  ptP2 = GraphicUtil.MidPoint(pntToTest[0], pntToTest[1]);
               }
               break;
         }

         // Adjust the group rotation and flip all the annotations
         foreach (Annotation annot in lstAnnotations)
         {
            AnnotationMarkup markup = annot as AnnotationMarkup;
            if (markup != null)
            {
               // Lines are special!
               // Lines are reflected by their vertexes rather than by rotation.
               if (markup is AnnotationLine)
               {
                  var mline = markup as AnnotationLine;
                  // Lines are mirrored by reflecting their endpoints and storing them swapped, so
                  // the line's direction is preserved after the flip.
                  var rval = new[] { mline.StartPoint, mline.EndPoint };
                  GraphicUtil.Reflect(rval, ptP1, ptP2);
                  markup.Edit();
                  mline.SetLinePoints(rval[1], rval[0], false);
                  mline.Rebuild();
               }
               else
               {
                  if ((markup.SupportedProperties & AnnotationPropertyEnu.Mirror) == AnnotationPropertyEnu.Mirror)
                  {
                     // Have the markup mirror itself around the bbox center point.
                     markup.Mirror(pMode);
                  }

                  // Each member's appearance box is taken through its appearance matrix before its
                  // center is reflected. This means a rotated member moves to the true mirrored
                  // place.
                  RectangleF r_bbox = markup.m_rAPBBox;

                  PointF[] boundingPath = PDFRectangle.RectangleFToPointFArray(r_bbox);
                  markup.ThroughTheAAMatrix(boundingPath);
                  r_bbox = boundingPath.FindBoundingBoxPoints();

                  // Move the markup to the flipped position.
                  PointF pCenter = r_bbox.FindCenter();
                  PointF[] pntCenter = new[] { pCenter };
                  GraphicUtil.Reflect(pntCenter, ptP1, ptP2);
                  PointF Point = pntCenter[0];
                  float deltaX = Point.X - pCenter.X;
                  float deltaY = Point.Y - pCenter.Y;

                  var r1 = annot.Rect.Location;
                  var rect = new PointF(r1.X + deltaX, r1.Y + deltaY);

                  markup.MoveTo(rect, true, false);
               }
            }
         }
      }

      public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
      {
         if (pControlPoint != null && pControlPoint.Group == true && IsGroupedParent)
         {
            // Create a list of all annotations
            List<Annotation> lstAnnotations = new List<Annotation>();
            lstAnnotations.Add(this);
            lstAnnotations.AddRange(GroupChildren.ToArray());

            ControlPoint oppositeControlPoint = this.ControlPointData.GetOppositeControlPointGroup(pControlPoint);
            PointF pOpp = oppositeControlPoint.PointF;
            PointF pNew = pPoint;
            PointF pMov = pControlPoint.PointF;
            PointF pCen = m_pGroupCenter;

            // Each axis is scaled about the opposite handle so the group center moves in
            // proportion to the drag. For example, with the opposite handle at x=0, the center at
            // x=5 and the moved handle going from x=10 to x=20, the new center x is 0 - (-20 * -5)
            // / -10 = 10.
            float deltaY = (pOpp.X - pCen.X);
            float deltaX_old = pOpp.X - pMov.X;
            float deltaX_new = pOpp.X - pNew.X;
            float y = (deltaX_new * deltaY) / deltaX_old;
            float newX = pOpp.X - y;

            deltaY = (pOpp.Y - pCen.Y);
            float deltaY_old = pOpp.Y - pMov.Y;
            float deltaY_new = pOpp.Y - pNew.Y;
            y = (deltaY_new * deltaY) / deltaY_old;
            float newY = (pOpp.Y - y);

            PointF pInitRotate = new PointF(newX, newY);

            // rotate the Mouse Moved position to iterate through the bboxes.
            PointF[] pInitPoints = new[] { pOpp, pNew };
            // The handle pair is turned into the group's unrotated frame to form an axis-aligned
            // rectangle, and its corners are turned back. This makes rectHandle the page-space box
            // of the resized, rotated group.
            Matrix clockwiseMatrix = new Matrix();
            clockwiseMatrix.RotateAt(m_fGroupRotation, pInitRotate);
            GraphicUtil.TransformPoints(clockwiseMatrix, pInitPoints);

            PointF[] pRectHandlePoints = PDFRectangle.RectangleFToPointFArray(PDFRectangle.GetRectangle(pInitPoints[0], pInitPoints[1]));
            clockwiseMatrix = new Matrix();
            clockwiseMatrix.RotateAt(-m_fGroupRotation, pInitRotate);

            GraphicUtil.TransformPoints(clockwiseMatrix, pRectHandlePoints);
            RectangleF rectHandle = pRectHandlePoints.FindBoundingBoxPoints();

            // A drag that collapses the box to zero width or height is ignored. Scaling by zero
            // would flatten every member, and the next resize would divide by zero.
            if (rectHandle.Width.CompareFloat(0) || rectHandle.Height.CompareFloat(0))
               return;

            RectangleF rect_bbox = FindBoundingBoxGroupControlPoints();

            // Find the Delta between the anchor points to find the adjusted rect
            float deltaX = rectHandle.X - rect_bbox.X;
            float deltaY2 = rectHandle.Y - rect_bbox.Y;
            // The scale is relative to the current group handle box. Dragging a 100-wide box out
            // to 150 gives scaleX = 1.5, applied to every member.
            float scaleX = rectHandle.Width / rect_bbox.Width;
            float scaleY = rectHandle.Height / rect_bbox.Height;
            // The new pivot is stored before the members are moved, so later handle placement and
            // rotation use the resized group's center.
            m_pGroupCenter = pInitRotate;

            //
            // Scale each of the annotations according to the delta between the anchor points
            //
            foreach (Annotation annotation in lstAnnotations)
            {
               annotation.MoveToBoundingBox(rect_bbox, deltaX, deltaY2, scaleX, scaleY);
            }
         }
      }

      /// <summary>
      /// need to decide how to evaluate the opposite of each control point independently
      /// </summary>
      public override ControlPoint GetOppositeControlPoint(ControlPoint pCp)
      {
         if (pCp.Group == false)
            return base.GetOppositeControlPoint(pCp);
         else
            return this.ControlPointData.GetOppositeControlPointGroup(pCp);
      }

      public override ControlPoint GetAdjacentControlPoint(ControlPoint pCp)
      {
         if (pCp.Group == false)
            return base.GetAdjacentControlPoint(pCp);
         else
            return this.ControlPointData.GetAdjacentControlPointGroup(pCp);
      }

      public override ControlPoint ControlPointDefaultAnchor
      {
         get
         {
            if (this.IsGroupedParent == true)
            {
               ControlPointData controlPointData = ControlPointData;
               if (controlPointData.ControlPointsGroup == null)
                  return null;

               // The group anchor is the visually lower-left group handle for the page rotation:
               // index 2 at 0 degrees, 0 at 90, 1 at 180 and 3 at 270. Other angles use 0-degree
               // behavior.
               int rotation = Page.Rotate % 360;
               switch (rotation)
               {
                  case 0:
                     return controlPointData.ControlPointsGroup[2];
                  case 90:
                     return controlPointData.ControlPointsGroup[0];
                  case 180:
                     return controlPointData.ControlPointsGroup[1];
                  case 270:
                     return controlPointData.ControlPointsGroup[3];
                  default:
                     return controlPointData.ControlPointsGroup[2];
               }
            }
            else
               return base.ControlPointDefaultAnchor;
         }
      }

      /// <summary>
      /// History has us needing to give the default center 
      /// </summary>
      public override ControlPoint GetNearestControlPoint(PointF pPoint)
      {
         if (IsGroupedParent == true)
         {
            ControlPointData controlPointData = ControlPointData;
            if (controlPointData.ControlPointsGroup == null)
               return null;

            // The nearest group handle wins. If every distance were infinite, the default anchor
            // is returned instead.
            ControlPoint minimumControlPoint = ControlPointDefaultAnchor;
            float fMinimumDistance = float.MaxValue;
            foreach (ControlPoint controlPoint in controlPointData.ControlPointsGroup)
            {
               float distance = GraphicUtil.LineLength(pPoint, controlPoint.PointF);
               if (distance < fMinimumDistance)
               {
                  minimumControlPoint = controlPoint;
                  fMinimumDistance = distance;
               }
            }

            return minimumControlPoint;
         }
         else
            return base.GetNearestControlPoint(pPoint);
      }

      protected virtual void SetInReplyTo(AnnotationMarkup pInReplyTo)
      {
         m_oInReplyTo = pInReplyTo;
         m_oInReplyTo.AssignReply(this);
         // And set the subject to override whatever was there. This is assumed to be a "group" now
         RectangleF replyTo = m_oInReplyTo.Rect;
         // A reply gets a small 20 by 18 box at its parent's location, and its subject becomes the
         // reply prefix plus the parent's subject.
         m_rRectBox = new RectangleF(replyTo.X, replyTo.Y, 20, 18);
         m_sSubject = Resources.MsgSubjectRe + m_oInReplyTo.Subject;
      }

      /// <summary>
      /// Resolves the temporary group structure entries into persistent group links.
      /// </summary>
      /// <param name="pAnnotations"></param>
      public static void BuildGroupStructure(List<Annotation> pAnnotations)
      {
         List<Annotation> lstUpdated = new List<Annotation>();
         List<Annotation> lstClearNesting = new List<Annotation>();
         // First pass: each lead, identified by TempNameID, gets its temporary nesting names
         // replaced by real NameIDs of itself and its matched children. The temporary keys are
         // then moved into GroupNesting.
         foreach (Annotation annot in pAnnotations)
         {
            PDFName idName = annot.PDFDictionary["TempNameID"] as PDFName;
            if (idName != null)
            {
               AnnotationMarkup lead = annot as AnnotationMarkup;
               if (lead != null)
               {
                  if (lead.PDFDictionary["TempGroupNesting"] != null)
                  {
                     PDFArray leadGroupNesting = lead.PDFDictionary["TempGroupNesting"] as PDFArray;
                     if (leadGroupNesting != null)
                     {
                        // Update the node names
                        foreach (AnnotationMarkup am in pAnnotations)
                        {
                           if (am == annot || BuildHelper(annot, am) == true)
                           {
                              PDFName newTempName = am.PDFDictionary["TempGroupNestingName"] as PDFName;
                              PDFName newUpdatedName = new PDFName(am.NameID, false);

                              if (newTempName != null)
                              {
                                 GroupNestingNode.ReplaceFiller(leadGroupNesting, newTempName, newUpdatedName);
                                 am.PDFDictionary.Remove("TempGroupNestingName");
                              }
                           }
                        }

                        lead.PDFDictionary["GroupNesting"] = leadGroupNesting;
                        lead.PDFDictionary.Remove("TempGroupNesting");
                        lead.BuildNestedGroupStructure();
                     }
                  }

                  PDFXRefPtr leadPointer = lead.GetPDFXrefPtr();
                  bool inserted = false;
                  foreach (var updated in pAnnotations)
                  {
                      AnnotationMarkup tached = updated as AnnotationMarkup;
                      // Second pass: each child whose TempIRT matches this lead's TempNameID gets
                      // a real parent pointer and reply type, and the Temp keys are removed. This
                      // is what turns sync-only keys into persistent group links.
                      if (tached != null && tached != lead && BuildHelper(lead, tached) == true)
                      {
                      // This is an odd thing we are doing during the "SetData"  call.
                      // Need to find any substitution names.  And for Grouped structures
                      // remove the bad data so it does not get passed in "GetData" when
                      // you are comparing TempRemote.Annotations objects.

                      PDFName newReplyType = tached.PDFDictionary[KEY_TEMP_RT] as PDFName;
                      PDFName newIRTName = tached.PDFDictionary[KEY_TEMP_IRT] as PDFName;
                      if (newIRTName != null && newReplyType != null)
                      {
                          if (newIRTName.Value == idName.Value)
                          {
                              tached.PDFDictionary["IRT"] = leadPointer;
                              tached.PDFDictionary[KEY_RT] = newReplyType;

                              tached.PDFDictionary.Remove(KEY_TEMP_IRT);
                              tached.PDFDictionary.Remove(KEY_TEMP_RT);

                              tached.m_sRT = newReplyType.Value;
                              tached.m_oInReplyTo = lead;

                              // A lead without nesting is remembered, so its default group subject
                              // can be replaced by its own subject after all children are
                              // attached.
                              if(lead.HasGroupNesting == false && lstClearNesting.Contains(lead) == false)
                                 lstClearNesting.Add(lead);

                              tached.BuildInReplyTo();
                              // A batch update is begun once for each matched child. The single
                              // EndBatchUpdate per lead below therefore closes a nested batch, not
                              // every level.
                              lead.BeginBatchUpdate();
                              inserted = true;
                          }
                      }
                      }
                  }

                  if (inserted == true)
                  {
                     lstUpdated.Add(lead);
                  }
               }


               // TempNameID is removed whether or not any child matched, so a lead never carries
               // the sync key after this pass.
               annot.PDFDictionary.Remove("TempNameID");
            }
         }

         // need to edit and rebuild any annotations that had all their children immediately after...
         foreach (Annotation a in lstUpdated)
         {
            if(lstClearNesting.Contains(a) == true)
            {
               var gn = ((AnnotationMarkup)a).GroupNesting;
               if(gn.NodeSubject == Resources.MsgSubjectGroup)
                  gn.NodeSubject = ((AnnotationMarkup)a).Subject;
            }

            // The batch is ended and handles redefined only after every child is attached, so
            // group handles are built once from the complete group.
            a.EndBatchUpdate();
            a.DefineControlPoints(a.ControlPointData, true);
            a.Document.Documents.UpdateMarkupAppearance(a);
         }
      }

      private static bool BuildHelper(Annotation annotationOne, Annotation annotationTwo)
      {
         PDFName idName = annotationOne.PDFDictionary["TempNameID"] as PDFName;
         PDFName newTempName = annotationTwo.PDFDictionary[KEY_TEMP_IRT] as PDFName;
         if (idName != null && newTempName != null && idName.Value.Equals(newTempName.Value) == true)
            return true;

         return false;
      }

      /// <summary>
      /// Builds this annotation.
      /// </summary>
      /// <returns>True if has relevant data that was loaded.</returns>
      internal bool Build()
      {
         //
         // If this markup is not part of a group or part of a reply thread, get outta here.
         //
         PDFObject optionalCommentRef = m_oBag["IRT"];
         // With no IRT the markup is not a reply, so any stale parent link is dropped and only its
         // own group tree is rebuilt. False tells the caller nothing needed loading.
         if (optionalCommentRef == null)
         {
            RemoveInReplyTo();
            BuildNestedGroupStructure();

            return false;
         }

         bool bHasRelevantDataToLoad = false;
         AnnotationMarkup commentRef = null;

         if (optionalCommentRef is PDFXRefPtr)
         {
            commentRef = m_oPage.FindAnnotation((optionalCommentRef as PDFXRefPtr)) as AnnotationMarkup;
         }
         else if (optionalCommentRef is PDFName)
         {
            // because of the way we are searching through our annotations with the name.
            // within the remote document, we prefer to search the annotation in the
            // temp remote document (since it is passthru to the actual remote document.)
            commentRef = m_oPage.FindAnnotation((optionalCommentRef as PDFName).Value) as AnnotationMarkup;
            // In some/most cases, the search for the markup ref in the current page fails
            // simply because of how markups from remote documents are currently being stored.
            // When they are loaded, they are not currently in the dictionary structure that 
            // hosts them.  Therefore, try searching in the remote document structures before 
            // simply returning a null.
            if (commentRef == null && m_oDoc.IsRemote == true)
            {
               StudioRemoteDocument markupWRD = m_oDoc.RemoteDocument as StudioRemoteDocument;
               if (markupWRD != null && markupWRD.HasTempDocument)
               {
                  Page tempRemotePage = markupWRD.TempDocument.DocCatalog.Pages[m_oPage.Index];
                  commentRef = tempRemotePage.FindAnnotation((optionalCommentRef as PDFName).Value) as AnnotationMarkup;
               }
            }
            else if (commentRef == null && m_oDoc.IsTempRemote == true)
            {
               StudioRemoteDocument markupWRD = m_oDoc.RealRemoteDocument as StudioRemoteDocument;
               if (markupWRD != null)
               {
                  Page tempRemotePage = markupWRD.Document.DocCatalog.Pages[m_oPage.Index];
                  commentRef = tempRemotePage.FindAnnotation((optionalCommentRef as PDFName).Value) as AnnotationMarkup;
               }
            }
            else
            {
               // Only a name found by neither online path reaches this branch. It rewrites IRT as
               // a pointer, or drops it when unresolved, and reports that data changed.
               m_oDoc.DefineVersion(m_oBag);

               if (commentRef != null)
               {
                  // AnnotNameID should never be null. But we are adding this as a safety.
                   m_oBag["IRT"] = commentRef.GetPDFXrefPtr();
               }
               else
                   m_oBag.Remove("IRT");

               bHasRelevantDataToLoad = true;
            }
         }
         else if (optionalCommentRef is PDFString)
         {
            m_oDoc.DefineVersion(m_oBag);
            commentRef = m_oPage.FindAnnotation((optionalCommentRef as PDFString).Value) as AnnotationMarkup;

            // AnnotNameID should never be null. But we are adding this as a safety.
            if (commentRef != null)
                m_oBag["IRT"] = commentRef.GetPDFXrefPtr();
            else
                m_oBag.Remove("IRT");

            bHasRelevantDataToLoad = true;
         }

         // Becoming someone's reply or group child clears this markup's own group members and
         // tree, because a markup cannot lead a group and sit in another at the same time.
         if (commentRef != null)
         {
            m_oGroupies.Clear();
            m_oGroupNestingTree = null;

            m_oInReplyTo = commentRef;
            BuildInReplyTo();
            m_oInReplyTo.BuildNestedGroupStructure();
         }
         return bHasRelevantDataToLoad;
      }

      /// <summary>
      /// Parse out the Group Nesting
      /// </summary>
      public void BuildNestedGroupStructure()
      {
         // GroupNesting is an array whose first item is the subject string. Every later item is a
         // markup pointer, a markup name, or a nested array of the same shape. An empty array
         // means no tree.
         PDFArray groupNestingArray = m_oBag["GroupNesting"] as PDFArray;
         if (groupNestingArray != null && groupNestingArray.Length > 0)
         {
            m_oGroupNestingTree = new GroupNestingNode();
            PDFString subject = groupNestingArray[0] as PDFString;
            if (subject != null)
            {
               m_oGroupNestingTree.NodeSubject = subject.Value;
            }

            int counter = 1;
            while (counter < groupNestingArray.Length)
               BuildNestedGroupStructureHelper(m_oGroupNestingTree, groupNestingArray[counter++]);
            return;
         }

         m_oGroupNestingTree = null;
      }

      void BuildNestedGroupStructureHelper(GroupNestingNode pNode, PDFObject pObject)
      {
         PDFXRefPtr pKey = pObject as PDFXRefPtr;
         if (pKey != null)
         {
            AnnotationMarkup lookup = m_oPage.FindAnnotation(pKey) as AnnotationMarkup;
            if (lookup != null)
            {
               pNode.AddChild(lookup);
            }
            else
            {
               // An unresolved entry is kept as a placeholder node holding the original entry, so
               // the tree's shape and the reference survive until the markup can be found.
               GroupNestingNode addNode = new GroupNestingNode();
               addNode.NodeSubject = "";
               addNode.NodeDictEntry = pObject;
               pNode.AddChild(addNode);
            }
            return;
         }

         PDFName pReplyKey = pObject as PDFName;
         if (pReplyKey != null)
         {
            AnnotationMarkup lookup = m_oPage.FindAnnotation(pReplyKey.Value) as AnnotationMarkup;
            if (lookup != null)
               pNode.AddChild(lookup);
            else
            {
               GroupNestingNode addNode = new GroupNestingNode();
               addNode.NodeSubject = "";
               addNode.NodeDictEntry = pObject;
               pNode.AddChild(addNode);
            }
            return;
         }

         // A nested array becomes a subgroup. Its first item is the subgroup subject and the rest
         // are read recursively, like the root.
         PDFArray pArray = pObject as PDFArray;
         if (pArray != null)
         {
            GroupNestingNode addNode = new GroupNestingNode();
            PDFString subject = pArray[0] as PDFString;
            if (subject != null)
            {
               addNode.NodeSubject = subject.Value;
            }

            int counter = 1;
            while (counter < pArray.Length)
               BuildNestedGroupStructureHelper(addNode, pArray[counter++]);
            pNode.AddChild(addNode);
         }
      }

      protected virtual void BuildInReplyTo()
      {
         m_oInReplyTo.AssignReply(this);
      }

      protected internal virtual void RemoveInReplyTo()
      {
         if (m_oInReplyTo != null)
         {
            m_oInReplyTo.RemoveFromReplies(this);
            m_oInReplyTo = null;
         }
      }

      #region markup Members

      /// <summary>
      /// Gets the user ID of the creator of the Remote Document Markup
      /// </summary>
      internal string GetUserID()
      {
         PDFString auth = m_oBag["RemoteUserID"] as PDFString;
         if (auth == null)
            return null;
         return auth.Value;
      }

      /// <summary>
      /// Checks to see if this markup or any of its nested sub markups are added by a certain user when the markup is a
      /// remote-add annotation.  This method support markup hiding by remote viewer preferences.
      /// </summary>
      /// <param name="pUserID">
      /// The user id for which to search for.
      /// </param>
      /// <returns>
      /// True if this markup contains a Remote username reference, false otherwise.
      /// </returns>
      internal bool HasRemoteUserID(string pUserID)
      {
         // Check if this markup is remote and apply remote settings 
         PDFString stdUserID = m_oBag["RemoteUserID"] as PDFString;
         // A markup without an online user ID reports false at once, even if its replies have IDs.
         // Hiding by user applies only to online-added roots.
         if (stdUserID == null)
            return false;

         string stdUserIDString = stdUserID.Value;

         // Check if this markup is added by user or not
         if (stdUserIDString == pUserID)
         {
            return true;
         }

         // Check all replies for the remote UserID
         foreach (AnnotationMarkup replyMarkup in m_oReplies)
         {
            if (replyMarkup.HasRemoteUserID(pUserID) == true)
            {
               return true;
            }
         }

         // Check all reviewed objects for the remote UserID
         foreach (AnnotationText reviewObject in m_oReviewObjs)
         {
            if (reviewObject.HasRemoteUserID(pUserID) == true)
            {
               return true;
            }
         }

         // Check marked object for the remote UserID
         if (m_oMarkedObj != null && m_oMarkedObj.HasRemoteUserID(pUserID) == true)
            return true;

         return false;
      }
      #endregion

      internal override void ExportComments(XmlTextWriter pXmlTextWriter, List<string> pGlobalIDs)
      {
         base.ExportComments(pXmlTextWriter, pGlobalIDs);

         if (m_sSubject != null)
            pXmlTextWriter.WriteElementString("Subject", m_sSubject);
         if (m_oCreationDate != null)
            pXmlTextWriter.WriteElementString(KEY_CREATIONDATE, m_oCreationDate.XMLString);
         if (m_sTitle != null)
            pXmlTextWriter.WriteElementString("Author", m_sTitle);

         if (InReplyTo != null)
            pXmlTextWriter.WriteElementString("Parent", InReplyTo.NameID);

         if (m_oReplies.Count > 0)
         {
            pXmlTextWriter.WriteStartElement("Replies");
            foreach (var a in m_oReplies)
            {
               pXmlTextWriter.WriteStartElement("Reply");
               a.ExportComments(pXmlTextWriter, pGlobalIDs);
               pXmlTextWriter.WriteEndElement();
            }
            pXmlTextWriter.WriteEndElement();
         }

         if (m_oReviewObjs.Count > 0)
         {
            pXmlTextWriter.WriteStartElement("StatusHistory");
            foreach (var a in m_oReviewObjs)
            {
               pXmlTextWriter.WriteStartElement("Status");
               a.ExportComments(pXmlTextWriter, pGlobalIDs);
               pXmlTextWriter.WriteEndElement();
            }
            pXmlTextWriter.WriteEndElement();
         }

         if (GetMarked() != null)
         {
            pXmlTextWriter.WriteStartElement("Marked");
            GetMarked().ExportComments(pXmlTextWriter, pGlobalIDs);
            pXmlTextWriter.WriteEndElement();
         }

         if (GroupChildren.Count > 0)
         {
            pXmlTextWriter.WriteStartElement("GroupChildren");
            foreach (var a in GroupChildren)
            {
               pXmlTextWriter.WriteStartElement("Child");
               a.ExportComments(pXmlTextWriter, pGlobalIDs);
               pXmlTextWriter.WriteEndElement();
            }
            pXmlTextWriter.WriteEndElement();
         }

         if (m_oPopup != null)
         {
            pXmlTextWriter.WriteStartElement("Popup");
            m_oPopup.ExportComments(pXmlTextWriter, pGlobalIDs);
            pXmlTextWriter.WriteEndElement();
         }

      }
      internal override void DeleteBefore()
      {
         if (m_oAction != null)
         {
            m_oAction.InheritedAnnotationDeleted();
         }
         base.DeleteBefore();
      }

      internal override void Delete(bool pWillReAdd)
      {
         // Deleting a markup first detaches its action without notifying other markups.
         NoActionInitialization(false);
         base.Delete(pWillReAdd);
      }

      internal void NoActionInitialization(bool propagateToOthers)
      {
         if (m_oAction != null)
         {
            m_oAction.NoActionInitialization(this, propagateToOthers);
            m_oAction = null;
         }
      }

      internal void RebuildMarkup3DExtData()
      {
         // External data is rebuilt lazily, only when missing, and only if the online document
         // permits 3D markup views.
         if (m_oMarkup3DExtData == null && m_oBag != null && m_oBag.ContainsKey(KEY_EXDATA) == true)
         {
            // Ignore any ex data in a document that should not be enabled for markup
            // views ( if this document is remote). These markup views are just useless
            // data otherwise.
            if (m_oDoc != null && m_oDoc.RemoteDocument != null && m_oDoc.RemoteDocument.Enable3DMarkupViews == false)
            {
               return;
            }
            m_oMarkup3DExtData = new Markup3DExternalData(this, m_oDoc.SanitizeXrefHelper(m_oBag[KEY_EXDATA]) as PDFDictionary);
         }
      }

      internal void PingMarkup3DExtData()
      {
         // Only a temporary session copy bumps the 3D data version, so the shared session notices
         // a markup change.
         if (m_oDoc.IsTempRemote == true && m_oMarkup3DExtData != null)
         {
            m_oMarkup3DExtData.BumpMarkupVersion(this, m_oDoc.SanitizeXrefHelper(m_oBag[KEY_EXDATA]) as PDFDictionary);
         }
      }

      /// <summary>
      /// Determines whether the AA View related to a given Annotation3D is visible
      /// </summary>
      /// <param name="pAnnotation3D">Annotation 3D reference for AA View Id</param>
      /// <returns>True if packaged AA View corresponding to the current settings is visible</returns>
      public bool InAnnotation3DView(Annotation3D pAnnotation3D)
      {
         if (m_oMarkup3DExtData == null) return false;

         return m_oMarkup3DExtData.IsInAnnotation3DView(pAnnotation3D, pAnnotation3D.CommandCenter.RenderState);
      }

      public bool InAnnotation3DView(Annotation3D pAnnotation3D, RenderState3D pRenderState)
      {
         if (m_oMarkup3DExtData == null) return false;

         return m_oMarkup3DExtData.IsInAnnotation3DView(pAnnotation3D, pRenderState);
      }

      public bool InAnnotation3DViewByID(Annotation3D pAnnotation3D, View3D pView)
      {
         if (m_oMarkup3DExtData == null) return false;

         return m_oMarkup3DExtData.IsInAnnotation3DView(pAnnotation3D, pView);
      }

      public bool InAnnotation3D(Annotation3D pAnnotation3D)
      {
         if (m_oMarkup3DExtData == null) return false;
         return m_oMarkup3DExtData.Annotation3D == pAnnotation3D;
      }

      /// <summary>
      /// Gets the name of the 3D view external name.
      /// </summary>
      /// <value>
      /// The name of the 3D view external.
      /// </value>
      public string View3DName
      {
         get
         {
            if (m_oMarkup3DExtData != null)
            {
               var view = m_oMarkup3DExtData.View3D;
               if (view == null)
                  return String.Empty;

               return view.ExternalName;
            }

            return String.Empty;
         }
      }

      /// <summary>
      /// Gets the view3D.
      /// </summary>
      /// <value>
      /// The view3D.
      /// </value>
      public View3D View3D
      {
         get
         {
            if (m_oMarkup3DExtData != null)
               return m_oMarkup3DExtData.View3D;
            return null;
         }
      }



      /// <summary>
      /// Gets the Annotation3D attached to the markup
      /// </summary>
      /// <value>
      /// The Annotation3D attached to the markup
      /// </value>
      public Annotation3D Annotation3D
      {
         get
         {
            if (m_oMarkup3DExtData != null)
               return m_oMarkup3DExtData.Annotation3D;
            return null;
         }
      }

      /// <summary>
      /// Checks if this markup's anchor location is inside the given space.
      /// </summary>
      /// <param name="pSpace">Space to check for the markup location</param>
      protected virtual bool InSpace(Space pSpace)
      {
         // The default anchor point is tested when there is one, and the location otherwise. A
         // markup overlapping two spaces belongs to the first one that contains its anchor.
         ControlPoint controlPoint = ControlPointDefaultAnchor;
         PointF controlPointLocation = controlPoint != null ? controlPoint.PointF : Location;
         return pSpace.Contains(controlPointLocation);
      }

      /// <summary>
      /// Checks if this annotation is in a space and returns the space/sub-space it is in, if it is not in a space returns an empty string
      /// </summary>
      public string GetSpace()
      {
         // A grouped child reports its parent's space, and any other reply reports none. Only
         // top-level markups are located on the page.
         if (m_oInReplyTo != null)
         {
            // If we are a reply, but not grouped with the reply, ignore.
            if (m_sRT == "Group")
               return m_oInReplyTo.GetSpace();
            else
               return string.Empty;
         }

         List<Space> spaces = null;
         // A temporary copy uses the spaces of the matching page in the real online document.
         if (m_oDoc.IsTempRemote == true)
         {
            StudioRemoteDocument parentDoc = m_oDoc.RealRemoteDocument as StudioRemoteDocument;
            if (parentDoc != null)
            {
               spaces = parentDoc.Document.DocCatalog.Pages[m_oPage.Index].Spaces;
            }
         }
         else
            spaces = m_oPage.Spaces;

         if (spaces != null && spaces.Count > 0)
         {
            foreach (Space space in spaces)
            {
               if (InSpace(space) == true)
               {
                  // The result is the outer space title followed by the first matching sub-space
                  // at each level, joined by "-", for example "Floor 2-Room A".
                  if (space.Count == 0)
                  {
                     // Skip TreeStringBuilder and return current space
                     return space.Title;
                  }
                  StringBuilder myStringBuilder = new StringBuilder();
                  myStringBuilder.Append(space.Title);
                  foreach (var child in space)
                  {
                     if (BuildSpaceString(child, myStringBuilder) == true)
                        break;
                  }
                  return myStringBuilder.ToString();
               }
            }
         }
         return string.Empty;
      }

      /// <summary>
      /// Checks to see if the given markup is in space and if found, appends the string to the builder, also looks into deeper sub spaces right away when it finds one before going on
      /// </summary>
      /// <param name="space">Space to checking this markup against</param>
      /// <param name="stringBuilder">stringbuilder to build the name of the space the markup is in to</param>
      private bool BuildSpaceString(Space space, StringBuilder stringBuilder)
      {
         if (InSpace(space))
         {
            stringBuilder.Append("-");
            stringBuilder.Append(space.Title);
            foreach (var subSpace in space)
            {
               if (BuildSpaceString(subSpace, stringBuilder))
                  return true;
            }
            // A matched space ends the search even when none of its sub-spaces contain the markup.
            // Siblings after it are therefore never tried.
            return true; //doesn't have sub-spaces we are wanting this markup to be in so we are done here
         }
         else
         {
            return false;
         }
      }

      /// <summary>
      /// Gets a reference to the AnnotationText review objects.
      /// </summary>
      /// <returns></returns>
      internal List<AnnotationText> GetReviewObjs()
      {
         return m_oReviewObjs;
      }

      /// <summary>
      /// Get the direct descendents of this markup (MarkupReplies)
      /// </summary>
      /// <remarks>SUBGROUP's are not included in this list.</remarks>
      public AnnotationMarkup[] Replies
      {
         get
         {
            // Replies are returned oldest first by modification date, not in the order they were
            // added.
            List<AnnotationMarkup> sorted = SortMarkupAnnotationsByDate(m_oReplies);         // need to return these in some order.
            return sorted.ToArray();
         }
      }

      /// <summary>
      /// Identify what type of annotation that this reply is.  Typically you will see
      /// RT = Group for a grouped annotation
      /// RT = P     A standard reply
      /// Interesting Note.  If the Subject = "Pen" and the RT = R then it is a MarkupReply, otherwise it is a Markup that is drawn inside the Pen annotation.
      /// </summary>
      public AnnotationMarkup InReplyTo
      {
         get
         {
            return m_oInReplyTo;
         }
         set
         {
            SetInReplyTo(value);
         }
      }

      /// <summary>
      /// If this annotation is a reply, it will recursively follow the InReplyTo marker
      /// until the "root" annotation is found.
      /// </summary>
      /// <remarks>If the annotation is not in a reply thread, then NULL is returned.</remarks>
      public AnnotationMarkup InReplyToRoot
      {
         get
         {
            AnnotationMarkup root = this.InReplyTo;
            // The root is the last markup whose InReplyTo is null. A markup that is not a reply
            // gives null rather than itself.
            while (root != null)
            {
               AnnotationMarkup potentialRoot = root.InReplyTo;
               if (potentialRoot == null)
                  break;

               root = potentialRoot;
            }

            return root;
         }
      }

      internal void AssignReply(AnnotationMarkup pReplyMarkup)
      {
         // Group children and plain replies are kept in separate lists. The reply type decides
         // which list, and a markup already present is not added twice.
         string replyType = pReplyMarkup.RT;
         switch (replyType)
         {
            case "Group":
               // Add this to the Group property.
               if (!m_oGroupies.Contains(pReplyMarkup))
                  m_oGroupies.Add(pReplyMarkup);
               break;
            default:
               // Add this to the end of m_oReplies
               if (!m_oReplies.Contains(pReplyMarkup))
                  m_oReplies.Add(pReplyMarkup);
               break;
         }
      }

      internal void RemoveFromReplies(AnnotationMarkup pReplyMarkup)
      {
         int index;
         // A text markup is looked for in the replies first and otherwise in the group members.
         // Any other type is looked for only in the group members.
         AnnotationText textReply = pReplyMarkup as AnnotationText;
         if (textReply != null)
         {
            index = m_oReplies.IndexOf(textReply);
            if (index >= 0)
            {
               m_oReplies.RemoveAt(index);
               return;
            }
         }
         index = m_oGroupies.IndexOf(pReplyMarkup);
         if (index >= 0)
         {
            m_oGroupies.RemoveAt(index);
            return;
         }
      }

      internal void AddToReviewObjs(AnnotationText pReviewObj)
      {
         if (!m_oReviewObjs.Contains(pReviewObj))
            m_oReviewObjs.Add(pReviewObj);
      }

      #region markup Text reply methods (a reply to this markup of type MarkupText)
      /********************************************************************************/

      /// <summary>
      /// This method Adds a reply to a Reply collection of this markup.
      /// </summary>
      /// <returns></returns>
      public AnnotationText AddReplyTo()
      {
         // this is a reply, but it is also "published" if this markup is a remote one.  We'll move "unpublished" replies into a "not saved, but also removed later on if the remote user decides to not save them".
         Page pageToModify = m_oPage;
         if (m_oDoc.IsTempRemote == true)
         {
            StudioRemoteDocument wordRemoteDoc = m_oDoc.RealRemoteDocument as StudioRemoteDocument;
            if (wordRemoteDoc != null)
            {
               pageToModify = wordRemoteDoc.Document.DocCatalog.Pages[m_oPage.Index];
            }
         }

         AnnotationText annotMarkupAnnotation = pageToModify.AddAnnotation(AnnotationTypeEnu.Text) as AnnotationText;
         annotMarkupAnnotation.InReplyTo = this;
         annotMarkupAnnotation.Rebuild();
         return annotMarkupAnnotation;
      }

      /// <summary>
      /// Adds the state.
      /// </summary>
      /// <param name="pStateModel">State Model to Add.</param>
      /// <param name="pState">State to Add.</param>
      public AnnotationText AddState(string pStateModel, string pState)
      {
         // The state is attached to the root of the reply chain. If this markup has a marked
         // companion, the chain is climbed from that companion, so every status ends up on the
         // thread's root.
         AnnotationMarkup rootMarkup = this;
         if (this.GetMarked() != null)
            rootMarkup = this.GetMarked();

         AnnotationMarkup rootMarkupTest = rootMarkup.InReplyTo;
         while (rootMarkupTest != null)
         {
            rootMarkup = rootMarkupTest;
            rootMarkupTest = rootMarkup.InReplyTo;
         }

         // In a temporary session copy, the status markup is created on the real online page, so
         // it is published with the session.
         Page pageToModify = m_oPage;
         if (m_oDoc.IsTempRemote == true)
         {
            StudioRemoteDocument wordRemoteDoc = m_oDoc.RealRemoteDocument as StudioRemoteDocument;
            if (wordRemoteDoc != null)
            {
               pageToModify = wordRemoteDoc.Document.DocCatalog.Pages[m_oPage.Index];
            }
         }

         AnnotationText annot = pageToModify.AddAnnotation(AnnotationTypeEnu.Text) as AnnotationText;
         annot.StateModel = pStateModel;
         annot.State = pState;
         annot.InReplyTo = rootMarkup;
         // Status entries are hidden but printable, and do not zoom or rotate, so they form a
         // history without showing as notes on the page.
         annot.Flags = AnnotationFlagsEnu.Hidden | AnnotationFlagsEnu.Print | AnnotationFlagsEnu.NoZoom | AnnotationFlagsEnu.NoRotate;
         annot.Rebuild();
         m_oDoc.Documents.UpdateExternalDocuments(this);

         // The status is applied to this markup, not to the root it was recorded on, so the markup
         // the user acted on takes the color and comment.
         UpdateStatusHelper(pStateModel, pState, null, true);

         return annot;
      }

      /// <summary>
      /// This method should remove any dependent children (Reviewobjects and "Marked" optional elements)
      /// This is part of the remote redline process.
      /// </summary>
      internal override void DeleteAllChildren()
      {
         // Arrays are copied before deletion, so deleting from the page cannot change the list
         // being walked. The marked companion, which is not in the replies, is deleted separately.
         List<AnnotationMarkup> replies = m_oReplies;
         if (replies.Count > 0)
         {
            AnnotationMarkup[] replyArray = replies.ToArray();
            foreach (AnnotationMarkup annotationMarkup in replyArray)
               m_oPage.DeleteAnnotation(annotationMarkup);
            replies.Clear();
         }
         // and the m_oReviewObjs
         {
            AnnotationText[] reviewArray = m_oReviewObjs.ToArray();
            foreach (AnnotationText reply in reviewArray)
               m_oPage.DeleteAnnotation(reply);
            m_oReviewObjs.Clear();

            // And now the "marked" annotation, which is not in replies.
            if (m_oMarkedObj != null)
            {
               m_oPage.DeleteAnnotation(m_oMarkedObj);
               m_oMarkedObj = null;
            }
            base.DeleteAllChildren();
         }
      }

      internal void UpdateChildren()
      {
         // This method, just use the POST state for Replies, ReviewObjects, and the MarkedObj.
         for (int index = m_oReplies.Count - 1; index >= 0; index--)
         {
            if (m_oReplies[index].PostState != null)
            {
               m_oReplies.RemoveAt(index);
            }
         }

         for (int index = m_oReviewObjs.Count - 1; index >= 0; index--)
         {
            if (((AnnotationMarkup)m_oReviewObjs[index]).PostState != null)
               m_oReviewObjs.RemoveAt(index);
         }

         if (m_oMarkedObj != null && ((AnnotationMarkup)m_oMarkedObj).PostState != null)
            m_oMarkedObj = null;
      }

      /// <summary>
      /// Gets the most recent review object of this markup annotation.
      /// </summary>
      /// <returns>the latest AnnotationText status markup that belongs to this markup, or null</returns>
      internal AnnotationText GetMarkedObject()
      {
         if (m_oReviewObjs.Count > 0)
         {
            List<AnnotationText> sorted = SortTextAnnotationsByDate(m_oReviewObjs);
            return sorted[sorted.Count - 1];
         }

         return null;
      }

      internal AnnotationText GetMarked()
      {
         return m_oMarkedObj;
      }

      internal void SetMarkedObj(AnnotationText pTexAnnot)
      {
         m_oMarkedObj = pTexAnnot;
      }

      /// <summary>
      /// Gets an ordered list of the reviewable changes made to this markup annotation
      /// </summary>
      /// <returns></returns>
      public AnnotationText[] StateHistory
      {
         get
         {
            List<AnnotationText> returnedStates = new List<AnnotationText>();
            List<AnnotationText> oReviewObjs = m_oReviewObjs;
            GetReviewHistory(returnedStates, oReviewObjs);

            if (GetMarked() != null)
               GetReviewHistory(returnedStates, GetMarked().GetReviewObjs());

            // An empty history gives null, not an empty array, so callers must check for null.
            if (returnedStates.Count == 0)
               return null;

            return returnedStates.ToArray();
         }
      }

      private void GetReviewHistory(List<AnnotationText> pResultList, List<AnnotationText> pSourceList)
      {
         if (pSourceList.Count > 0)
         {
            // Each status is followed at once by its own history, oldest first at each level.
            // Nested reviews therefore appear right after the status they belong to.
            List<AnnotationText> sorted = SortTextAnnotationsByDate(pSourceList);
            foreach (AnnotationText annotationText in sorted)
            {
               pResultList.Add(annotationText);
               GetReviewHistory(pResultList, annotationText.GetReviewObjs());
            }
         }
      }

      public AnnotationText StateLatest
      {
         get
         {
            // Find State for reply first
            AnnotationText result = null;
            // A marked companion's status is preferred. This markup's own review objects are used
            // only when the companion has none.
            if (this.GetMarked() != null)
            {
               result = this.GetMarked().GetMarkedObject();
               if (result == null)
               {
                  result = this.GetMarkedObject();
               }
            }
            else
            {
               result = this.GetMarkedObject();
            }

            // This follows each status's own latest status until it reaches one with none, so a
            // status that was itself reviewed gives its deepest, newest state.
            if (result != null)
            {
               while (true)
               {
                  if (result.GetMarkedObject() == null)
                     return result;
                  result = result.GetMarkedObject();
               }
            }
            else
               return null;
         }
      }

      /// <summary>
      /// Gets the latest state of each state model, most recent first.
      /// </summary>
      public AnnotationText[] StatesLatest
      {
         get
         {
            List<AnnotationText> returnedStates = new List<AnnotationText>();
            AnnotationText[] hist = this.StateHistory;
            if (hist != null && hist.Length > 0)
            {
               HashSet<string> lookup = new HashSet<string>();
               // History is walked newest first, keeping the first entry seen for each state
               // model. With history [Review:A, Marked:X, Review:B], the result is [Review:B,
               // Marked:X].
               for (int i = hist.Length - 1; i >= 0; i--)
               {
                  AnnotationText annot = hist[i];

                  if (!lookup.Contains(annot.StateModel))
                  {
                     lookup.Add(annot.StateModel);
                     returnedStates.Add(annot);
                  }
               }

               return returnedStates.ToArray();
            }
            else
               return null;
         }
      }

      /// <summary>
      /// This sorts any annotation text AnnotationTypeEnu.Text (Reply) objects by modification date.
      /// </summary>
      protected List<AnnotationText> SortTextAnnotationsByDate(List<AnnotationText> pList)
      {
         List<AnnotationMarkup> minorList = new List<AnnotationMarkup>();
         foreach (var text in pList)
         {
            minorList.Add(text);
         }

         List<AnnotationMarkup> majorList = this.SortMarkupAnnotationsByDate(minorList);

         List<AnnotationText> sortedList = new List<AnnotationText>();
         foreach (var markup in majorList)
         {
            sortedList.Add(markup as AnnotationText);
         }

         return sortedList;
      }

      /// <summary>
      /// Returns the given markups as a list sorted by ModDate.
      /// </summary>
      protected List<AnnotationMarkup> SortMarkupAnnotationsByDate(List<AnnotationMarkup> pList)
      {
         // First create a list of DateTime objects. Each DateTime object will
         // then go on to contain a list of AnnotationMarkup objects with the same datetime object.
         Dictionary<DateTime, List<AnnotationMarkup>> tempList = new Dictionary<DateTime, List<AnnotationMarkup>>();

         // Markups are bucketed by ModDate and the dates sorted ascending. Markups with the same
         // date keep their input order, so the result is oldest first and stable.
         foreach (AnnotationMarkup oRefItem in pList)
         {
            // init
            List<AnnotationMarkup> bucket = null;

            if (tempList.TryGetValue(oRefItem.ModDate, out bucket) == true)
            {
               // Already have a bucket. Add to it.
               bucket.Add(oRefItem);
            }
            else
            {
               // Create a new bucket and add it.
               bucket = new List<AnnotationMarkup>();
               bucket.Add(oRefItem);
               tempList[oRefItem.ModDate] = bucket;
            }
         }

         // Get Keys and sort
         List<DateTime> alDates = new List<DateTime>(tempList.Keys);
         alDates.Sort();

         // cache a list of markups
         List<AnnotationMarkup> results = new List<AnnotationMarkup>();

         // For each date, add the list of markup objects
         for (int i = 0; i < alDates.Count; i++)
         {
            List<AnnotationMarkup> bucket = tempList[alDates[i]];
            foreach (var markUp in bucket)
            {
               results.Add(markUp);
            }
         }

         return results;
      }

      #region Review/Mark Methods
      #region ReviewableState Methods

      /// <summary>
      /// Used to query if this markup is checked
      /// </summary>
      public bool Checked
      {
         get
         {
            AnnotationText markedObject = this.GetMarked();
            if (markedObject != null && markedObject.StateModel == "Marked")
            {
               // Only the "Marked" model with state "Marked" counts as checked. Any other model or
               // state reads as unchecked.
               switch (markedObject.State)
               {
                  case "Marked":
                     return true;
                  case "Unmarked":
                     return false;
               }
            }

            return false;
         }

         set
         {
            AnnotationText annot = this.GetMarked();
            // The first check creates a hidden companion text markup as a reply to this one. Later
            // changes edit that companion's state instead of adding more.
            if (annot == null)
            {
               Page pageToModify = m_oPage;
               annot = pageToModify.AddAnnotation(AnnotationTypeEnu.Text) as AnnotationText;
               annot.StateModel = "Marked";
               annot.State = value ? "Marked" : "Unmarked";
               annot.InReplyTo = this;
               annot.Flags = AnnotationFlagsEnu.Hidden | AnnotationFlagsEnu.Print | AnnotationFlagsEnu.NoZoom | AnnotationFlagsEnu.NoRotate;
            }
            else
            {
               annot.Edit();
               annot.State = value ? "Marked" : "Unmarked";
            }

            annot.Rebuild();
            m_oDoc.Documents.UpdateExternalDocuments(this);
         }
      }

      /// <summary>
      /// Isolate this function out because we need to call from a dispatch queue to avoid interrupting
      /// the UI thread on activation.
      /// </summary>
      internal void UpdateStatusHelper(string pStateModel, string pState, HashSet<AnnotationMarkup> pDirtyMarkups, bool propagateToOthers)
      {
         // Statuses without a defined model or state entry are ignored, so unknown statuses leave
         // the markup unchanged.
         AnnotationMarkup geometryMarkup = this;
         if (geometryMarkup == null)
            return;

         BSIStatus statusModels = m_oDoc.DocCatalog.BSIStatus;
         if (statusModels == null)
            return;

         BSIStatusProperties statusModel = statusModels.GetProperties(pStateModel, pState);
         if (statusModel == null)
            return;

         Color? color = statusModel.Color;
         string comment = statusModel.Comment;

         if (this.IsGroupedParent == true)
         {
            // Handle grouped annotation case.
            List<AnnotationMarkup> myOtherMarkups = new List<AnnotationMarkup>();
            myOtherMarkups.Add(geometryMarkup);
            myOtherMarkups.AddRange(GroupChildren);

            // Edit the group once up front.
            Edit();

            bool contentSet = false;
            foreach (var markup in myOtherMarkups)
            {
               if (markup != geometryMarkup)
                  markup.Edit();

               // First grouped free text annotations in response menu changes the 
               // content according to the state.
               AnnotationFreeText fa = markup as AnnotationFreeText;
               // The status comment goes only into the first free-text member. If none exists, it
               // goes onto the parent after the loop, so a group shows the comment once.
               if (comment != null && fa != null && contentSet == false)
               {
                  contentSet = true;
                  fa.Contents = comment;
                  if (fa.RichText != null)
                     fa.RichText.LoadFlatText(comment);
               }

               // Update all colors
               if (color.HasValue == true)
                  ApplyColor(markup, color.Value);

               if (markup != geometryMarkup)
                  markup.Rebuild(propagateToOthers);

               // Add the markup to the set
               if (pDirtyMarkups != null && !pDirtyMarkups.Contains(markup))
                  pDirtyMarkups.Add(markup);
            }

            // Neither one of the markups in this group are free text, so
            // force content change on the base (first free text might be a reply in group!)
            if (comment != null && contentSet == false)
            {
               Contents = comment;
               if (geometryMarkup.RichText != null)
                  geometryMarkup.RichText.LoadFlatText(comment);
            }

            Rebuild(propagateToOthers); // rebuild the parent
         }
         else
         {
            Edit();

            // Change the content for the base
            if (comment != null)
            {
               Contents = comment;
               if (geometryMarkup.RichText != null)
                  geometryMarkup.RichText.LoadFlatText(comment);
            }

            // Apply the color.            
            if (color.HasValue == true)
               ApplyColor(this, color.Value);

            // Own-status chat messages are suppressed only around this rebuild, and the flag is
            // cleared right after.
            SuppressStatusUpdateChatMessage = true;
            Rebuild(propagateToOthers);
            SuppressStatusUpdateChatMessage = false;

            if (pDirtyMarkups != null && !pDirtyMarkups.Contains(this))
               pDirtyMarkups.Add(this);
         }
      }

      void ApplyColor(AnnotationMarkup pMarkup, Color pColor)
      {
         AnnotationFreeText fa = pMarkup as AnnotationFreeText;

         // Update border and fill color
         if ((pMarkup.SupportedProperties & AnnotationPropertyEnu.Color) == AnnotationPropertyEnu.Color)
         {
            Color curBorderColor;
            if (fa != null)
               curBorderColor = fa.LineColor;
            else
               curBorderColor = pMarkup.Color;

            // Transparent borders and fills keep their transparency, so a status color does not
            // add an outline or fill that was never drawn.
            if (false == Annotation.IsColorTransparent(curBorderColor))
            {
               if (fa != null)
                  fa.LineColor = pColor;
               else
                  pMarkup.Color = pColor;
            }
         }

         // Free text gets its border through LineColor above, so its interior is left alone here.
         if (fa == null && (pMarkup.SupportedProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill &&
             false == Annotation.IsColorTransparent(pMarkup.InteriorColor))
            pMarkup.InteriorColor = pColor;

         // Update font color.
         if (pMarkup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFont) == true)
         {
            pMarkup.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, pColor);
         }
      }

      #endregion
      #endregion  // END Markup Review Support

      #region group Members

      public bool IsGrouped { get { return IsGroupedChild ? true : IsGroupedParent; } }

      public bool IsGroupedChild
      {
         get
         {
            // A pending group link sent during sync, TempRT "Group", also counts, so a child is
            // treated as grouped before BuildGroupStructure resolves it.
            bool hasReplyTo = m_oInReplyTo != null && m_sRT == "Group";
            if (hasReplyTo == true)
               return true;
            PDFName tempUnsavedReplyTo = m_oBag[KEY_TEMP_RT] as PDFName;
            if (tempUnsavedReplyTo != null && tempUnsavedReplyTo.Value == "Group")
               return true;

            return false;
         }
      }

      /// <summary>
      /// Identifies this markup as a group "Parent" group as in the Group with multipl markups
      /// </summary>
      public override bool IsGroupedParent
      {
         get
         {
            // The sync-only TempNameID also marks a parent, for the same reason.
            bool groupChildren = m_oGroupies.Count > 0;
            if (groupChildren == true)
               return true;
            if (m_oBag["TempNameID"] != null)
               return true;

            return false;
         }
      }

      /// <summary>
      /// This is currently a Hack to find the Parent of a group.  Use with caution.
      /// </summary>
      public Annotation GroupParent
      {
         get
         {
            if (m_sRT != "Group")
               return null;
            return m_oInReplyTo;
         }

         set
         {
            if (m_sRT == "Group")
               m_oInReplyTo = value as AnnotationMarkup;
         }
      }

      /// <summary>
      /// Gives a list that contains 1:n Children Markup Annotations.
      /// </summary>
      /// <remarks>This list will not include markup children contained in subgroups.</remarks>
      public List<AnnotationMarkup> GroupChildren
      {
         get { return m_oGroupies; }
      }

      public bool HasNestedGroups
      {
         get
         {
            if (m_oGroupNestingTree != null)
            {
               // Nesting counts only from the third level down. A root whose children are leaves,
               // or single-level subgroups, does not report nested groups.
               foreach (GroupNestingNode a in m_oGroupNestingTree.ChildNodes)
               {
                  if (a.HasChildren == true)
                  {
                     foreach (GroupNestingNode b in a.ChildNodes)
                     {
                        if (b.HasChildren == true)
                           return true;
                     }
                  }
               }
            }

            // didn't find them.
            return false;
         }
      }

      public bool HasGroupNesting
      {
         get
         {
            return m_oGroupNestingTree != null ? true : false;
         }
      }

      /// <summary>
      /// Gives the group nesting tree (if it exists and this is annotation is a group).
      /// </summary>
      public GroupNestingNode GroupNesting
      {
         get
         {
            // A group without a stored tree gets a flat one-level tree built on demand: the group
            // subject, then this markup, then each member. An empty stored tree is rebuilt the
            // same way.
            if (m_oGroupNestingTree == null && GroupChildren.Count > 0)
            {
               BuildGroupHeirarchy();
            }
            else if(m_oGroupNestingTree != null)
            {
               if(m_oGroupNestingTree.ChildNodes == null || m_oGroupNestingTree.ChildNodes.Count == 0)
               {
                  if(GroupChildren.Count > 0)
                  {
                     BuildGroupHeirarchy();
                  }
               }
            }
            return m_oGroupNestingTree;
         }

         set { m_oGroupNestingTree = value; }
      }

      // Builds a node hierarchy that fits the simple model of the Mirilix markup behavior.
      private void BuildGroupHeirarchy()
      {
         if (IsGroupedParent == true)
         {
            var root = new GroupNestingNode();
            root.NodeSubject = Subject;
            var child = new GroupNestingNode(this);
            root.AddChild(child);

            foreach (AnnotationMarkup item in GroupChildren)
            {
               var subNode = new GroupNestingNode(item);
               root.AddChild(subNode);
            }

            GroupNesting = root;
         }
      }

      /// <summary>
      /// Remove a specific annotation from the grouping tree.
      /// </summary>
      /// <param name="pMarkup"></param>
      public void RemoveMarkupFromNesting(AnnotationMarkup pMarkup, List<GroupNestingNode> pGroupNesting = null)
      {
         List<GroupNestingNode> children;
         // Without a list the search starts at the root's children. A direct match is removed
         // before recursing, and only the first match anywhere is removed.
         if (pGroupNesting == null)
            children = this.GroupNesting.ChildNodes;
         else
            children = pGroupNesting;

         for (int i = 0; i < children.Count; i++)
         {
            if (children[i].Markup == pMarkup)
            {
               children.RemoveAt(i);
               return;
            }
         }

         foreach (GroupNestingNode child in children)
         {
            if (child.HasChildren == true)
            {
               RemoveMarkupFromNesting(pMarkup, child.ChildNodes);
            }
         }
      }

      public void UngroupAnnotations()
      {
         GroupNestingNode root = GroupNesting;
         if (root != null && root.HasChildren == true)
         {
            // Get a list of the annotations for page.dirty, then clear the child nodes.
            BeginBatchUpdate();

            // The affected markups are collected before the tree is cleared, so external documents
            // can still be told about every member afterwards.
            List<Annotation> list = new List<Annotation>();
            list.AddRange(m_oGroupNestingTree.GetChildMarkupsDeep());
            GroupNestingNode[] childNodes = m_oGroupNestingTree.ChildNodes.ToArray();
            m_oGroupNestingTree.ChildNodes.Clear();
            m_oGroupNestingTree = null;
            m_oGroupies.Clear();
            
            //
            //Make all single annotations and the replying sub groups to the top parents
            //
            foreach (var node in childNodes)
            {
               // A single markup leaves the group. A subgroup makes its first markup the new lead,
               // gives that markup the subgroup's tree, and moves its other markups under it.
               if (node.Markup != null)
               {
                  node.Markup.RemoveFromGroup();
                  node.Markup.GroupChildren.Clear();
               }
               else if (node.HasChildren == true)
               {
                  AnnotationMarkup annotationMarkup= node.GetChildMarkupsDeep().First();
                  annotationMarkup.Edit();
                  annotationMarkup.ResetGroupState();
                  annotationMarkup.GroupNesting = node;
                  foreach (AnnotationMarkup child in node.GetChildMarkupsDeep())
                  {
                     if (child != annotationMarkup)
                        child.AddToGroup(annotationMarkup);
                  }
                  annotationMarkup.Rebuild();
               }
            }

            EndBatchUpdate();

            m_oDoc.Documents.ForceLocalUpdateExternalDocuments(list);
         }

         if (m_oGroupNestingTree != null)
            m_oGroupNestingTree.TrimGroupNodes(null);
      }

      public void RemoveAnnotationFromGroup(List<AnnotationMarkup> pMarkups)
      {
         if (pMarkups.Count > 0)
         {
            List<Annotation> list = new List<Annotation>();

            Edit();
            foreach (AnnotationMarkup movingMarkup in pMarkups)
            {
               if (m_oGroupies.Contains(movingMarkup) == true)
               {
                  movingMarkup.Edit();
                  movingMarkup.RemoveFromGroup();
                  list.Add(movingMarkup);
                  movingMarkup.Rebuild();

                  if (m_oGroupNestingTree != null)
                     m_oGroupNestingTree.RemoveChild(movingMarkup);
               }
               else if (movingMarkup == this)// moving of parent.
               {
                  // When the parent itself leaves, its first group member becomes the new parent
                  // and the remaining members move to it. The trimmed tree is passed on so the
                  // group's shape survives.
                  if (m_oGroupies.Count > 0)
                  {
                     AnnotationMarkup newParent = m_oGroupies[0];
                     list.Add(movingMarkup);
                     list.Add(newParent);

                     newParent.Edit();
                     newParent.ResetGroupState();

                     for (int i = 1; i < m_oGroupies.Count; i++)
                     {
                        m_oGroupies[i].AddToGroup(newParent);
                     }

                     if (m_oGroupNestingTree != null)
                     {
                        m_oGroupNestingTree.RemoveChild(movingMarkup);
                        newParent.GroupNesting = m_oGroupNestingTree;
                        newParent.GroupNesting.TrimGroupNodes(null);
                     }

                     newParent.Rebuild();
                  }

                  m_oGroupies.Clear();
                  m_oGroupNestingTree = null;
               }
            }

            if (m_oGroupNestingTree != null)
               m_oGroupNestingTree.TrimGroupNodes(null);

            Rebuild();
            m_oDoc.Documents.ForceLocalUpdateExternalDocuments(list);
         }
      }

      public void UngroupSubGroup(GroupNestingNode pSubGroupNestingNode)
      {
         List<Annotation> annotations = new List<Annotation>();
         annotations.Add(this);
         Edit();
         if (m_oGroupNestingTree != null)
         {
            GroupNestingNode parentNode = m_oGroupNestingTree.GetParentForNode(pSubGroupNestingNode);
            if (parentNode != null)
            {
               List<AnnotationMarkup> markupsInSubGroup = new List<AnnotationMarkup>();
               markupsInSubGroup.AddRange(pSubGroupNestingNode.GetChildMarkupsDeep());

               // If this lead is inside the subgroup being split off, leadership of the rest goes
               // to the first member outside it, and this markup keeps only the subgroup. If no
               // such member exists, nothing is changed.
               if (markupsInSubGroup.Contains(this))
               {
                  // if the master annotation is in the sub group we are ungrouping,
                  // we have to restructure, and move the master leadership to the 
                  // nested annotation.
                  AnnotationMarkup newMaster = null;
                  int i = 0;
                  while (newMaster == null && i < m_oGroupies.Count)
                  {
                     AnnotationMarkup testMarkup = m_oGroupies[i++];
                     if (markupsInSubGroup.Contains(testMarkup) == false)
                        newMaster = testMarkup;
                  }

                  if (newMaster != null)
                  {
                     // Remove new master annot from its old group
                     newMaster.RemoveFromGroup();

                     // Now add new master followup with this
                     AnnotationMarkup[] array = m_oGroupies.ToArray();
                     foreach (var gm in array)
                     {
                        if (markupsInSubGroup.Contains(gm) == false && gm != newMaster)
                        {
                           gm.RemoveFromGroup();
                           gm.AddToGroup(newMaster);
                        }
                     }

                     // Remove the sub group node from the hierarchy
                     parentNode.RemoveChild(pSubGroupNestingNode);
                     m_oGroupNestingTree.TrimGroupNodes(null);
                     newMaster.GroupNesting = m_oGroupNestingTree;

                     annotations.Add(newMaster);

                     // Associate all of the annotations with the new master
                     m_oGroupies.Clear();
                     foreach (AnnotationMarkup gm in markupsInSubGroup)
                     {
                        if (gm != this)
                           gm.AddToGroup(this);
                     }

                     m_oGroupNestingTree = pSubGroupNestingNode;
                     m_oGroupNestingTree.TrimGroupNodes(null);
                  }
               }
               else
               {
                  // Otherwise the subgroup's first markup leads the split-off group, and the
                  // subgroup node becomes its tree.
                  AnnotationMarkup newMaster = markupsInSubGroup[0];
                  newMaster.RemoveFromGroup();
                  for (int i = 1; i < markupsInSubGroup.Count; i++)
                  {
                     markupsInSubGroup[i].RemoveFromGroup();
                     markupsInSubGroup[i].AddToGroup(newMaster);
                  }
                  parentNode.RemoveChild(pSubGroupNestingNode);
                  newMaster.GroupNesting = pSubGroupNestingNode;
                  m_oGroupNestingTree.TrimGroupNodes(null);

                  annotations.Add(newMaster);
               }
            }
         }

         Rebuild();
         m_oDoc.Documents.ForceLocalUpdateExternalDocuments(annotations);
      }

      /// <summary>
      /// Add to the group...
      /// </summary>
      internal void AddToGroup(AnnotationMarkup pMarkupParent)
      {
         Edit();
         // Joining a group drops this markup's own members and tree, so it never leads and follows
         // at once. It also takes the parent's optional content group, so layer visibility
         // matches.
         m_oGroupies.Clear();
         m_oGroupNestingTree = null;
         // Get the parent of this markup current group.
         m_oInReplyTo = pMarkupParent;
         m_sRT = "Group";
         m_oInReplyTo.AssignReply(this);
         SetOptionalContentGroup(pMarkupParent.GetOptionalContentGroup());
         Rebuild();
      }

      /// <summary>
      /// Remove from the group...
      /// </summary>
      internal void RemoveFromGroup()
      {
         Edit();

         if (m_oInReplyTo != null)
            m_oInReplyTo.RemoveFromReplies(this);

         m_oGroupNestingTree = null;
         m_oInReplyTo = null;
         m_sRT = null;
         Rebuild();
      }

      /// <summary>
      /// Go back to default settings, don't remove from reply lists. Used when reverting removal.
      /// </summary>
      internal void ResetGroupState()
      {
         // Only the links are cleared. Lists on the old parent are left as they are, unlike
         // RemoveFromGroup.
         m_oInReplyTo = null;
         m_sRT = null;
      }

      public enum MirrorModeEnum
      {
         Horizontal,
         Vertical,
      }

      #endregion
      #endregion
      #endregion
   }
   #endregion

}
