/*
 * Adapts a SubmitFormOptions object for data binding. Each property reads and writes the wrapped
 * options and raises a change notification only when the value actually changes, using the view
 * model's own property name. Assigning SubmitFormOptions rebuilds the two field lists. Reading it
 * copies the current selection back into the options' Fields before returning them, so the user's
 * choices reach the options only through that getter. The export-format properties share the same
 * underlying flags, and ExportFDF is derived from the other three.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Forms;
using Mirilix.Windows.Dialogs.Actions;

namespace Mirilix.Windows.Dialogs.AcroForms
{
    public class SubmitFormOptionsViewModel : WeakPropertyChangedNotifier
    {
        /// <summary>
        /// Holds the options being edited; stays null until SubmitFormOptions is assigned, and URL
        /// returns an empty string while it is.
        /// </summary>
        private SubmitFormOptions _formOptions;
        public SubmitFormOptions SubmitFormOptions
        {
            get
            {
                // The selection is copied into Fields on every read, replacing what was there, so
                // the returned options reflect the items in SelectedFormFields at that moment.
                _formOptions.Fields = SelectedFormFields.ToList();
                return _formOptions;
            }
            set
            {
                _formOptions = value;
                // Rebuilds FormFields and SelectedFormFields from the new options, so the
                // selection shown always matches the options last assigned.
                PopulateFieldList();
            }
        }
        public string URL
        {
            get
            {
                if (this._formOptions == null) return "";
                return this._formOptions.URL;
            }
            set
            {
                if (this._formOptions != null && !_formOptions.URL.Equals(value))
                {
                    _formOptions.URL = value;
                    RaisePropertyChanged("URL");
                }
            }
        }

        public bool IncludeAnnotations
        {
            get
            {
                return _formOptions.IncludeAnnotations;
            }
            set
            {
                if (_formOptions.IncludeAnnotations != value)
                {
                    _formOptions.IncludeAnnotations = value;
                    RaisePropertyChanged("IncludeAnnotations");
                }
            }
        }

        /// <summary>
        /// Maps to IncludeAppendSave but notifies under IncludeIncrementalChanges, the name
        /// bindings use; IncludeEmptyFields and ExportHTML follow the same pattern with differently
        /// named flags.
        /// </summary>
        public bool IncludeIncrementalChanges
        {
            get
            {
                return _formOptions.IncludeAppendSave;
            }
            set
            {
                if (_formOptions.IncludeAppendSave != value)
                {
                    _formOptions.IncludeAppendSave = value;
                    RaisePropertyChanged("IncludeIncrementalChanges");
                }
            }
        }

        public bool CanonicalFormat
        {
            get
            {
                return _formOptions.CanonicalFormat;
            }
            set
            {
                if (_formOptions.CanonicalFormat != value)
                {
                    _formOptions.CanonicalFormat = value;
                    RaisePropertyChanged("CanonicalFormat");
                }
            }
        }

        public bool IncludeEmptyFields
        {
            get
            {
                return _formOptions.IncludeNoValueFields;
            }
            set
            {
                if (_formOptions.IncludeNoValueFields != value)
                {
                    _formOptions.IncludeNoValueFields = value;
                    RaisePropertyChanged("IncludeEmptyFields");
                }
            }
        }

        public bool ExportPDF
        {
            get
            {
                return _formOptions.SubmitPDF;
            }
            set
            {
                if (_formOptions.SubmitPDF != value)
                {
                    _formOptions.SubmitPDF = value;
                    // ExportFDF is computed from SubmitPDF, so it must be re-notified as well or
                    // bound controls would show a stale value.
                    RaisePropertyChanged("ExportPDF");
                    RaisePropertyChanged("ExportFDF");
                }
            }
        }
        public bool ExportFDF
        {
            get
            {
                // FDF is selected only when none of XFDF, SubmitPDF or ExportFormat is set; for
                // example, SubmitPDF true alone makes this false.
                return !_formOptions.XFDF && !_formOptions.SubmitPDF && !_formOptions.ExportFormat;
            }
            set
            {
                // Setting false is ignored, since FDF is defined as the absence of the other
                // formats; setting true clears all three flags and notifies every format property
                // so each bound control updates.
                if (value)
                {
                    _formOptions.XFDF = false;
                    _formOptions.SubmitPDF = false;
                    _formOptions.ExportFormat = false;
                    RaisePropertyChanged("ExportFDF");
                    RaisePropertyChanged("ExportPDF");
                    RaisePropertyChanged("ExportHTML");
                    RaisePropertyChanged("ExportXFDF");
                }
            }
        }

        public bool ExportHTML
        {
            get
            {
                return _formOptions.ExportFormat;
            }
            set
            {
                if (_formOptions.ExportFormat != value)
                {
                    _formOptions.ExportFormat = value;
                    RaisePropertyChanged("ExportHTML");
                    RaisePropertyChanged("ExportFDF");
                }
            }
        }

        public bool ExportXFDF
        {
            get
            {
                return _formOptions.XFDF;
            }
            set
            {
                if (_formOptions.XFDF != value)
                {
                    _formOptions.XFDF = value;
                    RaisePropertyChanged("ExportXFDF");
                    RaisePropertyChanged("ExportFDF");
                }
            }
        }

        private void PopulateFieldList()
        {
            FormFields.Clear();
            SelectedFormFields.Clear();

            // The lists are cleared before the null check, so assigning null leaves both empty.
            if (_formOptions == null) 
            {
                return;
            }

            // With no explicit Fields and Exclude unset, every field is listed and every field is
            // selected.
            if ((_formOptions.Fields == null || _formOptions.Fields.Count == 0) && !_formOptions.Exclude)
            {
                FormFields.AddRange(_formOptions.AllFields);
                SelectedFormFields.AddRange(_formOptions.AllFields);
                return;
            }
            // Otherwise each field is listed and only those named in Fields are selected, with
            // notifications suspended during the loop; for example, AllFields A, B, C with Fields
            // B gives FormFields A, B, C and SelectedFormFields B.
            FormFields.SuspendNotification();
            SelectedFormFields.SuspendNotification();
            foreach (string s in _formOptions.AllFields)
            {
                FormFields.Add(s);
                if (_formOptions.Fields != null && _formOptions.Fields.Contains(s))
                {
                    SelectedFormFields.Add(s);
                }
            }

            FormFields.ResumeNotification();
            SelectedFormFields.ResumeNotification();
        }

        /// <summary>
        /// Created with the instance, so both lists exist before the first call to
        /// PopulateFieldList.
        /// </summary>
        public RangeObservableCollection<string> FormFields { get; } = new RangeObservableCollection<string>();
        public RangeObservableCollection<string> SelectedFormFields { get; } = new RangeObservableCollection<string>();
    }
}
