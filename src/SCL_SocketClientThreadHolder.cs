/*
 * Pairs a thread with the socket client handler it serves; both are fixed at construction and
 * exposed read-only.
 */
using System.Net.Sockets;
using System.Threading;

public class SCL_SocketClientThreadHolder
{
    public Thread Thread
    {
        get { return thread; }
    }

    public SCL_ClientSocketHandler Handler
    {
        get { return handler; }
    }

    protected readonly Thread thread;
    protected readonly SCL_ClientSocketHandler handler;

    public SCL_SocketClientThreadHolder(Thread thread, SCL_ClientSocketHandler handler)
    {
        this.thread = thread;
        this.handler = handler;
    }

}
