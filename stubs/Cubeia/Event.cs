// Stand-in for the Cubeia Firebase protocol's Event type (com.cubeia.firebase.io.protocol.Event): only named by a using alias.
namespace com.cubeia.firebase.io.protocol
{
	public class Event
	{
	}
}
