using System;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Plugins.UI;


namespace SelviDex.GUI
{
    /// <summary>
    /// Common base for settings tabs. Subclasses override the empty virtual hooks, and the host
    /// must call Init before any plugin or units event can reach the tab.
    /// </summary>
    public class ATabin : UserControl
    {
        private System.Windows.Forms.Timer timerDisplay;
        private IContainer components;

        protected APlugin m_oPlugin;
        private TabinPointSelectEnum m_oPointSelection;
        private bool m_bReshow;
        private double m_dX1;
        private double m_dY1;
        private double m_dX2;
        private double m_dY2;
 
        public TabinPointSelectEnum PointSelection
        {
            get
            {
                return m_oPointSelection;
            }
            set
            {
                m_oPointSelection = value;
            }
        }

        [Localizable(true)]
        public string Caption
        {
            get
            {
                return m_Caption;
            }
            set
            {
                m_Caption = value;
            }
        }

        protected string m_Caption = "TabIn"; // labels in the GUI have default value

        protected int m_iHelpContextID = 10; // default HelpContextID is HelpTab

        public override string ToString()
        {
            return m_Caption;
        }

        public ATabin()
        {
            InitializeComponent();
        }

        // User interface initialization
        public virtual void Init(APlugin pPlugin)
        {
            m_oPointSelection = TabinPointSelectEnum.pbNone;
            m_oPlugin = pPlugin;
            // Each Init call adds another set of handlers, so calling Init twice on one tab
            // delivers every event twice.
            pPlugin.OnSaveAsBegin += new OnSaveAsBeginDelegate(this.OnSaveAsBegin);
            pPlugin.OnSaveAsNotify += new OnSaveAsNotifyDelegate(this.OnSaveAsNotify);
            pPlugin.OnSaveAsEnd += new OnSaveAsEndDelegate(this.OnSaveAsEnd);
            pPlugin.OnBatchBegin += new OnBatchBeginDelegate(this.OnBatchBegin);
            pPlugin.OnBatchEnd += new OnBatchEndDelegate(this.OnBatchEnd);
            // m_oUnits is static, so every tab that has run Init is notified of every units
            // change, whichever tab made it.
            m_oUnits.OnUnitsChanged += new OnUnitsChangedDelegate(this.OnUnitsChanged);
        }

        // Resource strings of the tab (its tool tips), read by LoadResourceStrings
        protected System.Resources.ResourceManager m_ResourceManager;

        // Load the tab's resource strings
        public virtual void LoadResourceStrings()
        {
        }

        // Load settings, according to default values or user previous settings
        public virtual void LoadSettings()
        {
        }

        // Save settings, according to default values or user new settings
        public virtual void SaveSettings()
        {
        }

        // Load settings from file, according to default values or user previous settings
        public virtual void LoadSettingsFromFile(string pathName)
        {
        }

        // Execute  when Ok button is clicked
        public virtual void OnOk(object sender, EventArgs e)
        {
        }

        // Execute  to validate user's input
        public virtual void OnValidate()
        {
        }

        public virtual void OnCancel(object sender, EventArgs e)
        {
        }

        public virtual void OnHelp(object sender, EventArgs e)
        {
        }

        // Add numbered page to PDF document
        public virtual void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets = null)
        {
        }

        // SaveAs begin
        public virtual void OnSaveAsBegin(string pFileName)
        {
        }

        // SaveAs notification,
        public virtual void OnSaveAsNotify(PubDoc pPubDoc)
        {
        }

        // SaveAs end
        public virtual void OnSaveAsEnd(string pFileName)
        {
        }

        // Batch published begin
        public virtual void OnBatchBegin()
        {
        }

        // Batch published end
        public virtual void OnBatchEnd()
        {
        }

        // Units have been changed
        public virtual void OnUnitsChanged(Units.BbUnits pNewUnit)
        {
        }
        
        // Handle get rectangle
        public virtual void OnGetRectangle(double x1, double y1, double x2, double y2)
        {
        }

        // Handle get point
        public virtual void OnGetPoint(double x, double y)
        {
        }

        // Return bitmap to be used in preview layer rendering
        public virtual Bitmap PreviewBitmap
        {
            get
            {
                return null;
            }
        }

