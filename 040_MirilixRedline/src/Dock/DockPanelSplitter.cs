using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using DradeZa.Util;
using Mirilix.Redline.Util;

namespace Mirilix.Redline.Dock {

	/// <summary> This class represents a vertical or horizontal split frame in a docking panel </summary>
	public class DockPanelSplitter : DockPanelBase {
		public enum SplitDirectionEnu {
			Horizontal,
			Vertical,
		}

		private DockPanelBase m_oPanel1;
		private DockPanelBase m_oPanel2;
		private SplitDirectionEnu m_eSplitDirection;
		private int m_iSplitDistance;
		private float m_fSplitRatio;

		private int m_iXmlSplitDistance;
		private float m_iXmlSplitRatio;

		private bool m_bMouseDown;
		private Point m_oMouseDownPoint;

		private IContainer components;

		/// <summary> Constructor </summary>
		public DockPanelSplitter( DockPanelBase pPanel1, DockPanelBase pPanel2, SplitDirectionEnu pSplitDirection ) {
			m_oPanel1 = pPanel1;
			m_oPanel2 = pPanel2;
			m_eSplitDirection = pSplitDirection;

			// -1 marks the split distance as unset, so the first ResizeContainers splits the panel
			// evenly.
			m_iSplitDistance = -1;
			// -1 marks the ratio as unset; OnResize only rescales once both distance and ratio are
			// positive.
			m_fSplitRatio = -1;

			// The values read from XML are held here until the next ResizeContainers, when the
			// real size is known, and are then reset to -1 so they apply once.
			m_iXmlSplitDistance = -1;
			m_iXmlSplitRatio = -1;

			m_bMouseDown = false;

			InitializeComponent();

		}

		/// <summary> Constructor for deserialization </summary>
		public DockPanelSplitter() {

			m_oPanel1 = null;
			m_oPanel2 = null;
			m_eSplitDirection = SplitDirectionEnu.Horizontal;

			m_iSplitDistance = -1;
			m_fSplitRatio = -1;

			m_iXmlSplitDistance = -1;
			m_iXmlSplitRatio = -1;

			m_bMouseDown = false;

		}

		/// <summary> Set references to <see cref="DockRoot"/> and the parent <see
		/// cref="DockPanelBase"/> of this panel.  This also calls <see
		/// cref="DockPanelBase.SetRoot"/> on the two split components. </summary>
		/// <param name="pRoot"> Reference to the root panel </param>
		/// <param name="pParent"> Reference to the parent panel  </param>
		public override void SetRoot( DockRoot pRoot, DockPanelBase pParent ) {

			base.SetRoot( pRoot, pParent );

			// Each child gets this splitter as its parent, so when a child empties, CheckCloseForm
			// and UpdateChild can swap it out here.
			m_oPanel1.SetRoot( pRoot, this );
			m_oPanel2.SetRoot( pRoot, this );

			Controls.Add( m_oPanel1 );
			Controls.Add( m_oPanel2 );

		}

		/// <summary> Sets the root panel without recursing. </summary>
		/// <see cref="SetRoot" />
		internal void SetRootNoRecurse( DockRoot pRoot, DockPanelBase pParent ) {
			// This sets only this splitter's own root and parent; the two children are not touched
			// or added to Controls.
			base.SetRoot( pRoot, pParent );
		}

		/// <summary> Returns the number of tabs in both split panels. </summary>
		public override int TabCount {

			get {

				return m_oPanel1.TabCount + m_oPanel2.TabCount;

			}

		}

		/// <summary> Recursevly calls <see cref="DockPanel.UpdateHeader"/> on both split components. </summary>
		internal override void UpdateHeaders() {

			m_oPanel1.UpdateHeaders();
			m_oPanel2.UpdateHeaders();

		}

		/// <summary> Calls <see cref="DockPanelBase.AddTabDefault"/> on the top left component. </summary>
		public override void AddTabDefault( DockTab pTab, bool pFirst ) {

			m_oPanel1.AddTabDefault( pTab, pFirst );

		}

