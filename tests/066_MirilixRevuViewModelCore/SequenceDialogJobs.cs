using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The tool chest's sequence dialog: it shows the sequence's numbering, and only OK writes the edited numbering
    // back to the sequence.
    public class SequenceDialogJobs
    {
        [Fact]
        public void Ok_writes_the_edited_numbering_to_the_sequence_and_cancel_does_not()
        {
            var sequence = new Sequence();
            var dialog = new SequenceViewModel(sequence, false);
            Assert.Equal("W-", dialog.Prefix);
            Assert.Equal(SequenceStyle.Number, dialog.Style);

            dialog.Style = SequenceStyle.LetterBig;
            dialog.Start = 3;
            dialog.CancelCommand.Execute(null);
            Assert.Equal(0, sequence.Updates);

            dialog.ResetMode = SequenceResetModeEnum.Page;
            dialog.OkCommand.Execute(null);

            Assert.Equal(BBDialogResult.OK, dialog.Result);
            Assert.Equal(1, sequence.Updates);
            Assert.Equal(SequenceStyle.LetterBig, sequence.Style);
            Assert.Equal(3, sequence.Start);
            Assert.Equal(SequenceResetModeEnum.Page, sequence.ResetMode);
            Assert.Equal("W-", sequence.Prefix);
            Assert.False(sequence.WasNew);
        }

        private class Sequence : IToolChestSequence
        {
            public int Updates;
            public bool WasNew = true;
            public SequenceStyle Style { get; private set; } = SequenceStyle.Number;
            public string Prefix { get; private set; } = "W-";
            public string Suffix { get; private set; } = "";
            public int Start { get; private set; } = 1;
            public int Increment { get; private set; } = 1;
            public SequenceResetModeEnum ResetMode { get; private set; } = SequenceResetModeEnum.Document;
            public bool Renumber { get; private set; }

            public void Update(SequenceStyle pStyle, string pPrefix, string pSuffix, int pStart, int pIncrement, SequenceResetModeEnum pResetMode, bool pRenumber, bool pNew)
            {
                Updates++;
                Style = pStyle; Prefix = pPrefix; Suffix = pSuffix; Start = pStart; Increment = pIncrement;
                ResetMode = pResetMode; Renumber = pRenumber; WasNew = pNew;
            }
        }
    }
}