        // Anchor point in the preview bitmap
        public virtual Point PreviewHotSpot
        {
            get
            {
                return new Point(0,0);
            }
        }

        // Is bitmap drawn as  a logical image (fixed size) or physical (auto-resizable)
        public virtual bool ScalePreviewBitmap
        {
            get
            {
                return false;
            }

        }

        public virtual double PreviewBitmapScale
        {
            get
            {
                return 1.0;
            }
        }
        
        // Return user nominated layout
        public virtual string LayoutName
        {
            get
            {
                return null;
            }
        }

        // Event handler for opening the format dialog from keyboard shortcut
        public virtual void OnTextFormat(object sender, EventArgs e)
        {
            // Before Init, m_oPlugin is null and the shortcut does nothing.
            if (m_oPlugin != null)
            {
                m_oPlugin.OnTextFormat(sender);
            }
        }

        /// <summary>
        /// On the first activation the stored settings are loaded. On a reshow after a pick, the
        /// current values are kept and the pick callback is deferred to the timer, so it runs after
        /// activation returns rather than inside it.
        /// </summary>
        internal void OnActivate(object sender, EventArgs e)
        {
            if (! m_bReshow) LoadSettings(); 
            else if (PointSelection != TabinPointSelectEnum.pbNone) timerDisplay.Enabled = true;
        }

        /// <summary>
        /// This must run before the tab is reactivated. A point pick reads only X1 and Y1; a
        /// rectangle pick reads all four values.
        /// </summary>
        internal void OnSetup(bool pReShow, double x1, double y1, double x2, double y2)
        {
            m_bReshow = pReShow;
            m_dX1 = x1;
            m_dY1 = y1;
            m_dX2 = x2;
            m_dY2 = y2;
        }

        /// <summary>
        /// The tab must be hosted in a form, or FindForm returns null. Setting DialogResult on the
        /// modal host closes it with Retry, and PointSelection records which callback to run when
        /// the tab comes back.
        /// </summary>
        public void GetRectangle()
        {
            PointSelection = TabinPointSelectEnum.pbRectangle;
            FindForm().DialogResult = DialogResult.Retry;
        }
        
        public void GetPoint()
        {
            PointSelection = TabinPointSelectEnum.pbPoint;
            Form oForm = FindForm();
            oForm.DialogResult = DialogResult.Retry;
        }
        
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerDisplay = new System.Windows.Forms.Timer(this.components);
            this.timerDisplay.Interval = 50;
            this.timerDisplay.Tick += new System.EventHandler(this.timerDisplay_Tick);
            // 
            // ATabin
            // 
            this.Name = "ATabin";
            this.Size = new System.Drawing.Size(720, 480);
        }

      
        /// <summary>
        /// The timer is turned off first so that each reshow fires the callback once, about 50 ms
        /// after activation.
        /// </summary>
        private void timerDisplay_Tick(object sender, System.EventArgs e)
        {
            timerDisplay.Enabled = false;
            switch (PointSelection)
            {
                case TabinPointSelectEnum.pbPoint:
                     // PointSelection is reset before the callback so a callback that calls
                     // GetPoint or GetRectangle again is not overwritten. With pbNone nothing
                     // runs.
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
            get
            {
                return m_iHelpContextID;
            }
            set
            {
                m_iHelpContextID = value;
            }
        }

        /// <summary>
        /// pFile must be the full manifest resource name in the subclass's assembly. A missing
        /// resource, or any other load error, returns null.
        /// </summary>
        protected Bitmap LoadBitmapFromResource(string pFile)
        {
            // Load the bitmap now from a resource
            try
            {
                Assembly thisAssembly = Assembly.GetAssembly(this.GetType());
                System.IO.Stream bitMapStream = thisAssembly.GetManifestResourceStream(pFile);
                Bitmap oBitmap = new Bitmap(bitMapStream);
                // Pixels of exactly this magenta become transparent.
                oBitmap.MakeTransparent(Color.FromArgb(255, 0, 255));
                return oBitmap;
            }
            catch (Exception)
            {
                // Can't load the bitmap
                return null;
            }
        }
        /// <summary>
        /// Shared by all tabs and starts in inches.
        /// </summary>
        public static Units m_oUnits = new Units(Units.BbUnits.Inches);
    }
}
