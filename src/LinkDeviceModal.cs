/*
 * Declares four private button fields and empty Start and Update methods; nothing is wired.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LinkDeviceModal : MonoBehaviour
{
    Button OldDevice;
    Button NewDevice;
    Button LinkAndroid;
    Button LinkOther;

    private void Start() {}
    private void Update() {}
}
