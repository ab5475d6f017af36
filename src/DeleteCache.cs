/*
 * Deletes every PlayerPrefs key once, when the component starts.
 */
using UnityEngine;

public class DeleteCache : MonoBehaviour
{
    void Start()
    {
        PlayerPrefs.DeleteAll();
    }
}
