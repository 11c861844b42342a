using System;
using Mirilix.Core.Framework;
using Xunit;

namespace Mirilix.Tests.CoreFramework
{
    // The framework's relay command (022): a command bound to an action or an event handler, asked by the command
    // manager whether it can run.
    public class RelayCommandTests
    {
        [Fact]
        public void Command_runs_its_action_or_handler_and_follows_its_predicate()
        {
            var manager = new Manager();
            object got = null;
            var cmd = new RelayCommand(p => got = p, p => (int)p > 0, manager);
            Assert.True(cmd.CanExecute(1));
            Assert.False(cmd.CanExecute(0));
            cmd.Execute(5);
            Assert.Equal(5, got);

            // The handler form passes the parameter as sender, with the arguments it was made with.
            var args = new EventArgs();
            object sender = null; EventArgs seen = null;
            var handlerCmd = new RelayCommand((s, e) => { sender = s; seen = e; }, args, manager);
            Assert.True(handlerCmd.CanExecute(null));
            handlerCmd.Execute("x");
            Assert.Equal("x", sender);
            Assert.Same(args, seen);

            // CanExecuteChanged is the manager's RequerySuggested.
            int asked = 0;
            EventHandler h = (s, e) => asked++;
            cmd.CanExecuteChanged += h;
            manager.Requery();
            cmd.CanExecuteChanged -= h;
            manager.Requery();
            Assert.Equal(1, asked);
        }

        [Fact]
        public void Command_without_action_or_manager_is_refused()
        {
            Assert.Throws<ArgumentNullException>(() => new RelayCommand((Action<object>)null, new Manager()));
            Assert.Throws<ArgumentNullException>(() => new RelayCommand(p => { }, null));
            Assert.Throws<ArgumentNullException>(() => new RelayCommand((EventHandler)null, new Manager()));
        }

        private class Manager : ICommandManager
        {
            public event EventHandler RequerySuggested;
            public void Requery() => RequerySuggested?.Invoke(this, EventArgs.Empty);
        }
    }
}
