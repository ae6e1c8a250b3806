/*
 * Turns an edit script into a sequence of recognised patterns. Patternize walks the scripts and
 * feeds each one to FindPattern, which keeps a queue of fresh pattern instances for the current
 * run and drops those that stop matching; Match is the token matcher all patterns share. The walk
 * is greedy: a run goes on while any pattern can still grow, and the longest completed match is
 * emitted. Shorter completed matches inside the run are saved on a stack, so the walk can rewind
 * to them if the longer attempt fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelvoVik
{
    public enum PatternType
    {
        Missing, Error, Subscript, Omission, SpaceSubscript, SpaceOmission, IntervalSubscript, IntervalOmission
    }

    public class Patternizer
    {
        private Patternizer(string[] sourceTexts, string[] targetTexts)
        {
            m_szSourceTexts = sourceTexts;
            m_szTargetTexts = targetTexts;
        }

        /// <summary>
        /// nStep is the next script to read. prev and prevyield are the matches completed at the
        /// previous and the current script, or null. The two stacks hold saved matches paired with
        /// the step where scanning resumes after each one.
        /// </summary>
        public static IEnumerable<BasePattern> Patternize(
            string[] sourceTexts, string[] destTexts, Difference.EditScript[] scripts)
        {
            int nStep = 0;
            BasePattern prevyield = null;
            BasePattern prev = null;
            bool isFirst = true;
            Stack<int> stIndex = new Stack<int>();
            Stack<BasePattern> stPattern = new Stack<BasePattern>();
            Patternizer patternizer = new Patternizer(sourceTexts, destTexts);

            while (true)
            {
                if (nStep >= scripts.Length)
                {
                    // A match that completed on the last script is the longest, so it is emitted
                    // after the loop and the fallbacks saved inside it are dropped.
                    if ((stPattern.Count == 0) || (prevyield != null))
                        break;
                    BasePattern pattern = stPattern.Pop();
                    nStep = stIndex.Pop();
                    yield return pattern;
                    prevyield = null;
                    isFirst = true;
                }

                prev = prevyield;
                prevyield = patternizer.FindPattern(scripts[nStep], isFirst, out bool patternable);
                isFirst = false;
                if (!patternable)
                {
                    // A match completed at the previous script and this script extends nothing, so
                    // that match is emitted and this script is retried as the first of a new run
                    // without advancing nStep.
                    if (prev != null)
                    {
                        // Saved fallbacks before nStep lie inside the match being emitted and are
                        // shorter, so they are discarded.
                        while ((stPattern.Count > 0) && (nStep > stIndex.Peek()))
                        {
                            stIndex.Pop();
                            stPattern.Pop();
                        }
                        yield return prev;
                        prevyield = null;
                        isFirst = true;
                        continue;
                    }

                    // No match ended at the previous script, so the walk rewinds to the latest
                    // saved shorter match, emits it and restarts at its resume step.
                    if (stPattern.Count > 0)
                    {
                        BasePattern pattern = stPattern.Pop();
                        nStep = stIndex.Pop();
                        yield return pattern;
                        prevyield = null;
                        isFirst = true;
                        continue;
                    }

                    // Nothing matched and nothing is saved, so the next script begins a new run.
                    isFirst = true;
                }

                // A match completed at the previous script but candidates are still growing, so it
                // is saved with this step as its resume point in case the longer attempt fails.
                if ((prevyield == null) && (prev != null))
                {
                    stIndex.Push(nStep);
                    stPattern.Push(prev);
                }
                ++nStep;
            }

            if (prevyield != null)
                yield return prevyield;
        }

        /// <summary>
        /// On the first script of a run, a fresh instance of every listed pattern is queued. Each
        /// queued pattern is tried once; failed ones are dropped and the rest are re-queued in the
        /// same order, so if several complete here, the one latest in PatternList is returned. An
        /// Index of -1 reads as empty text.
        /// </summary>
        private BasePattern FindPattern(Difference.EditScript script, bool isFirst, out bool patternable)
        {
            if (isFirst)
            {
                m_lstPatternable.Clear();
                PatternList.Initialize();
                foreach (string szName in PatternList)
                {
                    BasePattern pattern = CreatePattern(szName);
                    if (pattern == null)
                        continue;
                    m_lstPatternable.Enqueue(pattern);
                }
            }

            BasePattern patt = null;
            patternable = false;
            // Later scripts pass their distance from the previous script's Index, e.g. a delete at
            // 6 after one at 7 gives 1. m_nPrevIndex is updated on every call.
            int nIndex = isFirst ? script.Index : m_nPrevIndex - script.Index;
            string szTarget = ((script.Index >= 0) && (script.Index < m_szTargetTexts.Length)) ? m_szTargetTexts[script.Index] : string.Empty;
            string szSource = ((script.ValueIndex >= 0) && (script.ValueIndex < m_szSourceTexts.Length)) ? m_szSourceTexts[script.ValueIndex] : string.Empty;
            for (int nCount = m_lstPatternable.Count; nCount > 0; --nCount)
            {
                BasePattern pattern = m_lstPatternable.Dequeue();
                switch (pattern.Match(script, nIndex, szTarget, szSource))
                {
                    case MatchType.Nomatch:
                        break;
                    case MatchType.Matchable:
                        m_lstPatternable.Enqueue(pattern);
                        patternable = true;
                        break;
                    case MatchType.Match:
                        m_lstPatternable.Enqueue(pattern);
                        patt = pattern;
                        patternable = true;
                        break;
                }
            }
            m_nPrevIndex = script.Index;
            return patt;
        }

        internal static bool Match(string[] patterns, int[] patCount, int patIndex, Difference.EditScript.ScriptType type, int rindex, out int outPatIndex, out bool continous)
        {
            continous = false;
            outPatIndex = patIndex;
            while (patIndex < patterns.Length)
            {
                string szType = string.Empty;
                string szIndex = string.Empty;
                bool required = false;
                string pattern = patterns[patIndex];
                if (pattern.StartsWith("!"))
                {
                    required = true;
                    szType = pattern.Substring(1, 1);
                    szIndex = pattern.Substring(2, 1);
                }
                else
                {
                    szType = pattern.Substring(0, 1);
                    szIndex = pattern.Substring(1, 1);
                }
                if(pattern.EndsWith("-"))
                    continous = true;
                else
                    continous = false;

                Difference.EditScript.ScriptType inType = szType == "I" ? Difference.EditScript.ScriptType.Insert : Difference.EditScript.ScriptType.Delete;
                outPatIndex = patIndex;
                if (szIndex == "?")
                {
                    if (inType == type)
                        return true;
                }
                else
                {
                    int nInType = Convert.ToInt32(szIndex);
                    if ((inType == type) && (nInType == rindex))
                    {
                        ++patCount[patIndex];
                        return true;
                    }
                }
                if (required || ((patCount[patIndex] > 0) && continous))
                    ++patIndex;
                else
                    return false;
            }
            outPatIndex = patIndex;
            return false;
        }

        private static BasePattern CreatePattern(string pattern)
        {
            try
            {
                // Types are looked up by name in MelvoVik. A renamed class fails inside this try
                // and is silently left out.
                BasePattern patt = Activator.CreateInstance(Type.GetType("MelvoVik." + pattern)) as BasePattern;
                return patt;
            }
            catch
            {
            }
            return null;
        }

        private string[] m_szSourceTexts = null;
        private string[] m_szTargetTexts = null;
        private Queue<BasePattern> m_lstPatternable = new Queue<BasePattern>();
        private int m_nPrevIndex = -1;

        /// <summary>
        /// The order matters, because the later entry wins when several patterns complete on the
        /// same script.
        /// </summary>
        private static string[] PatternList = new string[]
            {
            "PatternSubscript1",
            "PatternOmission1",
            "PatternError1",
            "PatternError2",
            "PatternIntervalSubscript",
            "PatternIntervalOmission",
            "PatternSubscript2",
            };
    }
}
