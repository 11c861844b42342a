extern alias revu100;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using revu100::Mirilix.Windows.Tabs.PageSet;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The sets template's category dialog: OK adds a category only with a name and a filter, and
    // an edited entry replaces its own row, so it is not taken for a duplicate of itself.
    [Collection("Default dialog service")]   // ViewModel's default dialog service is process-wide: each class here sets it
    public class DialogNewCategoryViewModelTests : IDisposable
    {
        private readonly Alerts m_oAlerts = new Alerts();

        public DialogNewCategoryViewModelTests()
        {
            ViewModel.SetDefaultDialogService((IDialogService)m_oAlerts.GetTransparentProxy());
        }

        public void Dispose()
        {
            ViewModel.SetDefaultDialogService(null);
        }

        private static DataTable Template()
        {
            var table = new DataTable();
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Filter", typeof(string));
            table.Rows.Add("Architectural", "A");
            table.Rows.Add("Structural", "S");
            return table;
        }

        [Fact]
        public void A_category_without_a_filter_is_refused_and_one_with_both_closes_with_ok()
        {
            DataTable template = Template();
            var dialog = new DialogNewCategoryViewModel(template) { Category = "Mechanical" };
            BBDialogResult? closed = null;
            dialog.RequestedClose += (s, e) => closed = dialog.Result;

            dialog.OkCommand.Execute(null);

            Assert.Null(closed);
            Assert.Equal(CoreLoc.Translated.ErrStrEmptyCategoryFilter, Assert.Single(m_oAlerts.Messages));

            dialog.Filter = "M";
            dialog.OkCommand.Execute(null);

            Assert.Equal(BBDialogResult.OK, closed);
            Assert.Equal(2, template.Rows.Count);
        }

        [Fact]
        public void An_edited_category_keeping_its_filter_is_accepted()
        {
            var dialog = new DialogNewCategoryViewModel(Template())
            {
                Category = "Structure",
                Filter = "S",
                IsInEditMode = true,
                EditIndex = 1,
            };
            BBDialogResult? closed = null;
            dialog.RequestedClose += (s, e) => closed = dialog.Result;

            dialog.OkCommand.Execute(null);

            Assert.Equal(BBDialogResult.OK, closed);
            Assert.Empty(m_oAlerts.Messages);
        }

        // The dialog service: records the alerts the dialog shows.
        private class Alerts : RealProxy
        {
            public readonly List<string> Messages = new List<string>();

            public Alerts() : base(typeof(IDialogService)) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                if (call.MethodName != "ShowAlert")
                    throw new NotSupportedException(call.MethodName);
                Messages.Add((string)call.Args[1]);
                return new ReturnMessage(BBDialogResult.OK, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
