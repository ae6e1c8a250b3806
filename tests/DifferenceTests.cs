/*
 * Checks Difference.Diff on characters and on tokens through the edit scripts it returns, each
 * reduced to Type(Index,ValueIndex) text. It also checks how a single edit renders itself, with
 * and without the compared sequences.
 */
using System;
using System.Linq;
using Xunit;

namespace MelvoVik.Tests
{
    public class DifferenceTests
    {
        private static string Describe(Difference.EditScript[] _scripts)
        {
            // Order is kept, so the expected strings also fix the order in which edits come back.
            return string.Join(" ", _scripts.Select(s => s.Type + "(" + s.Index + "," + s.ValueIndex + ")"));
        }

        [Fact]
        public void CharacterDiffListsEditsLastFirst()
        {
            Difference.EditScript[] scripts = Difference.Diff("abcabba", "cbabac", out uint memorySize);

            // Indices fall from 6 to 0, so the edit furthest along comes first.
            Assert.Equal("Insert(6,5) Delete(5,4) Insert(2,1) Delete(1,0) Delete(0,0)", Describe(scripts));
            Assert.Equal(720u, memorySize);
            Assert.Empty(Difference.Diff(string.Empty, string.Empty, out _));
        }

        [Fact]
        public void TokenDiffUsesHandlerOrOrdinalEquality()
        {
            string[] upper = { "A" };
            string[] lower = { "a" };

            Assert.Empty(Difference.Diff(upper, lower, out _, (l, r) => string.Equals(l, r, StringComparison.OrdinalIgnoreCase)));
            // Without a handler, "A" and "a" differ, and the change shows as an insert followed by
            // a delete.
            Assert.Equal("Insert(0,0) Delete(0,0)", Describe(Difference.Diff(upper, lower, out _)));
        }

        [Fact]
        public void EditRendersItsTextFromTheRightSide()
        {
            Difference.EditScript delete = Difference.Diff("ab", "b", out _).Single();
            Difference.EditScript insert = Difference.Diff("b", "ab", out _).Single();

            Assert.Equal("[Delete] INDEX: 0\tVALUE: 0", delete.ToString());
            Assert.Equal("삭제[0]: a", delete.ToString("b", "ab"));
            // This overload takes the sequences in the reverse order of the Diff call, and an
            // insert ahead of the first element prints -1.
            Assert.Equal("삽입[-1]: a", insert.ToString("ab", "b"));
            Assert.Equal("삭제[0]: a", delete.ToString(new[] { "b" }, new[] { "a", "b" }));
            Assert.Equal("삽입[-1]: a", insert.ToString(new[] { "a", "b" }, new[] { "b" }));
        }
    }
}
