using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Permissions;
using Mirilix.Core.Logger;
using System.Collections;
using System.ComponentModel.Design;

namespace Mirilix.Core.Utilities.UI
{
    /// <summary>
    /// ** NOT THREAD SAFE ** - Should be called from the UI thread only.
    /// Represents a common dialog box that allows the user to specify a path to a folder.
    /// </summary>
    public class BBFolderBrowserDialog : Component
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public BBFolderBrowserDialog()
        {
            // The multi-select field is still false here, so the dialog starts in single-select
            // mode until AllowMultiselect is set.
            m_oOpenFileDialog = new OpenFileDialog();
            m_oOpenFileDialog.AddExtension = false;
            m_oOpenFileDialog.CheckFileExists = false;
            m_oOpenFileDialog.CheckPathExists = true;
            m_oOpenFileDialog.DereferenceLinks = true;
            m_oOpenFileDialog.Multiselect = m_bAllowMultiSelect;
            m_oOpenFileDialog.RestoreDirectory = true;

            // Backup standard folder browser
            m_oBackupFolderDialog = new FolderBrowserDialog();

            // Kept so that ShowDialog can look up internal WinForms types by name.
            m_oWinFormsAssy = Assembly.GetAssembly(m_oOpenFileDialog.GetType());
            try
            {
                // This reads an internal property through reflection. Any failure, such as a
                // missing property or a value that isn't a bool, leaves the classic folder browser
                // in use.
                m_bUseVista = (bool)m_oOpenFileDialog.GetType().GetProperty("UseVistaDialogInternal", FLAGS).GetValue(m_oOpenFileDialog, null);
            }
            catch
            {
                // Nothing to do.  This should occur on Mono.
                m_bUseVista = false;
            }

            // Setting the field directly doesn't reach either dialog. Only the RootFolder setter
            // pushes the value through.
            m_eRootFolder = Environment.SpecialFolder.Desktop;
            // This matches the backup dialog's own default, so nothing needs to be pushed to it
            // here.
            m_bShowNewFolder = true; // Visible by default.
        }

        /// <summary>
        /// Releases the unmanaged resources used by the component and optionally
        /// releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.
        /// </param>
        protected override void Dispose( bool disposing )
        {
            // Both dialogs are owned by this component, so they are disposed only when called with
            // disposing set to true.
            if( disposing )
            {
                m_oOpenFileDialog.Dispose();
                m_oBackupFolderDialog.Dispose();
            }
            base.Dispose( disposing );
        }


