using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelvoVik.Example
{
    /// <summary>
    /// Usage: example "correct text" "typed text". Prints each edit, then each typing-error
    /// pattern as Type, RemoveValue, AddValue and Position.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: example \"<correct text>\" \"<typed text>\"");
                return 1;
            }
            string[] szCorrect = Tokenize(args[0]);
            string[] szTyped = Tokenize(args[1]);
            Difference.EditScript[] scripts = Difference.Diff(szTyped, szCorrect, out _);
            foreach (Difference.EditScript script in scripts)
                Console.WriteLine(script.ToString(szCorrect, szTyped));
            foreach (BasePattern pattern in Patternizer.Patternize(szCorrect, szTyped, scripts))
                Console.WriteLine("{0}\t\"{1}\"\t\"{2}\"\t{3}", pattern.Type, pattern.RemoveValue, pattern.AddValue, pattern.Position);
            return 0;
        }

        /// <summary>
        /// Words, single spaces and "\r\n" each become one token.
        /// </summary>
        private static string[] Tokenize(string _text)
        {
            return Regex.Matches(_text, @"\r\n| |[^ \r\n]+|[\r\n]").Select(m => m.Value).ToArray();
        }
    }
}
