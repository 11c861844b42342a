using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using System.Drawing;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.View.Input;
using SelviDex.Toolchest;

namespace Mirilix.Framework.View.Input
{
  [Serializable]
  public class BBCopyItem
  {
    #region Static Fields
    internal const String KEY_NAME      = "Name";
    internal const String KEY_TYPE      = "Type";
    internal const String KEY_RAW       = "Raw";
    internal const String KEY_CHILD     = "Child";
    internal const String KEY_RESOURCES = "Resources";
    internal const String KEY_ID        = "ID";
    internal const String KEY_DATA      = "Data";
    internal const String KEY_INDEX     = "Index";
    internal const String KEY_SOURCE_X  = "SourceX";
    internal const String KEY_SOURCE_Y  = "SourceY";
    /// <summary>CopyItem的全名 (namespace.class)</summary>
    public const String    NAME         = "Mirilix.Framework.View.Input.BBCopyItem";
    #endregion

    #region Static Properties
    internal static void Init(Documents pDocuments)
    {
      s_oDocuments = pDocuments;
      BBCopyItemItem.SetPage(s_oDocuments);
    }

    /// <summary>
    /// Falls back to the application-wide resource store until Init has supplied a Documents
    /// instance.
    /// </summary>
    private GlobalPDFRes GlobalPDFRes
    {
      get
      {
        if(HasOwnContext) return _context.GlobalPDFRes;
        if(s_oDocuments != null) return s_oDocuments.GlobalPDFRes;
        return Redline.Core.Documents.GlobalPDFRes;
      }
    }
    #endregion
    #region Fields
    private List<BBCopyItemItem>         m_oCIIList             = new List<BBCopyItemItem>();
    private String                       m_sName;
    private Dictionary<String, String>   m_oGlobalResourceData;
    private PointF                       m_oOffset;
    private static Documents             s_oDocuments           = null;
    #endregion

    /// <summary>
    /// The interaction that dragged a copied cutout, which gives the start and end of the drag for
    /// the cutout's paste; null when the cutout is pasted without a drag.
    /// </summary>
    [NonSerialized]
    public Mirilix.Windows.View.IPDFDragCutoutPoints PDFDragCutoutPoints;

    #region constructor
    /// <summary>CopyItem的基版的constructor</summary>
    public BBCopyItem() : this(null, BBRectangleF.Empty) { }

    /// <summary>CopyItem根据给的页面和范围 构建一个新的CopyItem的基版</summary>
    /// <param name="pPage">CopyItem来源的页面 如果为null 那么不使用偏移</param>
    /// <param name="pBoundingBox">指定一个范围来让我copy item的bounding使用</param>
    public BBCopyItem(Page pPage, BBRectangleF pBoundingBox)
    {
      m_sName               = "CopyItem";
      m_oGlobalResourceData = new Dictionary<String, String>();
      // The offset is stored in GDI PointF form; it is written to XML only when it is non-empty.
      m_oOffset = WinExtentions.ToGDI(GetOffset(pPage, pBoundingBox));
    }

    private BBCopyItem(BBCopyItem pItem, BBCopyItemContext pContext = null)
    {
      _context  = pContext ?? pItem._context;
      m_sName   = pItem.Name;
      m_oOffset = pItem.m_oOffset;
      // Children are cloned with this new instance as their owner, and the resource dictionary is
      // copied, so the clone does not share either list with the source.
      foreach(BBCopyItemItem oChild in pItem.m_oCIIList) m_oCIIList.Add(oChild.Copy(this));

      if(pItem.m_oGlobalResourceData == null) m_oGlobalResourceData = new Dictionary<String, String>();
      else                                    m_oGlobalResourceData = new Dictionary<String, String>(pItem.m_oGlobalResourceData);
    }

    /// <summary>复制 CopyItem</summary>
    public BBCopyItem Clone()
    {
      return new BBCopyItem(this);
    }

    private BBPointF GetOffset(Page pPage, BBRectangleF pBoundingBox)
    {
      // With no page, or a box whose location and size are both empty, no offset is used.
      if(pPage == null || pBoundingBox.Location.IsEmpty && pBoundingBox.Size.IsEmpty) return BBPointF.Empty;

      // Converts the copied bounding box into an offset for the page's rotation. Example with
      // rotation 0, page height 800 and box Y 100: the offset is (X, 700). Rotations other than 0,
      // 90, 180 or 270 fall back to the rotation 0 formula.
      switch(pPage.Rotate % 360)
      {
        case   0: return new BBPointF(pBoundingBox.X,                                     pPage.Height  - pBoundingBox.Y);
        case  90: return new BBPointF(pBoundingBox.Y,                                     pBoundingBox.X + pBoundingBox.Width);
        case 180: return new BBPointF(pPage.Width   - pBoundingBox.X - pBoundingBox.Width,pBoundingBox.Y + pBoundingBox.Height);
        case 270: return new BBPointF(pPage.Width   - pBoundingBox.Y - pBoundingBox.Height,pPage.Height  - pBoundingBox.X);
        default: return new BBPointF(pBoundingBox.X,pPage.Height  - pBoundingBox.Y);
      }
    }

