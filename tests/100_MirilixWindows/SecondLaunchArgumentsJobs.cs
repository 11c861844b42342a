extern alias revu100;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization;
using Xunit;
using FormRedline = revu100::Mirilix.Redline.FormRedline;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The first instance serves the argument channel as its main window's constructor sets it up;
    /// a second launch (another application domain, with channels of its own) connects and passes
    /// its command line as RevuApplication's argument client does, and the window keeps it until it
    /// handles command lines. FormRedline's constructor stops under Mono in FormCustomFrame's
    /// (dwmapi's DwmIsCompositionEnabled), so the window is taken with the fields its constructor
    /// sets before it serves the channel.
    /// </summary>
    public class SecondLaunchArgumentsJobs
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void A_second_launchs_command_line_reaches_the_first_instances_window()
        {
            var form = (FormRedline)FormatterServices.GetUninitializedObject(typeof(FormRedline));
            GC.SuppressFinalize(form);
            var pending = new List<string[]>();
            typeof(FormRedline).GetField("m_oPendingCommandLines", Private).SetValue(form, pending);
            typeof(FormRedline).GetMethod("SetupRemoteArguments", Private).Invoke(form, null);
            IChannel server = ChannelServices.GetChannel("ipc");
            try
            {
                AppDomain secondLaunch = AppDomain.CreateDomain("second launch", null, AppDomain.CurrentDomain.SetupInformation);
                secondLaunch.SetData("args", new[] { "Revu.exe", "/s", "/tmp/plan.pdf" });
                secondLaunch.DoCallBack(PassArguments);
                AppDomain.Unload(secondLaunch);

                Assert.Equal(new[] { "Revu.exe", "/s", "/tmp/plan.pdf" }, Assert.Single(pending));
            }
            finally
            {
                RemotingServices.Disconnect((MarshalByRefObject)typeof(FormRedline).GetField("m_oRemoteArguments", Private).GetValue(form));
                ChannelServices.UnregisterChannel(server);
            }
        }

        // RevuApplication.CreateArgumentsClient's connection, with the launch's command line.
        private static void PassArguments()
        {
            IpcChannel clientChannel = new IpcChannel("RevuArgumentsClient_" + Environment.UserName);
            ChannelServices.RegisterChannel(clientChannel, false);
            string url = "ipc://RevuArgumentServer_" + Environment.UserName + "/RevuRemoteArguments";
            RemoteArguments remoteArguments = (RemoteArguments)Activator.GetObject(typeof(RemoteArguments), url);
            remoteArguments.PassArguments((string[])AppDomain.CurrentDomain.GetData("args"));
            ChannelServices.UnregisterChannel(clientChannel);
        }
    }
}
