using System;
using UnityEngine;

public static class ScreenSize
{
	public static Camera cam { get; set; }
	public static Vector2 screenPixelSize { get; set; }
	public static Vector2 screenSpaceCamerasize  { get; set; }
	public static float screenWidthToHeightRatio { get; set; }
	public static float canvasScale { get; set; }

	private static Vector3[] corners = new Vector3[4];

	public static float UnitWidth()
	{
		return (cam.orthographicSize * 2) * screenWidthToHeightRatio;
	}

	public static float UnitHalfWidth()
	{
		return cam.orthographicSize * screenWidthToHeightRatio;
	}

	public static float UnitHeight()
	{
		return cam.orthographicSize * 2;
	}

	/*
    Convert a ratio of screen width or height to 
    get how many unit (world coordinate) is contained in width or height
    */
	public static float UnitToPixelRatio()
	{
		return ScreenSize.UnitHeight() / screenPixelSize.y;
	}

	public static Vector2 GetRectWorldSize(RectTransform rect)
	{
		rect.GetWorldCorners(corners);
		return new Vector2(corners[2].x - corners[0].x, corners[2].y - corners[0].y);
	}
}
