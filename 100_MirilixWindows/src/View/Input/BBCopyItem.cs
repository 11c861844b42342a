/*
 * Holds a copied set of annotations as an ordered list of BBCopyItemItem entries, together with a
 * name, a source offset and a snapshot of global PDF resources. It can be built empty, from a page
 * and bounding box, or loaded from an XElement, XmlNode or ToolSetItem. The loaders write each
 * resource entry into the context's GlobalPDFRes, add the whole element as the first item and each
 * "Child" element as a further item, then sort the items by Index. SaveCopyItem writes the same
 * layout back, and PasteItem replays the items onto a page inside an optional batch transaction.
 * CheckIntegrity and RepairIntegrity test and rebuild the group structure of the held annotations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using SelviDex.Toolchest;
using Mirilix.Windows.ViewModel.Core.Services;

namespace Mirilix.Windows.View.Input;

[Serializable]
public class BBCopyItem
{
	/// <summary>
	/// Element names of the XML layout; the loaders and SaveCopyItem below spell these strings as
	/// literals, so renaming one here does not change the format.
	/// </summary>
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

	/// <summary>
	/// Handed to every item just before that item pastes.
	/// </summary>
	public IPDFDragCutoutPoints PDFDragCutoutPoints;

	/// <summary>
	/// The first entry is the root: SaveCopyItem writes it bare and every later entry inside a
	/// Child element. The loaders re-sort the list by Index; AddItem only appends.
	/// </summary>
	private List<BBCopyItemItem> m_oCIIList;

	private string m_sName;

	/// <summary>
	/// Resource id to data, captured by StoreGlobalResources and copied into the target document's
	/// GlobalPDFRes on paste. SaveCopyItem does not read it; it reads Context.GlobalPDFRes instead.
	/// </summary>
	private Dictionary<string, string> m_oGlobalResourceData;

	/// <summary>
	/// Source anchor, taken from NormalizePoint or from SourceX/SourceY on load. It is Empty when
	/// there was no page, and SaveCopyItem then omits it.
	/// </summary>
	private PointF m_oOffset;

	/// <summary>
	/// Not serialized, so after deserialization it is null and Context returns
	/// BBCopyItemContext.Default until a value is assigned.
	/// </summary>
	[NonSerialized]
	private BBCopyItemContext _context;

	public BBCopyItemContext Context
	{
		get
		{
			return _context ?? BBCopyItemContext.Default;
		}
		set
		{
			_context = value;
		}
	}

	/// <summary>
	/// With no page, NormalizePoint returns Empty, so the offset is (0,0).
	/// </summary>
	public BBCopyItem(BBCopyItemContext cntxt = null)
		: this(null, BBRectangleF.Empty, cntxt)
	{
	}

	public BBCopyItem(Page pPage, BBRectangleF pBoundingBox, BBCopyItemContext cntxt = null)
	{
		_context = cntxt;
		m_oCIIList = new List<BBCopyItemItem>();
		m_sName = "CopyItem";
		m_oGlobalResourceData = new Dictionary<string, string>();
		m_oOffset = NormalizePoint(pPage, pBoundingBox).ToGDI();
	}

	/// <summary>
	/// Copy constructor behind Clone and CloneMove. Items are cloned with the new instance as owner
	/// and the chosen context's page, and the resource snapshot gets its own dictionary, so adding
	/// keys to one copy does not affect the other.
	/// </summary>
	private BBCopyItem(BBCopyItem pItem, BBCopyItemContext pCopyItemContext)
	{
		m_oCIIList = new List<BBCopyItemItem>();
		m_sName = pItem.Name;
		m_oOffset = pItem.m_oOffset;
		// A null context keeps the source's effective context, which is Default if the source had
		// none.
		if (pCopyItemContext == null)
		{
			_context = pItem.Context;
		}
		else
		{
			_context = pCopyItemContext;
		}
		foreach (BBCopyItemItem item in pItem.m_oCIIList)
		{
			m_oCIIList.Add(item.Clone(this, _context.Page));
		}
		if (pItem.m_oGlobalResourceData == null)
		{
			m_oGlobalResourceData = new Dictionary<string, string>();
		}
		else
		{
			m_oGlobalResourceData = new Dictionary<string, string>(pItem.m_oGlobalResourceData);
		}
	}

	public BBCopyItem(XElement pXel, BBCopyItemContext cntxt = null)
	{
		m_oGlobalResourceData = new Dictionary<string, string>();
		_context = cntxt;
		m_oCIIList = new List<BBCopyItemItem>();
		XElement xElement = pXel.Element("Name");
		m_sName = xElement?.Value;
		xElement = pXel.Element("SourceX");
		// A missing SourceX or SourceY counts as 0; values are parsed with PDFUtil.NFI, so they
		// must use its number format.
		float x = ((xElement != null) ? float.Parse(xElement.Value, PDFUtil.NFI) : 0f);
		xElement = pXel.Element("SourceY");
		float y = ((xElement != null) ? float.Parse(xElement.Value, PDFUtil.NFI) : 0f);
		m_oOffset = new PointF(x, y);
		IEnumerable<XElement> enumerable = pXel.Elements("Resources");
		if (enumerable == null)
		{
			return;
		}
		foreach (XElement item in enumerable)
		{
			// Each Resources entry is handled on its own: one lacking ID or Data is reported and
			// skipped, and loading continues.
			try
			{
				string pID = PDFUtil.ZippedHexStringToString(item.Element("ID").Value);
				string data = PDFUtil.ZippedHexStringToString(item.Element("Data").Value);
				Context.GlobalPDFRes.Set(pID, data);
			}
			catch (Exception pEx)
			{
				PDFUtil.Report.Err(pEx);
			}
		}
		// BBCopyItemItem reads XmlNode, so the element is reloaded as an XmlDocument. Its document
		// element is pXel itself, which becomes the first item, and only its direct Child elements
		// become further items.
		XmlDocument xmlDocument = new XmlDocument();
		using (XmlReader xmlReader = pXel.CreateReader())
		{
			xmlDocument.Load(xmlReader);
		}
		XmlNode xmlNode = xmlDocument.DocumentElement;
		m_oCIIList.Add(new BBCopyItemItem(this, xmlNode));
		foreach (XmlNode childNode in xmlNode.SelectNodes("Child"))
		{
			m_oCIIList.Add(new BBCopyItemItem(this, childNode));
		}
		// Sorting by Index restores the stored item order whatever the element order was.
		SortAnnotations();
	}

	public BBCopyItem(ToolSetItem pToolSetItem, BBCopyItemContext cntxt = null)
	{
		m_oGlobalResourceData = new Dictionary<string, string>();
		_context = cntxt;
		m_oCIIList = new List<BBCopyItemItem>();
		// Each accessor failure is swallowed, leaving a null name or a zero coordinate.
		try
		{
			m_sName = pToolSetItem.Name();
		}
		catch
		{
		}
		float x = 0f;
		float y = 0f;
		try
		{
			x = pToolSetItem.X();
		}
		catch
		{
		}
		try
		{
			y = pToolSetItem.Y();
		}
		catch
		{
		}
		m_oOffset = new PointF(x, y);
		// A resource whose Id or Data throws is reported and skipped.
		foreach (ToolResource item in pToolSetItem.Resources())
		{
			try
			{
				string pID = item.Id();
				string sString = item.Data();
				Context.GlobalPDFRes.Set(pID, sString);
			}
			catch (Exception pEx)
			{
				PDFUtil.Report.Err(pEx);
			}
		}
		m_oCIIList.Add(new BBCopyItemItem(this, pToolSetItem));
		foreach (ToolSetItemChild child in pToolSetItem.Children())
		{
			m_oCIIList.Add(new BBCopyItemItem(this, child));
		}
		SortAnnotations();
	}

	public BBCopyItem(XmlNode pNode, BBCopyItemContext cntxt = null)
	{
		m_oGlobalResourceData = new Dictionary<string, string>();
		_context = cntxt;
		m_oCIIList = new List<BBCopyItemItem>();
		XmlNode xmlNode = pNode.SelectSingleNode("Name");
		if (xmlNode != null)
		{
			// An empty Name element has no FirstChild and yields a null name.
			m_sName = ((xmlNode.FirstChild == null) ? null : xmlNode.FirstChild.Value);
		}
		else
		{
			m_sName = null;
		}
		XmlNode xmlNode2 = pNode.SelectSingleNode("SourceX");
		float x = ((xmlNode2 != null) ? float.Parse(xmlNode2.FirstChild.Value, PDFUtil.NFI) : 0f);
		xmlNode2 = pNode.SelectSingleNode("SourceY");
		float y = ((xmlNode2 != null) ? float.Parse(xmlNode2.FirstChild.Value, PDFUtil.NFI) : 0f);
		m_oOffset = new PointF(x, y);
		foreach (XmlNode item in pNode.SelectNodes("Resources"))
		{
			try
			{
				string pID = PDFUtil.ZippedHexStringToString(item.SelectSingleNode("ID").FirstChild.Value);
				string sString = PDFUtil.ZippedHexStringToString(item.SelectSingleNode("Data").FirstChild.Value);
				Context.GlobalPDFRes.Set(pID, sString);
			}
			catch (Exception pEx)
			{
				PDFUtil.Report.Err(pEx);
			}
		}
		m_oCIIList.Add(new BBCopyItemItem(this, pNode));
		// Only direct Child children are read, matching what SaveCopyItem writes.
		XmlNodeList xmlNodeList = pNode.SelectNodes("Child");
		if (xmlNodeList != null)
		{
			foreach (XmlNode childNode in xmlNodeList)
			{
				m_oCIIList.Add(new BBCopyItemItem(this, childNode));
			}
		}
		SortAnnotations();
	}

	/// <summary>
	/// Keeps the current context, so cloned items are bound to the same page.
	/// </summary>
	public BBCopyItem Clone()
	{
		return new BBCopyItem(this, null);
	}

	/// <summary>
	/// Binds the cloned items to the page of the given context; null behaves like Clone.
	/// </summary>
	public BBCopyItem CloneMove(BBCopyItemContext pCopyItemContext)
	{
		return new BBCopyItem(this, pCopyItemContext);
	}

	public void CheckAnnotation()
	{
		foreach (BBCopyItemItem item in m_oCIIList)
		{
			item.CheckAnnotation(this);
		}
	}

	/// <summary>
	/// No items is invalid and one item is always valid. With more, exactly one annotation may be a
	/// grouped parent, and every markup annotation must be exactly one of parent or child. For
	/// example, one parent and two children gives true; an ungrouped markup annotation, or two
	/// parents, gives false. Non-markup annotations are not tested by the second rule.
	/// </summary>
	public bool CheckIntegrity()
	{
		if (m_oCIIList.Count == 0)
		{
			return false;
		}
		if (m_oCIIList.Count == 1)
		{
			return true;
		}
		switch (Annotations.Count((Annotation a) => a.IsGroupedParent))
		{
		case 0:
			return false;
		case 1:
			if (Annotations.Any((Annotation annot) => annot is AnnotationMarkup annotationMarkup && ((!annotationMarkup.IsGroupedParent && !annotationMarkup.IsGroupedChild) || (annotationMarkup.IsGroupedParent && annotationMarkup.IsGroupedChild))))
			{
				return false;
			}
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Escalates through repair stages, and each stage runs only if the check still fails. First it
	/// rebuilds each markup annotation's reply and group structure and refreshes its item. Next it
	/// regroups, using a special case for a cloud pair. Last it resets every group and regroups
	/// from scratch. Any exception is reported and yields false.
	/// </summary>
	public bool RepairIntegrity(string pTitle = null)
	{
		if (!CheckIntegrity())
		{
			try
			{
				foreach (BBCopyItemItem copyItemItem in CopyItemItems)
				{
					if (copyItemItem.Annotation is AnnotationMarkup annotationMarkup)
					{
						annotationMarkup.BuildReplyStructure(null, null);
						annotationMarkup.BuildNestedGroupStructure(null, null);
						annotationMarkup.VerifyGroupStructure();
						// Refreshes the item from its annotation after the structure changed.
						copyItemItem.UpdateItem(copyItemItem.Annotation);
					}
				}
				if (!CheckIntegrity())
				{
					// Annotations lists grouped parents first, so the positions tested here follow
					// that order, not the stored item order.
					if (Annotations.Count == 2 && Annotations[0] is AnnotationPolygon annotationPolygon && annotationPolygon.PolygonType == AnnotationPolygon.PolygonTypeEnum.pteCloud && Annotations[1] is AnnotationFreeText annotationFreeText && annotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.cloud)
					{
						Annotation.GroupAnnotations(new List<Annotation> { annotationFreeText, annotationPolygon });
						PDFUtil.Report.Warn((pTitle ?? "Copy Item") + " repaired Cloud9 structure");
					}
					else
					{
						try
						{
							Enumerable.FirstOrDefault(Annotations, (Annotation annot) => annot is AnnotationMarkup annotationMarkup && !annotationMarkup.IsGroupedChild);
							// Groups every annotation in the order Annotations returns; a failure
							// here is swallowed and the warning below is still reported.
							Annotation.GroupAnnotations(Annotations);
							foreach (BBCopyItemItem copyItemItem2 in CopyItemItems)
							{
								copyItemItem2.UpdateItem(copyItemItem2.Annotation);
							}
						}
						catch (Exception)
						{
						}
						PDFUtil.Report.Warn((pTitle ?? "Copy Item") + " repaired Group structure");
					}
					if (!CheckIntegrity())
					{
						// Groups are reset on all markup annotations so the final GroupAnnotations
						// call starts from ungrouped annotations.
						foreach (BBCopyItemItem copyItemItem3 in CopyItemItems)
						{
							(copyItemItem3.Annotation as AnnotationMarkup)?.ResetGroup();
						}
						Annotation.GroupAnnotations(Annotations);
						return CheckIntegrity();
					}
					return true;
				}
				return true;
			}
			catch (Exception pEx)
			{
				PDFUtil.Report.Err((pTitle ?? "Copy Item") + "RepairIntegrity", pEx);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns Empty with no page, or when the box has both an empty location and an empty size; a
	/// box at the origin with a nonzero size still maps. Otherwise it picks a corner by rotation.
	/// For example, at 0 degrees on a page 792 high, a box at Y=100 gives (X, 692). Rotate values
	/// whose remainder is not 90, 180 or 270, including negative values, use the 0-degree formula.
	/// </summary>
	private BBPointF NormalizePoint(Page pPage, BBRectangleF pBoundingBox)
	{
		if (pPage == null)
		{
			return BBPointF.Empty;
		}
		BBPointF location = pBoundingBox.Location;
		if (location.IsEmpty)
		{
			BBSizeF size = pBoundingBox.Size;
			if (size.IsEmpty)
			{
				return BBPointF.Empty;
			}
		}
		switch (pPage.Rotate % 360)
		{
		default:
			return new BBPointF(pBoundingBox.X, (float)pPage.Height - pBoundingBox.Y);
		case 90:
			return new BBPointF(pBoundingBox.Y, pBoundingBox.X + pBoundingBox.Width);
		case 180:
			return new BBPointF((float)pPage.Width - pBoundingBox.X - pBoundingBox.Width, pBoundingBox.Y + pBoundingBox.Height);
		case 270:
			return new BBPointF((float)pPage.Width - pBoundingBox.Y - pBoundingBox.Height, (float)pPage.Height - pBoundingBox.X);
		}
	}

	public PointF Offset => m_oOffset;

	/// <summary>
	/// Maps the stored offset back to page coordinates by rotation. At 0 degrees on a page 792
	/// high, an offset Y of 692 returns 100, reversing NormalizePoint's default case. Like
	/// NormalizePoint, other remainders use the 0-degree formula.
	/// </summary>
	public BBPointF GetOffset(Page pPage)
	{
		switch (pPage.Rotate % 360)
		{
		default:
			return new BBPointF(m_oOffset.X, (float)pPage.Height - m_oOffset.Y);
		case 90:
			return new BBPointF(m_oOffset.Y, m_oOffset.X);
		case 180:
			return new BBPointF((float)pPage.Width - m_oOffset.X, m_oOffset.Y);
		case 270:
			return new BBPointF((float)pPage.Height - m_oOffset.Y, (float)pPage.Width - m_oOffset.X);
		}
	}

	public string Name
	{
		get
		{
			return m_sName;
		}
		set
		{
			m_sName = value;
		}
	}

	/// <summary>
	/// Write-only; sets the flag on every item's annotation.
	/// </summary>
	public bool Editable
	{
		set
		{
			foreach (BBCopyItemItem item in m_oCIIList)
			{
				item.Annotation.Editable = value;
			}
		}
	}

	/// <summary>
	/// Copies the current value of each resource the items reference from Context.GlobalPDFRes into
	/// the snapshot. Ids it cannot find keep any earlier snapshot value, and repeated ids just
	/// overwrite the same key.
	/// </summary>
	public void StoreGlobalResources()
	{
		foreach (string globalRes in GlobalResList)
		{
			if (Context.GlobalPDFRes.Get(globalRes, out var pVal))
			{
				m_oGlobalResourceData[globalRes] = pVal;
			}
		}
	}

	/// <summary>
	/// The first grouped parent in stored order, otherwise the first item's annotation, or null
	/// when there are no items.
	/// </summary>
	public Annotation PrimaryAnnotation
	{
		get
		{
			foreach (BBCopyItemItem item in m_oCIIList)
			{
				if (item.Annotation.IsGroupedParent)
				{
					return item.Annotation;
				}
			}
			if (m_oCIIList.Count <= 0)
			{
				return null;
			}
			return m_oCIIList[0].Annotation;
		}
	}

	/// <summary>
	/// Builds a new list on each call and moves each grouped-parent markup annotation to the front.
	/// Because each such parent is inserted at 0, later parents end up ahead of earlier ones: items
	/// [A, P1, B, P2] give [P2, P1, A, B].
	/// </summary>
	public List<Annotation> Annotations
	{
		get
		{
			List<Annotation> list = new List<Annotation>();
			foreach (BBCopyItemItem item in m_oCIIList)
			{
				if (item.Annotation is AnnotationMarkup { IsGroupedParent: not false } annotationMarkup)
				{
					list.Insert(0, annotationMarkup);
				}
				else
				{
					list.Add(item.Annotation);
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Deletes every item and drops the context, so Context falls back to Default afterwards.
	/// </summary>
	public void Delete()
	{
		foreach (BBCopyItemItem item in m_oCIIList)
		{
			item.Delete();
		}
		_context = null;
	}

	/// <summary>
	/// Writes child elements into the writer's current element; the caller opens and closes the
	/// surrounding element. Nothing is written when there are no items.
	/// </summary>
	public void SaveCopyItem(XmlTextWriter pXmlTextWriter)
	{
		if (m_oCIIList.Count <= 0)
		{
			return;
		}
		List<string> globalResList = GlobalResList;
		if (globalResList != null)
		{
			foreach (string item in globalResList)
			{
				// Only ids present in Context.GlobalPDFRes are written, and an id listed twice is
				// written twice.
				if (Context.GlobalPDFRes.Get(item, out var pVal))
				{
					pXmlTextWriter.WriteStartElement("Resources");
					pXmlTextWriter.WriteElementString("ID", PDFUtil.StringToZippedHexString(item));
					pXmlTextWriter.WriteElementString("Data", PDFUtil.StringToZippedHexString(pVal));
					pXmlTextWriter.WriteEndElement();
				}
			}
		}
		BBCopyItemItem firstItem = m_oCIIList[0];
		pXmlTextWriter.WriteElementString("Name", m_sName);
		// An offset of (0,0) is omitted, and the loaders read a missing offset as 0, so it
		// round-trips.
		if (!m_oOffset.IsEmpty)
		{
			pXmlTextWriter.WriteElementString("SourceX", m_oOffset.X.ToString(PDFUtil.NFI));
			pXmlTextWriter.WriteElementString("SourceY", m_oOffset.Y.ToString(PDFUtil.NFI));
		}
		// The first item is written without a wrapper, which is why the loaders read it from the
		// element itself.
		firstItem.Save(pXmlTextWriter);
		for (int i = 1; i < m_oCIIList.Count; i++)
		{
			pXmlTextWriter.WriteStartElement("Child");
			m_oCIIList[i].Save(pXmlTextWriter);
			pXmlTextWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Concatenates every item's list into a new list; the result can contain duplicates.
	/// </summary>
	public List<string> GlobalResList
	{
		get
		{
			List<string> list = new List<string>();
			foreach (BBCopyItemItem item in m_oCIIList)
			{
				list.AddRange(item.GlobalResList);
			}
			return list;
		}
	}

	/// <summary>
	/// Union of all item boxes, seeded with the first; Empty when there are no items.
	/// </summary>
	public BBRectangleF BBox
	{
		get
		{
			if (m_oCIIList.Count == 0)
			{
				return BBRectangleF.Empty;
			}
			BBRectangleF result = m_oCIIList[0].BBox;
			foreach (BBCopyItemItem item in m_oCIIList)
			{
				result = BBRectangleF.Union(result, item.BBox);
			}
			return result;
		}
	}

	internal BBRectangleF FindBoundingBoxControlPoints()
	{
		if (m_oCIIList.Count == 0)
		{
			return BBRectangleF.Empty;
		}
		// Uses stored item order, not the parent-first order of Annotations.
		return Annotation.FindBoundingBoxControlPoints(GetAnnotations(), useBAABB: false);
	}

	private List<Annotation> GetAnnotations()
	{
		List<Annotation> list = new List<Annotation>();
		foreach (BBCopyItemItem item in m_oCIIList)
		{
			list.Add(item.Annotation);
		}
		return list;
	}

	/// <summary>
	/// A null annotation is ignored in each overload, and new items are appended without
	/// re-sorting.
	/// </summary>
	public void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox)
	{
		if (pAnnotation != null)
		{
			m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox));
		}
	}

	public void AddItem(Annotation pAnnotation, int pSelectedCutoutIndex)
	{
		if (pAnnotation != null)
		{
			m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pSelectedCutoutIndex));
		}
	}

	public void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
	{
		if (pAnnotation != null)
		{
			m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox, pGetDataFlgs));
		}
	}

	public void AddItem(AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)
	{
		if (pAnnotation != null)
		{
			m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox));
		}
	}

	public void SortAnnotations()
	{
		if (m_oCIIList.Count > 1)
		{
			m_oCIIList.Sort(CIIListComparison);
		}
	}

	/// <summary>
	/// Orders items by ascending Index.
	/// </summary>
	private int CIIListComparison(BBCopyItemItem p1, BBCopyItemItem p2)
	{
		if (p1 != null && p2 != null)
		{
			return p1.Index.CompareTo(p2.Index);
		}
		return -1;
	}

	public bool PasteItem(Page pPage, DocumentContext pDocumentContext, BBPointF pPoint, bool pSelect, bool pSilent, out List<Annotation> pNewAnnots)
	{
		// Uses a transaction with the localized paste text, no transaction image and no
		// supplemental processor.
		return PasteItem(pPage, pDocumentContext, pPoint, pTransaction: true, CoreLoc.Translated.StrPaste, null, pSelect, pSilent, null, out pNewAnnots);
	}

	public bool PasteItem(Page pPage, DocumentContext pDocumentContext, BBPointF pPoint, bool pTransaction, string pTransactionText, string transImageName, bool pSelect, bool pSilent, HandlerAnnotationList pSupplementalProcessor, out List<Annotation> pNewAnnots)
	{
		bool result = true;
		pNewAnnots = new List<Annotation>();
		// Returns false with an empty pNewAnnots when there is no page or nothing to paste.
		if (pPage == null || m_oCIIList.Count == 0)
		{
			return false;
		}
		// Outside the global context, resources are captured first so they can be copied into the
		// target document below.
		if (!Context.IsGlobalContext)
		{
			StoreGlobalResources();
		}
		Document document = pPage.Document;
		bool simulateMouseMove = false;
		InputManager inputManager = Redline.Core?.InputManager;
		try
		{
			PagePosition pagePosition = pDocumentContext?.GetPagePosition();
			if (pTransaction)
			{
				Redline.Core.BatchAnnotationManager.Begin(document, pTransactionText, pSilent, pagePosition);
			}
			if (m_oCIIList[0].Annotation == null || !Context.IsGlobalContext)
			{
				// Keys are copied to a list before the document's resource table is written.
				foreach (string item in new List<string>(m_oGlobalResourceData.Keys))
				{
					document.Documents.GlobalPDFRes.Set(item, m_oGlobalResourceData[item]);
				}
			}
			foreach (BBCopyItemItem copyItemItem in m_oCIIList)
			{
				copyItemItem.PDFDragCutoutPoints = PDFDragCutoutPoints;
				// result is overwritten by each item, so the return value reflects only the last
				// item's Paste.
				List<Annotation> pastedAnnots = copyItemItem.Paste(pPage, pPoint, out result);
				List<Annotation> removedAnnots = new List<Annotation>();
				// When the remote document disables 3D markup views, a pasted annotation that
				// overlaps an existing 3D annotation is deleted without notification. Inside a
				// transaction the open batch is cancelled first and a new one with the same text
				// is begun afterwards. The break means each 3D annotation removes at most one
				// pasted annotation.
				if (pPage.Document.RemoteDocument != null && !pPage.Document.RemoteDocument.Enable3DMarkupViews)
				{
					foreach (Annotation existingAnnot in pPage.Annotations.AnnotationsWithRemote.ToList())
					{
						if (!(existingAnnot is Annotation3D))
						{
							continue;
						}
						foreach (Annotation pastedAnnot in pastedAnnots)
						{
							if (existingAnnot.Rect.IntersectsWith(pastedAnnot.Rect))
							{
								if (pTransaction)
								{
									Redline.Core.BatchAnnotationManager.Cancel(document);
								}
								removedAnnots.Add(pastedAnnot);
								pPage.Annotations.Delete(pastedAnnot, notify: false);
								if (!pTransaction)
								{
									break;
								}
								Redline.Core.BatchAnnotationManager.Begin(document, pTransactionText, pSilent, pagePosition);
								break;
							}
						}
					}
				}
				if (pastedAnnots.Any())
				{
					pNewAnnots.AddRange(pastedAnnots.Except(removedAnnots).ToArray());
				}
			}
			// Runs after all items are pasted so group and reply links between the new annotations
			// can be resolved together.
			AnnotationMarkup.ResolveTempGroupAndReplyStructure(pNewAnnots);
			foreach (Annotation pNewAnnot in pNewAnnots)
			{
				if (pNewAnnot is AnnotationMeasureCount)
				{
					pNewAnnot.ProcessBSIColumns();
				}
			}
			if (pSupplementalProcessor != null)
			{
				pSupplementalProcessor(pNewAnnots);
			}
			if (pDocumentContext != null)
			{
				pDocumentContext.ActiveAnnotation = null;
			}
			// If selection is wanted but the current interaction forbids it, the default
			// interaction is restored, except when the first new annotation is a widget. A mouse
			// move is then simulated after the batch ends.
			if (pSelect && !inputManager.CurrentInteraction.AllowAnnotationSelection)
			{
				if (pNewAnnots.Count <= 0 || !(pNewAnnots[0] is AnnotationWidget))
				{
					inputManager.SetDefaultInteraction();
				}
				simulateMouseMove = true;
			}
		}
		finally
		{
			// The batch is ended even when pasting throws. When not selecting, sticky interaction
			// mode is forced on while End runs and then restored.
			if (pTransaction)
			{
				bool tempStickyInteractionMode = inputManager.TempStickyInteractionMode;
				if (!pSelect)
				{
					inputManager.TempStickyInteractionMode = true;
				}
				if (transImageName != null)
				{
					Redline.Core.BatchAnnotationManager.End(document, pTransactionText, transImageName);
				}
				else
				{
					Redline.Core.BatchAnnotationManager.End(document);
				}
				if (!pSelect)
				{
					inputManager.TempStickyInteractionMode = tempStickyInteractionMode;
				}
			}
		}
		// Selection and the paste notification happen only after the batch is closed.
		if (pSelect && pDocumentContext != null)
		{
			pDocumentContext.SelectAnnotations(pNewAnnots);
		}
		if (pDocumentContext != null && pDocumentContext == Redline.Core.ActiveDocumentContext)
		{
			Redline.Core.Documents.DoAnnotationPaste(pNewAnnots);
		}
		if (simulateMouseMove)
		{
			inputManager.SimulateMouseMove();
		}
		return result;
	}

	public List<BBCopyItemItem> CopyItemItems => m_oCIIList;

	public void Draw(RenderService pRenderService, APDFGraphics pGraphics, bool pInvertColors, float pScale, float pBaseScale)
	{
		foreach (BBCopyItemItem item in m_oCIIList)
		{
			item.Draw(pRenderService, pGraphics, pInvertColors, pScale, pBaseScale);
		}
	}

	/// <summary>
	/// Fits the bounding box into pSize minus the pOffset margin with one uniform scale, and treats
	/// a zero width or height as 1 to avoid dividing by zero. For example, a 100x100 bitmap with
	/// offset 10 and a 200x50 box gives scales 0.45 and 1.8; it uses 0.45, draws 90x22.5 and
	/// centres it at (5, 38.75).
	/// </summary>
	public Bitmap CreateThumbnail(RenderService pRenderService, Size pSize, BBColor pBackColor, float pOffset)
	{
		BBRectangleF bBox = BBox;
		float width = bBox.Width;
		float height = bBox.Height;
		if (width == 0f)
		{
			width = 1f;
		}
		if (height == 0f)
		{
			height = 1f;
		}
		float scaleX = ((float)pSize.Width - pOffset) / width;
		float scaleY = ((float)pSize.Height - pOffset) / height;
		float scale = ((scaleX > scaleY) ? scaleY : scaleX);
		float scaleWidth = width * scale;
		float scaleHeight = height * scale;
		Bitmap bitmap = new Bitmap(pSize.Width, pSize.Height, PixelFormat.Format32bppArgb);
		bitmap.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), delegate(APDFGraphics g)
		{
			g.Clear(pBackColor);
			g.SmoothingMode = PDFSmoothingMode.AntiAlias;
			g.InitializeClip();
			g.TranslateTransform(((float)pSize.Width - scaleWidth) / 2f, ((float)pSize.Height - scaleHeight) / 2f);
			// The negative Y scale flips PDF's upward Y axis. The next translation maps the box's
			// top edge (Y plus the possibly clamped height) to row 0 and its left edge to column
			// 0.
			g.ScaleTransform(scale, 0f - scale);
			g.TranslateTransform(0f - bBox.X, 0f - height - bBox.Y);
			Draw(pRenderService, g, pInvertColors: false, scale, Redline.BaseScaleX);
		});
		return bitmap;
	}

	/// <summary>
	/// True when both lists have the same count and each own item matches at least one item of the
	/// other. The matching is not one-to-one, so [A, A] equals [A, B] when A matches A.
	/// </summary>
	public bool CompareData(BBCopyItem bBCopyItem)
	{
		if (m_oCIIList.Count != bBCopyItem.m_oCIIList.Count)
		{
			return false;
		}
		for (int i = 0; i < m_oCIIList.Count; i++)
		{
			bool found = false;
			for (int j = 0; j < bBCopyItem.m_oCIIList.Count; j++)
			{
				if (m_oCIIList[i].CompareData(bBCopyItem.m_oCIIList[j]))
				{
					found = true;
				}
			}
			if (!found)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same matching rule as CompareData, using the property comparison.
	/// </summary>
	public bool CompareDataProperties(BBCopyItem bBCopyItem)
	{
		if (m_oCIIList.Count != bBCopyItem.m_oCIIList.Count)
		{
			return false;
		}
		for (int i = 0; i < m_oCIIList.Count; i++)
		{
			bool found = false;
			for (int j = 0; j < bBCopyItem.m_oCIIList.Count; j++)
			{
				if (m_oCIIList[i].CompareDataProperties(bBCopyItem.m_oCIIList[j]))
				{
					found = true;
				}
			}
			if (!found)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Adds the item sizes and the character lengths of the snapshot values. Items receive true
	/// only when there is no snapshot.
	/// </summary>
	public long ComputeSize()
	{
		int resourceCount = ((m_oGlobalResourceData != null) ? m_oGlobalResourceData.Count : 0);
		long size = 0L;
		foreach (BBCopyItemItem item in m_oCIIList)
		{
			size += item.ComputeSize(resourceCount == 0);
		}
		if (resourceCount > 0)
		{
			foreach (string key in m_oGlobalResourceData.Keys)
			{
				size += m_oGlobalResourceData[key].Length;
			}
		}
		return size;
	}

	internal void RefreshData(Annotation pAnnot, GetDataFlgs pGetDataFlgs)
	{
		// Refreshes the first item holding this exact annotation reference; if none matches,
		// nothing happens.
		Enumerable.FirstOrDefault(m_oCIIList, (BBCopyItemItem cii) => cii.Annotation == pAnnot)?.RefreshData(pGetDataFlgs);
	}
}
