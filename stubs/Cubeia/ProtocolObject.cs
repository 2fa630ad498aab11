// Stand-in for the Cubeia Firebase Styx protocol base (Styx.ProtocolObject): the base of every packet.
namespace Styx
{
	public abstract class ProtocolObject
	{
	}
}
