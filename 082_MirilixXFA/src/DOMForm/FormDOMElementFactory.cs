/*
 * Builds form DOM nodes from a template element and its data element. A SubForm template with no
 * parent becomes a FormDOMElementSubForm built directly. A nested SubForm is created through the
 * parent's InstanceManager for that subform, which returns the new instance. Any other template
 * element becomes a plain FormDOMElement. Dynamic expansion is passed as false on both subform
 * paths.
 */
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMForm
{
    /// <summary>
    /// Use this factory class to create <see cref="FormDOMElement"/>
    /// </summary>
    internal static class FormDOMElementFactory
    {
        /// <summary>
        /// This overload takes only a parent, so it never goes through the subform or
        /// instance-manager path.
        /// </summary>
        public static FormDOMElement Create(FormDOMElement parent)
        {
            return new FormDOMElement(parent);
        }

        public static FormDOMElement Create(
            FormDOMElement parent,
            XFAData dataElement,
            TemplateElement templateElement,
            int templateElementIndex,
            FormDOM formDOM)
        {
            if (templateElement is SubForm)
            {
                // A root subform has no parent to ask for an instance manager, so it is
                // constructed directly.
                if (parent == null)
                {
                    return new FormDOMElementSubForm(
                    parent, dataElement, templateElement, templateElementIndex, formDOM, false/*allowDynamicExpansion*/);
                }
                else
                {
                    SubForm subForm = templateElement as SubForm;
                    InstanceManager instanceManager = parent.GetInstanceManager(subForm);
                    return instanceManager.AddInstance(
                        parent,
                        dataElement,
                        templateElement,
                        templateElementIndex,
                        formDOM,
                        false/*allowDynamicExpansion*/);
                }
            }

            return new FormDOMElement(parent, dataElement,
                             templateElement, templateElementIndex, formDOM);
        }
    }
}
