/*
 * Runs a single-instance, normally hidden form that listens on a TCP port and queues each incoming
 * connection as a client object. A half-second timer starts queued clients up to a
 * registry-configured limit and drops started clients once they report stopped. The port comes
 * from the registry when the form loads, and the server can be stopped and restarted from the
 * form. The process exits when a "shutdown.now" file appears in a temp subfolder, which ends the
 * message-pump loop in Main.
 */
namespace PortMonitor {
    using System;
    using System.IO;
    using System.Drawing;
    using Mirilix.Brewery;
    using Mirilix.Utilities;
    using Mirilix.Windows.Utilities.Server;
    using System.Threading;
    using System.Windows.Forms;
    using System.Collections;
    using Microsoft.Win32;
    using System.ComponentModel;

    public class Form1 : Form {
        /// <summary>
        /// Polled by the loop in Main; only ShutdownFileCreated clears it, and that ends the
        /// process.
        /// </summary>
        private static bool bIsAlive = true;
        private Server server;
        public static Lager logger;
        // the print job database log (DbLogging): off unless set
        public static bool useDbLogging;
        public static string dbAddress, dbName, dbUsername, dbPassword;
        /// <summary>
        /// clientArray holds connected clients waiting to start; removeArray holds started clients
        /// until they report stopped.
        /// </summary>
        private ArrayList clientArray, removeArray;
        private Button buttonDisconnect;
        private System.Windows.Forms.Timer timer;
        private GroupBox groupBox2;
        private Label label1;
        private Label label2;
        private TextBox textBoxLocalHostname;
        private TextBox textBoxLocalPort;
        private Container components = null;

