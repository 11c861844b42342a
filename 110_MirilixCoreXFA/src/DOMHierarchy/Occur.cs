using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;


namespace Mirilix.Core.XFA.DOMHierarchy
{
	/// <summary>
	/// Repeat limits of a container: initial, minimum and maximum instance counts.
	/// </summary>
	internal class Occur : XFANode
	{
		#region Constants & Delegates
		#endregion

		#region Variables - Public / Static
		public const string CONST_Occur = "occur";

		/// <summary>
		/// Int32.MinValue marks a value not given in the XML and keeps it out of template-less
		/// output.
		/// </summary>
		public int initial = Int32.MinValue; // refers to the initial number of occurrences present in the container.
		public int max = Int32.MinValue; // refers to the maximum ("greedy") number of occurrences of a container.
		public int min = Int32.MinValue; // refers to the minimum number of occurrences of the container.
		#endregion
		#region Variables - Private/Protected

		private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
		{
			{ Extras.CONST_Extras,	typeof(Extras) },
		};

		private static List<string>	_properties = new List<string>
		{
			"initial", "max", "min"
		};
		#endregion

		#region Enums
		#endregion

		#region Properties
		public override string className { get { return CONST_Occur; } }
		#endregion

		#region Constructors & Destructors
		public Occur()
			: base()
		{ }

		public Occur(XElement pElem)
			: base(pElem)
		{
			this.ApplyXAttributes(pElem);
		}

		public Occur(Occur pTemplate)
			: base(pTemplate)
		{
			initial = pTemplate.initial;
			max = pTemplate.max;
			min = pTemplate.min;
		}

		public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

		public	Extras		Extras		{	get	{	return (Extras)GetNode(Extras.CONST_Extras);	}	}
		#endregion

		#region Methods.Static
		#endregion

		#region Methods.ForEach
		#endregion

		#region Methods.Recur
		#endregion

		#region Methods.Recur.Overrides
		#endregion

		#region Methods.Impl

		/// <summary>
		/// Unset min skips all checks; max of -1 is accepted with any non-negative min.
		/// </summary>
		private void ValidateTemplate()
		{
			// Ensure min and max are valid (if they were set, if not, do nothing)
			if (this.min != Int32.MinValue)
			{
				if (this.min < 0)
					throw new System.InvalidOperationException("Invalid template, min < 0");

				if (this.max != -1 && this.max < this.min) // This is invalid, min can't be > max. (-1 is used to signify unbounded max)
					throw new System.InvalidOperationException("Invalid template, min > max");
			}
		}

		public override XFANode		Clone()
		{
			return new Occur(this);
		}

		public override void	 ApplyXAttributes(XElement pElem)
		{
			Int32		val		= 0;
			XAttribute	attr	= null;

			// Non-integer attributes are ignored and leave the field at its previous value.
			if (((attr = pElem.Attribute("initial")) != null) && Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out val))
			{
				this.initial	= val;
			}

			if (((attr = pElem.Attribute("max")) != null) && Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out val))
			{
				this.max		= val;
			}

			if (((attr = pElem.Attribute("min")) != null) && Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out val))
			{
				this.min		= val;
			}
		}

		public override XElement	 SerializeRecur()
		{
			XElement		elem	= new XElement(CONST_Occur);

			// Fields are written in initial, min, max order; TemplateRef is cast unchecked and
			// must be an Occur when set.
			if ((this.TemplateRef == null && this.initial != Int32.MinValue) || (this.TemplateRef != null && this.initial != (this.TemplateRef as Occur).initial))
				elem.Add(new XAttribute("initial", this.initial.ToString()));
			if ((this.TemplateRef == null && this.min != Int32.MinValue) || (this.TemplateRef != null && this.min != (this.TemplateRef as Occur).min))
				elem.Add(new XAttribute("min", this.min.ToString()));
			if ((this.TemplateRef == null && this.max != Int32.MinValue) || (this.TemplateRef != null && this.max != (this.TemplateRef as Occur).max))
				elem.Add(new XAttribute("max", this.max.ToString()));

			return this.SerializeRecur(elem);
		}
		#endregion

		#region Methods.Impl.Overrides
		public override List<string> GetProperties()
		{
			List<string> lret = new List<string>(_properties);
			lret.AddRange(base.GetProperties());
			return lret;
		}

		/// <summary>
		/// Only max and min are settable; initial goes to the base class. Values are stored as
		/// given without range checks.
		/// </summary>
		public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
		{
			// Make sure this is one of the properties we allow to assign to
			try
			{
				switch (pPropertyName)
				{
					case "max":
						this.max = Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
						return true;
					case "min":
						this.min = Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
						return true;
					default:
						break;
				}
			}
			catch (Exception)
			{
				this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
				return false;
			}
			return base.SetXFAProperty(pPropertyName, pValue);
		}

		public override bool IsXFAProperty(string pPropertyName)
		{
			if (_properties.Contains(pPropertyName))
			{
				return true;
			}

			return base.IsXFAProperty(pPropertyName);
		}

		public override JSXFAVal GetXFAProperty(string pPropertyName)
		{
			try
			{
				// Under a repeatable parent the live instance counts are reported, which may
				// differ from the stored attributes; otherwise the raw fields, including
				// Int32.MinValue when unset.
				if (parent is IRepeatable irepeatable)
				{
					switch (pPropertyName)
					{
						// Retrieves the number of initial container instances.
						case "initial":
							return new JSXFAVal(jsXFAType.JSString, irepeatable.InitialInstances.ToString());

						// Retrieves the allowed maximum number of container instances.
						case "max":
							return new JSXFAVal(jsXFAType.JSString, irepeatable.MaxInstances.ToString());

						// Retrieves the allowed minimum number of container instances.
						case "min":
							return new JSXFAVal(jsXFAType.JSString, irepeatable.MinInstances.ToString());

						default:
							break;
					}
				}
				else
				{
					switch (pPropertyName)
					{
						// Retrieves the number of initial container instances.
						case "initial":
							return new JSXFAVal(jsXFAType.JSString, this.initial.ToString());

						// Retrieves the allowed maximum number of container instances.
						case "max":
							return new JSXFAVal(jsXFAType.JSString, this.max.ToString());

						// Retrieves the allowed minimum number of container instances.
						case "min":
							return new JSXFAVal(jsXFAType.JSString, this.min.ToString());

						default:
							break;
					}
				}

				return base.GetXFAProperty(pPropertyName);
			}
			catch (System.Exception)
			{
				this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}
		#endregion
	}
}
