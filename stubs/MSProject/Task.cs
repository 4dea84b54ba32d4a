/*
 * Stand-in for Microsoft Project as an automation server: a project's Tasks collection and its
 * tasks, with the fields as MS Project's automation gives them (dates as dates, durations in
 * minutes, "NA" for an actual date not yet reached), read from the project's XML file.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MSProject
{
    /// <summary>
    /// The tasks of a project in outline order. Items count from 1, as MS Project's do.
    /// </summary>
    public class Tasks : IEnumerable<Task>
    {
        private readonly List<Task> oTasks;

        internal Tasks(List<Task> voTasks)
        {
            oTasks = voTasks;
        }

        /// <summary>
        /// How many tasks the project has.
        /// </summary>
        public int Count
        {
            get { return oTasks.Count; }
        }

        /// <summary>
        /// The task at position viIndex, counted from 1.
        /// </summary>
        public Task this[int viIndex]
        {
            get { return oTasks[viIndex - 1]; }
        }

        /// <summary>
        /// The tasks in outline order.
        /// </summary>
        public IEnumerator<Task> GetEnumerator()
        {
            return oTasks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One task of the project.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// The task's row number in the project, by which predecessors name it.
        /// </summary>
        public int ID { get; internal set; }

        /// <summary>
        /// The number that stays with the task while rows are inserted or moved.
        /// </summary>
        public int UniqueID { get; internal set; }

        /// <summary>
        /// The task's name.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Depth in the outline: 1 for a task at the top.
        /// </summary>
        public int OutlineLevel { get; internal set; }

        /// <summary>
        /// Position in the outline, the parent's number and the task's place under it: "1",
        /// "1.2", "1.2.1".
        /// </summary>
        public string OutlineNumber { get; internal set; }

        /// <summary>
        /// Scheduled start.
        /// </summary>
        public DateTime Start { get; internal set; }

        /// <summary>
        /// Scheduled finish.
        /// </summary>
        public DateTime Finish { get; internal set; }

        /// <summary>
        /// Duration in working minutes.
        /// </summary>
        public double Duration { get; internal set; }

        /// <summary>
        /// How much of the task is done, 0 to 100.
        /// </summary>
        public int PercentComplete { get; internal set; }

        /// <summary>
        /// The date the task started, or the text "NA" when it has not started.
        /// </summary>
        public object ActualStart { get; internal set; }

        /// <summary>
        /// The date the task finished, or the text "NA" when it has not finished.
        /// </summary>
        public object ActualFinish { get; internal set; }

        /// <summary>
        /// True for a task that has subtasks.
        /// </summary>
        public bool Summary { get; internal set; }

        /// <summary>
        /// True for a milestone.
        /// </summary>
        public bool Milestone { get; internal set; }

        /// <summary>
        /// Names of the resources assigned to the task, separated by commas.
        /// </summary>
        public string ResourceNames { get; internal set; }

        /// <summary>
        /// The task's predecessors as MS Project writes them in its Predecessors column,
        /// separated by commas: "2", "3SS", "3FS+2 days".
        /// </summary>
        public string Predecessors { get; internal set; }
    }
}
