using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Actions
{
	/// <summary>Go to action.</summary>
	/// <remarks>The PDF specification defines this action as "Change the view to a specified destination (page, location, and magnification factor)."</remarks>
	/// <seealso cref="Destination" />
	public class ActionGoTo : AAction
	{
		internal ActionGoTo(Document pDoc, PDFDictionary pDict)
			: base(pDoc, pDict)
		{ }

		/// <summary>
		/// Wraps a bare destination array in a new dictionary under "D", with no action dictionary
		/// passed to the base.
		/// </summary>
		internal ActionGoTo(Document pDoc, PDFObject pArray)
			: base(pDoc, (PDFDictionary)null)
		{
			m_oDict = new PDFDictionary();
			m_oDict["D"] = pArray;
		}

		internal ActionGoTo(Document pDoc)
			: base(pDoc, "GoTo")
		{ }

		/// <summary>
		/// Give a page, sets the Destination to that page with <see cref="DestinationTypeEnu.FitWindow" />.
		/// </summary>
		/// <param name="pPage">Page to perform action on.</param>
		public void EditFit(Page pPage)
		{
			if (m_bAdded)
				m_oDoc.RemovePdfObject(m_oDict.RawDO);
			m_oDict["D"] = Destination.ManualCreate(m_oDoc, pPage);
			// Registers the dictionary with the document only on the first edit; m_bAdded keeps
			// later edits from adding it a second time.
			if (!m_bAdded)
			{
				m_oDoc.AddPdfObject(m_oDict);
				m_bAdded = true;
			}
		}

		/// <summary>
		/// Given a page and x, y point, sets the Destination to that page with <see cref="DestinationTypeEnu.XYZ" /> and adjusts the view to fit the center of that point (screen center at <paramref name="pPoint" />).
		/// </summary>
		/// <param name="pPage">Page to perform action on.</param>
		/// <param name="pPoint">X, Y point to perform action on.</param>
		/// <param name="pZoom">Zoom number to set the page to.</param>
		public void EditXYZ(Page pPage, PointF pPoint, float pZoom)
		{
			if (m_bAdded)
				m_oDoc.RemovePdfObject(m_oDict.RawDO);
			m_oDict["D"] = Destination.ManualCreate(m_oDoc, pPage, pPoint.X, pPoint.Y, pZoom);
			if (!m_bAdded)
			{
				m_oDoc.AddPdfObject(m_oDict);
				m_bAdded = true;
			}
		}

		public void EditRaw(Page pPage, Boolean pRelative, Destination.DestinationTypeEnu pDestination, Single[] pParams)
		{
			if (m_bAdded)
				m_oDoc.RemovePdfObject(m_oDict.RawDO);
			m_oDict["D"] = Destination.ManualCreate(m_oDoc, pPage, pDestination, pParams);
			if (!m_bAdded)
			{
				m_oDoc.AddPdfObject(m_oDict);
				m_bAdded = true;
			}
		}

		/// <summary>
		/// Given a page, sets the Destination to that page with <see cref="DestinationTypeEnu.XYZ" /> and the top left as the current screen top left.
		/// </summary>
		/// <param name="pPage">Page to perform action on.</param>
		public void EditXYZ(Page pPage)
		{
			if (m_bAdded)
				m_oDoc.RemovePdfObject(m_oDict.RawDO);
			m_oDict["D"] = Destination.CreateXYZ(m_oDoc, pPage);
			if (!m_bAdded)
			{
				m_oDoc.AddPdfObject(m_oDict);
				m_bAdded = true;
			}
		}

		/// <summary>
		/// Given a page, sets the Destination to that page with DestinationTypeEnu.FitH and fit the horizontal axis.
		/// </summary>
		/// <param name="pPage">Page to perform action on.</param>
		/// <param name="pTop">The vertical coordinate positioned at the top edge of the window.</param>
		public void EditFitH(Page pPage, float pTop)
		{
			if (m_bAdded)
				m_oDoc.RemovePdfObject(m_oDict.RawDO);
			m_oDict["D"] = Destination.ManualCreate(m_oDoc, pPage, pTop);
			if (!m_bAdded)
			{
				m_oDoc.AddPdfObject(m_oDict);
				m_bAdded = true;
			}
		}

		/// <summary>
		/// Given a page, sets the Destination to that page with DestinationTypeEnu.FitV and fit the vertical axis.
		/// </summary>
		/// <param name="pPage">Page to perform action on.</param>
		/// <param name="pLeft">The horizontal coordinate positioned at the left edge of the window.</param>
		public void EditFitV(Page pPage, float pLeft)
		{
			if (m_bAdded)
				m_oDoc.RemovePdfObject(m_oDict.RawDO);
			m_oDict["D"] = Destination.CreateFitV(m_oDoc, pPage, pLeft);
			if (!m_bAdded)
			{
				m_oDoc.AddPdfObject(m_oDict);
				m_bAdded = true;
			}
		}

		/// <summary>
		/// Given a page, sets the Destination to that page with type DestinationTypeEnu.FitBH and fit the horizontal axis.
		/// </summary>
		/// <param name="pPage">Page to perform action on.</param>
		/// <param name="pTop">The vertical coordinate positioned at the top edge of the window.</param>
		public void EditFitBH(Page pPage, float pTop)
		{
			if (m_bAdded)
				m_oDoc.RemovePdfObject(m_oDict.RawDO);
			m_oDict["D"] = Destination.CreateFitBH(m_oDoc, pPage, pTop);
			if (!m_bAdded)
			{
				m_oDoc.AddPdfObject(m_oDict);
				m_bAdded = true;
			}
		}

		/// <summary>
		/// Given a page, sets the Destination to that page with type DestinationTypeEnu.FitR and fit the given rectangle.
		/// </summary>
		/// <param name="pPage">Page to perform action on.</param>
		public void EditFitR(Page pPage, RectangleF pRect)
		{
			if (m_bAdded)
				m_oDoc.RemovePdfObject(m_oDict.RawDO);
			m_oDict["D"] = Destination.ManualCreate(m_oDoc, pPage, pRect);
			if (!m_bAdded)
			{
				m_oDoc.AddPdfObject(m_oDict);
				m_bAdded = true;
			}
		}

		/// <summary>
		/// A string or name in "D" is a named target; any other value, such as a page array,
		/// returns false with pName null.
		/// </summary>
		public Boolean TryGetNamedDestination(out String pName)
		{
			pName = null;

			PDFObject oDest = m_oDoc.ResolveXRefPtr(m_oDict["D"]);
			PDFString oNamedDestString = oDest as PDFString;
			if (oNamedDestString != null)
			{
				// Strings are decoded as PDF text strings so their text encoding is applied.
				pName = new PDFTextString(oNamedDestString).Value;
				return true;
			}

			PDFName oNamedDestName = oDest as PDFName;
			if (oNamedDestName != null)
			{
				pName = oNamedDestName.Value;
				return true;
			}

			return false;
		}

		public void EditString(string pName)
		{
			if (m_bAdded)
				m_oDoc.RemovePdfObject(m_oDict.RawDO);
			// Stores the name as an encoded text string, making this a named target.
			m_oDict["D"] = new PDFTextString(pName).Encode();
			if (!m_bAdded)
			{
				m_oDoc.AddPdfObject(m_oDict);
				m_bAdded = true;
			}
		}

		/// <summary>Gets the destination.</summary>
		/// <value>The destination.</value>
		public Destination Destination
		{
			get
			{
				PDFObject oDestObj = m_oDoc.ResolveXRefPtr(m_oDict["D"]);
                // Missing "D" yields no destination, which IsBroken reports as broken.
                if (oDestObj == null)
                    return null;

				Destination oDest = Destination.Create(m_oDoc, oDestObj);
				// Links the destination back to this action.
				if (oDest != null)
					oDest.AddAction(this);
				return oDest;
			}
		}

		/// <summary>Gets the text type.</summary>
		/// <value>The text type.</value>
		public override String TextType
		{
			get { return Mirilix.Properties.Resources.MsgPageInDoc; }
		}

		/// <summary>Gets the text description.</summary>
		/// <value>The text description.</value>
		public override String TextDescription
		{
			get
			{
				String sRet = null;
				PDFString oString = m_oDoc.ResolveXRefPtr(m_oDict["D"]) as PDFString;
                if (oString != null)
                      sRet = new PDFTextString(oString).Value;

                Destination oDest = Destination;
				if (oDest != null)
				{
					String sPage = null;
					Page oPage = oDest.Page;
					if (oPage != null)
					{
						String sPageLabel = oPage.PageLabel(false);
						// Without a page label, the page number is 1-based: Index 2 gives the
						// StrPage text followed by "3".
						if (sPageLabel == null)
							sPageLabel = Mirilix.Properties.Resources.StrPage + " " + (oPage.Index + 1);
							
						String sDest = oDest.ZoomDescription;
                        sPage = sPageLabel + " (" + sDest + ")";
						if (!String.IsNullOrEmpty(sRet))
						{
							StringBuilder sb = new StringBuilder();
							sb.Append(sRet);
							if (!String.IsNullOrEmpty(sPage))
							{
								sb.Append(" - ");
								sb.Append(sPage);
							}
							sPage = sb.ToString();
						}

						return sPage;
					}
				}
				string sErrorRet = Mirilix.Properties.Resources.StrBroken;
				if (String.IsNullOrEmpty(sRet))
					return sErrorRet;
				else
					return sErrorRet + " - " + sRet;
			}
		}

		/// <summary>Gets a value indicating whether this instance is broken.</summary>
		/// <value>
		/// 	<c>true</c> if this instance is broken; otherwise, <c>false</c>.</value>
		public override Boolean IsBroken
		{
			get
			{
				Destination oDest = Destination;
				return oDest == null || oDest.IsBroken;
			}
		}

		/// <summary>Gets a value indicating whether this instance can copy.</summary>
		/// <value>
		/// 	<c>true</c> if this instance can copy; otherwise, <c>false</c>.</value>
		protected override Boolean CanCopy
		{
			get { return true; }
		}

		/// <summary>
		/// Saves the target for copy and paste; a page reference is replaced by the page's index so
		/// it can be resolved in the target document.
		/// </summary>
		internal override void GetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
		{
			base.GetData(pGlobalResIDTable, pResPrefix, pDict);
			PDFObject oDest = m_oDoc.ResolveXRefPtr(m_oDict["D"]);
			if (oDest is PDFArray)
			{
				PDFArray oDestArray = oDest as PDFArray;
				PDFArray oDestCopy = oDestArray.Clone() as PDFArray;
				PDFXRefPtr oPageRef = oDestCopy[0] as PDFXRefPtr;
				if (oPageRef != null)
				{
					// A page reference that no longer resolves is saved as index 0, the first
					// page.
					Page oPage = m_oDoc.DocCatalog.Pages.GetPage(oPageRef);
					Int32 iPageIndex = oPage != null ? oPage.Index : 0;
					oDestCopy[0] = new PDFNumber(iPageIndex);
				}
				pDict["D"] = oDestCopy;
			}
			else
			{
				String sName = "";
				if (oDest is PDFString)
					sName = (oDest as PDFString).Value;
				else if (oDest is PDFName)
					sName = (oDest as PDFName).Value;

				pDict["D"] = new PDFString(sName, PDFStringEncodeEnum.ASCII);
			}
		}

		/// <summary>
		/// Restores a target saved by GetData; returns false, leaving the current target unchanged,
		/// when it cannot be used.
		/// </summary>
		internal override bool SetData(Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
		{
			PDFObject oDest = pDict["D"];
			if (oDest is PDFArray)
			{
				PDFArray oDestArray = oDest as PDFArray;
				PDFArray oDestCopy = oDestArray.Clone() as PDFArray;
				// A temp document keeps the saved array as is, so the page stays stored as a
				// number.
				if (m_oDoc.IsTemp)
				{
					m_oDict["D"] = oDestCopy;
					return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
				}
				else if (oDestCopy[0] is PDFNumber)
				{
					Int32 iPageNo = (oDestCopy[0] as PDFNumber).ValueInt;
					// An index outside the page range, such as 5 in a four-page document, is
					// rejected.
					if (iPageNo >= 0 && iPageNo < m_oDoc.DocCatalog.Pages.Count)
					{
						oDestCopy[0] = m_oDoc.DocCatalog.Pages[iPageNo].RawDO.Ref;
						m_oDict["D"] = oDestCopy;
						return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
					}
				}
			}
			else if (oDest is PDFString)
			{
				m_oDict["D"] = oDest;

				return base.SetData(pGlobalResIDTable, pResPrefix, pDict);
			}

			return false;
		}
	}
}
