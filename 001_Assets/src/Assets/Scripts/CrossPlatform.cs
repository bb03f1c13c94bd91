/*
 * Answers input queries from mouse button 0 and the mouse position only, with no touch calls.
 */
using UnityEngine;

// Ввод: мышь или касание
public static class CrossPlatform
{
    public static bool GetInput()
    {
        return Input.GetMouseButton(0);
    }

    public static Vector3 GetFirstTouchPosition()
    {
        return Input.mousePosition;
    }
}
