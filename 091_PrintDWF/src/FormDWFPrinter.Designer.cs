using System;
using System.Windows.Forms;
using System.Drawing;
using PrintUtil;
using AxExpressViewerDll;

namespace PrintDWF
{
	/// <summary>
	/// Hidden form that hosts the DWF viewer and prints the listed files.
	/// </summary>
	public class FormDWFPrinter : System.Windows.Forms.Form
	{
		private AxCExpressViewerControl m_oDWFViewer;


		private System.ComponentModel.IContainer components = null;
		private static string[] sProcessFiles;
		private static int iErrorCode;
		private static bool bQuite;
		private Printer m_oPrinter;
		private int m_iProcessFile;
		private bool m_bVirgin;
		private System.Windows.Forms.Timer timerProcessor;

		/// <summary>
		/// Default initializer.
		/// </summary>
		public FormDWFPrinter()
		{
			m_oDWFViewer = null;
			m_bVirgin = true;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitDWFComponent();

			m_iProcessFile = 0;
			m_oPrinter = null;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormDWFPrinter));
			this.timerProcessor = new System.Windows.Forms.Timer(this.components);
			this.timerProcessor.Tick += new System.EventHandler(this.timerProcessor_Tick);
			//
			// FormDWFPrinter
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 18);
			this.ClientSize = new System.Drawing.Size(132, 108);
			this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormDWFPrinter";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "DWF Printer";
			this.Load += new System.EventHandler(this.FormDWFPrinter_Load);
			this.Activated += new System.EventHandler(this.FormDWFPrinter_Activated);

		}

		/// <summary>
		/// Create and intialize an empty DWF viewer control.
		/// </summary>
		private void InitDWFComponent()
		{
			m_oDWFViewer = new AxCExpressViewerControl();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormDWFPrinter));

			this.SuspendLayout();
			// 
			// DWFViewer
			// 
			((System.ComponentModel.ISupportInitialize)(this.m_oDWFViewer)).BeginInit();
			this.m_oDWFViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oDWFViewer.Enabled = true;
			this.m_oDWFViewer.Location = new System.Drawing.Point(0, 0);
			this.m_oDWFViewer.Name = "dwfViewer";
			this.m_oDWFViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("dwfViewer.OcxState")));
			this.m_oDWFViewer.Size = new System.Drawing.Size(132, 108);
			this.m_oDWFViewer.TabIndex = 0;
			this.Controls.Add(m_oDWFViewer);
			((System.ComponentModel.ISupportInitialize)(this.m_oDWFViewer)).EndInit();
			this.ResumeLayout(false);
		}


		#endregion

		/// <summary>
		/// Process the dwf files.
		/// </summary>
		/// <param name="argv">
		///	0 					: the files to process.
		///	1 					: /s	= quite mode. 
		/// </param>
		/// <returns>returns 0 if no error.</returns>
		[STAThread]
		static int Main(string[] argv)
		{
			try
			{
				iErrorCode = 0;
				bQuite = false;

				if(argv.Length == 1 || argv.Length == 2)
				{
					if(argv.Length == 2)
					{
						if(argv[1] == "/s"  || argv[1] == "/S")
						{
							bQuite = true;
						}
						else
						{
							return -1;
						}
					}

					//get list of file names.
					string sFileName = argv[0];
					if(System.IO.File.Exists(sFileName))
					{
						System.IO.StreamReader reader = new System.IO.StreamReader(sFileName, System.Text.Encoding.UTF8);
						string sBuffer = reader.ReadToEnd();
						reader.Close();

						sProcessFiles = sBuffer.Split('\n');

						if(sProcessFiles.Length > 0)
						{
							using (FormDWFPrinter formDWF = new FormDWFPrinter())
							{
								Application.Run(formDWF);
							}
						}
					}
					else
					{
						return -1;
					}
				}
				else
				{
					iErrorCode = -1;
				}
			}
			catch
			{
				iErrorCode = 3;
			}
			return (iErrorCode);
		}

		private void FormDWFPrinter_Load(object sender, System.EventArgs e)
		{
			LoadPrinter();
		}

		private void FormDWFPrinter_Activated(object sender, System.EventArgs e)
		{
			if(m_bVirgin)
			{
				m_bVirgin = false;
				Application.DoEvents();
				timerProcessor.Enabled = true;
			}
		}
		
		/// <summary>
		/// Load the Mirilix PDF Printer
		/// </summary>
		private void LoadPrinter()
		{
			PrintInfo poPrintInfo = new PrintInfo();
			for(Printer poPrinter = (Printer)poPrintInfo.printers().head(); poPrinter != null; poPrinter = (Printer)poPrinter.next())
			{
				if(poPrinter.name() == "Mirilix PDF")
				{
					m_oPrinter = poPrinter;
					break;
				}
			}
		}

		/// <summary>
		/// Print a DWF File to pdf file.
		/// </summary>
		/// <param name="pFileName"></param>
		/// <param name="pOutFile"></param>
		/// <returns>True if success.</returns>
		private bool PrintDWF(string pFileName, string pOutFile)
		{
			try
			{
				if(pFileName != null && pFileName.Length > 0)
				{
					//remove .pdf extension.
					string sFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(pOutFile), System.IO.Path.GetFileNameWithoutExtension(pOutFile));
					string ext = System.IO.Path.GetExtension(pOutFile);
					Application.DoEvents();
					//load the dwf file.
					m_oDWFViewer.GetType().InvokeMember("SourcePath", System.Reflection.BindingFlags.SetProperty, null, m_oDWFViewer, new object[]{pFileName});
					Application.DoEvents();
		
					//let viewer control set up.
					System.Threading.Thread.Sleep(100);
					Application.DoEvents();

					//get access to the viewer control.
					object oViewer = m_oDWFViewer.GetType().InvokeMember("Viewer", System.Reflection.BindingFlags.GetProperty, null, m_oDWFViewer, null);
					//turn off tool bars in the viewer.
					oViewer.GetType().InvokeMember("ToolBarVisible", System.Reflection.BindingFlags.SetProperty, null, oViewer, new object[]{false});
		
					int iCount = 1;
		
					oViewer.GetType().InvokeMember("WaitForPageLoaded", System.Reflection.BindingFlags.InvokeMethod, null, oViewer, null);

					//get the pages of the dwf and show the first one.
					object oPages = oViewer.GetType().InvokeMember("Pages", System.Reflection.BindingFlags.GetProperty, null, oViewer, null);
					object oPage = oPages.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, oPages, new object[]{1});
					oViewer.GetType().InvokeMember("Page", System.Reflection.BindingFlags.SetProperty, null, oViewer, new object[]{oPage});
					oViewer.GetType().InvokeMember("WaitForPageLoaded", System.Reflection.BindingFlags.InvokeMethod, null, oViewer, null);
					object oView = oPage.GetType().InvokeMember("View", System.Reflection.BindingFlags.GetProperty, null, oPage, null);

					//print all the pages.
					if(m_oPrinter != null)
					{
						System.Threading.Thread.Sleep(100);
						Application.DoEvents();

						iCount = (int)oPages.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, oPages, null);
						for(int iPage=1; iPage<=iCount; iPage++)
						{
							m_oDWFViewer.GetType().InvokeMember("ExecuteCommand", System.Reflection.BindingFlags.InvokeMethod, null, m_oDWFViewer, new object[]{"FITTOWINDOW"});
							oPage = oPages.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, oPages, new object[]{iPage});
							oViewer.GetType().InvokeMember("Page", System.Reflection.BindingFlags.SetProperty, null, oViewer, new object[]{oPage});
							oViewer.GetType().InvokeMember("WaitForPageLoaded", System.Reflection.BindingFlags.InvokeMethod, null, oViewer, null);
							oView = oPage.GetType().InvokeMember("View", System.Reflection.BindingFlags.GetProperty, null, oPage, null);

							//====================================
							//try to calculate the paper size
							//used to print the pdf page.
							//====================================

							//dimentions of the rectangle of pdf page.
							PrintUtil.Paper poPaper = (PrintUtil.Paper)m_oPrinter.papers().head();
							PrintUtil.Paper poPaperClosest = null;
							PrintUtil.Paper poPaperPerfect = null;
							double closestDelt_H = double.MaxValue;
							double closestDelt_W = double.MaxValue;
							bool bClosestLandscape = false;
							bool bPerfectLandscape = false;

							double viewHeight_mm = 0;
							double viewWidth_mm = 0;
							double viewTop = (double)oView.GetType().InvokeMember("Top", System.Reflection.BindingFlags.GetProperty, null, oView, null);
							double viewBottom = (double)oView.GetType().InvokeMember("Bottom", System.Reflection.BindingFlags.GetProperty, null, oView, null);
							double viewRight = (double)oView.GetType().InvokeMember("Right", System.Reflection.BindingFlags.GetProperty, null, oView, null);
							double viewLeft = (double)oView.GetType().InvokeMember("Left", System.Reflection.BindingFlags.GetProperty, null, oView, null);
							if(viewTop > 129 || viewRight > 129)
							{
								viewWidth_mm = (viewRight - viewLeft);
								viewHeight_mm = (viewTop - viewBottom);
							}
							else
							{
								viewWidth_mm = (viewRight - viewLeft) * 25.4;
								viewHeight_mm = (viewTop - viewBottom) * 25.4;
							}

							double toleranceValue = 6.36;
							int iTrys = 0;
							while(poPaperPerfect == null && iTrys < 4)
							{
								iTrys++;
								//scan all pages installed on the mirilix printer for paper size match.
								poPaper = (PrintUtil.Paper)m_oPrinter.papers().head();
								while(poPaper != null)
								{
									//sizes to check.
									double sizeHeight = poPaper.size().height() / 10.0;
									double sizeWidth = poPaper.size().width() / 10.0;

									if( Math.Abs(sizeHeight - viewHeight_mm) <= toleranceValue &&
										Math.Abs(sizeWidth - viewWidth_mm) <= toleranceValue)
									{
										//exact match found for portrait.
										poPaperPerfect = poPaper;
										poPaperPerfect.setOrientation(0);	//forece portraint.
										bPerfectLandscape = (sizeHeight < sizeWidth);
										break;
									}
									else if(	Math.Abs(sizeWidth - viewHeight_mm) <= toleranceValue && 
												Math.Abs(sizeHeight - viewWidth_mm) <= toleranceValue)
									{
										//exact match found landscape.
										poPaperPerfect = poPaper;
										poPaperPerfect.setOrientation(1);	//forece landscape.
										bPerfectLandscape = (sizeHeight > sizeWidth);
										break;
									}
									else if(sizeHeight > viewHeight_mm && 
											(sizeHeight - viewHeight_mm) < closestDelt_H &&
											sizeWidth > viewWidth_mm &&
											(sizeWidth - viewWidth_mm) < closestDelt_W)
									{
										//found a close match for portrait.
										closestDelt_H = sizeHeight - viewHeight_mm;
										closestDelt_W = sizeWidth - viewWidth_mm;
										poPaperClosest = poPaper;
										poPaperClosest.setOrientation(0);	//forece portrint.
										bClosestLandscape = (sizeHeight < sizeWidth);
									}
									else if (sizeWidth > viewHeight_mm && 
											(sizeWidth - viewHeight_mm) < closestDelt_H &&
											sizeHeight > viewWidth_mm &&
											(sizeHeight - viewWidth_mm) < closestDelt_W) 
									{
										//found a close match for landscape.
										closestDelt_H = sizeWidth - viewHeight_mm;
										closestDelt_W = sizeHeight - viewWidth_mm;
										poPaperClosest = poPaper;
										poPaperClosest.setOrientation(1);	//forece landscape.
										bClosestLandscape = (sizeHeight > sizeWidth);
									}
									poPaper = (PrintUtil.Paper)poPaper.next();
								}
								//if paper size is not found try to use a close match.
								if(poPaperPerfect == null)
								{
									if(poPaperClosest != null)
									{
										poPaperPerfect = poPaperClosest;
										bPerfectLandscape = bClosestLandscape;
									}
									else
									{
										toleranceValue = toleranceValue * 2;
									}
								}
							}

							if(poPaperPerfect != null)
							{
								//get a printer DC object.
								PrintUtil.DeviceContext poDC = m_oPrinter.createDC(poPaperPerfect, 1, false);

								//create the file name to save the pdf as. source dwf file name + page number.
								string sTemp = (string)m_oDWFViewer.GetType().InvokeMember("SourcePath", System.Reflection.BindingFlags.GetProperty, null, m_oDWFViewer, null);
								string sFile =  System.IO.Path.GetFileNameWithoutExtension(sTemp) + "_" + iPage.ToString();
                                string dfdFile =  sFileName + "_" + iPage.ToString() + "_" + (bPerfectLandscape?"3":"0") +ext;
                                poDC.StartDocW(sFile, dfdFile);
								poDC.StartPage();

								double x = (double)oView.GetType().InvokeMember("Left", System.Reflection.BindingFlags.GetProperty, null, oView, null);
								double y = (double)oView.GetType().InvokeMember("Bottom", System.Reflection.BindingFlags.GetProperty, null, oView, null);

								oViewer.GetType().InvokeMember("PrintEx", System.Reflection.BindingFlags.InvokeMethod, null, oViewer, new object[]{poDC.asLong(), x, y, viewRight, viewTop, true});					
				
								poDC.EndPage();
								poDC.EndDoc();
							}
							else
							{
								iErrorCode = 4;
							}
						}
						//let last page catch up.
						System.Threading.Thread.Sleep(100);
						Application.DoEvents();

						//update count just to be sure it is right.
						oPages = oViewer.GetType().InvokeMember("Pages", System.Reflection.BindingFlags.GetProperty, null, oViewer, null);
						iCount = (int)oPages.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, oPages, null);
					}
					else
					{
						iErrorCode = 5;
					}
				}
			}
			catch(Exception e)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("Error processing file: \n\n\t");
				sb.Append(pFileName);
				sb.Append("\n\n");
				sb.Append(e.Message);
				sb.Append("\nPossible solution: Upgrade the DWF Viewer to the newest version!");
				if(!bQuite)
				{
					MessageBox.Show(this, sb.ToString(), "Mirilix DWF Process", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				iErrorCode = 3;
				return false;
			}
			return true;
		}

		private void timerProcessor_Tick(object sender, System.EventArgs e)
		{
			timerProcessor.Enabled = false;
			try
			{
				if(m_iProcessFile + 1 < sProcessFiles.Length)
				{
					timerProcessor.Interval = 25;
				}
				else
				{
					Close();
					return;
				}

				string sDWFFile = sProcessFiles[m_iProcessFile++].Trim();
				string sOutFile = sProcessFiles[m_iProcessFile++].Trim();

				//delete the file if it already exists.
				if(System.IO.File.Exists(sOutFile))
				{
					System.IO.File.Delete(sOutFile);
				}

				if(sDWFFile != null)
				{
                    if (System.IO.File.Exists(sDWFFile)) 
                    {
                        PrintDWF(sDWFFile, sOutFile);
                    }
                    else
                    {
                        iErrorCode = 2;
                    }
				}
				else
				{
					iErrorCode = 2;
				}
			}
			catch(Exception ex)
			{
				iErrorCode = 3;
				timerProcessor.Enabled = false;

				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("Error processing files!\n");
				sb.Append(ex.Message);
				if(!bQuite)
				{
					MessageBox.Show(this, sb.ToString(), "Mirilix DWF Process", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				Close();
				return;
			}
			timerProcessor.Enabled = true;
		}
	}
}
