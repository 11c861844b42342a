extern alias altatia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Mirilix.Interop.sldworks;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Mirilix.Tests.AltaTia
{
    // Plays SolidWorks' application for the add-in's plug-in: its open documents, opening and
    // closing them, user preferences and the application events. A host class that also
    // implements SldWorks takes these members as its own.
    public class StandInSolidWorks
    {
        public readonly List<StandInModel> Documents = new List<StandInModel>();
        public StandInModel Active;
        public string WorkingDirectory;
        public readonly Dictionary<int, object> Preferences = new Dictionary<int, object>();
        public readonly List<string> Quit = new List<string>();

        public event DSldWorksEvents_ActiveDocChangeNotifyEventHandler ActiveDocChangeNotify;
        public event DSldWorksEvents_ActiveModelDocChangeNotifyEventHandler ActiveModelDocChangeNotify;
        public event DSldWorksEvents_DocumentLoadNotify2EventHandler DocumentLoadNotify2;
        public event DSldWorksEvents_FileNewNotify2EventHandler FileNewNotify2;

        public bool Listened => ActiveModelDocChangeNotify != null && ActiveDocChangeNotify != null && DocumentLoadNotify2 != null && FileNewNotify2 != null;

        public StandInModel Add(StandInModel model)
        {
            model.App = this;
            Documents.Add(model);
            return model;
        }

        public void Activate(StandInModel model)
        {
            Active = model;
            ActiveDocChangeNotify?.Invoke();
            ActiveModelDocChangeNotify?.Invoke();
        }

        public object ActiveDoc => Active;
        public object GetFirstDocument() => Documents.FirstOrDefault();

        public ModelDoc2 OpenDoc6(string FileName, int Type, int Options, string Configuration, ref int Errors, ref int Warnings)
        {
            if (!File.Exists(FileName)) { Errors = 2; return null; }
            var model = Add(new StandInModel(FileName, Type));
            DocumentLoadNotify2?.Invoke(model.GetTitle(), FileName);
            return model;
        }

        public object ActivateDoc2(string Name, bool Silent, ref int Errors)
        {
            Active = Documents.FirstOrDefault(d => d.GetPathName() == Name || d.GetTitle() == Name);
            return Active;
        }

        public bool CloseDoc(string Name) { Quit.Add(Name); return Documents.RemoveAll(d => d.GetTitle() == Name) > 0; }
        public void QuitDoc(string Name) { Quit.Add(Name); Documents.RemoveAll(d => d.GetTitle() == Name); }
        public bool SetCurrentWorkingDirectory(string CurrentWorkingDirectory) { WorkingDirectory = CurrentWorkingDirectory; return true; }
        public bool GetUserPreferenceToggle(int UserPreferenceValue) => Preferences.TryGetValue(UserPreferenceValue, out var v) && (bool)v;
        public void SetUserPreferenceToggle(int UserPreferenceValue, bool OnFlag) => Preferences[UserPreferenceValue] = OnFlag;
        public double GetUserPreferenceDoubleValue(int UserPreferenceValue) => Preferences.TryGetValue(UserPreferenceValue, out var v) ? (double)v : 0.0;
        public bool SetUserPreferenceDoubleValue(int UserPreferenceValue, double Value) { Preferences[UserPreferenceValue] = Value; return true; }
        public int GetUserPreferenceIntegerValue(int UserPreferenceValue) => Preferences.TryGetValue(UserPreferenceValue, out var v) ? (int)v : 0;
        public bool SetUserPreferenceIntegerValue(int UserPreferenceValue, int Value) { Preferences[UserPreferenceValue] = Value; return true; }
        public int GetProcessID() => 0;
        public void ExitApp() { Documents.Clear(); }
    }

    // A document of the stand-in application: a part, an assembly or a drawing with its sheets,
    // configurations, properties, add-in storage streams and views.
    public class StandInModel : ModelDoc2, DrawingDoc, ModelDocExtension
    {
        public StandInSolidWorks App;
        public string PathName;
        public string Title;
        public readonly int DocType;
        public readonly List<string> Sheets = new List<string>();
        public string CurrentSheet;
        public readonly List<string> Configurations = new List<string> { "Default" };
        public string ActiveConfiguration = "Default";
        public readonly Dictionary<int, string> Summary = new Dictionary<int, string>();
        public readonly Dictionary<string, MemoryStream> Storage = new Dictionary<string, MemoryStream>();
        public readonly List<string> SavedAs = new List<string>();
        public readonly List<string> Printed = new List<string>();
        public bool SaveFlag;

        public StandInModel(string pathName, int docType)
        {
            PathName = pathName;
            Title = Path.GetFileName(pathName);
            DocType = docType;
        }

        public event DModelDocEvents_DestroyNotifyEventHandler DestroyNotify;
        public event DModelDocEvents_NewSelectionNotifyEventHandler NewSelectionNotify;
        public event DModelDocEvents_FileSaveNotifyEventHandler FileSaveNotify;
        public event DModelDocEvents_LoadFromStorageNotifyEventHandler LoadFromStorageNotify;
        public event DModelDocEvents_SaveToStorageNotifyEventHandler SaveToStorageNotify;
        public event DModelDocEvents_ViewNewNotify2EventHandler ViewNewNotify2;

        public bool Listened => DestroyNotify != null && SaveToStorageNotify != null && LoadFromStorageNotify != null;

        // The host saves the document: it first lets the add-ins write their storage.
        public void Save()
        {
            SaveToStorageNotify?.Invoke();
            FileSaveNotify?.Invoke(PathName);
            SaveFlag = false;
        }

        public string GetPathName() => PathName;
        public string GetTitle() => Title;
        public new int GetType() => DocType;
        public object GetNext()
        {
            int i = App.Documents.IndexOf(this);
            return i >= 0 && i + 1 < App.Documents.Count ? App.Documents[i + 1] : null;
        }
        public string get_SummaryInfo(int FieldId) => Summary.TryGetValue(FieldId, out var v) ? v : "";
        public int GetCustomInfoCount2(string Configuration) => 0;
        public object GetCustomInfoNames2(string Configuration) => new string[0];
        public string get_CustomInfo2(string Configuration, string FieldName) => "";
        public void set_CustomInfo2(string Configuration, string FieldName, string Value) { }
        public bool AddCustomInfo3(string Configuration, string FieldName, int FieldType, string FieldValue) => false;
        public string GetCustomInfoValue(string Configuration, string FieldName) => "";
        public object GetActiveConfiguration() => new Config { Name = ActiveConfiguration };
        public bool ShowConfiguration2(string ConfigurationName)
        {
            if (!Configurations.Contains(ConfigurationName)) return false;
            ActiveConfiguration = ConfigurationName;
            return true;
        }
        public object GetConfigurationNames() => Configurations.ToArray();
        public object GetDependencies2(bool Traverseflag, bool Searchflag, bool AddReadOnlyInfo) => new string[0];
        public object IGet3rdPartyStorage(string StreamName, bool IsStoring)
        {
            if (!Storage.TryGetValue(StreamName, out var data))
            {
                if (!IsStoring) return null;
                Storage[StreamName] = data = new MemoryStream();
            }
            if (IsStoring) data.SetLength(0);
            data.Position = 0;
            return new HostStream(data);
        }
        public bool IRelease3rdPartyStorage(string StreamName) => Storage.ContainsKey(StreamName);
        public void SetSaveFlag() { SaveFlag = true; }
        public bool GetSaveFlag() => SaveFlag;
        public bool Visible { get; set; } = true;
        public object GetUnits() => new short[] { 0, 0, 0, 2, 0 };
        public bool Save3(int Options, ref int Errors, ref int Warnings) { Save(); return true; }
        public bool SaveAs4(string NewName, int SaveAsVersion, int Options, ref int Errors, ref int Warnings)
        {
            File.WriteAllText(NewName, Title + " (" + ActiveConfiguration + ")");
            SavedAs.Add(NewName);
            return true;
        }
        public object GetFirstModelView() => null;
        public object ActiveView => null;
        public ModelDocExtension Extension => this;
        public PageSetup PageSetup { get; } = new StandInPageSetup();
        public string Printer { get; set; } = "";
        // Printing to a file writes the current sheet as one PostScript page, as the PDF printer's driver would.
        public void PrintOut2(int FromPage, int ToPage, int NumCopies, bool Collate, string Printer, double Scale, bool PrintToFile, string PrintFileName)
        {
            if (!PrintToFile) return;
            File.WriteAllText(PrintFileName, "%!PS-Adobe-3.0\n%%Title: " + CurrentSheet + "\n%%Pages: 1\n%%Page: 1 1\nshowpage\n%%EOF\n");
            Printed.Add(CurrentSheet);
        }

        public int UsePageSetup { get; set; } = (int)swUsePageSetup_e.swUseModelSetting;
        public PageSetup AppPageSetup { get; } = new StandInPageSetup();

        public int GetSheetCount() => Sheets.Count;
        public object GetSheetNames() => Sheets.ToArray();
        public object GetCurrentSheet() => new SheetOf { Name = CurrentSheet };
        public bool ActivateSheet(string Name)
        {
            if (!Sheets.Contains(Name)) return false;
            CurrentSheet = Name;
            return true;
        }

        private class Config : Mirilix.Interop.sldworks.Configuration { public string Name { get; set; } }
        private class SheetOf : Sheet { public string Name; public string GetName() => Name; }
    }

    public class StandInPageSetup : PageSetup
    {
        public int Orientation { get; set; } = (int)swPageOrientation_e.swLandscape;
        public bool ScaleToFit { get; set; } = true;
        public double Scale2 { get; set; } = 100;
        public bool UsePageSetupOnSheets { get; set; }
        public int PrinterPaperSize { get; set; }
        public int PrinterPaperLength { get; set; }
        public int PrinterPaperWidth { get; set; }
        public int DrawingColor { get; set; }
    }

    // The COM stream over a document's storage that the host hands out.
    public class HostStream : IStream
    {
        private readonly MemoryStream m_oData;
        public HostStream(MemoryStream data) { m_oData = data; }
        public void Read(byte[] pv, int cb, IntPtr pcbRead) { int n = m_oData.Read(pv, 0, cb); if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, n); }
        public void Write(byte[] pv, int cb, IntPtr pcbWritten) { m_oData.Write(pv, 0, cb); if (pcbWritten != IntPtr.Zero) Marshal.WriteInt32(pcbWritten, cb); }
        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) { long p = m_oData.Seek(dlibMove, (SeekOrigin)dwOrigin); if (plibNewPosition != IntPtr.Zero) Marshal.WriteInt64(plibNewPosition, p); }
        public void SetSize(long libNewSize) { m_oData.SetLength(libNewSize); }
        public void Stat(out STATSTG pstatstg, int grfStatFlag) { pstatstg = new STATSTG { cbSize = m_oData.Length }; }
        public void Commit(int grfCommitFlags) { }
        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
        public void Revert() { }
        public void LockRegion(long libOffset, long cb, int dwLockType) { }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
        public void Clone(out IStream ppstm) { throw new NotSupportedException(); }
    }
}
