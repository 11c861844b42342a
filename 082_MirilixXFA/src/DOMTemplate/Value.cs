/*
 * Holds one typed value of a template node as optional child elements, each bound to its XML name
 * by an attribute, along with the relevant and override properties. The public getters return the
 * raw fields, and the Is* flags test those fields for null. The explicit IValue members forward to
 * the public getters, so callers going through the interface see the same state. FieldType chooses
 * one layout kind from whichever children are set.
 */
using System;

using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.Common;
using System.Diagnostics.Contracts;

namespace Mirilix.XFA.DOMTemplate
{
	/// <summary>
	/// The value element represents a set of types of values that can be used by a variety of objects such as fields
	/// or exclusion groups. However unlike other template DOM elements it does not itself hold the string
	/// representation of a value. Instead that content is held within the typed DOM elements contained within this
	/// element, such as the Text element and ExData element.
	/// </summary>
	internal class Value : Content, IValue
	{
		#region Member Variables

		/// <summary>
		/// These two are public fields, unlike the private child elements below. The Relevant and
		/// OverrideValue getters read them directly.
		/// </summary>
		[XFAXMLProperty("relevant")]
		public CData relevant;
		[XFAXMLProperty("override")]
		public OverrideValue overrideValue;
		[XFAXMLElement("arc")]
		private Arc arc;
		[XFAXMLElement("boolean")]
		private XFABoolean boolean;
		[XFAXMLElement("date")]
		private XFADate date;
		[XFAXMLElement("dateTime")]
		private XFADateTime dateTime;
		[XFAXMLElement("decimal")]
		private XFADecimal _decimal;
		[XFAXMLElement("exData")]
		private ExData exData;
		[XFAXMLElement("float")]
		private XFAFloat _float;
		[XFAXMLElement("image")]
		private XFAImage image;
		[XFAXMLElement("integer")]
		private Integer integer;
		[XFAXMLElement("line")]
		private Line line;
		[XFAXMLElement("rectangle")]
		private Rectangle rectangle;
		[XFAXMLElement("text")]
		private Text text;
		[XFAXMLElement("time")]
		private XFATime time;
	
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Value"/> class.
		/// </summary>
		public Value ()
			: base (null)
		{ }

		#region Public Properties

		public CData Relevant
		{
			get { return relevant;  }
		}

		public OverrideValue OverrideValue
		{
			get { return overrideValue; }
		}
	
		public Arc Arc
		{
			get { return arc; }
		}

		public XFABoolean Boolean
		{
			get { return boolean; }
		}

		public XFADate Date
		{
			get { return date; }
		}

		public XFADateTime DateTime
		{
			get { return dateTime; }
		}

		public XFADecimal Decimal
		{
			get { return _decimal; }
		}

		public ExData ExData
		{
			get { return exData; }
		}

		public XFAFloat Float
		{
			get { return _float; }
		}

		public XFAImage Image
		{
			get { return image; }
		}

		public Integer Integer
		{
			get { return integer; }
		}

		public Line Line
		{
			get { return line; }
		}

		public Rectangle Rectangle
		{
			get { return rectangle; }
		}

		public Text Text
		{
			get { return text; }
		}

		public XFATime Time
		{
			get { return time; }
		}

		/// <summary>
		/// Each Is* flag is true only when its child element is present. A Value with several
		/// children set can report more than one flag as true.
		/// </summary>
		public bool IsFloat
		{
			get { return Float != null; }
		}

		public bool IsText
		{
			get { return Text != null; }
		}

		public bool IsInteger
		{
			get { return Integer != null; }
		}

		public bool IsDate
		{
			get { return Date != null; }
		}

		public bool IsDecimal
		{
			get { return Decimal != null; }
		}

		public bool IsTime
		{
			get { return Time != null; }
		}

		/// <summary>
		/// True when a float, integer or decimal child is present. Date, time, boolean and text
		/// children do not count as numerical.
		/// </summary>
		public bool IsNumerical
		{
			get { return IsFloat || IsInteger || IsDecimal; }
		}

		IArc IValue.Arc
		{
			get { return Arc; }
		}

		IInteger IValue.Integer
		{
			get { return Integer; }
		}

		bool IValue.IsDate
		{
			get { return IsDate; }
		}

		bool IValue.IsDecimal
		{
			get { return IsDecimal; }
		}

		bool IValue.IsFloat
		{
			get { return IsFloat; }
		}

		bool IValue.IsInteger
		{
			get { return IsInteger; }
		}

		bool IValue.IsNumerical
		{
			get { return IsNumerical; }
		}

		bool IValue.IsText
		{
			get { return IsText; }
		}

		bool IValue.IsTime
		{
			get { return IsTime; }
		}

		ILine IValue.Line
		{
			get { return Line; }
		}

		OverrideValue IValue.OverrideValue
		{
			get { return OverrideValue; }
		}

		IRectangle IValue.Rectangle
		{
			get { return Rectangle; }
		}

		/// <summary>
		/// The interface asks for a string, so the CData is returned through its conversion to
		/// string.
		/// </summary>
		string IValue.Relevant
		{
			get { return Relevant; }
		}

		IText IValue.Text
		{
			get { return Text; }
		}
		
		IXFAImage IValue.Image
		{
			get { return Image; }
		}

		/// <summary>
		/// Checks the children in a fixed order and returns the first match, so a Value holding
		/// both a line and text reports Line. Text and exData both map to FreeText. A Value holding
		/// only numbers, dates, times or booleans reports None.
		/// </summary>
		FieldType IValue.FieldType
		{
			get 
			{
				if (Arc != null) return FieldType.Arc;
				if (Line != null) return FieldType.Line;
				if (IsText || ExData != null) return FieldType.FreeText;
				if (Rectangle != null) return FieldType.Rectangle;
				if (Image != null) return FieldType.Image;
				return FieldType.None;
			}
		}

		IExData IValue.ExData
		{
			get
			{
				return ExData;
			}
		}

		#endregion
	}
}
