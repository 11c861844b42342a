/*
 * Describes an internal item with a file name that writes itself to a TextWriter.
 */
using System.IO;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    internal interface IBombTrans
    {
        string FileName { get; }
        void ToTextWriter(TextWriter pTextWriter);
    }
}
