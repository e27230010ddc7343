/*
 * Gathers diagnostic data about one remote machine for the user being investigated: computer and
 * operating system info, scheduled tasks, services, optionally three event logs, and the users
 * logged on. PerformFullQuery queues one child thread per data area and runs them. Each thread
 * fills its own public field and then passes a GUI callback to gui.PeformCommands. The
 * logged-on-users thread starts a nested worker of eight lookups and merges their results into
 * LoggedOnUserSession objects, matched by logon id, SID, drive letter and Terminal Services
 * session id. AdminCreds, UserInterstedIn and BadPasswordSearchTimes are read inside the threads,
 * so they must be set before the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.DirectoryServices;
using System.Security.Principal;

namespace ADLockouts
{
    public class MachineQuery
    {
        public BasicMachine Machine { get; private set; }
        /// <summary>
        /// Read from the application settings on each access rather than cached, so each filter
        /// below sees the value that is current when it runs.
        /// </summary>
        public Boolean ShouldGetOnlyUserInfo
        {
            get
            {
                return Properties.Settings.Default.DeepAnalyseMachines_OnlyUser;
            }
        }

        /// <summary>
        /// Both default to a credential built from an empty name, which the BasicCredential
        /// constructor marks as validated and valid. AdminCreds is handed to every remote WMI and
        /// registry query, and UserInterstedIn supplies the name part used in filters. The
        /// constructor replaces only UserInterstedIn, so AdminCreds must be assigned separately.
        /// </summary>
        public BasicCredential AdminCreds = new BasicCredential("");
        public BasicCredential UserInterstedIn = new BasicCredential("");
        /// <summary>
        /// EventLogHelper.BuildTimeStringFromSearchTimeList turns these windows into the
        /// TimeWritten clause of each event log query. They are read only when the event log
        /// threads run.
        /// </summary>
        public List<SearchTime> BadPasswordSearchTimes = new List<SearchTime>();

        /// <summary>
        /// These start as objects built from null rather than as null references, so the GUI can
        /// read them before the info thread replaces them.
        /// </summary>
        public WMI_Win32_ComputerSystem Data_Win32_ComputerSystem = new WMI_Win32_ComputerSystem(null);
        public WMI_Win32_OperatingSystem Data_Win32_OperatingSystem = new WMI_Win32_OperatingSystem(null);
        /// <summary>
        /// Each list below is replaced as a whole by its thread rather than filled in place. The
        /// exception is LoggedOnUserSessions, which is cleared and then added to.
        /// </summary>
        public List<WMI_Win32_Service> Data_Win32_Service = new List<WMI_Win32_Service>();
        public List<LoggedOnUserSession> LoggedOnUserSessions = new List<LoggedOnUserSession>();
        public List<ScheduledTask> ScheduledTasks = new List<ScheduledTask>();
        public List<ParsedForMachineEventLogEntry> EventLogEntries_Security = new List<ParsedForMachineEventLogEntry>();
        public List<ParsedForMachineEventLogEntry> EventLogEntries_System = new List<ParsedForMachineEventLogEntry>();
        public List<ParsedForMachineEventLogEntry> EventLogEntries_Application = new List<ParsedForMachineEventLogEntry>();

        /// <summary>
        /// Stores only the machine and the user to search for. AdminCreds and
        /// BadPasswordSearchTimes keep their defaults until they are set.
        /// </summary>
        public MachineQuery(BasicMachine Machine, BasicCredential UserToSearch)
        {
            this.Machine = Machine;
            this.UserInterstedIn = UserToSearch;
        }

        /// <summary>
        /// The threads share no local state: each writes only its own public fields and then queues
        /// a lambda through gui.PeformCommands. The callback for an area therefore follows that
        /// area's assignment, but the order between areas depends on which query finishes first. An
        /// exception inside a try block here is swallowed, which skips that thread's GUI update and
        /// leaves any field it had not yet assigned at its previous value.
        /// </summary>
        public void PerformFullQuery(LockoutSearch lockoutSearch, BaseLockoutSearchGUIElement gui)
        {
            //so we can reset it
            var Worker = new AbortableBackgroundWorkerWithChildThreadCaps();
            Worker.ResetChildThreads();

            Worker.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
            {
                try
                {
                    // Both objects come from single-object WMI queries, and the GUI callback runs
                    // only after both have been assigned.
                    Data_Win32_ComputerSystem = WMI_Win32_ComputerSystem.FromManagementObject(
                        WMIHelper.QueryObject(
                        Machine.MachineName, AdminCreds, "Select * from Win32_ComputerSystem", "root\\cimv2", 5
                        ));

                    Data_Win32_OperatingSystem = WMI_Win32_OperatingSystem.FromManagementObject(WMIHelper.QueryObject(
                         Machine.MachineName, AdminCreds, "Select * from win32_operatingsystem", "root\\cimv2", 5
                         ));

                    gui.PeformCommands(() => gui.MachineUpdate_Info(this));
                }
                catch { }
            }));

            

            Worker.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
            {
                try
                {
                    ScheduledTasks = ScheduledTaskHelper.GetScheduledTasksFromMachine(Machine.MachineName, AdminCreds);

                    //filter by concrete user
                    if (ShouldGetOnlyUserInfo)
                    {
                        List<ScheduledTask> userTasks = new List<ScheduledTask>();
                        foreach (var SchedTask in ScheduledTasks)
                        {
                            // Keeps tasks whose run-as name part contains the searched name part,
                            // ignoring case. For example, a searched part svcapp keeps tasks run
                            // as DOMAIN\svcapp and as svcapp2. An empty searched name keeps every
                            // task, since IndexOf of an empty string returns 0.
                            if (SchedTask.Credentials.UserNamePart.ToLower().IndexOf(UserInterstedIn.UserNamePart.ToLower()) >= 0)
                            {
                                userTasks.Add(SchedTask);
                            }
                        }
                        ScheduledTasks = userTasks;
                    }
                    // The GUI is notified only after the filtered list has replaced the full one.
                    gui.PeformCommands(() => gui.MachineUpdate_Tasks(this));
                }
                catch { }
            }));

            // These three threads are queued only when the setting is on. All three share the same
            // time clause. Only the Security query also requires the user's name part in the
            // message text, escaped for WQL quotes and backslashes.
            if (Properties.Settings.Default.DeepAnalyseMachines_QueryEventLogs)
            {
                Worker.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                {
                    String TimeQueryClause = EventLogHelper.BuildTimeStringFromSearchTimeList("TimeWritten", BadPasswordSearchTimes);
                    var Collection = EventLogHelper.GetEventLogsFromMachine(Machine.MachineName, AdminCreds, "(LogFile='Security')", String.Empty, String.Empty, "(Message like '%" + EscapeWqlString(UserInterstedIn.UserNamePart) + "%') and " + TimeQueryClause);
                    EventLogEntries_Security = ParsedForMachineEventLogEntry.FromManagementObjectCollection(UserInterstedIn, Machine.MachineName, Collection);

                    gui.PeformCommands(() => gui.MachineUpdate_EventLogSecurity(this));

                }));

                Worker.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                {
                    String TimeQueryClause = EventLogHelper.BuildTimeStringFromSearchTimeList("TimeWritten", BadPasswordSearchTimes);
                    var Collection = EventLogHelper.GetEventLogsFromMachine(Machine.MachineName, AdminCreds, "(LogFile='Application')", String.Empty, String.Empty, TimeQueryClause);
                    EventLogEntries_Application = ParsedForMachineEventLogEntry.FromManagementObjectCollection(UserInterstedIn, Machine.MachineName, Collection);

                    gui.PeformCommands(() => gui.MachineUpdate_EventLogApplication(this));
                }));

                Worker.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                {
                    String TimeQueryClause = EventLogHelper.BuildTimeStringFromSearchTimeList("TimeWritten", BadPasswordSearchTimes);
                    var Collection = EventLogHelper.GetEventLogsFromMachine(Machine.MachineName, AdminCreds, "(LogFile='System')", String.Empty, String.Empty, TimeQueryClause);
                    EventLogEntries_System = ParsedForMachineEventLogEntry.FromManagementObjectCollection(UserInterstedIn, Machine.MachineName, Collection);

                    gui.PeformCommands(() => gui.MachineUpdate_EventLogSystem(this));
                }));
            }

            Worker.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
            {
                try
                {
                    // With user filtering on, this becomes select * from win32_service where
                    // (startname like '%name%'), so only services whose start account contains the
                    // name part are returned. The list is then sorted by Caption before the GUI is
                    // told.
                    String NewQuery = UpdateQueryStringWithUserInfo("select * from win32_service", "startname");
                    Data_Win32_Service = WMI_Win32_Service.FromManagementCollection(WMIHelper.Query(Machine.MachineName, AdminCreds,
                        NewQuery, "root\\cimv2", 5));
                    Data_Win32_Service.Sort((x, y) => x.Caption.CompareTo(y.Caption));

                    gui.PeformCommands(() => gui.MachineUpdate_Services(this));

                }
                catch { }
            }));

            Worker.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
            {
                // Cleared at the start of the thread so a repeated PerformFullQuery does not add
                // to the sessions of the previous run.
                LoggedOnUserSessions.Clear();

                try
                {
                    // A nested worker runs the eight lookups in parallel. The merge below reads
                    // their lists directly after RunChildThreads, so it relies on that call
                    // returning only once all eight are filled.
                    AbortableBackgroundWorkerWithChildThreadCaps Worker2 = new AbortableBackgroundWorkerWithChildThreadCaps();
                    Worker2.ResetChildThreads();

                    //this are our usefull auxilary lists
                    List<WMI_Win32_LogonSession> _logonSessions = new List<WMI_Win32_LogonSession>();
                    // The lambdas below capture these locals, and each lookup assigns only its own
                    // one. The merge reads them once Worker2.RunChildThreads has returned.
                    List<TerminalServicesSessionInfo> _tsSessions = new List<TerminalServicesSessionInfo>();
                    List<WMI_Win32_MappedLogicalDisk> _mappedLogicalDisks = new List<WMI_Win32_MappedLogicalDisk>();
                    List<RegistryProfileInfo> _registryProfiles = new List<RegistryProfileInfo>();
                    List<WMI_Win32_UserProfile> _userProfiles = new List<WMI_Win32_UserProfile>();
                    // The three raw collections stay null if their thread fails before assigning
                    // them. A null _loggedOnUsers makes the merge loop throw, which the outer
                    // catch absorbs. Null session or process data only leaves TsSessionId at -1.
                    ManagementObjectCollection _loggedOnUsers = null;
                    ManagementObjectCollection _sessionProcesses = null;
                    ManagementObjectCollection _processes = null;


                    //this is the important one
                    Worker2.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                    {
                        // Only logon types 2 and 10 are taken. The value 10 is the same one
                        // written as WMI_LogonType.Terminal_Services_10 for the pseudo sessions
                        // below.
                        String LogonSessionQuery = "select * from Win32_LogonSession where (LogonType = 2) or (logontype = 10)";
                        _logonSessions = WMI_Win32_LogonSession.FromWMIManagementCollection(
                            WMIHelper.Query(Machine.MachineName, AdminCreds, LogonSessionQuery, "root\\cimv2", 5));
                    }));


                    Worker2.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                    {
                        // This lookup takes only the machine name and does not use AdminCreds.
                        _tsSessions = TerminalServicesHelper.GetTSSessionInfoFromMachine(Machine.MachineName);
                    }));


                    Worker2.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                    {
                        _mappedLogicalDisks = WMI_Win32_MappedLogicalDisk.FromWMIManagementCollection(
                            WMIHelper.Query(Machine.MachineName, AdminCreds, "Select * from Win32_MappedLogicalDisk", "root\\cimv2", 5));
                    }));


                    Worker2.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                    {
                        // Returns an empty or partial list on failure instead of throwing, so this
                        // thread always assigns its local.
                        _registryProfiles = Query_GetMachineRegistryProfiles();
                    }));


                    Worker2.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                    {
                        _loggedOnUsers = WMIHelper.Query(
                            Machine.MachineName, AdminCreds, "select * from Win32_LoggedOnUser", "root\\cimv2", 5);
                    }));


                    // Win32_SessionProcess ties each process to its logon session, and the process
                    // carries the number of the Terminal Services session it runs in.
                    Worker2.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                    {
                        _sessionProcesses = WMIHelper.Query(
                            Machine.MachineName, AdminCreds, "select * from Win32_SessionProcess", "root\\cimv2", 5);
                    }));


                    Worker2.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                    {
                        _processes = WMIHelper.Query(
                            Machine.MachineName, AdminCreds, "select * from Win32_Process", "root\\cimv2", 5);
                    }));


                    Worker2.CreateChildThreadNoStart(new ChildThreadMethod(delegate()
                    {
                        _userProfiles = WMI_Win32_UserProfile.FromWMIManagementCollection(
                            WMIHelper.Query(Machine.MachineName, AdminCreds, "Select * from Win32_UserProfile", "root\\cimv2", 5));
                    }));


                    Worker2.RunChildThreads();


                    //now let's extend them with the data we gathered here

                    foreach (var LogonSession in _logonSessions)
                    {
                        //first find the current user of the current sesison from the logon session id
                        String User = null;
                        // Win32_LoggedOnUser links an account (Antecedent) to a logon session
                        // (Dependent). The Dependent path is lowercased and searched for
                        // logonid="<id>"; the closing quote stops id 12 from matching 123. The
                        // first usable match ends the search.
                        foreach (ManagementObject ObjLoggedOnUser in _loggedOnUsers)
                        {
                            if (ObjLoggedOnUser.Properties["Dependent"].Value.ToString().ToLower().Contains(String.Format("logonid=\"{0}\"", LogonSession.LogonID.ToString())))
                            {
                                var Part = ObjLoggedOnUser.Properties["Antecedent"].Value.ToString().Split('"');
                                if (Part.Count() > 3)
                                {
                                    User = Part[1] + "\\" + Part[3];
                                    break;
                                }
                            }
                        }


                        // Logon sessions without a resolved user are dropped here. Terminal
                        // Services sessions not attached to any kept session are added as pseudo
                        // sessions further down.
                        if (!String.IsNullOrWhiteSpace(User))
                        {
                            //this is our current logged on user session
                            var Session = new LoggedOnUserSession(new BasicCredential(User));
                            // The BasicCredential built above resolves the account's SID by
                            // default, and that SIDstr is what the registry profile match below
                            // compares against.
                            Session.Data_Win32_LogonSession = LogonSession;


                            //now if we found a user for this session, we can extend it with mapped network drive
                            //that is the job of the next loop
                            foreach (var MLD in _mappedLogicalDisks)
                            {
                                //if the mapped drive belongs to this logon session
                                if (MLD.SessionID == LogonSession.LogonID.ToString())
                                {
                                    // The colon is stripped, so Z: becomes Z. This lets it match
                                    // the drive subkey names read from HKEY_USERS\<SID>\Network in
                                    // the registry walk.
                                    LoggedOnUserSessionMappedDrive Drive = new LoggedOnUserSessionMappedDrive(MLD.DriveLetter.Replace(":", ""), MLD.Location, MLD);
                                    Session.MappedDrives.Add(Drive);
                                }
                            }


                            //extend it with registry info- if the user is in the static list
                            //sadly there is no better way to extract this information
                            foreach (var RegProfile in _registryProfiles)
                            {
                                // Only the first registry profile with the same SID string is
                                // used. A live WMI drive whose letter also appears among that
                                // profile's registry drives is marked isStatic. Registry drives
                                // with no live counterpart are not added.
                                if (RegProfile.SIDstr == Session.Credential.SIDstr)
                                {
                                    Session.ProfilePath = RegProfile.ProfilePath;
                                    foreach (var RegMapped in RegProfile.MappedDrives)
                                    {
                                        foreach (var Mapped in Session.MappedDrives)
                                        {
                                            if (Mapped.DriveLetter == RegMapped.DriveLetter)
                                            {
                                                Mapped.isStatic = true;
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                }
                            }


                            //extend it with the terminal services info: the session that a process of
                            //this logon session runs in
                            int TsSessionId = -1;
                            // Scans every session process of this logon session against every
                            // process. Each match overwrites TsSessionId, so the last matching
                            // process decides. If either collection is null or nothing matches,
                            // the id stays -1.
                            if (_sessionProcesses != null && _processes != null)
                                foreach (ManagementObject ObjSessionProcess in _sessionProcesses)
                                    if (ObjSessionProcess.Properties["Antecedent"].Value.ToString().ToLower().Contains(String.Format("logonid=\"{0}\"", LogonSession.LogonID.ToString())))
                                        foreach (ManagementObject ObjProcess in _processes)
                                            if (ObjSessionProcess.Properties["Dependent"].Value.ToString().ToLower().Contains(String.Format("handle=\"{0}\"", WMIHelper.GetMOString(ObjProcess, "Handle"))))
                                                TsSessionId = WMIHelper.GetMOInt(ObjProcess, "SessionId");
                            foreach (var TsSession in _tsSessions)
                            {
                                if (TsSession.SessionInfo.SessionId == TsSessionId)
                                {
                                    // The object from _tsSessions itself is attached, and the
                                    // ReferenceEquals check in the pseudo-session loop depends on
                                    // that identity.
                                    Session.TSSessionInfo = TsSession;
                                    break;
                                }
                            }



                            LoggedOnUserSessions.Add(Session);
                        }
                    }
                       
                        
                    //now iterate through the ts session list and add those with unknown id
                    //so we get the correct data for who and how was logged in... pseudo sessions
                    foreach (var TsSession in _tsSessions)
                    {
                        // A Terminal Services session that no logon session holds by reference
                        // becomes a pseudo session, so users seen only through Terminal Services
                        // still appear. A missing login time becomes DateTime.MinValue.
                        Boolean AlreadyExists = false;
                        foreach(var Session in this.LoggedOnUserSessions)
                        {
                                if(ReferenceEquals(Session.TSSessionInfo, TsSession))
                                {
                                    AlreadyExists = true;
                                    break;
                                }
                        }

                        if (!AlreadyExists)
                        {
                            var Session = new LoggedOnUserSession(TsSession.Credential);
                            Session.TSSessionInfo = TsSession;
                            Session.Data_Win32_LogonSession = new WMI_Win32_LogonSession();
                            // LogonID here holds the Terminal Services session number, not a WMI
                            // logon id.
                            Session.Data_Win32_LogonSession.LogonID = TsSession.SessionInfo.SessionId;
                            Session.Data_Win32_LogonSession.LogonTime = TsSession.SessionInfo.LoginTime ?? DateTime.MinValue;
                            Session.Data_Win32_LogonSession.LogonType = WMI_LogonType.Terminal_Services_10;

                            LoggedOnUserSessions.Add(Session);
                        }
                    }



                }
                catch { }

                // This call sits outside the try, so the GUI is told even when the merge fails
                // part way. It then shows the sessions added before the failure.
                gui.PeformCommands(() => gui.MachineUpdate_LoggedOnUsers(this));

                
            }));

            Worker.CreateChildThreadNoStart(new ChildThreadMethod(() =>
            {
                Query_Processes();
            }));


            Worker.RunChildThreads();
        }


        /// <summary>
        /// Walks HKLM ProfileList through the remote StdRegProv WMI class. Each subkey that parses
        /// as a SID becomes a profile with its ProfileImagePath. With user filtering on, only
        /// profiles whose path contains the searched name part, ignoring case, are kept; for
        /// example, C:\Users\svcapp is kept for svcapp. Each kept profile then gets its drives from
        /// HKEY_USERS\&lt;SID&gt;\Network with their RemotePath values. Any exception ends the walk
        /// and returns the profiles gathered so far.
        /// </summary>
        protected List<RegistryProfileInfo> Query_GetMachineRegistryProfiles()
        {
            List<RegistryProfileInfo> Results = new List<RegistryProfileInfo>();

            try
            {
                // Connects to root\default, where StdRegProv is reached, rather than the
                // root\cimv2 namespace used by the other queries.
                ManagementScope MgmtScopeReg = WMIHelper.ConnectToWMI(Machine.MachineName, AdminCreds, "\\root\\default", 5);
                ManagementPath MgmtPathReg = new ManagementPath("StdRegProv");
                ManagementClass MgmtClassReg = new ManagementClass(MgmtScopeReg, MgmtPathReg, null);

                //InvokeMethod fills the out parameters into the trailing elements of the passed array

                Object[] InParamsForEnum = new Object[]{ 
                (UInt32)0x80000002, // HKLM
                "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\ProfileList", 
                null };
                MgmtClassReg.InvokeMethod("EnumKey", InParamsForEnum);
                String[] Subkeys = null;

                // If EnumKey yields no names, Subkeys stays null and the foreach below throws. The
                // catch then returns an empty list.
                if (InParamsForEnum[2] != null)
                    Subkeys = InParamsForEnum[2] as String[];


                foreach (var Subkey in Subkeys)
                {
                    RegistryProfileInfo ProfileInfo = new RegistryProfileInfo();

                    ProfileInfo.SIDstr = Subkey;

                    // A key that is not a SID, such as a profile's .bak copy, is passed over.
                    try { ProfileInfo.SID = new SecurityIdentifier(ProfileInfo.SIDstr); }
                    catch { continue; }

                    object[] InParamsForSzValue = new Object[4];
                    InParamsForSzValue[0] = (UInt32)0x80000002;// HKLM
                    InParamsForSzValue[1] = String.Format(@"{0}\{1}",
                        "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\ProfileList", Subkey);
                    InParamsForSzValue[2] = "ProfileImagePath";
                    InParamsForSzValue[3] = null;
                    MgmtClassReg.InvokeMethod("GetStringValue", InParamsForSzValue);

                    if (InParamsForSzValue[3] != null)
                        ProfileInfo.ProfilePath = InParamsForSzValue[3] as String;

                    //take only the profiles of the user we are interested in, or all of them
                    Boolean Add =
                           (ShouldGetOnlyUserInfo &&
                           ProfileInfo.ProfilePath.IndexOf(UserInterstedIn.UserNamePart, StringComparison.OrdinalIgnoreCase) >= 0)
                           ||
                           !ShouldGetOnlyUserInfo;

                    if (Add)
                    {

                        // A fresh array is built for each call so that an out slot left over from
                        // an earlier call cannot be read as this call's result.
                        InParamsForEnum = new Object[]{ 
                            (UInt32)0x80000003, // HKEY_USERS holds the user's mapped drives
                            String.Format(@"{0}\Network", ProfileInfo.SIDstr), 
                            null };
                        MgmtClassReg.InvokeMethod("EnumKey", InParamsForEnum);

                        // A profile whose Network key yields no names is still added, with an
                        // empty MappedDrives list.
                        if (InParamsForEnum[2] != null)
                        {
                            String[] MappedDrives = InParamsForEnum[2] as String[];

                            foreach (var MD in MappedDrives)
                            {
                                RegistryProfileInfo_MappedDrive MDInfo = new RegistryProfileInfo_MappedDrive();

                                // The subkey name serves as the drive letter and is later compared
                                // against WMI drive letters with the colon removed.
                                MDInfo.DriveLetter = MD;

                                InParamsForSzValue = new Object[4];
                                InParamsForSzValue[0] = (UInt32)0x80000003;// HKEY_USERS
                                InParamsForSzValue[1] = String.Format(@"{0}\Network\{1}", ProfileInfo.SIDstr, MD);
                                InParamsForSzValue[2] = "RemotePath";
                                InParamsForSzValue[3] = null;
                                MgmtClassReg.InvokeMethod("GetStringValue", InParamsForSzValue);

                                if (InParamsForSzValue[3] != null)
                                    MDInfo.Location = InParamsForSzValue[3] as String;


                                ProfileInfo.MappedDrives.Add(MDInfo);
                            }

                        }
                        Results.Add(ProfileInfo);
                    }
                }
            }
            catch { }

            return Results;
        }


        /// <summary>
        /// Returns the query unchanged when user filtering is off. Otherwise it appends a like
        /// filter on NameParam, joined with where, or with and when the text already contains "
        /// where " with spaces. For example, select * from win32_service with startname and name
        /// part svcapp becomes select * from win32_service where (startname like '%svcapp%').
        /// </summary>
        public String UpdateQueryStringWithUserInfo(String aQueryStr, String NameParam)
        {
            if (!ShouldGetOnlyUserInfo)
                return aQueryStr;

            String Query = aQueryStr.Trim();

            if (Query.IndexOf(" where ", StringComparison.OrdinalIgnoreCase) < 0)
                Query += " where ";
            else
                Query += " and ";

            Query += "(" + NameParam + " like '%" + EscapeWqlString(UserInterstedIn.UserNamePart) + "%')";


            return Query;

        }

        /// <summary>
        /// Doubles backslashes first and then puts a backslash before each quote. The reverse order
        /// would double the backslash just added for a quote. For example, a'b\c becomes a\'b\\c.
        /// Null or empty input is returned as given.
        /// </summary>
        protected static String EscapeWqlString(String Value)
        {
            if (String.IsNullOrEmpty(Value))
                return Value;

            return Value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        protected void Query_Processes()
        {
        }
    }

    /// <summary>
    /// One user's logon on the machine, joined from WMI logon session data, live mapped drives, the
    /// registry profile path and a Terminal Services session. For pseudo sessions, the WMI part is
    /// built from the Terminal Services data.
    /// </summary>
    public class LoggedOnUserSession
    {
        public BasicCredential Credential;
        public WMI_Win32_LogonSession Data_Win32_LogonSession;
        public List<LoggedOnUserSessionMappedDrive> MappedDrives = new List<LoggedOnUserSessionMappedDrive>();
        public String ProfilePath = "";

        public TerminalServicesSessionInfo TSSessionInfo;

        public LoggedOnUserSession(BasicCredential Credential)
        {
            this.Credential = Credential;
        }
    }

    /// <summary>
    /// A live mapped drive of a session. The merge sets isStatic when the same letter is also found
    /// among the profile's registry drives.
    /// </summary>
    public class LoggedOnUserSessionMappedDrive
    {
        public String DriveLetter { get; private set; }
        public String Location { get; private set; }

        public WMI_Win32_MappedLogicalDisk Data_Win32_MappedLogicalDisk;
        public Boolean isStatic = false;

        public LoggedOnUserSessionMappedDrive(String ADrive, String ALocation, WMI_Win32_MappedLogicalDisk WMIData = null)
        {
            DriveLetter = ADrive;
            Location = ALocation;
            Data_Win32_MappedLogicalDisk = WMIData;
        }
    }

    /// <summary>
    /// One registry profile: its SID as a string and in parsed form, its ProfileImagePath, and the
    /// drives listed under its HKEY_USERS Network key.
    /// </summary>
    public class RegistryProfileInfo
    {
        public String SIDstr;
        public SecurityIdentifier SID;
        public String ProfilePath;
        public List<RegistryProfileInfo_MappedDrive> MappedDrives = new List<RegistryProfileInfo_MappedDrive>();
    }

    /// <summary>
    /// A drive subkey name paired with its RemotePath value, which stays null when the value is
    /// absent.
    /// </summary>
    public class RegistryProfileInfo_MappedDrive
    {
        public String DriveLetter;
        public String Location;
    }


}
