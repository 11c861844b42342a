using System;
using System.Runtime.InteropServices;

namespace Mirilix
{
    namespace Interop
    {
        namespace acad
        {
            #region _DAcadApplicationEvents Interface

            /// <summary>
            /// Source interface for the program's application events. InterfaceType 2 makes it
            /// IDispatch-only, so events arrive by DISPID through Invoke, not by vtable slot.
            /// TypeLibType 4112 marks it hidden and dispatchable.
            /// </summary>
            [ComImport, Guid("8E5EE0A0-E6A1-4922-B29C-C289A72F16E2"), InterfaceType(((short)(2))), TypeLibType(((short)(4112)))]
            public interface _DAcadApplicationEvents
            {

                // No member listed, please check the documentation for specific information.
                [DispId(1)]
                void SysVarChanged(string SysvarName, object newVal);
                // No member listed, please check the documentation for specific information.
                [DispId(2)]
                void NewDrawing();
                // No member listed, please check the documentation for specific information.
                [DispId(3)]
                void AppActivate();
                // No member listed, please check the documentation for specific information.
                [DispId(4)]
                void AppDeactivate();
                // No member listed, please check the documentation for specific information.
                [DispId(5)]
                void WindowMovedOrResized(int HWNDFrame, bool bMoved);
                // No member listed, please check the documentation for specific information.
                [DispId(6)]
                void BeginModal();
                // No member listed, please check the documentation for specific information.
                [DispId(7)]
                void EndModal();
                // No member listed, please check the documentation for specific information.
                [DispId(8)]
                void BeginQuit(ref bool Cancel);
                // No member listed, please check the documentation for specific information.
                [DispId(10)]
                void BeginFileDrop(string FileName, ref bool Cancel);
                // No member listed, please check the documentation for specific information.
                [DispId(11)]
                void ARXLoaded(string AppName);
                // No member listed, please check the documentation for specific information.
                [DispId(12)]
                void ARXUnloaded(string AppName);
                // No member listed, please check the documentation for specific information.
                [DispId(13)]
                void BeginPlot(string DrawingName);
                // No member listed, please check the documentation for specific information.
                [DispId(14)]
                void EndPlot(string DrawingName);
                /// <summary>
                /// Because dispatch goes by number, these entries can stay out of numeric order,
                /// with 19 to 22 before 17 and 18. What must not change is the DISPID on each
                /// method.
                /// </summary>
                [DispId(19)]
                void BeginSave(string FileName);
                [DispId(20)]
                void EndSave(string FileName);
                /// <summary>
                /// FileName is passed by ref, so a value the handler assigns travels back to the
                /// caller.
                /// </summary>
                [DispId(21)]
                void BeginOpen(ref string FileName);
                [DispId(22)]
                void EndOpen(string FileName);
                /// <summary>
                /// BeginQuit and BeginFileDrop above take Cancel by ref for the same reason: a
                /// handler setting it to true is returned to the program.
                /// </summary>
                [DispId(17)]
                void BeginCommand(string CommandName);
                [DispId(18)]
                void EndCommand(string CommandName);
                // No member listed, please check the documentation for specific information.
                [DispId(15)]
                void BeginLisp(string FirstLine);
                // No member listed, please check the documentation for specific information.
                [DispId(16)]
                void EndLisp();
                // No member listed, please check the documentation for specific information.
                [DispId(24)]
                void LispCancelled();
                // No member listed, please check the documentation for specific information.
                [DispId(25)]
                void WindowChanged(AcWindowState WindowState);
            }
            #endregion
        }
    }
}
