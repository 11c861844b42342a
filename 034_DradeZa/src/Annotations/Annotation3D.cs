using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
namespace DradeZa.Annotations
{
	using System;
	using System.IO;
	using System.Collections.Generic;

	using Mirilix.Core.Graphics;
	using Mirilix.Core.NORTEVEX.U3D;
	using DradeZa.Annotations.DrawInfo;
	using DradeZa.Dependencies;
	using DradeZa.Util;
	using DradeZa.PDFGraphics;
	using DradeZa.PDFGraphics.Rendering;
	using DradeZa.PDFGraphics3D;
	using DradeZa.PDFGraphics3D.Scene;
	using Mirilix.Core.Utilities;
	using DradeZa.PDFTypes;
	using DradeZa.PDFTypes.Extended;

	/// <summary>
	/// PDF 3D Annotation class
	/// </summary>
	public class Annotation3D : Annotation
	{
		/// <summary>
		/// Class name
		/// </summary>
		public const string NAME = "DradeZa.Annotations.Annotation3D";
		/// <summary>
		/// 3DD
		/// </summary>
		private const string KEY_3DD = "3DD";
		/// <summary>
		/// 3DV
		/// </summary>
		private const string KEY_3DV = "3DV";
		/// <summary>
		/// 3DA
		/// </summary>
		private const string KEY_3DA = "3DA";
		/// <summary>
		/// 3DI
		/// </summary>
		private const string KEY_3DI = "3DI";
		/// <summary>
		/// 3DB
		/// </summary>
		private const string KEY_3DB = "3DB";

		private bool m_b3DInteractive;

		private BBRectangleF m_r3DViewBox;

		private int m_iPartCloneIndex;

		private PDFGraphics3D.Activation3D m_oActivation3D;

		private PDFGraphics3D.Stream3D m_oStream3D;

		private PDFGraphics3D.View3D m_oDefaultView3D;

		private PDFGraphics3D.Scene.Scene3D m_oScene;

		protected bool m_bDontGoToDefaultView;

		/// <summary>
		/// the annotation type
		/// </summary>
		public override AnnotationTypeEnu TYPE
		{
			get { return AnnotationTypeEnu.ThreeD; }
		}

		/// <summary>
		/// Scene 3D of the Annotation
		/// </summary>
		public PDFGraphics3D.Scene.Scene3D Scene
		{
			get
			{
				return m_oScene;
			}
		}

		/// <summary>
		/// Gets the 3d stream.
		/// </summary>
		/// <value>
		/// The 3d stream.
		/// </value>
		public PDFGraphics3D.Stream3D Stream3D
		{
			get
			{
				return m_oStream3D;
			}
		}

		/// <summary>
		/// Indicates if an Annotation is to be printed
		/// </summary>
		public override bool Print
		{
			get
			{
				return true;
			}
			set
			{
				base.Print = value;
			}
		}

		/// <summary>
		/// Creates a 3D Annotation within a parent container using an existing annotation
		/// dictionary
		/// </summary>
		/// <param name="pParent">The parent container for this annotation</param>
		/// <param name="pDict">Existing dictionary corresponding to this annotation</param>
		internal Annotation3D(Page pParent, DradeZa.PDFTypes.PDFDictionary pDict) : base(pParent, pDict)
		{
			m_oScene = new Scene3D(this);
			MicroStationCheck();
		}

		/// <summary>
		/// Constructor to create new 3D annotations
		/// </summary>
		/// <param name="pParent"></param>
		internal Annotation3D(Page pParent) : base(pParent, false)
		{
			this.m_oActivation3D = new Activation3D(this);
			m_oStream3D = null;
			m_oDefaultView3D = null;
			SetNameID(PDFUtil.BuildUniqueID());
			m_oScene = new Scene3D(this);
			MicroStationCheck();
		}

		private void MicroStationCheck()
		{
			if (IsMicroStationCheck())
			{
				// Microstation requires this, otherwise strange mouse movement occurs
				m_oBB3DNavigate = Annotation3D.BB3DNavigateType.Spin;
			}
			else
			{
				switch (APreferences.Keg.Annotation3DDefaultInteraction)
				{
				case APreferences.ModelNavigationEnum.Rotate:
					m_oBB3DNavigate = Annotation3D.BB3DNavigateType.Rotate;
					break;
				case APreferences.ModelNavigationEnum.Spin:
					m_oBB3DNavigate = Annotation3D.BB3DNavigateType.Spin;
					break;
				default:
					m_oBB3DNavigate = Annotation3D.BB3DNavigateType.Rotate;
					break;
				}
			}
		}

		/// <returns>True if Micorstaion is the file creator</returns>
		public bool IsMicroStationCheck()
		{
			bool bRet = false;
			if (m_oDoc!=null && m_oDoc.DocumentInfo!=null)
			{
				string sCreatorInfo = m_oDoc.DocumentInfo.GetInfo(DradeZa.DocumentInfo.DocumentInfoStandardEnu.Creator);
				// Only the first 12 characters are compared, ordinally and case-sensitively, so
				// any creator string that starts with "MicroStation" matches.
				if (String.CompareOrdinal(sCreatorInfo, 0, "MicroStation", 0, 12) == 0)
				{
					bRet = true;
				}
			}
			return bRet;
		}

