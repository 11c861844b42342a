using System.Collections.Generic;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMAbstractSerializer;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.PDFXFAFactory;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMLayout;
using System.Linq;
using System;

#pragma warning disable 67

namespace Mirilix.XFA
{
	/// <summary>
	/// Stores a representation of the entire XFA form.
	/// </summary>
	internal class XFAForm : IXFAForm
	{
		#region Constructors

		/// <summary>
		/// Initializes an instance of the class.
		/// </summary>
		/// <param name="dictDOMStreams">Dictionary for the set of DOM streams.</param>
		/// <param name="pdfxfaFactory">The PDF factory associated with this form.</param>
		/// <param name="pRichTextMetrics">The rich text metrics used for layout.</param>
		/// <param name="pIsDynamicXFA">Determines if this XFA form is dynamic or not.</param>
		public XFAForm(Dictionary<string, string> dictDOMStreams, IPDFXFAFactory pdfxfaFactory, 
					   IXFARichTextMetrics pRichTextMetrics, bool pIsDynamicXFA  )
        {
            // A null dictionary is reported as an argument exception rather than a null-argument
            // one.
            if (dictDOMStreams == null)
            {
                throw new ArgumentException("DictDOMStreams");
            }

            // Doesn't throw Exceptions
            // Configuration DOM is optional.
            if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleConfig))
            {
                // The wrapper is made only when a config stream exists, so Configuration stays
                // null otherwise.
                ConfigurationDOM = DOMFactory.CreateConfigDOM(dictDOMStreams[XFAFactory.DomTitleConfig]);
				Configuration = new XFAConfiguration(ConfigurationDOM);
            }

