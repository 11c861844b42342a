/*
 * Handler signature for read events that carry NetworkReadEventArgs.
 */
namespace Mirilix.Windows.Utilities.Server
{
	public delegate void NetworkReadDelegate( object sender, NetworkReadEventArgs e );
}
