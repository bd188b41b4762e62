/*
 * Receives text commands over a socket and turns them into turret actions in the scene. Start
 * creates an SCL_SocketServer that reports each message it reads to
 * ClientSocketHandlerDidReadMessage. That method parses the message, stores the number under
 * valueLock, and queues a coroutine on UnityMainThreadDispatcher. The coroutine then calls methods
 * on the "Pivote" object found in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Net.Sockets;
using System.Globalization;

public class SocketFloat : MonoBehaviour, SCL_IClientSocketHandlerDelegate
{
    /// <summary>
    /// Guards value, which the message callback writes and the coroutines read through GetValue.
    /// </summary>
    private readonly object valueLock = new object();
    private SCL_SocketServer socketServer;
    private float value;
    private bool disparando;
    //variable torreta
    private GameObject torreta;

    void Awake()
    {
        torreta = GameObject.Find("Pivote");
    }
    
    void Start()
    {
        SCL_IClientSocketHandlerDelegate del = this;
        int messageLength = 50;
        string delimiter = "&";
        int port = 13000;
        Encoding encoding = Encoding.UTF8;

        socketServer = new SCL_SocketServer(del, messageLength, delimiter, port, encoding);
        socketServer.StartListeningForConnections();
    }

    protected void ColaMoveTorreta(float valueX, float valueY)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(MoverTorreta(valueX, valueY));
    }

    protected void ColaDisparoTorreta()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(DisparoTorreta());
    }

    protected void ColaModoCentinela()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(ModoCentinela());
    }

    public IEnumerator MoverTorreta(float valueX, float valueY)
    {
        Debug.Log("MoverTorreta: (x,y)" + valueX + "," + valueY);
        lock (torreta) {
            Vector3 pos = new Vector3(0, valueX, valueY);
            torreta.SendMessageUpwards("LockOnTarget", pos);
        }

        yield return new WaitForSeconds(1f);
    }

    public IEnumerator DisparoTorreta()
    {
        Debug.Log("DisparoTorreta: " + GetValue());
        lock (torreta) {
            // A shot is sent only when the stored value is exactly 1 and no shot is in progress.
            if(GetValue() == 1 && !disparando){
                disparando = true;
                torreta.SendMessageUpwards("Shoot", GetValue());
            }
            
            
        }
        Debug.Log("Disparo: " + disparando);

        yield return new WaitForSeconds(0.5f);
        // Clearing the flag only after the wait means a D message read in this half second queues
        // no further shot.
        disparando = false;
        Debug.Log("Disparo: " + disparando);
    }

    public IEnumerator ModoCentinela(){
        lock (torreta) {
            torreta.SendMessageUpwards("ModoCentinela", GetValue());
        }

        yield return new WaitForSeconds(1f);
    }

    public void ClientSocketHandlerDidReadMessage(SCL_ClientSocketHandler handler, string message)
    {
        try
        {
            // Convert message string to float
            Debug.Log("Mensaje: " + message);
            // Messages take the form of an action letter, '@', then an argument, as in "D@1";
            // without '@' the read of parts[1] throws IndexOutOfRangeException, caught below, and
            // letters other than D, M and C are ignored.
            string[] parts = message.Split('@');

            string accion = parts[0];
            if(accion == "D"){
                //Disparo
                Debug.Log("Accion: " + accion);
                // InvariantCulture makes "0.5" parse with a dot whatever the machine's locale.
                float value = float.Parse(parts[1], CultureInfo.InvariantCulture);
                lock (valueLock)
                {
                    // Update the underlying value
                    this.value = value;
                    Debug.Log("DisparoRead: " + disparando);
                    if(!disparando){
                        ColaDisparoTorreta();
                    }
                }
            } else if (accion == "M"){
                //Mover
                Debug.Log("Accion: " + accion);
                // The argument must hold two numbers split by a comma; a missing second number
                // throws and is caught below.
                string[] coordenadas = parts[1].Split(',');
                Debug.Log("Coordenadas: "+ coordenadas);
                float x = float.Parse(coordenadas[0], CultureInfo.InvariantCulture);
                float y = float.Parse(coordenadas[1], CultureInfo.InvariantCulture);
                ColaMoveTorreta(x, y);
            } else if (accion == "C"){
                //Centinela
                Debug.Log("Accion: " + accion);
                float value = float.Parse(parts[1], CultureInfo.InvariantCulture);
                lock (valueLock)
                {
                    // Update the underlying value
                    this.value = value;
                    ColaModoCentinela();
                }
            }  
            
        }
        catch (System.Exception e) when (e is System.FormatException || e is System.IndexOutOfRangeException)
        {
            // Invalid token; ignore
            Debug.Log("Invalid token received: " + message);
            Debug.Log("Invalid token received: " + e.Message);
        }
    }

    void OnApplicationQuit()
    {
        // Cleanup is called on the server when the app quits.
        socketServer.Cleanup();
        socketServer = null;
    }

    float GetValue()
    {
        float result;
        lock (valueLock)
        {
            result = this.value;
        }
        
        return result;
    }
}
