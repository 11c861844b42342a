using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.SOM;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Mirilix.XFA.DOMRoots
{
	/// <summary>
	/// Root node of all template-related child elements in the XFA document.
	/// Contains the 'template' element of the XFA document.
	/// </summary>
	internal class TemplateDOM : DOM
	{
		#region Fields
		
		[XFAXMLProperty("baseprofile")]
		private BaseProfile _baseProfile;

		#endregion Fields

		#region Properties

		/// <summary>
		/// The base profile within the Template DOM.
		/// </summary>
		public BaseProfile BaseProfile { get { return _baseProfile; } }

		/// <summary>
		/// The 'subform' subelements of the Template DOM.
		/// </summary>
		public Children<SubForm> SubForms { get { return subForms; } }
		#endregion Properties

		#region Indexers

		/// <summary>
		/// Uses the expression specified to recursively look for a template node
		/// in the Template DOM tree.
		/// </summary>
		public override IEnumerable<DOMElement> this[SOMExpression somExpression]
		{
			// Matches are sought subform by subform and the first non-null result wins, even if it
			// is an empty sequence; later subforms are then not searched.
			get
			{
				// Only absolute expressions rooted at the template are accepted; a null, relative
				// or non-template expression throws.
				if (somExpression == null
					|| somExpression.IsRelativePath
					|| somExpression.RootNode != SOMRootNode.Template)
				{
					throw new ArgumentException();
				}

			    // An expression with no parts resolves to nothing rather than to the root, so
			    // callers get an empty list instead of an exception.
			    if (!somExpression.ExpressionParts.Any())
			    {
			        return new List<DOMElement>();
			    }

                foreach (var current in SubForms)
				{
				    var retVal = current[somExpression];
				    if(retVal == null)
				    {
				        continue;
				    }

				    return retVal;
				}

                // Reached when there are no subforms or every subform returned null; callers
                // always receive a sequence, never null.
                return new List<DOMElement>();
			}
		}

		#endregion Indexers

		#region Methods

		protected override DOMElement RootDOMElement
		{
			// The template has no single root element because it may hold several top-level
			// subforms, so asking for one throws.
			get { throw new NotSupportedException(); }
		}

		protected override SOMExpression RootSOMAddress
		{
			get { return SOMExpression.TemplateRootNodeName; }
		}

        /// <summary>
        /// Populates the SOM index of each named node in the TemplateDOM.
        /// </summary>
        internal override void InitializeSOMsAndIndex()
		{
			// With no subforms there is nothing to index, so the method returns without touching
			// the index.
			if (SubForms == null)
			{
				return;
			}

			foreach (var current in SubForms)
			{
				// Each top-level subform is indexed under the same template root name, so their
				// SOM addresses share one prefix.
				CreateSOMAndIndexFromRoot(SOMExpression.TemplateRootNodeName, current);
			}
		}

		#endregion Methods
		
		#region Constructors

		public TemplateDOM()
		{
		}

		#endregion Constructors

        #region Public Properties

	    /// <summary>
		/// The name of the XFA template DOM document.  Generally not used.
		/// </summary>
		public string Name { get; internal set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// Initialised here so SubForms is an empty collection rather than null when the template
        /// has no subform children.
        /// </summary>
        [XFAXMLChild("subform")]
		private Children<SubForm> subForms = new Children<SubForm>();
		
		#endregion

    }

}
