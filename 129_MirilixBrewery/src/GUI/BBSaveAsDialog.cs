/*
 * Declares the save-as dialog contract, the factory that builds a dialog from two append/prepend
 * flags, the preset mode enum and two Win32 interop types. ShowDialog returns a standard
 * DialogResult and delivers job options through an out parameter, while UserEnteredPassword is
 * read-only on the interface. DocumentsOnPromptPassword has the shape of a handler that takes a
 * document and its password prompt arguments.
 */
using System;
using System.Windows.Forms;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using static DradeZa.Documents;

using System.Runtime.InteropServices;

namespace Mirilix.Brewery.GUI
{
  public interface IBBSaveAsDialog
  {
    AConverter Converter {get; set;}
    string FileName {get; set;}
    string InitialDirectory {get; set;}
    BBDialogType DialogType {get; set;}
    string Title {get; set;}
    string UserEnteredPassword {get;}

    void DocumentsOnPromptPassword( Document pDocument, PromptPasswordEventArgs e );
    DialogResult ShowDialog( IWin32Window pOwner, string pAppName, string pExeName, out JobOptions pJobOptions );
  }

  public interface IBBSaveAsDialogFactory
  {
    IBBSaveAsDialog CreateDialog( Boolean pCanAppend, Boolean pCanPrepend );
  }

  public enum BBDialogType
  {
    NoPreset = 0,
    SinglePreset = 1,
    MultiPreset = 2
  }

  /// <summary>
  /// Lays out the Win32 MINMAXINFO record with each of its five POINT members split into separate x
  /// and y ints; with sequential layout, the ten ints occupy the same bytes as five two-LONG
  /// points.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)] 
  struct MINMAXINFO {
    public int ptReservedx;
    public int ptReservedy;
    public int ptMaxSizex;
    public int ptMaxSizey;
    public int ptMaxPositionx;
    public int ptMaxPositiony;
    public int ptMinTrackSizex;
    public int ptMinTrackSizey;
    public int ptMaxTrackSizex;
    public int ptMaxTrackSizey;
  }  
  
  /// <summary>
  /// Bit values of the Win32 common file dialog OFN_ flags without their prefix; [Flags] lets them
  /// be combined, e.g. OVERWRITEPROMPT | PATHMUSTEXIST = 0x802.
  /// </summary>
  [Flags]
  enum ofnFlags : int
  {
    READONLY=           0x00000001,
    OVERWRITEPROMPT=    0x00000002,
    HIDEREADONLY=       0x00000004,
    NOCHANGEDIR=        0x00000008,
    SHOWHELP=           0x00000010,
    ENABLEHOOK=         0x00000020,
    ENABLETEMPLATE=     0x00000040,
    ENABLETEMPLATEHANDLE=0x00000080,
    NOVALIDATE=         0x00000100,
    ALLOWMULTISELECT=   0x00000200,
    EXTENSIONDIFFERENT= 0x00000400,
    PATHMUSTEXIST=      0x00000800,
    FILEMUSTEXIST=      0x00001000,
    CREATEPROMPT=       0x00002000,
    SHAREAWARE=         0x00004000,
    NOREADONLYRETURN=   0x00008000,
    NOTESTFILECREATE=   0x00010000,
    NONETWORKBUTTON=    0x00020000,
    NOLONGNAMES=        0x00040000, // force no long names for 4.x modules
    EXPLORER=           0x00080000, // new look commdlg
    NODEREFERENCELINKS= 0x00100000,
    LONGNAMES=          0x00200000, // force long names for 3.x modules
    ENABLEINCLUDENOTIFY = 0x00400000, // send include message to callback
    ENABLESIZING=       0x00800000
  }
}
