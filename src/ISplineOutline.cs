/*
 * Spline outline settings: type, start and end colors, corner style, an overall width, a per-index
 * width and an antialiasing width.
 */
using System;
using UnityEngine;

public interface ISplineOutline
{
	Spline.OutlineType Type
	{
		get;
		set;
	}

	Color StartColor
	{
		get;
		set;
	}

	Color EndColor
	{
		get;
		set;
	}

	float Width
	{
		get;
		set;
	}

	float GetWidth(int index);

	float AntialiasingWidth
	{
		get;
		set;
	}

	Spline.CornerType CornerType
	{
		get;
		set;
	}
}
