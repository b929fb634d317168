/*
 * Divides a by b, returning 0 when b is zero.
 */
using UnityEngine;

public static class SpHelper
{
	public static float Divide(float a, float b)
	{
		return b != 0.0f ? a / b : 0.0f;
	}
}
