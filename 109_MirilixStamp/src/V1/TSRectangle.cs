/*
 * Keeps one rectangle as nine TSCommand objects, each tagged with an index from the Command enum,
 * whose string Data slots hold numbers formatted to four decimals with StampData.NFI. The typed
 * properties convert between Color, RectangleF or int values and those strings, and m_oRectangle
 * is a float copy that the Rect setter, IncX, IncY and XmlRead keep in step for Description.
 * XmlWrite saves the three flags as attributes and every command as a child element; XmlRead sends
 * each child back to its field by its Index attribute. TSChannelWrite sends pen, join, colours,
 * the gradient only when enabled, the rectangle, then one paint command chosen by the Fill flag.
 */
using System;
using System.Xml;
using System.Drawing;

namespace Mirilix.Stamp.V1 {
	/// <summary>
	/// Rectangle TSObject subclass
	/// </summary>
	public class TSRectangle : TSObject {
		#region Private Members

		/// <summary>
		/// These values are the Index written with each command, and XmlRead matches child Index
		/// attributes against them, so renumbering them changes which saved command lands in which
		/// field.
		/// </summary>
		private enum Command {
			SetPenWidth = 0,
			SetLineJoin = 1,
			SetColorStroke = 2,
			SetColorFill = 3,
			SetAxialGradient = 4,
			DrawMoveTo = 5,
			DrawRect = 6,
			Stroke = 7,
			Fill = 8
		}

		private TSCommand m_oPenWidth;
		private TSCommand m_oLineJoin;
		private TSCommand m_oStrokeColor;
		private TSCommand m_oFillColor;
		private TSCommand m_oAxialGradient;
		private TSCommand m_oMoveToCommand;
		private TSCommand m_oRectangleCommand;
		private TSCommand m_oStrokeCommand;
		private TSCommand m_oFillCommand;
		/// <summary>
		/// m_bFill picks the Fill or the Stroke command in TSChannelWrite, m_bGradient decides
		/// whether the gradient is sent at all, and m_bOutline is mirrored into the Fill and
		/// gradient data by the Outline setter.
		/// </summary>
		private bool m_bFill;
		private bool m_bOutline;
		private bool m_bGradient;
		/// <summary>
		/// Float copy of the geometry, kept beside the DrawRect strings so Description needs no
		/// parsing.
		/// </summary>
		private RectangleF m_oRectangle;

		#endregion

		#region Constructors
		/// <summary>
		/// Constructs a new member of TSRectangle.
		/// </summary>
		/// <param name="pIndex">The commands index into the stamp.</param>
		public TSRectangle(int pIndex)
			: base(pIndex) {

			// No data is passed to these commands; the Data-reading properties rely on it being
			// filled afterwards, as XmlRead does through each command's own XmlRead.
			m_oPenWidth = new TSCommand((int)Command.SetPenWidth);
			m_oLineJoin = new TSCommand((int)Command.SetLineJoin);
			m_oStrokeColor = new TSCommand((int)Command.SetColorStroke);
			m_oFillColor = new TSCommand((int)Command.SetColorFill);
			m_oAxialGradient = new TSCommand((int)Command.SetAxialGradient);
			m_oMoveToCommand = new TSCommand((int)Command.DrawMoveTo);
			m_oRectangleCommand = new TSCommand((int)Command.DrawRect);
			m_oStrokeCommand = new TSCommand((int)Command.Stroke);
			m_oFillCommand = new TSCommand((int)Command.Fill);
			// Defaults are no fill, outline on and no gradient.
			m_bFill = false;
            m_bOutline = true;
            m_bGradient = false;
            m_oRectangle = new RectangleF(0,0,0,0);

		}

