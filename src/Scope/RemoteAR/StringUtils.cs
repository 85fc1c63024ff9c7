/*
 * String helpers for case conversion and fuzzy matching. IsMatch trims and lowercases both
 * strings, scores a substring hit as 1 and otherwise uses CalculateSimilarity, one minus the
 * Levenshtein distance over the longer length, accepting scores above 0.4. Both PascalCase
 * converters reuse one static StringBuilder, cleared at the start of each call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Scope.RemoteAR {
  public class StringUtils {
    const double STRING_SIMILARITY_THRESHOLD = 0.4;
    private static StringBuilder pascalBuilder = new StringBuilder();

    /// <summary>
    /// Upper-cases the first whole-word, case-insensitive occurrence in place, e.g. "the cat sat"
    /// with "cat" gives "the CAT sat"; with no match str comes back unchanged.
    /// </summary>
    public static string CapitalizeMatch(string str, string match) {
      string pattern = string.Format("\\b{0}\\b", match.ToLower());
      Match matchFound = Regex.Match(str.ToLower(), pattern);

      if (matchFound != null && matchFound.Success) {
        char[] strArry = str.ToCharArray();
        string upperMatch = match.ToUpper();

        for (int i = 0; i < upperMatch.Length; i++) {
          strArry[matchFound.Index + i] = upperMatch[i];
        }

        return new string(strArry);
      }

      return str;
    }

    /// <summary>
    /// Non-alphanumeric chars become spaces and capitalize the next char, so "hello-world" gives
    /// "Hello World".
    /// </summary>
    public static string ConvertToPascalCase(string str) {
      pascalBuilder.Remove(0, pascalBuilder.Length);
      bool shouldCapitalizeNext = true;
      foreach (char c in str) {
        bool isLetterOrDigit = char.IsLetterOrDigit(c);
        var currentChar = isLetterOrDigit ? c.ToString() : " ";
        // If whitespace, should always capitalize (but don't show it when printed)
        // If preceding char was symbol or non-letter, capitalize strings
        currentChar = shouldCapitalizeNext ? currentChar.ToUpper() : currentChar.ToLower();
        pascalBuilder.Append(currentChar);
        shouldCapitalizeNext = !isLetterOrDigit;
      }

      return pascalBuilder.ToString();
    }

    /// <summary>
    /// Keeps symbols and turns only whitespace into spaces, so "hello-world" gives "Hello-World".
    /// </summary>
    public static string ConvertToPascalCaseWithSpecialCharacters(string str) {
      pascalBuilder.Remove(0, pascalBuilder.Length);
      bool shouldCapitalizeNext = true;
      foreach (char c in str) {
        var currentChar = char.IsWhiteSpace(c) ? " " : c.ToString();
        // If whitespace, should always capitalize (but don't show it when printed)
        // If preceding char was symbol or non-letter, capitalize strings
        currentChar = shouldCapitalizeNext ? currentChar.ToUpper() : currentChar.ToLower();
        pascalBuilder.Append(currentChar);
        shouldCapitalizeNext = !char.IsLetterOrDigit(c);
      }

      return pascalBuilder.ToString();
    }

    public static bool IsMatch(string candidate, string term) {
      double similarityScore;
      return IsMatch(candidate, term, out similarityScore);
    }

    public static bool IsMatch(string candidate, string term, out double similarityScore) {
      if (candidate == null || term == null) {
        similarityScore = 0.0f;
        return false;
      }

      candidate = candidate.Trim().ToLower();
      term = term.Trim().ToLower();

      similarityScore = 0;
      if (candidate.IndexOf(term) >= 0) {
        // If we contains the term verbatim, 100% confidence, so return 1.
        similarityScore = 1.0f;
      } else {
        similarityScore = CalculateSimilarity(candidate, term);
      }

      // Strictly above the threshold: a score of exactly 0.4 is no match.
      return similarityScore > STRING_SIMILARITY_THRESHOLD;
    }

    public static double CalculateSimilarity(string a, string b) {
      if (a == null || b == null) {
        return 0;
      }

      // Strip trailing spaces when comparing
      a = a.Trim().ToLower();
      b = b.Trim().ToLower();

      if (a.Length == 0 || b.Length == 0) {
        return 0;
      }

      if (a == b) {
        return 1;
      }

      int distance = ComputeLevenshteinDistance(a, b);
      // kitten vs sitting: distance 3, longer length 7, score 1 - 3/7 ≈ 0.571.
      return 1.0 - (double)distance / Math.Max(a.Length, b.Length);
    }

    protected static int ComputeLevenshteinDistance(string a, string b) {
      int result = ComputeLevenshteinIfSimpleOrReturnMinusOne(a, b);
      if (result >= 0) {
        return result;
      }

      return ComputeDistanceUsingFullLevenshtein(a, b);
    }

    /// <summary>
    /// A result of -1 tells the caller to fall back to the full table.
    /// </summary>
    static int ComputeLevenshteinIfSimpleOrReturnMinusOne(string a, string b) {
      // if strings are equal, we can immediately return a distance of 0.
      // This includes empty strings.
      if (string.IsNullOrEmpty(a)) {
        return b?.Length ?? 0;
      }
      if (string.IsNullOrEmpty(b)) {
        return a?.Length ?? 0;
      }
      if (a == b) {
        return 0;
      }
      return -1;
    }

    static int ComputeDistanceUsingFullLevenshtein(string a, string b) {
      // d[i, j] holds the edit distance between the first i chars of a and the first j of b; row
      // and column 0 hold the cost of deleting or inserting everything.
      int[,] d = new int[a.Length + 1, b.Length + 1];

      int i = 0;
      while (i <= a.Length) {
        d[i, 0] = i++;
      }

      int j = 0;
      while (j <= b.Length) {
        d[0, j] = j++;
      }

      for (i = 1; i <= a.Length; i++) {
        for (j = 1; j <= b.Length; j++) {
          int cost = (b[j - 1] == a[i - 1]) ? 0 : 1;
          // Cheapest of deletion, insertion, or substitution, which is free when the chars match.
          d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1),
                             d[i - 1, j - 1] + cost);
        }
      }

      return d[a.Length, b.Length];
    }

    public class SimilarityComparer : IComparer<string> {
      public int Compare(string x, string y) {
        // Returns similarity scaled to 0–100 and truncated, e.g. 57 for kitten and sitting, so the
        // result is never negative.
        return (int)(CalculateSimilarity(x, y) * 100);
      }
    }

    public static string ConvertPascalCaseToSpacedString(string input) {
      // Inserts a space before a capital followed by a lowercase letter, or a capital after a
      // lowercase letter, never at the start: "HTMLParser" gives "HTML Parser".
      return Regex.Replace(input, @"((?<!^)([A-Z][a-z]|(?<=[a-z])[A-Z]))", " $1");
    }

    /// <summary>
    /// n is 1-based: ("a/b/c", '/', 2) gives 3; n of 0 or less, or too few occurrences, gives -1.
    /// </summary>
    public static int GetNthIndex(string s, char t, int n) {
      int count = 0;
      for (int i = 0; i < s.Length; i++) {
        if (s[i] == t) {
          count++;
          if (count == n) {
            return i;
          }
        }
      }
      return -1;
    }
  } // class StringUtils
} // namespace Scope.RemoteAR
