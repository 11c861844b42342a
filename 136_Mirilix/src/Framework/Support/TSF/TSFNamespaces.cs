// The text-services (TSF) interop stands in two halves that name each other's types without a using directive:
// 100_MirilixWindows/src/Support/TSF (namespace Mirilix.Windows.Support.TSF: TSFSupport.cs's structs and enums, the
// IEnumTf* enumerators) and this folder (namespace Mirilix.Framework.Support.TSF: ITfRange, ITfContext and the other
// interfaces). Both halves are compiled in this project (a cycle), so each half's namespace is imported here for the
// project. IAnchor stands in 100's BBTextStore.cs (left out: it names 100's rich-text namespace) and in 033_DradeZa's
// IAnchor.cs (compiled here, namespace Mirilix.Framework.Support.Annotations.RichText.TSF); MSG, the Win32 message of
// ITfMessagePump, is the framework's System.Windows.Interop.MSG (same layout).
global using Mirilix.Framework.Support.TSF;
global using Mirilix.Windows.Support.TSF;
global using IAnchor = Mirilix.Framework.Support.Annotations.RichText.TSF.IAnchor;
global using MSG = System.Windows.Interop.MSG;