			// May throw XFADOMParseExceptions
            if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleTemplate))
            {
                TemplateDOM = DOMFactory.CreateTemplateDOM(dictDOMStreams[XFAFactory.DomTitleTemplate]);
            }

			// May throw XFADOMParseExceptions
			// This DOM is necessary for dynamic XFA forms
			if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleDataset))
			{
				DataDOM = DOMFactory.CreateDataDOM(dictDOMStreams[XFAFactory.DomTitleDataset]);
			}

            // May throw XFADOMParseExceptions
            // The source set DOM is optional.
			if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleSourceSet))
            {
                SourceSetDOM =
                    DOMFactory.CreateSourceSetDOM(dictDOMStreams[XFAFactory.DomTitleSourceSet]);
            }

			// May throw XFADOMParseExceptions
			// The locale set DOM is optional.
			if (dictDOMStreams.ContainsKey(XFAFactory.DomTitleLocaleSet))
			{
				LocaleSetDOM =
					DOMFactory.CreateLocaleSetDOM(dictDOMStreams[XFAFactory.DomTitleLocaleSet]);
			}

			// The template is required; this check comes only after every stream has been parsed,
			// so a parse failure elsewhere is raised first.
			if (TemplateDOM == null)
			{
				throw new ArgumentException();
			}

			// If we have an underlying datasets, make Form from template and data
			if(DataDOM != null) 
			{
				// With a dataset present the form is merged from template and data, taking the
				// data DOM from the root data group.
				FormDOM = new FormDOM(TemplateDOM, DataDOM.RootDataGroup, DataDOM.RootDataGroup.DataDOM, SourceSetDOM, LocaleSetDOM, pIsDynamicXFA);
			}
			else // no underlying datasets, just build form from template
			{
				// Without data the form comes from the template alone; any source set is not
				// passed to this constructor.
				FormDOM = new FormDOM(TemplateDOM, LocaleSetDOM, pIsDynamicXFA);
			}

			// If we're dealing with a dynamic XFA form, 
			// go ahead and create a LayoutDOM.
			if (pIsDynamicXFA)
			{
				// Layout exists only for dynamic forms; for static ones LayoutDOM stays null.
				LayoutDOM = new LayoutDOM(FormDOM, pRichTextMetrics);

                // Subscribe to the upward form change eventh handler.
			    LayoutDOM.UpwardFormChangeEventTriggered += UpwardFormChange;
			}

            // Perform validation
			FormDOM.ValidateXFAOnInitialization();

            // Populate Named Scripts.
            NamedScripts = FormDOM.PopulateNamedScripts();

            // The factory is stored last, so it is still unset while the steps above run.
            PDFXFAFactory = pdfxfaFactory;
		}

        #endregion Constructors
        #region Events

        /// <summary>
        /// Raised only through UpwardReportError.
        /// </summary>
        public event EventHandler<UpwardErrorReportEventArgs> UpwardErrorReportTriggered;

        public event EventHandler<UpwardFormChangeEventArgs> UpwardFormChangeEventTriggered;

        #endregion

        #region Properties

		/// <summary>
		/// The Configuration DOM for this XFA form.
		/// </summary>
		public XFAConfiguration Configuration { get; private set; }

        /// <summary>
        /// The collection of named scripts that occur within the form.
        /// </summary>
        public IEnumerable<IXFANamedScript> NamedScripts { get; private set; }

		/// <summary>
		/// Internal property.  Should not exteranlly be touched or casted.
		/// </summary>
		internal ConfigurationDOM ConfigurationDOM { get; private set; }

		/// <summary>
		/// Internal property.  Should not exteranlly be touched or casted.
		/// </summary>
		internal DataDOM DataDOM { get; private set; }

		/// <summary>
		/// Internal property.  Should not exteranlly be touched or casted.
		/// </summary>
		internal FormDOM FormDOM { get; private set; }

		/// <summary>
		/// Internal property.  Should not exteranlly be touched or casted.
		/// </summary>
		internal TemplateDOM TemplateDOM { get; private set; }

		/// <summary>
		/// Internal property.  Should not exteranlly be touched or casted.
		/// </summary>
		internal LayoutDOM LayoutDOM { get; private set; }

		/// <summary>
		/// Internal property.  Should not exteranlly be touched or casted.
		/// </summary>
		internal SourceSetDOM SourceSetDOM { get; private set; }

		/// <summary>
		/// Internal property.  Should not exteranlly be touched or casted.
		/// </summary>
		internal LocaleSetDOM LocaleSetDOM { get; private set; }

		#endregion Properties

		#region Indexers

		/// <summary>
		/// Used to access the FormDOM for event simulation.
		/// </summary>
		/// <param name="somAddress">The SOM address of the form element.</param>
		/// <returns>The first matching form element, or null.</returns>
        internal FormDOMElement this[SOMExpression somAddress]
		{
            get
            {
				// A null address throws, but a missing form DOM or no match returns null.
				if (somAddress == null)
				{
					throw new ArgumentNullException();
				}

				if (FormDOM == null)
				{
					return null;
				}

				var formElement = FormDOM[somAddress];
				if (formElement == null)
				{
					return null;
				}

                // Only the first match is used, and a match that is not a form element yields
                // null.
                return formElement.FirstOrDefault() as FormDOMElement;
			}
		}

		#endregion Indexers

		#region Methods



		/// <summary>
		/// Serializes the DOM in-memory streams back into a well-formed XML document.
		/// </summary>
		/// <param name="formDOMStream">Serialized Form Dataset document.</param>
		/// <param name="dataDOMStream">Serialized Form Data document.</param>
		public void Save(out string formDOMStream, out string dataDOMStream)
		{
            // The outputs are cleared first so they hold a defined value before the serializer
            // runs.
            formDOMStream = string.Empty;
            dataDOMStream = string.Empty;
            DOMSerializer.XMLSerializer(FormDOM, out formDOMStream, out dataDOMStream);
		}

		/// <summary>
		/// Determines whehter or not there are any events of a given activity
		/// associated with any fields in this form.
		/// </summary>
		/// <param name="fieldEventActivity">The activity to search for field events on.</param>
		/// <returns>Whether or not any subforms have events of the given type.</returns>
		public bool SupportsEvent(FieldEventActivity fieldEventActivity)
		{
			// Ensure valid template.
			if (!TemplateDOM.SubForms.Any())
			{
				// With no subforms there is nothing to search, so the answer is false.
				return false;
			}

			// Check every subform
			var fieldEvent = TemplateDOM.SubForms.SelectMany(s => s.FieldEvents).FirstOrDefault(e => e.FieldEventActivity == fieldEventActivity);

			return (fieldEvent != null);
		}

        private void UpwardReportError(string message)
        {
            if (UpwardErrorReportTriggered != null)
            {
                UpwardErrorReportTriggered(this, new UpwardErrorReportEventArgs(message));
            }
        }

        /// <summary>
        /// Layout changes are re-raised with this form as the sender, keeping the same event
        /// arguments.
        /// </summary>
        private void UpwardFormChange(object sender, UpwardFormChangeEventArgs e)
	    {
            if (UpwardFormChangeEventTriggered != null)
            {
                UpwardFormChangeEventTriggered(this, e);
            }
	    }

	    #endregion Methods

        #region Public Methods

        public IXFAFormField GetCorrespondingXFAFormField(string acroFieldName)
        {
            // Null and empty names are both rejected before any lookup.
            if(String.IsNullOrEmpty(acroFieldName))
            {
                throw new ArgumentException("Correspondence failed. Either the parent instance is null or the field name");
            }

            // The AcroForm field name is used directly as a form-rooted SOM path; a name that
            // matches nothing gives null.
            FormDOMElement formDomElement = this[ new SOMExpression(SOMRootNode.Form, acroFieldName) ];

            return ( formDomElement != null )
                 ? formDomElement
                 : null;
        }

        #endregion

        #region IXFAForm implementation

        IXFAFormField IXFAForm.GetCorrespondingXFAFormField(string acroFieldName)
        {
            return GetCorrespondingXFAFormField(acroFieldName);
        }

        IEnumerable<IXFANamedScript> IXFAForm.NamedScripts
        {
            get { return NamedScripts; }
        }

        void IXFAForm.Save(out string formDOMStream, out string dataDOMStream)
        {
            Save(out formDOMStream, out dataDOMStream);
        }

        bool IXFAForm.SupportsEvent(FieldEventActivity fieldEventActivity)
        {
            return SupportsEvent(fieldEventActivity);
        }

        event EventHandler<UpwardErrorReportEventArgs> IXFAForm.UpwardErrorReportTriggered
        {
            add { UpwardErrorReportTriggered += value; }
            remove { UpwardErrorReportTriggered -= value; }
        }

        event EventHandler<UpwardFormChangeEventArgs> IXFAForm.UpwardFormChangeTriggered
        {
            add { UpwardFormChangeEventTriggered += value; }
            remove { UpwardFormChangeEventTriggered -= value; }
        }

        IReadOnlyList<IXFAFormPage> IXFAForm.Pages
        {
            get
            {
                var returnList = new List<IXFAFormPage>();
                // LayoutDOM is created only for dynamic forms.
                if (LayoutDOM == null)
                {
                    return returnList;
                }
                foreach (var page in LayoutDOM.PageList)
                {
                    // Each layout page is wrapped in a new object on every read, so repeated reads
                    // return distinct lists.
                    returnList.Add(new FormPage(page));
                }
                return returnList;
            }
        }

        public IPDFXFAFactory PDFXFAFactory { get; private set; }
		#endregion
	}
}
