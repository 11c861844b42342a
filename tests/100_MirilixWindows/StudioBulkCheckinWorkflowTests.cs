extern alias revu100;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using DradeZa;
using Xunit;
using IRevuIntegrationService = revu100::Mirilix.Windows.Tabs.Studio.Services.Abstractions.IRevuIntegrationService;
using RevuStudioManager = revu100::Mirilix.Windows.Tabs.Studio.StudioManager;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The collaboration tab's bulk check-in (Workflows.BulkCheckinWorkflow).
    /// </summary>
    public class StudioBulkCheckinWorkflowTests
    {
        /// <summary>
        /// An open document that could not be saved stops the check-in before anything is
        /// uploaded, as the single-file check-in does.
        /// </summary>
        [Fact]
        public void A_failed_save_of_the_open_documents_stops_the_check_in()
        {
            Type type = typeof(RevuStudioManager).Assembly.GetType("Mirilix.Windows.Tabs.Studio.Workflows.BulkCheckinWorkflow", true);
            object workflow = FormatterServices.GetUninitializedObject(type);
            type.GetProperty("RevuIntegrationService").SetValue(workflow, new SaveFails().GetTransparentProxy());

            Assert.Throws<OperationCanceledException>(() => Internals.Call(workflow, "AutoSave", new List<Document>()));
        }

        // Stands for the program's integration: every save fails, nothing else is answered.
        private class SaveFails : RealProxy
        {
            public SaveFails() : base(typeof(IRevuIntegrationService)) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                object result = call.MethodName == "AutoSave" ? (object)false : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
