/*
 * Static helpers and extension methods with no shared state: screen-corner positions from the main
 * orthographic camera, component-wise vector arithmetic, range wrapping and stepped approach,
 * angle conversions, layer-mask tests and an in-place list shuffle. slideAngleDegrees wraps with
 * wrapToRange before stepping with slide.
 */
using UnityEngine;
using System.Collections.Generic;


public static class Utils
{
	
	public enum Corner
	{
		TopRight,
		TopLeft,
		BottomRight,
		BottomLeft
	}
	
	/// <summary>
	/// Half-width is orthographicSize scaled by the screen aspect, e.g. size 5 on 1920x1080 gives
	/// TopRight (8.89, 5). These are offsets from the view centre; the camera's own position is not
	/// added.
	/// </summary>
	public static Vector2 GetCorner(Corner corner)
	{
		switch (corner)
		{
			case Corner.TopRight:
				return new Vector2(Camera.main.orthographicSize * Screen.width / Screen.height, Camera.main.orthographicSize);
			case Corner.TopLeft:
				return new Vector2(-Camera.main.orthographicSize * Screen.width / Screen.height, Camera.main.orthographicSize);
			case Corner.BottomRight:
				return new Vector2(Camera.main.orthographicSize * Screen.width / Screen.height, -Camera.main.orthographicSize);
			case Corner.BottomLeft:
				return new Vector2(-Camera.main.orthographicSize * Screen.width / Screen.height, -Camera.main.orthographicSize);
			default:
				return Vector2.zero;
		}
	}
	
	public static SpriteRenderer GetSpriteRenderer(GameObject obj)
	{
		return obj.GetComponent<Renderer>() as SpriteRenderer;
	}
	
	
	public static Vector3 Vector2to3(this Vector2 v) { return new Vector3(v.x, v.y); }
	public static Vector2 Vector3to2(this Vector3 v) { return new Vector2(v.x, v.y); }
	
	public static Vector2 Mult(this Vector2 v, Vector2 other)
	{
		v.x *= other.x;
		v.y *= other.y;
		return v;
	}
	
	public static Vector3 Mult(this Vector3 v, Vector3 other)
	{
		v.x *= other.x;
		v.y *= other.y;
		v.z *= other.z;
		return v;
	}
	
	public static Vector3 Div(this Vector3 v, Vector3 other)
	{
        // A zero divisor yields 0 in that component instead of infinity or NaN.
        v.x = (other.x == 0) ? 0 : ((v.x) / other.x);
        v.y = (other.y == 0) ? 0 : ((v.y) / other.y);
        v.z = (other.z == 0) ? 0 : ((v.z) / other.z);
		return v;
	}

    public static bool withinRange(this float initial, float min, float max)
    {
        return (initial >= min && initial <= max);
    }

    /// <summary>
    /// Wraps value around to the minimum or maximum if it exceeds limitations
    /// </summary>
    /// <param name="initial">Value to wrap</param>
    /// <param name="minimum">Lowest number possible before wiggle over</param>
    /// <param name="maximum">Highest number possible before wiggle over</param>
    public static float wrapToRange(float initial, float minimum, float maximum)
    {
        float difference = maximum - minimum;
        
        // C# % keeps the sign of the dividend, so k can be negative; the checks below shift it
        // back into range.
        float k = ((initial - minimum) % difference);
        float final = minimum + k;
        
        if (final < minimum)
        {
            final += difference;
        }
        if (final > maximum)
        {
            final -= difference;
        }
        return final;
    }

    /// <summary>
    /// Wraps value around to the minimum or maximum if it exceeds limitations
    /// </summary>
    /// <param name="initial">Value to wrap</param>
    /// <param name="minimum">Lowest number possible before wiggle over</param>
    /// <param name="maximum">Highest number possible before wiggle over</param>
    public static int wrapIntToRange(int initial, int minimum, int maximum)
    {
        int difference = maximum - minimum;
        if (difference == 0)
        {
            return 0;
        }
        // Example: 12 in [0,10] gives k=2, so 2; -3 gives final -3, then +10 gives 7. A value
        // equal to maximum maps to minimum.
        int k = ((initial - minimum) % difference);
        int final = minimum + k;

        if (final < minimum)
        {
            final += difference;
        }
        if (final > maximum)
        {
            final -= difference;
        }
        return final;
    }

