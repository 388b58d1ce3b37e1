/*
 * Checks that Number's operators, fed ints through implicit conversion, give the right values and
 * leave a and b unchanged, that comparisons agree, and that Exp and Pow match Math within a
 * relative 1e-12.
 */
using System;
using Smithy;
using Xunit;

public class NumberTests
{
    [Fact]
    public void ArithmeticGivesRightValuesAndLeavesItsOperands()
    {
        Number a = 7;
        Number b = 2;
        Assert.Equal(0, (double)(a - a));
        Assert.Equal(5, (double)(a - b));
        Assert.Equal(-2, (double)(-b));
        Assert.Equal(9, (double)(a + b));
        Assert.Equal(14, (double)(a * b));
        Assert.Equal(3.5, (double)(a / b));
        Assert.Equal(7, (double)a);
        Assert.Equal(2, (double)b);

        Assert.True(b < a && a > b && a >= 7 && b <= 2 && a == 7 && a != b);
        Assert.Equal(1, a.CompareTo((object)b));
        Assert.Equal(-1, b.CompareTo(a));
        Assert.Equal(0, a.CompareTo(new Number(7)));
        // The object overload accepts only Numbers; a string holding the same value throws.
        Assert.Throws<ArgumentException>(() => a.CompareTo("7"));

        Assert.Equal(Math.Exp(250), (double)Number.Exp(250), 1e-12 * Math.Exp(250));
        Assert.Equal(Math.Pow(2, -250), (double)Number.Pow(2, -250), 1e-12 * Math.Pow(2, -250));
    }
}
