using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads one client's bytes, messageLength at a time, and hands each delimited token, without the
/// delimiter, to the delegate on this handler's thread. A token split across reads arrives whole.
/// </summary>
public class SCL_ClientSocketHandler
{
    protected readonly TcpClient client;
    protected readonly SCL_IClientSocketHandlerDelegate clientSocketHandlerDelegate;
    protected readonly int messageLength;
    protected readonly string delimiter;
    protected readonly Encoding encoding;

    public SCL_ClientSocketHandler(TcpClient client, SCL_IClientSocketHandlerDelegate clientSocketHandlerDelegate, int messageLength, string delimiter, Encoding encoding)
    {
        this.client = client;
        this.clientSocketHandlerDelegate = clientSocketHandlerDelegate;
        this.messageLength = messageLength;
        this.delimiter = delimiter;
        this.encoding = encoding;
    }

    /// <summary>
    /// Runs until the client closes, or until Close is called.
    /// </summary>
    public void Run()
    {
        byte[] buffer = new byte[messageLength];
        char[] chars = new char[encoding.GetMaxCharCount(messageLength)];
        // The decoder keeps a character whose bytes are split across two reads.
        Decoder decoder = encoding.GetDecoder();
        string pending = "";
        try
        {
            NetworkStream stream = client.GetStream();
            int read;
            while ((read = stream.Read(buffer, 0, messageLength)) > 0)
            {
                pending += new string(chars, 0, decoder.GetChars(buffer, 0, read, chars, 0));
                int end;
                while ((end = pending.IndexOf(delimiter, StringComparison.Ordinal)) >= 0)
                {
                    string token = pending.Substring(0, end);
                    pending = pending.Substring(end + delimiter.Length);
                    clientSocketHandlerDelegate.ClientSocketHandlerDidReadMessage(this, token);
                }
            }
        }
        catch (IOException)
        {
            // The connection was closed.
        }
        catch (ObjectDisposedException)
        {
            // Close was called.
        }
        catch (Exception e)
        {
            // As under Unity, what escapes the delegate is logged and ends this client only.
            Debug.Log(e);
        }
        finally
        {
            client.Close();
        }
    }

    public void Close()
    {
        client.Close();
    }
}
