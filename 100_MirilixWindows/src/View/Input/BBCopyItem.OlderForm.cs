using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Pens;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.Conversion;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DradeZa.PDFTypes;
using Mirilix.Revu.Document;

namespace Mirilix.Windows.View.Input {
	//NOTE: Copy and pasting annotations in BB creates a BBCopyItem.  If copying annotations on two different
	//      pages, two BBCopyItems are created with the two pages annotations. The annotations are not duplicates
	//      of the ones on the page. They are actually moved from the page and put into the BBCopyItem.  When
	//      pasted, they are painted on the page which then reparennts the annotation back onto the page.
	//      BBCopyItems hold the annotations, contributing resources, and store an offset from the origin of the
	//      page called a BB pixel location. This is the X and Y location of the start of the BBox of the committed
	//      the annotation.

	///<summary>
	/// A top level object who contains <see cref="BBCopyItemItem"/>s which contain all required information
	/// to clone and paste annotations to another page in Redline
	///</summary>
	/// <remarks>When pasting an item that has more than one annotation,
	/// all annotations in a <see cref="BBCopyItemItem"/> must be added before the next.  Some code relies on this
	/// behavior
	/// </remarks>

#nullable enable
	[Serializable]
	public class BBCopyItem {
		[NonSerialized] private BBCopyItemContext? _context;
		internal const string KEY_NAME = "Name";
		internal const string KEY_TYPE = "Type";
		internal const string KEY_RAW = "Raw";
		internal const string KEY_CHILD = "Child";
		internal const string KEY_RESOURCES = "Resources";
		internal const string KEY_ID = "ID";
		internal const string KEY_DATA = "Data";
		internal const string KEY_INDEX = "Index";
		internal const string KEY_SOURCE_X = "SourceX";
		internal const string KEY_SOURCE_Y = "SourceY";

		public const string NAME = "Mirilix.Windows.View.Input.BBCopyItem";

		public IPDFDragCutoutPoints? PDFDragCutoutPoints;

		private List<BBCopyItemItem> m_oCIIList;

		///<summary>
		///Returned Item name.
		///</summary>
		private string m_sName;

		/// <summary>
		/// A list of resource keys paired with data related to clipboard resources that can be pasted.
		/// </summary>
		private Dictionary<string, string> m_oGlobalResourceData;

		/// <summary>
		/// The translating offset for pasted annotations indicated by BB pixel dimensions.
		/// </summary>
		private PointF m_oOffset;

		/// <summary>
		/// Empty page and empty box give a zero offset, so SaveCopyItem later writes no SourceX or
		/// SourceY for this item.
		/// </summary>
		public BBCopyItem(BBCopyItemContext? cntxt = null) : this(null, BBRectangleF.Empty, cntxt) {
		}

		public BBCopyItem(Page? pPage, BBRectangleF pBoundingBox, BBCopyItemContext? cntxt = null) {
			_context = cntxt;
			m_oCIIList = new List<BBCopyItemItem>();
			m_sName = "CopyItem";
			m_oGlobalResourceData = new Dictionary<string, string>();
			// Stored as the unrotated source corner in PDF user space; GetOffset maps it back for
			// the rotation of the target page.
			m_oOffset = NormalizePoint(pPage, pBoundingBox).ToGDI();
		}

		/// <summary>
		/// A copy constructor that creates a new instance of the <see cref="BBCopyItem"/> from an existing BBCopyItem
		/// </summary>
		/// <param name="pItem">An existing BBCopyItem.</param>
		/// <param name="pCopyItemContext">The new context with which the copy item is to paste into.  If no context
		/// is given, this instance uses the context of the pItem being cloned</param>
		/// <remarks>Appending the Clone method will clone annotations, dialogs, and documents, essentially, replicate
		/// anotation<br/>*This should be used when pasting annotations to avoid memory alias</remarks>
		private BBCopyItem(BBCopyItem pItem, BBCopyItemContext? pCopyItemContext) {
			m_oCIIList = new List<BBCopyItemItem>();
			m_sName = pItem.Name;
			m_oOffset = pItem.m_oOffset;
			// A null context means the clone pastes into the same context as the source item.
			if (pCopyItemContext is null) {
				_context = pItem.Context;
			} else {
				_context = pCopyItemContext;
			}

			foreach (BBCopyItemItem oItem in pItem.m_oCIIList) {
				// Items are cloned against the context's page, so the clone's annotations never
				// share the source item's annotation objects.
				m_oCIIList.Add(oItem.Clone(this, _context.Page));
			}

			// The resource map is copied, not shared, so storing resources on the clone leaves the
			// source unchanged.
			if (pItem.m_oGlobalResourceData is null) {
				m_oGlobalResourceData = new Dictionary<string, string>();
			} else {
				m_oGlobalResourceData = new Dictionary<string, string>(pItem.m_oGlobalResourceData);
			}
		}

