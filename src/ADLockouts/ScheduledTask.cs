/*
 * Reads every scheduled task of a machine through the TaskScheduler library and copies each into a
 * ScheduledTask holding its name, enabled flag, run-as account, triggers and actions.
 * GetScheduledTasksFromMachine opens a TaskService with the given or current credentials, wraps
 * each task, and disposes the service before returning. ToString lays the copied values out as
 * label lines, but takes State and Last Run from the Task object kept in the Task field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32.TaskScheduler;

namespace ADLockouts
{
    public class ScheduledTaskTrigger
    {
        public TaskTriggerType Type;
        /// <summary>
        /// Empty when the trigger does not repeat.
        /// </summary>
        public String Repetition;
        public Boolean Enabled;

        public ScheduledTaskTrigger(Trigger ATrigger)
        {
            Type = ATrigger.TriggerType;
            // A zero interval means no repetition and gives an empty string; a 15-minute interval
            // gives "Every 00:15:00".
            Repetition = ATrigger.Repetition.Interval == TimeSpan.Zero ? String.Empty : "Every " + ATrigger.Repetition.Interval;
            Enabled = ATrigger.Enabled;
        }
    }

    public class ScheduledTaskAction
    {
        public TaskActionType Type;
        public String ActionStr;

        public ScheduledTaskAction(Microsoft.Win32.TaskScheduler.Action AAction)
        {
            Type = AAction.ActionType;
            ActionStr = AAction.ToString();
        }
    }

    /// <summary>
    /// A scheduled task of a machine and the account it runs as.
    /// </summary>
    public class ScheduledTask
    {
        public String Name;
        public Boolean Enabled;
        public BasicCredential Credentials;
        public Task Task;
        public List<ScheduledTaskTrigger> Triggers = new List<ScheduledTaskTrigger>();
        public List<ScheduledTaskAction> Actions = new List<ScheduledTaskAction>();

        public ScheduledTask(Task ATask)
        {
            Task = ATask;
            Name = ATask.Name;
            Enabled = ATask.Enabled;
            // A task with no principal user id gets an empty user name, and the password is always
            // empty.
            Credentials = new BasicCredential(ATask.Definition.Principal.UserId ?? String.Empty, "", true);
            foreach (Trigger trigger in ATask.Definition.Triggers)
                Triggers.Add(new ScheduledTaskTrigger(trigger));
            foreach (Microsoft.Win32.TaskScheduler.Action action in ATask.Definition.Actions)
                Actions.Add(new ScheduledTaskAction(action));
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            // Labels are left-aligned in 10 columns so the colons line up; e.g. "Name" is padded
            // with six spaces before " : ".
            text.AppendLine(string.Format("{0,-10} : {1}", "Name", Name));
            text.AppendLine(string.Format("{0,-10} : {1}", "User", Credentials.NTUserName));
            text.AppendLine(string.Format("{0,-10} : {1}", "Enabled", Enabled));
            text.AppendLine(string.Format("{0,-10} : {1}", "State", Task.State));
            text.AppendLine(string.Format("{0,-10} : {1}", "Last Run", Task.LastRunTime));
            foreach (ScheduledTaskTrigger trigger in Triggers)
                text.AppendLine(string.Format("{0,-10} : {1} {2} (Enabled: {3})", "Trigger", trigger.Type, trigger.Repetition, trigger.Enabled));
            foreach (ScheduledTaskAction action in Actions)
                text.AppendLine(string.Format("{0,-10} : {1} {2}", "Action", action.Type, action.ActionStr));
            return text.ToString();
        }
    }

    public static class ScheduledTaskHelper
    {
        /// <summary>
        /// Every task in every folder of the machine, read with the given credential. Throws when
        /// the machine's Task Scheduler cannot be reached.
        /// </summary>
        public static List<ScheduledTask> GetScheduledTasksFromMachine(String MachineName, BasicCredential Credential)
        {
            List<ScheduledTask> Results = new List<ScheduledTask>();
            // A blank user name passes null user, domain and password, so TaskService connects as
            // the current user; otherwise the credential's parts are passed.
            String UserName = String.IsNullOrWhiteSpace(Credential.UserNamePart) ? null : Credential.UserNamePart;
            using (TaskService Service = new TaskService(MachineName, UserName, UserName == null ? null : Credential.DomainPart, UserName == null ? null : Credential.Password))
            {
                foreach (Task task in Service.AllTasks)
                    Results.Add(new ScheduledTask(task));
            }
            return Results;
        }
    }
}
