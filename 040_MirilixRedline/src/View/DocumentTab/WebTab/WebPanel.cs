/*
 * Hosts an embedded web browser inside a document tab and decides, for each navigation, whether a
 * URL stays in the browser, opens a new tab, or goes to the application's document opener.
 * Navigations, popup requests and finished pages whose URL looks like a PDF (or ends in .bfx or
 * .bax) are cancelled and sent through the nested static download helper. That helper fetches
 * remote files into the document temp folder behind a modal progress dialog and then opens them.
 * The context menu is rebuilt each time it opens, based on what is under the pointer. Several menu
 * actions load a target into one hidden browser shared by all panels, and that browser's Tag
 * chooses what runs when the page finishes. Most handlers go through m_oRedline, which only
 * SetRedline assigns, so SetRedline must be called before browser events arrive.
 */
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.View.DocumentTab.WebTab;
using Mirilix.Utilities;
using DradeZa;
using DradeZa.Util;
using Mirilix.Redline.CreatePDF;
using Mirilix.Redline.Popup;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Redline.View.NavBar;
using Mirilix.Redline.DocumentManager.Command;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;
using Timer = System.Windows.Forms.Timer;

namespace Mirilix.Redline.View.DocumentTab.WebTab
{
	[ComVisible(true)]
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class WebPanel : UserControl, IRedlineControl
	{
		/// <summary>
		/// Download state kept in static fields, so it describes one download at a time across all
		/// panels. SetParams must run before GetOnlinePDF2. Cancellation and failure are signalled
		/// through the panel-wide s_bDownloadPDFFileCancel flag, not through return values of the
		/// callbacks.
		/// </summary>
		private static class DownloadPDFFileClass
		{
			/// <summary>
			/// Lets DownloadPDF call itself again on the UI thread through Control.Invoke and get
			/// its bool result back.
			/// </summary>
			private delegate bool DownloadProgressDelegate();
			/// <summary>
			/// Set only by the first SetParams call; later calls keep the window stored first.
			/// </summary>
			private static Redline m_oRedline;
			private static string m_Target;
			private static bool m_FromStartPage;
			private static DialogProgress m_DialogProgress;
			private static string Filename;
			/// <summary>
			/// Percentage shown in the dialog. CheckProgress raises it, and it is passed to the
			/// dialog divided by 100.
			/// </summary>
			private static float m_Progress;
			private static string TempPath;
			/// <summary>
			/// Zero means the length is unknown. ReadOnlineFileToBytes sets it only when the server
			/// reports a positive length.
			/// </summary>
			private static long m_ContentLength;
			private static long m_ReadBytes;
			/// <summary>
			/// Stores the target and the start-page flag for the next GetOnlinePDF2 call. The
			/// window reference is only filled when it is still null.
			/// </summary>
			public static void SetParams(Redline pRedline, string pTarget, bool pFromStartPage)
			{
				if (m_oRedline == null)
				{
					m_oRedline = pRedline;
				}
				DownloadPDFFileClass.m_Target = pTarget;
				DownloadPDFFileClass.m_FromStartPage = pFromStartPage;
			}
			public static void GetOnlinePDF2()
			{
				try
				{
					if (!DownloadPDFFileClass.m_Target.EndsWith("pdf") && DownloadPDFFileClass.m_Target.Contains("pdf?"))
					{
						DownloadPDFFileClass.m_Target = DownloadPDFFileClass.m_Target.Substring(0, DownloadPDFFileClass.m_Target.IndexOf("pdf?") + 3);
					}
					string file;
					// URLs are downloaded to a temp file first. Any other target is passed on as a
					// local path.
					if (WebUtil.IsUrl(DownloadPDFFileClass.m_Target))
					{
						try
						{
							new Uri(DownloadPDFFileClass.m_Target);
						}
						catch (Exception)
						{
							DownloadPDFFileClass.m_Target = DownloadPDFFileClass.m_Target.Insert(0, "http://");
						}
						// Encoded spaces are turned back into spaces, so the file name that
						// Path.GetFileName takes from the target contains real spaces.
						if (DownloadPDFFileClass.m_Target.Contains("%20"))
						{
							DownloadPDFFileClass.m_Target = DownloadPDFFileClass.m_Target.Replace("%20", " ");
						}
						// False means the user cancelled or the download failed, and then nothing
						// is opened.
						if (!DownloadPDFFileClass.DownloadPDF())
						{
							return;
						}
						file = DownloadPDFFileClass.Filename;
					}
					else
					{
						file = DownloadPDFFileClass.m_Target;
					}
					WebPanel.PrepareOpenOrCreateFile(DownloadPDFFileClass.m_oRedline, file);
					// After the file is opened, and only when it did not come from the start page
					// and the preference is on, the nav bar is switched if the active tab is no
					// longer a web tab.
					if (!DownloadPDFFileClass.m_FromStartPage && PreferenceKeg.WebOpenPDFSplitView)
					{
						WebDocumentTab webTab = DownloadPDFFileClass.m_oRedline.ActiveViewManager.ActiveTab as WebDocumentTab;
						if (webTab == null)
						{
							DownloadPDFFileClass.m_oRedline.ActiveViewManager.DocumentNavBar.Switch();
						}
					}
				}
				catch (Exception error)
				{
					// Any error is reported and swallowed, so callers get no sign that the open
					// failed.
					PDFUtil.Report.Err(error);
				}
			}
			/// <summary>
			/// Must run on the UI thread. It clears the shared cancel flag, builds a new progress
			/// dialog that cannot be aborted, hooks the three callbacks and blocks in ShowDialog.
			/// It returns true unless the flag was raised by Cancel, by a failed read or by a
			/// failed write.
			/// </summary>
			private static bool DownloadPDF()
			{
				if (!DownloadPDFFileClass.m_oRedline.InvokeRequired)
				{
					WebPanel.s_bDownloadPDFFileCancel = false;
					DownloadPDFFileClass.TempPath = DownloadPDFFileClass.m_oRedline.Documents.TempPath;
					DownloadPDFFileClass.m_DialogProgress = new DialogProgress();
					DownloadPDFFileClass.m_DialogProgress.Abortable = false;
					DownloadPDFFileClass.m_DialogProgress.OnProgressProcess += new DialogProgress.ProgressProcess(DownloadPDFFileClass.OnProgressProcess);
					DownloadPDFFileClass.m_DialogProgress.OnProgressCancel += new DialogProgress.ProgressProcess(DownloadPDFFileClass.OnProgressCancel);
					DownloadPDFFileClass.m_DialogProgress.OnProgressClose += new DialogProgress.ProgressProcess(DownloadPDFFileClass.OnProgressClose);
					DownloadPDFFileClass.m_DialogProgress.Message = "Downloading " + Path.GetFileName(DownloadPDFFileClass.m_Target);
					DownloadPDFFileClass.m_DialogProgress.Text = "Remote File Download";
					// The URL is passed through Tag, and OnProgressProcess reads it back from
					// there.
					DownloadPDFFileClass.m_DialogProgress.Tag = DownloadPDFFileClass.m_Target;
					DownloadPDFFileClass.m_DialogProgress.ShowDialog(DownloadPDFFileClass.m_oRedline);
					if (DownloadPDFFileClass.m_DialogProgress != null)
					{
						DownloadPDFFileClass.m_DialogProgress.Dispose();
					}
					return !WebPanel.s_bDownloadPDFFileCancel;
				}
				// When called from a worker thread, it runs itself again through Invoke and
				// unboxes the bool result.
				return (bool)DownloadPDFFileClass.m_oRedline.Invoke(new WebPanel.DownloadPDFFileClass.DownloadProgressDelegate(DownloadPDFFileClass.DownloadPDF));
			}
			/// <summary>
			/// The dialog's process callback. It resets the counters so CheckProgress starts from
			/// zero, downloads the URL stored in Tag and writes it into the temp folder. On failure
			/// it raises the shared flag so DownloadPDF returns false.
			/// </summary>
			private static void OnProgressProcess()
			{
				DownloadPDFFileClass.m_Progress = 0f;
				DownloadPDFFileClass.m_ContentLength = 0L;
				DownloadPDFFileClass.m_ReadBytes = 0L;
				string pB_URL = (string)DownloadPDFFileClass.m_DialogProgress.Tag;
				// For one host whose links carry the target after an encoded marker, everything
				// before the marker is dropped and the marker becomes a scheme prefix.
				if (pB_URL.StartsWith("http://products.construction.com") && pB_URL.Contains("http%3b"))
				{
					pB_URL = pB_URL.Substring(pB_URL.IndexOf("http%3b")).Replace("http%3b", "http:/");
				}
				// Returns null when the read fails or when the cancel flag is raised partway
				// through.
				byte[] array = WebPanel.ReadOnlineFileToBytes(pB_URL);
				if (!WebPanel.s_bDownloadPDFFileCancel)
				{
					if (array != null)
					{
						// The file takes the last path segment of the URL as its name, so a second
						// download with the same name overwrites the first.
						DownloadPDFFileClass.Filename = Path.Combine(DownloadPDFFileClass.TempPath, Path.GetFileName(pB_URL));
						try
						{
							File.WriteAllBytes(DownloadPDFFileClass.Filename, array);
						}
						catch (Exception error)
						{
							PDFUtil.Report.Err(error);
							WebPanel.s_bDownloadPDFFileCancel = true;
						}
						return;
					}
					// A null result without a cancel still counts as failure, so DownloadPDF
					// reports false.
					WebPanel.s_bDownloadPDFFileCancel = true;
				}
			}
			/// <summary>
			/// Called on a thread-pool timer thread during a download. With a known length,
			/// progress is bytes read divided by length; for example 525,000 of 2,100,000 bytes
			/// gives 25, and the value never moves backwards. Without a length it creeps up by 1
			/// per tick.
			/// </summary>
			internal static void CheckProgress(object _obj)
			{
				if (DownloadPDFFileClass.m_Progress <= 100f)
				{
					if (DownloadPDFFileClass.m_ContentLength > 0L)
					{
						float percent = (float)DownloadPDFFileClass.m_ReadBytes / (float)DownloadPDFFileClass.m_ContentLength * 100f;
						if (percent > DownloadPDFFileClass.m_Progress)
						{
							DownloadPDFFileClass.m_Progress = percent;
						}
					}
					else
					{
						// With an unknown length, ticks every 250 ms reach 10 after 2.5 seconds.
						// Once the value passes 100 it stops growing.
						DownloadPDFFileClass.m_Progress += 1f;
					}
				}
				// The dialog takes a fraction, so 25 percent is passed as 0.25.
				DownloadPDFFileClass.m_DialogProgress.Progress = DownloadPDFFileClass.m_Progress / 100f;
			}
			/// <summary>
			/// Removes the three handlers that DownloadPDF added, because each download builds and
			/// hooks a new dialog.
			/// </summary>
			private static void OnProgressClose()
			{
				DownloadPDFFileClass.m_DialogProgress.OnProgressProcess -= new DialogProgress.ProgressProcess(DownloadPDFFileClass.OnProgressProcess);
				DownloadPDFFileClass.m_DialogProgress.OnProgressCancel -= new DialogProgress.ProgressProcess(DownloadPDFFileClass.OnProgressCancel);
				DownloadPDFFileClass.m_DialogProgress.OnProgressClose -= new DialogProgress.ProgressProcess(DownloadPDFFileClass.OnProgressClose);
			}
			/// <summary>
			/// Raises the shared flag. The read loop in ReadOnlineFileToBytes checks it before each
			/// chunk.
			/// </summary>
			private static void OnProgressCancel()
			{
				WebPanel.s_bDownloadPDFFileCancel = true;
			}
			internal static void SetContentLength(long contentLength)
			{
				DownloadPDFFileClass.m_ContentLength = contentLength;
			}
			internal static void SetReadBytes(long pReadBytes)
			{
				DownloadPDFFileClass.m_ReadBytes = pReadBytes;
			}
		}
		/// <summary>
		/// Used to marshal the two-argument PrepareOpenOrCreateFile onto the UI thread.
		/// </summary>
		protected delegate void PrepareOpenCreateDelegate(Redline pRedline, string pFile);
		private IContainer components;
		protected WebBrowserEx webBrowser;
		private ToolStripMenuItem backToolStripMenuItem;
		private ToolStripMenuItem forwardToolStripMenuItem;
		private ToolStripMenuItem openInNewTabToolStripMenuItem;
		private ToolStripMenuItem openInExternalWindowToolStripMenuItem;
		private ToolStripMenuItem printTargetToolStripMenuItem;
		private ToolStripMenuItem savePictureAsToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem copyTextToolStripMenuItem;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripMenuItem addToFavoritesToolStripMenuItem;
		private ToolStripMenuItem viewSourceToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripMenuItem printToolStripMenuItem;
		private ToolStripMenuItem printPreviewToolStripMenuItem;
		private ToolStripMenuItem refreshToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripMenuItem propertiesToolStripMenuItem;
		protected ContextMenuStrip contextMenuStripWeb;
		/// <summary>
		/// Opens a 3-second window after a DragEnter on the main window. During it, a file:
		/// navigation is treated as a dropped document.
		/// </summary>
		protected Timer timerDrag;
		/// <summary>
		/// Opens a 500 ms window during which a repeated popup request for the same URL is ignored.
		/// </summary>
		protected Timer timerPopups;
		/// <summary>
		/// Delays the automatic GoBack that CheckAutoBack arms by 2 seconds.
		/// </summary>
		protected Timer timerAutoBack;
		private ToolStripMenuItem selectAllToolStripMenuItem;
		private ToolStripMenuItem copyImageToolStripMenuItem;
		/// <summary>
		/// Assigned only in SetRedline. Almost every handler dereferences it.
		/// </summary>
		protected Redline m_oRedline;
		protected bool m_bBrowserDisposed;
		/// <summary>
		/// Set as a side effect of IsSavePictureAs and cleared each time the context menu opens. It
		/// decides whether the picture items are shown for a link.
		/// </summary>
		private bool m_bPictureOnPage;
		private bool m_bDragged;
		private bool m_bDraggedPopups;
		/// <summary>
		/// Last popup URL opened, compared against the next request to drop duplicates.
		/// </summary>
		private string m_sPopupURL;
		/// <summary>
		/// Together with the href and list group below, this holds a favorite that SetFavorite
		/// queues. The next DocumentCompleted adds it and then clears the flag.
		/// </summary>
		private bool m_bFavorite;
		/// <summary>
		/// Src attribute of the element under the last mouse-down in the page. It is null when that
		/// lookup threw.
		/// </summary>
		private string m_sSrcAttribute;
		private string m_sFavoriteHref;
		private ListViewItem m_oListViewGroup;
		/// <summary>
		/// Time and keys of the last key press handled, used to drop repeats within 750 ms.
		/// </summary>
		private DateTime m_oLastKeyPress;
		private Keys m_oLastKeys;
		private ADocumentTab m_oParentTab;
		/// <summary>
		/// Hidden browser shared by every panel. Its Tag picks the action taken when it finishes
		/// loading: 0 does nothing, 1 to 4 are set by the menu handlers.
		/// </summary>
		protected static WebBrowserEx webBrowserTemp;
		/// <summary>
		/// Shared cancel and failure flag for the current download. DownloadPDF resets it at the
		/// start.
		/// </summary>
		private static bool s_bDownloadPDFFileCancel;
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// The built-in browser menu is turned off so contextMenuStripWeb shows instead. The three
		/// timer intervals (3000, 500 and 2000 ms) set here define the drag, popup and auto-back
		/// windows the handlers rely on.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WebPanel));
			this.contextMenuStripWeb = new ContextMenuStrip(this.components);
			this.backToolStripMenuItem = new ToolStripMenuItem();
			this.forwardToolStripMenuItem = new ToolStripMenuItem();
			this.openInNewTabToolStripMenuItem = new ToolStripMenuItem();
			this.openInExternalWindowToolStripMenuItem = new ToolStripMenuItem();
			this.printTargetToolStripMenuItem = new ToolStripMenuItem();
			this.savePictureAsToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.copyTextToolStripMenuItem = new ToolStripMenuItem();
			this.copyToolStripMenuItem = new ToolStripMenuItem();
			this.copyImageToolStripMenuItem = new ToolStripMenuItem();
			this.selectAllToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator4 = new ToolStripSeparator();
			this.addToFavoritesToolStripMenuItem = new ToolStripMenuItem();
			this.viewSourceToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator5 = new ToolStripSeparator();
			this.printToolStripMenuItem = new ToolStripMenuItem();
			this.printPreviewToolStripMenuItem = new ToolStripMenuItem();
			this.refreshToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator6 = new ToolStripSeparator();
			this.propertiesToolStripMenuItem = new ToolStripMenuItem();
			this.timerDrag = new Timer(this.components);
			this.timerPopups = new Timer(this.components);
			this.webBrowser = new WebBrowserEx();
			this.timerAutoBack = new Timer(this.components);
			this.contextMenuStripWeb.SuspendLayout();
			this.SuspendLayout();
			this.contextMenuStripWeb.ImageScalingSize = new Size(20, 20);
			this.contextMenuStripWeb.Items.AddRange(new ToolStripItem[]
			{
				this.backToolStripMenuItem,
				this.forwardToolStripMenuItem,
				this.openInNewTabToolStripMenuItem,
				this.openInExternalWindowToolStripMenuItem,
				this.printTargetToolStripMenuItem,
				this.savePictureAsToolStripMenuItem,
				this.toolStripSeparator3,
				this.copyTextToolStripMenuItem,
				this.copyToolStripMenuItem,
				this.copyImageToolStripMenuItem,
				this.selectAllToolStripMenuItem,
				this.toolStripSeparator4,
				this.addToFavoritesToolStripMenuItem,
				this.viewSourceToolStripMenuItem,
				this.toolStripSeparator5,
				this.printToolStripMenuItem,
				this.printPreviewToolStripMenuItem,
				this.refreshToolStripMenuItem,
				this.toolStripSeparator6,
				this.propertiesToolStripMenuItem
			});
			this.contextMenuStripWeb.Name = "contextMenuStripWeb";
			resources.ApplyResources(this.contextMenuStripWeb, "contextMenuStripWeb");
			this.contextMenuStripWeb.Opening += new CancelEventHandler(this.contextMenuStripWeb_Opening);
			this.backToolStripMenuItem.Image = Properties.Resources.GetBackButtonBMP();
			this.backToolStripMenuItem.Name = "backToolStripMenuItem";
			resources.ApplyResources(this.backToolStripMenuItem, "backToolStripMenuItem");
			this.backToolStripMenuItem.Click += new EventHandler(this.backToolStripMenuItem_Click);
			this.forwardToolStripMenuItem.Image = Properties.Resources.GetForwardButtonBMP();
			this.forwardToolStripMenuItem.Name = "forwardToolStripMenuItem";
			resources.ApplyResources(this.forwardToolStripMenuItem, "forwardToolStripMenuItem");
			this.forwardToolStripMenuItem.Click += new EventHandler(this.forwardToolStripMenuItem_Click);
			this.openInNewTabToolStripMenuItem.Name = "openInNewTabToolStripMenuItem";
			resources.ApplyResources(this.openInNewTabToolStripMenuItem, "openInNewTabToolStripMenuItem");
			this.openInNewTabToolStripMenuItem.Click += new EventHandler(this.openInNewTabToolStripMenuItem_Click);
			this.openInExternalWindowToolStripMenuItem.Name = "openInExternalWindowToolStripMenuItem";
			resources.ApplyResources(this.openInExternalWindowToolStripMenuItem, "openInExternalWindowToolStripMenuItem");
			this.openInExternalWindowToolStripMenuItem.Click += new EventHandler(this.openInExternalWindowToolStripMenuItem_Click);
			this.printTargetToolStripMenuItem.Image = Properties.Resources.GetPrintBMP();
			this.printTargetToolStripMenuItem.Name = "printTargetToolStripMenuItem";
			resources.ApplyResources(this.printTargetToolStripMenuItem, "printTargetToolStripMenuItem");
			this.printTargetToolStripMenuItem.Click += new EventHandler(this.printTargetToolStripMenuItem_Click);
			this.savePictureAsToolStripMenuItem.Name = "savePictureAsToolStripMenuItem";
			resources.ApplyResources(this.savePictureAsToolStripMenuItem, "savePictureAsToolStripMenuItem");
			this.savePictureAsToolStripMenuItem.Click += new EventHandler(this.savePictureAsToolStripMenuItem_Click);
			this.toolStripSeparator3.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator1");
			this.copyTextToolStripMenuItem.Name = "copyTextToolStripMenuItem";
			resources.ApplyResources(this.copyTextToolStripMenuItem, "copyTextToolStripMenuItem");
			this.copyTextToolStripMenuItem.Click += new EventHandler(this.copyTextToolStripMenuItem_Click);
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
			this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripMenuItem_Click);
			this.copyImageToolStripMenuItem.Name = "copyImageToolStripMenuItem";
			resources.ApplyResources(this.copyImageToolStripMenuItem, "copyImageToolStripMenuItem");
			this.copyImageToolStripMenuItem.Click += new EventHandler(this.copyImageToolStripMenuItem_Click);
			this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
			resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
			this.selectAllToolStripMenuItem.Click += new EventHandler(this.selectAllToolStripMenuItem_Click);
			this.toolStripSeparator4.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator2");
			this.addToFavoritesToolStripMenuItem.Image = Properties.Resources.GetPageFavoriteBMP();
			this.addToFavoritesToolStripMenuItem.Name = "addToFavoritesToolStripMenuItem";
			resources.ApplyResources(this.addToFavoritesToolStripMenuItem, "addToFavoritesToolStripMenuItem");
			this.addToFavoritesToolStripMenuItem.Click += new EventHandler(this.addToFavoritesToolStripMenuItem_Click);
			this.viewSourceToolStripMenuItem.Name = "viewSourceToolStripMenuItem";
			resources.ApplyResources(this.viewSourceToolStripMenuItem, "viewSourceToolStripMenuItem");
			this.viewSourceToolStripMenuItem.Click += new EventHandler(this.viewSourceToolStripMenuItem_Click);
			this.toolStripSeparator5.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator3");
			this.printToolStripMenuItem.Image = Properties.Resources.GetPrintBMP();
			this.printToolStripMenuItem.Name = "printToolStripMenuItem";
			resources.ApplyResources(this.printToolStripMenuItem, "printToolStripMenuItem");
			this.printToolStripMenuItem.Click += new EventHandler(this.printToolStripMenuItem_Click);
			this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
			resources.ApplyResources(this.printPreviewToolStripMenuItem, "printPreviewToolStripMenuItem");
			this.printPreviewToolStripMenuItem.Click += new EventHandler(this.printPreviewToolStripMenuItem_Click);
			this.refreshToolStripMenuItem.Image = Properties.Resources.GetRefreshBMP();
			this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
			resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
			this.refreshToolStripMenuItem.Click += new EventHandler(this.refreshToolStripMenuItem_Click);
			this.toolStripSeparator6.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator4");
			this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
			resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
			this.propertiesToolStripMenuItem.Click += new EventHandler(this.propertiesToolStripMenuItem_Click);
			this.timerDrag.Interval = 3000;
			this.timerDrag.Tick += new EventHandler(this.timerDrag_Tick);
			this.timerPopups.Interval = 500;
			this.timerPopups.Tick += new EventHandler(this.timerPopups_Tick);
			this.webBrowser.ContextMenuStrip = this.contextMenuStripWeb;
			resources.ApplyResources(this.webBrowser, "webBrowser");
			this.webBrowser.IsWebBrowserContextMenuEnabled = false;
			this.webBrowser.MinimumSize = new Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.Navigating += new WebBrowserNavigatingEventHandler(this.webBrowser_Navigating);
			this.webBrowser.ExtendedDownloadComplete += new EventHandler(this.webBrowser_ExtendedDownloadComplete);
			this.webBrowser.PreviewKeyDown += new PreviewKeyDownEventHandler(this.WebPanel_PreviewKeyDown);
			this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
			this.webBrowser.ExtendedNewWindow += new EventHandler<WebBrowserNewWindowExtendedEventArgs>(this.webBrowser_newWindowExtended);
			this.timerAutoBack.Interval = 2000;
			this.timerAutoBack.Tick += new EventHandler(this.timerAutoBack_Tick);
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.webBrowser);
			this.Name = "WebPanel";
			this.contextMenuStripWeb.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		/// <summary>
		/// The hidden shared browser is created only by the first panel built. Its
		/// DocumentCompleted handler is bound to that first instance, so favorites added through it
		/// use that panel's m_oRedline.
		/// </summary>
		public WebPanel(ADocumentTab pParentTab)
		{
			this.InitializeComponent();
			this.m_oParentTab = pParentTab;
			this.MouseWheel += new MouseEventHandler(this.WebPanel_MouseWheel);
			this.webBrowser.Disposed += new EventHandler(this.webBrowser_Disposed);
			if (WebPanel.webBrowserTemp == null)
			{
				WebPanel.webBrowserTemp = new WebBrowserEx();
				WebPanel.webBrowserTemp.AllowWebBrowserDrop = false;
				WebPanel.webBrowserTemp.IsWebBrowserContextMenuEnabled = false;
				WebPanel.webBrowserTemp.Tag = 0;
				WebPanel.webBrowserTemp.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowserTemp_DocumentCompleted);
			}
			this.m_oLastKeyPress = DateTime.MinValue;
			this.m_oLastKeys = Keys.None;
			this.contextMenuStripWeb.Renderer = ColorUtil.BB_RENDERER;
			ColorUtil.UpdateContextMenu(this.contextMenuStripWeb);
		}
		/// <summary>
		/// Wheel events whose location falls outside this control's Bounds are passed to the
		/// document navigator.
		/// </summary>
		private void WebPanel_MouseWheel(object sender, MouseEventArgs e)
		{
			if (!this.Bounds.Contains(e.Location))
			{
				this.m_oRedline.DocNav.MouseWheel(this, e);
			}
		}
		/// <summary>
		/// Closes the drag window, so later file: navigations are loaded normally instead of being
		/// opened as documents.
		/// </summary>
		private void timerDrag_Tick(object sender, EventArgs e)
		{
			this.timerDrag.Enabled = false;
			this.m_bDragged = false;
		}
		public WebBrowserEx WebBrowser
		{
			get
			{
				return this.webBrowser;
			}
		}
		private WebNavBar WebNavBar
		{
			get
			{
				return this.m_oRedline.ActiveViewManager.DocumentNavBar.WebNavBar;
			}
		}
		/// <summary>
		/// Does nothing here. Because it is virtual, a derived panel can supply the refresh that
		/// Shift+F5 calls.
		/// </summary>
		protected virtual void WebRefresh()
		{
		}
		/// <summary>
		/// Subscribes to two main-window events. webBrowser_Disposed removes the same two, so the
		/// window does not keep calling into a dead panel.
		/// </summary>
		public virtual void SetRedline(Redline pRedline)
		{
			this.m_oRedline = pRedline;
			this.m_oRedline.DragEnter += new DragEventHandler(this.Main_DragEnter);
			this.m_oRedline.OnColorUpdate += new Redline.RedlineHandler(this.OnColorUpdate);
		}
		private void OnColorUpdate()
		{
			ColorUtil.UpdateContextMenu(this.contextMenuStripWeb);
		}
		/// <summary>
		/// Turning the timer off and on again restarts its 3-second countdown, so the window is
		/// measured from the latest DragEnter.
		/// </summary>
		private void Main_DragEnter(object sender, DragEventArgs e)
		{
			this.m_bDragged = true;
			this.timerDrag.Enabled = false;
			this.timerDrag.Enabled = true;
		}
		public virtual void LoadUserSettings(XmlNode pXmlNode)
		{
		}
		public virtual void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
		}
		/// <summary>
		/// Creates or truncates the file and writes UTF-8. Errors are reported, not thrown.
		/// </summary>
		protected void WriteStringToFile(string pData, string pFile)
		{
			try
			{
				Stream stream = File.Open(pFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
				StreamWriter streamWriter = new StreamWriter(stream, Encoding.UTF8);
				streamWriter.Write(pData);
				streamWriter.Close();
			}
			catch (Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		/// <summary>
		/// Returns an empty string when the file cannot be read. The reader detects a byte order
		/// mark before falling back to UTF-8.
		/// </summary>
		public static string ReadFileToString(string pFile)
		{
			string empty = string.Empty;
			try
			{
				Stream stream = File.Open(pFile, FileMode.Open, FileAccess.Read, FileShare.Read);
				StreamReader streamReader = new StreamReader(stream, Encoding.UTF8, true);
				string text = streamReader.ReadToEnd();
				streamReader.Close();
				return text;
			}
			catch (Exception error)
			{
				PDFUtil.Report.Err(error);
			}
			return empty;
		}
		/// <summary>
		/// Null data does nothing. An existing file is deleted before the bytes are written.
		/// </summary>
		public static void WriteBytesToFile(byte[] pData, string pFile)
		{
			try
			{
				if (pData != null)
				{
					if (File.Exists(pFile))
					{
						File.Delete(pFile);
					}
					Stream stream = File.Open(pFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
					stream.Write(pData, 0, pData.Length);
					stream.Close();
				}
			}
			catch (Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		/// <summary>
		/// Reads the whole response into memory and returns the bytes, or null on failure or
		/// cancellation. The finally block closes the response, the stream and any progress timer
		/// on every path, including the early return.
		/// </summary>
		public static byte[] ReadOnlineFileToBytes(string pURL, int pTimeout, int pRetry)
		{
			WebResponse webResponse = null;
			Stream stream = null;
			byte[] result = null;
			System.Threading.Timer timer = null;
			try
			{
				if (!WebUtil.TryReadURL(pURL, pTimeout, pRetry, out webResponse, out stream))
				{
					result = null;
				}
				else
				{
					bool hasContentLength = false;
					TimerCallback timerCallback = null;
					// A progress timer runs only when the URL looks like a PDF, because only the
					// download dialog reads CheckProgress.
					if (WebPanel.IsPDFDownloadStringMatch(pURL))
					{
						timerCallback = new TimerCallback(WebPanel.DownloadPDFFileClass.CheckProgress);
					}
					if (timerCallback != null)
					{
						try
						{
							long contentLength = webResponse.ContentLength;
							PDFUtil.Report.Debug(string.Format("Content length from URL: {0} : {1} (bytes)", pURL, contentLength));
							if (contentLength <= 0L)
							{
								// A non-positive length jumps to the catch, which falls back to a
								// 250 ms tick with no length.
								throw new Exception();
							}
							// The tick period grows with the file size. For example, 2,100,000
							// bytes gives 100 ms, and anything under 21,000 bytes gives the
							// minimum of 1 ms.
							int period = Math.Max(1, (int)contentLength / 21000);
							WebPanel.DownloadPDFFileClass.SetContentLength(contentLength);
							timer = new System.Threading.Timer(timerCallback, null, period, period);
							hasContentLength = true;
						}
						catch
						{
							timer = new System.Threading.Timer(timerCallback, null, 250, 250);
							PDFUtil.Report.Debug("Could not read ContentLength from URL: " + pURL);
						}
					}
					MemoryStream memoryStream = new MemoryStream();
					int read = -1;
					byte[] buffer = new byte[4096];
					do
					{
						// Checked before each 4 KB chunk. A cancel returns null, and the finally
						// block still releases everything.
						if (WebPanel.s_bDownloadPDFFileCancel)
						{
							result = null;
							return result;
						}
						// A read of 0 bytes ends the loop after writing nothing.
						read = stream.Read(buffer, 0, 4096);
						memoryStream.Write(buffer, 0, read);
						if (hasContentLength)
						{
							// Position is the total number of bytes buffered so far, which
							// CheckProgress divides by the content length.
							WebPanel.DownloadPDFFileClass.SetReadBytes(memoryStream.Position);
						}
						// Pumps UI messages between chunks so the modal dialog can repaint and
						// receive a Cancel click while the read blocks the UI thread.
						System.Windows.Forms.Application.DoEvents();
					}
					while (read != 0);
					if (timer != null)
					{
						timer.Dispose();
					}
					result = memoryStream.ToArray();
				}
			}
			catch (Exception error)
			{
				PDFUtil.Report.Err(error);
			}
			finally
			{
				if (timer != null)
				{
					timer.Dispose();
				}
				if (webResponse != null)
				{
					webResponse.Close();
				}
				if (stream != null)
				{
					stream.Close();
				}
			}
			return result;
		}
		/// <summary>
		/// Uses a 5000 timeout and 3 retries, both passed straight to WebUtil.TryReadURL.
		/// </summary>
		public static byte[] ReadOnlineFileToBytes(string pURL)
		{
			return WebPanel.ReadOnlineFileToBytes(pURL, 5000, 3);
		}
		/// <summary>
		/// Maps browser key presses to application commands, because the embedded browser would
		/// otherwise consume them. Branches go by modifier: none, Shift, Ctrl, or Ctrl+Shift. Alt
		/// without Ctrl, and Ctrl+Alt, do nothing.
		/// </summary>
		internal void WebPanel_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Debounce example: the same key data at 0 ms and again at 500 ms runs once; a repeat
			// at 800 ms runs again. A different key is never dropped.
			if (e.KeyData == this.m_oLastKeys)
			{
				TimeSpan timeSpan = DateTime.Now - this.m_oLastKeyPress;
				if (timeSpan.TotalMilliseconds < 750.0)
				{
					return;
				}
			}
			this.m_oLastKeyPress = DateTime.Now;
			this.m_oLastKeys = e.KeyData;
			KeyEventArgs keyEventArgs = new KeyEventArgs(e.KeyData);
			if ((keyEventArgs.Modifiers & Keys.Control) != Keys.Control)
			{
				if ((keyEventArgs.Modifiers & Keys.Alt) == Keys.Alt)
				{
					return;
				}
				if ((keyEventArgs.Modifiers & Keys.Shift) != Keys.Shift)
				{
					switch (keyEventArgs.KeyCode)
					{
					case Keys.F1:
						this.m_oRedline.ShowHelp();
						break;
					case Keys.F3:
						this.m_oRedline.SearchNext();
						break;
					// A plain F4 runs the same command as Alt+F4.
					case Keys.F4:
						this.m_oRedline.DoCommandAltF4();
						break;
					case Keys.F8:
						this.m_oRedline.DoCommandF8();
						break;
					case Keys.F9:
						this.m_oRedline.DoCommandF9();
						break;
					default:
						// The nested switches act as one flat switch over the remaining keys: plus
						// zooms in, minus zooms out, and all other keys do nothing.
						switch (keyEventArgs.KeyCode)
						{
						case Keys.Add:
						case Keys.Oemplus:
							this.webBrowser.ZoomIn();
							break;
						default:
							switch (keyEventArgs.KeyCode)
							{
							case Keys.Subtract:
							case Keys.OemMinus:
								this.webBrowser.ZoomOut();
								break;
							}
							break;
						}
						break;
					}
				}
				else
				{
					// With Shift: Shift+F3 searches backwards, Shift+F5 calls WebRefresh, and
					// Shift+F4 is swallowed.
					switch (keyEventArgs.KeyCode)
					{
					case Keys.F3:
						this.m_oRedline.SearchPrevious();
						break;
					case Keys.F4:
						return;
					case Keys.F5:
						this.WebRefresh();
						break;
					}
				}
			}
			else if ((keyEventArgs.Modifiers & Keys.Alt) != Keys.Alt)
			{
				if ((keyEventArgs.Modifiers & Keys.Shift) != Keys.Shift)
				{
					switch (keyEventArgs.KeyCode)
					{
					// Ctrl+Tab and Ctrl+F6 move focus to the document. Ctrl+Shift on the same keys
					// goes to the nav panel instead.
					case Keys.Tab:
					case Keys.F6:
						this.m_oRedline.DockContainer.DocumentManager.FocusDocument();
						return;
					default:
						switch (keyEventArgs.KeyCode)
						{
						case Keys.T:
							this.m_oRedline.NewWebTab();
							return;
						default:
							switch (keyEventArgs.KeyCode)
							{
							case Keys.Add:
							case Keys.Oemplus:
								this.webBrowser.ZoomIn();
								return;
							default:
								switch (keyEventArgs.KeyCode)
								{
								case Keys.Subtract:
								case Keys.OemMinus:
									this.webBrowser.ZoomOut();
									return;
								// These Ctrl combinations are swallowed on purpose so they reach
								// neither the browser nor a command.
								case Keys.OemQuestion:
								case Keys.Decimal:
								case Keys.Divide:
								case Keys.Separator:
								case Keys.F1:
								case Keys.F2:
								case Keys.F3:
								case Keys.F4:
								case Keys.F5:
								case Keys.F7:
								case Keys.F8:
								case Keys.F9:
								case Keys.F10:
								case Keys.F11:
								case Keys.F12:
									return;
								default:
									switch (keyEventArgs.KeyCode)
									{
									case Keys.N:
										CreatePDFDialogs.ShowOpenDialog(this.m_oRedline, false);
										return;
									default:
										switch (keyEventArgs.KeyCode)
										{
										case Keys.O:
											this.m_oRedline.Open();
											return;
										default:
											switch (keyEventArgs.KeyCode)
											{
											case Keys.Q:
												this.m_oRedline.Exit();
												return;
											default:
												switch (keyEventArgs.KeyCode)
												{
												case Keys.K:
													this.m_oRedline.ShowPreferences();
													return;
												default:
													return;
												}
											}
										}
									}
								}
							}
						}
					}
				}
				else
				{
					switch (keyEventArgs.KeyCode)
					{
					case Keys.Tab:
					case Keys.F6:
						this.m_oRedline.DockContainer.DocumentManager.FocusDocumentNavPanel();
						return;
					default:
						return;
					}
				}
			}
		}
		/// <summary>
		/// Three outcomes. PDF, .bfx and .bax links are cancelled and downloaded or opened. A file:
		/// URL within the drag window is cancelled and opened as a document. Anything else marks
		/// the nav bar as searching and resets the tab's progress.
		/// </summary>
		protected virtual void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			// The script-error preference is read again on every navigation, so a change applies
			// to the next page.
			this.webBrowser.ScriptErrorsSuppressed = !PreferenceKeg.WebShowScriptErrors;
			// Matching is done on a lowercase copy, while the original string is what gets opened.
			string final_URL = e.Url.OriginalString.ToLower();
			try
			{
				if (WebPanel.IsPDFDownloadStringMatch(final_URL) || final_URL.EndsWith(".bfx") || final_URL.EndsWith(".bax"))
				{
					e.Cancel = true;
					bool pIsFromStartPage = false;
					if (this is StartPanel)
					{
						pIsFromStartPage = true;
					}
					WebPanel.PrepareOpenOrCreateFile(this.m_oRedline, e.Url.OriginalString, false, pIsFromStartPage);
				}
				else if (this.m_bDragged && e.Url.AbsoluteUri.StartsWith("file:"))
				{
					// Clearing the flag here means one drag opens at most one file through this
					// path.
					this.m_bDragged = false;
					e.Cancel = true;
					WebPanel.PrepareOpenOrCreateFile(this.m_oRedline, e.Url.OriginalString);
				}
				else
				{
					this.WebNavBar.Searching();
					this.m_oParentTab.Progress = 0;
				}
			}
			catch (Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		/// <summary>
		/// Updates the tab and nav bar for the finished page. It then adds any queued favorite,
		/// since the page URL and icon are only known now. Finally it hands PDF results off and
		/// removes this tab.
		/// </summary>
		protected virtual void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			this.m_oParentTab.ResetProgress();
			this.m_oRedline.ActiveViewManager.SetDocumentNavBar();
			this.WebNavBar.RefreshBackForwards();
			this.WebNavBar.RefreshDisplay();
			if (this.m_bFavorite)
			{
				this.m_bFavorite = false;
				this.m_oRedline.WebFavoritesManager.AddFavoriteItem(this.m_oListViewGroup, this.webBrowser.Url.OriginalString, this.webBrowser.GetFavIconPath(), this.m_sFavoriteHref);
			}
			string pFile = e.Url.OriginalString.ToLower();
			// A PDF that loaded as a page is passed to the downloader, and this tab is removed;
			// the early return skips the handler hookup below.
			if (WebPanel.IsPDFDownloadStringMatch(pFile))
			{
				ViewManager viewManager = this.m_oRedline.ActiveViewManager;
				WebPanel.PrepareOpenOrCreateFile(this.m_oRedline, e.Url.OriginalString, true, false);
				viewManager.RemoveDocumentTab(this.m_oParentTab);
				return;
			}
			else if (this.IsMcMasterPDF(pFile))
			{
				PDFUtil.Report.Err("Unable to download PDF from " + pFile);
				ViewManager viewManager = this.m_oRedline.ActiveViewManager;
				viewManager.RemoveDocumentTab(this.m_oParentTab);
			}
			// Attached after every completion because each load brings a new Document. It captures
			// the src under the pointer before the context menu opens.
			this.webBrowser.Document.MouseDown += new HtmlElementEventHandler(this.m_oWebBrowserDocument_MouseDown);
			this.CheckAutoBack(pFile);
		}
		private void m_oWebBrowserDocument_MouseDown(object sender, HtmlElementEventArgs e)
		{
			try
			{
				// Any failure to find an element or attribute leaves null, which IsCopyImage and
				// GetSrc treat as no image.
				this.m_sSrcAttribute = this.webBrowser.Document.GetElementFromPoint(e.ClientMousePosition).GetAttribute("src");
			}
			catch
			{
				this.m_sSrcAttribute = null;
			}
		}
		/// <summary>
		/// True only for URLs from one host that carry "do_pdf=1".
		/// </summary>
		private bool IsMcMasterPDF(string final_URL)
		{
		    return final_URL.StartsWith("http://www.alliancespacesystems.com") && final_URL.Contains("do_pdf=1");
		}
		private void webBrowser_ExtendedDownloadComplete(object sender, EventArgs e)
		{
			this.webBrowser.SuppressScriptErrors();
		}

		/// <summary>
		/// Every popup request is cancelled. PDF, .bfx and .bax targets are loaded in this browser,
		/// so Navigating routes them; feed: URLs get special handling; other URLs open a new web
		/// tab unless they repeat within 500 ms.
		/// </summary>
		private void webBrowser_newWindowExtended(object sender, WebBrowserNewWindowExtendedEventArgs e)
		{
			e.Cancel = true;
			try
			{
				string urlContext = e.UrlContext.ToLower();
				if(urlContext != "")
				{
					if(WebPanel.IsPDFDownloadStringMatch(urlContext) || urlContext.EndsWith(".bfx") || urlContext.EndsWith(".bax")) 
					{
						this.webBrowser.Navigate(e.UrlContext);
					}
					else if(urlContext.StartsWith("feed:"))
					{
						// Checks whether one registry key exists under the local machine hive.
						// That decides whether feed: links are handed to the hidden browser or
						// rewritten for the shell.
						bool pBOutlookInstalled = false;
						RegistryKey registryKey = null;
						try
						{
							registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Office\\12.0\\Outlook");
							if(registryKey != null)
							{
								pBOutlookInstalled = true;
							}
						}
						catch
						{
						}
						finally
						{
							if(registryKey != null)
							{
								registryKey.Close();
							}
						}
						if (pBOutlookInstalled)
						{
							// The hidden browser's Tag is 0 here, and its handler returns early
							// for feed: URLs, so nothing more runs for this load.
							WebPanel.webBrowserTemp.Navigate(e.UrlContext);
						}
						else
						{
							try
							{
								string feedTarget = "http:" + e.UrlContext.Substring("feed:".Length);
								Uri feedUri;
								if (Uri.TryCreate(feedTarget, UriKind.Absolute, out feedUri) && (feedUri.Scheme == Uri.UriSchemeHttp || feedUri.Scheme == Uri.UriSchemeHttps))
								{
									System.Diagnostics.Process.Start(feedUri.AbsoluteUri);
								}
							}
							catch(Exception error)
							{
								PDFUtil.Report.Err(error);
							}
						}
					}
					else 
					{
						// Example: the same popup URL requested twice within 500 ms opens one tab.
						// The second request returns here.
						if(this.m_bDraggedPopups && this.m_sPopupURL == e.UrlContext)
						{
							return;
						}
						this.m_sPopupURL = e.UrlContext;
						this.m_bDraggedPopups = true;
						this.timerPopups.Enabled = false;
						this.timerPopups.Enabled = true;
						this.CreateNewWebTabs(e.UrlContext);
					}
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}

		private void timerPopups_Tick(object sender, EventArgs e)
		{
			this.timerPopups.Enabled = false;
			this.m_bDraggedPopups = false;
		}

		/// <summary>
		/// Runs when the hidden shared browser finishes a page. It does the action stored in Tag,
		/// then resets Tag to 0 in the finally block so a later plain load does nothing.
		/// </summary>
		private void webBrowserTemp_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			try
			{
				if (e.Url.ToString().ToLower().StartsWith("feed:"))
				{
					return;
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
			try
			{
				// Tag 1 shows Save As, 2 shows Properties, 3 adds a favorite, 4 prints. Any other
				// value just stops the load.
				switch ((int)WebPanel.webBrowserTemp.Tag)
				{
				case 1:
					WebPanel.webBrowserTemp.ShowSaveAsDialog();
					break;
				case 2:
					WebPanel.webBrowserTemp.ShowPropertiesDialog();
					break;
				case 3:
					this.m_oRedline.WebFavoritesManager.AddFavoriteItem(WebPanel.webBrowserTemp.Document.Title, WebPanel.webBrowserTemp.Url.OriginalString, WebPanel.webBrowserTemp.GetFavIconPath());
					break;
				case 4:
					WebPanel.webBrowserTemp.ShowPrintDialog();
					break;
				default:
					WebPanel.webBrowserTemp.Stop();
					break;
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
			finally
			{
				WebPanel.webBrowserTemp.Tag = 0;
			}
		}
		/// <summary>
		/// Removes the handlers SetRedline added. If page script closed the window, the whole tab
		/// is removed as well.
		/// </summary>
		private void webBrowser_Disposed(object sender, EventArgs e)
		{
			this.m_bBrowserDisposed = true;
			this.m_oRedline.DragEnter -= new DragEventHandler(this.Main_DragEnter);
			this.m_oRedline.OnColorUpdate -= new Redline.RedlineHandler(this.OnColorUpdate);
			if(this.webBrowser.bScriptClosedWindow)
			{
				try
				{
					this.m_oRedline.ActiveViewManager.RemoveDocumentTab(this.m_oParentTab);
				}
				catch(Exception error)
				{
					PDFUtil.Report.Err(error);
				}
			}
		}
		private string GetHref()
		{
			if(this.webBrowser.StatusText != null && this.webBrowser.StatusText != "")
			{
				return this.webBrowser.StatusText;
			}
			string text = "";
			string inputString = this.webBrowser.Document.ActiveElement.OuterHtml;
			if(inputString.Contains("href="))
			{
				Regex regex = new Regex("href=\"(?<link>.*?)\"", RegexOptions.IgnoreCase);
				Match match = regex.Match(inputString);
				text = match.Groups["link"].Value;
				if(text != "" && !text.StartsWith("http") && !text.StartsWith("ftp"))
				{
					text = new Uri(this.webBrowser.Url, text).AbsoluteUri;
				}
			}
			return text;
		}
		/// <summary>
		/// Uses the src captured at mouse-down when present. Otherwise it takes the first src from
		/// the active element's inner markup and builds an absolute URL by hand, stripping the page
		/// query first.
		/// </summary>
		private string GetSrc()
		{
			string text = "";
			if(this.m_sSrcAttribute != null && this.m_sSrcAttribute != "")
			{
				text = this.m_sSrcAttribute;
			}
			else
			{
				string inputString = this.webBrowser.Document.ActiveElement.InnerHtml;
				if(inputString.Contains("src="))
				{
					Regex regex = new Regex("src=\"(?<link>.*?)\"", RegexOptions.IgnoreCase);
					Match match = regex.Match(inputString);
					text = match.Groups["link"].Value;
					if(text != "")
					{
						if(!text.StartsWith("http") && !text.StartsWith("ftp"))
						{
							string urlBase = this.webBrowser.Url.OriginalString;
							if(urlBase.Contains("?"))
							{
								urlBase = urlBase.Remove(urlBase.IndexOf("?"));
							}
							if(!text.StartsWith("/"))
							{
								if(this.webBrowser.Url.LocalPath != "/")
								{
									urlBase = urlBase.Remove(urlBase.LastIndexOf("/"));
								}
								string separator = "";
								if(!urlBase.EndsWith("/"))
								{
									separator = "/";
								}
								text = string.Format("{0}{1}{2}", urlBase, separator, text);
							}
							else if(this.webBrowser.Url.LocalPath == "/")
							{
								if(urlBase.EndsWith("/"))
								{
									urlBase = urlBase.Substring(0, urlBase.Length - 1);
								}
								text = urlBase + text;
							}
							else
							{
								text = urlBase.Replace(this.webBrowser.Url.LocalPath, text);
							}
						}
						if(text.Contains("?"))
						{
							string text2 = text.Substring(text.IndexOf("?"));
							if(text2.Contains("http://"))
							{
								text = text2.Substring(text2.IndexOf("http://"));
							}
							else
							{
								text = text.Remove(text.IndexOf("?"));
							}
						}
					}
				}
			}
			return text;
		}
		/// <summary>
		/// Opens one file through the main window, moving onto the UI thread when needed. An empty
		/// path is ignored.
		/// </summary>
		protected static void PrepareOpenOrCreateFile(Redline pRedline, string pFile)
		{
			if (!pRedline.InvokeRequired)
			{
				if (pFile != "")
				{
					string[] pFiles = new string[]
					{
						pFile
					};
					pRedline.ProcessOpenOrCreateFiles(pFiles, false);
				}
				return;
			}
			pRedline.Invoke(new WebPanel.PrepareOpenCreateDelegate(WebPanel.PrepareOpenOrCreateFile), new object[]
			{
				pRedline,
				pFile
			});
		}
		/// <summary>
		/// Sends the target through the download helper, which downloads URLs and opens local paths
		/// directly.
		/// </summary>
		internal static void PrepareOpenOrCreateFile(Redline pRedline, string pFile, bool pFromStartPage, bool pIsFromStartPage)
		{
			WebPanel.DownloadPDFFileClass.SetParams(pRedline, pFile, pIsFromStartPage);
			WebPanel.DownloadPDFFileClass.GetOnlinePDF2();
		}
		private void CreateNewWebTabs(string pURL)
		{
			try
			{
				// The start panel always opens new tabs in the foreground. Other panels follow the
				// focus preference.
				bool pBForegroundTab = true;
				if(!(this is StartPanel))
				{
					pBForegroundTab = PreferenceKeg.WebFocusOnNewTab;
				}
				this.m_oRedline.ActiveViewManager.AddWebTab(pURL, pBForegroundTab);
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		/// <summary>
		/// True when the active element's markup starts with "&lt;A", meaning a link. It also sets
		/// m_bPictureOnPage when that link wraps an image, which the context menu reads right
		/// after.
		/// </summary>
		private bool IsSavePictureAs()
		{
			try
			{
				string outerHtml = this.webBrowser.Document.ActiveElement.OuterHtml;
				if(outerHtml.StartsWith("<A"))
				{
					if(outerHtml.Contains("<IMG") || outerHtml.Contains("imgurl="))
					{
						this.m_bPictureOnPage = true;
					}
					return true;
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
			return false;
		}
		/// <summary>
		/// True when a src was captured at mouse-down, or when the active element's inner markup is
		/// an image tag with no other tag.
		/// </summary>
		private bool IsCopyImage()
		{
			try
			{
				if(this.m_sSrcAttribute != null && this.m_sSrcAttribute != "")
				{
					return true;
				}
				string innerHtml = this.webBrowser.Document.ActiveElement.InnerHtml;
				if(innerHtml != null)
				{
					if(innerHtml.StartsWith("<IMG"))
					{
						return true;
					}
					// Removing "<IMG" and finding no other "<" means the image is the only element
					// inside.
					if(innerHtml.Contains("<IMG") && !innerHtml.Replace("<IMG", "").Contains("<"))
					{
						return true;
					}
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
			return false;
		}
		/// <summary>
		/// Reads document.selection.type through late binding. Only "Text" counts as a selection;
		/// any error counts as none.
		/// </summary>
		private bool IsSelectAll()
		{
			try
			{
				object domDocument = this.webBrowser.Document.DomDocument;
				object obj = domDocument.GetType().InvokeMember("selection", BindingFlags.GetProperty, null, this.webBrowser.Document.DomDocument, null);
				string b = (string)obj.GetType().InvokeMember("type", BindingFlags.GetProperty, null, obj, null);
				if(b == "Text")
				{
					return true;
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
			return false;
		}
	    /// <summary>
	    /// Decides from the lowercase URL text alone whether a link is a PDF. Examples: "a.pdf" and
	    /// "a.pdf?v=1" match, "a.xpdf" and "a. pdf" match, "reportpdf" does not, and anything
	    /// ending "&amp;ie=/sdarticle.pdf" never matches.
	    /// </summary>
	    internal static bool IsPDFDownloadStringMatch(string final_URL)
		{
			try
			{
				if (final_URL.EndsWith("&ie=/sdarticle.pdf"))
				{
					return false;
				}
				if (final_URL.EndsWith(".pdf"))
				{
                    return true;
				}
				if (final_URL.Contains(".pdf?"))
				{
                    return true;
				}
				if (final_URL.EndsWith("pdf"))
				{
					// Drops "pdf" and an optional "x" before it, trims, and then requires a dot.
					// For example "file.xpdf" becomes "file." and matches.
					string text = final_URL.Substring(0, final_URL.Length - 3);
					if (text.EndsWith("x"))
					{
						text = text.Substring(0, text.Length - 1);
					}
					text = text.Trim();
					if (text.EndsWith("."))
					{
                        return true;
					}
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}
	    /// <summary>
	    /// Queues a favorite to add when the next page finishes loading, since its URL and icon are
	    /// only known then.
	    /// </summary>
	    internal void SetFavorite(string pFavoriteHref, ListViewItem pListViewGroup)
		{
			this.m_bFavorite = true;
			this.m_sFavoriteHref = pFavoriteHref;
			this.m_oListViewGroup = pListViewGroup;
		}
		/// <summary>
		/// For one exact javascript print URL on one host, it restarts the 2-second timer that then
		/// navigates back.
		/// </summary>
		private void CheckAutoBack(string pURL)
		{
			try
			{
				if(pURL == "javascript:toolprint();" && this.webBrowser.Url.Host == "www.mcmaster.com")
				{
					this.timerAutoBack.Enabled = false;
					this.timerAutoBack.Enabled = true;
				}
			}
			catch
			{
			}
		}
		private void timerAutoBack_Tick(object sender, EventArgs e)
		{
			this.timerAutoBack.Enabled = false;
			this.webBrowser.GoBack();
		}
		private void backToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.webBrowser.GoBack();
		}
		private void forwardToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.webBrowser.GoForward();
		}
		/// <summary>
		/// Opens the link under the pointer in a new tab. PDF, .bfx and .bax links load in this
		/// browser instead, so Navigating hands them to the downloader.
		/// </summary>
		private void openInNewTabToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				string href = this.GetHref();
				if(href != "")
				{
					if(WebPanel.IsPDFDownloadStringMatch(href) || href.EndsWith(".bfx") || href.EndsWith(".bax"))
					{
						this.webBrowser.Navigate(href);
					}
					else
					{
						this.CreateNewWebTabs(href);
					}
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		/// <summary>
		/// Only absolute http, https or ftp links are passed to the shell; anything else is
		/// ignored.
		/// </summary>
		private void openInExternalWindowToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				Uri hrefUri;
				if (Uri.TryCreate(this.GetHref(), UriKind.Absolute, out hrefUri) && (hrefUri.Scheme == Uri.UriSchemeHttp || hrefUri.Scheme == Uri.UriSchemeHttps || hrefUri.Scheme == Uri.UriSchemeFtp))
				{
					System.Diagnostics.Process.Start(hrefUri.AbsoluteUri);
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		/// <summary>
		/// The hidden browser loads the link, and its completion handler shows the print dialog
		/// (Tag 4).
		/// </summary>
		private void printTargetToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				WebPanel.webBrowserTemp.Tag = 4;
				WebPanel.webBrowserTemp.Navigate(this.GetHref());
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		/// <summary>
		/// Loads the image source in the hidden browser so its completion handler shows Save As
		/// (Tag 1).
		/// </summary>
		private void savePictureAsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				WebPanel.webBrowserTemp.Tag = 1;
				WebPanel.webBrowserTemp.Navigate(this.GetSrc());
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.webBrowser.Document.ExecCommand("SelectAll", false, null);
		}
		private void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Copies the link URL from GetHref, not the selected text.
			try
			{
				Clipboard.SetText(this.GetHref());
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		private void copyTextToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				this.webBrowser.Document.ExecCommand("Copy", false, null);
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		/// <summary>
		/// Fetches the image source again over the network and decodes it. The stream and response
		/// are closed in the finally block even when decoding fails.
		/// </summary>
		private void copyImageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			WebResponse webResponse = null;
			Stream pIStream = null;
			try
			{
				if(WebUtil.TryReadURL(this.GetSrc(), 5000, 3, out webResponse, out pIStream))
				{
					using(Bitmap src_img = Image.FromStream(pIStream) as Bitmap)
					{
						this.SetClipboardImage(src_img);
					}
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
			finally
			{
				if(pIStream != null)
				{
					pIStream.Close();
				}
				if(webResponse != null)
				{
					webResponse.Close();
				}
			}
		}
		/// <summary>
		/// Images that are not 32-bit ARGB go through Clipboard.SetImage. ARGB images are copied
		/// into a global memory block as a version 5 bitmap header followed by the pixels, so the
		/// clipboard receives the alpha channel.
		/// </summary>
		private unsafe void SetClipboardImage(Bitmap src_img)
		{
			{
				if(src_img.PixelFormat != PixelFormat.Format32bppArgb)
				{
					Clipboard.SetImage(src_img);
				}
				else
				{
					int width = src_img.Width;
					int height = src_img.Height;
					BitmapData bitmapData = src_img.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
					IntPtr hGlobal = IntPtr.Zero;
					try
					{
						// The block holds the header plus Height times Stride bytes of pixel data.
						uint headerSize = (uint)Marshal.SizeOf(typeof(User32.BITMAPV5HEADER));
						uint imageSize = (uint)(bitmapData.Height * bitmapData.Stride);
						uint totalSize = headerSize + imageSize;
						hGlobal = Kernel32.GlobalAlloc(8258u, totalSize);
						IntPtr pLocked = Kernel32.GlobalLock(hGlobal);
						// Reads the header struct from the new block, fills every field, and
						// writes it back before the pixels are copied.
						User32.BITMAPV5HEADER header = (User32.BITMAPV5HEADER)Marshal.PtrToStructure(pLocked, typeof(User32.BITMAPV5HEADER));
						header.bV5Size = headerSize;
						header.bV5Width = bitmapData.Width;
						header.bV5Height = bitmapData.Height;
						header.bV5BitCount = 32;
						header.bV5Planes = 1;
						header.bV5Compression = 0u;
						header.bV5XPelsPerMeter = 0;
						header.bV5YPelsPerMeter = 0;
						header.bV5ClrUsed = 0u;
						header.bV5ClrImportant = 0u;
						header.bV5BlueMask = 255u;
						header.bV5GreenMask = 65280u;
						header.bV5AlphaMask = 4278190080u;
						header.bV5CSType = 2u;
						header.bV5GammaBlue = 0u;
						header.bV5GammaGreen = 0u;
						header.bV5GammaRed = 0u;
						header.bV5ProfileData = 0u;
						header.bV5ProfileSize = 0u;
						header.bV5Reserved = 0u;
						header.bV5Intent = 4u;
						header.bV5SizeImage = imageSize;
						header.bV5Endpoints.ciexyzBlue.ciexyzX = 0u;
						header.bV5Endpoints.ciexyzBlue.ciexyzY = 0u;
						header.bV5Endpoints.ciexyzBlue.ciexyzZ = 0u;
						header.bV5Endpoints.ciexyzGreen.ciexyzX = 0u;
						header.bV5Endpoints.ciexyzGreen.ciexyzY = 0u;
						header.bV5Endpoints.ciexyzGreen.ciexyzZ = 0u;
						header.bV5Endpoints.ciexyzRed.ciexyzX = 0u;
						header.bV5Endpoints.ciexyzRed.ciexyzY = 0u;
						header.bV5Endpoints.ciexyzRed.ciexyzZ = 0u;
						Marshal.StructureToPtr(header, pLocked, false);
						// Pixels start right after the header, at the offset given by bV5Size.
						IntPtr pixelPtr = new IntPtr(pLocked.ToInt64() + (long)header.bV5Size);
						byte* dest = (byte*)pixelPtr.ToPointer();
						// Rows are stored upside down. With height 3, destination row 0 takes
						// source row 2 and row 2 takes source row 0. Each pixel's four bytes are
						// copied as they are.
						for(int i = 0; i < height; i++)
						{
							byte* destRow = dest + i * bitmapData.Stride;
							byte* srcRow = (byte*)bitmapData.Scan0.ToPointer() + (height - 1 - i) * bitmapData.Stride;
							for(int j = 0; j < width; j++)
							{
								*(destRow + j * 4) = *(srcRow + j * 4);
								*(destRow + j * 4 + 1) = *(srcRow + j * 4 + 1);
								*(destRow + j * 4 + 2) = *(srcRow + j * 4 + 2);
								*(destRow + j * 4 + 3) = *(srcRow + j * 4 + 3);
							}
						}
					}
					finally
					{
						src_img.UnlockBits(bitmapData);
					}
					// The block is unlocked before it goes to the clipboard. The main window's
					// handle is used to open the clipboard, and its contents are emptied first.
					if(hGlobal != IntPtr.Zero)
					{
						Kernel32.GlobalUnlock(hGlobal);
						User32.OpenClipboard(this.m_oRedline.Handle);
						User32.EmptyClipboard();
						User32.SetClipboardData(17u, hGlobal);
						User32.CloseClipboard();
					}
				}
			}
		}
		/// <summary>
		/// For a link, the target page is loaded in the hidden browser and Tag 3 adds it once
		/// loaded. Otherwise the current page is added directly.
		/// </summary>
		private void addToFavoritesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				if(this.IsSavePictureAs())
				{
					WebPanel.webBrowserTemp.Tag = 3;
					WebPanel.webBrowserTemp.Navigate(this.GetHref());
				}
				else
				{
					this.m_oRedline.WebFavoritesManager.AddFavoriteItem(this.webBrowser.Document.Title, this.webBrowser.Url.OriginalString, this.webBrowser.GetFavIconPath());
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
		/// <summary>
		/// If the browser's own source view fails, the page text is written to a fixed temp file
		/// and opened with its default program.
		/// </summary>
		private void viewSourceToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if(!this.webBrowser.ViewSource())
			{
				try
				{
					string text = Path.GetTempPath() + "Mirilix Software\\ViewSourceTemp.txt";
					Directory.CreateDirectory(Path.GetDirectoryName(text));
					File.WriteAllText(text, this.webBrowser.DocumentText, Encoding.UTF8);
					System.Diagnostics.Process.Start(text);
				}
				catch(Exception error)
				{
					PDFUtil.Report.Err(error);
				}
			}
		}
		private void printToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.webBrowser.ShowPrintDialog();
		}
		private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.webBrowser.ShowPrintPreviewDialog();
		}
		private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.webBrowser.Refresh();
		}
		/// <summary>
		/// For an image, the hidden browser loads its source and shows that file's properties (Tag
		/// 2). In every other case, including a failed image check, the page properties dialog is
		/// shown.
		/// </summary>
		private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				if(this.IsCopyImage())
				{
					WebPanel.webBrowserTemp.Tag = 2;
					WebPanel.webBrowserTemp.Navigate(this.GetSrc());
					return;
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
			this.webBrowser.ShowPropertiesDialog();
		}
		/// <summary>
		/// Cancelled on the start panel. Otherwise it refreshes icons for the colour scheme and
		/// shows one of four layouts, checked in this order: text selection, link, image, plain
		/// page.
		/// </summary>
		private void contextMenuStripWeb_Opening(object sender, CancelEventArgs e)
		{
			try
			{
				if(this is StartPanel)
				{
					e.Cancel = true;
				}
				else
				{
					// Cleared before IsSavePictureAs runs, so a picture seen on an earlier opening
					// does not carry over.
					this.m_bPictureOnPage = false;
					this.backToolStripMenuItem.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.GetBackButtonAltBMP() : Properties.Resources.GetBackButtonBMP());
					this.forwardToolStripMenuItem.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.GetForwardButtonAltBMP() : Properties.Resources.GetForwardButtonBMP());
					this.addToFavoritesToolStripMenuItem.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.GetPageFavoriteAltBMP() : Properties.Resources.GetPageFavoriteBMP());
					this.refreshToolStripMenuItem.Image = (ColorUtil.USE_ALTERNATE_ICONS ? Properties.Resources.GetRefreshAltBMP() : Properties.Resources.GetRefreshBMP());
					if(this.IsSelectAll())
					{
						this.backToolStripMenuItem.Visible = false;
						this.forwardToolStripMenuItem.Visible = false;
						this.openInNewTabToolStripMenuItem.Visible = false;
						this.openInExternalWindowToolStripMenuItem.Visible = false;
						this.printTargetToolStripMenuItem.Visible = false;
						this.savePictureAsToolStripMenuItem.Visible = false;
						this.toolStripSeparator3.Visible = false;
						this.selectAllToolStripMenuItem.Visible = true;
						this.copyToolStripMenuItem.Visible = false;
						this.copyTextToolStripMenuItem.Visible = true;
						this.copyImageToolStripMenuItem.Visible = false;
						this.viewSourceToolStripMenuItem.Visible = false;
						this.addToFavoritesToolStripMenuItem.Visible = false;
						this.toolStripSeparator5.Visible = false;
						this.printToolStripMenuItem.Visible = true;
						this.printPreviewToolStripMenuItem.Visible = false;
						this.refreshToolStripMenuItem.Visible = false;
						this.toolStripSeparator6.Visible = false;
						this.propertiesToolStripMenuItem.Visible = false;
					}
					else if(this.IsSavePictureAs())
					{
						this.backToolStripMenuItem.Visible = false;
						this.forwardToolStripMenuItem.Visible = false;
						this.openInNewTabToolStripMenuItem.Visible = true;
						this.openInExternalWindowToolStripMenuItem.Visible = true;
						this.printTargetToolStripMenuItem.Visible = true;
						this.savePictureAsToolStripMenuItem.Visible = this.m_bPictureOnPage;
						this.toolStripSeparator3.Visible = true;
						this.selectAllToolStripMenuItem.Visible = false;
						this.copyToolStripMenuItem.Visible = true;
						this.copyImageToolStripMenuItem.Visible = this.m_bPictureOnPage;
						this.copyTextToolStripMenuItem.Visible = false;
						this.viewSourceToolStripMenuItem.Visible = false;
						this.addToFavoritesToolStripMenuItem.Visible = true;
						this.toolStripSeparator5.Visible = true;
						this.printToolStripMenuItem.Visible = false;
						this.printPreviewToolStripMenuItem.Visible = false;
						this.refreshToolStripMenuItem.Visible = false;
						this.toolStripSeparator6.Visible = false;
						this.propertiesToolStripMenuItem.Visible = true;
					}
					else if(this.IsCopyImage())
					{
						this.backToolStripMenuItem.Visible = false;
						this.forwardToolStripMenuItem.Visible = false;
						this.openInNewTabToolStripMenuItem.Visible = false;
						this.openInExternalWindowToolStripMenuItem.Visible = false;
						this.printTargetToolStripMenuItem.Visible = false;
						this.savePictureAsToolStripMenuItem.Visible = true;
						this.toolStripSeparator3.Visible = true;
						this.selectAllToolStripMenuItem.Visible = false;
						this.copyToolStripMenuItem.Visible = false;
						this.copyImageToolStripMenuItem.Visible = true;
						this.copyTextToolStripMenuItem.Visible = false;
						this.viewSourceToolStripMenuItem.Visible = false;
						this.addToFavoritesToolStripMenuItem.Visible = false;
						this.toolStripSeparator5.Visible = false;
						this.printToolStripMenuItem.Visible = false;
						this.printPreviewToolStripMenuItem.Visible = false;
						this.refreshToolStripMenuItem.Visible = false;
						this.toolStripSeparator6.Visible = false;
						this.propertiesToolStripMenuItem.Visible = true;
					}
					else
					{
						this.backToolStripMenuItem.Visible = true;
						this.backToolStripMenuItem.Enabled = this.webBrowser.CanGoBack;
						this.forwardToolStripMenuItem.Visible = true;
						this.forwardToolStripMenuItem.Enabled = this.webBrowser.CanGoForward;
						this.openInNewTabToolStripMenuItem.Visible = false;
						this.openInExternalWindowToolStripMenuItem.Visible = false;
						this.printTargetToolStripMenuItem.Visible = false;
						this.savePictureAsToolStripMenuItem.Visible = false;
						this.toolStripSeparator3.Visible = true;
						this.selectAllToolStripMenuItem.Visible = true;
						this.copyToolStripMenuItem.Visible = false;
						this.copyTextToolStripMenuItem.Visible = false;
						this.copyImageToolStripMenuItem.Visible = false;
						this.viewSourceToolStripMenuItem.Visible = true;
						this.addToFavoritesToolStripMenuItem.Visible = true;
						this.toolStripSeparator5.Visible = true;
						this.printToolStripMenuItem.Visible = true;
						this.printPreviewToolStripMenuItem.Visible = true;
						this.refreshToolStripMenuItem.Visible = true;
						this.toolStripSeparator6.Visible = true;
						this.propertiesToolStripMenuItem.Visible = true;
					}
				}
			}
			catch(Exception error)
			{
				PDFUtil.Report.Err(error);
			}
		}
	}
}