		public BBCopyItem(XElement pXel, BBCopyItemContext? cntxt = null) {
			m_oGlobalResourceData = new Dictionary<string, string>();
			_context = cntxt;
			m_oCIIList = new List<BBCopyItemItem>();
			{
				XElement? oXel = pXel.Element(KEY_NAME);
				// A missing Name element leaves the name null despite the non-nullable type.
				m_sName = oXel is null ? null! : oXel.Value;
			}

			float fXLoc;
			XElement? oXel1 = pXel.Element(KEY_SOURCE_X);
			// A missing SourceX or SourceY reads as 0, matching SaveCopyItem, which omits both
			// when the offset is empty.
			if (oXel1 is null) {
				fXLoc = 0.0f;
			} else {
				// Parsing uses PDFUtil.NFI, the same format SaveCopyItem writes with, so the value
				// does not depend on the machine culture.
				fXLoc = float.Parse(oXel1.Value, PDFUtil.NFI);
			}

			float fYLoc;
			XElement? oYel = pXel.Element(KEY_SOURCE_Y);
			if (oYel is null) {
				fYLoc = 0.0f;
			} else {
				fYLoc = float.Parse(oYel.Value, PDFUtil.NFI);
			}

			m_oOffset = new PointF(fXLoc, fYLoc);
			IEnumerable<XElement>? oResource = pXel.Elements(KEY_RESOURCES);
			if (oResource is not null) {
				foreach (XElement oLocalRsrc in oResource) {
					// A bad resource entry is reported and skipped, so one broken resource does
					// not stop the rest from loading.
					try {
						string? sID = oLocalRsrc.Element(KEY_ID)!.Value;
						string? sData = oLocalRsrc.Element(KEY_DATA)!.Value;

						// Both key and data are stored as zipped hex and must be decoded before
						// they reach GlobalPDFRes.
						sID = PDFUtil.ZippedHexStringToString(sID);
						sData = PDFUtil.ZippedHexStringToString(sData);
						// Resources load into the context store before any annotation is read, so
						// annotations that name them can resolve them.
						Context.GlobalPDFRes.Set(sID, sData);
					} catch (Exception exception) {
						PDFUtil.Report.Err(exception);
					}
				}
			}

			XmlDocument oXmlDoc = new XmlDocument();
			using (XmlReader oReader = pXel.CreateReader()) {
				oXmlDoc.Load(oReader);
			}
			XmlNode oNode = oXmlDoc.DocumentElement!;

			//Read the primary annotaion
			m_oCIIList.Add(new BBCopyItemItem(this, oNode));

			//Get the rest of the annotations (no specific type to load)
			XmlNodeList? oChildList = oNode.SelectNodes(KEY_CHILD);
			if (oChildList is not null) {
				foreach (XmlNode oChildILR in oChildList) {
					m_oCIIList.Add(new BBCopyItemItem(this, oChildILR));
				}
			}

			SortAnnotations();
		}