		public TSRectangle(int pIndex, RectangleF pRectangle, bool pFill)
			: base(pIndex) {

            this.m_oRectangle = pRectangle;

			// Defaults are a pen width of 1, line join 0 and black for both stroke and fill.
			m_oPenWidth = new TSCommand("SetPenWidth", "1", (int)Command.SetPenWidth);
			m_oLineJoin = new TSCommand("SetLineJoin", "0", (int)Command.SetLineJoin);
			m_oStrokeColor = new TSCommand("SetColorStroke", "0.0 0.0 0.0", (int)Command.SetColorStroke);
			m_oFillColor = new TSCommand("SetColorFill", "0.0 0.0 0.0", (int)Command.SetColorFill);

			// The gradient runs from the top-left to the bottom-right corner, so a rectangle (10,
			// 20, 30, 40) gives "10.0000 20.0000 40.0000 60.0000".
			String startX = pRectangle.Location.X.ToString("0.0000", StampData.NFI);
			String startY = pRectangle.Location.Y.ToString("0.0000", StampData.NFI);
			String endX = (pRectangle.Location.X + pRectangle.Width).ToString("0.0000", StampData.NFI);
			String endY = (pRectangle.Location.Y + pRectangle.Height).ToString("0.0000", StampData.NFI);

			// Gradient Data layout: slots 0-3 hold the two points, 4-6 the start colour (black
			// here), 7-9 the end colour (white here), and slot 10 a flag that the Outline setter
			// overwrites.
			m_oAxialGradient = new TSCommand("SetAxialGradient", startX + " " + startY + " " + endX +
			                                                     " " +
			                                                     endY + " 0.0 0.0 0.0 1.0 1.0 1.0 True",
			                                (int)Command.SetAxialGradient);
			// The move-to point is the rectangle's top-left corner.
			m_oMoveToCommand = new TSCommand("DrawMoveTo", pRectangle.Location.X.ToString("0.0000", StampData.NFI) + " " +
			                                               pRectangle.Location.Y.ToString("0.0000", StampData.NFI),
			                                (int)Command.DrawMoveTo);
			// Unlike the gradient, DrawRect carries X, Y, width and height rather than an end
			// point, which is the layout the Rect getter parses back.
			m_oRectangleCommand = new TSCommand("DrawRect", pRectangle.Location.X.ToString("0.0000", StampData.NFI) +
			                                                " " +
			                                                pRectangle.Location.Y.ToString("0.0000", StampData.NFI) + " " +
			                                                pRectangle.Width.ToString("0.0000", StampData.NFI) + " " +
			                                                pRectangle.Height.ToString("0.0000", StampData.NFI),
			                                  (int)Command.DrawRect);
			m_oStrokeCommand = new TSCommand("Stroke", "False", (int)Command.Stroke);
			// The first token of the Fill data is the one the Outline setter rewrites; it starts
			// as "True" to match m_bOutline.
			m_oFillCommand = new TSCommand("Fill", "True False", (int)Command.Fill);

			this.m_bFill = pFill;
			this.m_bOutline = true;
			this.m_bGradient = false;
		}

		/// <summary>
		/// Cause the gradient to be written out in the TS envelope
		/// </summary>
		public void SetGradient(){
			// Only the flag changes, so whatever gradient data is already stored gets sent.
			this.m_bGradient = true;
		}

		/// <summary>
		/// Each colour channel is divided by 255 and stored as a fraction, for example R = 128
		/// becomes "0.5020"; alpha is dropped and slot 10 is left as it is.
		/// </summary>
		public void SetGradient(PointF p1, PointF p2, Color c1, Color c2) {
			m_oAxialGradient.Data[0] = p1.X.ToString("0.0000", StampData.NFI);
			m_oAxialGradient.Data[1] = p1.Y.ToString("0.0000", StampData.NFI);
			m_oAxialGradient.Data[2] = p2.X.ToString("0.0000", StampData.NFI);
			m_oAxialGradient.Data[3] = p2.Y.ToString("0.0000", StampData.NFI);
			double red = ((double)c1.R/255);
			double green = ((double)c1.G/255);
			double blue = ((double)c1.B/255);
			double red2 = ((double)c2.R/255);
			double green2 = ((double)c2.G/255);
			double blue2 = ((double)c2.B/255);
			
			m_oAxialGradient.Data[4] = red.ToString("0.0000",StampData.NFI);
			m_oAxialGradient.Data[5] = green.ToString("0.0000",StampData.NFI);
			m_oAxialGradient.Data[6] = blue.ToString("0.0000",StampData.NFI);
			m_oAxialGradient.Data[7] = red2.ToString("0.0000",StampData.NFI);
			m_oAxialGradient.Data[8] = green2.ToString("0.0000",StampData.NFI);
			m_oAxialGradient.Data[9] = blue2.ToString("0.0000",StampData.NFI);
			
			this.m_bGradient = true;
		}
		
