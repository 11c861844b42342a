using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Views
{
	/// <summary>
	/// The progress dialog with a second, top channel for the overall progress over many items
	/// above the per-item one.
	/// </summary>
	public class DualProgressTaskView : ProgressTaskView, IView<IDualProgressTaskController>
	{
		protected Label labelTopMessage;
		protected ProgressBar progressBarTop;

		public DualProgressTaskView(AbstractDualProgressTask model) : base(new DualProgressTaskController(model))
		{
			model.TopMessageUpdatedEvent += (sender, args) => this.OnUI(() => this.labelTopMessage.Text = args.Message);
			model.TopProgressUpdatedEvent += (sender, args) => this.OnUI(() => SetProgress(this.progressBarTop, args.Progress));
			model.TopProgressBarStyleUpdatedEvent += (sender, args) => this.OnUI(() => this.progressBarTop.Style = args.ProgressBarStyle);
		}

		public new IDualProgressTaskController Controller => (IDualProgressTaskController)base.Controller;

		protected override void AddRows(TableLayoutPanel panel)
		{
			this.labelTopMessage = new Label { AutoSize = true, MaximumSize = new Size(400, 0) };
			this.progressBarTop = new ProgressBar { Width = 400, Minimum = 0, Maximum = 100 };
			panel.Controls.Add(this.labelTopMessage);
			panel.Controls.Add(this.progressBarTop);
			base.AddRows(panel);
		}
	}
}