		public BBCopyItem(XmlNode pNode, BBCopyItemContext? cntxt = null) {
			m_oGlobalResourceData = new Dictionary<string, string>();
			_context = cntxt;
			m_oCIIList = new List<BBCopyItemItem>();
			{
				XmlNode? oXel = pNode.SelectSingleNode(KEY_NAME);
				m_sName = null!;
				if (oXel is not null) {
					if (oXel.FirstChild is not null) {
						m_sName = oXel.FirstChild.Value!;
					}
				}
			}

			float fXLoc;
			XmlNode? oXel1 = pNode.SelectSingleNode(KEY_SOURCE_X);
			if (oXel1 is null) {
				fXLoc = 0.0f;
			} else {
				fXLoc = float.Parse(oXel1.FirstChild!.Value!, PDFUtil.NFI);
			}

			float fYLoc;
			XmlNode? oYel = pNode.SelectSingleNode(KEY_SOURCE_Y);
			if (oYel is null) {
				fYLoc = 0.0f;
			} else {
				fYLoc = float.Parse(oYel.FirstChild!.Value!, PDFUtil.NFI);
			}

			m_oOffset = new PointF(fXLoc, fYLoc);
			XmlNodeList? oGlobalResources = pNode.SelectNodes(KEY_RESOURCES);
			if (oGlobalResources is not null) {
				// Each resource is added to the context store before the annotations below are
				// built.
				foreach (XmlNode oLocalRsrc in oGlobalResources) {
					try {
						string? sID = oLocalRsrc.SelectSingleNode(KEY_ID)!.FirstChild!.Value;
						string? sData = oLocalRsrc.SelectSingleNode(KEY_DATA)!.FirstChild!.Value;

						sID = PDFUtil.ZippedHexStringToString(sID);
						sData = PDFUtil.ZippedHexStringToString(sData);
						Context.GlobalPDFRes.Set(sID, sData);
					} catch (Exception exception) {
						PDFUtil.Report.Err(exception);
					}
				}
			}

			//Read the primary annotaion
			m_oCIIList.Add(new BBCopyItemItem(this, pNode));

			//Get the rest of the annotations (no specific type to load)
			XmlNodeList? oChildList = pNode.SelectNodes(KEY_CHILD);
			if (oChildList is not null) {
				foreach (XmlNode oChildILR in oChildList) {
					m_oCIIList.Add(new BBCopyItemItem(this, oChildILR));
				}
			}

			// Sorting by Index restores paste order; items in one BBCopyItemItem must be added
			// before the next.
			SortAnnotations();
		}

		public BBCopyItemContext Context {
			// With no context set, the shared default context is used, so callers never see null
			// here.
			get => _context ?? BBCopyItemContext.Default;
			set => _context = value;
		}

		/// <summary>
		/// Creates a new instance from an existing BBCopyItem
		/// </summary>
		/// <returns>Clone.</returns>
		public BBCopyItem Clone() {
			return new BBCopyItem(this, null);
		}

		public BBCopyItem CloneMove(BBCopyItemContext pCopyItemContext) {
			return new BBCopyItem(this, pCopyItemContext);
		}

		public void CheckAnnotation() {
			foreach (BBCopyItemItem bbCopyItemItem in m_oCIIList) {
				bbCopyItemItem.CheckAnnotation(this);
			}
		}

#pragma warning disable 612, 618
		/// <summary>
		/// Returns the corner of the box nearest the PDF origin as it lies in the unrotated page.
		/// At 0 degrees, box X=10, Y=20 on an 800-high page gives (10, 780).
		/// </summary>
		private BBPointF NormalizePoint(Page? pPage, BBRectangleF pBoundingBox) {
			// A page with a box whose location and size are both empty gives an empty point, so no
			// offset is stored.
			if (pPage is not null && (!pBoundingBox.Location.IsEmpty || !pBoundingBox.Size.IsEmpty)) {
				// Rotation values other than 90, 180 and 270 fall to the 0 degree case.
				switch (pPage.Rotate % 360) {
					case 90:
						return new BBPointF(pBoundingBox.Y, (pBoundingBox.X + pBoundingBox.Width));
					case 180:
						return new BBPointF((pPage.Width - pBoundingBox.X - pBoundingBox.Width), (pBoundingBox.Y + pBoundingBox.Height));
					case 270:
						return new BBPointF((pPage.Width - pBoundingBox.Y - pBoundingBox.Height), (pPage.Height - pBoundingBox.X));
					case 0:
					default:
						return new BBPointF(pBoundingBox.X, (pPage.Height - pBoundingBox.Y));
				}
			}

			return BBPointF.Empty;
		}
#pragma warning restore 612, 618

		/// <summary>
		/// Maps the stored offset into the given page's rotation. At 0 degrees, offset (10, 780) on
		/// an 800-high page gives (10, 20), reversing NormalizePoint.
		/// </summary>
		public BBPointF GetOffset(Page pPage) {
			switch (pPage.Rotate % 360) {
				case 90:
					return new BBPointF(m_oOffset.Y, m_oOffset.X);
				case 180:
					return new BBPointF((pPage.Width - m_oOffset.X), m_oOffset.Y);
				case 270:
					return new BBPointF((pPage.Height - m_oOffset.Y), (pPage.Width - m_oOffset.X));
				case 0:
				default:
					return new BBPointF(m_oOffset.X, (pPage.Height - m_oOffset.Y));
			}
		}