		/// <summary>
		/// The out values stay at their defaults and false is returned when the gradient is
		/// disabled or any slot fails to parse. Fractions are scaled by 255 and truncated, so
		/// "0.5020" gives 128.01 and then 128. A stored value above 1.0 gives a channel above 255,
		/// which Color.FromArgb rejects; the catch turns that into false.
		/// </summary>
		public bool TryGetGradient(out PointF p1, out PointF p2, out Color c1, out Color c2){
			p1 = p2 = new PointF();
			c1 = c2 = new Color();
			if (!this.m_bGradient){
				return false;
			}
			
			try{
				p1.X = float.Parse(m_oAxialGradient.Data[0], StampData.NFI);
				p1.Y = float.Parse(m_oAxialGradient.Data[1], StampData.NFI);
				p2.X = float.Parse(m_oAxialGradient.Data[2], StampData.NFI);
				p2.Y = float.Parse(m_oAxialGradient.Data[3], StampData.NFI);
				
				int r = (int)(double.Parse(m_oAxialGradient.Data[4], StampData.NFI)*255);
				int g = (int)(double.Parse(m_oAxialGradient.Data[5], StampData.NFI)*255);
				int b = (int)(double.Parse(m_oAxialGradient.Data[6], StampData.NFI)*255);
				c1 = Color.FromArgb(r,g,b);

				r = (int)(double.Parse(m_oAxialGradient.Data[7], StampData.NFI)*255);
				g = (int)(double.Parse(m_oAxialGradient.Data[8], StampData.NFI)*255);
				b = (int)(double.Parse(m_oAxialGradient.Data[9], StampData.NFI)*255);
				c2 = Color.FromArgb(r,g,b);
			}
			catch{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Cause the gradient to be ignored in the TS envelope
		/// </summary>
		public void ClearGradient(){
			// The gradient data is kept, so a later SetGradient() with no arguments sends the same
			// gradient again.
			this.m_bGradient = false;
		}
		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// The setter writes "True" or "False" into the Fill command's first token and the
		/// gradient's slot 10. XmlRead sets only the flag, because those slots come back from the
		/// saved commands.
		/// </summary>
		public bool Outline {
			get {
				return m_bOutline;
			}

			set {
				m_bOutline = value;
				m_oFillCommand.Data[0] = m_bOutline.ToString();
				m_oAxialGradient.Data[10] = m_bOutline.ToString();
			}
		}

		public int LineJoin {
			// Parses the stored string, so a value that is not a plain integer throws
			// FormatException.
			get { return int.Parse(m_oLineJoin.Data[0], StampData.NFI); }

			set {
				m_oLineJoin.Data[0] = value.ToString(StampData.NFI);
			}
		}

		public int PenWidth {
			// Same parsing as LineJoin, applied to the SetPenWidth command.
			get { return int.Parse(m_oPenWidth.Data[0], StampData.NFI); }

			set {

				m_oPenWidth.Data[0] = value.ToString(StampData.NFI);
			}
		}

		/// <summary>
		/// The getter parses the DrawRect strings rather than m_oRectangle. The setter updates the
		/// copy, the move-to point and DrawRect, but not the gradient's points.
		/// </summary>
		public RectangleF Rect {
			get {
				float locX, locY, width, height;

				locX = float.Parse(m_oRectangleCommand.Data[0], StampData.NFI);
				locY = float.Parse(m_oRectangleCommand.Data[1], StampData.NFI);
				width = float.Parse(m_oRectangleCommand.Data[2], StampData.NFI);
				height = float.Parse(m_oRectangleCommand.Data[3], StampData.NFI);

				return new RectangleF(locX, locY, width, height);
			}

			set {
				RectangleF mRectangle = value;
				m_oRectangle = mRectangle;
				m_oMoveToCommand.Data[0] = mRectangle.X.ToString("0.0000", StampData.NFI);
				m_oMoveToCommand.Data[1] = mRectangle.Y.ToString("0.0000", StampData.NFI);
				m_oRectangleCommand.Data[0] = mRectangle.X.ToString("0.0000", StampData.NFI);
				m_oRectangleCommand.Data[1] = mRectangle.Y.ToString("0.0000", StampData.NFI);
				m_oRectangleCommand.Data[2] = mRectangle.Width.ToString("0.0000", StampData.NFI);
				m_oRectangleCommand.Data[3] = mRectangle.Height.ToString("0.0000", StampData.NFI);

			}
		}

		public Color StrokeColor {

			get {
				// Reads the colour back through TSCommand.GetColor starting at slot 0, which is
				// where the setter stores the three fractions.
				return m_oStrokeColor.GetColor(0);
			}

			set {

				Color mColor = value;
				// Channels become fractions of 255, so 255 gives "1.0000" and 0 gives "0.0000";
				// alpha is not stored.
				double red = ((double)mColor.R / 255);
				double green = ((double)mColor.G / 255);
				double blue = ((double)mColor.B / 255);
				m_oStrokeColor.Data[0] = red.ToString("0.0000", StampData.NFI);
				m_oStrokeColor.Data[1] = green.ToString("0.0000", StampData.NFI);
				m_oStrokeColor.Data[2] = blue.ToString("0.0000", StampData.NFI);

			}
		}

		public Color FillColor {

			get {
				// Same slot layout as StrokeColor, kept on the SetColorFill command.
				return m_oFillColor.GetColor(0);
			}

			set {
				Color mColor = value;
				double red = ((double)mColor.R / 255);
				double green = ((double)mColor.G / 255);
				double blue = ((double)mColor.B / 255);
				m_oFillColor.Data[0] = red.ToString("0.0000", StampData.NFI);
				m_oFillColor.Data[1] = green.ToString("0.0000", StampData.NFI);
				m_oFillColor.Data[2] = blue.ToString("0.0000", StampData.NFI);

			}
		}

		/// <summary>
		/// Changes only the flag; the stored Fill and Stroke commands are left alone, and the flag
		/// picks between them at channel write.
		/// </summary>
		public bool Fill {
			get {
				return m_bFill;
			}

			set {
				m_bFill = value;
			}
		}

		/// <summary>
		/// Gets the string representation of the command.
		/// </summary>
		public override string Description {
			get {
				// Uses m_oRectangle, which XmlRead refreshes from the DrawRect command.
				return "Location (" + m_oRectangle.X.ToString("00") +
				       ", " +
				       m_oRectangle.Y.ToString("00") + ") Width:" + m_oRectangle.Width.ToString("00") +
				       " Height:" + m_oRectangle.Height.ToString("00");
			}
		}

		/// <summary>
		/// Gets the commands TSType.
		/// </summary>
		public override string TSType {
			// The same constant names the XML element in XmlWrite.
			get { return HL_RECTANGLE; }
		}
		#endregion Public Properties

		#region Methods

		/// <summary>
		/// The stored X is parsed and the increment added, so a fractional origin
		/// such as 10.7500 moved by 5 becomes "15.7500".
		/// </summary>
		public override void IncX(int pInc) {
			// The move-to and DrawRect X slots receive the same new string, while the float copy
			// is moved separately. The gradient points stay where they were.
			double tmp = double.Parse(m_oMoveToCommand.Data[0], StampData.NFI);
			tmp += pInc;
			m_oRectangle.X += pInc;
			m_oMoveToCommand.Data[0] = tmp.ToString("0.0000", StampData.NFI);
			m_oRectangleCommand.Data[0] = tmp.ToString("0.0000", StampData.NFI);
		}

		public override void IncY(int pInc) {
			// Same steps as IncX, applied to the Y slots.
			double tmp = double.Parse(m_oMoveToCommand.Data[1], StampData.NFI);
			tmp += pInc;
			m_oRectangle.Y += pInc;
			m_oMoveToCommand.Data[1] = tmp.ToString("0.0000", StampData.NFI);
			m_oRectangleCommand.Data[1] = tmp.ToString("0.0000", StampData.NFI);
		}

		/// <summary>
		/// Writes a rectangle Command Tag.
		/// </summary>
		/// <param name="pXml">The XmlTextWriter object.</param>
		public override Boolean XmlWrite(XmlTextWriter pXml) {

			// Any exception returns false, which can happen after part of the element has already
			// been written.
			try {
				pXml.WriteStartElement(HL_RECTANGLE);
				pXml.WriteAttributeString("Index", m_iIndex.ToString(StampData.NFI));
				pXml.WriteAttributeString("Fill", m_bFill.ToString());
				pXml.WriteAttributeString("Outline", m_bOutline.ToString());
				pXml.WriteAttributeString("Gradient", m_bGradient.ToString());

				// Write order does not matter for reading, since XmlRead dispatches on each
				// command's Index.
				m_oPenWidth.XmlWrite(pXml);
				m_oLineJoin.XmlWrite(pXml);
				m_oStrokeColor.XmlWrite(pXml);
				m_oFillColor.XmlWrite(pXml);
				m_oAxialGradient.XmlWrite(pXml);
				m_oMoveToCommand.XmlWrite(pXml);
				m_oRectangleCommand.XmlWrite(pXml);
				m_oFillCommand.XmlWrite(pXml);
				m_oStrokeCommand.XmlWrite(pXml);

				pXml.WriteEndElement();
				return true;
			}
			catch (Exception) {
				return false;
			}

		}

		/// <summary>
		/// Reads a rectangle Command Tag.
		/// </summary>
		/// <param name="pNode">An XmlNode object representing the command tag.</param>
		public override Boolean XmlRead(XmlNode pNode) {
			try {
				// A missing attribute makes GetNamedItem yield null and the dereference throw,
				// which the catch turns into false; fields already assigned before the failure
				// keep their new values.
				m_iIndex = int.Parse(pNode.Attributes.GetNamedItem("Index").Value, StampData.NFI);
				m_bFill = Boolean.Parse(pNode.Attributes.GetNamedItem("Fill").Value);
				m_bOutline = Boolean.Parse(pNode.Attributes.GetNamedItem("Outline").Value);
				m_bGradient = Boolean.Parse(pNode.Attributes.GetNamedItem("Gradient").Value);

				XmlNodeList oCommands = pNode.SelectNodes("Command");

				foreach (XmlNode oCommand in oCommands) {
					int index = int.Parse(oCommand.Attributes.GetNamedItem("Index").Value, StampData.NFI);
					// Indexes outside the enum are skipped, and commands absent from the XML keep
					// their current data.
					switch (index) {
						case (int)Command.SetPenWidth:
							m_oPenWidth.XmlRead(oCommand);
							break;
						case (int)Command.SetLineJoin:
							m_oLineJoin.XmlRead(oCommand);
							break;
						case (int)Command.SetColorStroke:
							m_oStrokeColor.XmlRead(oCommand);
							break;
						case (int)Command.SetColorFill:
							m_oFillColor.XmlRead(oCommand);
							break;
						case (int)Command.SetAxialGradient:
							m_oAxialGradient.XmlRead(oCommand);
							break;
						case (int)Command.DrawMoveTo:
							m_oMoveToCommand.XmlRead(oCommand);
							break;
						case (int)Command.DrawRect:
							m_oRectangleCommand.XmlRead(oCommand);
							// The float copy is refreshed from the freshly read strings so that
							// Description matches them.
							m_oRectangle = Rect;
							break;
						case (int)Command.Stroke:
							m_oStrokeCommand.XmlRead(oCommand);
							break;
						case (int)Command.Fill:
							m_oFillCommand.XmlRead(oCommand);
							break;
					}

				}
				return true;
			}
			catch (Exception) {

				return false;
			}
		}

		public override Boolean TSChannelWrite(ATSChannel pChannel, CommandState pCommandState) {

			// The move-to command is saved in XML but is not among the commands sent here.
			m_oPenWidth.TSChannelWrite(pChannel, pCommandState);
			m_oLineJoin.TSChannelWrite(pChannel, pCommandState);
			m_oStrokeColor.TSChannelWrite(pChannel, pCommandState);
			m_oFillColor.TSChannelWrite(pChannel, pCommandState);
			if (this.m_bGradient){
				m_oAxialGradient.TSChannelWrite(pChannel, pCommandState);
			}
			m_oRectangleCommand.TSChannelWrite(pChannel, pCommandState);

			// The highlight state is set only for the paint command and then reset to false,
			// whatever it was before. The child commands' return values are not checked, so the
			// method returns true.
			pCommandState.HighLighted = this.HighLighted;
			if (this.m_bFill) {
				m_oFillCommand.TSChannelWrite(pChannel, pCommandState);
			}
			else {
				m_oStrokeCommand.TSChannelWrite(pChannel, pCommandState);
			}
			pCommandState.HighLighted = false;
			return true;
		}
		#endregion Methods
	}
}
