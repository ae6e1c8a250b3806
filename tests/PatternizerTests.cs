/*
 * Splits typed and correct text into tokens, diffs them with Difference.Diff and classifies the
 * edits with Patternizer.Patternize. Each resulting pattern is reduced to one line and compared
 * with the expected text.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace MelvoVik.Tests
{
    public class PatternizerTests
    {
        private static string[] Tokenize(string _text)
        {
            // Spaces and line breaks become tokens of their own, with CRLF kept as one, so "one
            // two three" yields five tokens.
            return Regex.Matches(_text, @"\r\n| |[^ \r\n]+|[\r\n]").Select(m => m.Value).ToArray();
        }

        /// <summary>
        /// Position counts typed tokens: the "two " missing from "one three" follows token 1, and
        /// for "c" nothing precedes it, giving -1. Later positions are listed first.
        /// </summary>
        [Theory]
        [InlineData("one two three", "one three", "Subscript@2 'two '>''")]
        [InlineData("one three", "one two three", "Omission@1 ''>'two '")]
        [InlineData("one two three", "one too three", "Error@2 'two'>'too'")]
        [InlineData("ab cd", "abcd", "SpaceSubscript@0 'ab cd'>'abcd'")]
        [InlineData("q x abcd y", "r x ab cd y", "SpaceOmission@4 'abcd'>'ab cd' | Error@0 'q'>'r'")]
        [InlineData("q x ab cd\r\ny", "r x abcd y", "IntervalSubscript@4 'ab\r\ncd'>'abcd' [D7] 4-7 | Error@0 'q'>'r'")]
        [InlineData("q x abcdef y", "r x ab cd\r\nef y", "IntervalOmission@4 'abcdef'>'ab cd\r\nef' [I7] 4-4 | Error@0 'q'>'r'")]
        [InlineData("x ab zz cd y", "x abcd y", "Subscript@4 'zz cd '>'' | Error@2 'ab'>'abcd'")]
        [InlineData("x ab cd y", "x abcd y", "SpaceSubscript@2 'ab cd'>'abcd'")]
        [InlineData("x abcd y", "x ab cd y", "SpaceOmission@2 'abcd'>'ab cd'")]
        [InlineData("c", "a b c", "Omission@-1 ''>'a b '")]
        public void PatternizeClassifiesTypingErrors(string _typed, string _correct, string _expected)
        {
            string[] typed = Tokenize(_typed);
            string[] correct = Tokenize(_correct);

            // Diff runs typed against correct, while Patternize takes correct first.
            var patterns = Patternizer.Patternize(correct, typed, Difference.Diff(typed, correct, out _));

            // Division entries and the index range print only when HasDivision is set, as in the
            // interval cases.
            Assert.Equal(_expected, string.Join(" | ", patterns.Select(p => p.Type + "@" + p.Position + " '" + p.RemoveValue + "'>'" + p.AddValue + "'"
                + (p.HasDivision ? " [" + string.Join(",", p.DivisionList) + "] " + p.MinIndex + "-" + p.MaxIndex : string.Empty))));
        }
    }
}
