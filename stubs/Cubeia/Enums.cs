// Stand-in for the Cubeia Firebase protocol enums (com.cubeia.firebase.io.protocol.Enums); the callers name success both OK and SUCCESS.
namespace com.cubeia.firebase.io.protocol.Enums
{
	public enum ResponseStatus { OK = 0, SUCCESS = OK, FAILED = 1 }

	public enum JoinResponseStatus { OK = 0, SUCCESS = OK, FAILED = 1 }
}
