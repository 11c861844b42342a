extern alias revu100;
using System.Collections.Generic;
using revu100::Mirilix.Windows.Dialogs;
using revu100::Mirilix.Windows.Support.Undo.Recovery;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class DialogRecoverDocumentsTests
    {
        private class Recoverable : IRecoverable
        {
            public RecoverDocumentStatus Status { get; set; } = RecoverDocumentStatus.Found;

            public int Resets { get; private set; }

            public void ResetStatus()
            {
                Resets++;
                Status = RecoverDocumentStatus.Found;
            }
        }

        /// <summary>
        /// The recover dialog: a found document can be put off or removed; once put off it can be
        /// removed or its choice undone (its state is read again), but not put off twice.
        /// </summary>
        [Fact]
        public void AFoundDocumentIsPutOffThenItsChoiceIsUndone()
        {
            var item = new Recoverable();
            var viewModel = new DialogRecoverDocumentsViewModel(new List<IRecoverable> { item });
            Assert.False(viewModel.LaterCommand.CanExecute(null));

            viewModel.SelectedItem = item;
            Assert.True(viewModel.LaterCommand.CanExecute(null));
            Assert.False(viewModel.RecoverCommand.CanExecute(null));

            viewModel.LaterCommand.Execute(null);
            Assert.Equal(RecoverDocumentStatus.Later, item.Status);
            Assert.False(viewModel.LaterCommand.CanExecute(null));
            Assert.True(viewModel.RemoveCommand.CanExecute(null));

            viewModel.RecoverCommand.Execute(null);
            Assert.Equal(1, item.Resets);
            Assert.Equal(RecoverDocumentStatus.Found, item.Status);
        }

        /// <summary>
        /// A document that cannot be recovered (invalid) offers none of the three actions.
        /// </summary>
        [Fact]
        public void AnInvalidDocumentOffersNoAction()
        {
            var item = new Recoverable { Status = RecoverDocumentStatus.Invalid };
            var viewModel = new DialogRecoverDocumentsViewModel(new List<IRecoverable> { item }) { SelectedItem = item };

            Assert.False(viewModel.LaterCommand.CanExecute(null));
            Assert.False(viewModel.RemoveCommand.CanExecute(null));
            Assert.False(viewModel.RecoverCommand.CanExecute(null));
        }
    }
}
