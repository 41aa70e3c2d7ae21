/*
 * Appends timestamped lines to a text log whose folder comes from a Path.INI file beside the
 * executing assembly. The constructor sets the shared static Filename, and Write appends to it.
 * Every failure is swallowed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;




namespace RpcDND_Console
{
    class Logger
    {
        internal static string Filename;
        public Logger()
        {
            try
            {
                String folder,
                assemblyPath;
                assemblyPath = Assembly.GetExecutingAssembly().Location.TrimEnd('\\');
                // The folder is the text before the last backslash, for example C:\App\x.exe gives
                // C:\App, which Path.INI is then appended to.
                folder = assemblyPath.Substring(0, assemblyPath.LastIndexOf('\\') + 1).TrimEnd('\\');
                Reader_writerINI Ini = new Reader_writerINI(folder + "\\Path.INI");
                String appPath;
                appPath = Ini.Read("path", "Path");
                Filename =appPath + @"RemotePCCopyPaste.txt";
            }
            catch (Exception)
            { }
        }
        public void Write(string Str)
        {
            try
            {
                try
                {
                    FileInfo myFile = new FileInfo(Filename);
                    // A log over 1,000,000 bytes is deleted so this append starts a new file; a
                    // missing file makes Length throw, and the catch writes a first line.
                    if (myFile.Length > 1000000)
                    {
                        File.Delete(Filename);
                    }
                }
                catch (Exception)
                {
                    File.AppendAllText(Filename, "Creating File\n");
                }
                File.AppendAllText(Filename, String.Format("{0:dd/MM/yyyy HH:mm:ss:fff} ", DateTime.Now) + Str + "\n");
            }
            catch (Exception)
            {
            }

        }
    }
}
