// Stand-in for BigIntegerLibrary.BigInteger (an arbitrary-size integer), on System.Numerics.BigInteger. It has no
// public fields or properties, so LitJson writes it as {} and reads it back as 0 (PlayerInfo keeps the value in
// _larry as a string).
using System;

namespace BigIntegerLibrary
{
    public struct BigInteger : IComparable<BigInteger>, IEquatable<BigInteger>
    {
        readonly System.Numerics.BigInteger _v;

        BigInteger(System.Numerics.BigInteger v) { _v = v; }
        public BigInteger(long n) { _v = n; }
        public BigInteger(string s) { _v = System.Numerics.BigInteger.Parse(s.Trim()); }

        public static implicit operator BigInteger(int n) { return new BigInteger(n); }
        public static implicit operator BigInteger(long n) { return new BigInteger(n); }

        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a._v + b._v); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a._v - b._v); }
        public static BigInteger operator -(BigInteger a) { return new BigInteger(-a._v); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a._v * b._v); }
        public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a._v / b._v); }
        public static BigInteger operator %(BigInteger a, BigInteger b) { return new BigInteger(a._v % b._v); }
        public static bool operator ==(BigInteger a, BigInteger b) { return a._v == b._v; }
        public static bool operator !=(BigInteger a, BigInteger b) { return a._v != b._v; }
        public static bool operator <(BigInteger a, BigInteger b) { return a._v < b._v; }
        public static bool operator >(BigInteger a, BigInteger b) { return a._v > b._v; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a._v <= b._v; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a._v >= b._v; }

        /// <summary>a × r truncated toward zero, with r taken as the decimal the float reads as (0.7f is 0.7).</summary>
        public static BigInteger MultipleReal(BigInteger a, float r)
        {
            decimal d = (decimal)r;
            int[] bits = decimal.GetBits(d);
            int scale = (bits[3] >> 16) & 0xFF;
            var mantissa = new System.Numerics.BigInteger(new decimal(bits[0], bits[1], bits[2], false, 0));
            if (d < 0) mantissa = -mantissa;
            return new BigInteger(a._v * mantissa / System.Numerics.BigInteger.Pow(10, scale));
        }

        public int CompareTo(BigInteger other) { return _v.CompareTo(other._v); }
        public bool Equals(BigInteger other) { return _v == other._v; }
        public override bool Equals(object obj) { return obj is BigInteger b && _v == b._v; }
        public override int GetHashCode() { return _v.GetHashCode(); }
        public override string ToString() { return _v.ToString(); }
    }
}
