// Stand-in for the Sodao.FastSocket client library (not the real library): a TCP client that reads "\r\n" lines on its own thread.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sodao.FastSocket.Client.Messaging;
using Sodao.FastSocket.Client.Protocol;
using Sodao.FastSocket.SocketBase;

namespace Sodao.FastSocket.Client
{
    public abstract class SocketClient<T>
    {
        private readonly IProtocol<T> protocol;
        private readonly ClientPeer peer;
        private readonly object sendLock = new object();
        private TcpClient tcp;
        private Thread reader;
        private NetworkStream stream;

        public string PublicIpAddress { get; set; }

        public SocketClient(IProtocol<T> protocol)
        {
            this.protocol = protocol;
            peer = new ClientPeer(Send);
        }

        // Connects to "host:port" on its own thread: OnConnect, OnReceive per line, then OnClose once.
        public void ClientConnection(string address)
        {
            TcpClient client = tcp = new TcpClient();
            Thread thread = reader = new Thread(() => Run(client, address));
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run(TcpClient client, string address)
        {
            try
            {
                int colon = address.LastIndexOf(':');
                client.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
                stream = client.GetStream();
                OnConnect();
                byte[] buffer = new byte[8192];
                List<byte> line = new List<byte>();
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < read; i++)
                    {
                        line.Add(buffer[i]);
                        int n = line.Count;
                        if (n >= 2 && line[n - 2] == '\r' && line[n - 1] == '\n')
                        {
                            Receive(Encoding.UTF8.GetString(line.ToArray(), 0, n - 2));
                            line.Clear();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // an address that can't be parsed, a refused connect, a reset or Stop() all end the connection
            }
            lock (sendLock)
            {
                stream = null;
            }
            client.Close();
            OnClose();
        }

        private void Receive(string line)
        {
            try
            {
                OnReceive(peer, protocol.Parse(line));
            }
            catch (Exception e)
            {
                // a failing handler does not end the connection
                Console.Error.WriteLine("FastSocket: OnReceive failed: " + e.Message);
            }
        }

        // Writes the text and "\r\n"; false when not connected or the write fails.
        public bool Send(string text)
        {
            lock (sendLock)
            {
                if (stream == null)
                {
                    return false;
                }
                try
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text + "\r\n");
                    stream.Write(bytes, 0, bytes.Length);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        // Closes the connection; its thread then calls OnClose, which a caller on another thread waits for.
        public void Stop()
        {
            if (tcp != null)
            {
                tcp.Close();
                if (reader != Thread.CurrentThread)
                {
                    reader.Join(1000);
                }
            }
        }

        public virtual void OnConnect()
        {
        }

        public virtual void OnClose()
        {
        }

        public abstract void OnReceive(ClientPeer clientPeer, T message);
    }
}

namespace Sodao.FastSocket.Client.Messaging
{
    // One command line; the whole line is the CmdName.
    public class CommandLineMessage
    {
        public readonly string CmdName;

        public CommandLineMessage(string cmdName)
        {
            CmdName = cmdName;
        }
    }
}

namespace Sodao.FastSocket.Client.Protocol
{
    // One line (without "\r\n") into a message.
    public interface IProtocol<T>
    {
        T Parse(string line);
    }

    public class CommandLineProtocol : IProtocol<CommandLineMessage>
    {
        public CommandLineMessage Parse(string line)
        {
            return new CommandLineMessage(line);
        }
    }
}

namespace Sodao.FastSocket.SocketBase
{
    // The connection as OnReceive sees it.
    public class ClientPeer
    {
        private readonly Func<string, bool> send;

        public ClientPeer(Func<string, bool> send)
        {
            this.send = send;
        }

        public void BeginSend(string text)
        {
            send(text);
        }
    }
}
