/*
 * Deforms a mesh around a point that travels from data.StartPos to data.EndPos at data.Speed and
 * then sinks away. The constructor picks the vertex indices that lie inside the given bounds. Each
 * Update either advances the point along the path, raycasting down to the ground and dropping by
 * data.depth, or advances the fade once the path length is covered. It then pushes nearby target
 * vertices along the surface normal. The caller passes the vertex array each frame and can stop
 * once IsComplete reports the fade finished.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Spells.SpellTypes.Burrow;
using Assets.Scripts.Other.Utilities;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers.Burrow
{
	/// <summary>
	/// Manages a mesh bubble as it goes along its path.
	/// Specifcally, each update checks for collison and all that jazz
	/// </summary>
    class MeshBubble
    {
		private bool updatingPath = true;
	    private LayerMask layermask;
	    private BurrowData data;
	    private Transform transform;
	    private float pathProgress;
	    private float fadeProgress;
	    private Vector3 previousBubblePoint;
	    private float fadeTime;
	    private Vector3 endingPos;
	    private int[] targetVerts;

		public MeshBubble(LayerMask layermask, BurrowData data, Transform transform, Vector3[] startVerts, Bounds bounds)
		{
			this.layermask = layermask;
			this.data = data;
			this.transform = transform;
			// The fade lasts five times as long as it takes to travel avoidDistance; e.g.
			// avoidDistance 2 and Speed 4 give 2.5 seconds.
			this.fadeTime = data.avoidDistance / data.Speed * 5;
			// bounds are in terms of the world, make sure we only get the local coordinates :)
			var localVertIndices = new List<int>();
			// Only the centre is converted, so the size stays in world units while vertices are
			// tested in local space.
			bounds.center = transform.InverseTransformPoint(bounds.center);
			for (int i = 0; i < startVerts.Length; i++)
			{
				var vert = startVerts[i];
				if (bounds.Contains(vert))
				{
					localVertIndices.Add(i);
				}
			}

			targetVerts = localVertIndices.ToArray();
		}

	    /// <summary>
	    /// Updates the bubble and its effect on the mesh
	    /// </summary>
	    /// <param name="verts">The vertices of the mesh to change</param>
	    public void Update(Vector3[] verts)
	    {
			BubbleTuple tuple;
		    if (updatingPath)
		    {
				tuple = UpdateAlongPath();
			    // Once progress exceeds the full path length, the last ground point becomes the
			    // fade anchor and EndedAction fires; updatingPath is never set back, so this
			    // happens once.
			    if (pathProgress > Vector3.Distance(data.StartPos, data.EndPos))
			    {
				    endingPos = tuple.GroundPoint;
					updatingPath = false;
					data.EndedAction();
				}
		    }
		    else
		    {
			    tuple = UpdateAlongFade();
		    }

			Debug.DrawLine(tuple.GroundPoint, tuple.TailPoint);

		    var pointA = transform.InverseTransformPoint(tuple.GroundPoint);
		    var pointB = transform.InverseTransformPoint(tuple.TailPoint);
		    var normal = transform.InverseTransformVector(tuple.Normal);

		    UpdateVerts(verts, pointA, pointB, normal);
		}

	    private void UpdateVerts(Vector3[] verts, Vector3 pointA, Vector3 pointB, Vector3 normal)
	    {
		    foreach (var vertIndex in targetVerts)
		    {
			    var vert = verts[vertIndex];
			    var dist = GameMath.MinDistToLine(pointA, pointB, vert);
			    // A vertex within avoidDistance of the segment moves by the square of the overlap;
			    // e.g. avoidDistance 1 and distance 0.5 move it by 0.25 times the normal.
			    var delta = data.avoidDistance - dist;

			    if (delta <= 0)
			    {
				    continue;
			    }

				vert += normal * delta * delta;
				verts[vertIndex] = vert;
			}
	    }

	    private BubbleTuple UpdateAlongPath()
	    {
			// get the location to make a bubble at
			pathProgress += data.Speed * Time.deltaTime;
			// MoveTowards clamps at EndPos, so overshooting progress keeps the point at the end.
			var startPos = Vector3.MoveTowards(data.StartPos, data.EndPos, pathProgress);
			RaycastHit hit;
			// The ray starts 10 units above the path point and reaches 100 down; on a miss the
			// path point is used and hit.normal stays zero, so no vertices move that frame.
			if (!Physics.Raycast(startPos + Vector3.up*10, Vector3.down, out hit, 100.0f, (int)layermask))
			{
				Logger.Warning("Unable to find ground");
			}
			var bubblePoint = (hit.collider != null ? hit.point : startPos) + Vector3.down*data.depth;

			var shortestPathBack = (previousBubblePoint - bubblePoint).normalized;
			// The tail reaches tailLength back toward the previous frame's point, and tailDepth
			// lower.
			var bubbleTail = bubblePoint + shortestPathBack*data.tailLength;
			bubbleTail.y -= data.tailDepth;

			previousBubblePoint = bubblePoint;

			data.UpdateAction(bubblePoint);
			return new BubbleTuple(bubblePoint, bubbleTail, hit.normal);
		}

	    private BubbleTuple UpdateAlongFade()
	    {
			fadeProgress += Time.deltaTime;
			// Sinking grows linearly, reaching avoidDistance at fadeTime; e.g. halfway through,
			// both ends sit avoidDistance/2 lower.
			var progressPercentage = fadeProgress / fadeTime;
		    var sinkDistance = progressPercentage*data.avoidDistance;

			var bubblePoint = endingPos + Vector3.down * sinkDistance;
			var tailPoint = previousBubblePoint + Vector3.down * sinkDistance;
			return new BubbleTuple(bubblePoint, tailPoint, Vector3.up);
		}

	    public bool IsComplete()
	    {
		    // Only the fade advances fadeProgress, so this stays false until the path is done and
		    // a further fadeTime has passed.
		    return fadeProgress > fadeTime;
	    }
    }

	/// <summary>
	/// Result of one step: the segment from ground point to tail and the normal to push along, all
	/// in world space.
	/// </summary>
	class BubbleTuple
	{
		public BubbleTuple(Vector3 groundPoint, Vector3 tailPoint, Vector3 normal)
		{
			GroundPoint = groundPoint;
			TailPoint = tailPoint;
			Normal = normal;
		}

		public Vector3 GroundPoint { get; private set; }
		public Vector3 TailPoint { get; private set; }

		public Vector3 Normal { get; private set; }
	}
}
