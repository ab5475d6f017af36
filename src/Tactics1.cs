/*
 * An empty behaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class Tactics1 : MonoBehaviour
 {
    #region Methods
    void Start () { }
    void Update () { }
    #endregion
}
