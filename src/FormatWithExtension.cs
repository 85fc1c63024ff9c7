using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Object = System.Object;

/// <summary>
/// class containing extension for format
/// </summary>
internal static class FormatWithExtension
{       
    /// <summary>
    /// Formats the specified source.
    /// </summary>
    /// <param name="format">The format.</param>
    /// <param name="source">The source.</param>
    public static string FormatWith(this string format, Dictionary<string, string> source)
    {
        return FormatWith(format, null, source);
    }

    /// <summary>
    /// Formats the specified provider.
    /// </summary>
    /// <param name="format">The format.</param>
    /// <param name="provider">The provider.</param>
    /// <param name="source">The source.</param>
    /// <exception cref="System.ArgumentNullException">format</exception>
    public static string FormatWith(this string format, IFormatProvider provider,  Dictionary<string, string> source)
    {
        if (format == null)
            throw new ArgumentNullException("format");

        // Repeated braces are counted and written back, so "{{name}}" becomes "{{0}}" and prints
        // literally as "{0}".
        Regex r = new Regex(@"(?<start>\{)+(?<property>[\w\.\[\]]+)(?<format>:[^}]+)?(?<end>\})+");
        List<Object> values = new List<Object>();
        string rewrittenFormat = r.Replace(format, delegate (Match m)
        {
            var startGroup = m.Groups["start"];
            var propertyGroup = m.Groups["property"];
            var formatGroup = m.Groups["format"];
            var endGroup = m.Groups["end"];
            
            // A missing key adds null, which string.Format prints as empty. Every match adds a
            // value, even escaped ones.
            values.Add((source.ContainsKey(propertyGroup.Value)) ? source[propertyGroup.Value] : null);
            // Each match gets a new index, so "{a} {a}" becomes "{0} {1}". Values are strings, so
            // a ":N2" part changes nothing.
            return new string('{', startGroup.Captures.Count) + (values.Count - 1) + formatGroup.Value + new string('}', endGroup.Captures.Count);
        });

        return string.Format(provider, rewrittenFormat, values.ToArray());
    }        
}
