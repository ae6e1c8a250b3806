using System;
using System.Collections.Generic;
using System.Drawing;

namespace MelvoVik
{
    /// <summary>
    /// Shortest edit script between two sequences. x walks _dest and y walks _src, so diagonal k is
    /// x - y. Round r holds, for each reachable diagonal, the furthest x that exactly r edits can
    /// reach.
    /// </summary>
    public static class Difference
    {
        /// <summary>
        /// Decides token equality for the array overload. True lets a common run continue past that
        /// pair.
        /// </summary>
        public delegate bool StringComparingHandler(string _lhs, string _rhs);

        /// <summary>
        /// Returns the deletions and insertions that turn _dest into _src, ordered from the end of
        /// _dest back to its start. _memorySize is the total bytes of all saved V snapshots. Two
        /// empty strings give an empty array.
        /// </summary>
        public static EditScript[] Diff(string _dest, string _src, out uint _memorySize)
        {
            List<EditScript> scripts = new List<EditScript>();
            // Holds one snapshot per round. The backtrack needs every round, so memory grows with
            // edit count times (N + M).
            List<Vector> v = new List<Vector>();

            int N = _dest.Length;
            int M = _src.Length;
            // Deleting all of _dest and inserting all of _src always works, so a solution is found
            // by r == MAX at the latest.
            int MAX = N + M;
            _memorySize = 0;

            // Loop until longest common string length is obtained

            // Create a V vector to store the length of common strings for each th diagonal line
            Vector V = new Vector(N, M);
            for (int r = 0; r <= MAX; ++r)
            {
                // Based on V_{r-1} of V, get V_r+1

                // Solution is not found yet
                bool bSolutionFound = false;

                // For each diagonal line
                for (int k = -r; k <= r; k += 2)
                {
                    // Get the position on the 1-D arrangement of V_r-1
                    bool bUseNorth = ((k == -r) || ((k != r) && (V[k - 1] < V[k + 1])));
                    // k == -r is reachable only from k + 1 (insertion, x unchanged), and k == r
                    // only from k - 1 (deletion, x + 1). The short-circuits also keep V reads
                    // inside [-MAX, MAX].
                    int nPrevK = bUseNorth ? k + 1 : k - 1;
                    // A round writes only diagonals of r's parity, so V[k - 1] and V[k + 1] still
                    // hold round r - 1 values here.
                    Point prev = V.GetPoint(nPrevK);

                    // Get the starting coordinate of comparison
                    Point pos = bUseNorth ? new Point(prev.X, prev.X - k) : new Point(prev.X + 1, prev.X + 1 - k);

                    // As long as the strings on the two axes are the same, increment coordinates
                    while ((pos.X < N) && (pos.Y < M) && (_dest[pos.X] == _src[pos.Y]))
                    {
                        ++pos.X;
                        ++pos.Y;
                    }

                    // Register the common character length at this position in V_r
                    V[k] = pos.X;

                    // Solution is found
                    if ((pos.X >= N) && (pos.Y >= M))
                    {
                        // Breaking leaves the later diagonals of this round unwritten. The
                        // backtrack reads only diagonals on the found path.
                        bSolutionFound = true;
                        break;
                    }
                }

                // v[r] carries round r on diagonals of r's parity and round r - 1 on the others,
                // which is all the backtrack reads.
                v.Add(V.Copy());
                // Example: N = 3, M = 2 gives 11 ints of Data, so each round adds 12 + 44 = 56
                // bytes.
                _memorySize += V.GetMemory();

                // Solution is found
                if (bSolutionFound)
                    break;
            }

            // Get the edit distance in reverse order, starting the search at coordinates (N, M).

            // Set the edit script start coordinate at coordinates (N, M)
            Point script = new Point(N, M);

            // Round 0 holds only the opening common run and yields no edit. Walking rounds
            // downward emits the last edit first.
            for (int r = v.Count - 1; r > 0; --r)
            {
                // Diagonal k here is the current point. Diagonals k - 1 and k + 1 give the round r
                // - 1 predecessor, because round r never wrote them.
                Vector prev = v[r];

                // Convert coordinates to 1-D
                int k = script.X - script.Y;

                // script must be the furthest point of its diagonal in this round. Otherwise the
                // snapshots and the forward pass disagree.
                Point p = prev.GetPoint(k);

                // Check for bugs
                if (script != p)
                    throw new ApplicationException("No Solution");

                // Look at the length of the common part in the axis direction of _dest and _src and consider the end point of the 
                // collated partial scripts.
                bool bUseNorth = ((k == -r) || ((k != r) && (prev[k - 1] < prev[k + 1])));
                // Must repeat the forward tie rule exactly, or the rebuilt run misses script and
                // throws.
                int m = bUseNorth ? k + 1 : k - 1;
                var start = prev.GetPoint(m);
                // Re-running the common run from the predecessor must land on script again.
                var end = bUseNorth
                    ? new Point(start.X, start.X - k)
                    : new Point(start.X + 1, start.X + 1 - k);

                // Increment as long as the character strings on the two axes are the same
                while ((end.X < N) && (end.Y < M) && (_dest[end.X] == _src[end.Y]))
                {
                    ++end.X;
                    ++end.Y;
                }

                // Check for bugs
                if (end != script)
                    throw new ApplicationException("Missed Solution");

                // Update the position of the edit script
                script = start;

                // Generate a deletion or insertion script
                EditScript e = bUseNorth
                    ? new EditScript(EditScript.ScriptType.Insert, start.X - 1, start.Y)
                    : new EditScript(EditScript.ScriptType.Delete, start.X, start.Y);
                // Insert: Index is the _dest element after which _src[ValueIndex] goes, so -1
                // means the front. Delete: Index is the removed _dest element. Example: _dest "ab"
                // and _src "b" give one Delete with Index 0.
                scripts.Add(e);
            }
            return scripts.ToArray();
        }

