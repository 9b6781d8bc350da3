/*
 * Moves a point along a polyline of tile positions, either looping round a closed path or going
 * out and back along an open one. processPoints parses the point string through addPoint, which
 * records each segment with its cumulative start and end distance. getPosition turns elapsed time
 * times speed into a distance and uses those distances to find its segment. getSegment records
 * currentSegmentIndex as a side effect, which distanceToEndOfSegment then reads, and the
 * orientation checks judge direction against the travel sense from isReversed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class RalnozoPath
{
    /// <summary>
    /// startLength and endLength are distances from the path start; points (0,0), (3,4), (3,10)
    /// give segments 0 to 5 and 5 to 11, and a total length of 11.
    /// </summary>
    public struct Segment
    {
        public Vector2 a;
        public Vector2 b;

        public float startLength;
        public float endLength;
    }

    protected List<Vector2> points = new List<Vector2>();
    protected List<Segment> segments = new List<Segment>();
    protected float length;
    /// <summary>
    /// Set when the first and last points are equal; a looped path restarts at the start instead of
    /// reversing.
    /// </summary>
    protected bool loop;
    /// <summary>
    /// Written by getSegment each time it finds a segment.
    /// </summary>
    public int currentSegmentIndex;

    protected float startTime;
    /// <summary>
    /// Distance units covered per second of level time.
    /// </summary>
    public float speed = 35f;

    public RalnozoPath()
    {

    }

    /// <summary>
    /// Reads pairs written as [x,y] with '&gt;' between them, so "[1,2]&gt;[3,4]" adds the tile
    /// positions of (1,2) and (3,4). ',' ends the x digits and ']' ends y. At least one point must
    /// result, since points[0] is read afterwards.
    /// </summary>
    public void processPoints(TileMap layer, string str)
    {
        string current = string.Empty;
        int x = 0;
        int y = 0;
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] == ']')
            {
                y = int.Parse(current);
                addPoint(layer.getPosition(x, y));
                current = string.Empty;
            } else if(str[i] == ',')
            {
                x = int.Parse(current);
                current = string.Empty;
            } else if(str[i] == '>' || str[i] == '[')
            {
                continue;
            } else
            {
                current += str[i];
            }
        }

        if(points[0] == points[points.Count -1])
        {
            loop = true;
        }

        // Movement is timed from this call.
        startTime = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Adding t seconds makes less time appear elapsed, so the mover sits t*speed further back in
    /// its cycle.
    /// </summary>
    public void addToStartTime(float t)
    {
        startTime += t;
    }

    // For OSCILLATING (1-3 segments) types, we can reset it
    // so that it starts again from the beginning
    public void resetStartTime()
    {
        startTime = Time.timeSinceLevelLoad;
    }

    public void debugPoints()
    {
        Debug.Log("############");
        for (int i = 0; i < points.Count; i++)
        {
            Debug.Log("[" +points[i] + "]");
        }
    }

    /// <summary>
    /// Each new point closes a segment from the previous point and extends the running length by
    /// their distance.
    /// </summary>
    public void addPoint(Vector2 p)
    {
        points.Add(p);
        if (points.Count > 1)
        {
            Segment newSegment = new Segment();
            newSegment.a = points[points.Count - 2];
            newSegment.b = points[points.Count - 1];
            newSegment.startLength = length;

            length += Vector2.Distance(p, points[points.Count - 2]);

            newSegment.endLength = length;
            segments.Add(newSegment);
        }
    }

    /// <summary>
    /// Distance travelled is elapsed time times speed. A looped path restarts at length; an open
    /// path runs forward to length, then back until 2*length. For example, with length 11, t 14
    /// mirrors to 8, which falls halfway along the 5 to 11 segment.
    /// </summary>
    public Vector2 getPosition()
    {
        float t = (Time.timeSinceLevelLoad - startTime) * speed;

        //forever , probably loop type
        if (t >= length && loop)
        {
            startTime = Time.timeSinceLevelLoad;
            t = 0f;
        }

        //back and forth 
        if (t >= length * 2f)
        {
            startTime = Time.timeSinceLevelLoad;
            t = 0f;
        }

        if (t < length)
        {
            //forward
            Segment s = getSegment(t);
            Vector2 p = s.a + (s.b - s.a) * (t - s.startLength) / (s.endLength - s.startLength);

            return p;
        } else
        {
            //backward
            t = length * 2f - t;
            Segment s = getSegment(t);
            Vector2 p = s.a + (s.b - s.a) * (t - s.startLength) / (s.endLength - s.startLength);

            return p;
        }
    }

    /// <summary>
    /// True during the backward half of an out-and-back cycle, judged from the clock as getPosition
    /// does.
    /// </summary>
    public bool isReversed()
    {
        float t = (Time.timeSinceLevelLoad - startTime) * speed;

        return t >= length;
    }

    /// <summary>
    /// Takes a distance instead of reading the clock and wraps it with Mathf.Repeat into one cycle:
    /// length for a loop, 2*length for an out-and-back path. For example, length 11 and t 25 on an
    /// open path becomes 3.
    /// </summary>
    public Vector2 getPosition(float t)
    {
        //modified so time doesnt actually move it, golden bowl of infinite bad

        t=Mathf.Repeat(t, length*(loop?1:2));

        //probably never happens, forever , loop type
        if (t >= length && loop)
        {
            startTime = Time.timeSinceLevelLoad;
            t = 0f;
        }

        //probably never happens, back and forth 
        if (t >= length * 2f)
        {
            startTime = Time.timeSinceLevelLoad;
            t = 0f;
        }

        if (t < length)
        {
            //forward
            Segment s = getSegment(t);
            Vector2 p = s.a + (s.b - s.a) * (t - s.startLength) / (s.endLength - s.startLength);

            return p;
        }
        else
        {
            //backward
            t = length * 2f - t;
            Segment s = getSegment(t);
            Vector2 p = s.a + (s.b - s.a) * (t - s.startLength) / (s.endLength - s.startLength);

            return p;
        }
    }

    /// <summary>
    /// Returns the first segment whose half-open range contains l. For an l outside every range,
    /// such as exactly the total length, it returns a default Segment and currentSegmentIndex keeps
    /// its previous value.
    /// </summary>
    public Segment getSegment(float l)
    {
        int index = 0;
        foreach (Segment s in segments)
        {
            if (s.startLength <= l && s.endLength > l)
            {
                currentSegmentIndex = index;
                return s;
            }
            index++;
        }

        return new Segment();
    }

    // Get position of something on a specific segment of the path.
    public Vector2 getPositionOnSegment(float t, int i, bool goingForward)
    {
        // t is the distance into segment i; going backward it is measured from b. It is clamped to
        // the segment, so large values land on the end in the travel direction.
        Segment s = segments[i];
        float segmentLength = s.endLength - s.startLength;

        //if levermite or spike is being pushed backwards, manipulate t
        if (goingForward == false)
        {
            t = segmentLength - t;
        }

        if(t > segmentLength)
        {
            t = segmentLength;
        }

        if(t < 0f)
        {
            t = 0f;
        }

        Vector2 p = s.a + (s.b - s.a) * t / (s.endLength - s.startLength);

        return p;
    }

    public float getSegmentLength(int i)
    {
        return segments[i].endLength - segments[i].startLength;
    }

    /// <summary>
    /// Finished means t has covered the whole segment length, in either direction.
    /// </summary>
    public bool isPositionOnSegmentFinished(float t, int i, bool goingForward)
    {
        float segmentLength = segments[i].endLength - segments[i].startLength;
        if (goingForward == true)
        {
            if (t >= segmentLength)
            {
                return true;
            } else
            {
                return false;
            }
        } else
        {
            if (segmentLength - t <= 0f)
            {
                return true;
            } else
            {
                return false;
            }
        }

    }

    public int getNumberOfSegments()
    {
        return segments.Count;
    }

    /// <summary>
    /// Out-of-range indexes are mapped back. With 4 segments, a loop wraps i 5 to 1 and i -1 to 3;
    /// an open path mirrors i 4 to 3, i 5 to 2 and i -1 to 0. forward false flips the vector.
    /// </summary>
    public Vector2 getNormalizedDirectionOfSegment(int i, bool forward)
    {
        if (i >= segments.Count)
        {
            if(loop)
            {
                i %= segments.Count;
                Debug.Log("1.index out of bounds:" + i + "/" + segments.Count);
            }
            else
            {
                i = (2 * segments.Count) - i - 1;
                Debug.Log("2.index out of bounds:" + i + "/" + segments.Count);

            }
        }

       
        if (i < 0)
        {
            if(loop)
            {
                i = segments.Count + i;
            }
            else
            {
                i = -i - 1;
            }

        }

        Vector2 distance = segments[i].b - segments[i].a;

        return forward ? distance.normalized : -distance.normalized;
    }

    public bool isLooped()
    {
        return loop;
    }

    //==== CHECK for specific segmet types ====
    public bool isSegmentHorizontal(int i)
    {
        // Direction follows the current travel sense, so a horizontal segment passes whichever way
        // it is traversed; the 0.95 dot threshold accepts directions within about 18 degrees of
        // the axis.
        Vector3 directionOfSegment = getNormalizedDirectionOfSegment(i, !isReversed ());

        if (Vector3.Dot(directionOfSegment, new Vector3(1f, 0f)) > 0.95f)
        {
            return true;
        }

        if (Vector3.Dot(directionOfSegment, new Vector3(-1f, 0f)) > 0.95f)
        { 
            return true; 
        }


        return false;
    }

    public bool isSegmentVertical(int i)
    {
        Vector3 directionOfSegment =  getNormalizedDirectionOfSegment(i, !isReversed());

        if (Vector3.Dot(directionOfSegment, new Vector3(0f, 1f)) > 0.95f)
        {
            return true;
        }

        if (Vector3.Dot(directionOfSegment, new Vector3(0f, -1f)) > 0.95f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike isSegmentHorizontal, this depends on travel sense: the same segment reads
    /// left-to-right going forward but not on the way back.
    /// </summary>
    public bool isSegmentLeftToRight(int i)
    {
        Vector3 directionOfSegment =  getNormalizedDirectionOfSegment(i, !isReversed());

        if (Vector3.Dot(directionOfSegment, new Vector3(1f, 0f)) > 0.95f)
        {
            return true;
        }

        return false;
    }

    public bool isSegmentUpToDown(int i)
    {
        Vector3 directionOfSegment =  getNormalizedDirectionOfSegment(i,  !isReversed());

        if (Vector3.Dot(directionOfSegment, new Vector3(0f, -1f)) > 0.95f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// getPosition runs first so that getSegment updates currentSegmentIndex; the huge distance is
    /// then clamped to that segment's end in the current direction.
    /// </summary>
    public float distanceToEndOfSegment(int i)
    {
        Vector2 currentPosition = getPosition();
        Vector2 endOfSegment = getPositionOnSegment(100000f, currentSegmentIndex, !isReversed());

        return (endOfSegment - currentPosition).magnitude;
    }

}
