/*
 * Serializable three-float vector that converts to and from Unity's Vector3 and supports negation,
 * addition, subtraction, scaling and division. Every operator returns a new instance and leaves
 * its operands unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector
{

    public float X { get; set; }
    public float Y { get; set; }
    public float Z { get; set; }

    public Vector(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public Vector(Vector3 v)  
    {
        X = v.x;
        Y = v.y;
        Z = v.z;
    }

    public Vector() { }

    /// <summary>
    /// Returns a fresh instance on each call, so a caller changing its fields does not affect other
    /// uses of Zero.
    /// </summary>
    public static Vector Zero
    {
        get
        {
            return new Vector(0, 0, 0);
        }
    }

    public Vector3 ToVector3()
    {
        return new Vector3(X, Y, Z);
    }

    static public Vector operator -(Vector a)
    {
        return new Vector(-a.X, -a.Y, -a.Z);
    }

    static public Vector operator -(Vector a, Vector b)
    {
        return new Vector(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    }

    static public Vector operator +(Vector a, Vector b)
    {
        return new Vector(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }

    /// <summary>
    /// Only float * Vector is defined; Vector * float has no operator.
    /// </summary>
    static public Vector operator *(float d, Vector a)
    {
        return new Vector(a.X*d, a.Y*d, a.Z*d);
    }

    static public Vector operator /(Vector a, float d)
    {
        return new Vector(a.X/d, a.Y/d, a.Z/d);
    }
}