		/// <summary>
		/// How the model should be navigate for this model
		/// </summary>
		private Annotation3D.BB3DNavigateType m_oBB3DNavigate;

		/// <summary>
		/// how to navigate the 3D model
		/// </summary>
		public Annotation3D.BB3DNavigateType BB3DNavigate
		{
			get { return m_oBB3DNavigate; }
			set { m_oBB3DNavigate = value; }
		}

		/// <summary>
		/// Gets the tool tip text
		/// </summary>
		public override string ToolTipText
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The text that is displayed when the annotation is deleted
		/// </summary>
		public override String DisplayText
		{
			get
			{
				return DradeZa.Properties.Resources.MsgDisplayText3D;
			}
		}

		/// <summary>
		/// Indicates if the annotation would be considered invisible to
		/// the naked eye while rendering.
		/// </summary>
		protected override bool Invisible
		{
			get
			{
				return false;
			}
		}

		public int ID
		{
			get
			{
				PDFXRefPtr oPtr;
				oPtr = m_oDict.PDFXRefPtr;
				if (oPtr != null)
				{
					return oPtr.Index;
				}
				else
				{
					return m_oDict.PDFXRefPtrRoot.Index;
				}
			}
		}

		/// <summary>
		/// Gets the supported properties.
		/// </summary>
		/// <value>
		/// The supported properties.
		/// </value>
		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				return AnnotationPropertyEnu.Color |
						AnnotationPropertyEnu.LayoutLocation |
						AnnotationPropertyEnu.LayoutSize;
			}
		}

		/// <summary>
		/// Gets transparency value from UI. Sets value in Activation3D.
		/// </summary>
		public bool TranparentBackground
		{
			get
			{
				return m_oActivation3D!=null ? m_oActivation3D.Transparent : false;
			}
			set
			{
				if (m_oActivation3D != null)
				{
					m_oActivation3D.Transparent = value;
				}
			}
		}

		/// <summary>
		/// Creates a default 3D Annotation 
		/// </summary>
		protected override void CreateDefault()
		{
            base.CreateDefault();
            this.m_oDict[KEY_SUBTYPE] = new PDFName("3D");
		}

		/// <summary>
		/// Expands the compressed data if needed
		/// </summary>
		/// <param name="pBuildStreams"></param>
		/// <param name="pApplyUserUnitScale"></param>
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			base.ParseData(pBuildStreams, pApplyUserUnitScale);
			// check if 3D stream exists
			PDFObject o3DStream = m_oDoc.GetXRefItem(m_oDict[KEY_3DD]);
			if (o3DStream is PDFStream)
			{
				this.m_oStream3D = new Stream3D(this, (o3DStream as PDFStream));
			}
			else if (o3DStream is PDFDictionary)
			{
				m_oStream3D = ReferenceDictionary3D.GetStream3D(this, (o3DStream as PDFDictionary));
			}
			// This assumes 3DD resolved to a stream or a dictionary. If it resolves to neither,
			// m_oStream3D keeps its previous value, which is null on first load, and this call
			// then throws.
			m_oStream3D.Parse();
			// get the default view
			PDFObject o3DView = m_oDoc.GetXRefItem(m_oDict[KEY_3DV]);
			if (o3DView is PDFDictionary)
			{
				m_oDefaultView3D = new View3D(this, (o3DView as PDFDictionary));
			}
			else if (o3DView is PDFNumber)
			{
				m_oDefaultView3D = m_oStream3D.GetView3D((o3DView as PDFNumber).ValueInt);
			}
			else if (o3DView is PDFString)
			{
				m_oDefaultView3D = m_oStream3D.GetView3D((o3DView as PDFString).Value);
			}
			else if (o3DView is PDFName)
			{
				m_oDefaultView3D = m_oStream3D.GetView3D((o3DView as PDFName).Value);
			}
			else
			{
				m_oDefaultView3D = m_oStream3D.DefaultView;
			}
			// 3DA
			PDFObject o3DActivation = m_oDoc.GetXRefItem(m_oDict[KEY_3DA]);
			if (o3DActivation is PDFDictionary)
			{
				m_oActivation3D = new Activation3D(this, (o3DActivation as PDFDictionary));
			}
			// 3DI
			m_b3DInteractive = true;
			PDFObject oInterActive = m_oDoc.GetXRefItem(m_oDict[KEY_3DI]);
			if (oInterActive is PDFBool)
			{
				m_b3DInteractive = (oInterActive as PDFBool).Value;
			}
			// 3DB
			PDFObject o3DBox = m_oDoc.GetXRefItem(m_oDict[KEY_3DB]);
			if (o3DBox is PDFArray)
			{
				m_r3DViewBox = PDFRectangle.ArrayToRectangleF(m_oDoc,o3DBox as PDFArray);
				// A view box stored with its origin at 0,0 is moved so it is centred on the
				// origin. For example, a 200 x 100 box becomes X = -100, Y = -50, matching the
				// centred main box built below.
				if (m_r3DViewBox.X==0 && m_r3DViewBox.Y==0)
				{
					m_r3DViewBox.X = -m_r3DViewBox.Width / 2;
					m_r3DViewBox.Y = -m_r3DViewBox.Height / 2;
				}
				if (pApplyUserUnitScale)
				{
					m_r3DViewBox = PDFRectangle.ScaleRectangle(m_r3DViewBox, this.UserUnit);
				}
				// PDF shouldn't really have a box bigger then the whole PDF
				// but if it does then cut is down to the same size as the 3D main box
				BBRectangleF oMainBox = new BBRectangleF(-m_rRectBox.Width / 2, -m_rRectBox.Height / 2, m_rRectBox.Width, m_rRectBox.Height);
				// The view box is clipped to a box of the annotation rectangle's size centred on
				// the origin. For example, a 400 x 300 view box on a 200 x 100 annotation ends up
				// as -100, -50, 200, 100.
				m_r3DViewBox.Intersect(oMainBox);				
			}
			else
			{
				// Without a 3DB array, the view box is the annotation rectangle centred on the
				// origin.
				m_r3DViewBox = new BBRectangleF(	-m_rRectBox.Width / 2f, -m_rRectBox.Height / 2f, 
																	m_rRectBox.Width, m_rRectBox.Height);
			}
		}

		/// <summary>
		/// Defines the control points of the annotation.  
		/// </summary>
		/// <param name="pCPD">
		/// A class that holds the information for the annotation's control points dependent on the 
		/// annotations global position.
		/// </param>
		/// <param name="pResetAnchor">
		/// Indicates if the control point anchor should be reset.
		/// </param>
		internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
		{
			pCPD.DefineRectangularControlPoints(m_rRectBox, true, true, true);

			base.DefineControlPoints(pCPD, pResetAnchor);
		}

		/// <summary>
		/// Moves a locked control point of the annotation.
		/// </summary>
		/// <param name="pControlPoint"></param>
		/// <param name="pPoint"></param>
		public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
		{
			Edit();
			m_rRectBox = CalculateNewRectangle(pControlPoint, pPoint);
			Rebuild();
			m_oDoc.Documents.DoAnnotation3DUpdateView(this, false);
		}

		/// <summary>
		/// MicroStation wants to make all the 3D annotations the same size, but doesn't want to go to
		/// the default view on first render
		/// </summary>
		/// <param name="pPoint"></param>
		/// <param name="pMultiSelect"></param>
		/// <param name="pMoveGroupCenter"></param>
		public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
		{
			// The flag is raised only for the base move and cleared before the view update is
			// sent.
			m_bDontGoToDefaultView = true;
			base.MoveTo(pPoint, pMultiSelect, pMoveGroupCenter);
			m_bDontGoToDefaultView = false;
		
			m_oDoc.Documents.DoAnnotation3DUpdateView(this, false);
		}

		/// <summary>
		/// Creates the annotation draw info object that tells the renderer how to draw the annotation.
		/// </summary>
		/// <param name="pageInfo">Information for the page that the annotation is on.</param>
		/// <param name="pRenderer">The renderer that holds data used for drawing annotations.</param>
		/// <returns></returns>
		public override AnnotationDrawInfo GetAnnotationDrawInfo(PageDrawInfo pageInfo, IPDFGraphicsFactory pGraphicsFactory, IAnnotationRenderer pRenderer)
		{
			return new Annotation3DDrawInfo(this, pageInfo, pRenderer);
		}

		/// <summary>
		/// Gets the object that is responsible for rendering the Annotation with no
		/// AP Stream
		/// </summary>
		/// <returns></returns>
		public override Annotation.INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, IImageCache pImageCache, DradeZa.ILargeImageTracker pImageTracker)
		{
			return new NoApStreamRenderer3D(this);
		}

		/// <summary>
		/// Class that renders the Annotation if it has no appearance stream
		/// </summary>
		private class NoApStreamRenderer3D : INoApStreamRenderer
		{
			private Annotation3D m_oAnnotation3D;

			/// <summary>
			/// Scene 3D of the Annotation
			/// </summary>
			private Scene3D m_oScene
			{
				get
				{
					return m_oAnnotation3D.Scene;
				}
			}

			/// <summary>
			/// Contructor
			/// </summary>
			/// <param name="annot3D"></param>
			public NoApStreamRenderer3D(Annotation3D annot3D)
			{
				m_oAnnotation3D = annot3D;
			}

			/// <summary>
			/// Renders the Annotations
			/// </summary>
			public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
			{
				using (PDFGraphicsTypes.IPDFBrush oBrush = g.CreateBrush(m_oScene.RenderState.CurrentView.BackgroundColor))
				{
					g.FillRectangle(oBrush, 0, 0, Rect.Width, Rect.Height - 1);
				}
			}

			/// <summary>
			/// Gets the rect.
			/// </summary>
			public BBRectangleF Rect
			{
				get { return m_oAnnotation3D.Rect; }
			}
		}

		/// <summary>
		/// Ways to navigate the 3D model
		/// </summary>
		public enum BB3DNavigateType
		{
			Rotate = 0,
			Spin = 1,
			Pan = 2,
			Zoom = 3,
			Camera = 4,
			Select = 5,
			MakeUprightView = 6,
			None = 7,
		}

		public static bool SHOW_CLOSE_BUTTON = true;

		internal FormObject GetFormObject3DControl(Document pDestDoc, DocObject pParent)
        {
			// Snapshot pixels per point. Page units are 1/72 inch, so a resolution of 144 doubles
			// each dimension; a 200 x 100 point box then gives a 400 x 200 image.
			float fMultipliedBy3DModel = APreferences.Keg.SnapshotResolution / 72f;
			BBRectangleF r3DBigRect = m_rRectBox;
			r3DBigRect.Location = BBPointF.Empty;
			int iRotation = this.Page.Rotate;
			// On a page rotated a quarter turn, width and height are swapped so the image is
			// rendered in the orientation the viewer sees.
			if (iRotation == 90 || iRotation == 270)
			{
				r3DBigRect = PDFRectangle.FlipWH(r3DBigRect);
			}
			r3DBigRect.Height = r3DBigRect.Height * fMultipliedBy3DModel;
			r3DBigRect.Width = r3DBigRect.Width * fMultipliedBy3DModel;
			PDFBitmap oPDFBmp = m_oScene.GetImageStatic(r3DBigRect.Width, r3DBigRect.Height, false, true);
			PDFContentBuilder oAPContent = new PDFContentBuilder();
			oAPContent.Push();
			BBMatrix m = BBMatrix.Identity;
			// This maps the unit square of the image onto the rectangle inside the border. The
			// image is rotated by the page rotation about the square's centre (0.5, 0.5) so it
			// does not shift out of place.
			m.Translate(m_rRectBox.Left + m_fBorderWidth, m_rRectBox.Top + m_fBorderWidth);
			m.Scale(m_rRectBox.Width - (m_fBorderWidth * 2), m_rRectBox.Height - (m_fBorderWidth * 2));
			m.Translate(0.5f, 0.5f);
			m.Rotate(this.Page.Rotate);
			m.Translate(-0.5f, -0.5f);
			oAPContent.TransformMatrix(m.Elements[0], m.Elements[1], m.Elements[2], m.Elements[3], m.Elements[4], m.Elements[5]);
			oAPContent.Do(RES_KEY_XOBJECT_IMAGE);
			oAPContent.Pop();

			FormObject oFormObjectAP = new FormObject(pParent, new PDFRectangle(m_rRectBox));
			oFormObjectAP.SetContentStream(oAPContent);
			BBPointF pCenterPoint = GraphicUtil.FindCenter(m_rRectBox);
			// The transformation matrix will push the 3d model up into the big rectangle
			BBMatrix pUploadMatrix = BBMatrix.Identity;
			pUploadMatrix.Translate(m_rRectBox.Width/2,m_rRectBox.Height/2);
			pUploadMatrix.Rotate(0);
			pUploadMatrix.Translate(-pCenterPoint.X, -pCenterPoint.Y);
			PDFArray oMatrixArray = PDFArray.FromMatrix(pUploadMatrix);
			oFormObjectAP.PDFDict["Matrix"] = oMatrixArray;

			pDestDoc.Add(oFormObjectAP.PDFDict);
			this.Document.GetXRefItem(pDestDoc.AddImage(oFormObjectAP, oPDFBmp, RES_KEY_XOBJECT_IMAGE, ImageTypeEnum.Bitmap_PNG));
			return oFormObjectAP;
        }

		/// <param name="pU3DFileStream">The incoming stream can be null to no overwrite the model</param>
		/// <param name="pBoundingBox"></param>
		/// <returns></returns>
		public bool SetModelData(Stream pU3DFileStream, BBRectangleF pBoundingBox)
		{
			// Nothing can be done when there is neither a new model nor an existing one. A null
			// stream with an existing model keeps that model and only resets the box and markups.
			if (pU3DFileStream == null && m_oStream3D == null) return false;
			// get rid of the markup inside the annotation
			if (m_oStream3D !=null && m_oStream3D.Views.Count>0)
			{
				List<Annotation> oDeleteList = new List<Annotation>();
				List<View3D> oViews = new List<View3D>(m_oStream3D.Views);
				if (!oViews.Contains(m_oDefaultView3D))
				{
					oViews.Add(m_oDefaultView3D);
				}
				foreach (View3D oView3D in oViews)
				{
					if (oView3D.HasMarkups())
					{
						foreach (Annotation oAnnot in this.m_oPage.Annotations.AnnotationsWithRemote)
						{
							if (oAnnot is AnnotationMarkup)
							{
								if ((oAnnot as AnnotationMarkup).View3D == oView3D && !oDeleteList.Contains(oAnnot))
									oDeleteList.Add(oAnnot);
							}
						}
					}
				}
				foreach (Annotation oAnnotMarkup in oDeleteList)
				{
					m_oPage.Annotations.Delete(oAnnotMarkup, false);
                }
			}
            if (pU3DFileStream != null)
            {
                m_oStream3D = new Stream3D(this, pU3DFileStream);
                m_oDict[KEY_3DD] = m_oStream3D.PDFStream.PDFXRefPtr;
            }
			this.Scene.ClearScene();
			Edit();
			m_rRectBox = pBoundingBox;
			// The rectangle is held in user-unit-scaled space, so it is divided by UserUnit before
			// being written back to the dictionary.
			m_oDict[KEY_RECT] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(m_rRectBox, 1/UserUnit));
			m_r3DViewBox = new BBRectangleF(	-m_rRectBox.Width / 2f, -m_rRectBox.Height / 2f, 
																m_rRectBox.Width, m_rRectBox.Height);


			// Activation settings are created only when missing, so ParseData below always finds a
			// 3DA dictionary and existing settings are kept.
			if (!m_oDict.ContainsKey(KEY_3DA))
			{
				m_oDict[KEY_3DA] = Activation3D.CreateDefaultDict();
			}
			// This is re-parsed from the dictionary so the stream, default view, activation and
			// view box all reflect the edits above. The user-unit scale is applied because the
			// rectangle was stored unscaled.
			ParseData(false, true);
			DefineControlPoints(ControlPointData, true);
			Rebuild();
			return true;
		}

		/// <summary>
		/// Sets the new views and very carefully tries to keep the 
		/// ordering straight with the default view
		/// </summary>
		/// <param name="pReplaceViews"></param>
		/// <param name="pAddFileViews"></param>
		/// <param name="pHasFileViews"></param>
		/// <param name="pNewViews"></param>
		public bool SetModelViews(bool pReplaceViews, bool pAddFileViews, bool pHasFileViews,
									List<View3D> pNewViews)
		{
			Edit();
			m_oStream3D.SetViews(pReplaceViews, pNewViews);
			// they can add zero new views, as an example
			int iDefaultViewIndex = 0;
			if (!pAddFileViews || !pHasFileViews)
			{
				// find index of ISO view
				iDefaultViewIndex = m_oStream3D.GetView3DIndex(DradeZa.Properties.Resources.StrIso);
			}
			if (iDefaultViewIndex != -1)
			{
				m_oDict[KEY_3DV] = new PDFNumberInt(iDefaultViewIndex);
			}
			else
			{
				m_oDict[KEY_3DV] = new PDFNumberInt(0);
			}
			ParseData(false, true);
			DefineControlPoints(ControlPointData, true);
			Rebuild();
			return true;
		}

		/// <summary>
		/// Delete some views with no need to rebuild the 
		/// whole stream, only the array of views has to be recomposed
		/// </summary>
		/// <param name="pViews"></param>
		public void EditViews(List<View3D> pViews, int pDefaultIndex)
		{
			Edit();
			m_oStream3D.UpdateViewList(pViews);
			// An index of -1 means no default was chosen; 3DV is then set to the first view.
			if (pDefaultIndex != -1)
			{
				m_oDict[KEY_3DV] = new PDFNumberInt(pDefaultIndex);
			}
			else
			{
				m_oDict[KEY_3DV] = new PDFNumberInt(0);
			}
			ParseData(false, true);
			DefineControlPoints(ControlPointData, true);
			Rebuild();
		}

		/// <summary>
		/// Rebuilds the annotation data.  Implemented by extended classes that need to rebuild the dictionary
		/// after edits to the annotation.
		/// </summary>
		protected override void RebuildData()
		{
			// don't drag me back to the default view while I'm editing my model on a third party. ;)
			m_bDontGoToDefaultView = true;

			m_oDict[KEY_SUBTYPE] = new PDFName("3D");
			m_oDict[KEY_3DD] = m_oStream3D.PDFStream.PDFXRefPtr;
			// An empty appearance dictionary is set here, so any earlier snapshot appearance is
			// dropped on rebuild.
			m_oDict[KEY_AP] = new PDFDictionary();

			base.RebuildData();

			m_bDontGoToDefaultView = false;
		}

		/// <summary>
		/// Deletes the Annotation
		/// </summary>
		/// <param name="pWillReAdd">Indicates if you will be adding back into the same place in Page.Annotation array</param>
		internal override void Delete(bool pWillReAdd)
		{
			// get a list of the annotations to delete
			List<Annotation> oDeleteList = new List<Annotation>(Page.Annotations.AnnotationsWithRemote);
			foreach (Annotation oAnnot in oDeleteList)
			{
				if (oAnnot is AnnotationMarkup
					&& (oAnnot as AnnotationMarkup).InAnnotation3D(this))
				{
					m_oPage.Annotations.Delete(oAnnot, false);
				}
			}
			// Listeners are told the model is unloaded only on a real delete, not when the
			// annotation is being re-added in place.
			if (!pWillReAdd)
			{
                // notify that model is closing
                Document.Documents.DoAnnotation3DModelUnLoaded(this);
			}
			base.Delete(pWillReAdd);
		}

		/// <summary>
		/// Gets list of 3D views
		/// </summary>
		public List<View3D> Views
		{
			get
			{
				List<View3D> oRet;
				if (m_oStream3D != null)
				{
					oRet = new List<View3D>(m_oStream3D.Views);
				}
				else
				{
					oRet = new List<View3D>(0);
				}
				return oRet;
			}
		}

		/// <summary>
		/// Gets list of 3D views and the default view not on the list
		/// </summary>
		public List<View3D> ViewsWithDefault
		{
			get
			{
				List<View3D> oRet = new List<View3D>(m_oStream3D.Views);
				View3D oView3D = m_oStream3D.DefaultView;
				// The default view may live only in 3DV and not in the stream's list. In that case
				// it is placed first, so index 0 refers to it.
				if (m_oDefaultView3D != null && !oRet.Contains(m_oDefaultView3D))
				{
					oRet.Insert(0, m_oDefaultView3D);
				}
				return oRet;
			}
		}

		/// <summary>
		/// Gets the Default 3D view
		/// </summary>
		public View3D DefaultView
		{
			get
			{
				return m_oDefaultView3D;
			}
		}
		
		/// <summary>
		/// Finds a view by the Internal and External names
		/// </summary>
		/// <param name="pInternalName"></param>
		/// <param name="pExternalName"></param>
		/// <returns></returns>
		public View3D FindViewByName(string pInternalName, string pExternalName)
		{
			// The internal name is searched including the default view. The fallback search by
			// external name covers only the stream's views.
			View3D oView3D = ViewsWithDefault.Find(p => p.InternalName == pInternalName);
			if (oView3D == null)
			{
				oView3D = Views.Find(p => p.ExternalName == pExternalName);
			}
			return oView3D;
		}

		/// <summary>
		/// Check if External View3D name exists already externally
		/// </summary>
		/// <param name="pViewName"></param>
		/// <returns></returns>
		public bool CheckViewNameExists(string pViewName)
		{
			if (String.IsNullOrEmpty(pViewName)) return false;
			foreach (View3D oView3D in new List<View3D>(m_oStream3D.Views))
			{
				if (oView3D.ExternalName == pViewName)
				{
					return true;
				}
			}
			return false;
		}

		public int GetNextCloneIndex()
		{
			// Pre-increment, so the first index returned is 1.
			return ++m_iPartCloneIndex;
		}

		/// <summary>
		/// Gets the 3D view box
		/// </summary>
		public BBRectangleF ViewBox3D
		{
			get
			{
				return m_r3DViewBox;
			}
		}

		/// <summary>
		/// Gets new unique view name.
		/// </summary>
		/// <returns></returns>
		public string GetNewUniqueViewName()
		{
			return GetNewUniqueViewName(DradeZa.Properties.Resources.StrNewView);
		}
		/// <summary>
		/// The base name is tried first, then "name 1", "name 2" and so on until no view's external
		/// name matches. The loop variable is true while the candidate is already taken.
		/// </summary>
		public string GetNewUniqueViewName(string pViewName)
		{
			int iCount = 0;

			bool bUniqueName = true;

			string sNextNewName = pViewName;

			List<View3D> oViews = new List<View3D>(this.m_oStream3D.Views);

			while (bUniqueName == true)
			{
				bUniqueName = false;
				if (iCount > 0)
				{
					sNextNewName = pViewName + " " + iCount;
				}
				++iCount;
				foreach (View3D oView3D in oViews)
				{
					bUniqueName = oView3D.ExternalName == sNextNewName;
					if (bUniqueName) break;
				}
			}

			return sNextNewName;
		}

		public void ForceViewFlagsOn(View3D view3D)
		{
			view3D.HasBackground3D = true;
			view3D.HasLighting = true;
			view3D.HasRenderMode = true;

			view3D.HasViewNodes = true;
			view3D.HasCrossSection = true;
		}

		public void SetHasViewArrayReset(View3D view3D)
		{
			if (view3D.HasViewNodes)
			{
				view3D.HasViewArrayReset = true;
			}
		}

		public void AddNewView3D(View3D pView3D, bool pAddOnBuild)
		{
			// Subscribers see the new view before it is added (a collaboration session uploads it
			// and sets its remote ID).
			m_oDoc.Documents.DoAnnotation3DBeforeAddView(this, pView3D);
			// On remote documents that support this, a view without a remote ID is uploaded first;
			// if the upload fails, the view is not added. This call blocks until the upload
			// finishes.
			if (m_oDoc.IsRemote && this.m_oDoc.RemoteDocument.SupportsStudio3DFunctionality())
			{
				if (!pView3D.RemoteID.HasValue)
				{
					// we need to upload the new view as an independent thing
					// first, then we can add it to the document.
					if (!this.m_oDoc.RemoteDocument.UploadNewView3D(this, pView3D).ConfigureAwait(false).GetAwaiter().GetResult())
					{
						return;
					}
				}
			}
			if (m_oStream3D.AddView3D(pView3D, pAddOnBuild))
			{
				m_oDoc.Documents.DoAnnotation3DAddView(this, pView3D);
			}
		}

		/// <summary>
		/// Apply an independently uploaded and created view to this markup.
		/// This is only possible for v3dhttp restapi based documents.
		/// </summary>
		/// <param name="pView3D"></param>
		/// <param name="pAddOnBuild"></param>
		public void AddExistingView3D(View3D pView3D, bool pAddOnBuild)
		{
			if (m_oStream3D.AddView3D(pView3D, pAddOnBuild))
			{
				m_oDoc.Documents.DoAnnotation3DAddView(this, pView3D);
			}
		}

		public bool EditView3D(View3D pView3DReplace)
		{
			List<View3D> oViews = new List<View3D>(m_oStream3D.Views);
			int iViewIndex = -1;
			for (int i = 0; i < oViews.Count; i++)
			{
				if (oViews[i].InternalName == pView3DReplace.InternalName)
				{
					iViewIndex = i;
					break;
				}
			}
			// The null check comes after the loop has already read InternalName, so a null
			// argument throws there first.
			if (iViewIndex > -1 && pView3DReplace != null)
			{
				if (m_oStream3D.EditView3D(iViewIndex, pView3DReplace))
				{
					return true;
				}
			}
			return false;
		}

		public bool EditView3DName(string pViewInternalName)
		{
			List<View3D> oViews = new List<View3D>(m_oStream3D.Views);
			int iViewIndex = -1;
			for (int i = 0; i < oViews.Count; i++)
			{
				if (oViews[i].InternalName == pViewInternalName)
				{
					iViewIndex = i;
					break;
				}
			}
			if (iViewIndex > -1)
			{
				if (m_oStream3D.EditView3DName(iViewIndex))
				{
					m_oDoc.Documents.DoAnnotation3DEditView(this);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Check if view is the default view
		/// </summary>
		/// <param name="pViewInternalName"></param>
		/// <returns></returns>
		public bool IsDefaultView3D(string pViewInternalName)
		{
            return (m_oDefaultView3D.InternalName == pViewInternalName);
        }

		/// <summary>
		/// Removes a view, but not the ISO View
		/// </summary>
		/// <param name="pViewInternalName"></param>
		/// <returns></returns>
		public bool DeleteView3D(string pViewInternalName)
		{
			View3D oView3DFound = null;
            // The default view can never be deleted. Markups are removed only after the stream
            // confirms the view was deleted.
            if (m_oDefaultView3D.InternalName == pViewInternalName)
            {
                return false;
            }
			foreach (View3D view3D in new List<View3D>(m_oStream3D.Views))
			{
				if (view3D.InternalName == pViewInternalName)
				{
                    oView3DFound = view3D;
                    break;
				}
			}
			// delete the markup inside the view
			if (oView3DFound != null)
			{
				if (m_oStream3D.DeleteView3D(oView3DFound))
				{
					List<Annotation> oDeleteList = new List<Annotation>(this.Page.Annotations.AnnotationsWithRemote);
					foreach (Annotation oAnnot in oDeleteList)
					{
						if (oAnnot is AnnotationMarkup
							&& (oAnnot as AnnotationMarkup).InAnnotation3DViewByID(this, oView3DFound))
						{
							m_oPage.Annotations.Delete(oAnnot, false);
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Check if the Default View3D is in the list
		/// </summary>
		/// <returns></returns>
		public bool IsDefaultView3DInList()
		{
			bool bRet = false;
			View3D oView3D = null;
			foreach (View3D oView3DLoop in new List<View3D>(m_oStream3D.Views))
			{
				if (m_oDefaultView3D.InternalName == oView3DLoop.InternalName)
				{
					oView3D = oView3DLoop;
					break;
				}
			}
			// The view counts as in the list only when a view with the same internal name also
			// shares the same non-null object reference as the default.
			if (oView3D != null && oView3D.PDFXRefPtr != null
				&& oView3D.PDFXRefPtr == m_oDefaultView3D.PDFXRefPtr)
			{
				bRet = true;
			}
			return bRet;
		}

		/// <summary>
		/// Set to new default view
		/// </summary>
		/// <param name="pViewInternalName"></param>
		/// <returns></returns>
		public bool SetAsDefaultView(string pViewInternalName, PDFBitmap pPDFBmp)
		{
			int iViewIndex = -1;
			List<View3D> oViews = new List<View3D>(m_oStream3D.Views);
			for (int i = 0; i < oViews.Count; i++)
			{
				if (oViews[i].InternalName == pViewInternalName)
				{
					iViewIndex = i;
					break;
				}
			}
			if (iViewIndex > -1)
			{
				m_oDoc.Edit(m_oDict);
				// 3DV is stored as an index into the stream's views, and the cached default is
				// updated to match.
				m_oDict[KEY_3DV] = new PDFNumberInt(iViewIndex);
				m_oDefaultView3D = oViews[iViewIndex];
				this.BuildAPStream(pPDFBmp);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rebuild AP stream
		/// </summary>
		/// <param name="pPDFBmp"></param>
		private void BuildAPStream(PDFBitmap pPDFBmp)
		{
            // With no bitmap, the appearance stream is left unchanged.
            if (pPDFBmp == null) return;
			BBRectangleF rRect = m_rRectBox;
			// The appearance bounding box is grown by half the border width on each side so the
			// stroked border is not clipped.
			float fInflate = (m_fBorderWidth / 2f);
		    rRect.Inflate(fInflate, fInflate);
			bool bIsEmptyRect;
			FormObject oFormObjectAP = GetAppearanceStream(out bIsEmptyRect).FormObject;
			PDFContentBuilder oAPContent = new PDFContentBuilder();
			if (pPDFBmp != null)
			{
                this.Document.GetXRefItem(Document.AddImage(oFormObjectAP, pPDFBmp, RES_KEY_XOBJECT_IMAGE, ImageTypeEnum.Bitmap));
                oAPContent.Push();
                BBMatrix m = BBMatrix.Identity;
                m.Translate(m_rRectBox.Left + m_fBorderWidth, m_rRectBox.Top + m_fBorderWidth);
                m.Scale(m_rRectBox.Width - (m_fBorderWidth * 2), m_rRectBox.Height - (m_fBorderWidth * 2));
                m.Translate(0.5f, 0.5f);
                m.Rotate(this.Page.Rotate);
                m.Translate(-0.5f, -0.5f);
                oAPContent.TransformMatrix(m.Elements[0], m.Elements[1], m.Elements[2], m.Elements[3], m.Elements[4], m.Elements[5]);
                oAPContent.Do(RES_KEY_XOBJECT_IMAGE);
                oAPContent.Pop();
            }
			// Add the xObject to the AP stream and set the associated resource
			SetGroupFormObjects(oFormObjectAP, null, oAPContent, Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal, 1f, 1f,
				PDFArray.FromMatrix(BBMatrix.Identity), 
				bIsEmptyRect, false, rRect, "N");

		}

		/// <summary>
		/// Gets the view object from an index
		/// </summary>
		/// <param name="pIndex"></param>
		/// <returns></returns>
		internal View3D GetView3D(int pIndex)
		{
			List<View3D> oView3D = Views;
			// An out-of-range index, including a negative one, returns the default view instead of
			// throwing.
			return (oView3D != null && pIndex >= 0 && pIndex < oView3D.Count) ? oView3D[pIndex] : m_oDefaultView3D;
		}

		/// <param name="pPDFXRefPtr"></param>
		/// <returns></returns>
		internal View3D GetView3D(PDFXRefPtr pPDFXRefPtr)
		{
			// The default view is checked first because it may not appear in the stream's view
			// list.
			if (m_oDefaultView3D != null && m_oDefaultView3D.CheckPtr(pPDFXRefPtr))
			{
				return m_oDefaultView3D;
			}
			foreach (View3D oView3D in ViewsWithDefault)
			{
				if (oView3D.CheckPtr(pPDFXRefPtr))
				{
					return oView3D;
				}
			}
			return null;
		}

		/// <summary>
		/// Check the U3DPathName
		/// </summary>
		/// <param name="pU3DFile"></param>
		public void CheckViewU3DPath(U3DFile pU3DFile)
		{
			if (m_oDefaultView3D != null)
			{
				m_oDefaultView3D.CheckViewU3DPath(pU3DFile);
			}
		}

		/// <param name="pForceViewFlagsOn"></param>
		internal void SnapShotOfView(bool pForceViewFlagsOn)
		{
			View3D oView3D = m_oScene.RenderState.CurrentView;
			if (oView3D == null)
				oView3D = m_oDefaultView3D;
			// If the current scene state matches no stored view, a new uniquely named markup view
			// is created and made current. On remote documents the user name is added to the name,
			// and the view is not added on build.
			if (!m_oScene.InView(oView3D))
			{
				string sNewViewName = Properties.Resources.StrMarkupView;
				if (m_oDoc.IsRemote)
				{
					sNewViewName = sNewViewName + " " + m_oDoc.RemoteDocument.UserName;
				}
				oView3D = m_oScene.BuildNewView3D();
				oView3D.ExternalName = GetNewUniqueViewName(sNewViewName);
				SetHasViewArrayReset(oView3D);
				if (pForceViewFlagsOn == true)
				{
					ForceViewFlagsOn(oView3D);
				}
				AddNewView3D(oView3D, !m_oDoc.IsRemote);
				m_oScene.SetAsCurrentView(oView3D, false, true);
			}
			else if (oView3D.PDFXRefPtr == null)
			{
				if (!m_oStream3D.CovertViewToPtr(oView3D))
				{
					if (oView3D.InternalName == m_oDefaultView3D.InternalName)
					{
						if (m_oDict[KEY_3DV] is PDFDictionary)
						{
							this.m_oDoc.EditRemote(m_oDict);
							m_oDict[KEY_3DV] = oView3D.CovertViewToPtr();
						}
						else
						{
							m_oStream3D.CovertViewToPtrDefault(oView3D);
						}
					}
				}
			}
		}

		public string GetMD5()
		{
			if (m_oStream3D != null)
			{
				return m_oStream3D.GetMD5();
			}

			return null;
		}

		/// <param name="pView"></param>
		public void SetDefaultView(View3D pView)
		{
			m_oDefaultView3D = pView;
		}

		/// <param name="pSrcView"></param>
		/// <param name="pDestIndex"></param>
		public void MoveViewToIndex(View3D pSrcView, int pDestIndex)
		{
			m_oStream3D.EditView3DOrder(pSrcView, pDestIndex);
		}

		/// <summary>
		/// Used by the command playback code
		/// </summary>
		public void TransferScene3D(Annotation3D otherAnnot3D)
		{
			m_oScene = otherAnnot3D.m_oScene;
		}
	}
}
