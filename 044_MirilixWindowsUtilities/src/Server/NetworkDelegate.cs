/*
 * Event handler signature that takes a sender and plain EventArgs.
 */
namespace Mirilix.Windows.Utilities.Server
{
	public delegate void NetworkDelegate( object sender, System.EventArgs e );
}
