using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The drawing sheets' "Edit Properties" dialog (DialogEditMultiSheetViewModel / DialogEditSingleSheetViewModel over
    // ADialogEditSheetViewModel): it opens on what the selected sheets share (a value they differ in stays blank), sends
    // the drawings service one change per sheet for what the user set, asks the project's services for a refresh and
    // closes; the single-sheet form refuses a drawing number with a path character and sends a cleared issue date.
    public class DrawingSheetEditJobs
    {
        private static readonly DrawingDisciplineInfo[] Disciplines =
        {
            new DrawingDisciplineInfo(101, "Site works", position: 2),
            new DrawingDisciplineInfo(102, "Façades", position: 1)
        };

        private static DrawingItemViewModel Sheet(string id, string number, string revision, string issued) =>
            new DrawingItemViewModel(new DrawingSheetVersionInfo(id: id, sheetId: "s-" + id, drawingNumber: number, title: "Plan " + number,
                revision: revision, issued: issued, disciplineId: 101, created: "2026-01-05T09:00:00Z"), Disciplines[0], Fake<IDrawingProvider>.Of());

        private static (IFilingCabinetProvider Cabinet, IServicesUpdater Updater) Services(List<UpdateSheetVersionInfoDto> sent, List<bool> cleared, List<object> refreshed)
        {
            var cabinet = Fake<IFilingCabinetProvider>.Of(
                ("GetDisciplines", _ => Disciplines),
                ("EditSheetVersionMetaData", args =>
                {
                    sent.AddRange((IEnumerable<UpdateSheetVersionInfoDto>)args[0]);
                    cleared.Add((bool)args[1]);
                    return Task.FromResult(true);
                }));
            var updater = Fake<IServicesUpdater>.Of(("RequestUpdate", args => { refreshed.Add(args[0]); return null; }));
            return (cabinet, updater);
        }

        [Fact]
        public void Several_sheets_open_on_what_they_share_and_a_new_revision_goes_to_each_then_the_dialog_closes()
        {
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
            var sent = new List<UpdateSheetVersionInfoDto>();
            var cleared = new List<bool>();
            var refreshed = new List<object>();
            var (cabinet, updater) = Services(sent, cleared, refreshed);

            var dialog = new DialogEditMultiSheetViewModel(cabinet, updater, new[]
            {
                Sheet("v1", "A-101", "A", "2026-03-10T08:00:00Z"),
                Sheet("v2", "A-102", "B", "2026-03-10T17:30:00Z")
            });

            Assert.Equal(new[] { "Façades", "Site works" }, dialog.DisciplineOptions.Select(d => d.DisplayValue).ToArray());
            Assert.Equal(101, dialog.SelectedDiscipline.Value);
            Assert.Null(dialog.Revision);
            Assert.Equal(new[] { 10, 3, 2026 }, new[] { dialog.SelectedDay.Value, dialog.SelectedMonth.Value, dialog.SelectedYear.Value });
            Assert.False(dialog.OkCommand.CanExecute(null));

            dialog.Revision = "C";
            Assert.True(dialog.OkCommand.CanExecute(null));
            dialog.OkCommand.Execute(null);

            Assert.Equal(new[] { "v1", "v2" }, sent.Select(d => d.Id).ToArray());
            Assert.All(sent, d => Assert.Equal("C", d.Revision));
            Assert.All(sent, d => Assert.Null(d.DisciplineId));
            Assert.Equal(new[] { false }, cleared);
            Assert.Same(dialog, Assert.Single(refreshed));
            Assert.Equal(BBDialogResult.OK, dialog.Result);
        }

        [Fact]
        public void One_sheet_refuses_a_number_with_a_path_character_and_sends_a_new_number_with_the_date_cleared()
        {
            if (UtilitiesFactory.Worker == null) WinUtilitiesFactory.Create(true);
            var sent = new List<UpdateSheetVersionInfoDto>();
            var cleared = new List<bool>();
            var refreshed = new List<object>();
            var (cabinet, updater) = Services(sent, cleared, refreshed);
            var alerts = new List<string>();
            var dialog = new DialogEditSingleSheetViewModel(cabinet, updater, Sheet("v7", "A-201", "A", "2026-03-10T08:00:00Z"));
            ((ITestableViewModel)dialog).DialogService = Fake<IDialogService>.Of(("ShowAlert", args => { alerts.Add((string)args[1]); return (object)BBDialogResult.OK; }));

            Assert.Equal("A-201", dialog.DrawingNumber);
            Assert.False(dialog.OkCommand.CanExecute(null));

            dialog.DrawingNumber = "A/201";
            dialog.OkCommand.Execute(null);
            Assert.Equal(new[] { string.Format(CoreLoc.Translated.StrDrawingNumberCannotContain, "|, \", <, >, :, *, ?, \\, /") }, alerts);
            Assert.Empty(sent);

            dialog.DrawingNumber = "A-202";
            dialog.ClearDateCommand.Execute(null);
            Assert.Equal(-1, dialog.SelectedYear.Value);
            dialog.OkCommand.Execute(null);

            var update = Assert.Single(sent);
            Assert.Equal("A-202", update.DrawingNumber);
            Assert.Null(update.Issued);
            Assert.Null(update.Revision);
            Assert.Equal(new[] { true }, cleared);
            Assert.Equal(BBDialogResult.OK, dialog.Result);
        }

        private class Fake<T> : RealProxy
        {
            private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

            private Fake() : base(typeof(T)) { }

            public static T Of(params (string Name, Func<object[], object> Answer)[] answers)
            {
                var fake = new Fake<T>();
                foreach (var answer in answers)
                {
                    fake._answers[answer.Name] = answer.Answer;
                }
                return (T)fake.GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                var result = _answers.TryGetValue(call.MethodName, out var answer) ? answer(call.Args) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
