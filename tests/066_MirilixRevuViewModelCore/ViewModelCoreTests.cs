using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Threading;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The view models of 066 as the program's dialogs and fields use them: an input box answered with OK or Cancel,
    // a numeric text field that parses and range-checks what is typed, and a task wrapped for binding.
    public class ViewModelCoreTests
    {
        [Fact]
        public void Input_box_is_answered_with_ok_and_its_close_request_carries_the_result()
        {
            var box = new InputBoxViewModel("Rename", "Give the new name.", "Name:");
            var closes = new List<RequestedCloseEventArgs>();
            box.RequestedClose += (s, e) => closes.Add(e);

            box.OnWindowOpened();
            Assert.True(box.IsOpen);
            Assert.Equal(BBDialogResult.Cancel, box.Result); // a window closed any other way reports Cancel
            box.Value = "Sheet A-101";
            box.OkCommand.Execute(null);
            box.OnWindowClosed();

            Assert.Single(closes);
            Assert.Equal(BBDialogResult.OK, box.Result);
            Assert.False(box.IsOpen);
            Assert.Equal("Sheet A-101", box.Value);

            var other = new InputBoxViewModel("Rename");
            other.CancelCommand.Execute(null);
            Assert.Equal(BBDialogResult.Cancel, other.Result);
        }

        [Fact]
        public void Numeric_field_parses_typed_text_checks_the_range_and_reports_parse_errors_first()
        {
            var field = new TextFieldViewModel<int>(Int32Formatter.Default, new Int32Validator(1, 10), 5);
            field.Text = "7";
            Assert.True(field.IsValid);
            Assert.Equal(7, field.Value);

            field.Text = "10"; // bounds are inclusive
            Assert.True(field.IsValid);
            Assert.Equal(10, field.Value);

            field.Text = "11";
            Assert.False(field.IsValid);
            Assert.Equal("A value between 1 and 10 is required.", field.Error);

            field.Text = "seven";
            Assert.False(field.IsValid);
            Assert.Equal("seven is not a valid numeric value.", field.Error);

            field.Value = 3; // setting the value rewrites the text through the formatter
            Assert.Equal("3", field.Text);
            Assert.True(field.IsValid);
        }

        [Fact]
        public async Task Wrapped_task_keeps_its_default_on_fault_and_reports_the_inner_message()
        {
            var source = new TaskCompletionSource<int>();
            var wrapped = NotifyTask.Create(source.Task, -1);
            var raised = new List<string>();
            wrapped.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            Assert.True(wrapped.IsNotCompleted);

            source.SetException(new InvalidOperationException("server gone"));
            Assert.Equal(-1, await wrapped.TaskCompleted); // awaiting TaskCompleted never throws

            Assert.True(wrapped.IsFaulted);
            Assert.Equal(-1, wrapped.Result);
            Assert.Equal("server gone", wrapped.ErrorMessage);
            Assert.Contains("IsFaulted", raised);
            Assert.DoesNotContain("Result", raised);

            var done = NotifyTask.Create(Task.FromResult(42), -1);
            Assert.Equal(42, done.Result);
            Assert.True(done.IsSuccessfullyCompleted);
        }
    }
}
