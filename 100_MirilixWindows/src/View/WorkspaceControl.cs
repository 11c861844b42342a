using System.Windows.Forms;

namespace Mirilix.Windows.View
{
	/// <summary>
	/// The workspace that holds a document view: the main window's container keeps one active workspace,
	/// and a document view lying in the active workspace is the one that takes input.
	/// </summary>
	public partial class WorkspaceControl : UserControl
	{
	}
}
