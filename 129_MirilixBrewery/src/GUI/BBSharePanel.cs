/*
 * Provides a user control split by a splitter into two panels, each hosting one child that is kept
 * visible and docked to fill its panel. A control added directly to the user control is moved into
 * the first empty panel. Setting VisibleOne or VisibleTwo runs normalize, which docks the panels
 * along the current orientation, hides whatever is switched off and places the splitter at Percent
 * of the control's height or width. Resizing reapplies that percentage, and dragging the splitter
 * recomputes Percent from panel1's size.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Brewery.GUI
{
    /// <summary>
    /// Control with two panels separated by a splitter.
    /// </summary>
    public class BBSharePanel : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// True stacks the panels top and bottom and measures by height; false places them side by
        /// side and measures by width. Changing this alone re-docks nothing; the new orientation is
        /// applied on the next VisibleOne or VisibleTwo assignment.
        /// </summary>
        private bool vertical = true;
        /// <summary>
        /// The share of the control's height or width given to panel1; the Percent setter keeps it
        /// within 0..100.
        /// </summary>
        private int percent = 50;
        private bool visibleOne = true;
        private bool visibleTwo = true;

        public BBSharePanel()
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            // The handlers are attached after InitializeComponent, so the panels exist when they
            // are subscribed and the three built-in children added there never reach
            // BBSharePanel_ControlAdded.
            this.ControlAdded += 
                new System.Windows.Forms.ControlEventHandler(this.BBSharePanel_ControlAdded);
            this.panel1.ControlAdded += 
                new System.Windows.Forms.ControlEventHandler(this.panel_ControlAdded);
            this.panel2.ControlAdded +=
                new System.Windows.Forms.ControlEventHandler(this.panel_ControlAdded);
            this.splitter1.SplitterMoved +=
                new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
            this.Resize +=
                new EventHandler(BBSharePanel_Resize);
        }
        ///
        /// Orientation
        ///
        public Boolean Vertical
        {
            get { return vertical; }
            set { vertical = value; }
        }
        public Boolean Horizontal
        {
            get { return !Vertical; }
            set { Vertical = !value; }
        }

        //
        // these two functions translate dimensions to help with orientation
        //
        public void setControlDim(Control c, int value)
        {
            if ( vertical )
            {
                c.Height = value;
            }
            else
            {
                c.Width = value;
            }
        }
        public int getControlDim(Control c)
        {
            if ( this.Vertical )    return c.Height;
            if ( this.Horizontal ) return c.Width;
            return -1;
        }

        public int Percent
        {
            get { return percent; }
            set
            {
                // Values outside 0..100 are ignored and the old percentage stays, e.g. setting 150
                // leaves 50 in place.
                if ( value >= 0 && value <= 100 )
                {
                    percent = value;
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BBSharePanel));
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // splitter1
            // 
            this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // BBSharePanel
            // 
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel1);
            this.Name = "BBSharePanel";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion

        private void BBSharePanel_ControlAdded(
            object sender, 
            System.Windows.Forms.ControlEventArgs e)
        {
            //
            // check if we have two panel inside of this control and 
            // any one more control added
            //
            if ( this.Controls.Count == 4 )
            {
                Control control = this.Controls[3];
                this.Controls.RemoveAt(3);

                if ( this.panel1.Controls.Count == 0 )
                {
                    this.panel1.Controls.Add(control);
                }
                else
                {
                    if ( this.panel2.Controls.Count == 0 )
                    {
                        this.panel2.Controls.Add(control);
                    }
                }
            }
        }

        private void panel_ControlAdded(
                object sender, 
                System.Windows.Forms.ControlEventArgs e)
        {
            e.Control.Visible = true;
            e.Control.Dock = DockStyle.Fill;
            e.Control.DockChanged += new EventHandler(this.Control_DockChanged);
            e.Control.VisibleChanged += new EventHandler(this.Control_VisibleChanged);
        }
        private void Control_DockChanged(object sender, System.EventArgs e)
        {
            Control c = (Control)sender;
            c.Dock = DockStyle.Fill;
        }

        public Boolean VisibleOne
        {
            get { return visibleOne; }
            set { visibleOne = value; normalize(); }
        }

        public Boolean VisibleTwo
        {
            get { return visibleTwo; }
            set { visibleTwo = value; normalize(); }
        }
        /// <summary>
        /// Only the first child of each panel is matched, and it is made visible again while its
        /// panel reports visible. Control.Visible reads false while any parent is hidden, so a
        /// child inside a hidden panel is left alone.
        /// </summary>
        private void Control_VisibleChanged(
            object sender,
            System.EventArgs e)
        {
            Control c = (Control)sender;
            // user set panel1
            if ( panel1.Controls.Count > 0 && panel1.Controls[0] == c )
            {
                // keep panel "track"
                if (panel1.Visible)
                {
                    c.Visible = true;
                }
            }
            else if ( panel2.Controls.Count > 0 && panel2.Controls[0] == c )
            {
                 // keep panel "track"
                if ( panel2.Visible ) 
                {
                    c.Visible = true;
                }
            }
        }

        /// <summary>
        /// Both flags set gives the split layout. With only one flag set, that panel fills the
        /// control and the other panel and the splitter are hidden. With neither set, the whole
        /// control is hidden. Percent is not changed in any case.
        /// </summary>
        private void normalize()
        {
            if ( this.VisibleOne )
            {
                this.Visible = true;
                if ( this.VisibleTwo )
                {
                    if ( vertical )
                    {
                        // panel1 and the splitter dock to the same edge; panel1 was added last to
                        // Controls, so WinForms lays it out first, which puts the splitter right
                        // after it and lets panel2 fill the rest.
                        panel1.Dock = DockStyle.Top;
                        splitter1.Dock = DockStyle.Top;
                    }
                    else
                    {
                        panel1.Dock = DockStyle.Left;
                        splitter1.Dock = DockStyle.Left;
                    }
                    panel2.Dock = DockStyle.Fill;

                    panel1.Visible = true;
                    panel2.Visible = true;
                    splitter1.Visible = true;
                    // SplitPosition sizes panel1, e.g. a vertical control 300 px tall at 40
                    // percent gets a 120 px panel1.
                    splitter1.SplitPosition = this.getControlDim(this) * this.percent / 100;
                }
                else
                {
                    panel1.Visible = true;
                    panel2.Visible = false;
                    splitter1.Visible = false;
                    panel1.Dock = DockStyle.Fill;
                }
            }
            else if ( this.VisibleTwo )
            {
                this.Visible = true;
                panel1.Visible = false;
                panel2.Visible = true;
                splitter1.Visible = false;
                panel2.Dock = DockStyle.Fill;
            }
            else
            {
                this.Visible = false;
            }
        }

        private void BBSharePanel_Resize(object sender, System.EventArgs e)
        {
            // keep the percentage
            int p = this.percent;
            // Percent is saved and written back around this assignment, so any SplitterMoved
            // handling it triggers cannot replace the stored value with one rounded from pixels;
            // e.g. 301 px at 33 percent gives 99 px, and 99 * 100 / 301 would yield 32.
            splitter1.SplitPosition = getControlDim(this) * percent / 100;
            this.percent = p;
        }

        /// <summary>
        /// called when user is moving the splitter - not when changing dock,
        /// etc
        /// </summary>
        private void splitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            // A zero-size control would cause a division by zero, so Percent becomes 50 when
            // panel1 is also zero and 100 otherwise.
            if ( this.getControlDim(this) == 0 ) {
                if ( this.getControlDim(panel1) == 0 ) {
                    Percent = 50;
                } else {
                    Percent = 100;
                }
            } else {
                // Integer division truncates, e.g. panel1 at 150 px of 400 px gives 37, not 37.5.
                Percent = this.getControlDim(panel1) * 100 / this.getControlDim(this);
            }
        }
    }
}
