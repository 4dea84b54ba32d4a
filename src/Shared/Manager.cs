using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Shared
{
    /// <summary>
    /// Keeps the program's settings on this machine in an XML file of sections and keys:
    /// &lt;Settings&gt;&lt;Section Name=".."&gt;&lt;Key Name=".." Value=".."/&gt;&lt;/Section&gt;&lt;/Settings&gt;.
    /// </summary>
    public static class Manager
    {
        /// <summary>
        /// Reads the value of the key vsKey in the section vsSection of the settings file
        /// vsFile into rsValue. Returns 1; -1 with rsErr telling why, and rsValue unchanged, when
        /// the file, the section or the key is missing or the file cannot be read.
        /// </summary>
        public static int ReadData(string vsSection, string vsKey, ref string rsValue, string vsFile, ref string rsErr)
        {
            try
            {
                if (!File.Exists(vsFile))
                {
                    rsErr = "The settings file " + vsFile + " does not exist.";
                    return -1;
                }
                XElement oKey = FindKey(XDocument.Load(vsFile).Root, vsSection, vsKey);
                if (oKey == null)
                {
                    rsErr = "The setting " + vsSection + "/" + vsKey + " is not in " + vsFile + ".";
                    return -1;
                }
                rsValue = (string)oKey.Attribute("Value") ?? string.Empty;
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Sets the key vsKey in the section vsSection of the settings file vsFile to vsValue,
        /// adding the section and the key where missing and creating the file when it does not
        /// exist. Returns 1, or -1 with the error in rsErr.
        /// </summary>
        public static int WriteData(string vsSection, string vsKey, string vsValue, string vsFile, ref string rsErr)
        {
            try
            {
                XDocument oDoc = File.Exists(vsFile) ? XDocument.Load(vsFile) : new XDocument(new XElement("Settings"));
                XElement oKey = FindKey(oDoc.Root, vsSection, vsKey);
                if (oKey == null)
                {
                    XElement oSection = oDoc.Root.Elements("Section").FirstOrDefault(e => (string)e.Attribute("Name") == vsSection);
                    if (oSection == null)
                    {
                        oSection = new XElement("Section", new XAttribute("Name", vsSection));
                        oDoc.Root.Add(oSection);
                    }
                    oKey = new XElement("Key", new XAttribute("Name", vsKey));
                    oSection.Add(oKey);
                }
                oKey.SetAttributeValue("Value", vsValue ?? string.Empty);
                oDoc.Save(vsFile);
                rsErr = string.Empty;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// The element of the key vsKey in the section vsSection, or null.
        /// </summary>
        private static XElement FindKey(XElement voRoot, string vsSection, string vsKey)
        {
            return voRoot.Elements("Section").Where(e => (string)e.Attribute("Name") == vsSection)
                .Elements("Key").FirstOrDefault(e => (string)e.Attribute("Name") == vsKey);
        }
    }
}
