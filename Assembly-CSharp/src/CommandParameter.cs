using System;
using System.Globalization;

/// <summary>
/// One parameter of a console command, kept as typed and converted on request.
/// </summary>
public class CommandParameter
{
    public CommandParameter(string rawValue)
    {
        RawValue = rawValue;
    }

    public string RawValue { get; private set; }

    /// <summary>
    /// Throws FormatException (or another conversion exception) when the text does not convert.
    /// </summary>
    public T ValueAs<T>()
    {
        return (T)Convert(RawValue, typeof(T));
    }

    /// <summary>
    /// Enums by name (any case), other types by Convert.ChangeType with the invariant culture.
    /// </summary>
    public static object Convert(string rawValue, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, rawValue, true);
        }
        return System.Convert.ChangeType(rawValue, type, CultureInfo.InvariantCulture);
    }
}
