using System;
using System.Drawing;
using System.Windows.Forms;

using DradeZa;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;

using Mirilix.Windows.StampPreviewer;
using Mirilix.Windows.Utilities;

namespace SelviDex.GUI
{
	/**************************************************************************************
	 * Class: StampPreviewer
	 **************************************************************************************/
	public class StampPreviewer : System.Windows.Forms.UserControl
	{
		// The wrapped stamp previewer.
		private Mirilix.Windows.StampPreviewer.StampPreviewer m_oStampPreviewer;
        

		/**********************************************************************************
		 * Constructor: StampPreviewer
		 * Class:       StampPreviewer
		 * 
		 * Purpose: Initializes the stamp previewer component.
		 **********************************************************************************/
		public StampPreviewer()
		{
			// The wrapped control is created inside InitializeComponent, and every member forwards
			// to it, so it exists before the host form's designer code sets KeepAnnotAlive,
			// Opacity, Rotation and ToolTip.
			InitializeComponent();
		}

		#region Member Variable Functions

		/**********************************************************************************
		 * Property: StampName
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Read only property gets the current stamp name.
		 **********************************************************************************/
		public string StampName
		{
			get
			{
				// The StampWrapper values are read only after LoadStamp has returned true, which
				// is when BatchAddStampForm reads them.
				return m_oStampPreviewer.StampWrapper.StampName;
			}
		}

		/**********************************************************************************
		 * Property: StampAuthor
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Read only property gets the current stamp author.
		 **********************************************************************************/
		public string StampAuthor
		{
			get
			{
				return m_oStampPreviewer.StampWrapper.StampAuthor;
			}
		}

		/**********************************************************************************
		 * Property: DefaultBlendMode
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Read only property gets the current stamp's blend mode.
		 **********************************************************************************/
		public BlendModeEnum DefaultBlendMode
		{
			get
			{
				return m_oStampPreviewer.StampWrapper.DefaultBlendMode;
			}
		}

		/**********************************************************************************
		 * Property: DefaultOpacity
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Read only property gets the current stamp's default opacity.
		 **********************************************************************************/
		public float DefaultOpacity
		{
			get
			{
				// A 0..1 fraction; BatchAddStampForm multiplies it by 100 for its percent spin
				// box.
				return m_oStampPreviewer.StampWrapper.DefaultOpacity;
			}
		}

		/**********************************************************************************
		 * Property: DefaultRotation
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Read only property gets the current stamp's default rotation.
		 **********************************************************************************/
		public float DefaultRotation
		{
			get
			{
				// BatchAddStampForm puts this straight into a spin box limited to -180..180.
				return m_oStampPreviewer.StampWrapper.DefaultRotation;
			}
		}

		/**********************************************************************************
		 * Property: StampWidth
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Read only property gets the current stamp's width.
		 **********************************************************************************/
		public float StampWidth
		{
			get
			{
				// BatchAddStampForm treats width and height as points, dividing by 72 to show
				// inches.
				return m_oStampPreviewer.StampWrapper.StampWidth;
			}
		}

		/**********************************************************************************
		 * Property: StampHeight
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Read only property gets the current stamp's height.
		 **********************************************************************************/
		public float StampHeight
		{
			get
			{
				return m_oStampPreviewer.StampWrapper.StampHeight;
			}
		}

		/**********************************************************************************
		 * Property: HotSpot
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Read only property that gets the current stamp's hot spot.
		 **********************************************************************************/
		public Point HotSpot
		{
			get
			{
				return m_oStampPreviewer.HotSpot;
			}
		}

		/**********************************************************************************
		 * Method:  GetGDIBitmap
		 * Class:   StampPreviewer
		 * 
		 * Purpose: Gets the current stamp's bitmap.
		 **********************************************************************************/
		public Bitmap GetGDIBitmap()
		{
			return m_oStampPreviewer.GetGDIBitmap(false);
		}

		/**********************************************************************************
		 * Property: KeepAnnotAlive
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Gets or sets if the stamp should keep its annotation alive.
		 **********************************************************************************/
		public bool KeepAnnotAlive
		{
			get
			{
				return m_oStampPreviewer.KeepAnnotAlive;
			}
			set
			{
				m_oStampPreviewer.KeepAnnotAlive = value;
			}
		}

		/**********************************************************************************
		 * Method:  LoadStamp
		 * Class:   StampPreviewer
		 * 
		 * Purpose: Loads a stamp file returning true if the file was loaded.
		 **********************************************************************************/
		public bool LoadStamp(string pFileName)
		{
			// A false return makes BatchAddStampForm clear the selection and call CloseStamp.
			return m_oStampPreviewer.LoadStamp(pFileName, null);
		}

		/**********************************************************************************
		 * Property: ToolTip
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Gets or sets the tooltip of the preview.
		 **********************************************************************************/
		public string ToolTip
		{
			get
			{
				return m_oStampPreviewer.ToolTip;
			}
			set
			{
				m_oStampPreviewer.ToolTip = value;
			}
		}

		/**********************************************************************************
		 * Property: Rotation
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Gets or sets the rotation of the stamp in the preview.
		 **********************************************************************************/
		public double Rotation
		{
			get
			{
				return m_oStampPreviewer.Rotation;
			}
			set
			{
				// BatchAddStampForm passes the negated spin box value here.
				m_oStampPreviewer.Rotation = value;
			}
		}

		/**********************************************************************************
		 * Property: Opacity
		 * Class:    StampPreviewer
		 * 
		 * Purpose: Gets or sets the opacity of the stamp. Range is 0.0 to 1.0.
		 **********************************************************************************/
		public double Opacity
		{
			get
			{
				return m_oStampPreviewer.Opacity;
			}
			set
			{
				// BatchAddStampForm passes its percent divided by 100, so values run from 0.01 to
				// 1.0.
				m_oStampPreviewer.Opacity = value;
			}	
		}

		/**********************************************************************************
		 * Method: CloseStamp
		 * Class:  StampPreviewer
		 * 
		 * Purpose: Closes the internal doc so that no file handles are open.
		 **********************************************************************************/
		public void CloseStamp()
		{
			// BatchAddStampForm calls this before launching an external editor on the same file.
			m_oStampPreviewer.CloseStamp();
		}

		#endregion

		#region Windows Form Designer Generated Code

		/**********************************************************************************
		 * Method: InitializeComponent
		 * Class:  StampPreviewer
		 * 
		 * Purpose: Sets up the component UI, sets the size and adds the 
		 *			first user control.
		 **********************************************************************************/
		private void InitializeComponent()
		{
			// Create stamp preview before other initializes are called.
			m_oStampPreviewer = new Mirilix.Windows.StampPreviewer.StampPreviewer();

			this.SuspendLayout();

			// 
			// m_oStampPreviewer
			// 
			m_oStampPreviewer.Width = 300;
			m_oStampPreviewer.Height = 200;
			m_oStampPreviewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(m_oStampPreviewer);

			// 
			// this
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(300, 200);
			this.Name = "StampPreviewer";
			this.Text = "StampPreviewer";

			this.ResumeLayout(false);
		}
		#endregion
	}
}
