/*
 * Models a medium element: stock, long and short sizes, orientation, imaging box and input/output
 * trays, held in public fields. ApplyXAttributes fills the fields from XML, and the copy
 * constructor copies them for Clone. SerializeRecur writes back only the values that differ from
 * the TemplateRef node or, when there is none, from the defaults. Scripts read and write five of
 * the fields by name through GetXFAProperty and SetXFAProperty. MediumCoords and
 * AvailableMediumArea turn the imagingBBox string into four floats or a full/partial flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Common;


namespace Mirilix.Core.XFA.DOMHierarchy
{
	internal class Medium : XFANode
	{
		#region Constants & Delegates
		#endregion

		#region Variables - Public / Static
		public	const string	CONST_Medium	= "medium";

		/// <summary>
		/// Raw comma-separated box text. When it is null or "none", AvailableMediumArea reports
		/// Full and MediumCoords returns null.
		/// </summary>
		public string			imagingBBox		= null;
		/// <summary>
		/// long and short are C# keywords, so these fields carry an underscore while XML attributes
		/// and script property names use the plain words.
		/// </summary>
		public Measurement		_long			= (Measurement)0.0f;
		public Orientation		orientation		= Orientation.portrait;
		public Measurement		_short			= (Measurement)0.0f;
		/// <summary>
		/// Defaults to "letter". When there is no template, SerializeRecur leaves stock out while
		/// it still holds this value.
		/// </summary>
		public string			stock			= "letter";
		/// <summary>
		/// trayIn and trayOut have no initializer, so each starts at its enum's zero value until an
		/// attribute is parsed.
		/// </summary>
		public TrayIn			trayIn;
		public TrayOut			trayOut;
		#endregion

		#region Variables - Private/Protected
		/// <summary>
		/// Script-visible names that IsXFAProperty accepts and GetProperties lists ahead of the
		/// base names. trayIn and trayOut are not here, so script access to them goes to the base
		/// class.
		/// </summary>
		private static List<string>	_properties = new List<string>
		{
			"imagingBBox", "long", "orientation", "short", "stock"
		};
		#endregion

		#region Enums
		#endregion

		#region Properties
		public override	string	className				{	get	{	return CONST_Medium;	}	}
		#endregion

		#region Constructors & Destructors
		public Medium()
			:	base()
		{	}

		public Medium(XElement pElem)
			:	base(pElem)
		{
			this.ApplyXAttributes(pElem);
		}

		/// <summary>
		/// Used by Clone. The casts are identity conversions, so each field simply takes the
		/// template's value.
		/// </summary>
		public Medium(Medium pTemplate)
			:	base(pTemplate)
		{
			this.imagingBBox	= pTemplate.imagingBBox;
			this._long			= (Measurement)pTemplate._long;
			this.orientation	= (Orientation)pTemplate.orientation;
			this._short			= (Measurement)pTemplate._short;
			this.stock			= (string)pTemplate.stock;
			this.trayIn			= (TrayIn)pTemplate.trayIn;
			this.trayOut		= (TrayOut)pTemplate.trayOut;
		}

		public override XFANode		Clone()
		{
			return new Medium(this);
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
			XAttribute				attr	= null;

			// Enum.TryParse writes the enum's zero value into the field when the text does not
			// match, so an unknown orientation replaces the portrait default.
			if ((attr = pElem.Attribute("orientation")) != null)
			{
				Enum.TryParse(attr.Value, out this.orientation);
			}

			if ((attr = pElem.Attribute("trayIn")) != null)
			{
				// The XML value gets an underscore in front before it is matched, so a value "x"
				// is looked up as the member "_x".
				Enum.TryParse("_" + attr.Value, out this.trayIn);
			}

			if ((attr = pElem.Attribute("trayOut")) != null)
			{
				Enum.TryParse("_" + attr.Value, out this.trayOut);
			}

			if ((attr = pElem.Attribute("imagingBBox")) != null)
			{
				this.imagingBBox	= attr.Value;
			}

			if ((attr = pElem.Attribute("stock")) != null)
			{
				this.stock			= attr.Value;
			}

			if ((attr = pElem.Attribute("long")) != null)
			{
				// long and short are rebuilt from the attribute text through the Measurement
				// string constructor.
				this._long			= new Measurement(attr.Value);
			}

			if ((attr = pElem.Attribute("short")) != null)
			{
				this._short			= new Measurement(attr.Value);
			}
		}

		/// <summary>
		/// Returns null unless the box is Partial. Otherwise imagingBBox must split on commas into
		/// exactly four numbers, or the getter throws.
		/// </summary>
		public	Tuple<float, float, float, float>	MediumCoords
		{
			get
			{
				if (this.AvailableMediumArea != AvailableMediumArea.Partial)
				{
					return null;
				}

				// Example: "10,20,500,700" gives 10, 20, 500 and 700 in that order. A part that
				// float.Parse rejects throws before the count is checked.
				List<float>	padList	= this.imagingBBox.ToString().Split(',').Select(s => float.Parse(s, XFAUtil.NFI)).ToList();

				// Example: "1,2,3" gives three parts and raises ArgumentException.
				if (padList.Count != 4)
					throw new System.ArgumentException("Invalid Medium ImagingBox");

				return new Tuple<float, float, float, float>(padList[0], padList[1], padList[2], padList[3]);
			}
		}

		public AvailableMediumArea	AvailableMediumArea
		{
			get
			{
				// Partial only for a non-null value other than the literal "none"; everything else
				// counts as Full.
				return (this.imagingBBox != null && this.imagingBBox.ToString() != "none") ? AvailableMediumArea.Partial : AvailableMediumArea.Full;
			}
		}

		/// <summary>
		/// With a TemplateRef, each attribute is written only when it differs from the template's
		/// value. Without one, orientation, trayIn and trayOut are always written, long and short
		/// only when their StringValue is non-null, stock only when it is not "letter", and
		/// imagingBBox whenever it is non-null.
		/// </summary>
		public override XElement	SerializeRecur()
		{
			XElement	elem	= new XElement(CONST_Medium);

			if (this.imagingBBox != null)
			{
				if (this.TemplateRef == null || this.imagingBBox != (this.TemplateRef as Medium)?.imagingBBox)
					elem.Add(new XAttribute("imagingBBox", this.imagingBBox));
			}
			// Example: with no template and a _long whose StringValue is null, no long attribute
			// is emitted.
			if ((this.TemplateRef == null && this._long.StringValue != null) || (this.TemplateRef != null && this._long != (this.TemplateRef as Medium)?._long))
				elem.Add(new XAttribute("long", this._long.ToString()));

			if (this.TemplateRef == null || this.TemplateRef != null && this.orientation != (this.TemplateRef as Medium)?.orientation)
				elem.Add(new XAttribute("orientation", this.orientation.GetStringValue()));
				
			if ((this.TemplateRef == null && this._short.StringValue != null) || (this.TemplateRef != null && this._short != (this.TemplateRef as Medium)?._short))
				elem.Add(new XAttribute("short", this._short.ToString()));
				
			if ((this.TemplateRef == null &&  this.stock != "letter") || (this.TemplateRef != null && this.stock != (this.TemplateRef as Medium)?.stock))
				elem.Add(new XAttribute("stock", this.stock));

			if (this.TemplateRef == null || this.TemplateRef != null && this.trayIn != (this.TemplateRef as Medium)?.trayIn)
				elem.Add(new XAttribute("trayIn", this.trayIn.GetStringValue()));
			
			if (this.TemplateRef == null || this.TemplateRef != null && this.trayOut != (this.TemplateRef as Medium)?.trayOut)
				elem.Add(new XAttribute("trayOut", this.trayOut.GetStringValue()));

			// The built attribute set is handed to the SerializeRecur(XElement) overload to finish
			// the element.
			return this.SerializeRecur(elem);
		}
		#endregion

		#region Methods.Impl.Overrides
		public override	List<string>		GetProperties()
		{
			List<string>	plist	= new List<string>();
			plist.AddRange(_properties);
			plist.AddRange(base.GetProperties());
			return plist;
		}

		/// <summary>
		/// Each case sets the field only when the script value differs. For every property except
		/// stock, a change also calls SetTriggerLayout on the form. A name outside these five goes
		/// to the base class.
		/// </summary>
		public override	bool				SetXFAProperty(string pPropertyName, JSXFAVal pValue)
		{
			try
			{
				switch (pPropertyName)
				{
					case "imagingBBox":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						if (this.imagingBBox != JSArgConvert.ToStr(pValue.JSValue))
						{
							this.imagingBBox	= JSArgConvert.ToStr(pValue.JSValue);
							this.XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					}
					case "long":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						if (this._long != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							this._long	= new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							this.XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					}
					case "orientation":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						// Enum.Parse throws on an unknown name; the catch below then returns false
						// and leaves orientation unchanged.
						if (this.orientation != (Orientation)Enum.Parse(typeof(Orientation), JSArgConvert.ToStr(pValue.JSValue)))
						{
							this.orientation	= (Orientation)Enum.Parse(typeof(Orientation), JSArgConvert.ToStr(pValue.JSValue));
							this.XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					}
					case "short":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						if (this._short != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
						{
							this._short	= new Measurement(JSArgConvert.ToStr(pValue.JSValue));
							this.XFARoot.Form.SetTriggerLayout(this);
						}
						return true;
					}
					case "stock":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						if (this.stock != JSArgConvert.ToStr(pValue.JSValue))
						{
							// Unlike the other properties, a stock change does not request a new
							// layout.
							this.stock			= JSArgConvert.ToStr(pValue.JSValue);
						}
						return true;
					}
					default:
						break;
				}
			}
			catch (Exception)
			{
				// Any failure while converting or assigning ends here and returns false instead of
				// passing the name to the base class.
				this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
				return false;
			}
			return base.SetXFAProperty(pPropertyName, pValue);
		}

		public override	bool				IsXFAProperty(string pPropertyName)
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
					case "imagingBBox":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						// Every value is returned to scripts as a JSString.
						return new JSXFAVal(jsXFAType.JSString, this.imagingBBox);
					}
					case "long":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSString, this._long.StringValue);
					}
					case "orientation":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						// Scripts get the enum member name from ToString, while SerializeRecur
						// writes GetStringValue.
						return new JSXFAVal(jsXFAType.JSString, this.orientation.ToString());
					}
					case "short":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSString, this._short.StringValue);
					}
					case "stock":
					{
						this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSString, this.stock);
					}
					default:
						break;
				}
				return base.GetXFAProperty(pPropertyName);
			}
			catch (System.Exception)
			{
				this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
				// A failure in this class or in the base lookup gives scripts a JSVoid value
				// instead of an exception.
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}
		#endregion
	}
}
