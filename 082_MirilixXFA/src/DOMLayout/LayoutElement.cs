/*
 * Wraps one form DOM element as a node of the layout tree and adds a parent link, its own list of
 * layout children and absolute coordinates. Size, margin, name and SOM address are read from the
 * wrapped element, and the value, event, calculation and validation members of IXFAFormField are
 * passed on to it, so calls on a layout node act on the form element. The tree is built through
 * AddChild, which sets each child's ImmediateParent, and Parent and Children expose that tree
 * instead of the base DOMElement links.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.FormCalc;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.JavaScript;
using Mirilix.XFA.SOM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.XFA.DOMLayout
{
	internal class LayoutElement : DOMElement, IXFAFormField, ICoordinates, ILayoutElement
	{
		/// <summary>
		/// Never null after construction, because a missing element is replaced by an empty
		/// FormDOMElement.
		/// </summary>
		protected FormDOMElement _fde;

		/// <summary>
		/// The same object as _fde, cast once; if the element did not implement IXFAFormField the
		/// constructor would throw InvalidCastException.
		/// </summary>
		private IXFAFormField fdeInterface;
		public LayoutElement ImmediateParent { get; protected set; }

		/// <summary>
		/// Layout children in the order they were added, exposed read-only through ChildNodes,
		/// Children and ILayoutElement.ChildNodes.
		/// </summary>
		private readonly List<LayoutElement> childNodes = new List<LayoutElement>();


		public LayoutElement(FormDOMElement fde) 
		{
			if (fde == null)
			{
				_fde = new FormDOMElement(null);
			}
			else
			{
				_fde = fde;
			}
			// Subscribes so that invalidations raised by the form element reach this layout node.
			_fde.InvalidateFormDOM += FormDOMElementInvalidated;

			fdeInterface = (IXFAFormField) _fde;

			// The coordinates are copied once, so later changes to the form element's X or Y do
			// not show here until AbsoluteX or AbsoluteY is set again.
			AbsoluteX = FDE_X;
			AbsoluteY = FDE_Y;
		}

		private void FormDOMElementInvalidated(object sender, FormDOMEditOperationEventArgs e)
		{
		}


		#region Properties ----------------------------------------------------------------------------------------------

		/// <summary>
		/// Uses the form root node name as the SOM root, the same root the wrapped form element
		/// lives under.
		/// </summary>
		public override SOMExpression RootSOMExpression => SOMExpression.FormRootNodeName;

		public FormDOMElement FormDOMElement => _fde;

		public TemplateElement TemplateElement => _fde.TemplateElement;

		public override string XFAName => FormDOMElement.XFAName;

		public override CData Name => FormDOMElement.Name;

		public virtual Measurement AbsoluteX { get; set; }

		public virtual Measurement AbsoluteY { get; set; }

		/// <summary>
		/// A null X on the form element counts as 0, so an element without a position starts at 0.
		/// </summary>
		public Measurement FDE_X => FormDOMElement.X == null ? (Measurement) 0f : FormDOMElement.X;

		public Measurement FDE_Y => FormDOMElement.Y == null ? (Measurement) 0f : FormDOMElement.Y;

		/// <summary>
		/// Falls back to the minimum when the width has an empty string value: with Width "" and
		/// MinW 2in the result is 2in. Width itself must be non-null.
		/// </summary>
		public virtual Measurement AbsoluteW =>
			string.IsNullOrEmpty(FormDOMElement.Width.StringValue) ? FormDOMElement.MinW : FormDOMElement.Width;

		public virtual Measurement AbsoluteH =>
			string.IsNullOrEmpty(FormDOMElement.Height.StringValue) ? FormDOMElement.MinH : FormDOMElement.Height;


		/// <summary>
		/// Only Field, Draw and SubForm templates carry a margin here; any other template kind gets
		/// a new default Margin.
		/// </summary>
		public Margin Margin
		{
			get
			{
				Margin margin;
				if (_fde.TemplateElement is Field)
				{
					margin = ((Field) _fde.TemplateElement).Margin;
				}
				else if (_fde.TemplateElement is Draw)
				{
					margin = ((Draw) _fde.TemplateElement).Margin;
				}
				else if (_fde.TemplateElement is Mirilix.XFA.DOMTemplate.SubForm)
				{
					margin = ((Mirilix.XFA.DOMTemplate.SubForm) _fde.TemplateElement).Margin;
				}
				else
				{
					margin = new Margin();
				}

				// Never returns null, because a template without a margin also yields a new
				// Margin.
				return margin == null ? new Margin() : margin;
			}
		}

		public IReadOnlyList<LayoutElement> ChildNodes => childNodes;

		/// <summary>
		/// Overrides the base children so that a DOM walk over a layout node sees only its layout
		/// children.
		/// </summary>
		public override IReadOnlyList<DOMElement> Children
		{
			get { return childNodes; }
			protected set { base.Children = childNodes; }
		}


		#endregion -------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Sets the parent link before adding, and duplicates are not checked; a null child throws,
		/// and any other call returns true.
		/// </summary>
		protected bool AddChild(LayoutElement lcn)
		{
			if (lcn == null)
			{
				throw new ArgumentNullException();
			}

			lcn.ImmediateParent = this;
			childNodes.Add(lcn);
			return true;
		}

		/// <summary>
		/// An index outside 0 to Count - 1 returns false and leaves the list unchanged.
		/// </summary>
		protected virtual bool RemoveChild(int index)
		{
			if (index < 0 || index >= childNodes.Count)
			{
				return false;
			}

			childNodes.RemoveAt(index);
			return true;
		}


		#region Interface implementations --------------------------------------------------------------------------------

		#region ICoordinates and IXFAFormField ---------------------------------------------------------------------------

		// ICoordinates
		Measurement ICoordinates.AbsoluteX => AbsoluteX;
		/// <summary>
		/// Each ICoordinates member reads the virtual property, so overrides in derived classes
		/// also apply through the interface.
		/// </summary>
		Measurement ICoordinates.AbsoluteY => AbsoluteY;
		Measurement ICoordinates.AbsoluteW => AbsoluteW;
		Measurement ICoordinates.AbsoluteH => AbsoluteH;

		// IXFAFormField
		public override SOMExpression SOMAddress
		{
			// Reads always come from the wrapped form element's address.
			get { return FormDOMElement.SOMAddress; }
			internal set { base.SOMAddress = value; }
		}

		SOMExpression IXFAFormField.SOMAddress => SOMAddress;

		/// <summary>
		/// The template address comes from the template element, not from the form element.
		/// </summary>
		SOMExpression IXFAFormField.TemplateSOMAddress => TemplateElement.SOMAddress;

		/// <summary>
		/// ChildNodes converts to IReadOnlyList&lt;IXFAFormField&gt; through interface covariance,
		/// because LayoutElement implements IXFAFormField.
		/// </summary>
		IReadOnlyList<IXFAFormField> IXFAFormField.XFAFormFields => ChildNodes;

		IEnumerable<IXFAFormField> IXFAFormField.this[SOMExpression somAddress]
		{
			get
			{
				// The method is an iterator, so a null address throws only when enumeration
				// starts, not at the call.
				if (somAddress == null)
				{
					throw new ArgumentNullException();
				}

				IEnumerable<DOMElement> elems = this[somAddress];
				foreach (DOMElement elem in elems)
				{
					// Matches that are not IXFAFormField are skipped rather than failing.
					IXFAFormField ff = elem as IXFAFormField;
					if (ff != null)
					{
						yield return ff;
					}
				}
			}
		}
		/// <summary>
		/// Runs eagerly, so a null address throws at the call, and a null lookup result returns an
		/// empty list.
		/// </summary>
		IEnumerable<SOMExpression> IXFAFormField.GetMatchingFullSOMs(SOMExpression somAddress)
		{
			List<SOMExpression> addresses = new List<SOMExpression>();
			if (somAddress == null)
			{
				throw new ArgumentNullException();
			}

			IEnumerable<DOMElement> elems = this[somAddress];
			if (elems != null)
			{
				foreach (DOMElement elem in elems)
				{
					addresses.Add(elem.SOMAddress);
				}
			}

			return addresses;
		}

		/// <summary>
		/// From here on, members pass straight through to the wrapped form element, so values,
		/// formatting, validation and calculation are the form element's own.
		/// </summary>
		string IXFAFormField.Name => fdeInterface.Name;

		string IXFAFormField.RawValue => fdeInterface.RawValue;

		bool IXFAFormField.IsDateField => fdeInterface.IsDateField;

		bool IXFAFormField.IsExclusionGroupItem => fdeInterface.IsExclusionGroupItem;

		bool IXFAFormField.IsImageEdit => fdeInterface.IsImageEdit;

		bool IXFAFormField.IsNull => fdeInterface.IsNull;

		string IXFAFormField.FormattedValue => fdeInterface.FormattedValue;

		string IXFAFormField.FormattedUIValue => fdeInterface.FormattedUIValue;

		string IXFAFormField.BindValue => fdeInterface.BindValue;

		string IXFAFormField.ConnectValue => fdeInterface.ConnectValue;

		string IXFAFormField.RichTextValue => fdeInterface.RichTextValue;

		bool IXFAFormField.IsValueAllowed(string value)
		{
			return fdeInterface.IsValueAllowed(value);
		}

		/// <summary>
		/// The event accessors forward subscriptions, so a handler added on the layout node is
		/// attached to the form element's event.
		/// </summary>
		event EventHandler<IEnumerable<string>> IXFAFormField.AddItem
		{
			add { fdeInterface.AddItem += value; }
			remove { fdeInterface.AddItem -= value; }
		}

		event EventHandler<IEnumerable<string>> IXFAFormField.ClearItems
		{
			add { fdeInterface.ClearItems += value; }
			remove { fdeInterface.ClearItems -= value; }
		}

		event EventHandler<IEnumerable<string>> IXFAFormField.ResolveNode
		{
			add { fdeInterface.ResolveNode += value; }
			remove { fdeInterface.ResolveNode -= value; }
		}

		event EventHandler<UpwardErrorReportEventArgs> IXFAFormField.UpwardErrorReportTriggered
		{
			add { fdeInterface.UpwardErrorReportTriggered += value; }
			remove { fdeInterface.UpwardErrorReportTriggered -= value; }
		}

		event EventHandler<string> IXFAFormField.UpwardSubmitEmailForm
		{
			add { fdeInterface.UpwardSubmitEmailForm += value; }
			remove { fdeInterface.UpwardSubmitEmailForm -= value; }
		}

		event EventHandler<ValueChangedEventArgs> IXFAFormField.ValueChanged
		{
			add { fdeInterface.ValueChanged += value; }
			remove { fdeInterface.ValueChanged -= value; }
		}

		event EventHandler IXFAFormField.JavaSriptCalculationTriggered
		{
			add { fdeInterface.JavaSriptCalculationTriggered += value; }
			remove { fdeInterface.JavaSriptCalculationTriggered -= value; }
		}

		event EventHandler IXFAFormField.JavaSriptValidationTriggered
		{
			add { fdeInterface.JavaSriptValidationTriggered += value; }
			remove { fdeInterface.JavaSriptValidationTriggered -= value; }
		}

		void IXFAFormField.Event(FieldEventActivity fieldEventActivity)
		{
			fdeInterface.Event(fieldEventActivity);
		}

		void IXFAFormField.Calculate()
		{
			fdeInterface.Calculate();
		}

		void IXFAFormField.CalculateDependentFields()
		{
			fdeInterface.CalculateDependentFields();
		}

		void IXFAFormField.ResetValue()
		{
			fdeInterface.ResetValue();
		}

		bool IXFAFormField.PassValueToXFA(string newIntermediateValue, bool triggerChange, bool triggerValidate)
		{
			return fdeInterface.PassValueToXFA(newIntermediateValue, triggerChange, triggerValidate);
		}

		bool IXFAFormField.SetRichTextValue(string newRichTextValue, bool triggerChange, bool triggerValidate)
		{
			return fdeInterface.SetRichTextValue(newRichTextValue, triggerChange, triggerValidate);
		}

		void IXFAFormField.UpdateCalculationOrderRelatedFormFields()
		{
			fdeInterface.UpdateCalculationOrderRelatedFormFields();
		}

		void IXFAFormField.Validate()
		{
			fdeInterface.Validate();
		}

		bool IXFAFormField.SupportsEvent(FieldEventActivity fieldEventActivity)
		{
			return fdeInterface.SupportsEvent(fieldEventActivity);
		}

		IEnumerable<IXFAFormField> IXFAFormField.DependentFormFields => fdeInterface.DependentFormFields;

		FieldType IXFAFormField.FieldType => fdeInterface.FieldType;

		ICaption IXFAFormField.Caption => ((IXFAFormField) _fde).Caption;

		IBorder IXFAFormField.Border => ((IXFAFormField) _fde).Border;

		IField IXFAFormField.Field => ((IXFAFormField) _fde).Field;

		ISubForm IXFAFormField.Subform => ((IXFAFormField) _fde).Subform;

		string IXFAFormField.ParentName => ((IXFAFormField) _fde).ParentName;

		IXFAFormField IXFAFormField.Parent => ((IXFAFormField) _fde).Parent;

		IDraw IXFAFormField.Draw => ((IXFAFormField) _fde).Draw;

		#endregion

		#region ILayoutElement -------------------------------------------------------------------------------------------

		// ILayoutElement
		string ILayoutElement.Name => ((IXFAFormField) this).Name;

		/// <summary>
		/// The child list converts to IEnumerable&lt;ILayoutElement&gt; through covariance.
		/// </summary>
		IEnumerable<ILayoutElement> ILayoutElement.ChildNodes => childNodes;

		/// <summary>
		/// Null when the template element does not implement ILayoutArea.
		/// </summary>
		ILayoutArea ILayoutElement.LayoutArea => TemplateElement as ILayoutArea;

		#endregion

		#endregion ------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Returns the link set by AddChild, which is null for a root or for any node never added
		/// through AddChild.
		/// </summary>
		public override DOMElement Parent
		{
			get { return ImmediateParent; }
			protected set { base.Parent = value; }
		}


		// derived clases provide their own logic
		internal virtual void BuildFields()
		{

		}
	}
}
