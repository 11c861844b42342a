extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Framework.DMS;
using Mirilix.Windows.DMS;
using revu100::Mirilix.Windows.Dialogs.BatchMatch;
using revu100::Mirilix.Windows.Dialogs.PagesManagement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The output folder of a batch overlay or compare: picked in the DMS browser or typed, and
    // handed to the batch match manager on OK.
    public class BatchOutputFolderViewModelTests
    {
        [Fact]
        public void ATypedPathReplacesTheDMSFolderPickedBefore()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string outputBefore = APreferences.Keg.OverlayPagesBatchOutputPath;
            try
            {
                var picked = new Folder("DMS://server/projects/A");
                var dms = (IWinDMSManager)new DMSManagerFake(picked).GetTransparentProxy();
                var manager = new BatchMatchManager(BatchOperationEnu.Overlay, null, dms);
                var vm = new BatchOutputFolderViewModel(true, manager, "Overlay", dms);

                vm.BrowseFolderCommand.Execute(null);
                Assert.Equal(picked.Path, vm.OutputFolderText);
                string typed = Path.Combine(Path.GetTempPath(), "overlay-output");
                vm.OutputFolderText = typed;

                Assert.True(vm.IsDMSFolderValid());
                Assert.Equal(typed, manager.OutputFolder);
                Assert.Null(manager.OutputDMSFolder);
            }
            finally
            {
                APreferences.Keg.OverlayPagesBatchOutputPath = outputBefore;
            }
        }

        private class Folder : ADMSFolder
        {
            public Folder(string pPath) : base(null, pPath) { }
            public override ADMSDocument CreateNewDocument(string pSourceFileName, bool pOverwrite, bool pShowErrorMsg, bool pHideProgress = false) { return null; }
            public override ADMSFolder CreateSubFolder(string pSubFolderName, bool pCreateOnServer) { return null; }
            public override ADMSDocument[] GetDMSDocuments(string pFilterByExt = null) { return null; }
            public override ADMSFolder[] GetDMSFolders() { return null; }
            public override bool FileExists(string pFileName) { return false; }
        }

        // The folder browser answers OK with its folder; a typed local path is no DMS folder.
        private class DMSManagerFake : RealProxy
        {
            private readonly ADMSFolder m_oPicked;

            public DMSManagerFake(ADMSFolder pPicked) : base(typeof(IWinDMSManager))
            {
                m_oPicked = pPicked;
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                object[] args = call.Args;
                if (call.MethodName == "SelectFolderDialog")
                {
                    args[args.Length - 1] = m_oPicked;
                    return new ReturnMessage(DialogResult.OK, args, args.Length, call.LogicalCallContext, call);
                }
                Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                object result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
