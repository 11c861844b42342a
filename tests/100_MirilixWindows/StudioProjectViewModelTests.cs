extern alias revu100;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Studio.Client;
using revu100::Mirilix.Windows.Tabs.Studio.Models;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The project tree's view model (Models.ProjectViewModel): a refresh of one folder asks the
    // project context to force that folder's contents without going into its subfolders.
    public class StudioProjectViewModelTests
    {
        [Fact]
        public void A_folder_refresh_is_forced_and_stays_in_that_folder()
        {
            var context = new Recorder(typeof(IProjectContext));
            var folder = (IStudioProjectFolder)new Recorder(typeof(IStudioProjectFolder)).GetTransparentProxy();
            var model = new ProjectViewModel((IProjectContext)context.GetTransparentProxy());

            model.RefreshFolderContents(folder);

            var call = Assert.Single(context.Calls);
            Assert.Equal("RefreshFolderContents", call.MethodName);
            Assert.Same(folder, call.Args[0]);
            Assert.Equal(true, call.Args[1]);
            Assert.Equal(false, call.Args[2]);
        }

        // Records the calls made on the interface it stands for and answers each with the
        // default value of its return type.
        private class Recorder : RealProxy
        {
            public readonly List<IMethodCallMessage> Calls = new List<IMethodCallMessage>();

            public Recorder(Type pType) : base(pType) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                Calls.Add(call);
                Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                object result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
