extern alias revu100;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Mirilix.Core.Utilities.GUI;
using revu100::Mirilix.Windows.Dialogs;
using revu100::Mirilix.Windows.Dialogs.AcroForms;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class DialogsTests
    {
        /// <summary>
        /// The form-field input dialog: its caption, message and prefilled value come from the
        /// caller, and GetValue hands back what the text box holds.
        /// </summary>
        [Fact]
        public void FormFieldInputDialogReturnsTheTypedValue()
        {
            using (var dialog = new DialogFormFieldInput("Field", "Enter the value", "42"))
            {
                Assert.Equal("Field", dialog.Text);
                Assert.Equal("42", dialog.GetValue());
            }
        }

        /// <summary>
        /// The progress dialog runs its work on another thread and reports Cancel when the user
        /// cancels while the work runs; its cancel handler is told.
        /// </summary>
        [Fact]
        public void ProgressRunEndsWithCancelWhenTheUserCancels()
        {
            var progress = new DialogProgressViewModel("Working", true, 0, 100);
            int workThread = -1;
            bool cancelSeen = false;
            progress.OnProgressCancel += p => cancelSeen = true;
            progress.OnProgressProcess += p =>
            {
                workThread = Thread.CurrentThread.ManagedThreadId;
                p.Progress = 50;
                p.Cancel();
                while (!p.UserCanceled) { }
            };

            BBDialogResult result = progress.RunProgressTask(false);

            Assert.Equal(BBDialogResult.Cancel, result);
            Assert.True(cancelSeen);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, workThread);
            Assert.False(progress.IsInProgress);
        }

        /// <summary>
        /// The submit-form options' format choice: choosing FDF while PDF was chosen clears PDF, and
        /// the bound PDF choice is told so it no longer shows as chosen.
        /// </summary>
        [Fact]
        public void ChoosingFdfTellsTheOtherFormatsTheyAreCleared()
        {
            var model = new SubmitFormOptionsViewModel
            {
                SubmitFormOptions = new SubmitFormOptions { AllFields = new List<string>(), SubmitPDF = true }
            };
            var changes = new List<string>();
            PropertyChangedEventHandler handler = (s, e) => changes.Add(e.PropertyName);
            model.PropertyChanged += handler;

            model.ExportFDF = true;

            Assert.False(model.ExportPDF);
            Assert.Contains(nameof(SubmitFormOptionsViewModel.ExportPDF), changes);
            Assert.Contains(nameof(SubmitFormOptionsViewModel.ExportHTML), changes);
            Assert.Contains(nameof(SubmitFormOptionsViewModel.ExportXFDF), changes);
            GC.KeepAlive(handler);
        }

        /// <summary>
        /// A widget's simplified field notation that names one field only still reads that
        /// field's value, as a field name inside a longer notation does; a plain number stays as typed.
        /// </summary>
        [Fact]
        public void SimplifiedNotationOfASingleFieldNameLooksTheFieldUp()
        {
            var panel = (revu100::Mirilix.Windows.Tabs.PropertyPanels.AnnotationWidgetPropertyPanel)System.Runtime.Serialization.FormatterServices
                .GetUninitializedObject(typeof(revu100::Mirilix.Windows.Tabs.PropertyPanels.AnnotationWidgetPropertyPanel));
            GC.SuppressFinalize(panel);

            Assert.Equal("AFMakeNumber(getField(\"Total\").value)", Internals.Call(panel, "ParseJavaCript", "Total"));
            Assert.Equal("AFMakeNumber(getField(\"Total\").value)+AFMakeNumber(getField(\"Tax\").value)", Internals.Call(panel, "ParseJavaCript", "Total+Tax"));
            Assert.Equal("42", Internals.Call(panel, "ParseJavaCript", "42"));
        }
    }
}
