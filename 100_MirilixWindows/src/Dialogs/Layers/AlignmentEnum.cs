/*
 * Lists three layer alignment modes, stored in one byte as values 0 to 2.
 */
namespace Mirilix.Windows.Dialogs.Layers
{
    public enum AlignmentEnum : byte
    {
        Page,
        Auto,
        Manual
    }
}
