/*
 * Keeps a small key/value store in an XML file whose root element is Paths, with each key a child
 * element holding its value as text. The constructor creates an empty Paths document and widens
 * its permissions only when the file does not exist yet. writeIntoXml then loads the file, adds or
 * updates one element and saves it, so it depends on the constructor having run for that path.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using System.Xml.Linq;

namespace RpcDND_Console
{
    class XMLWriter
    {
        String filePath;
        /// <summary>
        /// Constructing this Logger also resets the static Logger.Filename from Path.INI.
        /// </summary>
        Logger log = new Logger();
        public XMLWriter(String filePath)
        {
            this.filePath = filePath;
            log.Write("FILE_COPYPASTE : XMLWriter : FilePath : " + filePath);
            // An existing file is left as it is, permissions included.
            if (!File.Exists(this.filePath))
            {
                log.Write("FILE_COPYPASTE : XMLWriter : file not exist create new");
                using (XmlWriter writer = XmlWriter.Create(this.filePath))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Paths");
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();
                }
                GrantFileAccessToAllUsers(this.filePath);
            }
            else
            {
                log.Write("FILE_COPYPASTE : XMLWriter : file already exist no need to recreate");
            }
        }
        /// <summary>
        /// Adds an Allow rule for the well-known Everyone SID to the access list at the given path.
        /// Failures are only logged, so the constructor still finishes.
        /// </summary>
        public void GrantFileAccessToAllUsers(String filePath)
        {
            Logger log = new Logger();
            try
            {
                // Get the DirectoryInfo object for the directory or file
                DirectoryInfo dInfo = new DirectoryInfo(filePath);

                // Get the current access control settings
                DirectorySecurity dSecurity = dInfo.GetAccessControl();

                // Create a new FileSystemAccessRule for everyone (SID: S-1-1-0)
                FileSystemAccessRule accessRule = new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData |
                    FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes |
                    FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |
                    FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize,
                    InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow
                );

                // Add the access rule to the directory
                dSecurity.AddAccessRule(accessRule);

                // Apply the modified security descriptor to the directory
                dInfo.SetAccessControl(dSecurity);

            }
            catch (Exception ex)
            {
                log.Write("FILE_COPYPASTE : XMLWriter : Error granting file access to all users: " + filePath + " -> " + ex.Message);
            }
        }

        /// <summary>
        /// The key must be a valid XML element name or XElement throws. A missing Paths root makes
        /// Element return null and throw. Either error goes to the caller. For example,
        /// writeIntoXml("Src", "C:\a") on an empty store gives Paths containing Src with text C:\a,
        /// and a later call with the same key replaces that text.
        /// </summary>
        public void writeIntoXml(String key, String value)
        {
            try
            {
                XDocument xDoc = XDocument.Load(filePath);
                if (xDoc.Element("Paths").Element(key) == null)
                {
                    xDoc.Element("Paths").Add(new XElement(key, value));
                }
                else
                    xDoc.Element("Paths").Element(key).Value = value;

                xDoc.Save(filePath);
                xDoc.Save(filePath);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
