using UnityEngine.Networking;

/// <summary>
/// Called by AjaxRequest.Post with the finished request, whose downloadHandler.text holds the
/// server's reply.
/// </summary>
public delegate void AjaxRequestWWWCallback(UnityWebRequest www);
