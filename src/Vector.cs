using System;

public class Vector
{
    // Add a vector to this one
    public void Add(Vector v)
    {
        _raw[0] += v._raw[0];
        _raw[1] += v._raw[1];
        _raw[2] += v._raw[2];
    }
    // Subtract a vector from this one
    public void Sub(Vector v)
    {
        // Allocates a negated copy of v rather than subtracting in place.
        Add(-v);
    }
    // Multiply this vector by a constant
    public void Scale(double c)
    {
        _raw[0] *= c;
        _raw[1] *= c;
        _raw[2] *= c;
    }
    // Normalise this vector to a unit vector (length of 1)
    public void Normalize()
    {
        // A zero vector has magnitude 0, so this scales by infinity and the components become NaN.
        Scale(1f / Magnitude);
    }
    // Grab the raw array
    public double[] Raw()
    {
        // Returns the live array, so writes through it change this vector.
        return _raw;
    }

    // The 3 components of the vector
    private double[] _raw = new double[3];
    // Component X
    public double X
    {
        get
        {
            return _raw[0];
        }
    }
    // Component Y
    public double Y
    {
        get
        {
            return _raw[1];
        }
    }
    // Angle of 2D vector
    public double Angle
    {
        get
        {
            // Ignores Z; for (0, 1, z) the result is pi/2 radians.
            return Math.Atan2(_raw[1], _raw[0]);
        }
    }
    // Length of the vector
    public double Magnitude
    {
        get
        {
            // For (3, 4, 0) this gives 5.
            return Math.Sqrt(Math.Pow(_raw[0], 2f) + Math.Pow(_raw[1], 2f) + Math.Pow(_raw[2], 2f));
        }
    }

    // Dot product with another vector
    public double Dot(Vector v)
    {
        return _raw[0] * v._raw[0] + _raw[1] * v._raw[1] + _raw[2] * v._raw[2];
    }

    // Create a zero vector
    public Vector() : this(0, 0, 0) { }
    // Create a 2 component vector pointing at an angle
    public Vector(double angle) : this()
    {
        _raw[0] = Math.Cos(angle);
        _raw[1] = Math.Sin(angle);
    }
    // Create a 2 component vector
    public Vector(double x, double y)
    {
        _raw[0] = x;
        _raw[1] = y;
    }
    // Create a 3 component vector with a z component
    public Vector(double x, double y, double z) : this(x, y)
    {
        _raw[2] = z;
    }
    // Create a vector from an array
    public Vector(double[] raw)
    {
        // Throws if raw has more than 3 elements; with fewer, the remaining components stay 0.
        raw.CopyTo(_raw, 0);
    }

    // Multiply a Vector by constant
    public static Vector operator *(Vector v, double c)
    {
        return new Vector(v._raw[0] * c, v._raw[1] * c, v._raw[2] * c);
    }
    // Subtract two vectors
    public static Vector operator -(Vector v1, Vector v2)
    {
        return new Vector(v1._raw[0] - v2._raw[0], v1._raw[1] - v2._raw[1], v1._raw[2] - v2._raw[2]);
    }
    // Negative
    public static Vector operator -(Vector v)
    {
        return new Vector(-v._raw[0], -v._raw[1], -v._raw[2]);
    }

    /// <summary>
    /// A new instance each call, so changing it cannot alter later results.
    /// </summary>
    public static Vector Up
    {
        get
        {
            return new Vector(0, 0, 1);
        }
    }

    public static Vector Zero
    {
        get
        {
            return new Vector(0, 0, 0);
        }
    }
}
