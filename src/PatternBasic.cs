/*
 * Provides the matching engine shared by all edit-script patterns. Each subclass supplies a token
 * sequence and a counter array, and Match moves through them one script at a time via
 * Patternizer.Match, reporting whether the run has failed, can still grow, or is complete. While
 * tokens match, the base class records line-break edits and deleted indices, and the subclass's
 * PatternAction collects text and position. No field is ever reset, so each run needs a fresh
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelvoVik
{
    public enum MatchType
    {
        Nomatch, Matchable, Match
    }

    public abstract class BasePattern
    {
        public abstract PatternType Type { get; }

        public abstract string RemoveValue { get; }

        public abstract string AddValue { get; }

        protected abstract string[] Pattern { get; }

        protected abstract int[] PatternCount { get; }

        protected abstract void PatternAction(int scriptIndex, string targetText, string sourceText);

        protected abstract bool IsCompleted();

        public int Position => m_nPosition;

        public bool HasDivision => m_lstDivision.Count != 0;

        public string[] DivisionList => m_lstDivision.ToArray();

        public bool HasInvalid => m_lstInvalid.Count != 0;

        public int[] InvalidList => m_lstInvalid.ToArray();

        public int MaxIndex { get; internal set; }
        public int MinIndex { get; internal set; }

        /// <summary>
        /// Patternizer.Match writes the token index straight back into m_nPatternIndex, so
        /// PatternAction sees the token that just matched; a continuing token then stays put so
        /// later scripts can extend it.
        /// </summary>
        public MatchType Match(Difference.EditScript script, int rindex, string targetText, string sourceText)
        {
            bool continous = false;
            if (Patternizer.Match(Pattern, PatternCount, m_nPatternIndex, script.Type, rindex, out m_nPatternIndex, out continous))
            {
                switch (script.Type)
                {
                    case Difference.EditScript.ScriptType.Insert:
                        if (sourceText == "\r\n")
                            m_lstDivision.Add("I" + script.ValueIndex);
                        break;
                    case Difference.EditScript.ScriptType.Delete:
                        if (targetText == "\r\n")
                            m_lstDivision.Add("D" + script.Index);
                        // Every matched deletion is recorded whatever its text; Match() later
                        // turns these into MinIndex and MaxIndex.
                        m_lstInvalid.Add(script.Index);
                        break;
                }

                PatternAction(script.Index, targetText, sourceText);

                if (!continous)
                    ++m_nPatternIndex;
                if (m_nPatternIndex == Pattern.Length)
                    return IsCompleted() ? Match() : MatchType.Nomatch;
                // A continuing final token can keep growing, so an incomplete run stays Matchable
                // instead of failing.
                if (continous && (m_nPatternIndex + 1) == Pattern.Length)
                    return IsCompleted() ? Match() : MatchType.Matchable;
                // Only a skippable final token is left, so the run may already end here;
                // PatternSubscript1 reports Match after its first delete this way.
                if (Pattern[m_nPatternIndex].StartsWith("!") && (m_nPatternIndex + 1) == Pattern.Length)
                    return IsCompleted() ? Match() : MatchType.Nomatch;
                return MatchType.Matchable;
            }
            return MatchType.Nomatch;
        }

        /// <summary>
        /// Fixes the range of recorded deletions when a match is reported, with -1 for both if
        /// nothing was deleted.
        /// </summary>
        private MatchType Match()
        {
            if (m_lstInvalid.Count == 0)
            {
                MinIndex = -1;
                MaxIndex = -1;
            }
            else
            {
                MinIndex = m_lstInvalid.Min();
                MaxIndex = m_lstInvalid.Max();
            }
            return MatchType.Match;
        }

        protected int m_nPatternIndex = 0;
        protected int m_nPosition = 0;
        protected List<string> m_lstDivision = new List<string>();
        protected List<int> m_lstInvalid = new List<int>();
    }
}
