/*
 * Accepts files dragged onto the window and records their paths. DragEnter offers a copy only when
 * the data holds a file list. DragDrop then joins the dropped paths with '|' and passes them to an
 * XMLWriter for a Paths.xml in the folder of Logger.Filename, logging the file count or any
 * exception.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace RpcDND_Console
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
            Logger log = new Logger();
            String[] files = e.Data.GetData(DataFormats.FileDrop) as String[];
            // Non-file data such as plain text reaches here as null through the as cast, so the
            // drop is only logged and nothing is written.
            if (files == null || files.Length == 0)
            {
                log.Write("FILE_COPYPASTE : Form1 : nothing to record in drop");
                return;
            }
            try
            {
                log.Write("FILE_COPYPASTE : Form1 : Dropped files : " + files.Length);
                XMLWriter xml = new XMLWriter(Path.Combine(Path.GetDirectoryName(Logger.Filename), "Paths.xml"));
                xml.writeIntoXml("DroppedFiles", String.Join("|", files));
            }
            catch (Exception ex)
            {
                log.Write("FILE_COPYPASTE : Form1 : Exception during DragDrop : error : " + ex.Message);
            }
        }
    }
}