        static Form1() {
            try {
                logger = new Lager();
                // If opening the log throws, logger stays null and only the message box reports
                // it.
                logger.Open("MivoZo-PortMonitor.log","MivoZo-PortMonitor",null);
            } catch(Exception exp) {
                MessageBox.Show(exp.ToString()+"\r\n"+exp.StackTrace,"Error creating error Logger.");
            }
        }
        public Form1() {
            try {
                InitializeComponent();
                clientArray = new ArrayList();
                removeArray = new ArrayList();
                // A Forms timer ticks on the UI thread, so timer_Tick runs only while messages are
                // pumped, either by Application.Run or by the DoEvents loop in Main.
                timer = new System.Windows.Forms.Timer();
                timer.Tick += new EventHandler(timer_Tick);
                timer.Interval = 500;
                timer.Start();
                Thread.CurrentThread.Name = "Main";
            } catch(Exception exp) {
                MessageBox.Show(exp.ToString()+"\r\n"+exp.StackTrace,"Error initalizing Form1.");
            }
        }
        protected override void Dispose(bool disposing) {
            if(disposing) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxLocalHostname = new System.Windows.Forms.TextBox();
            this.textBoxLocalPort = new System.Windows.Forms.TextBox();
            this.buttonDisconnect = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.textBoxLocalHostname);
            this.groupBox2.Controls.Add(this.textBoxLocalPort);
            this.groupBox2.Location = new System.Drawing.Point(8, 8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(216, 80);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Local";
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(144, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 23);
            this.label1.TabIndex = 8;
            this.label1.Text = "PORT";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(144, 23);
            this.label2.TabIndex = 7;
            this.label2.Text = "IP/HOSTNAME";
            // 
            // textBoxLocalHostname
            // 
            this.textBoxLocalHostname.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.textBoxLocalHostname.Location = new System.Drawing.Point(8, 48);
            this.textBoxLocalHostname.Name = "textBoxLocalHostname";
            this.textBoxLocalHostname.ReadOnly = true;
            this.textBoxLocalHostname.Size = new System.Drawing.Size(128, 20);
            this.textBoxLocalHostname.TabIndex = 6;
            this.textBoxLocalHostname.Text = "";
            // 
            // textBoxLocalPort
            // 
            this.textBoxLocalPort.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.textBoxLocalPort.Location = new System.Drawing.Point(144, 48);
            this.textBoxLocalPort.Name = "textBoxLocalPort";
            this.textBoxLocalPort.Size = new System.Drawing.Size(64, 20);
            this.textBoxLocalPort.TabIndex = 5;
            this.textBoxLocalPort.Text = "1234";
            this.textBoxLocalPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxLocalPort_KeyPress);
            // 
            // buttonDisconnect
            // 
            this.buttonDisconnect.Enabled = false;
            this.buttonDisconnect.Location = new System.Drawing.Point(152, 96);
            this.buttonDisconnect.Name = "buttonDisconnect";
            this.buttonDisconnect.TabIndex = 11;
            this.buttonDisconnect.Text = "Disconnect";
            this.buttonDisconnect.Click += new System.EventHandler(this.buttonDisconnect_Click);
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(232, 125);
            this.Controls.Add(this.buttonDisconnect);
            this.Controls.Add(this.groupBox2);
            this.Name = "Form1";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        private static void ShutdownFileCreated(object o, FileSystemEventArgs e) {
            // The watcher in Main already filters on this name, so this check repeats that filter.
            if(Path.GetFileName(e.Name) == "shutdown.now") {
                bIsAlive = false;
                // Clearing bIsAlive stops the hidden-mode loop; Application.Exit ends
                // Application.Run in "-v" mode.
                Application.Exit();
            }
        }
        /// <summary>
        /// The server's temporary folder, where the server's service drops "shutdown.now" to stop the monitor.
        /// </summary>
        private static string GetTempFolder() {
            string folder = Path.Combine(Path.GetTempPath(), "Mirilix Software");
            Directory.CreateDirectory(folder);
            return folder;
        }
        [STAThread]
        static void Main(string[] args) {
            try {
                bool createdNew = false;
                // The process must own this named mutex; a second copy finds it taken and exits
                // without showing its form.
                Mutex mutex = new Mutex(true, "MirilixPortMonitorForm1Mutex", out createdNew);
                if (!createdNew) {
                    MessageBox.Show("Mirilix Client Print Server already started.", "Failed to load Program");
                    return;
                }

                var watcher = new FileSystemWatcher(GetTempFolder(), "shutdown.now");
                watcher.Created += new FileSystemEventHandler(ShutdownFileCreated);

                // A leftover file is removed so the next drop is a fresh creation that the watcher
                // reports; otherwise the stop request could never arrive.
                if (File.Exists(GetTempFolder() + "\\shutdown.now")) {
                    try {
                        File.Delete(GetTempFolder() + "\\shutdown.now");
                    } catch (Exception) {
                        // ignored
                    }
                }
                watcher.EnableRaisingEvents = true;
                Form1 form = new Form1();

                for(int i=0;i<args.Length;i++) {
                    if(args[i] == "-v") {
                        // With "-v" the form is shown and runs a normal message loop.
                        Application.Run(form);
                        GC.KeepAlive(mutex);
                        return;
                    }
                }
                // Without "-v" the form still gets a window so its Load handler starts the server,
                // but it stays hidden.
                form.Show();
                form.Visible = false;
                while(bIsAlive) {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                // Keeps the mutex referenced until shutdown, so the garbage collector cannot
                // finalize it and release it while the program runs.
                GC.KeepAlive(mutex);
            } catch(Exception exp) {
                logger.Err("Main","Exception",exp);
            }
        }

        private void timer_Tick(object o,EventArgs e) {
            try {
                bool bws = removeArray.Count>0;
                for(int i=0;i<removeArray.Count;i++) {
                    Client client = (Client)removeArray[i];
                    if(client.IsStopped()) {
                        // The decrement keeps the index on the element that shifted into the
                        // removed slot.
                        removeArray.RemoveAt(i--);
                    }
                }
                // A forced collection runs only on the tick where the last running client is
                // removed.
                if(bws && removeArray.Count==0) {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                if(clientArray.Count>0) {
                    int maxHelpers = 10;
                    using(RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Server\\", false)) {
                        if(key != null) {
                            // The cast throws if the stored value is not an integer, and the catch
                            // below then skips this tick.
                            maxHelpers = (int) key.GetValue("maxHelpers", 10);
                        }
                        if(maxHelpers < 1) {
                            maxHelpers = 1;
                        }
                    }

                    // For example, with maxHelpers 10, 7 running and 5 queued, three clients start
                    // and two wait for later ticks.
                    while(removeArray.Count<maxHelpers && clientArray.Count>0) {
                        Client client=(Client) clientArray[0];
                        client.Start();
                        removeArray.Add(client);
                        clientArray.RemoveAt(0);
                    }
                }
            } catch(Exception exp) {
                logger.Err("Form1.timer_Tick","exception",exp);
            }
        }

        private void Form1_Load(object o, EventArgs e) {
            try {
                textBoxLocalHostname.Text=System.Net.Dns.GetHostName();
                textBoxLocalPort.Text="1234";
                RegistryKey key=Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Brewery\\V45\\MivoZo", false);
                if(key!=null) {
                    object value=key.GetValue("portNumber","1234");
                    key.Close();
                    // The cast throws if the stored value is not a string, and the server then
                    // does not start.
                    textBoxLocalPort.Text=(string)value;
                }
                StartServer(textBoxLocalPort.Text);
            } catch(Exception exp) {
                logger.Err("Form1_Load","Exception",exp);
            }
        }
        private void textBoxLocalPort_KeyPress(object o, KeyPressEventArgs e) {
            try {
                // Enter restarts the server only while the port box is editable, which is only
                // before a successful start or after Disconnect.
                if(e.KeyChar=='\r' && !textBoxLocalPort.ReadOnly) {
                    StartServer(textBoxLocalPort.Text);
                }
            } catch(Exception exp) {
                logger.Err("textBoxLocalPort_KeyPress","Exception",exp);
            }
        }

        private void StartServer(string portNumber) {
            try {
                // A non-numeric port throws here and is logged, leaving the box editable so
                // another value can be entered.
                int port=int.Parse(portNumber);
                server=new Server(port);
                server.Connect+=new NetworkEventHandler(server_Connect);
                server.Start();
                // These two lines are reached only after Start returns without throwing.
                textBoxLocalPort.ReadOnly=true;
                buttonDisconnect.Enabled=true;
            } catch(Exception exp) {
                logger.Err("StartServer","Exception",exp);
            }
        }
        private void server_Connect(object o,NetworkConnectionEventArgs e) {
            try {
                Client client=new DisplayClient(e.Client);
                // Connected clients are only queued here; timer_Tick starts them.
                clientArray.Add(client);
            } catch(Exception exp) {
                logger.Err("server_Connect","Exception",exp);
            }
        }
        private void buttonDisconnect_Click(object o, EventArgs e) {
            try {
                if(server!=null) {
                    // Stops listening only; clients already queued or running stay in their lists.
                    server.Stop();
                    server=null;
                    textBoxLocalPort.ReadOnly=false;
                    buttonDisconnect.Enabled=false;
                }
            } catch(Exception exp) {
                logger.Err("buttonDisconnect_Click","Exception",exp);
            }
        }
    }
}
