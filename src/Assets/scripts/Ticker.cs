/*
 * Scrolls the local position along x or y at a set speed, using unscaled time so it keeps moving
 * when timeScale is 0. Once past maxPos it jumps to resetPos and keeps the overshoot. For example,
 * moving left with maxPos -100 and resetPos 100, an axis of -103 gives an overflow of -3, so the
 * new position is 100 - speed*dt - 3.
 */
using UnityEngine;

public class Ticker : MonoBehaviour {

    public float maxPos;
    public float resetPos;
    public float speed;
    public bool vertical;
    public bool right;

	void Update ()
	{
        Vector3 pos = transform.localPosition;
        float axis = (vertical) ? pos.y : pos.x;
        float overflow = 0f;

        if (axis < maxPos && !right)
        {
            overflow = axis - maxPos;
            axis = resetPos;
        }
        else if (right && axis > maxPos)
        {
            overflow = axis - maxPos;
            axis = resetPos;
        }

        if (right)
        {
            axis += speed * Time.unscaledDeltaTime;
        }
        else
        {
            axis -= speed * Time.unscaledDeltaTime;
        }

        if (vertical)
        {
            pos.y = axis;
            transform.localPosition = pos + new Vector3(0f, overflow);
        }
        else
        {
            pos.x = axis;
            transform.localPosition = pos + new Vector3(overflow, 0f);
        }
	}
}
