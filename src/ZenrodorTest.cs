using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Net.Sockets;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

/// <summary>
/// Test screen that drives a raw TCP socket from buttons: connect, send text, send a JSON command,
/// close.
/// </summary>
public class ZenrodorTest : MonoBehaviour
{
    Socket socket;
    IPEndPoint endPoint;
    byte[] buffer = new byte[1024];
    Coroutine heartbeatRoutine;

    void Start()
    {
        GameObject.Find("ConnectSocketButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            SetupSocket();
        });
        GameObject.Find("WriteSocketButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            SendData("data yo.");
        });
        GameObject.Find("CloseSocketButton").GetComponent<Button>().onClick.AddListener(() =>
        {
          CloseSocket();
        });
        GameObject.Find("SendCommandButton").GetComponent<Button>().onClick.AddListener(() =>
        {
          SendCommandToSocket();
        });
    }


    /// <summary>
    /// 1. Set up the endpoint and socket, then start connecting, polling and heartbeats
    /// </summary>
    public void SetupSocket()
    {
        endPoint = new IPEndPoint(IPAddress.Parse("203.0.113.10"), 1337);

        // A new socket is created each call, and each call also starts another Poll; the
        // heartbeat loop is started only once.
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        StartCoroutine(ConnectSocket(endPoint));

        // start polling routine, which will be called every x
        StartCoroutine(Poll());

        if (heartbeatRoutine == null)
        {
            heartbeatRoutine = StartCoroutine(SendHeartbeatsLoop());
        }
    }

    /// <summary>
    /// 2. Start the connection to the socket
    /// </summary>
    /// <param name="ep"></param>
    /// <returns></returns>
    private IEnumerator ConnectSocket(IPEndPoint ep)
    {
        // BeginConnect returns at once; the connection finishes on a thread-pool callback, not on
        // the main thread.
        socket.BeginConnect(ep, new AsyncCallback(ConnectCallback), socket);
        yield return null;
    }

    /// <summary>
    /// 3. Get the connection
    /// </summary>
    /// <param name="ar"></param>
    private void ConnectCallback(IAsyncResult ar)
    {
        try
        {
            Socket handler = (Socket)ar.AsyncState;
            // EndConnect throws if the connection failed, and that exception is only logged.
            handler.EndConnect(ar);
            Debug.Log("Socket connected");
        }
        catch (Exception e)
        {
            Debug.Log("ConnectCallback() exception: " + e);
        }
    }

    /// <summary>
    /// 5. Close the connection to the socket
    /// </summary>
    public void CloseSocket()
    {
        // Kick off the call/callback routine but don't wait for them to complete, these will run in background
        StartCoroutine(DisconnectSocket());
    }

    /// <summary>
    /// 6/8. Disconnect from the socket
    /// </summary>
    /// <returns></returns>
    private IEnumerator DisconnectSocket()
    {
        socket.BeginDisconnect(true, new AsyncCallback(DisconnectCallback), socket);
        yield return null;
    }

    /// <summary>
    /// 4. Sends the data, ascii encoded
    /// </summary>
    /// <param name="data"></param>
    public void SendData(string data)
    {
        if (socket.Connected)
        {
            byte[] byteData = Encoding.ASCII.GetBytes(data);
            // Blocking Send on the main thread; any character outside ASCII becomes '?'.
            socket.Send(byteData);
            Debug.Log("Send() has just sent: " + data);
        }
    }

    public void SendCommandToSocket()
    {
        Dictionary<string, string> args = new Dictionary<string, string>
        {
            { "postaction", "sendClanMessage" },
            { "clanId", "0" },
            { "messageClubName", "SampleClubName" },
            { "clanMessage", "yo, test messarge" }
        };
        string jsonStringToSend = JsonConvert.SerializeObject(args);
        Debug.Log("SendCommandToSocket() json: " + jsonStringToSend);
        // The "<cmd>" prefix marks the message as a JSON command.
        SendData("<cmd>" + jsonStringToSend);
    }

    /// <summary>
    /// 7. Once disconnected from the socket we end to connection
    /// </summary>
    /// <param name="ar"></param>
    private void DisconnectCallback(IAsyncResult ar)
    {
        try
        {
            Socket handler = (Socket)ar.AsyncState;
            handler.EndDisconnect(ar);
            Debug.Log("Socket disconnected");
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    private IEnumerator SendHeartbeatsLoop()
    {
        Debug.Log("SendHeartbeat()");

        // This loop never stops, so heartbeats continue after CloseSocket, though SendData skips
        // them while disconnected.
        while (true)
        {
            yield return new WaitForSeconds(5);
            SendData("<H>2");
        }
    }

    /// <summary>
    /// Polling routine for listening on socket, will automaticlly set up and connect if not currently connected.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Poll()
    {
        Debug.Log("Poll()");

        yield return new WaitForSeconds(2);

        // Two seconds after it starts, a still-unconnected socket triggers a full new SetupSocket,
        // which starts yet another Poll.
        if (!socket.Connected)
        {
            // need to setup socket
            SetupSocket();
        }
        else
        {
            Debug.Log("Poll() socket is YES is CONNECTED YEAH!.");
            if (PlayerPrefs.HasKey("ASDFLKJASFD2321-O1000zk"))
            {
                Debug.Log("Poll() sending up sessionID");
                string sendData = "<sid>" + PlayerPrefs.GetString("ASDFLKJASFD2321-O1000zk");
                SendData(sendData);
            }
            else
            {
                Debug.Log("Poll() NO sessionID to send up.");
            }

            // connection is open
            while (true)
            {
                yield return new WaitForSeconds(0.1f);

                try
                {
                    // Start a non-blocking poll on this socket
                    if (socket.Poll(1000, SelectMode.SelectRead) && socket.Connected)
                    {
                        // We have data to read
                        // Read the data from the buffer

                        int bytesReceived = socket.Receive(buffer, 0, buffer.Length, SocketFlags.None);

                        // Zero bytes read means an orderly shutdown by the peer, which ends the
                        // loop.
                        if (bytesReceived > 0)
                        {
                            Debug.Log("Received bytes, length: " + bytesReceived);

                            // Received data
                            string body = Encoding.ASCII.GetString(buffer, 0, bytesReceived);
                            Debug.Log("Received data: " + body);
                        }
                        else
                        {
                            Debug.Log("Received ZERO bytes");
                            break;
                        }
                    }

                    if (!socket.Connected)
                    {
                        Debug.Log("Poll() We have lost the connection!!");
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and the loop continues, so a repeating fault is logged
                    // every 0.1 s.
                    Debug.Log("Poll() while loop exception: " + ex);
                }
            }
        }
    }
}
