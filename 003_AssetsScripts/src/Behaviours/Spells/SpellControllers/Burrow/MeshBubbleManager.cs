using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Assets.Scripts.Other.Spells.SpellTypes.Burrow;
using Assets.Scripts.Other.Utilities;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers.Burrow
{
	/// <summary>
	/// Keeps one subdivided copy of this object's mesh while burrow bubbles are active, and applies
	/// every bubble's offsets to it each frame.
	/// </summary>
	public class MeshBubbleManager : MonoBehaviour
	{
		public LayerMask layermask;
		public float boundsGrow; //used to increase bounds by this amoun for detecting verticies
		public float subdivisionAreaTarget; //How many square meters each poly should be after subdivision
		Vector3[] subdividedVerts;

		Mesh meshCopy; //copy of the original mesh, used for restoring it when all bubbles are gone
		MeshFilter filter;

		List<MeshBubble> bubbles;

		void Start()
		{
			filter = GetComponent<MeshFilter>();
			meshCopy = (Mesh)Instantiate(filter.mesh);
			bubbles = new List<MeshBubble>();
		}

		public void StartBubble(BurrowData data)
		{
			Bounds b = new Bounds(data.StartPos, Vector3.zero);
			b.Encapsulate(data.EndPos);
			b.Expand (boundsGrow);

			//because bubbles start not being used all at once, we check if we already have
			//subdivided verticies, and replace the the current ones, as to not over-subdivide
			if (subdividedVerts != null && subdividedVerts.Count() > 0)
			{
				filter.mesh.vertices = subdividedVerts;
			}
			MeshHelper.Subdivide4 (filter, b, subdivisionAreaTarget);
			// Every bubble reads these vertices as the rest pose, so each new subdivision must
			// replace this cache.
			this.subdividedVerts = filter.mesh.vertices;

			MeshBubble mb = new MeshBubble(layermask, data, transform, subdividedVerts, b);
			bubbles.Add (mb);
		}

		void Update()
		{
			if (!bubbles.Any()) return;

			// Each frame starts from a fresh copy of the rest pose, so bubble offsets never pile
			// up across frames.
			Vector3[] verts = new Vector3[subdividedVerts.Length];
			Array.Copy (subdividedVerts, verts, subdividedVerts.Length);

			for (int i = 0; i < bubbles.Count; i++)
			{
				MeshBubble b = bubbles [i];
				b.Update (verts);
				if (b.IsComplete()) {
					bubbles.Remove (b);
					// Removing shifts the later bubbles down one slot, so stepping back keeps the
					// next one from being skipped.
					i--;
				}
			}
			filter.mesh.vertices = verts;
			if (bubbles.Count == 0) {
				// After the last bubble, the original mesh comes back and the cache is cleared, so
				// the next bubble subdivides from scratch.
				filter.mesh = (Mesh)Instantiate(meshCopy);
				subdividedVerts = null;
			}
		}
	}
}