		/// <summary> This is called when on of the split panel components has had its tab property changed.  new
		/// panels are swapped in.</summary>
		/// <param name="pOld"> The old <see cref="DockPanel"/> that contained the component </param>
		/// <param name="pNew"> The new <see cref="DockPanel"/> that contains the single component</param>
		/// <param name="pResize">T rue to resize the splitter frames according to the specified weights  </param>
		public override void UpdateChild( DockPanelBase pOld, DockPanelBase pNew, bool pResize ) {

			// Determine if the old panel was Panel1 or Panel2
			if( pOld == m_oPanel1 ) {

				// The new panel takes the old one's slot, so the Panel1/Panel2 order, and with it
				// the top/left versus bottom/right side, stays the same.
				Controls.Remove( pOld );
				m_oPanel1 = pNew;

				m_oPanel1.SetRoot( m_oRoot, this );
				Controls.Add( m_oPanel1 );

			} else if( pOld == m_oPanel2 ) {
				Controls.Remove( pOld );
				m_oPanel2 = pNew;

				m_oPanel2.SetRoot( m_oRoot, this );
				Controls.Add( m_oPanel2 );

			} else {
				// A panel that is neither child means the tree is out of step, so this throws
				// instead of silently ignoring it.
				throw new Exception( "Old must be one of the two panels" );
			}

			if( pResize ) {
				ResizeContainers();
			}

		}

		/// <summary> Resize the panels contained by this splitter panel.  The size and location of the panels
		/// is based on the current split position and gaps between it and neighboring panels. </summary>
		public override void ResizeContainers() {

			// If the xml split distance is set then reset the split distance we got from the xml.
			if( m_iXmlSplitDistance > 0 ) {
				// A loaded distance of zero or below is ignored, and the even split below is used
				// instead.
				m_iSplitDistance = m_iXmlSplitDistance;
				m_iXmlSplitDistance = -1;
			}

			// If the xml split ratio is set then reset the split ratio we got from the xml.
			if( m_iXmlSplitRatio > 0f ) {
				m_fSplitRatio = m_iXmlSplitRatio;
				m_iXmlSplitRatio = -1f;
			}

			// If the split distance is not set then it needs to be evenly split between the left and right
			// or the top and bottom.
			if( m_iSplitDistance < 0 ) {

				if( m_eSplitDirection == SplitDirectionEnu.Horizontal ) {
					// Halving uses integer division; for example, a height of 301 gives a split
					// distance of 150.
					m_iSplitDistance = Height / 2;
				} else {
					m_iSplitDistance = Width / 2;
				}

			}

			// Give thickness to the split splitter component.
			int nThickness = DOCK_SPLIT_THICKNESS / 2;
			// The splitter bar takes DOCK_SPLIT_THICKNESS pixels around the split line, split in
			// two so odd widths add up. For example, a thickness of 5 gives 2 pixels above the
			// line and 3 below.
			int nRGap = DOCK_SPLIT_THICKNESS - nThickness;
			
			// Layout is suspended while both children are moved, so the form does not lay out
			// after each bound change.
			SuspendLayout();
			try {
				if( m_eSplitDirection == SplitDirectionEnu.Horizontal ) {

					// Set the bounds of top component.
					m_oPanel1.Top = 0;
					m_oPanel1.Left = 0;
					m_oPanel1.Width = Width;
					m_oPanel1.Height = m_iSplitDistance - nThickness;

					// Set the bounds of the bottom component
					m_oPanel2.Top = m_iSplitDistance + nRGap;
					m_oPanel2.Left = 0;
					m_oPanel2.Width = Width;
					m_oPanel2.Height = Height - m_oPanel2.Top;

					// Update the split ratio based on the split distance and our new height
					m_fSplitRatio = (float)m_iSplitDistance / (float)Height;

				} else {

					// Set the bounds of left component
					m_oPanel1.Top = 0;
					m_oPanel1.Left = 0;
					m_oPanel1.Width = m_iSplitDistance - nThickness;
					m_oPanel1.Height = Height;

					// Set the bounds of the bottom component
					m_oPanel2.Top = 0;
					m_oPanel2.Left = m_iSplitDistance + nRGap;
					m_oPanel2.Width = Width - m_oPanel2.Left;
					m_oPanel2.Height = Height;

					// Update the split ratio based on the split distance and our new height
					m_fSplitRatio = (float)m_iSplitDistance / (float)Width;

				}

				// Children are resized after their own bounds are set, because a nested splitter
				// places its panes from its own Width and Height.
				m_oPanel1.ResizeContainers();
				m_oPanel2.ResizeContainers();

			} finally {
				ResumeLayout();
			}

		}