    /// <summary>
    /// Returns how many digits a number has
    /// </summary>
    public static int NumberOfDigits(int num)
    {
        // The minus sign counts as a digit, so -12 returns 3; the do-while makes 0 return 1.
        int x = 0;
        if (num < 0)
        {
            x = 1;
            num = -num;
        }
        do
        {
            num /= 10;
            x++;
        } while (num > 0);
        return x;
    }
    
    /// <summary>
    /// Returns if the given layer is within the mask.
    /// </summary>
    public static bool IsLayerInMask(this LayerMask mask, int layer)
    {
            // Or-ing in the layer's bit leaves the mask unchanged only when that bit is already
            // set.
            return (mask == (mask | (1 << layer)));
    }
    
	/// <summary>
    /// Slides a value across a circle
    /// </summary>
    public static float slideAngleDegrees(float from, float to, float by)
    {
        // Bringing from within 180 of to makes slide take the shorter way round, e.g. from 350, to
        // 10, by 5 wraps to -10 and returns -5, which is not wrapped back to 0..360.
        from = wrapToRange(from, to - 180, to + 180);
        
        return slide(from, to, by);
    }

    /// <summary>
    /// Angle runs counter-clockwise from +x; each axis is scaled separately, so unequal forces
    /// trace an ellipse.
    /// </summary>
    public static Vector2 vectorFromAngle(float angle, float xForce, float yForce)
    {
        float xStep = Mathf.Cos(Mathf.Deg2Rad * angle) * xForce;
        float yStep = Mathf.Sin(Mathf.Deg2Rad * angle) * yForce;

        return new Vector2(xStep, yStep);
    }

    public static float AngleFromVector2(Vector2 p_vector2)
    {
        // Atan2(x, y) measures clockwise from +y; for negative x it lies in (-180, 0) and adding
        // 360 moves it into (180, 360), e.g. (-1, 0) gives 270 and (1, 0) gives 90.
        if (p_vector2.x < 0)
        {
            return 360 - (Mathf.Atan2(p_vector2.x, p_vector2.y) * Mathf.Rad2Deg * -1);
        }
        else
        {
            return Mathf.Atan2(p_vector2.x, p_vector2.y) * Mathf.Rad2Deg;
        }
    }
    
    public static Vector2 RotateVec2(this Vector2 vec, float angle)    // modified only for 2D
    {
        vec = ( Quaternion.AngleAxis(angle, Vector3.forward) * (Vector3)vec);
		return vec;
    }
    
    public static float slide(float from, float to, float by)
    {
        // Moves at most by toward to and snaps onto it once within by, e.g. from 0, to 3, by 2
        // gives 2, then 3.
        float dif = to - from;
        if (dif > by)
        {
            return from + by;
        }
        if (dif < -by)
        {
            return from - by;
        }
        return to;
}

    public static Vector2 Minus(this Vector2 input, float val)
    {
        input.x = input.x - val;
        input.y = input.y - val;

        return input;
    }

    public static Vector2 Multiply(this Vector2 input, float val)
    {
        input.x = input.x * val;
        input.y = input.y * val;

        return input;
    }

    public static Vector2 VecMult(this Vector2 input, Vector2 other)
    {
        input.x = input.x * other.x;
        input.y = input.y * other.y;

        return input;
    }

    public static void shuffle<T>(this List<T> objs)
    {
        for (int i = objs.Count - 1; i > 0; i--)
        {
            // Fisher–Yates: the int Range upper bound is exclusive, so j covers 0..i and an item
            // may stay in place.
            int j = Random.Range(0, i + 1);
            T obj = objs[i];
            objs[i] = objs[j];
            objs[j] = obj;
        }
    }
}
