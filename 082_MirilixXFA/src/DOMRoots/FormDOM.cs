/*
 * Builds the form tree by binding the template's first subform to a data group. All constructors
 * lead to one that creates an empty data DOM when no group is given and initializes any source
 * set. It then stores the locale set and dynamic flag, and only then creates and initializes the
 * root form element. The class resolves absolute form SOM paths, validates the root's direct
 * children and collects named subform scripts depth first. It also finds the first page set, page
 * area or content area by search and raises an invalidation event on request.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMRoots
{
    internal class FormDOM : DOM
    {
        #region Constructors

        /// <summary>
        /// Chains with no locale set, which in turn means no data, so an empty data DOM is created.
        /// </summary>
        public FormDOM( TemplateDOM templateDOM, Boolean pIsDynamicXFA ) : this( templateDOM, (LocaleSetDOM)null, pIsDynamicXFA )
        {
        }
        public FormDOM( TemplateDOM templateDOM, LocaleSetDOM pLocaleDOM, Boolean pIsDynamicXFA ) : this( templateDOM, (DataGroup)null, (DataDOM)null, null, pLocaleDOM, pIsDynamicXFA )
        {
        }

        // for debugging
        internal FormDOM( TemplateDOM templateDOM, DataGroup dataGroup, DataDOM dataDOM, Boolean pIsDynamicXFA ) : this( templateDOM, dataGroup, dataDOM, null, null, pIsDynamicXFA )
        {
        }

        /// <summary>
        /// Binding runs last, so the data, template, source set, locale set and dynamic flag are
        /// all set before the root element initializes.
        /// </summary>
        internal FormDOM( TemplateDOM templateDOM, DataGroup dataGroup, DataDOM dataDOM, SourceSetDOM sourceSetDOM, LocaleSetDOM localeSetDOM, Boolean pIsDynamicXFA )
        {
            if ( templateDOM == null )
            {
                throw new ArgumentNullException();
            }
            // When no group is given, any DataDOM argument is ignored and a fresh data DOM built
            // from an empty string supplies the root group.
            if ( dataGroup == null )
            {
                this.DataDOM = DOMFactory.CreateDataDOM( String.Empty );
                this.DataGroup = this.DataDOM.RootDataGroup;
            }
            else
            {
                // With a group given, the DataDOM is taken as passed and may be null.
                this.DataDOM = dataDOM;
                this.DataGroup = dataGroup;
            }
            this.TemplateDOM = templateDOM;
            this.SourceSetDOM = sourceSetDOM;
            if ( this.SourceSetDOM != null )
            {
                this.SourceSetDOM.Initialize();
            }
            this.LocaleSetDOM = localeSetDOM;
            this.IsFormDynamic = pIsDynamicXFA;
            DataBinding();
        }

        internal Boolean IsFormDynamic { get; private set;}
        #endregion

        #region Properties

        public DataGroup DataGroup { get; private set; }
        public TemplateDOM TemplateDOM { get; private set; }
        public DataDOM DataDOM { get; private set; }
        public SourceSetDOM SourceSetDOM { get; private set; }
        public LocaleSetDOM LocaleSetDOM { get; private set; }
        public FormDOMElement RootFormDOMElement { get; private set; }

        /// <summary>
        /// Returns null when there is no root element or it has no template element. Throws
        /// InvalidOperationException when the root's template element is not a SubForm.
        /// </summary>
        public SubForm RootSubForm
        {
            get
            {
                if ( this.RootFormDOMElement == null )
                    return null;
                if ( this.RootFormDOMElement.TemplateElement == null )
                    return null;

                SubForm sf = this.RootFormDOMElement.TemplateElement as SubForm;
                if ( sf == null )
                    throw new InvalidOperationException();
                return sf;

            }
        }
        #endregion

        #region DOM members of the FormDOM class

        protected override DOMElement RootDOMElement
        {
            get { return this.RootFormDOMElement; }
        }

        protected override SOMExpression RootSOMAddress
        {
            get { return SOMExpression.FormRootNodeName; }
        }

        public override IEnumerable<DOMElement> this[SOMExpression somExpression]
        {
            get
            {
                // Only absolute expressions rooted at the form are accepted.
                if ( somExpression == null || somExpression.IsRelativePath || somExpression.RootNode != SOMRootNode.Form )
                {
                    throw new ArgumentException();
                }
                // An expression with no parts yields an empty list, not the root element.
                if ( ( from p in somExpression.ExpressionParts select p ).Count() == 0 )
                {
                    return new List<DOMElement>();
                }
                if ( this.RootFormDOMElement.SOMAddress == somExpression )
                {
                    return new List<DOMElement> { this.RootFormDOMElement };
                }
                return RootFormDOMElement[somExpression];
            }
        }

        #endregion

        /// <summary>
        /// Only the root's direct children are validated here, and the root itself is not.
        /// </summary>
        public void ValidateXFAOnInitialization()
        {
            if ( this.RootFormDOMElement == null || this.RootFormDOMElement.Children == null )
            {
                return;
            }

            foreach ( FormDOMElement child in this.RootFormDOMElement.Children )
            {
                child.TestableValidate();
            }
        }

        public IEnumerable<XFANamedScript> PopulateNamedScripts()
        {
            return PopulateNamedScriptsRecur( RootFormDOMElement );
        }

        /// <summary>
        /// Walks depth first, so a subform's variable scripts come before those of its descendants.
        /// An element whose Children is null contributes nothing, even if it is a subform.
        /// Recursion follows FormDOMElements, not Children.
        /// </summary>
        private IEnumerable<XFANamedScript> PopulateNamedScriptsRecur( FormDOMElement fde )
        {
            IList<XFANamedScript> namedScripts = new List<XFANamedScript>();
            if ( fde == null || fde.Children == null )
            {
                return namedScripts;
            }

            if ( fde.TemplateElement is SubForm )
            {
                SubForm frm = fde.TemplateElement as SubForm;
                if ( frm.Variables != null && frm.Variables.Scripts != null )
                {
                    foreach ( Script scr in frm.Variables.Scripts )
                    {
                        namedScripts.Add( new XFANamedScript( scr.SOMAddress, scr.IsJavaScript, scr.Content ) );
                    }
                }
            }

            foreach ( FormDOMElement child in fde.FormDOMElements )
            {
                foreach ( XFANamedScript script in PopulateNamedScriptsRecur( child ) )
                {
                    namedScripts.Add( script );
                }
            }
            return namedScripts;
        }

        internal MergeMode MergeMode
        {
            get
            {
                // Reads the merge mode of the template's first subform, the same subform that
                // DataBinding binds.
                return TemplateDOM.SubForms[0].MergeMode;
            }
        }

        private void DataBinding()
        {
            // The root element has no parent, is bound to DataGroup and gets index 0.
            RootFormDOMElement = new FormDOMElement( null, this.DataGroup, TemplateDOM.SubForms[0], 0, this);
            RootFormDOMElement.Initialize();
        }

        /// <summary>
        /// Finds the first pageSet child in the RootFormDOMElement
        /// </summary>
        /// <returns>The first pageSet found in DFS ordered search otherwise null</returns>
        public FormDOMElement FindFirstPageSet()
        {
            if ( RootFormDOMElement == null )
            {
                return null;
            }
            var search = new SearchNodesDFS<PageSet>();
            return search.FindFirst( RootFormDOMElement );
        }

        /// <summary>
        /// Behaves the same as FindFirstPageAreaContentArea: both search for the first content area
        /// below the given element.
        /// </summary>
        public FormDOMElement FindFirstPageSetContentArea( FormDOMElement pageSet )
        {
            if ( pageSet == null )
            {
                return null;
            }
            var search = new SearchNodesDFS<ContentArea>();
            return search.FindFirst( pageSet );
        }

        public FormDOMElement FindFirstPageAreaContentArea( FormDOMElement pageArea )
        {
            if ( pageArea == null )
            {
                return null;
            }
            var search = new SearchNodesDFS<ContentArea>();
            return search.FindFirst( pageArea );
        }

        public FormDOMElement FindFirstPageArea( FormDOMElement pageSet )
        {
            if ( pageSet == null )
            {
                return null;
            }
            var search = new SearchNodesDFS<PageArea>();
            return search.FindFirst( pageSet );
        }

        /// <summary>
        /// Finds the first pageSet child in the RootFormDOMElement using
        /// a breadth first search.
        /// </summary>
        /// <returns>The first pageSet found in breadth first search or null.</returns>
        internal FormDOMElement FindRootPageSetDFS()
        {
            // Searches breadth first and never tests the root itself. For example, if the root's
            // child B holds a PageSet grandchild and its later child C is a PageSet, C is
            // returned, because all of the root's children are checked before any grandchild.
            var queue = new Queue<FormDOMElement>();
            queue.Enqueue(RootFormDOMElement);

            while (queue.Count != 0)
            {
                var formElement = queue.Dequeue();

                foreach (var child in formElement.FormDOMElements)
                {
                    if (child.TemplateElement is PageSet)
                    {
                        return child;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        #region Events

        public event EventHandler<FormDOMEditOperationEventArgs> InvalidateFormDOM;

        /// <summary>
        /// Raises the event with this DOM as sender, and does nothing when there are no
        /// subscribers.
        /// </summary>
        public void OnInvalidateFormDOM(FormDOMElement sourceElement, FormDOMElementEditOperation operation )
        {
            if ( InvalidateFormDOM != null )
            {
                InvalidateFormDOM( this, new FormDOMEditOperationEventArgs( sourceElement, operation) );
            }
            
        }

        #endregion
    }
}
