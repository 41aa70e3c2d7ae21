/*
 * Runs the built program as a separate mono process in a scratch folder and reads its log to see
 * which start-up branch it takes. A plain start is expected to log the default branch and keep its
 * window open. Started by a mono inside an OTA subfolder while a process named RPCOTADesktop runs,
 * it is expected to log the attended branch and exit with code 0 once that process is gone. The
 * assembly attribute turns off parallel test runs, since these tests and the others change
 * Environment.CurrentDirectory, which the whole test process shares.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RpcDND_Console.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// The program's own assembly, which Start runs through the given mono binary.
        /// </summary>
        static string Exe = typeof(Form1).Assembly.Location;

        static Process Start(string mono, string workFolder)
        {
            ProcessStartInfo info = new ProcessStartInfo(mono, "\"" + Exe + "\"");
            info.WorkingDirectory = workFolder;
            // Without the shell, WorkingDirectory becomes the child's current folder, where its
            // log is expected.
            info.UseShellExecute = false;
            return Process.Start(info);
        }

        static void AssertLogHolds(string workFolder, params string[] lines)
        {
            string log = Path.Combine(workFolder, "RemotePCCopyPaste.txt"), text = "";
            // Rereads the log up to 200 times, 100 ms apart, until every expected line appears,
            // then asserts each line so that a timeout names the missing one.
            for (int i = 0; i < 200 && !Array.TrueForAll(lines, text.Contains); i++, Thread.Sleep(100))
                text = File.Exists(log) ? File.ReadAllText(log) : "";
            foreach (string line in lines)
                Assert.Contains("FILE_COPYPASTE : MAIN : " + line, text);
        }

        [Fact]
        public void StartLogsDefaultBranchAndKeepsTheWindowOpen()
        {
            string work = Scratch.Folder();
            Process app = Start("mono", work);
            try
            {
                AssertLogHolds(work, "RemotePC...First Time", "IsDesktopAlive : wont run for unattended or HD viewer");
                Thread.Sleep(2000);
                Assert.False(app.HasExited, "the program ended instead of running its window");
            }
            finally
            {
                Process.GetProcessById(app.Id).Kill();
            }
        }

        [Fact]
        public void AttendedBranchExitsOnceTheDesktopProcessIsGone()
        {
            string work = Scratch.Folder();
            // The program is run by a mono copied into an OTA subfolder, and a copy of sleep named
            // RPCOTADesktop stands in for the desktop process.
            string otaFolder = Directory.CreateDirectory(Path.Combine(work, "OTA")).FullName;
            string mono = Path.Combine(otaFolder, "mono");
            File.Copy("/usr/bin/mono", mono);
            string desktop = Path.Combine(work, "RPCOTADesktop");
            File.Copy("/usr/bin/sleep", desktop);

            Process standIn = Process.Start(new ProcessStartInfo(desktop, "60") { UseShellExecute = false });
            Process app = Start(mono, work);
            try
            {
                AssertLogHolds(work, "Attended...First Time", "IsDesktopAlive : Started checking");
                Thread.Sleep(6000);
                Assert.False(app.HasExited, "the program ended while the desktop process was alive");
                standIn.Kill();
                standIn.WaitForExit();
                Assert.True(app.WaitForExit(30000), "the program did not end after the desktop process");
                Assert.Equal(0, app.ExitCode);
            }
            finally
            {
                if (!standIn.HasExited)
                    standIn.Kill();
                if (!app.HasExited)
                    app.Kill();
            }
        }
    }

    static class Scratch
    {
        public static string Folder()
        {
            // Each call makes a new, uniquely named folder under the temp path, so no two tests
            // share files.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rpcdnd-" + Guid.NewGuid().ToString("N"))).FullName;
        }
    }
}