        /// <summary>
        /// Same search over tokens. Both passes use the same _handler. A null _handler falls back
        /// to ordinal string equality.
        /// </summary>
        public static EditScript[] Diff(string[] _dest, string[] _src, out uint _memorySize, StringComparingHandler _handler = null)
        {
            if (_handler == null)
                _handler = IsEqualDefaultString;
            List<EditScript> scripts = new List<EditScript>();
            List<Vector> v = new List<Vector>();

            int N = _dest.Length;
            int M = _src.Length;
            int MAX = N + M;
            Vector V = new Vector(N, M);
            _memorySize = 0;

            // Loop until longest common string length is obtained
            for (int r = 0; r <= MAX; ++r)
            {
                // Based on V_{r-1} of V, get V_r+1
                bool bSolutionFound = false;

                // For each diagonal line
                for (int k = -r; k <= r; k += 2)
                {
                    // Get the position on the 1-D arrangement of V_r-1
                    bool bUseNorth = ((k == -r) || ((k != r) && (V[k - 1] < V[k + 1])));
                    int nPrevK = bUseNorth ? k + 1 : k - 1;
                    Point prev = V.GetPoint(nPrevK);

                    // Get the starting coordinate of comparison
                    var pos = bUseNorth
                        ? new Point(prev.X, prev.X - k)
                        : new Point(prev.X + 1, prev.X + 1 - k);

                    // As long as the strings on the two axes are the same, increment coordinates
                    while ((pos.X < N) && (pos.Y < M) && _handler(_dest[pos.X], _src[pos.Y]))
                    {
                        ++pos.X;
                        ++pos.Y;
                    }

                    // Register the common character length at this position in V_r
                    V[k] = pos.X;

                    // Solution is found
                    if ((pos.X >= N) && (pos.Y >= M))
                    {
                        bSolutionFound = true;
                        break;
                    }
                }

                v.Add(V.Copy());
                _memorySize += V.GetMemory();

                // Solution is found
                if (bSolutionFound)
                    break;
            }

            // Get the edit distance in reverse order, starting the search at coordinates (N, M).
            // Set the edit script start coordinate at coordinates (N, M)
            Point script = new Point(N, M);

            for (int r = v.Count - 1; r > 0; --r)
            {
                Vector prev = v[r];

                // Convert coordinates to 1-D
                int k = script.X - script.Y;

                Point p = prev.GetPoint(k);

                // Check for bugs
                if (script != p)
                    throw new ApplicationException("No Solution");

                // Look at the length of the common part in the axis direction of _dest and _src and consider the end point of the 
                // collated partial scripts.
                bool bUseNorth = ((k == -r) || ((k != r) && (prev[k - 1] < prev[k + 1])));
                int m = bUseNorth ? k + 1 : k - 1;
                var start = prev.GetPoint(m);
                var end = bUseNorth
                    ? new Point(start.X, start.X - k)
                    : new Point(start.X + 1, start.X + 1 - k);

                // Increment as long as the character strings on the two axes are the same
                while ((end.X < N) && (end.Y < M) && _handler(_dest[end.X], _src[end.Y]))
                {
                    ++end.X;
                    ++end.Y;
                }

                // Check for bugs
                if (end != script)
                    throw new ApplicationException("Missed Solution");

                // Update the position of the edit script
                script = start;

                // Generate a deletion or insertion script
                EditScript e = bUseNorth
                    ? new EditScript(EditScript.ScriptType.Insert, start.X - 1, start.Y)
                    : new EditScript(EditScript.ScriptType.Delete, start.X, start.Y);
                scripts.Add(e);
            }
            return scripts.ToArray();
        }

