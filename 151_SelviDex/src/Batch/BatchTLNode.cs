/*
 * Represents one CAD drawing row in the batch plot tree list, tied to its plot file and drawing
 * data. Refresh fills four text columns from the drawing, and CalcStateImage then picks an icon
 * from the file extension and overlays the missing or opened state. Error messages build up
 * through the ErrorMessage setter until ClearErrors empties them. ClearErrors then writes a reset
 * state index back to the drawing or plot file data.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;


using Mirilix.Plugins.UI;
using Mirilix.Plugins.UI.WinForms;
using Mirilix.Plugins.UI.WinForms.TreeListView;

#endregion

namespace SelviDex.Batch
{

	/// <summary>
	/// Tree list node for the batch plot library.
	/// </summary>
	public class BatchTLNode : TLNode, IBatchTLNode
	{
		#region Buzzword Bingo Fields

		public const int LINE_TYPE_PLOT = 1;
		public const int LINE_TYPE_DOC = 2;
		public const int LINE_TYPE_BLANK = -1;

		/// <summary>
		/// ClearErrors switches on this value, and the constructor always sets LINE_TYPE_DOC, which
		/// nothing in this class changes.
		/// </summary>
		private int m_iLineType;

		private PlotFileData m_oPlotFile = null;
		private CADDrawingData m_oCADDrawing = null;
		private List<string> m_oErrorMessage = null;

		private BatchImages m_oImages = null;

		#endregion

		public bool IsMissing
		{
			get;
			private set;
		}

		public string Stamps
		{
			get;
			private set;
		}

		public BatchIconStatus Status
		{
			get;
			set;
		}

		#region Constructors

		public BatchTLNode(PlotFileData pPlotFile, int pImageIndex) : this(pPlotFile, null)
		{
		}

		public BatchTLNode(PlotFileData pPlotFile) : this(pPlotFile, null)
		{
		}

		public BatchTLNode(PlotFileData pPlotFile, CADDrawingData pCADDrawing) : base(true, false)
        {
            #region Init
			m_oPlotFile = pPlotFile;
			m_oCADDrawing = pCADDrawing;

			m_iLineType = LINE_TYPE_DOC;

			m_oErrorMessage = new List<string>();

			m_oImages = new BatchImages();
			#endregion

			Refresh();
		}
		#endregion

		#region Properties

		public PlotFileData PlotFile
		{
			get 
			{ 
				return m_oPlotFile; 
			}
		}

		public CADDrawingData CADDrawing
		{
			get 
			{ 
				return m_oCADDrawing; 
			}
		}

		public int LineType
		{
			get 
			{ 
				return m_iLineType; 
			}
		}

		public int Index
		{
			get { return this.ChildIndex; }
		}

		public TLNode ParentNode
		{
			get { return this.Parent; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Refreshes this treelistnode with the current data in the CAD drawing object
		/// </summary>
		public void Refresh()
		{
			// Pads to at least four textbox sub items so the updates below can address indices 0
			// to 3.
			while (SubItemCount < 4)
			{
				AddSubItem(new TLSubItemTextbox("", false));
			}

			UpdateSubItem(0, CADDrawing.FileName);   //  Filename
			UpdateSubItem(1, CADDrawing.FilePath);    //  File Path

            //  Layout
            UpdateSubItem(2, CADDrawing.Layout);

            // Pageset
            if (CADDrawing.PageSetupType == pbPageSetupTypeEnu.pbApplicationCustomPageSetup)
            {
                // For a custom page setup with a file name, column 3 shows the plot setup followed
                // by that file name in parentheses.
                if (!String.IsNullOrEmpty(CADDrawing.PageSetupFileName))
                    UpdateSubItem(3, CADDrawing.PlotSetup + " (" + CADDrawing.PageSetupFileName + ")");
                else
                    UpdateSubItem(3, CADDrawing.PlotSetup);
            }
            else
            {
                UpdateSubItem(3, CADDrawing.PlotSetup);
            }

			CalcStateImage();
		}

		/// <summary>
		/// Updates a subitem at the given index with the passed text.
		/// </summary>
		private void UpdateSubItem(int index, String text)
		{
			TLSubItemTextbox subItem = null;

			subItem = GetSubItem(index) as TLSubItemTextbox;
			// The layout and page setup columns are shown through localization, while the file
			// name and path are shown as they are.
			if (index == 2 || index == 3)
			{
				subItem.Text = Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword(text);
			}
			else
			{
				subItem.Text = text;
			}
		}

        public void CalcStateImage()
        {
			var iconIndex = BatchUtilities.Iconinator.GetIconIndex(false, CADDrawing.FileExt);

            //  Check missing file
            var img = BatchUtilities.Iconinator.IconImageListSmall.Images[iconIndex.SmallIcon];
		    // A missing file gets only the Missing state and returns early, so the opened overlay
		    // is not applied to it.
		    if (!System.IO.File.Exists(CADDrawing.FullPath))
			{
                IsMissing = true;
                Status = BatchIconStatus.Missing;
                this.Image = this.m_oImages.GetIconImage(img, BatchIconStatus.Missing);
                return;
			}
			IsMissing = false;
		    Status = BatchIconStatus.Normal;

		    // Status is used as flags, so Opened is combined with Normal rather than replacing it.
		    if (CADDrawing.IsOpened)
		    {
				// It's opened so stack it
                Status |= BatchIconStatus.Opened;
		    }
            this.Image = this.m_oImages.GetIconImage(img, Status);
        }

        public int StateIndex
        {
            set
            {
                // Write-only: the value goes to the drawing data when there is one, and to the
                // plot file data otherwise.
                if(m_oCADDrawing != null)
                    m_oCADDrawing.StateIndex = value;
                else
                    m_oPlotFile.StateIndex = value;
            }
        }


        /// <summary>
		/// Gets the CAD drawing ID.
		/// </summary>
		public uint ID
		{
			// Reads the drawing's ID, so it needs a node that was created with drawing data.
			get { return m_oCADDrawing.ID; }
		}

		/// <summary>
		/// Gets or sets the error message from the object.
		/// </summary>
		public String ErrorMessage
		{
			get
			{
				// Messages are joined with CRLF between them and none before the first, and with
				// no messages the result is the empty string.
				if (m_oErrorMessage.Count > 0)
				{
					bool first = false;
					StringBuilder builder = new StringBuilder();
					foreach (string msg in m_oErrorMessage)
					{
						if (first)
						{
							builder.Append("\r\n");
						}
						first = true;
						builder.Append(msg);
					}
					return builder.ToString();
				}
				// If no message return ""
				return "";
			}
			set
			{
				// Setting adds to the list instead of replacing it, and null or empty values are
				// ignored.
				if (value != null && value.Length > 0)
				{
					m_oErrorMessage.Add(value);
				}
			}
		}

		/// <summary>
		/// Clears the error message and resets the image to a neutral state.
		/// </summary>
		public void ClearErrors()
		{
			// Clear the error mesage
			if (m_oErrorMessage.Count > 0)
			{
				m_oErrorMessage.Clear();
			}

			// Calculate a new image
			int stateIndex = -1;
			// Example: for a document line with an opened drawing, stateIndex goes from -1 to 3,
			// and the StateIndex setter then overwrites the -1 just stored with 3; otherwise -1 is
			// written.
			switch (this.LineType)
			{
				case 1:
					{
						m_oPlotFile.StateIndex = -1;
						break;
					}
				case 2:
					{
						m_oCADDrawing.StateIndex = -1;
						if (m_oCADDrawing.IsOpened)
							stateIndex += 4;
						break;
					}
			}

			// Now set the state
			StateIndex = stateIndex;
		}

		#endregion
	}
}