        /// <summary>
        /// Gets or sets the path that the BBFolderBrowserDialog displays.
        /// </summary>
        /// <returns>
        /// The path of the folder first displayed in the BBFolderBrowserDialog. The default value is an empty string ("").
        /// </returns>
        [Editor( "System.Windows.Forms.Design.SelectedPathEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof( System.Drawing.Design.UITypeEditor ) ), DefaultValue( "" ), Browsable( true ), Localizable( true )]
        public String SelectedPath
        {
            get
            {
                // m_bUseVista can switch to false inside ShowDialog. After that, both reads and
                // writes go to the backup dialog.
                if( m_bUseVista )
                {
                    return m_oOpenFileDialog.FileName;
                }
                return m_oBackupFolderDialog.SelectedPath;
            }
            set
            {
                if( m_bUseVista )
                {
                    m_oOpenFileDialog.FileName = value;
                }
                else
                {
                    m_oBackupFolderDialog.SelectedPath = value;
                }
            }
        }

        /// <summary>
        /// Gets the paths selected in the BBFolderBrowserDialog.
        /// </summary>
        /// <returns>
        /// The paths of the selected folders.
        /// </returns>
        [Editor( "System.Windows.Forms.Design.SelectedPathEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof( System.Drawing.Design.UITypeEditor ) ), DefaultValue( "" ), Browsable( true ), Localizable( true )]
        public String[] SelectedPaths
        {
            get
            {
                if( m_bUseVista )
                {
                    return m_oOpenFileDialog.FileNames;
                }
                else
                {
                    // The backup dialog can't multi-select, so this is always a one-element array,
                    // even when nothing was chosen.
                    return new String[] { m_oBackupFolderDialog.SelectedPath };
                }
            }
        }

        /// <summary>
        /// Gets or sets the descriptive text displayed above the tree view control
        /// in the dialog box.
        /// </summary>
        [Browsable( true ), DefaultValue( "" ), Localizable( true )]
        public String Description
        {
            get
            {
                if( m_bUseVista )
                {
                    // The Vista dialog has no description area, so the text is shown as its title
                    // instead.
                    return m_oOpenFileDialog.Title;
                }
                else
                {
                    return m_oBackupFolderDialog.Description;
                }
            }
            set
            {
                if( m_bUseVista )
                {
                    m_oOpenFileDialog.Title = value;
                }
                else
                {
                    m_oBackupFolderDialog.Description = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the root folder where the browsing starts from.
        /// </summary>
        [Browsable( true ), DefaultValue( 0 ), Localizable( false )]
        [TypeConverterAttribute( typeof( BBSpecialFolderEnumConverter ) )]
        public Environment.SpecialFolder RootFolder
        {
            get { return m_eRootFolder; }
            set
            {
                m_eRootFolder = value;
                if( m_bUseVista )
                {
                    // MyComputer is a virtual folder with no file-system path, so its shell
                    // namespace name is used instead.
                    if( m_eRootFolder == Environment.SpecialFolder.MyComputer )
                    {
                        m_oOpenFileDialog.InitialDirectory = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";  // Guid for "My Computer".
                    }
                    else
                    {
                        // The path is resolved once, when the value is set.
                        m_oOpenFileDialog.InitialDirectory = Environment.GetFolderPath( value );
                    }
                }
                else
                {
                    m_oBackupFolderDialog.RootFolder = m_eRootFolder;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the New Folder button appears in the folder browser dialog box.
        /// </summary>
        [Localizable( false ), Browsable( true ), DefaultValue( true )]
        public bool ShowNewFolderButton
        {
            get { return m_bShowNewFolder; }
            set
            {
                m_bShowNewFolder = value;
                // The Vista dialog has no switch for this button. The value is still stored so the
                // getter reports it either way.
                if( !m_bUseVista )
                {
                    m_oBackupFolderDialog.ShowNewFolderButton = m_bShowNewFolder;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether more than one folder may be selected.
        /// </summary>
        [Localizable( false ), Browsable( true ), DefaultValue( false )]
        public bool AllowMultiselect
        {
            get { return m_bAllowMultiSelect; }
            set
            {
                m_bAllowMultiSelect = value;
                // Only the Vista dialog can select several folders. The backup dialog ignores this
                // setting.
                if( m_bUseVista )
                {
                    m_oOpenFileDialog.Multiselect = m_bAllowMultiSelect;
                }
            }
        }

        /// <summary>
        /// Runs a common dialog box with a default owner.
        /// </summary>
        /// <returns>A System.Windows.Forms.DialogResult value.</returns>
        /// <exception cref="System.InvalidOperationException">The dialog box has no owner window.</exception>
        public DialogResult ShowDialog()
        {
            // A null owner becomes a zero window handle for the Vista dialog.
            return ShowDialog( null );
        }

        /// <summary>
        /// Runs a common dialog box with the specified owner.
        /// </summary>
        /// <param name="pOwner">Any object that implements System.Windows.Forms.IWin32Window that represents the top-level window that will own the modal dialog box.</param>
        /// <returns>System.Windows.Forms.DialogResult.OK if the user clicks OK in the dialog box, otherwise, System.Windows.Forms.DialogResult.Cancel.</returns>
        /// <exception cref="System.InvalidOperationException">The dialog box has no owner window.</exception>
        /// <exception cref="System.ArgumentException">The dialog box was left empty, can occur if the value of the  SelectedPath property isn't set to a valid path.</exception>
        public DialogResult ShowDialog( IWin32Window pOwner )
        {
            // Sanity check!  If we are on Vista, try the Vista interface; otherwise, go with our standard one, as well as on any failure
            if( m_bUseVista )
            {
                int retVal = -1;
                // Retract what we know are non-working paths and point to My Documents.
                try
                {
                    if( m_oOpenFileDialog.FileName.StartsWith( Environment.GetFolderPath( Environment.SpecialFolder.InternetCache ), StringComparison.CurrentCultureIgnoreCase ) || //i.e. "Temporary Internet Files"
                        m_oOpenFileDialog.FileName.StartsWith( System.IO.Path.GetDirectoryName( System.IO.Path.GetTempPath() ), StringComparison.CurrentCultureIgnoreCase ) ) // i.e. "AppData\Local\Temp"
                    {
                        m_oOpenFileDialog.FileName = Environment.GetFolderPath( Environment.SpecialFolder.MyDocuments );
                    }

                    // If we been given a path to a folder, use it.
                    if( Directory.Exists( m_oOpenFileDialog.FileName ) )
                    {
                        // An existing folder becomes the starting location, overriding any
                        // InitialDirectory set through RootFolder. FileName is cleared so the name
                        // box starts empty.
                        m_oOpenFileDialog.InitialDirectory = m_oOpenFileDialog.FileName;
                        m_oOpenFileDialog.FileName = String.Empty;
                    }

                    // Every reflection step below throws on a missing member or type, which lands
                    // in the catch and falls back. GetType and GetNestedType return null when a
                    // name is missing, and using that null also throws.
                    m_oOpenFileDialog.GetType().GetMethod( "EnsureFileDialogPermission", FLAGS ).Invoke( m_oOpenFileDialog, null );

                    Type t = m_oWinFormsAssy.GetType( "System.Windows.Forms.FileDialogNative" );
                    Type ifdType = t.GetNestedType( "IFileDialog", BindingFlags.NonPublic );

                    Type fosType = t.GetNestedType( "FOS", BindingFlags.NonPublic );
                    Type vistaDialogEventsType = typeof( FileDialog ).GetNestedType( "VistaDialogEvents", BindingFlags.NonPublic );

                    // Create the dialog
                    object dialog = m_oOpenFileDialog.GetType().GetMethod( "CreateVistaDialog", FLAGS ).Invoke( m_oOpenFileDialog, null );

                    // Let the dialog "attach" itself to the Vista component.
                    m_oOpenFileDialog.GetType().GetMethod( "OnBeforeVistaDialog", FLAGS ).Invoke( m_oOpenFileDialog, new object[] { dialog } );

                    // Get a bitmask of the FOS options that have been set using the public API
                    Object getOptionsRes = typeof( FileDialog ).GetMethod( "GetOptions", FLAGS ).Invoke( m_oOpenFileDialog, null );
                    // The boxed result must be exactly uint, or this unboxing cast throws.
                    // GetOptions reflects the public properties, such as CheckPathExists and
                    // Multiselect.
                    uint getOptionsFlags = (uint)getOptionsRes;
                    uint getOptionsOpts = (uint)fosType.GetField( "FOS_PICKFOLDERS" ).GetValue( null );
                    getOptionsFlags |= getOptionsOpts;
                    // SetOptions replaces the whole option set, so FOS_PICKFOLDERS is OR-ed into
                    // the existing flags rather than passed alone.
                    ifdType.GetMethod( "SetOptions", FLAGS ).Invoke( dialog, new object[] { getOptionsFlags } );

                    // Create the VistaDialogEvents
                    object o = vistaDialogEventsType.GetConstructor( new Type[] { m_oOpenFileDialog.GetType() } ).Invoke( new object[] { m_oOpenFileDialog } );
                    // Advise returns its cookie through an out parameter. Reflection writes it
                    // back into this array, and the initial 0u gives that slot the right type.
                    object[] parameters = new object[] { o, 0u };
                    ifdType.GetMethod( "Advise", FLAGS ).Invoke( dialog, parameters );
                    uint eventCookie = (uint)parameters[1];

                    // Show the dialog
                    // Unadvise runs in finally, so the event sink is detached even if Show throws.
                    try
                    {
                        IntPtr ip = pOwner == null ? IntPtr.Zero : pOwner.Handle;
                        // A return of 0 counts as OK. Any other result, including the one for a
                        // cancelled dialog, maps to Cancel.
                        retVal = (int)ifdType.GetMethod( "Show", FLAGS ).Invoke( dialog, new object[] { ip } );
                    }
                    finally
                    {
                        ifdType.GetMethod( "Unadvise", FLAGS ).Invoke( dialog, new object[] { eventCookie } );
                        GC.KeepAlive( o ); // ensure o is not collected while in native code
                    }

                    // Return true or false based on the dialog return value.
                    return retVal == 0 ? DialogResult.OK : DialogResult.Cancel;
                }
                catch
                {
                    // Fall back on our own folder dialog, with the values set through the properties.
                    m_bUseVista = false;
                    string path = String.IsNullOrEmpty( m_oOpenFileDialog.FileName ) ? m_oOpenFileDialog.InitialDirectory : m_oOpenFileDialog.FileName;
                    m_oBackupFolderDialog.RootFolder = m_eRootFolder;
                    m_oBackupFolderDialog.ShowNewFolderButton = m_bShowNewFolder;
                    m_oBackupFolderDialog.SelectedPath = path;
                    m_oBackupFolderDialog.Description = m_oOpenFileDialog.Title;
                    if( retVal != -1 )
                    {
                        return retVal == 0 ? DialogResult.OK : DialogResult.Cancel;
                    }
                }
            }

            // This line runs when Vista isn't in use or after any failure above. Such a failure
            // sets m_bUseVista to false for the rest of this instance's life. Values set earlier
            // through the properties went to the OpenFileDialog and are copied over in the catch.
            return m_oBackupFolderDialog.ShowDialog( pOwner );
        }

        /// <summary>
        /// NonPublic is needed to reach the internal WinForms members. Only instance members are
        /// found with these flags.
        /// </summary>
        private static readonly BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// This comparer orders enum values by their names, so the designer list appears
        /// alphabetical.
        /// </summary>
        internal class BBEnumValAlphaComparer : IComparer
        {
            // use a shared instance (to minimize allocations)
            internal static readonly BBEnumValAlphaComparer Default = new BBEnumValAlphaComparer();

            private System.Globalization.CompareInfo m_oCompareInfo;

            internal BBEnumValAlphaComparer()
            {
                m_oCompareInfo = System.Globalization.CultureInfo.InvariantCulture.CompareInfo;
            }

            public int Compare( object a, object b )
            {
                // This is a linguistic comparison under the invariant culture, not an ordinal one.
                return m_oCompareInfo.Compare( a.ToString(), b.ToString() );
            }
        }

        internal class BBSpecialFolderEnumConverter : EnumConverter
        {
            public BBSpecialFolderEnumConverter( Type type )
                : base( type )
            {

            }

            public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
            {
                // Get the set of standard values from the base EnumConverter
                StandardValuesCollection oValues = base.GetStandardValues( context );

                ArrayList oFilteredValues = new ArrayList();
                int nValuesCount = oValues.Count;
                bool bSeenMyDocs = false;
                for( int i = 0; i < nValuesCount; i++ )
                {
                    // Personal and MyDocuments share one numeric value, so the base list holds it
                    // twice. Keeping only the first avoids a duplicate entry.
                    if( oValues[i] is Environment.SpecialFolder && oValues[i].Equals( Environment.SpecialFolder.MyDocuments ) )
                    {
                        // We only want to permit the use of this value once since the original folder browse dialog lacks a Documents option
                        if( !bSeenMyDocs )
                        {
                            bSeenMyDocs = true;
                            oFilteredValues.Add( oValues[i] );
                        }
                    }
                    else
                    {
                        oFilteredValues.Add( oValues[i] );
                    }

                }

                // Return the new standard values
                return new StandardValuesCollection( oFilteredValues );
            }

            /// <summary>
            /// The base EnumConverter uses this comparer when it sorts the standard values.
            /// </summary>
            protected override IComparer Comparer
            {
                get { return BBEnumValAlphaComparer.Default; }
            }

        }


        private OpenFileDialog m_oOpenFileDialog;
        private FolderBrowserDialog m_oBackupFolderDialog;
        private Assembly m_oWinFormsAssy;               // WinForms assembly
        /// <summary>
        /// This starts from the internal WinForms property and becomes false permanently after a
        /// failed Vista show.
        /// </summary>
        private bool m_bUseVista;                       // Use Vista Dialog.
        private Environment.SpecialFolder m_eRootFolder;// Root Special Folder
        private bool m_bShowNewFolder;                  // Show New Folder Button
        private bool m_bAllowMultiSelect;               // Allow Multiple Folder Selection
    }
}
