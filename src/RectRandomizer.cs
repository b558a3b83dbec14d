/*
 * Packs rectangles at random, non-overlapping spots inside a container by keeping a list of free
 * areas. Rectangles go largest first. Each takes the first free area strictly larger in both sizes
 * and gets a random spot in it, and that area is swapped for the pieces BreakRect cuts around it.
 * Rectangles that fit nowhere are flagged toRemove. Progress is kept in a static index that each
 * run resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IndexedRect
{ 
    public int index;
    public Rect rect;
    [NonSerialized]
    public bool toRemove;

    public IndexedRect(int index, Rect rect)
    {
        this.index = index;
        this.rect = rect;
        toRemove = false;
    }
    public void SetRect(float x, float y)
    {
        rect = new Rect(x, y, rect.width, rect.height);
    }
    public override string ToString()
    {
        return string.Format("{0} {1}", rect.ToString(), toRemove);
    }
}
public class RectRandomizer
{
    /// <summary>
    /// This is shared static state, so two runs must not interleave.
    /// </summary>
    static int indexOfRect = 0;

    /// <summary>
    /// Sorts the caller's own list and returns it. The comparer truncates the area difference to
    /// int, so areas of 9.0 and 9.5 count as equal.
    /// </summary>
    public static List<IndexedRect> RandomizeRectPositions(Rect container, List<IndexedRect> toRandomize)
    {
        //placing bigger rects first
        toRandomize.Sort((IndexedRect rectA, IndexedRect rectB) => (int)(rectB.rect.height * rectB.rect.width - rectA.rect.height * rectA.rect.width));
        indexOfRect = 0;
        FindPlaceAndDivideRect(new List<Rect>() { container }, toRandomize);

        return toRandomize;
    }

    public static List<IndexedRect> RandomizeRectPositions(Rect container, List<Rect> toRandomize)
    {

        List<IndexedRect> indexedRects = new List<IndexedRect>();
        for (int i = 0; i < toRandomize.Count; i++)
        {
            indexedRects.Add(new IndexedRect(i, toRandomize[i]));
        }
        return RandomizeRectPositions(container, indexedRects);
    }

    static void FindPlaceAndDivideRect(List<Rect> containers, List<IndexedRect> possibleRects)
    {
        if (indexOfRect >= possibleRects.Count)
            return;
        
        //find the fitted container
        int fitted = -1;
        for (int i = 0; i < containers.Count; i++)
        {
            // The test is strict, so a 3x3 rectangle does not fit a 3-wide area, and pieces of
            // zero or negative size never match.
            if (containers[i].width > possibleRects[indexOfRect].rect.width
                && containers[i].height > possibleRects[indexOfRect].rect.height)
            {
                fitted = i;
                break;
            }
        }
        //place rect in the container
        if (fitted != -1)
        {
            // This is the slack left over. A 64x64 area and a 3x3 rect give 61, so x falls in [x,
            // x+61] and y moves 0 to 61 down from the top edge.
            float addictiveW = containers[fitted].width - possibleRects[indexOfRect].rect.width;
            float addictiveH = containers[fitted].height - possibleRects[indexOfRect].rect.height;

            possibleRects[indexOfRect].SetRect(
                UnityEngine.Random.Range(containers[fitted].x, containers[fitted].x + addictiveW)
                , containers[fitted].y - UnityEngine.Random.Range(0, addictiveH));

            //divide others containers
            List<Rect> divided = BreakRect(containers[fitted], possibleRects[indexOfRect].rect);
            containers.RemoveAt(fitted);
            containers.AddRange(divided);
        }
        else
        {
            possibleRects[indexOfRect].toRemove = true;
        }

        indexOfRect++;
        FindPlaceAndDivideRect(containers, possibleRects);
   }

    /// <summary>
    /// Splits toBreak around breaker, with y as the top edge. With DebugBreaking's (-10,-4,46,41)
    /// and (12,-10,5,20) it returns the left strip (-10,-4,22,41), the band above breaker
    /// (12,-4,24,6), the part to its right (17,-10,19,35) and the part below it (12,-20,5,15).
    /// </summary>
    public static List<Rect> BreakRect(Rect toBreak, Rect breaker)
    {
        var rectangles = new List<Rect>();

        rectangles.Add(new Rect(toBreak.x, toBreak.y, breaker.x - toBreak.x, toBreak.height));
        rectangles.Add(new Rect(breaker.x, toBreak.y, toBreak.width - rectangles[0].width, toBreak.y - breaker.y));
        rectangles.Add(new Rect(
            breaker.x + breaker.width, breaker.y,
            toBreak.width - rectangles[0].width - breaker.width, 
            toBreak.height - rectangles[1].height));
        rectangles.Add(new Rect(breaker.x, breaker.y - breaker.height,
            breaker.width, rectangles[2].height - breaker.height));

        return rectangles;
    }

    public static List<Rect> GenerateRandomRects(int count, float minSize, float maxSize)
    {
        List<Rect> rects = new List<Rect>();

        for (int i = 0; i < count; i++)
        {
            rects.Add(new Rect(0, 0, UnityEngine.Random.Range(minSize, maxSize), UnityEngine.Random.Range(minSize, maxSize)));
        }
        return rects;
    }
}
