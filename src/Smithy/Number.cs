/*
 * Wraps a double as a Term so it can take part in equations, converting implicitly from double and
 * explicitly to float, decimal, int and uint. Each arithmetic operator builds a new Number from
 * the wrapped values, and subtraction reuses addition by negating the right side. Equality,
 * ordering and CompareTo all compare the wrapped doubles. Exp and Pow split large exponents into
 * steps of 100 before calling Math.
 */
using System;

namespace Smithy
{
    public class Number : Term, IComparable, IComparable<Number>
    {

        public double number { get; set; }

        public Number(double n)
        {
            this.number = n;
        }

        #region Conversions
        public static implicit operator Number(double value)
        {
            return new Number(value);
        }
        public static explicit operator double(Number value)
        {
            return value.number;
        }
        public static explicit operator float(Number value)
        {
            return Convert.ToSingle(value.number);
        }
        public static explicit operator decimal(Number value)
        {
            return (decimal)value.number;
        }
        public static explicit operator int(Number value)
        {
            return (int)value.number;
        }
        public static explicit operator uint(Number value)
        {
            return (uint)value.number;
        }
        #endregion

        #region OperatorOverloads
        public static Number operator +(Number value)
        {
            return value;
        }
        public static Number operator -(Number value)
        {
            return new Number(value.number * (-1));
        }
        public static Number operator ++(Number value)
        {
            // The literal 1 becomes a Number through the implicit conversion, so the result is a
            // new object and the operand itself is not modified.
            return value + 1;
        }
        public static Number operator --(Number value)
        {
            return value - 1;
        }
        public static Number operator +(Number left, Number right)
        {
            return Add(left, right);
        }
        public static Number operator -(Number left, Number right)
        {
            // a − b is computed as a + (−b), so subtraction follows the same path as addition.
            return Add(left, -right);
        }
        private static Number Add(Number left, Number right)
        {
            return new Number(left.number + right.number);
        }
        public static Number operator *(Number left, Number right)
        {
            return new Number(left.number * right.number);
        }
        public static Number operator /(Number dividend, Number divisor)
        {
            return new Number(dividend.number / divisor.number);
        }
        public static bool operator ==(Number left, Number right)
        {
            return left.number == right.number;
        }
        public static bool operator !=(Number left, Number right)
        {
            return !(left.number == right.number);
        }
        public static bool operator <(Number left, Number right)
        {
            return left.number < right.number;
        }
        public static bool operator >(Number left, Number right)
        {
            return left.number > right.number;
        }
        public static bool operator <=(Number left, Number right)
        {
            return left.number <= right.number;
        }
        public static bool operator >=(Number left, Number right)
        {
            return left.number >= right.number;
        }
        #endregion

        #region Math Methods
        public static Number Exp(double exponent)
        {//restricts exponent to a maximum magnitude of 100 by dividing to create the same effect otherwise.
            // The implicit conversion lets value start at 1 and lets the double from Math.Exp be
            // multiplied in below.
            Number value = 1;
            // Takes off 100 at a time: exponent 250 gives e^100, then e^200 with 50 left, and the
            // result is e^200 · e^50; −250 works the same way with −100 steps.
            while (Math.Abs(exponent) > 100)
            {
                int diminish = exponent > 0 ? 100 : -100;
                value *= Math.Exp(diminish);
                exponent -= diminish;
            }
            return value * Math.Exp(exponent);
        }

        public static Number Pow(double basis, double exponent)
        {
            Number value = 1;
            while (Math.Abs(exponent) > 100)
            {
                int diminish = exponent > 0 ? 100 : -100;
                // Same stepping as Exp with basis in place of e, so Pow(2, 150) = 2^100 · 2^50.
                value *= Math.Pow(basis, diminish);
                exponent -= diminish;
            }
            return value * Math.Pow(basis, exponent);
        }
        #endregion

        #region Overriden Instance Methods
        public override string ToString()
        {
            return "" + this.number;
        }
        #endregion

        #region Base Type Interface
        public bool Equals(Number other)
        {
            // Compares the wrapped doubles directly, so a NaN value is never equal to anything,
            // itself included.
            return number == other.number;
        }
        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is Number && Equals((Number)obj);
        }
        public override int GetHashCode()
        {
            return number.GetHashCode();
        }
        public int CompareTo(object obj)
        {
            // Anything that is not a Number, null included, is rejected with ArgumentException
            // instead of being ordered.
            if (Object.ReferenceEquals(obj, null) || !(obj is Number))
            {
                throw new ArgumentException();
            }
            return CompareTo((Number)obj);
        }

        public int CompareTo(Number other)
        {
            // Returns −1, 1 or 0; when either side is NaN, both comparisons are false and 0 comes
            // back.
            return this < other ? -1 : this > other ? 1 : 0;
        }
        #endregion

    }
}
