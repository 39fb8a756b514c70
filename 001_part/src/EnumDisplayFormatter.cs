/*
 * Converts between PascalCase identifiers and spaced, title-cased labels, e.g. "HeavyMissile" to
 * "Heavy Missile" and back again.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

public static class EnumDisplayFormatter
{
    public static string ToDisplayName(string enumValue)
    {
        if (string.IsNullOrEmpty(enumValue))
            return enumValue;

        //  Insert spaces before uppercase letters
        string spaced = Regex.Replace(enumValue, @"(\B[A-Z])", " $1");

        //  Title Case
        return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(spaced.ToLower());
    }

    public static string ToEnumValue(string displayName)
    {
        if (string.IsNullOrEmpty(displayName))
            return displayName;

        //  Remove spaces, join camel case
        var words = displayName.ToLowerInvariant().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        // Text made only of spaces splits into no words and becomes an empty string.
        if (words.Length == 0)
            return string.Empty;

        return string.Concat(words.Select(w => char.ToUpperInvariant(w[0]) + w.Substring(1)));
    }
}
