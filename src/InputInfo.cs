/*
 * Turns left-mouse input in the editor, or the first touch on a device, into a CurrentInputInfo
 * snapshot. GetTouchDiff anchors lastTouch when a press begins. While the press moves, it returns
 * the change since the previous call as a fraction of screen size and re-anchors; any other phase
 * returns zero.
 */
using UnityEngine;

public static class InputInfo
{
    public struct CurrentInputInfo
    {
        public TouchPhase phase;
        public Vector3 position;
        public Vector2 inScreenPos;
    }
    
    static CurrentInputInfo currentInputInfo;
    public static Vector3 lastTouch;

    public static CurrentInputInfo ConstructInputInfo()
    {
        if (Application.isEditor)
        {
            return ConstructInputInfoEditor();
        }
        else
        {
            return ConstructInputInfoReal();
        }
    }

    public static Vector2 GetTouchDiff()
    {
        var currentInfo = ConstructInputInfo();
        if (currentInfo.phase == TouchPhase.Began)
        {
            lastTouch = currentInfo.position;
        }

        if (currentInfo.phase == TouchPhase.Moved)
        {
            var newTouch = currentInfo.position;
            var diffX = lastTouch.x - newTouch.x;
            var diffY = lastTouch.y - newTouch.y;
            lastTouch = currentInfo.position;
            
            // Example: on a 1000x500 screen, moving from (600,200) to (500,250) gives (0.1,-0.1),
            // because the delta is old minus new.
            return new Vector2(diffX/Screen.width, diffY/Screen.height);
        }
        return Vector2.zero;
    }

    public static CurrentInputInfo ConstructInputInfoReal()
    {
        CurrentInputInfo info;
        info = new CurrentInputInfo();

        Touch? current = FindCurrentTouch();
        if (current.HasValue)
        {
            info.phase = current.Value.phase;
            info.position = current.Value.position;
            info.inScreenPos = new Vector2(current.Value.position.x / Screen.width,
                                           current.Value.position.y / Screen.height);
        }

        return info;
    }
    
    public static CurrentInputInfo ConstructInputInfoEditor()
    {
        CurrentInputInfo info;
        info = new CurrentInputInfo();

        // A press this frame counts as Began and a held button as Moved. With no button, phase
        // keeps its default value TouchPhase.Began, so GetTouchDiff keeps re-anchoring lastTouch
        // to the cursor.
        if (Input.GetMouseButtonDown(0))
        {
            info.phase = TouchPhase.Began;
        }
        else if (Input.GetMouseButton(0))
        {
            info.phase = TouchPhase.Moved;
        }
        
        info.position = Input.mousePosition;
        info.inScreenPos = 
            new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);

        return info;
    }

    public static Touch? FindCurrentTouch()
    {
        // Returns the touch at index 0 on the first pass, or null when there are no touches.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            return Input.GetTouch(i);
        }

        return null;
    }
    
}