		///<summary>
		///Item name.
		///</summary>
		public string Name {
			set => m_sName = value;
			get => m_sName;
		}

		public bool Editable {
			set {
				foreach (BBCopyItemItem oItem in m_oCIIList) {
					oItem.Annotation.Editable = value;
				}
			}
		}

		public void StoreGlobalResources() {
			foreach (string sKey in GlobalResList) {
				string? sData = null;
				// Only keys that the context store actually holds are kept; keys it lacks are
				// skipped.
				if (Context.GlobalPDFRes.Get(sKey, out sData)) {
					m_oGlobalResourceData[sKey] = sData!;
				}
			}
		}

		/// <summary>
		/// Gets the primary annotation
		/// </summary>
		public Annotation? PrimaryAnnotation {
			// A grouped parent wins over list order; without one, the first item stands as
			// primary.
			get {
				//Get the primary annotaion
				foreach (var oItem in m_oCIIList) {
					if (oItem.Annotation.IsGroupedParent) {
						return oItem.Annotation;
					}
				}
				if (m_oCIIList.Count > 0) {
					return m_oCIIList[0].Annotation;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns a list of the annotations held by this BBCopyItem, with grouped parent markups placed first.
		/// </summary>
		public List<Annotation> Annotations {
			get {
				List<Annotation> oLst = new List<Annotation>();
				foreach (BBCopyItemItem oItm in m_oCIIList) {
					if (oItm.Annotation is AnnotationMarkup oAnnot && oAnnot.IsGroupedParent) {
						// Each grouped parent moves to the front, so with several parents the last
						// one found comes first.
						oLst.Insert(0, oAnnot);
					} else {
						oLst.Add(oItm.Annotation!);
					}
				}

				return oLst;
			}
		}

		public void Delete() {
			foreach (BBCopyItemItem oItem in m_oCIIList) {
				oItem.Delete();
			}
			// Dropping the context makes later calls fall back to the default context.
			_context = null;
		}

		/// <summary>
		/// Saves the CopyItem (and thus, its annotation and resources) in the format following:
		/// <br/>
		/// <br/>BBCopyItem
		/// <br/>&lt;Name&gt;name of BBCopyItem&lt;/Name&gt;
		/// <br/>&lt;SourceX&gt;2.0&lt;/SourceX&gt;
		/// <br/>&lt;SourceY&gt;3.0&lt;/SourceY&gt;
		/// <br/>&lt;Resources&gt;blob resources&lt;/Resources&gt;
		/// <br/>&lt;BBCopyItemItem&gt;main annotation information&lt;/BBCopyItemItem&gt;
		/// <br/>&lt;Child&gt;&lt;BBCopyItemItem&gt;child annotation information&lt;/BBCopyItemItem&gt;&lt;/Child&gt;
		/// </summary>
		/// <param name="pXmlTextWriter">Xml writer.</param>
		public void SaveCopyItem(XmlTextWriter pXmlTextWriter) {
			// An empty item writes nothing, not even its name, and reading that back would fail on
			// the missing primary item.
			if (m_oCIIList.Count > 0) {
				List<string> oGlobalRsrcListX = GlobalResList;
				if (oGlobalRsrcListX is not null) {
					foreach (string oGlobalRsrcKeyX in oGlobalRsrcListX) {
						string? sData = null;
						if (Context.GlobalPDFRes.Get(oGlobalRsrcKeyX, out sData)) {
							// Resources are written first so the loading constructors can place
							// them in the store before building annotations.
							pXmlTextWriter.WriteStartElement(KEY_RESOURCES);
							pXmlTextWriter.WriteElementString(KEY_ID, PDFUtil.StringToZippedHexString(oGlobalRsrcKeyX));
							pXmlTextWriter.WriteElementString(KEY_DATA, PDFUtil.StringToZippedHexString(sData!));
							pXmlTextWriter.WriteEndElement();
						}
					}
				}

				BBCopyItemItem bbCopyItemItem = m_oCIIList[0];
				pXmlTextWriter.WriteElementString(KEY_NAME, m_sName);
				// An empty offset is left out; the loaders then read 0 for both coordinates.
				if (!m_oOffset.IsEmpty) {
					pXmlTextWriter.WriteElementString(KEY_SOURCE_X, m_oOffset.X.ToString(PDFUtil.NFI));
					pXmlTextWriter.WriteElementString(KEY_SOURCE_Y, m_oOffset.Y.ToString(PDFUtil.NFI));
				}

				// Item 0 is written directly into the current element and the rest inside Child
				// elements; the XmlNode constructor depends on this layout.
				bbCopyItemItem.Save(pXmlTextWriter);
				for (int pI = 1; pI < m_oCIIList.Count; pI++) {
					pXmlTextWriter.WriteStartElement(KEY_CHILD);
					m_oCIIList[pI].Save(pXmlTextWriter);
					pXmlTextWriter.WriteEndElement();
				}
			}
		}

		public List<string> GlobalResList {
			get {
				List<string> oList = new List<string>();
				foreach (BBCopyItemItem oItem in m_oCIIList) {
					// Keys are not de-duplicated; items sharing a resource list it more than once.
					oList.AddRange(oItem.GlobalResList);
				}

				return oList;
			}
		}

		/// <summary>
		/// The bounding box of all annotations, calculated through the boundarixes of the points.
		/// </summary>
		public BBRectangleF BBox {
			get {
				if (m_oCIIList.Count == 0) {
					return BBRectangleF.Empty;
				}

				// Starting from the first item's box, not Empty, keeps the origin out of the
				// union.
				BBRectangleF oRect = m_oCIIList[0].BBox;
				foreach (BBCopyItemItem oItem in m_oCIIList) {
					oRect = BBRectangleF.Union(oRect, oItem.BBox);
				}

				return oRect;
			}
		}

		/// <summary>
		/// The final bounding box of all annotations, calculated from individual control points, to produce a
		/// smaller bounding box than BBox generally.
		/// </summary>
		internal BBRectangleF FindBoundingBoxControlPoints() {
			if (m_oCIIList.Count == 0) {
				return BBRectangleF.Empty;
			}

			return Annotation.FindBoundingBoxControlPoints(GetAnnotations(), false, false);
		}

		private List<Annotation> GetAnnotations() {
			List<Annotation> oLst = new List<Annotation>();
			foreach (BBCopyItemItem oItm in m_oCIIList) {
				oLst.Add(oItm.Annotation!);
			}

			return oLst;
		}

		public void AddItem(Annotation? pAnnotation, BBRectangleF pBoundingBox) {
			if (pAnnotation is not null) {
				m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox));
			}
		}

		public void AddItem(Annotation? pAnnotation, int pSelectedCutoutIndex) {
			if (pAnnotation is not null) {
				m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pSelectedCutoutIndex));
			}
		}

