/*
 * Extension methods that set the active flag on a GameObject's direct children, on all its
 * descendants depth-first, or on the object and all its descendants.
 */
using UnityEngine;

public static class GameObjectExtensions {
    public static void SetChildrenActive(this GameObject gameObject, bool active) {
        for (int i = 0; i < gameObject.transform.childCount; ++i) {
            gameObject.transform.GetChild(i).gameObject.SetActive(active);
        }
    }

    public static void SetChildrenRecursivelyActive(this GameObject gameObject, bool active) {
        for (int i = 0; i < gameObject.transform.childCount; ++i) {
            gameObject.transform.GetChild(i).gameObject.SetActive(active);
            // Recursion runs after each child is set, so every level below is set too, including
            // levels under a child that was just deactivated.
            SetChildrenRecursivelyActive(gameObject.transform.GetChild(i).gameObject, active);
        }
    }

    public static void SetRecursivelyActive(this GameObject gameObject, bool active) {
        gameObject.SetActive(active);
        SetChildrenRecursivelyActive(gameObject, active);
    }
}
