/*
 * Rewrites a key=value file in place so its equals signs line up. One pass finds the longest
 * trimmed key, and a second rebuilds each line padded to that width. Lines with no "=" after their
 * first character are dropped.
 */
using System;
using System.IO;

namespace LangBeautifier {
    class Program {
        static void Main(string[] args) {
            if (args.Length == 0) Console.WriteLine("Please select a file.");
            else if (File.Exists(args[0])) {
                string[] lines = File.ReadAllLines(args[0]);

                int largest = 0;
                foreach (string l in lines) {
                    // The first "=" splits the line, so later "=" stay in the value; ind > 0 skips
                    // lines that start with "=".
                    int ind = l.IndexOf("=");
                    if (ind > 0) {
                        string key = l.Substring(0, ind).Trim();
                        if (key.Length > largest) largest = key.Length;
                    }
                }

                string newText = "";
                foreach (string l in lines) {
                    int ind = l.IndexOf("=");
                    if (ind > 0) {
                        string name = l.Substring(0, ind).Trim();
                        string value = l.Substring(ind + 1);
                        string padding = "";
                        // Pads up to largest+1, so with largest 5 the key "ab" gets 4 spaces and
                        // the longest key keeps one.
                        for (int i = name.Length; i < largest + 1; i++) padding += " ";
                        newText += name + padding + "=" + value + "\r\n";
                    }
                }

                // Overwrites the input with CRLF endings; if no line qualifies, the file becomes
                // empty.
                File.WriteAllText(args[0], newText);
            }
            else Console.WriteLine("File does not exist.");
        }
    }
}
