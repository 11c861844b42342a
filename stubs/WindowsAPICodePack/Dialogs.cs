// Replacement for Microsoft.WindowsAPICodePack.Dialogs' CommonSaveFileDialog: shown as a Windows Forms
// SaveFileDialog with the same filters, folder and file name. The custom controls are kept for the caller
// (their values, as set, are read back after the dialog closes).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            ExtensionList = extensionList;
        }

        public string DisplayName { get; }

        /// <summary>Patterns such as "*.jpg;*.jpeg" (a bare "jpg" is read as "*.jpg").</summary>
        public string ExtensionList { get; }

        /// <summary>The extensions of the patterns, without "*." (the code pack's Extensions).</summary>
        public Collection<string> Extensions =>
            new Collection<string>(Patterns.Split(';').Select(p => p.Substring(p.LastIndexOf('.') + 1)).ToList());

        internal string Patterns =>
            string.Join(";", ExtensionList.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(e => e.Trim()).Select(e => e.StartsWith("*") ? e : "*." + e.TrimStart('.')));
    }

    public class CommonSaveFileDialog : IDisposable
    {
        public bool OverwritePrompt { get; set; }

        public bool EnsurePathExists { get; set; }

        public bool AlwaysAppendDefaultExtension { get; set; }

        public string InitialDirectory { get; set; }

        public string DefaultDirectory { get; set; }

        public string DefaultExtension { get; set; }

        public string DefaultFileName { get; set; }

        public string FileName { get; private set; } = "";

        /// <summary>The chosen filter, counted from 1.</summary>
        public int SelectedFileTypeIndex { get; set; } = 1;

        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();

        public Collection<CommonFileDialogControl> Controls { get; } = new Collection<CommonFileDialogControl>();

        public event EventHandler FileTypeChanged;

        /// <summary>Raised when the user accepts a file name; a handler may cancel it (the dialog then returns Cancel).</summary>
        public event CancelEventHandler FileOk;

        public CommonFileDialogResult ShowDialog(IntPtr ownerWindowHandle)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.OverwritePrompt = OverwritePrompt;
                dialog.CheckPathExists = EnsurePathExists;
                dialog.AddExtension = AlwaysAppendDefaultExtension;
                dialog.InitialDirectory = InitialDirectory ?? DefaultDirectory;
                dialog.FileName = DefaultFileName ?? "";
                dialog.DefaultExt = DefaultExtension ?? "";
                dialog.Filter = string.Join("|", Filters.Select(f => f.DisplayName + "|" + f.Patterns));
                if (Filters.Count > 0)
                    dialog.FilterIndex = Math.Max(1, Math.Min(SelectedFileTypeIndex, Filters.Count));

                IWin32Window owner = ownerWindowHandle == IntPtr.Zero ? null : Control.FromHandle(ownerWindowHandle);
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return CommonFileDialogResult.Cancel;

                FileName = dialog.FileName;
                if (Filters.Count > 0 && dialog.FilterIndex != SelectedFileTypeIndex)
                {
                    SelectedFileTypeIndex = dialog.FilterIndex;
                    FileTypeChanged?.Invoke(this, EventArgs.Empty);
                }
                var ok = new CancelEventArgs();
                FileOk?.Invoke(this, ok);
                return ok.Cancel ? CommonFileDialogResult.Cancel : CommonFileDialogResult.Ok;
            }
        }

        public void Dispose()
        {
        }
    }
}
