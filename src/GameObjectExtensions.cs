using UnityEngine;

/// <summary>
/// GetActive() reads a GameObject's own active flag (activeSelf), whatever its parents' state.
/// </summary>
public static class GameObjectExtensions
{
    public static bool GetActive(this GameObject gameObject)
    {
        return gameObject.activeSelf;
    }
}
