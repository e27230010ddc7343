// Stand-in for Microsoft.Win32.TaskScheduler, whose served package fails on Linux: a host's scheduled tasks
// are the [TASK] sections of its host file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using WindowsHosts;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>
    /// Scheduled tasks come from the TASK sections of the host's file; credentials are ignored, and
    /// the library's trigger and action subclasses become single concrete classes.
    /// </summary>
    public enum DaysOfTheWeek : short { }

    /// <summary>
    /// This enum and DaysOfTheWeek above have no members here, unlike the library, which names each
    /// month and day.
    /// </summary>
    public enum MonthsOfTheYear : short { }

    public enum WhichWeek : short { FirstWeek = 1, SecondWeek = 2, ThirdWeek = 4, FourthWeek = 8, LastWeek = 16 }

    public class NotV1SupportedException : Exception
    {
        public NotV1SupportedException(string Message) : base(Message) { }
    }

    public enum TaskState { Unknown, Disabled, Queued, Ready, Running }

    public enum TaskTriggerType { Event, Time, Daily, Weekly, Monthly, MonthlyDOW, Idle, Registration, Boot, Logon, SessionStateChange = 11 }

    public enum TaskActionType { Execute, ComHandler = 5, SendEmail, ShowMessage }

    public class TaskService : IDisposable
    {
        readonly List<HostSection> host;

        /// <summary>Connects to the machine's Task Scheduler; fails for a machine that cannot be reached.</summary>
        public TaskService(string TargetServer, string UserName, string AccountDomain, string Password)
        {
            host = HostFiles.Read(TargetServer);
            if (host == null)
                throw new COMException("The network path was not found. (" + TargetServer + ")", unchecked((int)0x80070035));
        }

        /// <summary>Every task in every folder.</summary>
        public IEnumerable<Task> AllTasks
        {
            get { return host.Where(s => s.Is("TASK")).Select(s => new Task(s)).ToList(); }
        }

        public void Dispose() { }
    }

    /// <summary>
    /// [TASK] lines: Name, Enabled, State, LastRunTime, UserId, and repeated Trigger=type[,repetition interval[,enabled]]
    /// and Action=type,text.
    /// </summary>
    public class Task
    {
        readonly HostSection section;

        internal Task(HostSection Section)
        {
            section = Section;
            Definition = new TaskDefinition(Section);
        }

        public string Name { get { return section.Get("Name") ?? String.Empty; } }
        public bool Enabled { get { return !String.Equals(section.Get("Enabled"), "false", StringComparison.OrdinalIgnoreCase); } }

        public TaskState State
        {
            get { return section.Get("State") == null ? (Enabled ? TaskState.Ready : TaskState.Disabled) : (TaskState)Enum.Parse(typeof(TaskState), section.Get("State"), true); }
        }

        public DateTime LastRunTime
        {
            get { return section.Get("LastRunTime") == null ? DateTime.MinValue : DateTime.Parse(section.Get("LastRunTime"), CultureInfo.InvariantCulture); }
        }

        public TaskDefinition Definition { get; private set; }
    }

    public class TaskDefinition
    {
        internal TaskDefinition(HostSection Section)
        {
            Principal = new TaskPrincipal { UserId = Section.Get("UserId") ?? String.Empty };
            Triggers = Section.GetAll("Trigger").Select(t => new Trigger(t.Split(','))).ToList();
            Actions = Section.GetAll("Action").Select(a => new Action(a)).ToList();
        }

        public TaskPrincipal Principal { get; private set; }
        public IList<Trigger> Triggers { get; private set; }
        public IList<Action> Actions { get; private set; }
    }

    public class TaskPrincipal
    {
        public string UserId { get; internal set; }
    }

    public class Trigger
    {
        internal Trigger(string[] Parts)
        {
            TriggerType = (TaskTriggerType)Enum.Parse(typeof(TaskTriggerType), Parts[0].Trim(), true);
            Repetition = new RepetitionPattern { Interval = Parts.Length > 1 && Parts[1].Trim().Length > 0 ? TimeSpan.Parse(Parts[1].Trim(), CultureInfo.InvariantCulture) : TimeSpan.Zero };
            Enabled = Parts.Length < 3 || !String.Equals(Parts[2].Trim(), "false", StringComparison.OrdinalIgnoreCase);
        }

        public TaskTriggerType TriggerType { get; private set; }
        public RepetitionPattern Repetition { get; private set; }
        public bool Enabled { get; private set; }
    }

    public class RepetitionPattern
    {
        public TimeSpan Interval { get; internal set; }
    }

    /// <summary>
    /// Concrete here with only a type and text, where the library's Action is abstract with
    /// subclasses such as ExecAction.
    /// </summary>
    public class Action
    {
        readonly string text;

        internal Action(string Line)
        {
            int comma = Line.IndexOf(',');
            ActionType = (TaskActionType)Enum.Parse(typeof(TaskActionType), (comma < 0 ? Line : Line.Substring(0, comma)).Trim(), true);
            text = comma < 0 ? String.Empty : Line.Substring(comma + 1).Trim();
        }

        public TaskActionType ActionType { get; private set; }

        public override string ToString() { return text; }
    }
}
