/// <summary>
/// SCL_IClientSocketHandlerDelegate interface
/// </summary>
public interface SCL_IClientSocketHandlerDelegate {
	/// <summary>
	/// Called for each delimited message a client handler reads.
	/// </summary>
	void ClientSocketHandlerDidReadMessage(SCL_ClientSocketHandler handler, string message);
}
