/*
 * Reads standard input until it ends and, for each line, prints the index and text of every header
 * that DataHeader matches, or prints no header when it finds none.
 */
using System;
using System.Text.RegularExpressions;

namespace ICardServerCode.DataCard {
    public static class Program {
        public static void Main() {
            DataHeader header = new DataHeader();
            string line;
            while ((line = Console.ReadLine()) != null) {
                MatchCollection found = header.Matches(line);
                if (found.Count == 0)
                    Console.WriteLine("no header");
                foreach (Match match in found)
                    Console.WriteLine(match.Index + " " + match.Value);
            }
        }
    }
}