    /// <summary>根据给的页面 获取在这个页面里的偏移值</summary>
    /// <param name="pPage">偏移要使用的页面</param>
    public BBPointF GetOffset(Page pPage)
    {
      switch (pPage.Rotate % 360)
      {
        case 0:
          return new BBPointF(m_oOffset.X, pPage.Height - m_oOffset.Y);
        case 90:
          return new BBPointF(m_oOffset.Y, m_oOffset.X);
        case 180:
          return new BBPointF(pPage.Width - m_oOffset.X, m_oOffset.Y);
        case 270:
          return new BBPointF(pPage.Height - m_oOffset.Y, pPage.Width - m_oOffset.X);
        default:
          return new BBPointF(m_oOffset.X, pPage.Height - m_oOffset.Y);
      }
    }

    /// <summary>CopyItem从一个XML 节点构建</summary>
    /// <param name="pNode">一个CopyItem的XML</param>
    public BBCopyItem(XmlNode pNode, BBCopyItemContext pContext = null)
    {
      _context = pContext;
      m_oGlobalResourceData = new Dictionary<String, String>();
      //先弄基本信息
      XmlNode oNode = pNode.SelectSingleNode(KEY_NAME);
      if(oNode != null) m_sName = (oNode.FirstChild != null ? oNode.FirstChild.Value : null);
      else              m_sName = null;

      {
        oNode = pNode.SelectSingleNode(KEY_SOURCE_X);
        // A missing SourceX or SourceY reads as 0. Values are parsed with PDFUtil.NFI, the same
        // format SaveCopyItem writes them with.
        float fX = (oNode != null ? Single.Parse(oNode.FirstChild.Value, PDFUtil.NFI) : 0.0f);
        oNode = pNode.SelectSingleNode(KEY_SOURCE_Y);
        float fY = (oNode != null ? Single.Parse(oNode.FirstChild.Value, PDFUtil.NFI) : 0.0f);

        m_oOffset = new System.Drawing.PointF(fX, fY);
      }

      //然后弄Resource
      XmlNodeList oResList = pNode.SelectNodes(KEY_RESOURCES);
      if(oResList != null)
      {
        foreach(XmlNode oRes in oResList)
        {
          // A malformed resource entry is reported and skipped, so the remaining resources and the
          // items still load.
          try
          {
            String sName     = PDFUtil.ZippedHexStringToString(oRes.SelectSingleNode(KEY_ID  ).FirstChild.Value);
            String sDataZip  = PDFUtil.ZippedHexStringToString(oRes.SelectSingleNode(KEY_DATA).FirstChild.Value);
            GlobalPDFRes.Set(sName, sDataZip);
          }
          catch(Exception oEx)
          {
            PDFUtil.Report.Err(oEx); 
          }
        }
      }

      //然后开始弄第一个CopyItemItem
      m_oCIIList.Add(new BBCopyItemItem(this, pNode));

      //最后处理Child
      {
        XmlNodeList oChildList = pNode.SelectNodes(KEY_CHILD);
        if(oChildList != null)
        {
          foreach(XmlNode oChild in oChildList)
          {
            m_oCIIList.Add(new BBCopyItemItem(this, oChild));
          }
        }
        SortAnnotations();
      }
    }
    #endregion

    /// <summary>获取或设置CopyItem的名字</summary>
    public String Name
    {
      get { return m_sName; }
      set { m_sName = value; }
    }

    /// <summary>获取或设置 Annotation 是否可以编辑</summary>
    public Boolean Editable
    {
      set
      {
        foreach(BBCopyItemItem oCII in m_oCIIList)
        {
          oCII.Annotation.Editable = value;
        }
      }
    }

    /// <summary>储存当前的 附属资源</summary>
    public void StoreGlobalResources()
    {
      List<String> oResList = GlobalResList;
      foreach(String sRes in oResList)
      {
        String sResValue = null;
        if(GlobalPDFRes.Get(sRes,out sResValue)) m_oGlobalResourceData[sRes] = sResValue;
      }
    }

    /// <summary> 获取CopyItem中的 第一个Annotation</summary>
    public Annotation PrimaryAnnotation
    {
      get
      {
        foreach(BBCopyItemItem oCII in m_oCIIList)
        {
          // A grouped parent takes priority as the primary annotation; otherwise the first item's
          // annotation is used, or null when the list is empty.
          if(oCII.Annotation.IsGroupedParent) return oCII.Annotation;
        }
        if(m_oCIIList.Count > 0) return m_oCIIList[0].Annotation;
        return null;
      }
    }

