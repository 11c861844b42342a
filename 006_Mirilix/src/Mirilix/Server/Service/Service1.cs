using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

using Microsoft.Win32;

using Mirilix.Hydra.Server;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace Mirilix.Server.Service
{
  public class Service1 : System.ServiceProcess.ServiceBase
  {
    private System.Diagnostics.EventLog eventLog;
    private System.ComponentModel.Container components = null;

    public Service1()
    {
      InitializeComponent();

    }

    // The main entry point for the process
    static void Main()
    {
      System.ServiceProcess.ServiceBase[] servicesToRun = new 
        System.ServiceProcess.ServiceBase[] { new Service1() };

      Run(servicesToRun);
    }

    // Windows Designer generated code
    // We need to make sure the EventSource and EventLog names are the same for the
    // Windows EventViewer to display our events properly
    private void InitializeComponent()
    {
      eventLog = new System.Diagnostics.EventLog();
      ((System.ComponentModel.ISupportInitialize)(this.eventLog)).BeginInit();
      eventLog.Log = "Application";
      eventLog.Source = "Mirilix Service";

      // 
      // Service1
      // 
      this.ServiceName = "Service1";
      ((System.ComponentModel.ISupportInitialize)(this.eventLog)).EndInit();

    }

    // The Dispose method is used to clean up the component list.
    protected override void Dispose( bool disposing )
    {
      if( disposing ) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
	  
    // Handle the OnStart call - any initialisation that must occur can happen here
    protected override void OnStart(string[] args)
    {
      try
      {

        // Without this key no helpers are launched, and the service keeps running.
        using (RegistryKey keyServiceCheck = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\Server", false))
        {
          if (keyServiceCheck == null)
          {
            eventLog.WriteEntry(@"Could not open key HKLM\Software\Mirilix Software\Server", EventLogEntryType.Error);
            return;
          }

          // Helpers are read from serviceHelperApplication0 up to serviceHelperApplication9; the
          // first missing value ends the list, so a gap hides every later entry.
          for (int d = 0; d < 10; d++)
          {
            string applicationKey = "serviceHelperApplication" + d.ToString();

            string exe = (string)keyServiceCheck.GetValue(applicationKey);
            if (null == exe)
                break;

            // Process.Start can return null when no new process is started; that is only logged for
            // entries after the first, so entry 0 never logs a failure.
            if (null == Process.Start(exe) && d != 0)
            {
              eventLog.WriteEntry("Server Process Failed to start", EventLogEntryType.Error);
            }
          }
        }
      }
      catch (Exception e)
      {
        // If the event log itself throws, the error goes to a file relative to the working
        // directory, which for a service may not be the install folder.
        try
        {
          // Attempt to log exception
          eventLog.WriteEntry("OnStart threw exception :\n" + e.ToString(), EventLogEntryType.Error);
        }
        catch
        {
          // Failing that, write it to a log file in the working directory
          StreamWriter writer = new StreamWriter(File.Create("MirilixService.log"));
          writer.WriteLine(e.ToString());
          writer.Close();
        }

      }
    }
 
    protected override void OnStop()
    {
      try
      {
        // The flag file is written under the service account's temp folder, so a watching process
        // must look in that same folder; an unset temp variable gives a path from the drive root.
        string file = Environment.GetEnvironmentVariable("temp") + @"\Mirilix Software\shutdown.now";
        FileStream fs = File.Create(file);
        if (null != fs)
        {
          fs.WriteByte(0);
          fs.Close();
        }
      }
      catch (Exception e)
      {
          eventLog.WriteEntry("OnStop threw exception :\n" + e.ToString(), EventLogEntryType.Error);
      }

      // Runs even when the flag file could not be written, so the remote Stop request is still
      // sent.
      try
      {
        IpcChannel channel = new IpcChannel("MirilixServerClient");
        ChannelServices.RegisterChannel(channel, false);

        //Get a reference to the server object to remote call through..
        MirilixServer bbServer = 
          (MirilixServer)Activator.GetObject(typeof(MirilixServer),"ipc://MirilixServerServer/MirilixServer");

        if (null != bbServer)
          bbServer.Stop();

        // Skipped if Stop throws, which leaves the channel registered for the rest of the process.
        ChannelServices.UnregisterChannel(channel);
      }
      catch
      {
        //Suppress the exception, when a channel to the server can't be formed.
      }
    }
  }
}
