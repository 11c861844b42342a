extern alias revu100;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Types.Core.Measurements;
using System.Linq;
using revu100::Mirilix.Windows.Controls.MeasureInput;
using revu100::Mirilix.Windows.View.Input.SketchToScale;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class SketchToScaleNumberBoxTests
    {
        private class Interaction : IMeasureInputInteraction
        {
            public readonly List<string> Calls = new List<string>();
            public bool IsUsingMouse => false;
            public bool IsComplete => false;
            public List<MeasureUnit> AvailableUnits => new List<MeasureUnit>();
            public string GetDistanceUnit(bool horz) => "in";
            public float ChangeDistanceUnit(MeasureUnit unit, bool horz, float value) => value;
            public bool IsValidState(string key, float value) => true;
            public void HandleStateChanged() => Calls.Add("changed");
            public void HandleStateCommitted(bool pIsFullCommit) => Calls.Add("committed " + pIsFullCommit);
            public void HandleComplete() => Calls.Add("complete");
            public void DoUndo() => Calls.Add("undo");
            public void HandleSpecialKeyDown(Keys key) => Calls.Add("down " + key);
            public void HandleSpecialKeyUp(Keys key) => Calls.Add("up " + key);
        }

        private class Box : SketchToScaleNumberBox
        {
            public Box(IMeasureInputInteraction interaction) : base(interaction) { }

            public bool Press(char c)
            {
                var e = new KeyPressEventArgs(c);
                OnKeyPress(e);
                return e.Handled;
            }

            public bool Command(Keys keys)
            {
                Message msg = new Message();
                return ProcessCmdKey(ref msg, keys);
            }
        }

        /// <summary>
        /// A typed length is committed by Enter (the interaction takes the new state); Enter again
        /// with nothing typed finishes the sketch.
        /// </summary>
        [Fact]
        public void EnterCommitsATypedLengthAndASecondEnterCompletes()
        {
            var interaction = new Interaction();
            bool dirty = false;
            using (var box = new Box(interaction) { SetDirtyFlag = d => dirty = d, GetDirtyFlag = () => dirty })
            {
                foreach (char c in "12.5")
                {
                    Assert.False(box.Press(c));
                    box.Text += c;
                }
                Assert.True(dirty);

                Assert.True(box.Press('\r'));
                Assert.Equal(12.5f, box.NumericValue);
                Assert.Equal(new[] { "changed", "committed True" }, interaction.Calls);
                Assert.False(dirty);

                interaction.Calls.Clear();
                box.Press('\r');
                Assert.Equal(new[] { "changed", "complete" }, interaction.Calls);
            }
        }

        /// <summary>
        /// A letter is never typed into the field; 'c' finishes the sketch instead.
        /// </summary>
        [Fact]
        public void LettersAreRefusedAndCCompletes()
        {
            var interaction = new Interaction();
            using (var box = new Box(interaction))
            {
                Assert.True(box.Press('x'));
                Assert.Empty(interaction.Calls);
                Assert.True(box.Press('c'));
                Assert.Equal(new[] { "complete" }, interaction.Calls);
            }
        }

        /// <summary>
        /// Tab moves on to the next field only when the text parses; Shift+Tab goes back.
        /// </summary>
        [Fact]
        public void TabMovesOnOnlyFromAValidField()
        {
            var interaction = new Interaction();
            var moves = new List<string>();
            using (var box = new Box(interaction) { Next = () => { moves.Add("next"); return true; }, Prev = () => { moves.Add("prev"); return true; } })
            {
                box.Text = "3 1/2";
                Assert.True(box.Command(Keys.Tab));
                Assert.Equal(3.5f, box.NumericValue);
                Assert.True(box.Command(Keys.Tab | Keys.Shift));
                Assert.Equal(new[] { "next", "prev" }, moves);

                box.Text = "x";
                Assert.True(box.Command(Keys.Tab));
                Assert.Equal(2, moves.Count);
                Assert.Equal(3.5f, box.NumericValue);
            }
        }
    
        /// <summary>
        /// A length typed with another unit than the field shows makes that unit the field's
        /// unit; a plain number keeps the shown one.
        /// </summary>
        [Fact]
        public void ALengthTypedInAnotherUnitBecomesTheFieldsUnit()
        {
            var interaction = new Interaction();
            var changes = new List<string>();
            using (var input = new SketchToScaleInput())
            {
                input.NumberBox.Interaction = interaction;
                input.NumberBox.SetUnits(MeasureUnitHelper.TargetMeasureUnits, false);
                input.UnitChanged = (unit, horz, value) => { changes.Add(unit + " " + value); return value; };

                input.NumberBox.Text = "4";
                Assert.True(input.NumberBox.ApplyText());
                input.NumberBox.EndUserInput();
                Assert.Empty(changes);

                MeasureUnit other = MeasureUnitHelper.TargetMeasureUnits.First(u => !u.IsFootAndInch && u.ToString() != "in");
                input.NumberBox.Text = "2.5 " + other;
                Assert.True(input.NumberBox.ApplyText());
                input.NumberBox.EndUserInput();
                Assert.Equal(new[] { other + " 2.5" }, changes);
                Assert.Same(other, input.NumberBox.Unit);
            }
        }
}
}
