/*
 * Picks a product from substrings of the running executable's full path and takes a named mutex
 * for it, so only one instance of each product runs. A second instance logs and exits at once. The
 * first instance starts a watcher thread and then runs Form1's message loop. For the OTA product
 * and the HelpDesk host, the watcher polls every five seconds for the matching desktop processes
 * and ends the whole process once none is found. The static productName and FileName are set in
 * Main before the watcher starts, and the watcher only reads them.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

namespace RpcDND_Console
{
    static class Program
    {
        /// <summary>
        /// Set once in Main from the executable path; IsDesktopAlive and the logging branches
        /// compare against these exact strings.
        /// </summary>
        static string productName = string.Empty;
        static string FileName= string.Empty;
        /// <summary>
        /// Held in a static field so the owned mutex stays referenced while the form runs.
        /// </summary>
        static Mutex mutex;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The Mutex constructor sets this to true only when this process created the named
            // mutex; false means another instance already holds it.
            bool onlyInstance = false;
            String Synccliptype = String.Empty;
            FileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            Logger log = new Logger();
            log.Write("FILE_COPYPASTE : MAIN : " + System.IO.Path.GetDirectoryName(FileName) + " " + System.IO.Path.GetFileName(FileName));
            // Order matters because Contains is case-sensitive and checks the whole path, folders
            // included: a path holding both HelpDesk and RD counts as HelpDesk, OTA is tested
            // before RD, and a path with none of them is RemotePC.
            if (FileName.Contains("HelpDesk"))
            {
                productName = "HelpDesk";
            }
            else if (FileName.Contains("OTA"))
            {
                productName = "RPCOTA";
            }
            else if (FileName.Contains("RD"))
            {
                productName = "RemoteDesktop";
            }
            else
            {
                productName = "RemotePC";
            }
            if (productName == "RemotePC")
            {
                // Each product, and the HelpDesk viewer and host separately, uses its own mutex
                // name, so different products can run side by side but none runs twice.
                mutex = new Mutex(true, "RPCDNDMUTEX", out onlyInstance);
            }
            if (productName == "HelpDesk")
            {
                // A path containing HelpDesk Viewer selects the viewer mutex; every other HelpDesk
                // path is treated as the host.
                if (FileName.Contains("HelpDesk Viewer"))
                {
                    Synccliptype = "HDViewer";
                    mutex = new Mutex(true, "HELPDESK_RPCDNDMUTEX_VIEWER", out onlyInstance);
                }
                else {
                    Synccliptype = "HDHost";
                    mutex = new Mutex(true, "HELPDESK_RPCDNDMUTEX_HOST", out onlyInstance);
                    
                }
            }
            if (productName == "RemoteDesktop")
            {
                mutex = new Mutex(true, "RDDNDMUTEX", out onlyInstance);
            }
            if (productName == "RPCOTA")
            {

                Synccliptype = "OTAHost";
                mutex = new Mutex(true, "OTA_RPCDNDMUTEX_HOST", out onlyInstance);
            }

            if (onlyInstance)
            {
                Logger log2 = new Logger();
                if (productName == "RemotePC")
                {
                    log2.Write("FILE_COPYPASTE : MAIN : RemotePC...First Time");
                }

                if (productName == "RPCOTA")
                {
                    log2.Write("FILE_COPYPASTE : MAIN : Attended...First Time");
                }
                if (productName == "RemoteDesktop")
                {
                    log2.Write("FILE_COPYPASTE : MAIN : RemoteDesktop...First Time");
                }
                if (productName == "HelpDesk")
                {
                    if (FileName.Contains("HelpDesk Viewer"))
                    {
                        log2.Write("FILE_COPYPASTE : MAIN : HelpDeskViewer...First Time");
                    }
                    else {
                        log2.Write("FILE_COPYPASTE : MAIN : HelpDeskHost...First Time");
                    }
                }
                // The watcher runs alongside the form and may call Environment.Exit, which ends
                // the whole process, UI included.
                Thread desktopalive = new Thread(IsDesktopAlive);
                desktopalive.SetApartmentState(ApartmentState.STA);
                desktopalive.Start();
            }
            else
            {
                try
                {
                    Logger log3 = new Logger();
                    if (productName == "RemotePC")
                    {
                        log3.Write("FILE_COPYPASTE : MAIN : RemotePC Already running.........");
                    }
                    if (productName == "RPCOTA")
                    {
                        log3.Write("FILE_COPYPASTE : MAIN : Attended Already running.........");
                    }
                    if (productName == "RemoteDesktop")
                    {
                        log3.Write("FILE_COPYPASTE : MAIN : RemoteDesktop Already running.........");
                    }
                    if (productName == "HelpDesk")
                    {
                        if (FileName.Contains("HelpDesk Viewer"))
                        {
                            log3.Write("FILE_COPYPASTE : MAIN : HelpDeskViewer Already running.........");
                        }
                        else {
                            log3.Write("FILE_COPYPASTE : MAIN : HelpDeskHost Already running.........");
                        }
                    }
                }
                catch (Exception)
                {
                }
                // A second instance stops here, before any form is created.
                Environment.Exit(0);
            }

            Logger log1 = new Logger();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false); 
                // Blocks on the message loop until Form1 closes.
                Application.Run(new Form1());
        }

        /// <summary>
        /// Only the OTA product and the HelpDesk host are watched; for the others the thread logs
        /// once and ends. A watched instance waits 5 seconds before the first check and between
        /// checks, then exits with code 0 as soon as neither desktop process is found.
        /// </summary>
        private static void IsDesktopAlive()
        {
            Logger log = new Logger();
            try
            {
                bool isAttended = true;

                String standerdexe = string.Empty;
                String adminexe = string.Empty;
                if (productName == "RPCOTA")
                {
                    standerdexe = "RPCOTADesktop";
                    adminexe = "RPCOTADesktopUAC";
                }
                else if (productName == "HelpDesk")
                {
                    if (FileName.Contains("HelpDesk Viewer"))
                    {
                        isAttended = false;
                    }
                    else {
                        standerdexe = "RPCHelpDeskDesktop";
                        adminexe = "RPCHelpDeskDesktopUAC";
                    
                    }
                }
                else
                {
                    isAttended = false;
                }
                if (isAttended)
                {
                    log.Write("FILE_COPYPASTE : MAIN : IsDesktopAlive : Started checking");
                    Thread.Sleep(5000);
                    // For example, with only RPCOTADesktopUAC running, the check returns true and
                    // polling continues; with neither name running, the loop ends.
                    while (checkforDesktopExe(standerdexe, adminexe))
                    {
                        Thread.Sleep(5000);
                    }
                    Environment.Exit(0);
                }
                else log.Write("FILE_COPYPASTE : MAIN : IsDesktopAlive : wont run for unattended or HD viewer");
            }
            catch (Exception ex)
            {
                log.Write("FILE_COPYPASTE : MAIN : Exception during IsDesktopAlive : error : " + ex.Message);
            }
        }
        /// <summary>
        /// Returns true when at least one process with either name exists. The names carry no .exe,
        /// as GetProcessesByName expects. Disposing the Process objects releases them but leaves
        /// the array lengths that are counted below.
        /// </summary>
        private static bool checkforDesktopExe(string standerdexe,string adminexe)
        {
            bool isrunning = false;
            Process[] standardProcess = Process.GetProcessesByName(standerdexe);
            Process[] adminProcess = Process.GetProcessesByName(adminexe);
            foreach (Process process in standardProcess)
                process.Dispose();
            foreach (Process process in adminProcess)
                process.Dispose();
            try
            {
                // The admin name is tested first, but either match gives the same true result.
                if (adminProcess != null && adminProcess.Length != 0)
                    if (!isrunning)
                    {
                        isrunning = true;
                        return isrunning;
                    }
            }
            catch (Exception)
            {
            }
            try
            {
                if (standardProcess != null && standardProcess.Length != 0)
                    if (!isrunning)
                    {
                        isrunning = true;
                        return isrunning;
                    }
            }
            catch (Exception)
            {
            }
            return isrunning;
        }
    }
}
