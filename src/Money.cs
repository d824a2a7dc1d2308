/*
 * An amount in two currencies, real and virtual. Add, Subtract and SetNewValue change it in place
 * after checking that the argument is non-null and has non-negative parts. Equality compares both
 * parts by value, and ToString builds localized text.
 */
using System;

using Games.BattleForNiria.Common;

public class Money
{
    public Money()
    {
    }

    public Money(int real, int @virtual)
    {
        this.Real = real;
        this.Virtual = @virtual;
    }

    public int Real { get; private set; }

    public int Virtual { get; private set; }

    public void Add(Money value)
    {
        AssertUtils.NotNull(value, "value");
        AssertUtils.IsValidArg(value.Real >= 0, "value.Real");
        AssertUtils.IsValidArg(value.Virtual >= 0, "value.Virtual");

        this.Real += value.Real;
        this.Virtual += value.Virtual;
    }

    public void Subtract(Money value)
    {
        AssertUtils.NotNull(value, "value");
        AssertUtils.IsValidArg(value.Real >= 0, "value.Real");
        AssertUtils.IsValidArg(value.Virtual >= 0, "value.Virtual");

        // Both checks run before either field changes, so a failed Subtract leaves the amount
        // untouched. For example, 5 real and 3 virtual minus 2 real and 4 virtual throws on the
        // virtual check.
        if (value.Real > this.Real)
        {
            throw new InvalidOperationException("The subtracted Real value is greater than the current Real value.");
        }

        if (value.Virtual > this.Virtual)
        {
            throw new InvalidOperationException("The subtracted Virtual value is greater than the current Virtual value.");
        }

        this.Real -= value.Real;
        this.Virtual -= value.Virtual;
    }

    public void SetNewValue(Money value)
    {
        AssertUtils.NotNull(value, "value");
        AssertUtils.IsValidArg(value.Real >= 0, "value.Real");
        AssertUtils.IsValidArg(value.Virtual >= 0, "value.Virtual");

        this.Real = value.Real;
        this.Virtual = value.Virtual;
    }

    public override bool Equals(Object obj)
    {
        // Delegates to the == operator, so an obj that is not Money becomes null and compares
        // unequal.
        return this == obj as Money;
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // Combines the fields with seed 17 and factor 37, letting overflow wrap. For example,
            // Real 1 and Virtual 2 give (17*37+1)*37+2 = 23312.
            int hash = 17;

            hash = hash * 37 + Real.GetHashCode();
            hash = hash * 37 + Virtual.GetHashCode();
            return hash;
        }
    }

    public override string ToString()
    {
        string value = string.Empty;

        // Zero parts are left out, so zero money gives an empty string; when both parts are
        // positive they are joined with ", ".
        if (this.Real > 0)
        {
            value += string.Format("{0} {1}", Real, LocalizedData.LanguageRules.GetNounAfterNumber("Code.Common.RealMoney", this.Real));
        }

        if (this.Virtual > 0)
        {
            if (this.Real > 0)
            {
                value += ", ";
            }

            value += string.Format("{0} {1}", Virtual, LocalizedData.LanguageRules.GetNounAfterNumber("Code.Common.VirtualMoney", this.Virtual));
        }

        return value;
    }

    public static bool operator ==(Money lhs, Money rhs)
    {
        if (ReferenceEquals(lhs, null))
        {
            return ReferenceEquals(rhs, null);
        }

        if (ReferenceEquals(rhs, null))
        {
            return false;
        }

        return lhs.Virtual == rhs.Virtual && lhs.Real == rhs.Real;
    }

    public static bool operator !=(Money lhs, Money rhs)
    {
        return !(lhs == rhs);
    }

    public static Money operator -(Money lhs, Money rhs)
    {
        // Returns a new Money built from the field differences and leaves both operands unchanged;
        // for example, 5/3 minus 2/1 gives 3/2.
        return new Money(lhs.Real - rhs.Real, lhs.Virtual - rhs.Virtual);
    }
}
