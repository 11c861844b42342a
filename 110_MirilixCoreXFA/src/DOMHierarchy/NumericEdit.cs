/*
 * Models a numericEdit element, which has one scalar setting, hScrollPolicy, and optional border,
 * comb, extras and margin child nodes. Its attribute is read in ApplyXAttributes, copied for Clone
 * and written by SerializeRecur unless it matches the template. ValidateDOM makes sure a comb and
 * a margin child exist before validating every child. Scripts can read and set hScrollPolicy by
 * name, and a successful set notifies the parent container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.Common;


namespace Mirilix.Core.XFA.DOMHierarchy
{
	internal class NumericEdit : XFANode
	{
		#region Constants & Delegates
		#endregion

		#region Variables - Public / Static
		/// <summary>
		/// Starts as auto. An unparseable attribute value makes TryParse store the enum's zero
		/// value instead.
		/// </summary>
		public	ScrollPolicy					hScrollPolicy		= ScrollPolicy.auto;
		public	const string					CONST_NumericEdit	= "numericEdit";
		#endregion

		#region Variables - Private/Protected
		/// <summary>
		/// The child element names this node accepts as property children, each mapped to the node
		/// type built for it.
		/// </summary>
		private static IReadOnlyDictionary<string, Type>	_childPropertyClassKeys = new Dictionary<string, Type>()
		{
			{ Border.CONST_Border,	typeof(Border) },
			{ Comb.CONST_Comb,		typeof(Comb) },
			{ Extras.CONST_Extras,	typeof(Extras) },
			{ Margin.CONST_Margin,	typeof(Margin) },
		};

		private static List<string>	_properties = new List<string>
		{
			"hScrollPolicy"
		};
		#endregion

		#region Enums
		#endregion

		#region Properties
		public override	string	className				{	get	{	return CONST_NumericEdit;	}	}

		protected override XFAList _xfaList
		{
			get
			{
				return this.nodes;
			}
		}

		public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
		{
			get { return _childPropertyClassKeys; }
		}

		/// <summary>
		/// Each accessor looks up its child by element name and casts it, so it returns null until
		/// such a child exists.
		/// </summary>
		public	Border		Border		{	get	{	return (Border)GetNode(Border.CONST_Border);	}	}
		public	Comb		Comb		{	get	{	return (Comb)GetNode(Comb.CONST_Comb);			}	}
		public	Extras		Extras		{	get	{	return (Extras)GetNode(Extras.CONST_Extras);	}	}
		public	Margin		Margin		{	get	{	return (Margin)GetNode(Margin.CONST_Margin);	}	}
		#endregion

		#region Constructors & Destructors

		public NumericEdit()
			:	base()
		{	}

		public NumericEdit(XElement pElem)
			:	base(pElem)
		{
			this.ApplyXAttributes(pElem);
		}

		public NumericEdit(NumericEdit pTemplate)
			:	base(pTemplate)
		{
			this.hScrollPolicy	= (ScrollPolicy)pTemplate.hScrollPolicy;
		}

		public override XFANode		Clone()
		{
			return new NumericEdit(this);
		}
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
		public override void	ApplyXAttributes(XElement pElem)
		{
			XAttribute				attr = null;

			if ((attr = pElem.Attribute("hScrollPolicy")) != null)
			{
				Enum.TryParse(attr.Value, out this.hScrollPolicy);
			}
		}

		public override XElement	SerializeRecur()
		{
			XElement	elem	= new XElement(CONST_NumericEdit);

			// With no TemplateRef the attribute is always written, even when it holds the default;
			// with a template it is written only when it differs.
			if (this.TemplateRef == null || (this.TemplateRef != null && this.hScrollPolicy != (this.TemplateRef as NumericEdit).hScrollPolicy))
				elem.Add(new XAttribute("hScrollPolicy", this.hScrollPolicy.GetStringValue()));

			return this.SerializeRecur(elem);
		}

		/// <summary>
		/// Comb and Margin are appended first, so a numericEdit that had neither comes out with
		/// both before its children are validated.
		/// </summary>
		public override void	ValidateDOM()
		{
			if (this.Comb == null)
			{
				this.nodes.append(new Comb());
			}
			if (this.Margin == null)
			{
				this.nodes.append(new Margin());
			}
			foreach (var node in this.XFANodes)
			{
				node.ValidateDOM();
			}
		}
		#endregion

		#region Methods.Impl.Overrides
		public override List<string>	GetProperties()
		{
			List<string>	plist	= new List<string>();
			plist.AddRange(_properties);
			plist.AddRange(base.GetProperties());
			return plist;
		}

		/// <summary>
		/// No equality check is made, so assigning the current value still raises the property
		/// change event. Enum.Parse throws on an unknown name before the field changes, so the
		/// catch returns false with the old value kept.
		/// </summary>
		public override	bool			SetXFAProperty(string pPropertyName, JSXFAVal pValue)
		{
			try
			{
				switch (pPropertyName)
				{
					case "hScrollPolicy":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						this.hScrollPolicy	= (ScrollPolicy)Enum.Parse(typeof(ScrollPolicy), JSArgConvert.ToStr(pValue.JSValue));

						// The event is raised only when a parent container is present.
						if (this.ParentContainer != null)
							this.ParentContainer.TriggerPropertyChangeEvent();

						return true;
					}
					default:
						break;
				}
			}
			catch (Exception)
			{
				this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
				return false;
			}
			// Names this class does not handle go to the base implementation.
			return base.SetXFAProperty(pPropertyName, pValue);
		}

		public override	bool			IsXFAProperty(string pPropertyName)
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
				switch (pPropertyName)
				{
					case "hScrollPolicy":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						// Returns the enum member name as a JSString; any exception here or in the
						// base lookup yields JSVoid instead.
						return new JSXFAVal(jsXFAType.JSString, this.hScrollPolicy.ToString());
					}
					default:
						break;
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
