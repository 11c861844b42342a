// The error dialog program: shows the error text given on the command line (and an optional
// caption) in Mirilix.Utilities.GUI.ErrorDialog, with the error's details behind its Details
// button, as the dialog's usage example does.
using System;
using System.Windows.Forms;
using Mirilix.Utilities.GUI;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        string text = args.Length > 0 ? args[0] : null;
        string caption = args.Length > 1 ? args[1] : null;

        Exception e = null;
        try
        {
            throw new InvalidOperationException(text);
        }
        catch (Exception x)
        {
            e = x;
        }

        Application.EnableVisualStyles();
        DialogResult result = ErrorDialog.Show(null, text, caption,
            e, MessageBoxButtons.OKCancel, MessageBoxIcon.Error, null);
        return result == DialogResult.OK ? 0 : 1;
    }
}