		/// <summary> Call <see cref="DockPanelBase.CheckCloseForm"/> on both split components.  If one goes empty
		/// then replace this split frame in the parent frame with the other component </summary>
		internal override void CheckCloseForm() {

			m_oPanel1.CheckCloseForm();
			m_oPanel2.CheckCloseForm();

			// The first child is checked before the second, so when both are empty, Panel2 is the
			// one handed to the parent.
			if( m_oPanel1.TabCount == 0 ) {

				Controls.Remove( m_oPanel1 );
				Controls.Remove( m_oPanel2 );

				// The parent puts the surviving child in place of this splitter, and UpdateChild
				// calls SetRoot on it, which makes its parent that frame.
				m_oParent.UpdateChild( this, m_oPanel2, true );
				// This is the private parameterless Dispose. It drops the references held here and
				// does not call Control.Dispose.
				Dispose();

			} else if( m_oPanel2.TabCount == 0 ) {

				Controls.Remove( m_oPanel1 );
				Controls.Remove( m_oPanel2 );

				m_oParent.UpdateChild( this, m_oPanel1, true );
				Dispose();
			}

		}

		private void Dispose() {
			m_oPanel1 = null;
			m_oPanel2 = null;

			m_oRedline = null;
			m_oParent = null;
			m_oRoot = null;
		}

		/// <summary> Recursively call this on the two split components </summary>
		internal override void BroadcastDragEnterGadget( DockPanel pActivePanel ) {
			m_oPanel1.BroadcastDragEnterGadget( pActivePanel );
			m_oPanel2.BroadcastDragEnterGadget( pActivePanel );
		}

		/// <summary> Recursively call this on the two split components </summary>
		internal override void RemoveAll() {
			m_oPanel1.RemoveAll();
			m_oPanel2.RemoveAll();
		}

		/// <summary> Recursively call this on the two split components </summary>
		internal override void BuildActiveTabList( List<DockTab> pActiveTabs ) {
			m_oPanel1.BuildActiveTabList( pActiveTabs );
			m_oPanel2.BuildActiveTabList( pActiveTabs );
		}

		/// <summary> Sets the cursor back to the default cursor </summary>
		protected override void OnMouseLeave( EventArgs e ) {
			this.Cursor = Cursors.Default;
		}

		/// <summary> Set the mouse as down </summary>
		protected override void OnMouseDown( MouseEventArgs e ) {
			m_oMouseDownPoint = e.Location;
			m_bMouseDown = true;
		}

		/// <summary> Resizes the panels contained by the splitter </summary>
		protected override void OnMouseMove( MouseEventArgs e ) {

			if( m_bMouseDown ) {

				// Give thickness to the split splitter component.
				int nThickness = DOCK_SPLIT_THICKNESS / 2;
				int nRGap = DOCK_SPLIT_THICKNESS - nThickness;

				// The split line is kept at least one panel handle height, plus half the bar, from
				// either edge, so neither pane can be dragged shut.
				int nMin = DOCK_PANEL_HANDLE_HEIGHT + nThickness;
				int nMax = 0;

				switch( m_eSplitDirection ) {

					case SplitDirectionEnu.Horizontal: {

						// The mouse position is relative to this splitter, so it is used directly
						// as the split distance.
						m_iSplitDistance = e.Y;
						nMax = Height - DOCK_PANEL_HANDLE_HEIGHT + nRGap - DOCK_SPLIT_THICKNESS;

						break;
					}

					case SplitDirectionEnu.Vertical: {

						m_iSplitDistance = e.X;
						nMax = Width - DOCK_PANEL_HANDLE_HEIGHT + nRGap - DOCK_SPLIT_THICKNESS;

						break;
					}
				}

				if( m_iSplitDistance < nMin ) {
					m_iSplitDistance = nMin;
				} else if( m_iSplitDistance > nMax ) {
					m_iSplitDistance = nMax;
				}

				ResizeContainers();

			} else {

				switch( m_eSplitDirection ) {

					case SplitDirectionEnu.Horizontal: {

						// The cursor is only set when it differs, because the mouse moves often
						// while hovering over the bar.
						if( Cursor != Cursors.HSplit ) {
							Cursor = Cursors.HSplit;
						}

						break;
					}

					case SplitDirectionEnu.Vertical: {

						if( Cursor != Cursors.VSplit ) {
							Cursor = Cursors.VSplit;
						}

						break;
					}
				}
			}

		}

		/// <summary> Clear the mouse down flag </summary>
		protected override void OnMouseUp( MouseEventArgs e ) {
			m_bMouseDown = false;
		}

