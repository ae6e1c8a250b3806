/*
 * Defines the concrete edit-script patterns, each pairing a token sequence with a PatternAction
 * that collects removed and added text as scripts arrive. Because every action prepends the new
 * piece, the text reads in forward order when scripts come from the end backwards, as
 * Difference.Diff produces them, and Position ends at the Index of the last script seen. The first
 * four patterns always complete. The interval and second subscript patterns complete only when a
 * text rebuilt from part of one side equals the text on the other side; they then choose a space
 * or non-space type from the separator words they kept.
 */
using System.Collections.Generic;

namespace MelvoVik
{
    public class PatternSubscript1 : BasePattern
    {
        public override PatternType Type => PatternType.Subscript;

        public override string RemoveValue => m_szRemoveText;

        public override string AddValue => string.Empty;

        protected override string[] Pattern => PATTERN;

        protected override int[] PatternCount => m_nPatternCount;

        protected override void PatternAction(int scriptIndex, string targetText, string sourceText)
        {
            m_szRemoveText = targetText + m_szRemoveText;
            m_nPosition = scriptIndex;
        }

        protected override bool IsCompleted()
        {
            return true;
        }

        /// <summary>
        /// Accepts any delete, then optional deletes each one index lower; the first delete alone
        /// already completes the pattern because the last token is skippable.
        /// </summary>
        private static string[] PATTERN = new string[]
        {
            "D?",
            "!D1-",
        };
        private int[] m_nPatternCount = new int[2];
        private string m_szRemoveText = string.Empty;
    }

    public class PatternOmission1 : BasePattern
    {
        public override PatternType Type => PatternType.Omission;

        public override string RemoveValue => string.Empty;

        public override string AddValue => m_szAddText;

        protected override string[] Pattern => PATTERN;

        protected override int[] PatternCount => m_nPatternCount;

        protected override void PatternAction(int scriptIndex, string targetText, string sourceText)
        {
            m_szAddText = sourceText + m_szAddText;
            m_nPosition = scriptIndex;
        }

        protected override bool IsCompleted()
        {
            return true;
        }

        /// <summary>
        /// Accepts any insert, then optional inserts at distance 0; consecutive inserts at one X
        /// position share an Index in Diff's output, so a block inserted at one place matches here.
        /// </summary>
        private static string[] PATTERN = new string[]
        {
            "I?",
            "!I0-",
        };
        private int[] m_nPatternCount = new int[2];
        private string m_szAddText = string.Empty;
    }

    public class PatternError1 : BasePattern
    {
        public override PatternType Type => PatternType.Error;

        public override string RemoveValue => m_szRemoveText;

        public override string AddValue => m_szAddText;

        protected override string[] Pattern => PATTERN;

        protected override int[] PatternCount => m_nPatternCount;

        /// <summary>
        /// m_nPatternIndex is the token that matched, so case 0 is the insert and cases 1 and 2 are
        /// the deletes.
        /// </summary>
        protected override void PatternAction(int scriptIndex, string targetText, string sourceText)
        {
            switch (m_nPatternIndex)
            {
                case 0:
                    m_szAddText = sourceText;
                    break;
                case 1:
                case 2:
                    m_szRemoveText = targetText + m_szRemoveText;
                    break;
            }
            m_nPosition = scriptIndex;
        }

        protected override bool IsCompleted()
        {
            return true;
        }

        /// <summary>
        /// Accepts one insert, then a delete at distance 0, then optional deletes one index apart;
        /// without the D0 delete the run ends as Nomatch.
        /// </summary>
        private static string[] PATTERN = new string[]
        {
            "I?",
            "D0",
            "!D1-",
        };
        private int[] m_nPatternCount = new int[3];
        private string m_szRemoveText = string.Empty;
        private string m_szAddText = string.Empty;
    }

    public class PatternError2 : BasePattern
    {
        public override PatternType Type => PatternType.Error;

        public override string RemoveValue => m_szRemoveText;

        public override string AddValue => m_szAddText;

        protected override string[] Pattern => PATTERN;

        protected override int[] PatternCount => m_nPatternCount;

