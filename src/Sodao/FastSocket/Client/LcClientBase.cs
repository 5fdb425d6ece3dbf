/*
 * Adapts the generic command-line socket client to plain strings: each received
 * CommandLineMessage's CmdName is handed to the abstract string OnReceive, which subclasses
 * implement.
 */
using Sodao.FastSocket.Client;
using Sodao.FastSocket.Client.Messaging;
using Sodao.FastSocket.Client.Protocol;
using Sodao.FastSocket.SocketBase;

namespace Sodao.FastSocket.Client
{
	public abstract class LcClientBase : SocketClient<CommandLineMessage>
	{
		public override void OnReceive(ClientPeer clientPeer, CommandLineMessage message)
		{
			OnReceive(clientPeer, message.CmdName);
		}

		public abstract void OnReceive(ClientPeer clientPeer, string Json);

		public LcClientBase()
			: base(new CommandLineProtocol())
		{
		}
	}
}
