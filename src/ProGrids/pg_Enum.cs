/*
 * Maps axis and snap-unit values to numbers: AxisMask keeps only one component, InverseAxisMask
 * zeros it, and SnapUnitValue returns a scale factor per unit. Negative axes mask the same
 * component as positive ones. Unlisted values leave the vector unchanged or give 1.
 */
using UnityEngine;
using ProGrids;

namespace ProGrids
{
	public static class pg_Enum
	{
		public static Vector3 InverseAxisMask(Vector3 v, Axis axis)
		{
			switch (axis)
			{
				case Axis.X:
				case Axis.NegX:
					// For example, (2,3,4) with Axis.X becomes (0,3,4), whereas AxisMask gives
					// (2,0,0).
					return Vector3.Scale(v, new Vector3(0f, 1f, 1f ));
				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(1f, 0f, 1f ));
				case Axis.Z:
				case Axis.NegZ:
                    return Vector3.Scale(v, new Vector3(1f, 1f, 0f));
				default:
					return v;
			}
		}

		public static Vector3 AxisMask(Vector3 v, Axis axis)
		{
			switch (axis)
			{
				case Axis.X:
				case Axis.NegX:
                    return Vector3.Scale(v, new Vector3(1f, 0f, 0f));
				case Axis.Y:
				case Axis.NegY:
                    return Vector3.Scale(v, new Vector3(0f, 1f, 0f));
				case Axis.Z:
				case Axis.NegZ:
                    return Vector3.Scale(v, new Vector3(0f, 0f, 1f));
				default:
					return v;
			}
		}

		public static float SnapUnitValue(SnapUnit su)
		{
            switch (su)
            {
                case SnapUnit.Meter:
                    // Foot, for instance, gives 0.3048.
                    return 1f;
                case SnapUnit.Centimeter:
                    return .01f;
                case SnapUnit.Millimeter:
                    return .001f;
                case SnapUnit.Inch:
                    return .025399987f;
                case SnapUnit.Foot:
                    return .3048f;
                case SnapUnit.Yard:
                    return .9144f;
                case SnapUnit.Parsec:
                    return 5f;
                default:
                    return 1f;
            }
		}
	}
}