    /// <summary>获取CopyItem中的所有Annotation</summary>
    public List<Annotation> Annotations
    {
      get
      {
        List<Annotation> oAnnList = new List<Annotation>();
        foreach(BBCopyItemItem oCII in m_oCIIList)
        {
          AnnotationMarkup oAnnMU = oCII.Annotation as AnnotationMarkup;
          // Grouped parents are moved to the front of the list; all other annotations keep their
          // list order.
          if(oAnnMU != null && oAnnMU.IsGroupedParent) oAnnList.Insert(0,oAnnMU);
          else                                         oAnnList.Add(oCII.Annotation);
        }
        return oAnnList;
      }
    }

    /// <summary>删除CopyItem中的所有注释</summary>
    public void Delete()
    {
      foreach(BBCopyItemItem oItem in m_oCIIList) oItem.RemoveFromPage();
    }

    /// <summary>保存CopyItem到指定的XML Writer</summary>
    /// <param name="pXmlTextWriter">一个可用的XML 写出工具</param>
    public void SaveCopyItem(XmlTextWriter pXmlTextWriter)
    {
      // Nothing is written for an empty item. Resources come first so that they are restored
      // before the items that use them are read back. Item 0 is written inline and later items are
      // wrapped in Child elements, matching the XML constructor.
      if(m_oCIIList.Count > 0)
      {
        // Save out global resources
        List<String> oGlobalResList = GlobalResList;
        if(oGlobalResList != null)
        {
          foreach(String sResName in oGlobalResList)
          {
            String sResValue = null;
            if(GlobalPDFRes.Get(sResName,out sResValue))
            {
              pXmlTextWriter.WriteStartElement(KEY_RESOURCES);
              pXmlTextWriter.WriteElementString(KEY_ID,PDFUtil.StringToZippedHexString(sResName));
              pXmlTextWriter.WriteElementString(KEY_DATA,PDFUtil.StringToZippedHexString(sResValue));
              pXmlTextWriter.WriteEndElement();
            }
          }
        }

        //保存 base item
        BBCopyItemItem oPrimaryItem = m_oCIIList[0];
        pXmlTextWriter.WriteElementString(KEY_NAME,m_sName);
        if(!m_oOffset.IsEmpty)
        {
          pXmlTextWriter.WriteElementString(KEY_SOURCE_X,m_oOffset.X.ToString(PDFUtil.NFI));
          pXmlTextWriter.WriteElementString(KEY_SOURCE_Y,m_oOffset.Y.ToString(PDFUtil.NFI));
        }
        oPrimaryItem.Save(pXmlTextWriter);

        //保存 child items
        for(int i = 1; i < m_oCIIList.Count; i++)
        {
          pXmlTextWriter.WriteStartElement(KEY_CHILD);
          BBCopyItemItem oItem = m_oCIIList[i];
          oItem.Save(pXmlTextWriter);
          pXmlTextWriter.WriteEndElement();
        }
      }
    }

    /// <summary>获取储存的 附属资源</summary>
    public List<String> GlobalResList
    {
      get
      {
        List<String> oResList = new List<String>();
        // The list may contain duplicates when several items use the same resource.
        foreach(BBCopyItemItem oCII in m_oCIIList) oResList.AddRange(oCII.GlobalResList);
        return oResList;
      }
    }

    /// <summary>获取CopyItem的逻辑范围 (In BBCoordinateSpace)</summary>
    public BBRectangleF BBox
    {
      get
      {
        if(m_oCIIList.Count == 0) return BBRectangleF.Empty;

        // The union starts with item 0's box, so an empty box is never merged into the result.
        BBRectangleF oRect = m_oCIIList[0].BBox;
        foreach(BBCopyItemItem oCII in m_oCIIList)
        {
          oRect = BBRectangleF.Union(oRect,oCII.BBox);
        }
        return oRect;
      }
    }