        /// <summary>
        /// Case 2 keeps only one deleted text, because D0 does not continue and is the last token.
        /// </summary>
        protected override void PatternAction(int scriptIndex, string targetText, string sourceText)
        {
            switch (m_nPatternIndex)
            {
                case 0:
                case 1:
                    m_szAddText = sourceText + m_szAddText;
                    break;
                case 2:
                    m_szRemoveText = targetText;
                    break;
            }
            m_nPosition = scriptIndex;
        }

        protected override bool IsCompleted()
        {
            return true;
        }

        /// <summary>
        /// Accepts inserts, one and then any number at distance 0 through the skippable token,
        /// ending with a delete at distance 0; a delete straight after the first insert skips to
        /// D0. Only reaching D0 completes the pattern.
        /// </summary>
        private static string[] PATTERN = new string[]
        {
            "I?",
            "!I0-",
            "D0",
        };
        private int[] m_nPatternCount = new int[3];
        private string m_szRemoveText = string.Empty;
        private string m_szAddText = string.Empty;
    }

    public class PatternIntervalSubscript : BasePattern
    {
        public override PatternType Type => m_eType;

        public override string RemoveValue => m_szRemoveText;

        public override string AddValue => m_szAddText;

        protected override string[] Pattern => PATTERN;

        protected override int[] PatternCount => m_nPatternCount;

        protected override void PatternAction(int scriptIndex, string targetText, string sourceText)
        {
            switch (m_nPatternIndex)
            {
                case 0:
                    m_szFirstText = targetText;
                    m_szRemoveWords.Add(targetText);
                    break;
                case 1:
                    // Patternizer.Match has already raised this token's counter, so the first D1
                    // delete is odd and extends m_szAddedText, the second is even and becomes a
                    // separator word, and they alternate from there.
                    if ((m_nPatternCount[m_nPatternIndex] % 2) == 0)
                        m_szRemoveWords.Add(targetText);
                    else
                        m_szAddedText = targetText + m_szAddedText;
                    m_szRemoveText = targetText + m_szRemoveText;
                    break;
                case 2:
                    m_szAddText = sourceText;
                    break;
                case 3:
                    // The final delete is placed ahead of the first one, so the removal reads
                    // final, first, then the D1 run.
                    m_szRemoveText = targetText + m_szFirstText + m_szRemoveText;
                    m_szAddedText = targetText + m_szAddedText;
                    break;
            }
            m_nPosition = scriptIndex;
        }

        /// <summary>
        /// Example: deletes "a" and then "b" (odd, so added text "b"), insert "cb", delete "c". The
        /// added text becomes "cb", which equals the insert, so the pattern matches; the separator
        /// words hold only "a", which is not a space, so the type is IntervalSubscript. m_eType is
        /// set only here.
        /// </summary>
        protected override bool IsCompleted()
        {
            if (m_szAddedText != m_szAddText)
                return false;
            foreach (string szText in m_szRemoveWords)
                if (szText != " ")
                {
                    m_eType = PatternType.IntervalSubscript;
                    return true;
                }
            m_eType = PatternType.SpaceSubscript;
            return true;
        }

        /// <summary>
        /// Accepts a delete, one or more deletes one index apart, an insert at distance 2, then a
        /// delete at distance 0; I2 is tried only after D1- has matched at least once.
        /// </summary>
        private static string[] PATTERN = new string[]
        {
            "D?",
            "D1-",
            "I2",
            "D0",
        };
        private PatternType m_eType = PatternType.IntervalSubscript;
        private int[] m_nPatternCount = new int[4];
        private string m_szRemoveText = string.Empty;
        private string m_szFirstText = string.Empty;
        private string m_szAddedText = string.Empty;
        private string m_szAddText = string.Empty;
        private List<string> m_szRemoveWords = new List<string>();
    }

    public class PatternIntervalOmission : BasePattern
    {
        public override PatternType Type => m_eType;

        public override string RemoveValue => m_szRemoveText;

        public override string AddValue => m_szAddText;

        protected override string[] Pattern => PATTERN;

        protected override int[] PatternCount => m_nPatternCount;

