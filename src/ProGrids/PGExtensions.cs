/*
 * Extension helpers: a membership test over a Transform array, the component sum of a Vector3, and
 * whether a point lies in a camera's view.
 */
using UnityEngine;
using ProGrids;

namespace ProGrids
{
	public static class PGExtensions
	{
		/**
		 * Shortcut for ArrayUtility.Contains
		 */
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t) return true;
			return false;
		}

		public static float Sum(this Vector3 v)
		{
			return v[0] + v[1] + v[2];
		}

		/* Returns true if a camera can see a point. */
		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			Vector3 point_viewport = cam.WorldToViewportPoint(point);
			// Viewport x and y between 0 and 1 are on screen, and z of 0 or more excludes points
			// behind the camera.
			return  point_viewport.x >= 0 && point_viewport.x <= 1 && point_viewport.y >= 0 && point_viewport.y <= 1 && point_viewport.z >= 0;
		}
	}
}
