using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.Controls.MeasureInput
{
    /// <summary>
    /// The drawing interaction behind the sketch-to-scale input fields: the fields read its units,
    /// check typed values against it and report edits, undo and special keys back to it.
    /// </summary>
    public interface IMeasureInputInteraction
    {
        /// <summary>
        /// True while the shape is being drawn with the mouse rather than typed.
        /// </summary>
        bool IsUsingMouse { get; }

        bool IsComplete { get; }

        List<MeasureUnit> AvailableUnits { get; }

        string GetDistanceUnit(bool horz);

        /// <summary>
        /// The user chose another unit in a field: later lengths are shown in it. Returns the
        /// field's value as it is to be shown.
        /// </summary>
        float ChangeDistanceUnit(MeasureUnit unit, bool horz, float value);

        bool IsValidState(string key, float value);

        void HandleStateChanged();

        void HandleStateCommitted(bool pIsFullCommit);

        void HandleComplete();

        void DoUndo();

        void HandleSpecialKeyDown(Keys key);

        void HandleSpecialKeyUp(Keys key);
    }
}
