/*
 * Checks where Logger writes RemotePCCopyPaste.txt and how its lines look, steering it through a
 * Path.INI written into a fresh working folder.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace RpcDND_Console.Tests
{
    public class LoggerTests
    {
        // Under Mono the exe path holds no '\\', so Logger reads a file named "\Path.INI" in the working folder.
        static string UseWorkFolder(string ini)
        {
            string work = Scratch.Folder();
            Environment.CurrentDirectory = work;
            if (ini != null)
                File.WriteAllText(Path.Combine(work, "\\Path.INI"), ini);
            return work;
        }

        [Fact]
        public void WritesTimeStampedLinesIntoTheFolderThatPathIniNames()
        {
            string logFolder = Scratch.Folder();
            // A comment line, an upper-case section and spaces around '=' are included; the value
            // ends in '/' and the log is expected directly inside that folder.
            UseWorkFolder("; folder of the log\r\n[PATH]\r\nPath = " + logFolder + "/\r\n");
            string log = Path.Combine(logFolder, "RemotePCCopyPaste.txt");

            new Logger().Write("FILE_COPYPASTE : Test : first");
            // Each line is expected as date, time with milliseconds, a space, then the message;
            // Multiline lets ^ and $ match at each line.
            Assert.Matches(new Regex(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d:\d{3} FILE_COPYPASTE : Test : first$", RegexOptions.Multiline), File.ReadAllText(log));

            // A file of 1,000,001 characters should make the next Write start the file afresh,
            // leaving only its own line.
            File.WriteAllText(log, new string('x', 1000001));
            new Logger().Write("FILE_COPYPASTE : Test : after the limit");
            string text = File.ReadAllText(log);
            Assert.DoesNotContain("x", text);
            Assert.EndsWith(" FILE_COPYPASTE : Test : after the limit\n", text);
        }

        [Theory]
        [InlineData("[Other]\npath=/nowhere/\n[Path]\nfolder=/nowhere/\n")]
        [InlineData(null)]
        public void WritesIntoTheWorkingFolderWithoutThePathKey(string ini)
        {
            string work = UseWorkFolder(ini);
            new Logger().Write("FILE_COPYPASTE : Test : here");
            Assert.Contains("FILE_COPYPASTE : Test : here", File.ReadAllText(Path.Combine(work, "RemotePCCopyPaste.txt")));
        }
    }
}