        protected override void PatternAction(int scriptIndex, string targetText, string sourceText)
        {
            switch (m_nPatternIndex)
            {
                case 0:
                    m_szFirstText = sourceText;
                    m_szAddWords.Add(sourceText);
                    break;
                case 1:
                    // This mirrors the interval subscript: odd counts build m_szRemovedText, which
                    // must equal the single deleted text, while even counts and the first insert
                    // are the separator words.
                    if ((m_nPatternCount[m_nPatternIndex] % 2) == 0)
                        m_szAddWords.Add(sourceText);
                    else
                        m_szRemovedText = sourceText + m_szRemovedText;
                    m_szAddText = sourceText + m_szAddText;
                    break;
                case 2:
                    // The closing insert goes ahead of the first insert, so AddValue reads final,
                    // first, then the I0 run.
                    m_szAddText = sourceText + m_szFirstText + m_szAddText;
                    m_szRemovedText = sourceText + m_szRemovedText;
                    break;
                case 3:
                    m_szRemoveText = targetText;
                    break;
            }
            m_nPosition = scriptIndex;
        }

        /// <summary>
        /// The type is SpaceOmission only if every separator insert is a single space.
        /// </summary>
        protected override bool IsCompleted()
        {
            if (m_szRemovedText != m_szRemoveText)
                return false;
            foreach (string szText in m_szAddWords)
                if (szText != " ")
                {
                    m_eType = PatternType.IntervalOmission;
                    return true;
                }
            m_eType = PatternType.SpaceOmission;
            return true;
        }

        private static string[] PATTERN = new string[]
        {
            "I?",
            "I0-",
            "I1",
            "D0",
        };
        private PatternType m_eType = PatternType.IntervalOmission;
        private int[] m_nPatternCount = new int[4];
        private string m_szRemoveText = string.Empty;
        private string m_szFirstText = string.Empty;
        private string m_szRemovedText = string.Empty;
        private string m_szAddText = string.Empty;
        private List<string> m_szAddWords = new List<string>();
    }

    public class PatternSubscript2 : BasePattern
    {
        public override PatternType Type => m_eType;

        public override string RemoveValue => m_szRemoveText;

        public override string AddValue => m_szAddText;

        protected override string[] Pattern => PATTERN;

        protected override int[] PatternCount => m_nPatternCount;

        protected override void PatternAction(int scriptIndex, string targetText, string sourceText)
        {
            switch (m_nPatternIndex)
            {
                case 0:
                    m_szAddText = sourceText;
                    break;
                case 1:
                    m_szRemoveText = targetText + m_szRemoveText;
                    m_szRemovedText = targetText;
                    break;
                case 2:
                    // The parity is reversed here: odd counts are separator words, and even counts
                    // extend m_szRemovedText, which began as the D0 text.
                    if ((m_nPatternCount[m_nPatternIndex] % 2) == 0)
                        m_szRemovedText = targetText + m_szRemovedText;
                    else
                        m_szRemoveWords.Add(targetText);
                    m_szRemoveText = targetText + m_szRemoveText;
                    break;
            }
            m_nPosition = scriptIndex;
        }

        /// <summary>
        /// Example: insert "ba", D0 "a", D1 " " (odd, a word), D1 "b" (even). The removed text "ba"
        /// equals the insert, and the only word is a space, so the type is SpaceSubscript with
        /// RemoveValue "b a".
        /// </summary>
        protected override bool IsCompleted()
        {
            if (m_szAddText != m_szRemovedText)
                return false;
            foreach (string szText in m_szRemoveWords)
                if (szText != " ")
                {
                    m_eType = PatternType.Subscript;
                    return true;
                }
            m_eType = PatternType.SpaceSubscript;
            return true;
        }

        /// <summary>
        /// Accepts an insert, a delete at distance 0, then at least one delete one index apart;
        /// completion is tested only from the first D1 delete on.
        /// </summary>
        private static string[] PATTERN = new string[]
        {
            "I?",
            "D0",
            "D1-",
        };
        private PatternType m_eType = PatternType.Subscript;
        private int[] m_nPatternCount = new int[3];
        private string m_szRemoveText = string.Empty;
        private string m_szRemovedText = string.Empty;
        private string m_szAddText = string.Empty;
        private List<string> m_szRemoveWords = new List<string>();
    }
}
