using System;
using System.Collections.Concurrent;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Localization;
using Mirilix.Core.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
	/// <summary>
	/// This class holds in a number of margins (in float)
	/// Operations will be done directly on the properties
	/// </summary>
	public class MarginsF
	{	
		/// <summary>
		/// Each margin is a plain field behind a property with no validation, so callers may change
		/// one side without the others being adjusted.
		/// </summary>
		private float m_fLeft;
		private float m_fRight;
		private float m_fTop;
		private float m_fBottom;
		
		/// <summary>
		/// Values are stored exactly as given, with no range check or unit conversion, so negative
		/// or overlapping margins are kept and left for the layout code to deal with.
		/// </summary>
		public MarginsF( Single left, Single right, Single top, Single bottom )
		{
			m_fLeft = left;
			m_fRight = right;
			m_fTop = top;
			m_fBottom = bottom;
		}

		/// <summary>
		/// Measured from left
		/// </summary>
		public float Left
		{
			get {return(m_fLeft);}
			set {m_fLeft = value;}
		}

		/// <summary>
		/// Measured from right
		/// </summary>
		public float Right
		{
			get {return(m_fRight);}
			set {m_fRight = value;}
		}

		/// <summary>
		/// Measured from top
		/// </summary>
		public float Top
		{
			get {return(m_fTop);}
			set {m_fTop = value;}
		}

		/// <summary>
		/// Measured from bottom
		/// </summary>
		public float Bottom
		{
			get {return(m_fBottom);}
			set {m_fBottom = value;}
		}

		
	}
}
