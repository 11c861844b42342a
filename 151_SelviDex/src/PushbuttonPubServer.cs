using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Threading;
using Mirilix.Core.Utilities.Dependencies;
using Microsoft.Win32;

namespace SelviDex
{

    public interface IPushbuttonPubServer
    {
        void SharePub(PushbuttonPub remotePub, string appName);
    }

    public class PushbuttonPubServer : MarshalByRefObject
    {
        static object m_oLock = new object();
        const string KEY_PORT = "pbPubServerPort";
        private const string CLASSNAME = "PushbuttonPubServer";

        static System.Collections.Hashtable m_oRemoteHash = new System.Collections.Hashtable();

        public static  PushbuttonPub PbPub(string appName)
        {
            if (m_oRemoteHash[appName] == null)
            {
                lock (m_oLock)
                {
                    while (m_oRemoteHash[appName] == null)
                    {
                        //To prevent deadlock, wait for 1 minute,
                        //if getting remote pub give up; might be broadcast for some other plugin.
                        if (!Monitor.Wait(m_oLock, 60000))
                        {
                            break;
                        }
                    }//Monitor one app at a time so the locked multiThreadData only provides synchonization for the current app
                }
            }
            return m_oRemoteHash[appName] as PushbuttonPub;
        }

        public void SharePub(PushbuttonPub pRemotePub, string appName)
        {
            lock (m_oLock)
            {
                m_oRemoteHash[appName] = pRemotePub;
                Monitor.PulseAll(m_oLock);
            }
        }

        public static void CreateServer(string appName)
        {
            //See  http://www.codeguru.com/cpp/net/remoting/article.php/c11555
            try
            {
                HttpChannel httpChannel = null;
                BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                System.Collections.Hashtable dict = new System.Collections.Hashtable();
                dict.Add("port", 0); // use any available port on the machine
                dict.Add("bindTo", "127.0.0.1"); // only processes on this machine share the pub
                try
                {
                    httpChannel = new HttpChannel(dict, clientProvider, serverProvider);
                    ChannelServices.RegisterChannel(httpChannel, false);
                }
                catch (Exception e)
                {
                    PushbuttonPub.log.Err(CLASSNAME, "CreateServer", e);
                    if (httpChannel == null)
                        return;
                    // A channel of that name is already registered (an earlier call in this
                    // process): the new one stops listening and the registered one is published.
                    httpChannel.StopListening(null);
                    httpChannel = ChannelServices.GetChannel(httpChannel.ChannelName) as HttpChannel;
                    if (httpChannel == null)
                        return;
                }

                RemotingConfiguration.RegisterWellKnownServiceType
                    (typeof(PushbuttonPubServer), "PushbuttonPubServer", WellKnownObjectMode.Singleton);
                //get the port number after registration because when the port is dynamic the number is generated upon registration
                string uri = ((ChannelDataStore)httpChannel.ChannelData).ChannelUris[0];
                var regKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins");
                regKey.SetValue(KEY_PORT + appName, uri);
                regKey.Close();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(CLASSNAME, "CreateServer", e);
            }
        }

        public static void BroadcastPub(PushbuttonPub pPub, IPushbuttonPubServer pPubServer = null)
        {
            try
            {
                string appName = pPub.Plugin.GlobalConversionSettings.AppName;
                var regKey = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins",true);
                if (regKey == null)
                {
                    PushbuttonPub.log.Log("PushbuttonPubServer.BroadcastPub", "Remoting Failed, cannot locate server port in registry.");
                    return;
                }
                string srverPort = (string)regKey.GetValue(KEY_PORT + appName);
                if (srverPort == null || srverPort.Length == 0)
                {
                    //This prevents the sta client side remoting error (WSAENOTSOCK) for apps with multiple pbpub children (like Maya/Max)
                    PushbuttonPub.log.Log("PushbuttonPubServer.BroadcastPub", "No Remoting.");
                    regKey.Close();
                    return;
                }
                //Remove registry entry so no more messing messages would be sent to this app.
                regKey.DeleteValue(KEY_PORT + appName, false);
                regKey.Close();
                IChannel httpChannel;

                BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                System.Collections.Hashtable dict = new System.Collections.Hashtable();
                dict.Add("port", 0); // use any available port on the machine
                dict.Add("bindTo", "127.0.0.1"); // only processes on this machine share the pub
                httpChannel = new HttpChannel(dict, clientProvider, serverProvider);
                try
                {
                    ChannelServices.RegisterChannel(httpChannel, false);
                }
                catch (RemotingException)
                {
                    //Probably means that the channel is already registered.
                    ((HttpChannel)httpChannel).StopListening(null);
                }

                if (pPubServer == null)
                {
                    PushbuttonPubServer obj = (PushbuttonPubServer)Activator.GetObject(typeof(PushbuttonPubServer), srverPort + "/PushbuttonPubServer");
                    obj.SharePub(pPub, appName);
                }
                else
                {
                    pPubServer.SharePub(pPub, appName);
                }
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("PushbuttonPubServer.BroadcastPub", null, e);
            }
        }
    }
}
