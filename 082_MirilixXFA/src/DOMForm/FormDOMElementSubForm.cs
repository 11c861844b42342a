/*
 * Represents a subform in the form tree, backed by its template SubForm, and handles the scripting
 * calls addInstance and removeInstance on it. Script calls come in through
 * InvokeFieldScriptingMethod, which hands them to the base InvokeScriptingMethod, and
 * LVScriptingItems maps the two names to OnAddInstance and OnRemoveInstance. Both handlers cut the
 * argument at index 1 down to its last SOM segment, find the matching child subform and ask its
 * InstanceManager to add or remove an instance. Each change then updates this element's children
 * and raises the base invalidation with Add or Delete.
 */
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.SOM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.XFA.DOMForm
{
	internal class FormDOMElementSubForm : FormDOMElement
	{
		private Mirilix.XFA.DOMTemplate.SubForm SubForm;

		public FormDOMElementSubForm(FormDOMElement parent) : this(parent, null, null, 0, null, false)
		{
		}

		public FormDOMElementSubForm(FormDOMElement parent, XFAData dataElement, Mirilix.XFA.DOMTemplate.TemplateElement templateElement, int templateElementIndex, FormDOM formDOM, bool buildSOMExpression) : base(parent, dataElement, templateElement, templateElementIndex, formDOM)
		{
			// The as cast gives null both for a null template and for a template that is not a
			// SubForm, so either case throws ArgumentException and SubForm is never null after
			// construction.
			SubForm = templateElement as Mirilix.XFA.DOMTemplate.SubForm;
			if (SubForm == null)
			{
				throw new ArgumentException("templateElement");
			}

		}

		public override void InvokeFieldScriptingMethod(string scriptingMethodName, IEnumerable<string> args)
		{
			InvokeScriptingMethod(scriptingMethodName, args);
		}

		protected override Dictionary<string, FormDOMElement.OnLVEventCaller> LVScriptingItems
		{
			get
			{
				// A new dictionary is built on every read, and its keys are matched
				// case-sensitively by the default string comparer.
				return new Dictionary<string, FormDOMElement.OnLVEventCaller>()
				{
								{
									"addInstance",
									new FormDOMElement.OnLVEventCaller(OnAddInstance)
								},
								{
									"removeInstance",
									new FormDOMElement.OnLVEventCaller(OnRemoveInstance)
								}
							};
			}
		}
		/// <summary>
		/// Removes the instance at index 0 of the named child subform's instance manager and then
		/// detaches it from this element's children; nothing changes when the name matches no
		/// template child or the manager returns null.
		/// </summary>
		public void OnRemoveInstance(IEnumerable<string> args)
		{
			// args must be an IList<string>, because any other enumerable throws
			// InvalidCastException here; the entry at index 0 is not read.
			IList<string> strs = (IList<string>)args;
			if (strs.Count <= 1)
			{
				throw new InvalidOperationException();
			}
			string str = strs[1];
			// For "form1.page1.item" the last dot is at 11, so the name becomes "item"; "item."
			// throws, and a name with no dot gives -1 and is kept whole.
			int num = str.LastIndexOf('.');
			if (num == str.Length - 1)
			{
				throw new InvalidCastException();
			}
			str = str.Substring(num + 1);
			SOM.SOMExpression sOMExpression = new SOM.SOMExpression(str);
			// The name is looked up in the template, not among the form children, so it must name
			// a template child of this subform.
			IEnumerable<DOMElement> item = base.TemplateElement[sOMExpression];
			if (item == null || !item.Any<DOMElement>())
			{
				return;
			}
			Mirilix.XFA.DOMTemplate.TemplateElement templateElement = (Mirilix.XFA.DOMTemplate.TemplateElement)item.First<DOMElement>();

			InstanceManager instanceManager = this.GetInstanceManager(templateElement as Mirilix.XFA.DOMTemplate.SubForm);

			Mirilix.XFA.DOMForm.FormDOMElement formDOMElement = instanceManager.RemoveInstance(0);
			if (formDOMElement == null)
			{
				return;
			}
			this.RemoveChildFormDOMElement(formDOMElement as FormDOMElementSubForm);

			base.OnInvalidateFormDOM(formDOMElement, FormDOMElementEditOperation.Delete);
		}

		/// <summary>
		/// Adds one instance of the named child subform, with the same argument rules and name
		/// cutting as OnRemoveInstance.
		/// </summary>
		public void OnAddInstance(IEnumerable<string> args)
		{
			IList<string> strs = (IList<string>)args;
			if (strs.Count <= 1)
			{
				throw new InvalidOperationException();
			}
			string str = strs[1];
			int num = str.LastIndexOf('.');
			if (num == str.Length - 1)
			{
				throw new InvalidCastException();
			}
			str = str.Substring(num + 1);
			SOM.SOMExpression sOMExpression = new SOM.SOMExpression(str);
			// Form children are searched first; the template is searched only when no form child
			// matches.
			IEnumerable<DOMElement> item = base[sOMExpression];
	
			FormDOMElement formDOMElement;
			InstanceManager instanceManager;
			FormDOMElementSubForm formDOMElementSubForm;
			if (item == null || !item.Any<DOMElement>())
			{
				IEnumerable<DOMElement> dOMElements = base.TemplateElement[sOMExpression];
				if (dOMElements == null || !dOMElements.Any<DOMElement>())
				{
					return;
				}
				// A null manager throws here, while a name with no template match just returns
				// without change.
				Mirilix.XFA.DOMTemplate.TemplateElement templateElement = (Mirilix.XFA.DOMTemplate.TemplateElement)dOMElements.First<DOMElement>();
				InstanceManager instanceManager1 = this.GetInstanceManager(templateElement as Mirilix.XFA.DOMTemplate.SubForm);
				if (instanceManager1 == null)
				{
					throw new InvalidOperationException();
				}
				// ChildrenCount is read before the new child is added, so the new instance gets
				// the next position; no data element is bound and no SOM expression is built
				// during creation.
				FormDOMElementSubForm formDOMElementSubForm1 = instanceManager1.AddInstance(this, null, templateElement, base.ChildrenCount, base.FormDOM, false);
				base.AddChildFormDOMElement(formDOMElementSubForm1);
				// SOM addresses and the index are built for the new subtree once it is in the
				// children list, and only then are listeners told of the Add.
				formDOMElementSubForm1.FormDOM.CreateSOMAndIndexRecur(formDOMElementSubForm1);
				base.OnInvalidateFormDOM(formDOMElementSubForm1, FormDOMElementEditOperation.Add);
				return;
			}
			formDOMElement = item.First<DOMElement>() as FormDOMElement;
			instanceManager = this.GetInstanceManager(formDOMElement.TemplateElement as Mirilix.XFA.DOMTemplate.SubForm);
			if (instanceManager == null)
			{
				throw new InvalidOperationException();
			}
			// Same steps as the template branch, but the template comes from the form child that
			// was already found.
			formDOMElementSubForm = instanceManager.AddInstance(this, null, formDOMElement.TemplateElement as Mirilix.XFA.DOMTemplate.SubForm, base.ChildrenCount, this.FormDOM, false);
			base.AddChildFormDOMElement(formDOMElementSubForm);
			formDOMElementSubForm.FormDOM.CreateSOMAndIndexRecur(formDOMElementSubForm);
			base.OnInvalidateFormDOM(formDOMElementSubForm, FormDOMElementEditOperation.Add);
		}

	}
}
