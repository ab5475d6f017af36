/*
 * Declares a MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
#region Using Directives
using UnityEngine;
#endregion

public class SocketClientWeb : MonoBehaviour
{
}
