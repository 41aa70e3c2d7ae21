/*
 * Finds one value in an INI-style text file by section and key, rereading the whole file on each
 * call and matching both names without regard to case; the first match wins, and a missing file,
 * section or key all give an empty string.
 */
using System;
using System.IO;

namespace RpcDND_Console
{
    class Reader_writerINI
    {
        String Path;
        public Reader_writerINI(String IniPath)
        {
            Path = IniPath;
        }
        public String Read(String Key, String Section)
        {
            if (!File.Exists(Path))
            {
                return String.Empty;
            }
            String currentSection = null;
            foreach (String rawLine in File.ReadAllLines(Path))
            {
                String line = rawLine.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Brackets are stripped and the name trimmed, so "[ PATH ]" becomes "PATH".
                    currentSection = line.Substring(1, line.Length - 2).Trim();
                }
                else if (equals > 0 && String.Equals(currentSection, Section, StringComparison.OrdinalIgnoreCase)
                    && String.Equals(line.Substring(0, equals).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first '=' splits the line, so "Path = /x/" under [path] yields
                    // "/x/", and a value may itself hold '='.
                    return line.Substring(equals + 1).Trim();
                }
            }
            return String.Empty;
        }
    }
}
