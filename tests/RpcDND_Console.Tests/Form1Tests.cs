/*
 * Raises Form1's drag events directly through a subclass and checks that only file drops are
 * accepted, that they land in Paths.xml in the working folder, and that a later drop replaces the
 * earlier record.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace RpcDND_Console.Tests
{
    public class Form1Tests
    {
        class DropTarget : Form1
        {
            public DragDropEffects Drop(IDataObject data)
            {
                // No keys, position 0,0, every effect allowed and None as the starting effect, so
                // the returned value is whatever DragEnter set.
                DragEventArgs e = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
                OnDragEnter(e);
                OnDragDrop(e);
                return e.Effect;
            }
        }

        [Fact]
        public void DroppedFilesAreRecordedInPathsXml()
        {
            string work = Scratch.Folder();
            Environment.CurrentDirectory = work;
            string xml = Path.Combine(work, "Paths.xml");
            using (DropTarget form = new DropTarget())
            {
                Assert.Equal(DragDropEffects.None, form.Drop(new DataObject(DataFormats.Text, "plain text")));
                // A refused text drop must leave no Paths.xml behind.
                Assert.False(File.Exists(xml));

                Assert.Equal(DragDropEffects.Copy, form.Drop(new DataObject(DataFormats.FileDrop, new[] { "/tmp/a.txt", "/tmp/b c.txt" })));
                XElement paths = XDocument.Load(xml).Root;
                Assert.Equal("Paths", paths.Name.LocalName);
                Assert.Equal("/tmp/a.txt|/tmp/b c.txt", (string)paths.Element("DroppedFiles"));

                form.Drop(new DataObject(DataFormats.FileDrop, new[] { "/tmp/d.txt" }));
                // Only one element is expected afterwards, so the second drop replaces the first
                // list instead of adding to it.
                Assert.Equal("/tmp/d.txt", (string)Assert.Single(XDocument.Load(xml).Root.Elements()));
            }
        }
    }
}
