using UnityEngine.EventSystems;

public static class InputUtil
{
    // Whether the pointer is over a UI element.
    public static bool CheckMouseOnUI()
    {
        return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }
}
