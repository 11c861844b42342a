/*
 * Lets the user pick a window by pointing at it over a preview and clicking, then turns the pick
 * into configuration data. The caller fills Windows with top-level windows, which WindowList
 * gathers. Moving the pointer finds the deepest window whose region holds the point, stores it as
 * the candidate and repaints a blue outline around it. A click walks each top-level window
 * depth-first with three visitors to find the tree holding the candidate. It then stores that
 * tree's config, the path down to the candidate and a screen image, and closes. Escape clears all
 * results and closes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Hydra.Job.WindowHandler;
using Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses;
using System.Collections.Generic;
using windowType = Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses.WindowHandlerConfig.windowType;

/// <summary>
/// Stores only the top-level windows from the enumerator, in enumeration order; go walks every
/// descendant but adds nothing to the list.
/// </summary>
internal class WindowList: IEnumerable {
	public WindowList(){
		WindowEnumerator enumerator = new WindowEnumerator( false, true );
		
		_whole = new ArrayList();
		
		foreach( Window w in enumerator ){
			_whole.Add( w );
			
			go( w );
		}
	}
	
	private void go( Window w ){
		
		foreach (Window child in w) {
			go (child);
		}
	}
	public IEnumerator GetEnumerator(){
		return _whole.GetEnumerator();
	}
	
	ArrayList _whole;
}

internal class WindowSelectorForm : System.Windows.Forms.Form {
	public WindowSelectorForm() {
		this.whoa();
	}

	protected override void Dispose( bool disposing ) {
		if( disposing && _components != null ) {
			_components.Dispose();
		}
		base.Dispose( disposing );
	}
	
	private void whoa(){
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( WindowSelectorForm ) );
		this.ScreenPreview = new System.Windows.Forms.PictureBox();
		this.SuspendLayout();
		// 
		// pictureBox
		// 
		this.ScreenPreview.Cursor = System.Windows.Forms.Cursors.Hand;
		this.ScreenPreview.Dock = System.Windows.Forms.DockStyle.Fill;
		this.ScreenPreview.Location = new System.Drawing.Point( 0, 0 );
		this.ScreenPreview.Name = "pictureBox";
		this.ScreenPreview.Size = new System.Drawing.Size( 292, 273 );
		this.ScreenPreview.TabIndex = 0;
		this.ScreenPreview.TabStop = false;
		this.ScreenPreview.Click += new EventHandler( this.pictureBox_Click );
		this.ScreenPreview.Paint += new System.Windows.Forms.PaintEventHandler( this.pictureBox_Paint );
		this.ScreenPreview.MouseMove += new System.Windows.Forms.MouseEventHandler( this.pictureBox_MouseMove );
		// 
		// FormWindowSelector
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
		this.ClientSize = new System.Drawing.Size( 292, 273 );
		this.Controls.Add( this.ScreenPreview );
		this.Icon = ((System.Drawing.Icon)(resources.GetObject( "$this.Icon" )));
		this.Name = "FormWindowSelector";
		this.Text = "Form2";
		this.KeyUp += new KeyEventHandler( this.FormClosed );
		this.ResumeLayout( false );
	}

	internal System.Windows.Forms.PictureBox ScreenPreview;
	/// <summary>
	/// Must be set before the pointer moves over the preview, since select enumerates it with no
	/// null check.
	/// </summary>
	public WindowList Windows {
		get {
			return _whole;
		}
		set {
			_whole = value;
		}
	}
    public windowType ResultWindow {
        get {
            return _windowTree;
        }
        set {
            _windowTree = value;
        }
    }
    public List<windowType> ResultWindows {
        get {
            return _windowInspectTree;
        }
        set {
            _windowInspectTree = value;
        }
    }
	
	/// <summary>
	/// Repaints only when the hit window differs from the one seen at the last move, so moving
	/// inside one window causes no redraw; when nothing is hit, the old outline stays.
	/// </summary>
	void pictureBox_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e ) {
		if( this.select( e.X, e.Y, this.Windows ) ) {
			if( _candidate != _beach ) {
				this.Refresh();
			}
			_beach = _candidate;
		}
	}
	
	/// <summary>
	/// Returns true if any window at this level contains the point, stopping at the first hit in
	/// enumeration order, then recurses into that window's children. The hit window becomes the
	/// candidate only if none of its children holds the point, so the deepest window wins. Example:
	/// a point inside frame F and its button B sets _candidate to B, and the call on F returns
	/// true. Mouse coordinates are compared to WindowRegion unconverted.
	/// </summary>
	private bool select( int x, int y, IEnumerable to ) {
		foreach( Window contender in to ) {
            if (contender.WindowRegion.Contains(x, y))
            {
				
				bool check = this.select( x, y, contender );
				
				if( !check ){
					_candidate = contender;
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	public Window SelectedWindow {
		get {
			return _candidate;
		}
	}
	
	/// <summary>
	/// Draws nothing until some window has been hit.
	/// </summary>
	private void pictureBox_Paint( object sender, System.Windows.Forms.PaintEventArgs e ) {
		if (_candidate == null)
			return;

		System.Drawing.Graphics g = e.Graphics;
        
        using (Pen pen = new Pen(Color.Blue, 1))
            g.DrawRectangle(pen, _candidate.WindowRegion);

	}

	private void pictureBox_Click( object sender, System.EventArgs e ) {
		if( _candidate == null )
			return;
		// All three visitors share one walk: the first finds the candidate's handle, the second
		// records the path to it, the third copies the whole tree as config.
		WindowSelectorForm.HwndMatchVisitor locatevisible = new WindowSelectorForm.HwndMatchVisitor( _candidate.Hwnd );

		WindowSelectorForm.WindowCollectorVisitor locateChild = new WindowSelectorForm.WindowCollectorVisitor(_candidate.Hwnd);
        WindowSelectorForm.ConfigBuilderVisitor ct = new WindowSelectorForm.ConfigBuilderVisitor();

        Window.MultiWindowVisitor mwv = new Window.MultiWindowVisitor(new Window.IWindowVisitor[]{
                locatevisible,
                locateChild,
                ct
            });
        // The first top-level tree that contains the candidate supplies the results, and the image
        // is taken of that top-level window rather than the candidate. If no tree matches, the
        // results keep their earlier values and the form still closes.
        foreach (Window w in Windows)
        {
            w.DepthFirstSearch(mwv);
            if (locatevisible.Found)
            {
                ResultWindows = locateChild.Found;
                ResultWindow = ct.Root;
                this.Capture = ScreenCapture.GetImage( w.Hwnd );
                break;
            }
        }

        this.Close();       
	}
	
	/// <summary>
	/// Escape clears every result and the candidate so the caller can see the pick was cancelled;
	/// other keys are ignored.
	/// </summary>
	private void FormClosed(  object sender, System.Windows.Forms.KeyEventArgs e ){
		if( e.KeyCode == Keys.Escape ){
            ResultWindows = null;
            ResultWindow = null;
            this.Capture = null;

			_candidate = null;
			this.Close();
		}
	}

	public Bitmap Capture {
		get {
			return _windowImage;
		} set {
			_windowImage = value;
		}
	}
	
	/// <summary>
	/// Rebuilds the visited tree as nested windowType nodes holding title and class name. Start
	/// pushes a node and End pops it, so Start and End calls must pair up. BeginVisiting must clear
	/// the state before a new tree, because the first node started becomes the root.
	/// </summary>
	private class ConfigBuilderVisitor : Window.AWindowVisitor
	{
		private windowType _tree;
		private Stack _parents;
		
		public windowType Root{
			get {
				return _tree;
			}
		}
		
		public ConfigBuilderVisitor ()
		{
			_parents = new Stack();
		}

		public override void BeginVisiting ()
		{
			_tree = null;
			_parents.Clear();
		}

		public override void Start (Window w)
		{
			windowType me = new windowType();
			
			me.title = w.Title;
			me.className = w.ClassName;
			
			if( this._tree == null ){
				this._tree = me;
				this.Parent = me;
				return;
			}
			
			this.Parent.windows.Add( me );
			this.Parent = me;
		}
        /// <summary>
        /// The getter peeks at the current parent, or gives null when the stack is empty; the
        /// setter pushes rather than replaces.
        /// </summary>
        private windowType Parent
        {
			get {
                return _parents.Count == 0 ? null : (windowType)_parents.Peek();
			}
			set {
				_parents.Push( value );
			}
		}
		
		public override void End (Window w)
		{
		
			_parents.Pop();
		}
	}
	
	
	/// <summary>
	/// Found turns true when a window with the target handle is started and stays true until
	/// BeginVisiting resets it.
	/// </summary>
	private class HwndMatchVisitor : Window.AWindowVisitor
	{

		public bool Found {
			get {
				return _found;
			}
		}

		bool _found;
		protected IntPtr targetHandle;
		
		public HwndMatchVisitor( IntPtr hwnd ){
			targetHandle = hwnd;
		}
		public override void BeginVisiting ()
		{
			_found = false;
		}

		public override void Start (Window w)
		{
			if( w.Hwnd == targetHandle){
				_found = true;
			}
		}
	}
	
	/// <summary>
	/// Keeps the chain of windows from the root to the target: windows are added on Start and
	/// removed on End until the target is seen, after which nothing changes. Example: root A with
	/// children B (which has child C) and D, target D, gives [A], [A,B], [A,B,C], [A,B], [A],
	/// [A,D], and the list stays [A,D].
	/// </summary>
	private class WindowCollectorVisitor : WindowSelectorForm.HwndMatchVisitor
	{

		/// <summary>
		/// Builds a fresh list of new entries with class name and title only on every read, in
		/// root-to-target order.
		/// </summary>
		public new List<windowType> Found {
            get
            {
                List<windowType> config = new List<windowType>();

                for( int i = 0; i < _foundWindows.Count; ++i){
                    Window w = _foundWindows[i];
                    windowType me = new windowType();
                    me.className = w.ClassName;
                    me.title = w.Title;

                    config.Add(me);

                }
                return config;
            }
		}
		List<Window> _foundWindows;
		public WindowCollectorVisitor (IntPtr hwnd): base( hwnd )
		{
			_foundWindows = new List<Window>();
		}
		
		public override void BeginVisiting ()
		{
			base.BeginVisiting ();
			_foundWindows.Clear();
		}
 
		public override void Start (Window w)
		{
            if (base.Found)
            {
				return;
			}
			base.Start( w );
			
			_foundWindows.Add( w );
		}
		
		public override void End (Window w)
		{
			base.End (w);
			if( base.Found ){
				return;
			}
			
			_foundWindows.Remove( w );
		}
	}
	
	private System.ComponentModel.Container _components;
	WindowList _whole;
	/// <summary>
	/// Deepest window under the pointer; it is also what a click acts on.
	/// </summary>
	Window _candidate;
	/// <summary>
	/// Candidate from the previous mouse move, compared against to skip needless repaints.
	/// </summary>
	Window _beach;
    private List<windowType> _windowInspectTree;
    private windowType _windowTree;
    private Bitmap _windowImage;
}
