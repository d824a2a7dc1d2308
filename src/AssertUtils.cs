using System;

public class AssertUtils {

    /// <summary>
    /// Throws ArgumentNullException with the given parameter name when the argument is null.
    /// </summary>
    public static void NotNull(object argument, string name)
    {
        if (argument == null)
            throw new ArgumentNullException(name);
    }

    /// <summary>
    /// Checks the string is Not Null and Not Empty ("")
    /// </summary>
    /// <param name="argument">The argument.</param>
    /// <param name="argumentName">Name of the argument.</param>
    public static void NotEmpty(string argument, string argumentName)
    {
        // The name is checked first, so that a null name does not produce an exception with an
        // empty parameter name.
        NotNull(argumentName, "argumentName");
        NotNull(argument, argumentName);

        if (argument.Length == 0)
            throw new ArgumentException(argumentName + " can't be empty.", argumentName);
    }

    /// <summary>
    /// Throws ArgumentException for the named argument when the condition is false.
    /// </summary>
    public static void IsValidArg(bool condition, string argumentName)
    {
        if (!condition)
            throw new ArgumentException("Invalid argument value.", argumentName);
    }

}
