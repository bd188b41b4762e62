/*
 * Runs a TCP server. StartListeningForConnections opens a listener on every local address at the
 * given port and starts an accept loop on a background thread. That loop gives each client an
 * SCL_ClientSocketHandler built from the stored settings and runs it on a background thread of its
 * own. Each handler and its thread go into clients, a list shared with Cleanup under a lock.
 * Cleanup needs StartListeningForConnections to have run first, since it uses listener and
 * listenThread without a null check.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Accepts TCP clients on a port, on a background thread, and serves each with an
/// SCL_ClientSocketHandler on a thread of its own.
/// </summary>
public class SCL_SocketServer
{
    protected readonly SCL_IClientSocketHandlerDelegate clientSocketHandlerDelegate;
    protected readonly int messageLength;
    protected readonly string delimiter;
    protected readonly int port;
    protected readonly Encoding encoding;
    protected readonly List<SCL_SocketClientThreadHolder> clients = new List<SCL_SocketClientThreadHolder>();
    protected TcpListener listener;
    protected Thread listenThread;

    public SCL_SocketServer(SCL_IClientSocketHandlerDelegate clientSocketHandlerDelegate, int messageLength, string delimiter, int port, Encoding encoding)
    {
        this.clientSocketHandlerDelegate = clientSocketHandlerDelegate;
        this.messageLength = messageLength;
        this.delimiter = delimiter;
        this.port = port;
        this.encoding = encoding;
    }

    public void StartListeningForConnections()
    {
        listener = new TcpListener(IPAddress.Any, port);
        listener.Start();
        listenThread = new Thread(ListenForClients);
        listenThread.IsBackground = true;
        listenThread.Start();
    }

    void ListenForClients()
    {
        try
        {
            while (true)
            {
                // Blocks until a client connects; once Cleanup stops the listener it throws
                // SocketException, which is the loop's only exit.
                TcpClient client = listener.AcceptTcpClient();
                SCL_ClientSocketHandler handler = new SCL_ClientSocketHandler(client, clientSocketHandlerDelegate, messageLength, delimiter, encoding);
                Thread thread = new Thread(handler.Run);
                thread.IsBackground = true;
                // Recorded before the thread starts so Cleanup cannot miss a running handler; the
                // lock is there because Cleanup walks the list from another thread.
                lock (clients)
                {
                    clients.Add(new SCL_SocketClientThreadHolder(thread, handler));
                }
                thread.Start();
            }
        }
        catch (SocketException)
        {
            // Cleanup stopped the listener.
        }
    }

    /// <summary>
    /// Stops listening, closes every client and waits for their threads, so the port is free again.
    /// </summary>
    public void Cleanup()
    {
        // Stopping first ends the accept loop, so the Join returns and no client can be added
        // while the list is walked.
        listener.Stop();
        listenThread.Join();
        lock (clients)
        {
            foreach (SCL_SocketClientThreadHolder holder in clients)
            {
                // Closing the TcpClient makes the handler's blocking Read fail, which ends Run, so
                // the Join that follows can return.
                holder.Handler.Close();
                holder.Thread.Join();
            }
            clients.Clear();
        }
    }
}
