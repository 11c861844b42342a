/*
 * Models a variables element that holds any number of typed values and scripts, with one child
 * list per XML child name. Each list is created along with the object and is only read through its
 * property. Children joins the lists into a new list on each read. Through INameable it exposes
 * its inherited name and reports itself as transparent.
 */
using System;
using System.Collections.Generic;

using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
	/// <summary>
	/// Summary description for Variables.
	/// </summary>
	[DOMXFAName("variables")]
	internal class Variables : TemplateElement, INameable
	{
		#region Member Variables

		/// <summary>
		/// Each list starts empty and is bound to its XML child name by the attribute. The field
		/// itself is never reassigned in this class.
		/// </summary>
		[XFAXMLChild("boolean")]
		private Children<XFABoolean> booleans = new Children<XFABoolean>();

		[XFAXMLChild("date")]
		private Children<XFADate> dates = new Children<XFADate>();

		[XFAXMLChild("dateTime")]
		private Children<XFADateTime> dateTimes = new Children<XFADateTime>();

		[XFAXMLChild("decimal")]
		private Children<XFADecimal> decimals = new Children<XFADecimal>();

		[XFAXMLChild("exData")]
		private Children<ExData> exDatas = new Children<ExData>();

		[XFAXMLChild("float")]
		private Children<XFAFloat> floats = new Children<XFAFloat>();

		[XFAXMLChild("image")]
		private Children<XFAImage> images = new Children<XFAImage>();

		[XFAXMLChild("integer")]
		private Children<Integer> integers = new Children<Integer>();

		[XFAXMLChild("script")]
		private Children<Script> scripts = new Children<Script>();

		[XFAXMLChild("text")]
		private Children<Text> texts = new Children<Text>();

		[XFAXMLChild("time")]
		private Children<XFATime> times = new Children<XFATime>();

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Variables"/> class.
		/// </summary>
		public Variables () : base (null) { }

		#region Public Properties

		public Children<XFABoolean> Booleans
		{
			get { return booleans; }
		}

		public Children<XFADate> Dates 
		{
			get { return dates; }
		}

		public Children<XFADateTime> DateTimes 
		{
			get { return dateTimes; }
		}

		public Children<XFADecimal> Decimals 
		{
			get { return decimals; }
		}

		public Children<ExData> ExDatas 
		{
			get { return exDatas; }
		}

		public Children<XFAFloat> Floats 
		{
			get { return floats; }
		}

		public Children<XFAImage> Images 
		{
			get { return images; }
		}

		public Children<Integer> Integers 
		{
			get { return integers; }
		}

		public Children<Script> Scripts 
		{
			get { return scripts; }
		}

		public Children<Text> Texts 
		{
			get { return texts; }
		}

		public Children<XFATime> Times 
		{
			get { return times; }
		}

		/// <summary>
		/// Forwards to the inherited Name.
		/// </summary>
		string INameable.Name
		{
			get { return Name; }
		}

		// Note: the specification does not officially make this element transparent
		// but it seems to act in a transparent manner with regards to scoping
		// so we'll just say it's transparent for now.
		bool INameable.IsTransparent
		{
			// Returns true whatever the element contains or is named.
			get { return true; }
		}

		public override IReadOnlyList<DOMElement> Children
		{
			get
			{
				// Builds a new list on every read, in a fixed type order from booleans to times.
				// Mixed children therefore come out grouped by type: a text declared before a
				// boolean still comes after it. Order within one type follows that type's list.
				var elements = new List<DOMElement> ();
				if (Booleans != null) elements.AddRange (Booleans);
				if (Dates != null) elements.AddRange (Dates);
				if (DateTimes != null) elements.AddRange (DateTimes);
				if (Decimals != null) elements.AddRange (Decimals);
				if (ExDatas != null) elements.AddRange (ExDatas);
				if (Floats != null) elements.AddRange (Floats);
				if (Images != null) elements.AddRange (Images);
				if (Integers != null) elements.AddRange (Integers);
				if (Scripts != null) elements.AddRange (Scripts);
				if (Texts != null) elements.AddRange (Texts);
				if (Times != null) elements.AddRange (Times);
				return elements;
			}
			// Setting the joined view is refused with InvalidOperationException. Callers change
			// the typed lists through their properties instead.
			protected set
			{ throw new InvalidOperationException (); }
		}
		#endregion
	}
}
