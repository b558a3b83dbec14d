/*
 * Collects sphere gizmos to draw in the Scene view. DrawSphere appends a DebugSphere holding a
 * position, colour and radius, and OnDrawGizmos draws every stored sphere on each gizmo pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugSphere
{
    public Vector3 pos;
    public Color color;
    public float size;

    public DebugSphere(Vector3 pos, Color color, float size)
    {
        this.pos = pos;
        this.color = color;
        this.size = size;
    }

    public DebugSphere(Vector3 pos)
    {
        this.pos = pos;
        this.color = Color.red;
        this.size = 1f;
    }
}

public class DebugSphereDrawer : MonoBehaviourSingleton<DebugSphereDrawer>
{
    /// <summary>
    /// Nothing in this class removes entries, so the list and the drawing grow with each DrawSphere
    /// call.
    /// </summary>
    public List<DebugSphere> debugSpheres = new List<DebugSphere>();

    public void DrawSphere(Vector3 pos, Color color, float size)
    {
        debugSpheres.Add(new DebugSphere(pos, color, size));
    }

    void OnDrawGizmos()
    {
        foreach (DebugSphere sphere in debugSpheres)
        {
            Gizmos.color = sphere.color;
            Gizmos.DrawSphere(sphere.pos, sphere.size);
        }
    }
}