        /// <summary>
        /// Indexed by diagonal k in [-Max, Max]. Only x is stored; y follows as x - k.
        /// </summary>
        private class Vector
        {
            private int Max { get; }

            public int N { get; }

            public int M { get; }

            public int[] Data { get; }

            public int this[int _k]
            {
                get { return Data[_k + Max]; }
                set { Data[_k + Max] = value; }
            }

            public Vector Copy()
            {
                Vector r = new Vector(N, M);
                // Deep copy, since the live V keeps being overwritten in later rounds.
                Array.Copy(Data, r.Data, Data.Length);
                return r;
            }

            public Point GetPoint(int _k)
            {
                int x = this[_k];
                // On the seed diagonal this yields (0, -1), a virtual point just above the grid.
                return new Point(x, x - _k);
            }

            public uint GetMemory()
            {
                // Counts three int-sized fields plus the array, with no object or array headers.
                return (uint)(sizeof(int) * 3 + sizeof(int) * Data.Length);
            }

            public Vector(int _n, int _m)
            {
                N = _n;
                M = _m;
                // Max is raised to 1 for two empty inputs so that the slot for k = 1 exists.
                Max = N + M;
                if (Max <= 0)
                    Max = 1;
                // 2 * Max + 1 slots cover k from -Max to Max. The seed of 0 at k = 1 starts round
                // 0 at (0, 0), because k = 0 takes the branch from k + 1.
                Data = new int[2 * Max + 1];

                // Set initial value
                this[1] = 0;
            }
        }
        internal static bool IsEqualDefaultString(string _lhs, string _rhs)
        {
            return _lhs == _rhs;
        }


        public class EditScript
        {
            public enum ScriptType
            {
                Delete, Insert
            }
            public ScriptType Type { get; private set; }
            public int Index { get; private set; }
            public int ValueIndex { get; private set; }
            public EditScript(ScriptType _type, int _index, int _valueIndex)
            {
                Type = _type;
                Index = _index;
                ValueIndex = _valueIndex;
            }
            public override string ToString()
            {
                return string.Format("[{0}] INDEX: {1}\tVALUE: {2}", Type, Index, ValueIndex);
            }
            /// <summary>
            /// Parameter order is (_src, _dest), the reverse of Diff. Delete reads _dest[Index].
            /// Insert reads _src[ValueIndex] but is labelled with Index, which is -1 at the front.
            /// </summary>
            public string ToString(string _src, string _dest)
            {
                string ret = ToString();
                switch (Type)
                {
                    case ScriptType.Delete:
                        ret = "삭제" + "[" + Index + "]: " + _dest[Index];
                        break;
                    case ScriptType.Insert:
                        ret = "삽입" + "[" + Index + "]: " + _src[ValueIndex];
                        break;
                }
                return ret;
            }
            public string ToString(string[] _src, string[] _dest)
            {
                string ret = ToString();
                switch (Type)
                {
                    case ScriptType.Delete:
                        ret = "삭제" + "[" + Index + "]: " + _dest[Index];
                        break;
                    case ScriptType.Insert:
                        ret = "삽입" + "[" + Index + "]: " + _src[ValueIndex];
                        break;
                }
                return ret;
            }
        }
    }
}
