/*
 * Stand-in for Microsoft Project as an automation server: the application, the project it has
 * open and that project's tasks, as far as the module reads them. It reads a project saved in MS
 * Project's XML format (the root Project in the namespace http://schemas.microsoft.com/project;
 * its Tasks, and its Resources and Assignments for the resource names), whatever the file's
 * extension. It opens files for reading only and writes nothing back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace MSProject
{
    /// <summary>
    /// The running MS Project. It starts with no project open.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// The project opened last; null while none is open.
        /// </summary>
        public Project ActiveProject { get; private set; }

        /// <summary>
        /// Opens the project file vsName and makes it the active project; returns true. Throws,
        /// as MS Project reports a file it cannot open, when the file is missing or does not
        /// hold a project in MS Project's XML format.
        /// </summary>
        public bool FileOpenEx(string vsName)
        {
            XDocument oDocument = XDocument.Load(vsName);
            if (oDocument.Root.Name != Project.ns + "Project")
                throw new InvalidDataException("'" + vsName + "' is not a project file.");
            ActiveProject = new Project(oDocument.Root);
            return true;
        }

        /// <summary>
        /// Closes the open project and ends MS Project. Nothing is saved: the files are opened
        /// for reading only.
        /// </summary>
        public void Quit()
        {
            ActiveProject = null;
        }
    }

    /// <summary>
    /// An open project: its working time and its tasks.
    /// </summary>
    public class Project
    {
        internal static readonly XNamespace ns = "http://schemas.microsoft.com/project";
        private static readonly string[] arrLinkTypes = { "FF", "FS", "SF", "SS" };

        /// <summary>
        /// Working hours of a day, from the project's MinutesPerDay (8 when the file gives none).
        /// </summary>
        public double HoursPerDay { get; private set; }

        /// <summary>
        /// The project's tasks in outline order, without the project summary task (ID 0) and
        /// without blank rows, as MS Project's Tasks collection gives them.
        /// </summary>
        public Tasks Tasks { get; private set; }

        internal Project(XElement voRoot)
        {
            string sMinutesPerDay = Text(voRoot, "MinutesPerDay");
            HoursPerDay = (sMinutesPerDay.Length > 0 ? Convert.ToDouble(sMinutesPerDay, CultureInfo.InvariantCulture) : 480) / 60;

            Dictionary<string, string> oResourceNames = Children(voRoot, "Resources", "Resource")
                .ToDictionary(r => Text(r, "UID"), r => Text(r, "Name"));
            ILookup<string, string> oTaskResources = Children(voRoot, "Assignments", "Assignment")
                .Where(a => oResourceNames.ContainsKey(Text(a, "ResourceUID")))
                .ToLookup(a => Text(a, "TaskUID"), a => oResourceNames[Text(a, "ResourceUID")]);

            List<XElement> oElements = Children(voRoot, "Tasks", "Task")
                .Where(t => Text(t, "IsNull") != "1" && Number(t, "OutlineLevel", 0) > 0).ToList();
            List<Task> oTasks = new List<Task>();
            foreach (XElement oElement in oElements)
            {
                Task oTask = new Task();
                oTask.ID = Number(oElement, "ID", 0);
                oTask.UniqueID = Number(oElement, "UID", 0);
                oTask.Name = Text(oElement, "Name");
                oTask.OutlineLevel = Number(oElement, "OutlineLevel", 0);
                oTask.OutlineNumber = Text(oElement, "OutlineNumber");
                oTask.Start = Date(oElement, "Start");
                oTask.Finish = Date(oElement, "Finish");
                oTask.Duration = Text(oElement, "Duration").Length > 0 ? XmlConvert.ToTimeSpan(Text(oElement, "Duration")).TotalMinutes : 0;
                oTask.PercentComplete = Number(oElement, "PercentComplete", 0);
                oTask.ActualStart = Text(oElement, "ActualStart").Length > 0 ? (object)Date(oElement, "ActualStart") : "NA";
                oTask.ActualFinish = Text(oElement, "ActualFinish").Length > 0 ? (object)Date(oElement, "ActualFinish") : "NA";
                oTask.Summary = Text(oElement, "Summary") == "1";
                oTask.Milestone = Text(oElement, "Milestone") == "1";
                oTask.ResourceNames = string.Join(",", oTaskResources[Text(oElement, "UID")]);
                oTasks.Add(oTask);
            }

            // Predecessor text names each predecessor by its ID, which the file gives only
            // through the predecessor's UID.
            Dictionary<int, Task> oByUid = oTasks.ToDictionary(t => t.UniqueID);
            for (int i = 0; i < oTasks.Count; i++)
            {
                List<string> oLinks = new List<string>();
                foreach (XElement oLink in oElements[i].Elements(ns + "PredecessorLink"))
                {
                    Task oPredecessor;
                    if (!oByUid.TryGetValue(Number(oLink, "PredecessorUID", -1), out oPredecessor)) continue;
                    oLinks.Add(LinkText(oPredecessor.ID, Number(oLink, "Type", 1), Number(oLink, "LinkLag", 0)));
                }
                oTasks[i].Predecessors = string.Join(",", oLinks);
            }
            Tasks = new Tasks(oTasks);
        }

        /// <summary>
        /// One predecessor as MS Project writes it in the Predecessors column: the ID alone for a
        /// finish-to-start link without lag, else the ID, the link type and the lag in working
        /// days ("3SS", "3FS+2 days", "3FF-1 day"). viLag is in tenths of a minute.
        /// </summary>
        private string LinkText(int viId, int viType, int viLag)
        {
            string sText = viId.ToString(CultureInfo.InvariantCulture);
            if (viType != 1 || viLag != 0) sText += arrLinkTypes[viType];
            if (viLag != 0)
            {
                double dDays = Math.Abs(viLag) / 10.0 / (HoursPerDay * 60);
                sText += (viLag < 0 ? "-" : "+") + dDays.ToString("0.##", CultureInfo.InvariantCulture) + (dDays == 1 ? " day" : " days");
            }
            return sText;
        }

        private static IEnumerable<XElement> Children(XElement voRoot, string vsList, string vsItem)
        {
            return voRoot.Elements(ns + vsList).Elements(ns + vsItem);
        }

        private static string Text(XElement voElement, string vsName)
        {
            XElement oChild = voElement.Element(ns + vsName);
            return oChild == null ? string.Empty : oChild.Value.Trim();
        }

        private static int Number(XElement voElement, string vsName, int viDefault)
        {
            string sText = Text(voElement, vsName);
            return sText.Length > 0 ? Convert.ToInt32(sText, CultureInfo.InvariantCulture) : viDefault;
        }

        private static DateTime Date(XElement voElement, string vsName)
        {
            return XmlConvert.ToDateTime(Text(voElement, vsName), XmlDateTimeSerializationMode.Unspecified);
        }
    }
}