		/// <summary> Recursively resizes the panels based on the current split ratio used.  This would happen if
		/// the red line window resized </summary>
		protected override void OnResize( EventArgs e ) {

			// Rescaling only happens after one layout pass has set both the distance and the
			// ratio; before that, ResizeContainers does the even split.
			if( m_iSplitDistance > 0 && m_fSplitRatio > 0 ) {

				int nSplitDistance = m_iSplitDistance;

				switch( m_eSplitDirection ) {

					case SplitDirectionEnu.Horizontal: {

						if( Height > 0 ) {
							// The distance is scaled to keep the same proportion. For example, a
							// ratio of 0.25 and a new height of 800 give a distance of 200.
							nSplitDistance = (int)(m_fSplitRatio * Height);
						}

						break;
					}

					case SplitDirectionEnu.Vertical: {

						if( Width > 0 ) {
							nSplitDistance = (int)(m_fSplitRatio * Width);
						}

						break;
					}
				}

				// ResizeContainers only runs when the scaled distance actually changes.
				if( nSplitDistance != m_iSplitDistance ) {
					m_iSplitDistance = nSplitDistance;
					ResizeContainers();
				}
			}
		}


		#region Xml

		/// <summary> deserialize the object from an xml node </summary>
		public override void LoadUserSettings( XmlNode pXmlNode ) {

			XmlNode oNode;

			// Find the split distance for proper init.
			oNode = pXmlNode.SelectSingleNode( "SplitDistance" );
			// These values are only staged here; they are applied on the next ResizeContainers.
			m_iXmlSplitDistance = (oNode != null) ? int.Parse( oNode.FirstChild.Value ) : -1;

			// Find the split ratio for proper init.
			oNode = pXmlNode.SelectSingleNode( "SplitRatio" );
			// PDFUtil.NFI is used for both reading and writing the ratio, so the decimal format of
			// the saved layout does not depend on the user's locale.
			m_iXmlSplitRatio = ( oNode != null ) ? float.Parse( oNode.FirstChild.Value, PDFUtil.NFI ) : -1;

			// Find the split direction for proper init.
			oNode = pXmlNode.SelectSingleNode( "SplitDirection" );
			// The direction is stored as its integer value, so reordering SplitDirectionEnu would
			// change the meaning of saved layouts.
			m_eSplitDirection = ( oNode != null ) ? (SplitDirectionEnu)int.Parse( oNode.FirstChild.Value ) : SplitDirectionEnu.Horizontal;
			
			// Load the panel 1
			oNode = pXmlNode.SelectSingleNode( "Panel1" );
			m_oPanel1 = LoadPanelOrSplitterSettings( oNode );

			// Load the panel 2
			oNode = pXmlNode.SelectSingleNode( "Panel2" );
			m_oPanel2 = LoadPanelOrSplitterSettings( oNode );

			// Set the panel roots and add them to the controls list
			m_oPanel1.SetRoot( m_oRoot, this );
			m_oPanel2.SetRoot( m_oRoot, this );

			Controls.Add( m_oPanel1 );
			Controls.Add( m_oPanel2 );
		}

		/// <summary> serialize the object to an xml node </summary>
		public override void SaveUserSettings( XmlTextWriter pXmlTextWriter ) {

			// write our member variables to the file.
			pXmlTextWriter.WriteStartElement( "DockPanelSplitter" );
			// Both the distance and the ratio are saved; on load, ResizeContainers applies the
			// distance first and then the ratio.
			pXmlTextWriter.WriteElementString( "SplitDistance", m_iSplitDistance.ToString() );
			pXmlTextWriter.WriteElementString( "SplitRatio", m_fSplitRatio.ToString( PDFUtil.NFI ) );
			pXmlTextWriter.WriteElementString( "SplitDirection", ((int)m_eSplitDirection).ToString() );

			// Write panel one
			pXmlTextWriter.WriteStartElement( "Panel1" );
			m_oPanel1.SaveUserSettings( pXmlTextWriter );
			pXmlTextWriter.WriteEndElement();

			// Write panel two
			pXmlTextWriter.WriteStartElement( "Panel2" );
			m_oPanel2.SaveUserSettings( pXmlTextWriter );
			pXmlTextWriter.WriteEndElement();

			pXmlTextWriter.WriteEndElement();

		}

		#endregion Xml

		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose( bool disposing ) {

			if( disposing && ( components != null ) ) {
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}

	}

}
