using System.Collections;
using Styx;

namespace Listener
{
	/// <summary>
	/// A coroutine that handles one packet from the game server.
	/// </summary>
	public delegate IEnumerator HandleResponse(ProtocolObject protocolObject);
}
