using UnityEngine;

/// <summary>
/// 入力関連のユーティリティクラス
/// </summary>
public static class GameInput
{
    /// <summary>
    /// input
    /// </summary>
    public static bool GetTouchDown()
    {
        return Input.GetMouseButtonDown(0);
    }

    /// <summary>
    /// input
    /// </summary>
    public static bool GetTouchHold()
    {
        return Input.GetMouseButton(0);
    }

    /// <summary>
    /// input
    /// </summary>
    public static bool GetTouchUp()
    {
        return Input.GetMouseButtonUp(0);
    }

    /// <summary>
    /// input
    /// </summary>
    public static Vector3 GetTouchPosition()
    {
        return Input.mousePosition;
    }

    /// <summary>
    /// input
    /// </summary>
    public static Vector3 GetTouchWorldPosition(Camera cam,float dist)
    {
        Vector3 touchPosition = GetTouchPosition();
        touchPosition.z = dist;
        return cam.ScreenToWorldPoint(touchPosition);
    }

    /// <summary>
    /// input
    /// </summary>
    public static Vector3 GetAcceleration()
    {
        return Input.acceleration;
    }

    /// <summary>
    /// input
    /// </summary>
    public static bool GetKeyEscape()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }
}
