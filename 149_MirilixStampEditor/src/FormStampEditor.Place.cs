using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.Stamp;

namespace Mirilix.StampEditor
{
	public partial class FormStampEditor
	{
		// What a click on the stamp does: 0 select, 1 place text, 2 place the imported image,
		// 3 pick a colour, 4 line, 6 rectangle, 8 ellipse, 12 freehand, 13 polygon, 16 curve.
		private int m_PlaceMode;

		private int PenWidth
		{
			get { return this.comboBoxLineThickness.SelectedIndex >= 0 ? this.comboBoxLineThickness.SelectedIndex + 1 : 1; }
		}

		/// <summary>
		/// Adds a new element to the stamp and to the history list, and redraws.
		/// </summary>
		private void placeObject(TSObject pObject)
		{
			this.m_Stamp.AddObject(pObject);
			this.listView.Items.Add(new HistoryItem(pObject));
			this.refreshGraphics();
			this.iTSPreview.RefreshPreview();
			this.m_Modified = true;
		}

		private void panelStampContainer_MouseDown(object sender, MouseEventArgs e)
		{
			if (m_Stamp == null)
				return;
			PointF point = this.getMappedPoint(e.X, e.Y);
			m_StartPoint = e.Location;
			m_Dragging = true;
			switch (m_PlaceMode)
			{
				case 1:
					TSText text = new TSText(m_Stamp.NextAvailableIndex);
					text.Text = this.textBoxStampText.Text;
					if (this.comboBoxFont.Text.Length > 0)
						text.FontName = this.comboBoxFont.Text;
					if (this.comboBoxSize.Text.Length > 0)
						text.FontSize = this.comboBoxSize.Text;
					text.X = (int)point.X;
					text.Y = (int)point.Y;
					text.StampColor = this.buttonColor.BackColor;
					this.placeObject(text);
					this.resetMode();
					m_Dragging = false;
					break;
				case 2:
					if (m_ImportFile != null)
					{
						TSImage image = new TSImage(m_Stamp.NextAvailableIndex, point, m_ImportFile);
						image.RealImageName = m_ImportName;
						this.placeObject(image);
					}
					this.resetMode();
					m_Dragging = false;
					break;
				case 3:
					if (m_AnnotImage != null && e.X < m_AnnotImage.Width && e.Y < m_AnnotImage.Height)
						this.buttonEditLineColor.BackColor = m_AnnotImage.GetPixel(e.X, e.Y);
					this.resetMode();
					m_Dragging = false;
					break;
				case 12:
				case 13:
					if (m_LinePathObjects == null)
					{
						m_LinePathObjects = new TSLinePath(m_Stamp.NextAvailableIndex, this.PenWidth, 1, 1, this.buttonEditLineColor.BackColor, point.X, point.Y);
						m_LinePathObjects.Close = m_PlaceMode == 13;
						m_LinePathObjects.Fill = m_PlaceMode == 13 && this.checkBoxEditFill.Checked;
						m_LinePathObjects.FillColor = this.buttonEditFillColor.BackColor;
						this.placeObject(m_LinePathObjects);
					}
					else
					{
						m_LinePathObjects.AddPoint(point.X, point.Y);
						this.refreshGraphics();
						this.iTSPreview.RefreshPreview();
					}
					break;
				case 16:
					m_CurveStart = m_CurveEnd = m_CurveControl1 = m_CurveControl2 = e.Location;
					break;
			}
		}

		private void panelStampContainer_MouseMove(object sender, MouseEventArgs e)
		{
			if (!m_Dragging || m_Stamp == null)
				return;
			if (m_PlaceMode == 12 && m_LinePathObjects != null)
			{
				PointF point = this.getMappedPoint(e.X, e.Y);
				m_LinePathObjects.AddPoint(point.X, point.Y);
				this.refreshGraphics();
			}
			else if (m_PlaceMode == 16)
			{
				// The controls sit at a third and two thirds of the drag, so the preview starts straight.
				m_CurveEnd = e.Location;
				m_CurveControl1 = new Point(m_CurveStart.X + (m_CurveEnd.X - m_CurveStart.X) / 3, m_CurveStart.Y + (m_CurveEnd.Y - m_CurveStart.Y) / 3);
				m_CurveControl2 = new Point(m_CurveStart.X + 2 * (m_CurveEnd.X - m_CurveStart.X) / 3, m_CurveStart.Y + 2 * (m_CurveEnd.Y - m_CurveStart.Y) / 3);
				this.previewCurve();
			}
		}

		private void panelStampContainer_MouseUp(object sender, MouseEventArgs e)
		{
			if (!m_Dragging || m_Stamp == null)
				return;
			m_Dragging = false;
			PointF start = this.getMappedPoint(m_StartPoint.X, m_StartPoint.Y);
			PointF end = this.getMappedPoint(e.X, e.Y);
			Color line = this.buttonEditLineColor.BackColor;
			switch (m_PlaceMode)
			{
				case 4:
					this.placeObject(new TSLine(m_Stamp.NextAvailableIndex, start, end, this.PenWidth, line.R / 255.0, line.G / 255.0, line.B / 255.0, 1));
					break;
				case 6:
					this.placeObject(new TSRectangle(m_Stamp.NextAvailableIndex, this.getNormalizedRectangle(start, end), this.PenWidth, line, this.buttonEditFillColor.BackColor, this.checkBoxEditFill.Checked));
					break;
				case 8:
					RectangleF bounds = this.getNormalizedRectangle(start, end);
					TSEllipse ellipse = new TSEllipse(m_Stamp.NextAvailableIndex, new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2), bounds.Width / 2, bounds.Height / 2, 0, 4, this.checkBoxEditFill.Checked);
					ellipse.PenWidth = this.PenWidth;
					ellipse.StrokeColor = line;
					ellipse.FillColor = this.buttonEditFillColor.BackColor;
					ellipse.Outline = true;
					this.placeObject(ellipse);
					break;
				case 12:
					m_LinePathObjects = null;
					break;
				case 16:
					TSCurve curve = new TSCurve(m_Stamp.NextAvailableIndex, this.getMappedPoint(m_CurveStart.X, m_CurveStart.Y), end,
						this.getMappedPoint(m_CurveControl1.X, m_CurveControl1.Y), this.getMappedPoint(m_CurveControl2.X, m_CurveControl2.Y));
					curve.PenWidth = this.PenWidth;
					curve.StrokeColor = line;
					this.placeObject(curve);
					break;
			}
		}

		/// <summary>
		/// A double click ends the polygon being drawn.
		/// </summary>
		private void panelStampContainer_DoubleClick(object sender, EventArgs e)
		{
			if (m_PlaceMode == 13)
			{
				m_LinePathObjects = null;
				m_Dragging = false;
				this.resetMode();
			}
		}
	}
}
