namespace Mirilix.Redline.DockTabs.ToolChest {
	using System.Windows.Forms;

	using Mirilix.Utilities.GUI.Controls;
	using Mirilix.Utilities.GUI.Delegate;
	using Mirilix.Utilities.GUI.Icon;
	using Mirilix.Utilities.GUI.ViewColor;
	using Mirilix.Utilities.GUI.Support;
	using Mirilix.Utilities.GUI.Events;
	using Mirilix.Utilities.GUI.Action;

	using Mirilix.Registration;

	using DradeZa;
	using DradeZa.Annotations;
	using DradeZa.Shared;
	using DradeZa.Shared.Tool;

	public class ToolChestViewRecent : ToolChestView
	{
		#region Fields
		private ToolChestRow m_oRowMarkups;
		private ToolChestRow m_oRowDistribution;
		#endregion

		#region Constructors
		public ToolChestViewRecent(DockTabToolChest pDockTabToolChest, string pTitle)
			: base(pDockTabToolChest, pTitle, "Recent Tools")
		{
			// Row Markups
			m_oRowMarkups = new ToolChestRow(this, Properties.Resources.Tool_RecentRowMarkups, true);
			// Row Distribution
			m_oRowDistribution = new ToolChestRow(this, Properties.Resources.Tool_RecentRowDistribution, true);

			m_oRows.Add(m_oRowMarkups);
			m_oRows.Add(m_oRowDistribution);

			// Load Status is done
			m_eLoadStatus = ToolSetLoadStatus.Success;
		}
		#endregion

		#region Overrides
		public override bool IsRecents
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Each item is placed in the markups row or the distribution row by the type of its
		/// primary annotation. Types not listed here are not added, and false is returned.
		/// </summary>
		internal override bool AddItem(ToolChestItem pToolChestItem)
		{
			Annotation oAnnotation = pToolChestItem.PrimaryAnnotation;
			bool bResult = false;

			// Count annotations dont go to recent
			if (oAnnotation is AnnotationMeasureCount)
			{
			}

			// If this is a copy item, it always go to the distribution category.  We must check for a
			// copy item before inspecting it to go into markups or distribution
			else if (pToolChestItem.CopyItem.CopyItemItems.Count > 1)
			{
				// Items holding more than one copy entry always go to distribution. This check
				// runs before the annotation type is inspected, so a copy of ink or text does not
				// land in markups.
				bResult = m_oRowDistribution.AddItem(0, pToolChestItem, true, 10);	
			}

			// If not a MeasureCount or copy item, it is either markup or distribution
			else 
			{
				if (oAnnotation is AnnotationInk)
				{
					// Items are added at position 0 of the row, with the same arguments used for
					// every row.
					bResult = m_oRowMarkups.AddItem(0, pToolChestItem, true, 10);
				}
				else if (oAnnotation is AnnotationText)
				{
					bResult = m_oRowMarkups.AddItem(0, pToolChestItem, true, 10);
				}
				else if (oAnnotation is AnnotationFreeText)
				{
					bResult = m_oRowMarkups.AddItem(0, pToolChestItem, true, 10);
				}
				else if (oAnnotation is AnnotationPolyline || oAnnotation is AnnotationLine)
				{
					bResult = m_oRowDistribution.AddItem(0, pToolChestItem, true, 10);
				}
				else if (oAnnotation is AnnotationBBImage || oAnnotation is AnnotationBRXStamp)
				{
					bResult = m_oRowDistribution.AddItem(0, pToolChestItem, true, 10);
				}
				else if (oAnnotation is AnnotationSquare || oAnnotation is AnnotationCircle || oAnnotation is AnnotationPolygon)
				{
					bResult = m_oRowDistribution.AddItem(0, pToolChestItem, true, 10);
				}
			}
			
			return bResult;
		}
		#endregion
	}
}
