using System.Collections;
using Styx;

namespace Listener
{
	/// <summary>
	/// Holds the handler that CubeiaClient's listener fields give each packet of one kind.
	/// </summary>
	public class DataListener
	{
		private readonly HandleResponse handler;

		public DataListener(HandleResponse handler)
		{
			this.handler = handler;
		}

		public IEnumerator Invoke(ProtocolObject protocolObject)
		{
			return handler(protocolObject);
		}
	}
}