		public void AddItem(Annotation? pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs) {
			if (pAnnotation is not null) {
				m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox, pGetDataFlgs));
			}
		}

		public void AddItem(AnnotationWidget? pAnnotation, BBRectangleF pBoundingBox) {
			if (pAnnotation is not null) {
				m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox));
			}
		}

		public void SortAnnotations() {
			if (m_oCIIList.Count > 1) {
				m_oCIIList.Sort(CIIListComparison);
			}
		}

		/// <summary>
		/// Returning -1 for a null item is not symmetric, so where nulls land in the sorted list is
		/// not defined.
		/// </summary>
		private int CIIListComparison(BBCopyItemItem p1, BBCopyItemItem p2) {
			if (p1 is not null && p2 is not null) {
				return p1.Index.CompareTo(p2.Index);
			}

			return -1;
		}

		///<summary>
		///Pastes item to page. The version of paste called within the code.  Do not call this overload, unless necessary, as it will
		///create unresponsive UI:
		///<br/>
		///<br/>pPage - Page to paste to.
		///<br/>pPoint - Pixel coords, translated by the offset (see this[rb:Mirilix.Windows.View.Input.BBCopyItem].GetOffset),
		///               where to paste to.  Coords are internally translated by -1 in the PDF user space,
		///               where  3 equals 2 in PDF user space.  Values less the 3 will return erroneous results.
		///<br/>pSelect - Select pasted item.
		///<br/>pSilent - Do not generate undo history.
		/// <br/>pSupplementalProcessor - Additional annotation processor that can be ran duringthe paste operation, and before the completing
		/// of the paste operation.  Useful for performing tasks in a single paste operation.
		/// <br/>pTransaction - <see langword="true"/> if the pasting will generate a transaction containing undo history.
		/// <br/>pTransactionText - The description of the undo history.  Incorrect unicode characters cause stability crashes.
		/// <br/>transImageName - The image within the Revu Icons resource that the history item will display
		/// <br/>Returns:<br/>True if point translation succeeds and paste operation successful.
		///</summary>
		///<param name="pNewAnnots">List of annotations representing all annotations (pasted and child) that were added to the document.</param>
		public bool PasteItem(Page? pPage, DocumentContext pDocumentContext, BBPointF pPoint, bool pSelect, bool pSilent, out List<Annotation> pNewAnnots) {
			return PasteItem(pPage, pDocumentContext, pPoint, true, CoreLoc.Translated.StrPaste, null, pSelect, pSilent, null, out pNewAnnots);
		}

		///<summary>
		///Pastes item to page. The overall version of paste.  Do not call this overload, unless necessary, as it will
		///create unresponsive UI:
		///<br/>
		///<br/>pPage - Page to paste to.
		///<br/>pPoint - Pixel coords, translated by the offset (see this[rb:Mirilix.Windows.View.Input.BBCopyItem].GetOffset),
		///               where to paste to.  Coords are internally translated by -1 in the PDF user space,
		///               where  3 equals 2 in PDF user space.  Values less the 3 will return erroneous results.
		///<br/>pSelect - Select pasted item.
		///<br/>pSilent - Do not generate undo history.
		/// <br/>pSupplementalProcessor - Additional annotation processor that can be ran duringthe paste operation, and before the completing
		/// of the paste operation.  Useful for performing tasks in a single paste operation.
		/// <br/>pTransaction - <see langword="true"/> if the pasting will generate a transaction containing undo history.
		/// <br/>pTransactionText - The description of the undo history.  Incorrect unicode characters cause stability crashes.
		/// <br/>transImageName - The image within the Revu Icons resource that the history item will display
		/// <br/>Returns:<br/>True if point translation succeeds and paste operation successful.
		///</summary>
		///<param name="pNewAnnots">List of annotations representing all annotations (pasted and child) that were added to the document.</param>
		public bool PasteItem(Page? pPage, DocumentContext pDocumentContext, BBPointF pPoint, bool pTransaction, string pTransactionText, string? transImageName, bool pSelect, bool pSilent, HandlerAnnotationList? pSupplementalProcessor,
			out List<Annotation> pNewAnnots) {
			// The value returned is the flag from the last item pasted; it stays true only when
			// the list is empty or the page is null.
			bool pParentOnly = true;
			pNewAnnots = new List<Annotation>();
			if (pPage is null || m_oCIIList.Count == 0) {
				return false;
			}
			//Load the global resources if they are not.
			if (!Context.IsGlobalContext) {
				StoreGlobalResources();
			}

			var oDoc = pPage.Document;

			bool bSimulateMouseMove = false;

			InputManager? oInputManager = Redline.Core?.InputManager;
			try {
				PagePosition? oPosition = pDocumentContext?.GetPagePosition();
				if (pTransaction) {
					Redline.Core.BatchAnnotationManager.Begin(oDoc, pTransactionText, pSilent, oPosition);
				}

				// Local resources are copied into the target document's store before any item
				// pastes, so pasted annotations can resolve them.
				if (m_oCIIList[0].Annotation is null || !Context.IsGlobalContext) {
					//Go through the items in order and paste (setting the resource and adding the annotation)
					var oResourceLst = new List<string>(m_oGlobalResourceData.Keys);
					foreach (string sKey in oResourceLst) {
						oDoc.Documents.GlobalPDFRes.Set(sKey, m_oGlobalResourceData[sKey]);
					}
				}

				foreach (BBCopyItemItem oItem in m_oCIIList) {

					oItem.PDFDragCutoutPoints = PDFDragCutoutPoints;
					var oNewAnnotsLocal = oItem.Paste(pPage, pPoint, out pParentOnly);
					List<Annotation> deletedAnnots = new List<Annotation>();

					//Do not paste over 3D annotations when 3D markup views are disabled for the remote document
					if ((pPage.Document.RemoteDocument != null) && (!pPage.Document.RemoteDocument.Enable3DMarkupViews)) {
						var oAnnots = pPage.Annotations.AnnotationsWithRemote.ToList();
						foreach (var pAnnot in oAnnots) {
							if (pAnnot is Annotation3D) {
								foreach (var pNewAnnot in oNewAnnotsLocal) {
									//If the annotation being pasted fits under the 3D annotation,
									//undo the transaction before it gets deleted
									if (pAnnot.Rect.IntersectsWith(pNewAnnot.Rect)) {
										// The batch is cancelled before the delete and begun again
										// after it, so the delete itself does not enter the undo
										// history.
										if (pTransaction) {
											Redline.Core.BatchAnnotationManager.Cancel(oDoc);
										}
										deletedAnnots.Add(pNewAnnot);
										pPage.Annotations.Delete(pNewAnnot, false);
										if (pTransaction) {
											Redline.Core.BatchAnnotationManager.Begin(oDoc, pTransactionText, pSilent, oPosition);
										}
										break;
									}
								}
							}
						}
					}

					// Annotations deleted for an overlap are left out of the reported ones.
					if (oNewAnnotsLocal.Any()) {
						pNewAnnots.AddRange(oNewAnnotsLocal.Except(deletedAnnots).ToArray());
					}
				}

				// Group and reply links are resolved only after every item is pasted, since
				// parents and children may come from different items.
				AnnotationMarkup.ResolveTempGroupAndReplyStructure(pNewAnnots);

				foreach (var pNewAnnot in pNewAnnots) {
					if (pNewAnnot is AnnotationMeasureCount) {
						pNewAnnot.ProcessBSIColumns();
					}
				}

				// The extra processor runs inside the batch, so its changes share the paste's undo
				// entry.
				pSupplementalProcessor?.Invoke(pNewAnnots);

				if (pDocumentContext is not null) {
					pDocumentContext.ActiveAnnotation = null;
				}

				if (pSelect) {
					// If the current interaction cannot select annotations, the tool is reset
					// unless the first pasted annotation is a widget, and a mouse move is
					// simulated after the batch ends.
					if (!oInputManager.CurrentInteraction.AllowAnnotationSelection) {
						if (pNewAnnots.Count <= 0 || pNewAnnots[0] is not AnnotationWidget) {
							oInputManager.SetDefaultInteraction();
						}

						bSimulateMouseMove = true;
					}
				}
			} finally {
				// The batch always ends, even on error, so a begun transaction is never left open.
				if (pTransaction) {
					bool bCurrentStickyValue = oInputManager.TempStickyInteractionMode;
					// Without selection, the interaction is held sticky while the batch ends and
					// its previous value is restored afterward.
					if (!pSelect) {
						oInputManager.TempStickyInteractionMode = true;
					}
					if (transImageName != null) {
						Redline.Core.BatchAnnotationManager.End(oDoc, pTransactionText, transImageName);
					} else {
						Redline.Core.BatchAnnotationManager.End(oDoc);
					}
					if (!pSelect) {
						oInputManager.TempStickyInteractionMode = bCurrentStickyValue;
					}
				}
			}

			// Selection happens after the batch closes, so it is not part of the undo entry.
			if (pSelect && pDocumentContext is not null) {
				pDocumentContext.SelectAnnotations(pNewAnnots);
			}

			if (pDocumentContext is not null && pDocumentContext == Redline.Core.ActiveDocumentContext) {
				Redline.Core.Documents.DoAnnotationPaste(pNewAnnots);
			}

			if (bSimulateMouseMove) {
				oInputManager.SimulateMouseMove();
			}

			return pParentOnly;

		}

		public List<BBCopyItemItem> CopyItemItems => m_oCIIList;

		public void Draw(RenderService pRenderService, APDFGraphics pGraphics, float pScale, float pBaseScale) {
			foreach (BBCopyItemItem oItem in m_oCIIList) {
				oItem.Draw(pRenderService, pGraphics, pScale, pBaseScale);
			}
		}

		public Bitmap CreateThumbnail(RenderService pRenderService, Size pSize, BBColor pBackColor, float pOffset) {
			//Compute the scaling factor
			BBRectangleF oBox = BBox;
			float fWidth = oBox.Width;
			float fHeight = oBox.Height;
			// A zero width or height is treated as 1 so the scale never divides by zero; a line
			// thumbnail still gets a finite scale.
			if (fWidth == 0) {
				fWidth = 1;
			}

			if (fHeight == 0) {
				fHeight = 1;
			}

			float fScaleWidth = (pSize.Width - pOffset) / fWidth;
			float fScaleHeight = (pSize.Height - pOffset) / fHeight;

			// The smaller scale keeps the whole box inside the bitmap less pOffset. A 100 by 50
			// box in a 64 by 64 bitmap with offset 4 gives scale 0.6.
			float scale = (fScaleWidth > fScaleHeight) ? fScaleHeight : fScaleWidth;
			float fScaledWidth = fWidth * scale;
			float fScaledHeight = fHeight * scale;

			var oBitmap = new Bitmap(pSize.Width, pSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			oBitmap.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), g => {
				g.Clear(pBackColor);
				g.SmoothingMode = PDFSmoothingMode.HighQuality;
				g.InitializeClip();

				// The scaled box is centered, Y is flipped because PDF Y grows upward, then the
				// box's lower corner is moved to the origin.
				g.TranslateTransform((pSize.Width - fScaledWidth) / 2, (pSize.Height - fScaledHeight) / 2);
				g.ScaleTransform(scale, -scale);      // Flip Y
				g.TranslateTransform(-oBox.X, -fHeight - oBox.Y);

				Draw(pRenderService, g, scale, Redline.BaseScaleX);
			});

			return oBitmap;
		}

		/// <summary>
		/// Comparse all annotations against the given BBCopyItem.  The order of the annotations,
		/// as well as other properties, beyond raw data is checked.  Type, Nested annotations,
		/// and raw bytes are among the checked properties.  The scaling to be manipulated, are not checked by this
		/// method
		///
		/// In other words, if two otherwise identical annotations have a difference in order, this method will
		/// return false.
		/// </summary>
		/// <param name="bBCopyItem">The BBCopyItem to compare against.</param>
		/// <returns><see langword="true"/> if annotations contained within match.</returns>
		public bool CompareData(BBCopyItem bBCopyItem) {
			if (m_oCIIList.Count != bBCopyItem.m_oCIIList.Count) {
				return false;
			}

			// Each item only has to match some item in the other list, so a repeated item on one
			// side can match a single item on the other.
			for (int i = 0; i < m_oCIIList.Count; i++) {
				bool added = false;
				for (int j = 0; j < bBCopyItem.m_oCIIList.Count; j++) {
					if (m_oCIIList[i].CompareData(bBCopyItem.m_oCIIList[j])) {
						added = true;
					}
				}

				if (!added) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Loosely compares all annotations against the given BBCopyItem.
		/// All fields within the annotations except for <see cref="AnnotationProperties"/> are compared
		/// Unlike <see cref="CompareData(BBCopyItem)"/> all properties are checked, without
		/// discrimination of what could be considered "private" or not
		/// </summary>
		/// <param name="bBCopyItem">The BBCopyItem to compare against.</param>
		/// <returns><see langword="true"/> if data contained within match.</returns>
		/// <remarks>If precise raw data equality comparison is needed, use <see cref="CompareData(BBCopyItem)"/></remarks>
		public bool CompareDataProperties(BBCopyItem bBCopyItem) {
			if (m_oCIIList.Count != bBCopyItem.m_oCIIList.Count) {
				return false;
			}

			for (int i = 0; i < m_oCIIList.Count; i++) {
				bool added = false;
				for (int j = 0; j < bBCopyItem.m_oCIIList.Count; j++) {
					if (m_oCIIList[i].CompareDataProperties(bBCopyItem.m_oCIIList[j])) {
						added = true;
					}
				}

				if (!added) {
					return false;
				}
			}
			return true;
		}

		public long ComputeSize() {
			int cntGlobalRsrcs = (m_oGlobalResourceData is not null) ? m_oGlobalResourceData.Count : 0;
			long nSize = 0;

			foreach (BBCopyItemItem oItem in m_oCIIList) {
				// Items count their own resources only when this item holds no global resource
				// data, so resource sizes are not counted twice.
				nSize += oItem.ComputeSize(cntGlobalRsrcs == 0);
			}

			if (cntGlobalRsrcs > 0) {
				foreach (string sKey in m_oGlobalResourceData.Keys) {
					// Resource data is counted by string length in characters, not in bytes.
					nSize += m_oGlobalResourceData[sKey].Length;
				}
			}

			return nSize;
		}
	}

#nullable restore
}
