/*
 * Maps a paint id to one of 14 fixed opaque colours; the id indexes the table directly, so only 0
 * to 13 are valid and any other id throws.
 */
using UnityEngine;

public static class VehiclePaints
{
	static Color[] colors = new Color[]
	{
		new Color(1f, 1f, 1f),
		new Color(0.1f, 0.1f, 0.1f),
		new Color(0.8f, 0.1f, 0.1f),
		new Color(0.1f, 0.3f, 0.8f),
		new Color(0.1f, 0.6f, 0.2f),
		new Color(1f, 0.8f, 0.1f),
		new Color(1f, 0.5f, 0.1f),
		new Color(0.6f, 0.6f, 0.6f),
		new Color(0.3f, 0.3f, 0.3f),
		new Color(0.5f, 0.1f, 0.6f),
		new Color(0.5f, 0.3f, 0.1f),
		new Color(0.5f, 0.8f, 1f),
		new Color(0.1f, 0.2f, 0.4f),
		new Color(0.5f, 0.1f, 0.1f)
	};

	public static Color GetColorByID(int id)
	{
		return colors[id];
	}
}
