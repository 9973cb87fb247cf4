/*
 * Holds a list of spawn points and shows them in the Unity editor as gizmos. A context menu
 * command moves every point down onto the ground below it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyRespPoint : MonoBehaviour {

    public List<Vector3> Points;
    public Transform LookPoint;

    void OnDrawGizmos()
    {
        if (Points == null) return;
        for (int c = 0; c < Points.Count; c++)
        {
            Gizmos.color = new Color(0f, 1f, 1f, 0.3f);
            Gizmos.DrawSphere(Points[c], 2);

            // Each point gets a solid radius-2 marker inside a radius-20 wire sphere.
            Gizmos.DrawWireSphere(Points[c], 20);
        }
    }

    [ContextMenu("Put WayPoints To Ground")]
    public void GroundWayPoints()
    {
        for (int c = 0; c < Points.Count; c++)
        {
            var p = Points[c];
            p.y += 500;
            RaycastHit hit;
            // Casts down from 500 units above the point, 2000 units long, on layer 0 only. A point
            // with no hit keeps its position.
            if (Physics.Raycast(p, Vector3.down, out hit, 2000, 1))
            {
                Points[c] = hit.point;
            }
        }
    }

    [ContextMenu("Save WayPoints")]
    public void SaveWayPoints()
    {
    }
}