    /// <summary>添加一个新的注释到CopyItem里</summary>
    /// <param name="pAnnotation">要添加的注释</param>
    /// <param name="pBoundingBox">copyitem复制出的范围</param>
    public void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox)
    {
      if(pAnnotation != null)
      {
        m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox));
      }
    }

    /// <summary>添加一个新的注释到CopyItem里</summary>
    /// <param name="pAnnotation">要添加的注释</param>
    /// <param name="pBoundingBox">copyitem复制出的范围</param>
    /// <param name="pGetDataFlgs">copyitem复制出的标记</param>
    public void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
    {
      if(pAnnotation != null)
      {
        m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox, pGetDataFlgs));
      }
    }

    /// <summary>Adds the selected cutout of an area measurement to the copy item, to be pasted into the area measurements it falls on</summary>
    /// <param name="pAnnotation">the area measurement</param>
    /// <param name="pSelectedCutoutIndex">the index of its selected cutout</param>
    public void AddItem(Annotation pAnnotation, int pSelectedCutoutIndex)
    {
      if(pAnnotation != null)
      {
        m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pSelectedCutoutIndex));
      }
    }

    /// <summary>添加一个新的Widget到CopyItem里</summary>
    /// <param name="pAnnotation">要添加的Widget</param>
    /// <param name="pBoundingBox">copyitem复制出的范围</param>
    public void AddItem(AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)
    {
      if(pAnnotation != null)
      {
        m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox));
      }
    }

    /// <summary>
    /// 本级别的Sort
    /// </summary>
    public void SortAnnotations()
    {
      if(m_oCIIList.Count > 1) m_oCIIList.Sort(Compare);
    }

    private int Compare(BBCopyItemItem x, BBCopyItemItem y)
    {
      if(x != null && y != null)
        return x.Index.CompareTo(y.Index);
      // When either item is null the comparison returns -1 in both directions, so the ordering is
      // not consistent for nulls.
      return -1;
    }
    #region Paste
    /// <summary>粘贴当前到指定的地方</summary>
    /// <param name="pPage">要粘贴到的页面</param>
    /// <param name="pDocumentContext">要粘贴到的文档</param>
    /// <param name="pPoint">粘贴的位置</param>
    /// <param name="pSelect">是否要让annotaions保持选中的状态</param>
    /// <param name="pNewAnnots">输出被添加的注释</param>
    /// <returns>是否Paste成功</returns>
    public Boolean PasteItem(Page pPage, DocumentContext pDocumentContext, BBPointF pPoint, Boolean pSelect, Boolean pSilent, out List<Annotation> pNewAnnots)
    {
      return PasteItem(pPage,pDocumentContext,pPoint,true,Properties.Resources.StrPaste,(Image)null,pSelect,pSilent,null,out pNewAnnots);
    }
    /// <summary>Pastes as the form above; with insertionPointCentered the paste point is the centre of the copied items' box, else its corner</summary>
    /// <param name="pPage">the page pasted onto</param>
    /// <param name="pDocumentContext">the document pasted into</param>
    /// <param name="pPoint">the paste point</param>
    /// <param name="insertionPointCentered">whether the items are centred on the paste point</param>
    /// <param name="selectPastedItem">whether the pasted annotations are left selected</param>
    /// <param name="pNewAnnots">the annotations added</param>
    /// <param name="pSilent">whether the paste's undo step is silent</param>
    /// <returns>whether the paste succeeded</returns>
    public Boolean PasteItem(Page pPage, DocumentContext pDocumentContext, BBPointF pPoint, Boolean insertionPointCentered, Boolean selectPastedItem, out List<Annotation> pNewAnnots, Boolean pSilent = false)
    {
      if(insertionPointCentered)
      {
        BBRectangleF oBox = BBox;
        pPoint = new BBPointF(pPoint.X - oBox.X - oBox.Width / 2f, pPoint.Y - oBox.Y - oBox.Height / 2f);
      }
      return PasteItem(pPage,pDocumentContext,pPoint,selectPastedItem,pSilent,out pNewAnnots);
    }
    /// <summary>粘贴当前到指定的地方</summary>
    /// <param name="pPage">要粘贴到的页面</param>
    /// <param name="pDocumentContext">要粘贴到的文档</param>
    /// <param name="pPoint">粘贴的位置</param>
    /// <param name="pTransaction">是否打开一个添加transaction</param>
    /// <param name="pTransactionText">transaction的名字</param>
    /// <param name="pTransactionImage">transaction使用的图标</param>
    /// <param name="pSelect">是否要让annotaions保持选中的状态</param>
    /// <param name="pSupplementalProcessor">提供一个权限处理添加的调用</param>
    /// <param name="pNewAnnots">输出被添加的注释</param>
    /// <returns>是否Paste成功</returns>
    public Boolean PasteItem(Page pPage, DocumentContext pDocumentContext, BBPointF pPoint, Boolean pTransaction, String pTransactionText, Image pTransactionImage, Boolean pSelect, Boolean pSilent,HandlerAnnotationList pSupplementalProcessor,out List<Annotation> pNewAnnots)
    {
      return PasteItem(pPage,pDocumentContext,pPoint,pTransaction,pTransactionText,pTransactionImage,null,pSelect,pSilent,pSupplementalProcessor,out pNewAnnots);
    }
    /// <summary>Pastes as the form above, the transaction's icon named by its image name.</summary>
    public Boolean PasteItem(Page pPage, DocumentContext pDocumentContext, BBPointF pPoint, Boolean pTransaction, String pTransactionText, String pTransactionImageName, Boolean pSelect, Boolean pSilent,HandlerAnnotationList pSupplementalProcessor,out List<Annotation> pNewAnnots)
    {
      return PasteItem(pPage,pDocumentContext,pPoint,pTransaction,pTransactionText,null,pTransactionImageName,pSelect,pSilent,pSupplementalProcessor,out pNewAnnots);
    }
    private Boolean PasteItem(Page pPage, DocumentContext pDocumentContext, BBPointF pPoint, Boolean pTransaction, String pTransactionText, Image pTransactionImage, String pTransactionImageName, Boolean pSelect, Boolean pSilent,HandlerAnnotationList pSupplementalProcessor,out List<Annotation> pNewAnnots)
    {
      pNewAnnots = new List<Annotation>();
      if(pPage == null || m_oCIIList.Count == 0) return false;
      // A copy item of its own context takes its resources along to the target document's store.
      if(HasOwnContext) StoreGlobalResources();
      // oShortCut records that the default interaction was forced so selection could work; the
      // mouse move is simulated only after the batch has ended.
      bool oShortCut = false;
      DradeZa.Document pDocument = pPage.Document;
      DocumentContext.PagePosition oPP =pDocumentContext!=null? pDocumentContext.GetPagePosition():null;

      try
      {
        if(pTransaction) Redline.Core.BatchAnnotationManager.Begin(pDocument,pTransactionText,pSilent,oPP);
        //如果第一个没有注释 那么要先添加一次全部global资源
        if (m_oCIIList[0].Annotation == null || HasOwnContext)
        {
          // Keys are copied into a list first, so the dictionary is not enumerated while resources
          // are being set.
          List<String> keys = new List<String>(m_oGlobalResourceData.Keys);
          foreach (String sName in keys)
          {
            (HasOwnContext ? pDocument.Documents.GlobalPDFRes : GlobalPDFRes).Set(sName, m_oGlobalResourceData[sName]);
          }
        }

        foreach(BBCopyItemItem oCII in m_oCIIList)
        {
          // A copied cutout goes into the area measurements it falls on; it adds no annotation.
          if(oCII.IsCutout)
          {
            oCII.PasteCutout(pPage,pPoint,PDFDragCutoutPoints);
            continue;
          }
          Annotation oAnn = oCII.Paste(pPage,pPoint);

          bool oRestore = false;
          // When the remote document disallows markups over 3D views, any pasted annotation whose
          // rect intersects an Annotation3D on the page is deleted again. The open batch is
          // cancelled before the delete and reopened after it, so the removal is kept out of the
          // undo step. Only annotations not removed this way reach pNewAnnots.
          if(oAnn!=null&&pPage.Document.RemoteDocument!=null&&!pPage.Document.RemoteDocument.Enable3DMarkupViews)
          {
            foreach(Annotation oPageAnn in pPage.Annotations.AnnotationsWithRemote.ToList())
            {
              if(oPageAnn is Annotation3D)
              {
                if(oPageAnn.Rect.IntersectsWith(oAnn.Rect))
                {
                  if (pTransaction) Redline.Core.BatchAnnotationManager.Cancel(pDocument);
                  oRestore = true;
                  pPage.Annotations.Delete(oAnn);
                  if (pTransaction) Redline.Core.BatchAnnotationManager.Begin(pDocument,pTransactionText,pSilent,oPP);
                  break;
                }
              }
            }
          }

          // oAnn may be null; such results are skipped.
          if(!oRestore&&oAnn!=null)pNewAnnots.Add(oAnn);
        }
        // Group structure is rebuilt from the annotations actually added, after any removed by the
        // 3D check are left out.
        // The drag of a pasted cutout is used once.
        PDFDragCutoutPoints = null;
        foreach (AnnotationMarkup oMarkup in pNewAnnots.OfType<AnnotationMarkup>()) oMarkup.BuildNestedGroupStructure();
        if(pSupplementalProcessor != null) pSupplementalProcessor(pNewAnnots);
        if(pDocumentContext != null)  pDocumentContext.ActiveAnnotation = null;


        // Selecting requires an interaction that allows annotation selection; otherwise the
        // default interaction is set first.
        if(pSelect && !Redline.Core.InputManager.CurrentInteraction.AllowAnnotationSelection)
        {
          Redline.Core.InputManager.SetDefaultInteraction();
          oShortCut = true;
        }

        foreach(Annotation pAnn in pNewAnnots)
        {
          //以下属性用于选择使用
          if((pAnn is AnnotationMarkup)&&(pAnn as AnnotationMarkup).IsGroupedChild)
          {
            // Do nothing if this is a grouped child
          }
          else
          {
            if(pSelect&&pDocumentContext!=null)
            {
              pDocumentContext.ProcessMultiSelectAnnotation(pAnn);
            }
          }
        }
      }
      finally
      {
        // The batch is ended even if pasting throws. When nothing is to be selected, sticky
        // interaction mode is turned on only for the duration of End and then restored to its
        // earlier value.
        if(pTransaction)
        {
          bool oPreStickyMode=Redline.Core.InputManager.TempStickyInteractionMode;
          if(!pSelect) Redline.Core.InputManager.TempStickyInteractionMode=true;
          if(pTransactionImage != null) Redline.Core.BatchAnnotationManager.End(pDocument,pTransactionText,pTransactionImage);
          else if(pTransactionImageName != null) Redline.Core.BatchAnnotationManager.End(pDocument,pTransactionText,pTransactionImageName);
          else                          Redline.Core.BatchAnnotationManager.End(pDocument);
          if(!pSelect) Redline.Core.InputManager.TempStickyInteractionMode=oPreStickyMode;
        }
      }
      // The paste notification is raised only for the active document context of the program; it
      // runs after the batch has closed.
      if(Redline.Core != null && pDocumentContext == Redline.Core.ActiveDocumentContext)
      {
        Redline.Core.Documents.DoAnnotationPaste(pNewAnnots);
      }
      if (oShortCut)
      {
        Redline.Core.InputManager.SimulateMouseMove();
      }
      return true;
    }
    #endregion

    /// <summary>获取Copyitem附带的itemitem列表</summary>
    public List<BBCopyItemItem> CopyItemItems
    {
      get
      {
        return m_oCIIList;
      }
    }

    /// <summary>绘制这个Copyitem到指定的PDFGraphics里</summary>
    /// <param name="pGraphics">要绘制的目标</param>
    /// <param name="pScale">绘制的缩放比例</param>
    /// <param name="pBaseScale">注释应用的基础缩放倍率</param>
    public void Draw(APDFGraphics pGraphics, float pScale, float pBaseScale)
    {
      foreach(BBCopyItemItem oCII in m_oCIIList)
      {
        oCII.Draw(pGraphics,pScale,pBaseScale);
      }
    }

    /// <summary>硬生成一个CopyItem的缩略图</summary>
    /// <param name="pSize">指定的缩略图大小</param>
    /// <param name="pBackColor">缩略图上所要画的背景色</param>
    /// <param name="pOffset">缩放中使用的偏移值</param>
    public PDFBitmapGDI CreateThumbnail(System.Drawing.Size pSize, BBColor pBackColor, float pOffset)
    {
      BBRectangleF oBBox      = BBox;
      float fWidth        = oBBox.Width;
      float fHeight       = oBBox.Height;
      // Zero sizes are replaced with 1 to avoid dividing by zero.
      if(fWidth  == 0.0f) fWidth  = 1.0f;
      if(fHeight == 0.0f) fHeight = 1.0f;

      // The smaller scale keeps the aspect ratio so the drawing fits inside the size minus
      // pOffset. Example: size 100x100, offset 10 and box 180x90 give scales 0.5 and 1, so 0.5 is
      // used.
      float fScaleX       = (pSize.Width  - pOffset) / fWidth;
      float fScaleY       = (pSize.Height - pOffset) / fHeight;
      float fScale        = (fScaleX > fScaleY ? fScaleY : fScaleX);
      float fNewWidth     = fWidth  * fScale;
      float fNewHeight    = fHeight * fScale;
      PDFBitmapGDI PDFBmp = new PDFBitmapGDI(pSize.Width, pSize.Height,PDFPixelFormat.Format32bppPArgb);

      APDFGraphics oAPDFGraphics = APDFGraphics.FromImage(PDFBmp,APDFGraphicsType.Normal);
      oAPDFGraphics.Clear(pBackColor);
      oAPDFGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
      oAPDFGraphics.ResetClip();
      // The drawing is centred, the Y axis is flipped from PDF coordinates to bitmap coordinates,
      // and the box's lower-left corner is moved to the origin.
      oAPDFGraphics.TranslateTransform((pSize.Width-fNewWidth)/2.0f, (pSize.Height-fNewHeight)/2.0f);
      oAPDFGraphics.ScaleTransform(fScale,-fScale);
      oAPDFGraphics.TranslateTransform(-oBBox.X,-fHeight-oBBox.Y);
      Draw(oAPDFGraphics, fScale, Redline.BaseScaleX);
      oAPDFGraphics.Dispose();
      return PDFBmp;
    }

    /// <summary>比较主要的部分</summary>
    public bool CompareData(BBCopyItem bBCopyItem)
    {
      if(m_oCIIList.Count != bBCopyItem.m_oCIIList.Count) return false;
      for(int i = 0; i < m_oCIIList.Count; i++)
      {
        bool match = false;
        for(int j = 0; j < bBCopyItem.m_oCIIList.Count; j++)
        {
          if(m_oCIIList[i].CompareData(bBCopyItem.m_oCIIList[j])) match = true;
        }
        if(!match) return false;
      }
      return true;
    }

    /// <summary>比较主要的属性部分</summary>
    public bool CompareDataProperties(BBCopyItem bBCopyItem)
    {
      if(m_oCIIList.Count != bBCopyItem.m_oCIIList.Count) return false;
      for(int i = 0; i < m_oCIIList.Count; i++)
      {
        bool match = false;
        for(int j = 0; j < bBCopyItem.m_oCIIList.Count; j++)
        {
          if(m_oCIIList[i].CompareDataString(bBCopyItem.m_oCIIList[j])) match = true;
        }
        if(!match) return false;
      }
      return true;
    }

    internal Annotation FindItemByID(String pID)
    {
      foreach(BBCopyItemItem oCII in m_oCIIList)
      {
        if(oCII.Annotation.NameID == pID) return oCII.Annotation;
      }
      return null;
    }

    /// <summary>硬生成一个CopyItem的EMF图片</summary>
    public System.IO.MemoryStream CreateEMF(System.Windows.Forms.Control pControl)
    {
      BBRectangleF oBBox           = BBox;

      System.IO.MemoryStream oMemoryStream = new System.IO.MemoryStream();
      System.Drawing.Graphics oGraphics    = pControl.CreateGraphics();
      // The metafile is recorded against the control's device context; the HDC must stay acquired
      // until drawing ends and is released after the metafile graphics is disposed.
      System.Drawing.Imaging.Metafile oMetafileConvert = new System.Drawing.Imaging.Metafile(oMemoryStream, oGraphics.GetHdc());
      System.Drawing.Graphics oGDIGraphics = System.Drawing.Graphics.FromImage(oMetafileConvert);
      try
      {
        APDFGraphics oAPDFGraphics = new DradeZa.PDFGraphicsWin.PDFGraphicsGDI(oGDIGraphics, APDFGraphicsType.Normal);

        oAPDFGraphics.ScaleTransform(1.0f,-1.0f);
        oAPDFGraphics.TranslateTransform(-oBBox.X,-oBBox.Height-oBBox.Y);
        Draw(oAPDFGraphics, 1.0f, Redline.BaseScaleX);
      }
      finally
      {
        oGDIGraphics.Dispose();
        oMetafileConvert.Dispose();
        oGraphics.ReleaseHdc();
        oGraphics.Dispose();
      }

      // The stream is rewound so callers can read it from the start.
      oMemoryStream.Position = 0;
      return oMemoryStream;
    }

    /// <summary>硬算一个CopyItem的大小</summary>
    public Int64 ComputeSize()
    {
      Int32 iGlobalCount = (m_oGlobalResourceData != null ? m_oGlobalResourceData.Count : 0);
      Int64 iEstimatedSize = 0;
      foreach(BBCopyItemItem oCII in m_oCIIList)
      {
        // Items include their own resource size only when no global resources are stored;
        // otherwise those resources are counted once below by their string length.
        iEstimatedSize += oCII.GetLength(iGlobalCount == 0);
      }

      if(iGlobalCount > 0)
      {
        foreach(String sKey in m_oGlobalResourceData.Keys)
        {
          iEstimatedSize += m_oGlobalResourceData[sKey].Length;
        }
      }
      return iEstimatedSize;
    }

    [NonSerialized]
    private BBCopyItemContext _context;

    /// <summary>The documents this copy item reads its annotations and resources from; the global context when none is given.</summary>
    public BBCopyItemContext Context
    {
      get { return _context ?? BBCopyItemContext.Default; }
      set { _context = value; }
    }

    /// <summary>Whether the copy item has a context of its own rather than the global one</summary>
    private bool HasOwnContext
    {
      get { return _context != null && !_context.IsGlobalContext; }
    }

    /// <summary>The page of the copy item's own context, or null when it uses the global context.</summary>
    internal Page ContextPage
    {
      get { return HasOwnContext ? _context.Page : null; }
    }

    /// <summary>An empty copy item of the given context</summary>
    public BBCopyItem(BBCopyItemContext pContext) : this(null, BBRectangleF.Empty, pContext) { }

    /// <summary>A copy item of the given context, offset by the copied box on the given page</summary>
    public BBCopyItem(Page pPage, BBRectangleF pBoundingBox, BBCopyItemContext pContext) : this(pPage, pBoundingBox)
    {
      _context = pContext;
    }

    /// <summary>Copies the copy item into another context (its annotations go to that context's page)</summary>
    public BBCopyItem CloneMove(BBCopyItemContext pContext)
    {
      return new BBCopyItem(this, pContext);
    }

    /// <summary>Takes the stored data of the item holding the given annotation from that annotation again.</summary>
    public void RefreshData(Annotation pAnnot, GetDataFlgs pGetDataFlgs)
    {
      BBCopyItemItem oCII = m_oCIIList.FirstOrDefault(pItem => pItem.Annotation == pAnnot);
      if(oCII != null) oCII.RefreshData(pGetDataFlgs);
    }

    /// <summary>
    /// Builds the annotations of the items that have none (a copy item read back from the clipboard
    /// keeps only their data), after putting its stored resources in the store they read from.
    /// </summary>
    public void CheckAnnotation()
    {
      if(m_oCIIList.Count == 0 || m_oCIIList[0].Annotation != null) return;
      if(m_oGlobalResourceData != null)
      {
        foreach(KeyValuePair<String, String> oRes in m_oGlobalResourceData) GlobalPDFRes.Set(oRes.Key, oRes.Value);
      }
      foreach(BBCopyItemItem oCII in m_oCIIList) oCII.CheckAnnotation(this);
    }

    /// <summary>A copy item built from a tool set's item: its name, source offset, resources, the item and its children</summary>
    /// <param name="pToolSetItem">a tool set's item</param>
    /// <param name="pContext">the context whose resource store takes the item's resources</param>
    public BBCopyItem(ToolSetItem pToolSetItem, BBCopyItemContext pContext)
    {
      _context              = pContext;
      m_oGlobalResourceData = new Dictionary<String, String>();
      // A value the tool set cannot give leaves the name null or the coordinate 0.
      try { m_sName = pToolSetItem.Name(); } catch { }
      float fX = 0.0f;
      float fY = 0.0f;
      try { fX = pToolSetItem.X(); } catch { }
      try { fY = pToolSetItem.Y(); } catch { }
      m_oOffset = new PointF(fX, fY);

      foreach(ToolResource oRes in pToolSetItem.Resources())
      {
        try
        {
          GlobalPDFRes.Set(oRes.Id(), oRes.Data());
        }
        catch(Exception oEx)
        {
          PDFUtil.Report.Err(oEx);
        }
      }

      m_oCIIList.Add(new BBCopyItemItem(this, pToolSetItem));
      foreach(ToolSetItemChild oChild in pToolSetItem.Children()) m_oCIIList.Add(new BBCopyItemItem(this, oChild));
      SortAnnotations();
    }

    /// <summary>The copy item's control-point bounds (In BBCoordinateSpace)</summary>
    public BBRectangleF FindBoundingBoxControlPoints()
    {
      if(m_oCIIList.Count == 0) return BBRectangleF.Empty;
      return Annotation.FindBoundingBoxControlPoints(m_oCIIList.Select(pItem => pItem.Annotation).ToList());
    }

    /// <summary>
    /// Whether the items form one whole: a single item, or exactly one grouped parent with every
    /// markup either a parent or a child of the group.
    /// </summary>
    public bool CheckIntegrity()
    {
      if(m_oCIIList.Count == 0) return false;
      if(m_oCIIList.Count == 1) return true;
      List<Annotation> oAnnots = Annotations;
      if(oAnnots.Count(pAnnot => pAnnot.IsGroupedParent) != 1) return false;
      return !oAnnots.OfType<AnnotationMarkup>().Any(pMarkup => pMarkup.IsGroupedParent == pMarkup.IsGroupedChild);
    }

    /// <summary>
    /// Repairs the group structure of items that fail CheckIntegrity: rebuilds the reply and group
    /// links of each markup, then regroups a Cloud9 pair (cloud polygon and its free text) or all the
    /// annotations, and as a last resort clears every markup's group and groups them again.
    /// </summary>
    /// <param name="pTitle">the name the repair is reported under</param>
    /// <returns>whether the items form one whole afterwards</returns>
    public bool RepairIntegrity(String pTitle = null)
    {
      if(CheckIntegrity()) return true;
      String sTitle = pTitle ?? "Copy Item";
      try
      {
        foreach(BBCopyItemItem oCII in m_oCIIList)
        {
          AnnotationMarkup oMarkup = oCII.Annotation as AnnotationMarkup;
          if(oMarkup == null) continue;
          oMarkup.BuildReplyStructure(null, null);
          oMarkup.BuildNestedGroupStructure(null, null);
          oCII.UpdateItem(oCII.Annotation);
        }
        if(CheckIntegrity()) return true;

        List<Annotation> oAnnots = Annotations;
        AnnotationPolygon oPolygon = (oAnnots.Count == 2 ? oAnnots[0] as AnnotationPolygon : null);
        AnnotationFreeText oFreeText = (oAnnots.Count == 2 ? oAnnots[1] as AnnotationFreeText : null);
        if(oPolygon != null && oPolygon.PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9 && oFreeText != null && oFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
        {
          Annotation.GroupAnnotations(new List<Annotation> { oFreeText, oPolygon });
          PDFUtil.Report.Warn(sTitle + " repaired Cloud9 structure");
        }
        else
        {
          try
          {
            Annotation.GroupAnnotations(oAnnots);
            foreach(BBCopyItemItem oCII in m_oCIIList) oCII.UpdateItem(oCII.Annotation);
          }
          catch(Exception oEx)
          {
            PDFUtil.Report.Err(oEx);
          }
          PDFUtil.Report.Warn(sTitle + " repaired Group structure");
        }
        if(CheckIntegrity()) return true;

        foreach(BBCopyItemItem oCII in m_oCIIList)
        {
          AnnotationMarkup oMarkup = oCII.Annotation as AnnotationMarkup;
          if(oMarkup != null) oMarkup.ResetGroup();
        }
        Annotation.GroupAnnotations(Annotations);
        return CheckIntegrity();
      }
      catch(Exception oEx)
      {
        PDFUtil.Report.Err(sTitle + " RepairIntegrity", oEx);
        return false;
      }
    }
  }
}
