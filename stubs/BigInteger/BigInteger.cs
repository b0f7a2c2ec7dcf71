// Stand-in for the BigInteger class the game imports (global namespace), with the BreakInfinity
// namespace it also imports. A struct so that default is 0; all arithmetic is handed to
// System.Numerics.BigInteger.
using System;
using System.Globalization;

/// <summary>
/// Each operator and pow returns a new instance around the computed System.Numerics value, while
/// equality, hashing and ordering compare the wrapped values directly, so a null object sorts below
/// any number and a non-BigInteger argument throws.
/// </summary>
public struct BigInteger : IEquatable<BigInteger>, IComparable<BigInteger>, IComparable
{
    private readonly System.Numerics.BigInteger value;

    private BigInteger(System.Numerics.BigInteger value, bool _) { this.value = value; }

    public BigInteger(long value) { this.value = value; }

    public BigInteger(string value) : this(value, 10) { }

    /// <summary>Decimal digits with an optional sign; only radix 10 is supported.</summary>
    public BigInteger(string value, int radix)
    {
        if (radix != 10) throw new ArgumentOutOfRangeException("radix", "only radix 10 is supported");
        if (value == null) throw new ArgumentNullException("value");
        this.value = System.Numerics.BigInteger.Parse(value.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
    }

    private static BigInteger Of(System.Numerics.BigInteger v) { return new BigInteger(v, false); }

    public BigInteger pow(int exponent) { return Of(System.Numerics.BigInteger.Pow(value, exponent)); }

    /// <summary>Throws OverflowException when the value does not fit in a long.</summary>
    public long LongValue() { return (long)value; }

    public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
    public override bool Equals(object obj) { return obj is BigInteger other && value == other.value; }
    public bool Equals(BigInteger other) { return value == other.value; }
    public override int GetHashCode() { return value.GetHashCode(); }
    public int CompareTo(BigInteger other) { return value.CompareTo(other.value); }
    public int CompareTo(object obj)
    {
        if (obj == null) return 1;
        if (obj is BigInteger other) return CompareTo(other);
        throw new ArgumentException("not a BigInteger", "obj");
    }

    public static implicit operator BigInteger(int v) { return new BigInteger((long)v); }
    public static implicit operator BigInteger(long v) { return new BigInteger(v); }

    public static BigInteger operator +(BigInteger a, BigInteger b) { return Of(a.value + b.value); }
    public static BigInteger operator -(BigInteger a, BigInteger b) { return Of(a.value - b.value); }
    public static BigInteger operator *(BigInteger a, BigInteger b) { return Of(a.value * b.value); }
    /// <summary>Truncates toward zero; a zero divisor throws DivideByZeroException.</summary>
    public static BigInteger operator /(BigInteger a, BigInteger b) { return Of(a.value / b.value); }
    public static BigInteger operator %(BigInteger a, BigInteger b) { return Of(a.value % b.value); }
    public static BigInteger operator -(BigInteger a) { return Of(-a.value); }

    public static bool operator ==(BigInteger a, BigInteger b) { return a.value == b.value; }
    public static bool operator !=(BigInteger a, BigInteger b) { return a.value != b.value; }
    public static bool operator <(BigInteger a, BigInteger b) { return a.value < b.value; }
    public static bool operator >(BigInteger a, BigInteger b) { return a.value > b.value; }
    public static bool operator <=(BigInteger a, BigInteger b) { return a.value <= b.value; }
    public static bool operator >=(BigInteger a, BigInteger b) { return a.value >= b.value; }
}

namespace BreakInfinity
{
    /// <summary>Empty: the game only imports this namespace.</summary>
    internal static class NamespaceMarker { }
}
