using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ModalCanvas/ModalContents: the row layouts of the modals' scroll areas, drawn by the modal
/// camera apart from the modal itself (whose hitboxes take the clicks). modalContents holds one
/// layout prefab per index (0 profile, 1 clan members, 2 clan league pack, 8 replays, 9 news,
/// 10 achievements, 12 arenas, 14 data packs, 16 friends, 18 challenges). A layout is created the
/// first time it is asked for and kept, so rows built into it stay until they are replaced.
/// </summary>
public class ModalContentsManager : MonoBehaviour
{
    public GameObject[] modalContents;

    private Dictionary<int, GameObject> createdContents = new Dictionary<int, GameObject>();

    /// <summary>
    /// Returns the layout for index, placed offsetY (half the scroll view's height) above the
    /// middle so that its top meets the top of the scroll view. The other layouts are hidden.
    /// </summary>
    public GameObject GetModalContents(int index, float offsetY)
    {
        GameObject contents;
        if (!createdContents.TryGetValue(index, out contents) || contents == null)
        {
            contents = Instantiate(modalContents[index], transform, false);
            createdContents[index] = contents;
        }
        foreach (KeyValuePair<int, GameObject> created in createdContents)
        {
            if (created.Value != null)
            {
                created.Value.SetActive(created.Key == index);
            }
        }
        contents.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, offsetY);
        return contents;
    }

    public void ShowModalContents(int index)
    {
        SetContentsVisible(true);
        GameObject contents;
        if (createdContents.TryGetValue(index, out contents) && contents != null)
        {
            contents.SetActive(true);
        }
    }

    public void HideModalContents()
    {
        foreach (GameObject contents in createdContents.Values)
        {
            if (contents != null)
            {
                contents.SetActive(false);
            }
        }
    }

    public void SetContentsVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
