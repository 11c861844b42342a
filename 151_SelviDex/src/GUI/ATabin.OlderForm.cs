/*
 * Provides a base tab control that a plugin dialog hosts. Derived tabs override its virtual hooks
 * for settings, dialog buttons, save-as and batch notifications, unit changes and preview images.
 * Init ties the tab to its plugin and subscribes the save-as, batch and units hooks. Picking a
 * point or rectangle takes a round trip: GetPoint or GetRectangle records the wanted mode and
 * closes the hosting form with Retry. Later, OnSetup stores the reshow flag and the coordinates,
 * OnActivate starts a one-shot timer, and its tick hands the stored coordinates to OnGetPoint or
 * OnGetRectangle.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace SelviDex.GUI
{
    public class ATabin : UserControl
    {
        protected APlugin m_oPlugin;                                          
        /// <summary>
        /// Pending pick mode. GetPoint and GetRectangle set it; Init and the timer tick clear it
        /// back to pbNone.
        /// </summary>
        private TabinPointSelectEnum m_oPointSelection;              
        /// <summary>
        /// True when OnSetup reports that the tab is being shown again, in which case OnActivate
        /// skips LoadSettings so the tab keeps its current state.
        /// </summary>
        private bool m_bReshow;                                                

        /// <summary>
        /// Coordinates stored by OnSetup. The timer tick forwards X1 and Y1 for a point pick, and
        /// all four for a rectangle pick.
        /// </summary>
        private double m_dX1;
        private double m_dY1;
        private double m_dX2;
        private double m_dY2;
        

        /// <summary>
        /// Static, so a single units object is shared by every tab, and each Init adds that
        /// instance's OnUnitsChanged handler to its event.
        /// </summary>
        public static Units m_oUnits = new Units(Units.BbUnits.Inches);     

        protected String m_Caption = "TabIn";  
        protected int m_iHelpContextID = 10;		// default id
        private Timer timerDisplay;
        private System.ComponentModel.IContainer components;

        
        public TabinPointSelectEnum PointSelection
        {
            get { return m_oPointSelection; }
            set { m_oPointSelection = value; }
        }

        [Localizable(true)]
        public String Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }


        public override string ToString()
        {
            return m_Caption;
        }
        #region Initialization

        public ATabin()
        {
            InitializeComponent();
        }

        public virtual void Init(APlugin pPlugin)
        {
            // Clearing the mode here stops a reused tab from replaying an earlier pick.
            m_oPointSelection = TabinPointSelectEnum.pbNone;

            m_oPlugin = pPlugin;
            pPlugin.OnSaveAsBegin += new OnSaveAsBeginDelegate(OnSaveAsBegin);
            pPlugin.OnSaveAsNotify += new OnSaveAsNotifyDelegate(OnSaveAsNotify);
            pPlugin.OnSaveAsEnd += new OnSaveAsEndDelegate(OnSaveAsEnd);
            pPlugin.OnBatchBegin += new OnBatchBeginDelegate (OnBatchBegin);
            pPlugin.OnBatchEnd += new OnBatchEndDelegate (OnBatchEnd);
            m_oUnits.OnUnitsChanged += new OnUnitsChangedDelegate (OnUnitsChanged);
        }

        public virtual void LoadSettings()                           
        {
        }

        public virtual void SaveSettings()                        
        {
        }
        public virtual void LoadSettingsFromFile(string pathName)
        {

        }
        #endregion

        #region Event Handlers

        public virtual void OnOk(Object sender, EventArgs e)       
        {
        }

        public virtual void OnValidate()                                    
        {
        }

        public virtual void OnCancel(object sender, EventArgs e)   
        {
        }

        public virtual void OnHelp(object sender, EventArgs e)     
        {
        }

        public virtual void OnAddPage(PubDoc pPubDoc, String pSheetName, Boolean pSilent, bool? prefixSheets = null)
        {
        }

        public virtual void OnSaveAsBegin (String pFileName)
        {
        }

        public virtual void OnSaveAsNotify (PubDoc pPubDoc)
        {
        }

        public virtual void OnSaveAsEnd (String pFileName)
        {
        }

        public virtual void OnBatchBegin ()
        {
        }

        public virtual void OnBatchEnd ()
        {
        }

        public virtual void OnUnitsChanged (Units.BbUnits pNewUnit)
        {
        }

        public virtual void OnGetRectangle (double x1, double y1, double x2, double y2)
        {
        }

        public virtual void OnGetPoint(double x, double y)
        {
        }
        #endregion

        #region Color Preview Image
        public virtual Bitmap PreviewBitmap
        {
            get {return null;}
        }

        public virtual Point PreviewHotSpot
        {
            get {return new Point (0, 0);}
        }
        #endregion

        #region Label/Bitmap Scaling
        public virtual bool ScalePreviewBitmap
        {
            get { return false; }
        }

        public virtual double PreviewBitmapScale
        {
            get { return 1.0; }
        }
        #endregion Label/Bitmap Scaling

        #region Layout Alias
        public virtual String LayoutName
        {
            get { return null; }
        }
        #endregion Layout Alias

        #region Event handling

        // called after dialog to add tab is created but before it is shown
        internal void OnActivate (Object sender, EventArgs e)
        {
            // On a first show the tab loads its settings and returns without starting the timer,
            // even if a pick mode is set.
            if (!m_bReshow)    
            {								
                LoadSettings ();				// allow to load settings custom for this tab
                return;
            }

            // The callback is delayed through the 50 ms timer rather than called here, so the pick
            // is delivered after this activation handler has returned.
            if (PointSelection != TabinPointSelectEnum.pbNone) 
                timerDisplay.Enabled = true;
        }

        public virtual void OnTextFormat(object sender, EventArgs e)
        {
            if (m_oPlugin != null)
            {
                m_oPlugin.OnTextFormat(sender);
            }
        }
        #endregion 

        #region Inter-Function Calls

        /// <summary>
        /// Must run before OnActivate, because OnActivate reads m_bReshow and the timer tick reads
        /// these coordinates.
        /// </summary>
        internal void OnSetup(bool pReShow, double x1, double y1, double x2, double y2)
        {
            m_bReshow = pReShow;
            m_dX1 = x1;
            m_dY1 = y1;
            m_dX2 = x2;
            m_dY2 = y2;
        }


        #endregion

        public void GetRectangle() 
        {
            // Setting DialogResult on a modal form closes it. Retry marks the close as a pick
            // request, and the mode stays recorded until the tab is reshown.
            m_oPointSelection = TabinPointSelectEnum.pbRectangle;
            Form f = FindForm();
            f.DialogResult = DialogResult.Retry;  //calldialog
        }

        public void GetPoint()
        {
            m_oPointSelection = TabinPointSelectEnum.pbPoint;
            Form f = FindForm();
            f.DialogResult = DialogResult.Retry;  //calldialog 
        }


        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerDisplay = new System.Windows.Forms.Timer(this.components);
            // 
            // timerDisplay
            // 
            this.timerDisplay.Interval = 50;
            this.timerDisplay.Tick += new System.EventHandler(this.timerDisplay_Tick);
            // 
            // ATabin
            // 
            this.Name = "ATabin";
            this.Size = new System.Drawing.Size(720, 480);

        }
        #endregion

        /// <summary>
        /// Disables itself first so that each activation delivers only one callback. PointSelection
        /// is reset before the callback, which lets an override start a new pick; with pbNone the
        /// tick does nothing.
        /// </summary>
        private void timerDisplay_Tick(object sender, EventArgs e)
        {
            timerDisplay.Enabled = false;

            switch (PointSelection)
            {
                case TabinPointSelectEnum.pbPoint:
                    PointSelection = TabinPointSelectEnum.pbNone;
                    OnGetPoint(m_dX1, m_dY1);
                    break;
                case TabinPointSelectEnum.pbRectangle:
                    PointSelection = TabinPointSelectEnum.pbNone;
                    OnGetRectangle(m_dX1, m_dY1, m_dX2, m_dY2);
                    break;
            }
        }

        public int HelpContextID
        {
            get { return m_iHelpContextID; }
            set { m_iHelpContextID = value; }
        }


        protected Bitmap LoadBitmapFromResource(string pFile)
        {
            // Any failure, such as an unknown resource name, returns null, so callers must handle
            // a null bitmap.
            try
            {
                // Uses the assembly of the runtime type, so a derived tab in another assembly
                // reads its own embedded resources.
                Assembly assembly = Assembly.GetAssembly (this.GetType());
                Stream stream = assembly.GetManifestResourceStream(pFile);
                Bitmap newBitmap = new Bitmap(stream);
                // Pure magenta pixels become transparent.
                newBitmap.MakeTransparent(Color.FromArgb(255, 0, 255));

                return newBitmap;
            }
            catch (Exception)
            {
                return null;
            }

        }
    }
}
