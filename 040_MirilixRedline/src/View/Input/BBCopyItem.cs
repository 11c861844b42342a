/*
 * Holds a copied group of annotations as a list of BBCopyItemItem entries, plus global PDF
 * resources they refer to, so the group can be saved to XML, read back, cloned, previewed and
 * pasted onto a page. SaveCopyItem writes the referenced resources first, then Name, then the
 * first item directly under the current element and each later item inside a "Child" element. The
 * XML constructor reads that layout back and sorts the items by Index. Paste wraps the whole paste
 * in one undo step, pastes each item at the given point, rebuilds the grouping among the copies
 * and can multi-select the top-level results.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using Mirilix.Redline.Properties;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace Mirilix.Redline.View.Input
{
	[Serializable]
	internal class BBCopyItem
	{
		#region MEMBERS

		public const string NAME = "Mirilix.Redline.View.Input.BBCopyItem";

		private List<BBCopyItemItem> mp_ltCopyItemItems;
		private string mp_strName;
		/// <summary>
		/// Resource id to data pairs captured by StoreGlobalResources; Paste writes them back to
		/// the global store when the first item has no annotation.
		/// </summary>
		private Dictionary<string, string> mp_dGlobalResources;

		#endregion MEMBERS

		#region CONSTRUCTOR

		public BBCopyItem()
		{
			mp_ltCopyItemItems = new List<BBCopyItemItem>();
			mp_strName = "CopyItem";
			mp_dGlobalResources = new Dictionary<string, string>();
		}

		/// <summary>
		/// Items are cloned with the new copy as their owner, and the resource dictionary is copied
		/// into a new instance; a null source dictionary yields an empty one.
		/// </summary>
		private BBCopyItem( BBCopyItem pItem )
		{
			mp_ltCopyItemItems = new List<BBCopyItemItem>();
			mp_strName = pItem.Name;

			foreach ( BBCopyItemItem oC in pItem.mp_ltCopyItemItems )
			{
				mp_ltCopyItemItems.Add( oC.Clone( this) );
			}

			if ( pItem.mp_dGlobalResources == null )
			{
				mp_dGlobalResources = new Dictionary<string, string>();
			}
			else
			{
				mp_dGlobalResources = new Dictionary<string, string>( pItem.mp_dGlobalResources );
			}
		}

		public BBCopyItem Clone()
		{
			return new BBCopyItem( this );
		}

		public BBCopyItem( Redline pRedline, XmlNode pNode )
		{
			mp_ltCopyItemItems = new List<BBCopyItemItem>();

			// A missing Name element, or one with no content, leaves the name null rather than the
			// default "CopyItem".
			XmlNode node = pNode.SelectSingleNode( "Name" );
			if ( node != null )
				mp_strName = node.FirstChild != null ? node.FirstChild.Value : null;
			else
				mp_strName = null;

			XmlNodeList nodeS = pNode.SelectNodes( "Resources" );
			if ( nodeS != null )
				foreach ( XmlNode n in nodeS )
				{
					try
					{
						// ID and Data are zipped hex strings that are decoded and written straight
						// into the document set's global resources; a malformed entry is reported
						// and skipped while later entries still load.
						string id = PDFUtil.ZippedHexStringToString( n.SelectSingleNode( "ID" ).FirstChild.Value );
						string v = PDFUtil.ZippedHexStringToString( n.SelectSingleNode( "Data" ).FirstChild.Value );
						pRedline.Documents.GlobalPDFRes.Set( id, v );
					}
					catch ( Exception e )
					{
						PDFUtil.Report.Err( e );
					}
				}

			// The node itself holds the first item and each Child node holds one more, matching
			// the layout SaveCopyItem writes.
			mp_ltCopyItemItems.Add( new BBCopyItemItem( pRedline, this, pNode ) );
			XmlNodeList child = pNode.SelectNodes( "Child" );
			if ( child != null )
			{
				foreach ( XmlNode n in child )
				{
					mp_ltCopyItemItems.Add( new BBCopyItemItem( pRedline, this, n ) );
				}
			}
			SortAnnotations();
		}

		#endregion CONSTRUCTOR

		#region PUBLIC METHODS

		public string Name
		{
			get
			{
				return mp_strName;
			}
			set
			{
				mp_strName = value;
			}
		}

		public bool Editable
		{
			set
			{
				// Write-only; the value is pushed onto each item's annotation.
				foreach ( BBCopyItemItem oCI in mp_ltCopyItemItems )
				{
					oCI.Annotation.Editable = value;
				}
			}
		}

		public void StoreGlobalResources( Redline pRedline )
		{
			List<string> rids = GlobalResList;
			foreach ( string n in rids )
			{
				string v = null;
				// Only ids present in the global store are copied, and an id already stored is
				// overwritten.
				if ( pRedline.Documents.GlobalPDFRes.Get( n, out v ) )
				{
					mp_dGlobalResources[n] = v;
				}
			}
		}

		/// <summary>
		/// Returns the first grouped parent, else the first item's annotation, else null when there
		/// are no items.
		/// </summary>
		public Annotation PrimaryAnnotation
		{
			get
			{
				foreach ( BBCopyItemItem n in mp_ltCopyItemItems )
				{
					if ( n.Annotation.IsGroupedParent )
					{
						return n.Annotation;
					}
				}
				if ( mp_ltCopyItemItems.Count > 0 )
				{
					return mp_ltCopyItemItems[0].Annotation;
				}
				return null;

			}
		}

		public List<Annotation> Annotations
		{
			get
			{
				List<Annotation> lret = new List<Annotation>();
				foreach ( BBCopyItemItem n in mp_ltCopyItemItems )
				{
					AnnotationMarkup m = n.Annotation as AnnotationMarkup;
					if ( m != null && m.IsGroupedParent )
					{
						// Grouped parent markups are moved to the front; with several, later ones
						// end ahead of earlier ones, so items A, P1, B, P2 give P2, P1, A, B.
						lret.Insert( 0, m );
					}
					else
					{
						lret.Add( n.Annotation );
					}
				}
				return lret;
			}
		}

		public void Delete()
		{
			foreach ( BBCopyItemItem oC in mp_ltCopyItemItems )
			{
				oC.Delete();
			}
		}
		public void SaveCopyItem( Redline pRedline, XmlTextWriter pXmlTextWriter )
		{
			// Nothing at all is written for an empty copy; the resource data written comes from
			// the current global store, not from mp_dGlobalResources.
			if ( mp_ltCopyItemItems.Count > 0 )
			{
				List<string> rids = GlobalResList;
				if ( rids != null )
				{
					foreach ( string n in rids )
					{
						string v = null;
						if ( pRedline.Documents.GlobalPDFRes.Get( n, out v ) )
						{
							pXmlTextWriter.WriteStartElement( "Resources" );
							pXmlTextWriter.WriteElementString( "ID", PDFUtil.StringToZippedHexString( n ) );
							pXmlTextWriter.WriteElementString( "Data", PDFUtil.StringToZippedHexString( v ) );
							pXmlTextWriter.WriteEndElement();
						}
					}
				}

				// Item 0 is written without a Child wrapper, so it must stay the item the XML
				// constructor reads from the node itself.
				BBCopyItemItem aPrimary = this.mp_ltCopyItemItems[0];
				pXmlTextWriter.WriteElementString( "Name", mp_strName );

				aPrimary.Save( pXmlTextWriter );
				for ( int i = 1; i < mp_ltCopyItemItems.Count; i++ )
				{
					pXmlTextWriter.WriteStartElement( "Child" );
					BBCopyItemItem aItem = mp_ltCopyItemItems[i];
					aItem.Save( pXmlTextWriter );
					pXmlTextWriter.WriteEndElement();
				}
			}
		}

		public List<string> GlobalResList
		{
			get
			{
				List<string> ret = new List<string>();

				foreach ( BBCopyItemItem n in mp_ltCopyItemItems )
				{
					ret.AddRange( n.GlobalResList );
				}

				return ret;
			}
		}

		public RectangleF BBox
		{
			get
			{
				if ( mp_ltCopyItemItems.Count == 0 )
				{
					return RectangleF.Empty;
				}
				// The union starts from item 0, so the result always includes it; an empty list
				// gives RectangleF.Empty.
				RectangleF ret = mp_ltCopyItemItems[0].BBox;
				foreach ( BBCopyItemItem n in mp_ltCopyItemItems )
				{
					ret = RectangleF.Union( ret, n.BBox );
				}
				return ret;
			}
		}

		public void AddItem( Redline pRedline, Annotation pAnnotation, RectangleF pBoundingBox )
		{
			// A null annotation is ignored and adds no item.
			if ( pAnnotation != null )
			{
				mp_ltCopyItemItems.Add( new BBCopyItemItem( pRedline, this, pAnnotation, pBoundingBox ) );
			}
		}

		public void SortAnnotations()
		{
			if ( mp_ltCopyItemItems.Count > 1 )
			{
				// Items are ordered by ascending Index; the comparer returns -1 whenever either
				// side is null.
				mp_ltCopyItemItems.Sort( delegate( BBCopyItemItem pFirst, BBCopyItemItem pSecond )
				{
					if ( pFirst != null && pSecond != null )
					{
						return pFirst.Index.CompareTo( pSecond.Index );
					}
					return -1;
				} );
			}
		}

		#endregion PUBLIC METHODS

		#region INTERNAL METHODS

		internal bool Paste( Redline pRedline, Page pPage, PDFDocumentTab pTab, PointF pPoint, bool pSelect, bool pGroupUndo, out List<Annotation> pAnnotations )
		{
			// Uses the default paste undo label and no undo image.
			return Paste( pRedline, pPage, pTab, pPoint, Resources.STR_BEGIN_PASTE, null, pSelect, pGroupUndo, out pAnnotations );
		}

		internal bool Paste( Redline pRedline, Page pPage, PDFDocumentTab pTab, PointF pPoint, string pUndoName, Image pUndoImage, bool pSelect, bool pGroupUndo, out List<Annotation> pAnnotations )
		{
			pAnnotations = new List<Annotation>();
			// No page or no items returns false before any undo step is opened.
			if ( pPage == null || mp_ltCopyItemItems.Count == 0 )
			{
				return false;
			}

			Document doc = pPage.Doc;
			try
			{
				PagePosition position = pTab != null ? pTab.Info.CurrentPosition : null;
				// The undo step opened here is always closed in the finally block, with the image
				// variant only when an image was given, so an exception during paste still ends
				// it.
				pRedline.UndoManager.Begin( doc, pUndoName, pGroupUndo, position );

				// When the first item carries no annotation, the stored resources are pushed into
				// the global store before any item is pasted.
				if ( mp_ltCopyItemItems[0].Annotation == null )
				{
					List<string> keys = new List<string>( mp_dGlobalResources.Keys );
					foreach ( string key in keys )
					{
						pRedline.Documents.GlobalPDFRes.Set( key, mp_dGlobalResources[key] );
					}
				}

				foreach ( BBCopyItemItem oItem in mp_ltCopyItemItems )
				{
					// Each item is pasted at the same point, and results keep item order.
					pAnnotations.Add( oItem.Paste( pPage, pPoint ) );
				}

				// Grouping is rebuilt among the pasted copies before any selection is made.
				AnnotationMarkup.BuildGroupStructure( pAnnotations );

				PDFTabInfo info = null;
				if ( pTab != null )
				{
					info = pTab.Info;
					// The tab's active annotation is cleared before the pasted annotations are
					// multi-selected.
					info.ActiveAnnotation = null;
				}

				foreach ( Annotation oAnnotation in pAnnotations )
				{
					AnnotationMarkup m = oAnnotation as AnnotationMarkup;
					// Grouped children are skipped, so selection only picks top-level annotations.
					if ( m == null || !m.IsGroupedChild )
					{
						if ( pSelect && info != null )
						{
							info.ProcessMultiSelectAnnotation( oAnnotation );
						}
					}
				}
			}
			finally
			{
				if ( pUndoImage != null )
				{
					pRedline.UndoManager.End( doc, pUndoName, pUndoImage );
				}
				else
				{
					pRedline.UndoManager.End( doc );
				}
			}
			return true;
		}

		internal void RenderPreview( APDFGraphics pGraphics, float pDeltaX, float pDeltaY )
		{
			foreach ( BBCopyItemItem oItem in mp_ltCopyItemItems )
			{
				oItem.RenderPreview( pGraphics, pDeltaX, pDeltaY );
			}
		}

		internal bool IsEqual( BBCopyItem pItem )
		{
			// Items are compared pairwise in list order, so the same items in a different order
			// are not equal.
			if ( mp_ltCopyItemItems.Count != pItem.mp_ltCopyItemItems.Count )
			{
				return false;
			}

			for ( int i = 0; i < mp_ltCopyItemItems.Count; i++ )
			{
				if ( !mp_ltCopyItemItems[i].IsEqual( pItem.mp_ltCopyItemItems[i] ) )
				{
					return false;
				}
			}
			return true;
		}

		internal Annotation GetByName( string pName )
		{
			foreach ( BBCopyItemItem oItem in mp_ltCopyItemItems )
			{
				// Returns the first item whose annotation NameID matches, or null.
				if ( oItem.Annotation.NameID == pName )
				{
					return oItem.Annotation;
				}
			}
			return null;
		}

		#endregion INTERNAL METHODS

		#region PROPERTIES

		public List<BBCopyItemItem> CopyItemItems
		{
			get
			{
				// The live list is returned, so changes to it change this copy item.
				return mp_ltCopyItemItems;
			}
		}

		#endregion PROPERTIES
	}
}
