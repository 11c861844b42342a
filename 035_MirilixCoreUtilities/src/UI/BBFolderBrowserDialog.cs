namespace Mirilix.Core.Utilities.UI
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Represents a common dialog box that allows the user to select (multiple) folders.
    /// This class also uses the Vista Folder Browser dialog (with any luck) otherwise it 
    /// will fall back on the .Net FolderBrowserDialog (which is non advanced).
    /// </summary>
    public class BBFolderBrowserDialog : Component
    {
        /// <summary>
        /// Non-public instance members are included because the members reached by reflection below
        /// are internal to the Windows Forms dialog types.
        /// </summary>
        private static BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private OpenFileDialog m_oOpenFileDialog;
        private FolderBrowserDialog m_oBackupFolderDialog;
        private Assembly m_oWinFormsAssy;
        private bool m_bUseVista;
        private Environment.SpecialFolder m_eRootFolder;
        private bool m_bShowNewFolder;
        private bool m_bAllowMultiSelect;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BBFolderBrowserDialog()
        {
            this.m_oOpenFileDialog = new OpenFileDialog();
            this.m_oOpenFileDialog.AddExtension = false;
            this.m_oOpenFileDialog.CheckFileExists = false; // allow directories
            this.m_oOpenFileDialog.CheckPathExists = true; //default
            this.m_oOpenFileDialog.DereferenceLinks = true; //default
            // m_bAllowMultiSelect is still false here, so the dialog starts in single-select mode
            // until AllowMultiselect is set.
            this.m_oOpenFileDialog.Multiselect = this.m_bAllowMultiSelect;
            this.m_oOpenFileDialog.RestoreDirectory = true;

            this.m_oBackupFolderDialog = new FolderBrowserDialog();

            // FileDialogNative is looked up in the same assembly that defines OpenFileDialog.
            this.m_oWinFormsAssy = Assembly.GetAssembly(this.m_oOpenFileDialog.GetType());

            // we really can't avoid this call, but if it gets removed or whatever we need to catch it and default to false.
            try
            {
                // find out if the OS supports Vista dialogs
                this.m_bUseVista = (bool)this.m_oOpenFileDialog.GetType().GetProperty("UseVistaDialogInternal", FLAGS).GetValue(this.m_oOpenFileDialog, null);
            }
            catch
            { 
                // If the internal property is missing or throws, the classic FolderBrowserDialog
                // is used for every property and for ShowDialog.
                this.m_bUseVista = false;
            }

            // These match the DefaultValue attributes. The values are only stored, not pushed into
            // either dialog.
            this.m_eRootFolder = Environment.SpecialFolder.Desktop;
            this.m_bShowNewFolder = true;

        } // BBFolderBrowserDialog ()


        /// <summary>
        /// Cleanup anything we've allocated.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The dialogs are managed objects, so they are disposed only on an explicit Dispose,
            // never from a finalizer.
            if (disposing)
            {
                this.m_oOpenFileDialog.Dispose();
                this.m_oBackupFolderDialog.Dispose();
            } // if 

            base.Dispose(disposing);
        } // Dispose ()


        /// <summary>
        /// Gets/sets the path selected by the user.
        /// </summary>
        [Editor("System.Windows.Forms.Design.SelectedPathEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [DefaultValue("")]
        [Browsable(true)]
        [Localizable(true)]
        public string SelectedPath 
        {
            get
            {
                // Each property goes to whichever dialog m_bUseVista names at the time of the
                // call. ShowDialog can switch it to false, and from then on reads and writes go to
                // the classic dialog.
                if (this.m_bUseVista)
                {
                    return this.m_oOpenFileDialog.FileName;
                }
                else
                {
                    return this.m_oBackupFolderDialog.SelectedPath;
                } // else
            } // get
            set
            {
                if (this.m_bUseVista)
                {
                    this.m_oOpenFileDialog.FileName = value;
                }
                else
                {
                    this.m_oBackupFolderDialog.SelectedPath = value;
                } // else
            } // set
        } // SelectedPath


        /// <summary>
        /// Gets all of the folders that the user selected.
        /// </summary>
        [Editor("System.Windows.Forms.Design.SelectedPathEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [DefaultValue("")]
        [Browsable(true)]
        [Localizable(true)]
        public string[] SelectedPaths
        {
            get
            {
                if (this.m_bUseVista)
                {
                    // This holds every picked folder when Multiselect is on, and one entry
                    // otherwise.
                    return this.m_oOpenFileDialog.FileNames;
                }
                else
                {
                    // The classic dialog keeps a single path, so this is always a one-element
                    // array.
                    return new string[] { this.m_oBackupFolderDialog.SelectedPath };
                } // else
            } // get
        } // SelectedPaths


        /// <summary>
        /// Gets/sets the descriptive text displayed above the tree view control in the dialog box.
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [Localizable(true)]
        public string Description
        {
            get
            {
                if (this.m_bUseVista)
                {
                    // The file dialog has no description area, so the description is shown as the
                    // window title.
                    return this.m_oOpenFileDialog.Title;
                }
                else
                { 
                    return this.m_oBackupFolderDialog.Description;
                } // else
            } // get
            set
            {
                if (this.m_bUseVista)
                {
                    this.m_oOpenFileDialog.Title = value;
                }
                else
                { 
                    this.m_oBackupFolderDialog.Description = value;
                } // else
            } // set
        } // Description


        /// <summary>
        /// Gets/sets the root folder where the browsing starts from.
        /// </summary>
        [Browsable(true)]
        [TypeConverter(typeof(BBSpecialFolderEnumConverter))]
        [DefaultValue(Environment.SpecialFolder.Desktop)]
        [Localizable(false)]
        public Environment.SpecialFolder RootFolder
        {
            get
            { 
                return this.m_eRootFolder;
            } // get
            set
            {
                this.m_eRootFolder = value;
                if (this.m_bUseVista)
                {
                    if (this.m_eRootFolder == Environment.SpecialFolder.MyComputer)
                    {
                        // MyComputer takes this fixed value instead of a path from GetFolderPath.
                        this.m_oOpenFileDialog.InitialDirectory = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
                    }
                    else
                    { 
                        this.m_oOpenFileDialog.InitialDirectory = Environment.GetFolderPath(value);
                    } // else
                }
                else
                { 
                    this.m_oBackupFolderDialog.RootFolder = this.m_eRootFolder;
                } // else
            } // set
        } // RootFolder


        /// <summary>
        /// Gets/sets whether or not the New Folder button appears.
        /// </summary>
        [Localizable(false)]
        [Browsable(true)]
        [DefaultValue(true)]
        public bool ShowNewFolderButton 
        { 
            get
            {
                return this.m_bShowNewFolder;
            } // get
            set
            { 
                this.m_bShowNewFolder = value;
                // Only the classic dialog has a New Folder button. The value is still kept so the
                // getter reports it on either path.
                if (!this.m_bUseVista)
                {
                    this.m_oBackupFolderDialog.ShowNewFolderButton = this.m_bShowNewFolder;
                } // if
            } // set
        } // ShowNewFolderButton


        /// <summary>
        /// Gets/sets whether or not the user can select multiple folders.
        /// </summary>
        [Localizable(false)]
        [Browsable(true)]
        [DefaultValue(false)]
        public bool AllowMultiselect 
        { 
            get
            {
                return this.m_bAllowMultiSelect;
            } // get
            set
            { 
                this.m_bAllowMultiSelect = value;
                // Multiselect is possible only on the Vista path. The classic dialog always
                // returns one folder.
                if (this.m_bUseVista)
                {
                    this.m_oOpenFileDialog.Multiselect = this.m_bAllowMultiSelect;
                } // if
            } // set
        } // AllowMultiselect


        /// <summary>
        /// Standard show dialog method with no parent.
        /// </summary>
        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        } // ShowDialog()


        /// <summary>
        /// Standard show dialog.
        /// </summary>
        /// <param name="pOwner"></param>
        public DialogResult ShowDialog(IWin32Window pOwner)
        {
#pragma warning disable 0168
            if (this.m_bUseVista)
            {
                int iDialogResult = -1;
                try
                {
                    // A start path under the Internet cache or the temp folder is replaced with
                    // the Personal folder. GetDirectoryName drops the trailing separator of the
                    // temp path, so "C:\Temp\" is compared as "C:\Temp" and also matches "C:\Temp"
                    // itself.
                    if (this.m_oOpenFileDialog.FileName.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), StringComparison.CurrentCultureIgnoreCase) || // you probably want to show the personal folder on Vista/Windows 7.
                        this.m_oOpenFileDialog.FileName.StartsWith(Path.GetDirectoryName(Path.GetTempPath()), StringComparison.CurrentCultureIgnoreCase)) // don't start in the temp folder either.
                    {
                        this.m_oOpenFileDialog.FileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    } // if

                    // the Common File Dialog will not let you browse to the business folder, or the temp folder and show
                    // the structure of the directories unless the initial directory is explicitly set.  If so, set the initial directory to the path we're trying to show
                    // and then clear the FileName property - the FileName property would contain the path you've browsed to on return using this dialog.  Keep in mind
                    // you have to be max one level removed from a directory to be able to select a folder using this control.  The nice thing
                    // is that you can simply start typing the full path into the FileName field, press select, and you're done (without having to
                    // browse to the folder/directory).
                    if (Directory.Exists(this.m_oOpenFileDialog.FileName))
                    {
                        // An existing folder in FileName becomes the start folder, and FileName is
                        // cleared so the dialog opens inside that folder.
                        this.m_oOpenFileDialog.InitialDirectory = this.m_oOpenFileDialog.FileName;
                        this.m_oOpenFileDialog.FileName = String.Empty;
                    } // if returning to this dialog

                    // kind of lame that the default/public implementation can't be called dynamically
                    this.m_oOpenFileDialog.GetType().GetMethod("EnsureFileDialogPermission", FLAGS).Invoke(this.m_oOpenFileDialog, null);

                    // These types are internal to Windows Forms and are found by name. A missing
                    // type or member throws, and the outer catch then falls back to the classic
                    // dialog.
                    Type oFileDialogNativeType = this.m_oWinFormsAssy.GetType("System.Windows.Forms.FileDialogNative");

                    Type oNativeDialogType = oFileDialogNativeType.GetNestedType("IFileDialog", BindingFlags.NonPublic);
                    Type oFOSType = oFileDialogNativeType.GetNestedType("FOS", BindingFlags.NonPublic);

                    Type oVistaEventsType = typeof(FileDialog).GetNestedType("VistaDialogEvents", BindingFlags.NonPublic);

                    object oNativeDialog = this.m_oOpenFileDialog.GetType().GetMethod("CreateVistaDialog", FLAGS).Invoke(this.m_oOpenFileDialog, null);

                    // The native dialog must be created and passed to OnBeforeVistaDialog before
                    // the options are read and overwritten below.
                    this.m_oOpenFileDialog.GetType().GetMethod("OnBeforeVistaDialog", FLAGS).Invoke(this.m_oOpenFileDialog, new object[] { oNativeDialog });

                    // these options are really important for getting the correct dialog
                    uint iOptions = (uint)typeof(FileDialog).GetMethod("GetOptions", FLAGS).Invoke(this.m_oOpenFileDialog, null);
                    // FOS_PICKFOLDERS is OR'ed into the existing options so the dialog picks
                    // folders instead of files and keeps the other flags.
                    uint iFosPickfolders = (uint)oFOSType.GetField("FOS_PICKFOLDERS").GetValue(null);
                    iOptions |= iFosPickfolders;

                    oNativeDialogType.GetMethod("SetOptions", FLAGS).Invoke(oNativeDialog, new object[] { iOptions });

                    // gets around some compile-time type checking
                    object oOnSelectedFolderChangeEvents = oVistaEventsType.GetConstructor(new Type[] { this.m_oOpenFileDialog.GetType() }).Invoke(new object[] { this.m_oOpenFileDialog });

                    // Advise returns its cookie through an out parameter. Reflection writes it
                    // back into this array, so slot 1 is read after the call. The placeholder must
                    // be a boxed uint.
                    object[] aOnSelectedFolderChangeArgs = new object[] { oOnSelectedFolderChangeEvents, 0U };
                    oNativeDialogType.GetMethod("Advise", FLAGS).Invoke(oNativeDialog, aOnSelectedFolderChangeArgs);

                    // The cookie is needed by Unadvise in the finally block.
                    uint iOnSelectedFolderChangeCookie = (uint)aOnSelectedFolderChangeArgs[1];
                     
                    try
                    {
                        IntPtr iParentHandle = pOwner == null ? IntPtr.Zero : pOwner.Handle;
                        // Show returns an HRESULT. Only 0 counts as OK, and cancel or any other
                        // code maps to Cancel below.
                        iDialogResult = (int)oNativeDialogType.GetMethod("Show", FLAGS).Invoke(oNativeDialog, new object[] { iParentHandle });
                    }
                    finally
                    {
                        // this is really important
                        oNativeDialogType.GetMethod("Unadvise", FLAGS).Invoke(oNativeDialog, new object[] { iOnSelectedFolderChangeCookie });

                        // This keeps the event sink reachable until after Unadvise, even if Show
                        // threw.
                        GC.KeepAlive(oOnSelectedFolderChangeEvents);
                    } // finally

                    return (iDialogResult == 0) ? DialogResult.OK : DialogResult.Cancel;
                }
                catch
                {
                    // in the off chance anything goes wrong then fall back to the BackupFolderDialog,
                    // with the values set through the properties
                    this.m_bUseVista = false;
                    string sPath = String.IsNullOrEmpty(this.m_oOpenFileDialog.FileName) ? this.m_oOpenFileDialog.InitialDirectory : this.m_oOpenFileDialog.FileName;
                    this.m_oBackupFolderDialog.RootFolder = this.m_eRootFolder;
                    this.m_oBackupFolderDialog.ShowNewFolderButton = this.m_bShowNewFolder;
                    this.m_oBackupFolderDialog.SelectedPath = sPath;
                    this.m_oBackupFolderDialog.Description = this.m_oOpenFileDialog.Title;
                    if (iDialogResult != -1)
                    {
                        return (iDialogResult == 0) ? DialogResult.OK : DialogResult.Cancel;
                    }
                } // catch
            } // if
#pragma warning restore 0168

            // This is reached when the classic dialog was chosen at construction, or after any
            // failure above. m_bUseVista stays false afterwards.
            return this.m_oBackupFolderDialog.ShowDialog(pOwner);
        } // ShowDialog()


        /// <summary>
        /// This orders enum values by their names with the invariant culture, so the property grid
        /// order does not depend on the user's culture. A null argument throws on ToString.
        /// </summary>
        internal class BBEnumValAlphaComparer : IComparer
        {
            private CompareInfo m_oCompareInfo;
            internal static readonly BBEnumValAlphaComparer Default = new BBEnumValAlphaComparer();

            internal BBEnumValAlphaComparer()
            {
                this.m_oCompareInfo = CultureInfo.InvariantCulture.CompareInfo;
            } // BBEnumValAlphaComparer ()

            public int Compare(object a, object b)
            {
                return this.m_oCompareInfo.Compare(a.ToString(), b.ToString());
            } // Compare ()

        } // internal class: BBEnumValAlphaComparer


        internal class BBSpecialFolderEnumConverter : EnumConverter
        {
            public BBSpecialFolderEnumConverter(Type type) : base(type) { }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                StandardValuesCollection oExisting = base.GetStandardValues(context);
                ArrayList oList = new ArrayList();
                int nLen = oExisting.Count;
                bool bFoundPersonal = false;
                for (int i = 0; i < nLen; i++)
                {
                    // Personal and MyDocuments share one value, so the base list can contain it
                    // twice. Only the first occurrence is kept.
                    if (oExisting[i] is Environment.SpecialFolder &&
                        oExisting[i].Equals(Environment.SpecialFolder.Personal)) // same as MyDocuments
                    {
                        if (!bFoundPersonal)
                        {
                            bFoundPersonal = true;
                            oList.Add(oExisting[i]);
                        }
                    }
                    else
                    {
                        oList.Add(oExisting[i]);
                    } // else
                } // for
                return new StandardValuesCollection(oList);
            } // GetStandardValues ()

            /// <summary>
            /// EnumConverter sorts the standard values with this comparer.
            /// </summary>
            protected override IComparer Comparer
            {
                get
                {
                    return BBEnumValAlphaComparer.Default;
                } // get
            } // Comparer

        } // internal class: BBSpecialFolderEnumConverter


    } // class: BBFolderBrowserDialog
} // namespace: Mirilix.Core.Utilities.UI
