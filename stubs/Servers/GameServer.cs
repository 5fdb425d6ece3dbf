// Stand-in for the game's TCP server (not the real one), on 127.0.0.1; port 0 picks a free port (Port, Address).
// One message is one line ending "\r\n". Every HeartbeatInterval each connection gets the heartbeat "1"; echoes "1"
// are counted. Any other line that is a JSON object (an OperationRequest) gets one OperationResponse line: the same
// MainCode and ChildCode, ReturnData = the request's plus key ReplyKey = the reply's number (1, 2, ...); other lines
// are ignored. DropAll closes every connection (to test reconnects).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Servers;

public class GameServer : IDisposable
{
    public const int ReplyKey = 999, MaxConnections = 16;

    private readonly List<TcpClient> clients = new List<TcpClient>();
    private readonly ManualResetEvent stopped = new ManualResetEvent(false);
    private TcpListener listener;
    private Thread acceptThread, beatThread;
    private int echoes, replies, accepted;

    public GameServer(int port = 0)
    {
        Port = port;
    }

    public int Port { get; private set; }
    public string Address => "127.0.0.1:" + Port;
    public TimeSpan HeartbeatInterval { get; set; } = TimeSpan.FromSeconds(1);
    public int HeartbeatEchoes => Volatile.Read(ref echoes);
    public int Replies => Volatile.Read(ref replies);
    public int Accepted => Volatile.Read(ref accepted);

    public void Start()
    {
        stopped.Reset();
        listener = new TcpListener(IPAddress.Loopback, Port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        acceptThread = new Thread(AcceptLoop) { IsBackground = true };
        acceptThread.Start(listener);
        beatThread = new Thread(BeatLoop) { IsBackground = true };
        beatThread.Start();
    }

    public void Stop()
    {
        stopped.Set();
        listener?.Stop();
        listener = null;
        acceptThread?.Join(2000);
        beatThread?.Join(2000);
        DropAll();
    }

    public void Dispose() => Stop();

    public void DropAll()
    {
        foreach (TcpClient client in Clients())
        {
            Drop(client);
        }
    }

    private TcpClient[] Clients()
    {
        lock (clients) return clients.ToArray();
    }

    private void Drop(TcpClient client)
    {
        lock (clients)
        {
            clients.Remove(client);
        }
        client.Close();
    }

    private void AcceptLoop(object l)
    {
        while (true)
        {
            TcpClient client;
            try { client = ((TcpListener)l).AcceptTcpClient(); } catch (Exception) { return; }
            lock (clients)
            {
                if (clients.Count >= MaxConnections)
                {
                    client.Close();
                    continue;
                }
                clients.Add(client);
            }
            Interlocked.Increment(ref accepted);
            new Thread(() => ReadLoop(client)) { IsBackground = true }.Start();
        }
    }

    private void BeatLoop()
    {
        while (!stopped.WaitOne(HeartbeatInterval))
        {
            foreach (TcpClient client in Clients())
            {
                Send(client, "1");
            }
        }
    }

    private void ReadLoop(TcpClient client)
    {
        try
        {
            StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
            for (string line; (line = reader.ReadLine()) != null;)
            {
                if (line.Trim() == "1")
                {
                    Interlocked.Increment(ref echoes);
                }
                else
                {
                    Send(client, Answer(line));
                }
            }
        }
        catch (Exception) { }
        Drop(client);
    }

    private string Answer(string line)
    {
        try
        {
            JObject request = JObject.Parse(line);
            JObject response = new JObject { ["MainCode"] = (int?)request["MainCode"] ?? 0, ["ChildCode"] = (int?)request["ChildCode"] ?? 0 };
            JObject data = request["ReturnData"] as JObject ?? new JObject();
            data[ReplyKey.ToString()] = Interlocked.Increment(ref replies);
            response["ReturnData"] = data;
            return response.ToString(Formatting.None);
        }
        catch (Exception)
        {
            return null; // not an OperationRequest
        }
    }

    private void Send(TcpClient client, string line)
    {
        if (line == null)
        {
            return;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
        try
        {
            lock (client)
            {
                client.GetStream().Write(bytes, 0, bytes.Length);
            }
        }
        catch (Exception)
        {
            Drop(client);
        }
    }
}
