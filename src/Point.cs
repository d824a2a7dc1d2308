/*
 * Integer 2D coordinate with value comparison through == and !=, and a "x:y" text form; for
 * example, new Point(3, 4) prints "3:4".
 */
using UnityEngine;

public struct Point
{
    public int x;
    public int y;

    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// An instance property that returns a new (0,0) on each read.
    /// </summary>
    public Point zero
    {
        get { return new Point(0,0);}
    }

    public override string ToString()
    {
        return string.Format("{0}:{1}", x, y);
    }

    public override bool Equals(object obj)
    {
        Point objPoint = (Point)(obj);
        return objPoint.x == x && objPoint.y == y;
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public static bool operator ==(Point p1, Point p2)
    {
        return p1.x == p2.x && p1.y == p2.y;
    }
    public static bool operator !=(Point p1, Point p2)
    {
        return p1.x != p2.x || p1.y != p2.y;
    }
}
