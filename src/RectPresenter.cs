/*
 * Runs a random packing test at start and keeps a list of rectangles that it outlines in the Scene
 * view every frame. Start generates twenty rectangles, packs them into a 64x64 container through
 * RectRandomizer, and passes the result to DebugRandomPlacing. DebugRandomPlacing refills the list
 * with the container first and then every rectangle that was placed. OnDrawGizmos colours the
 * entries by index, so the container has to stay at index zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RectPresenter : MonoBehaviour
{
    /// <summary>
    /// Every drawing path writes here. Entry 0 is drawn red, entry 1 cyan and the rest white.
    /// </summary>
    public List<Rect> rects = new List<Rect>();

    void Start()
    {
        var rectPos = new Rect(0, 0, 64, 64);
        // Range(3, 3) returns 3, so all twenty rectangles come out 3x3.
        var possibleRects = RectRandomizer.GenerateRandomRects(20, 3, 3);
        var placedRects = RectRandomizer.RandomizeRectPositions(rectPos, possibleRects);

        DebugRandomPlacing(placedRects);
    }

    private IEnumerator Wait(List<IndexedRect> indexedRects)
    {
        yield return new WaitForSeconds(2);
        DebugRandomPlacing(indexedRects);
    }
    void DebugRandomPlacing(List<IndexedRect> indexedRects)
    {
        rects.Clear();
        rects.Add(new Rect(0, 0, 64, 64));
        foreach(var iRect in indexedRects)
        {
            if (!iRect.toRemove)
            {
                rects.Add(iRect.rect);
            }
        }
    }

    void DebugBreaking()
    {
        var toBreak = new Rect(-10, -4, 46, 41);
        var breaker = new Rect(12, -10, 5, 20);
        rects.Add(toBreak);
        rects.Add(breaker);

        rects.AddRange(RectRandomizer.BreakRect(toBreak, breaker));
    }
    public void DrawThis(List<Rect> rectToDraw)
    {
        rects.Clear();
        rects.AddRange(rectToDraw);
    }
    void OnDrawGizmos()
    {
        if (rects.Count < 1)
            return;

        DrawDebugRect(rects[0], Color.red, Time.deltaTime);

        for (int i = 1; i < rects.Count; i++)
        {
            Color color = i > 1 ? Color.white : Color.cyan;
            DrawDebugRect(rects[i], color, Time.deltaTime);
        }
        
    }

    /// <summary>
    /// Treats y as the top edge. The outline runs right along y and then down to y - height, so a
    /// rect at (0, 0, 64, 64) spans y from 0 down to -64.
    /// </summary>
    public void DrawDebugRect(Rect rectangle, Color color, float duration)
    {
        Debug.DrawLine(new Vector3(rectangle.x, rectangle.y), new Vector3(rectangle.x + rectangle.width, rectangle.y), color, duration);
        Debug.DrawLine(new Vector3(rectangle.x + rectangle.width, rectangle.y), new Vector3(rectangle.x + rectangle.width, rectangle.y - rectangle.height), color, duration);
        Debug.DrawLine(new Vector3(rectangle.x + rectangle.width, rectangle.y - rectangle.height), new Vector3(rectangle.x, rectangle.y - rectangle.height), color, duration);
        Debug.DrawLine(new Vector3(rectangle.x, rectangle.y - rectangle.height), new Vector3(rectangle.x, rectangle.y), color, duration);
    }
}
