/*
 * Renders lockout search results into tabs of a WinForms tab control: a summary tab, an optional
 * debug tab, one tab per queried machine and one per domain seen in bad password or lockout
 * entries. Each tree update builds a detached tree of nodes from the query data and then merges it
 * into the live tree through _CloneTreeNodeOnlyChanges, which keeps matching nodes and changes
 * only what differs. Machine tabs are found by a Tag holding their MachineQuery, and a tab's first
 * control is taken as its summary control. Summary text appends run through Invoke on the tab
 * control's thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ADLockouts
{
    public class LockoutSearchGUIElement : BaseLockoutSearchGUIElement
    {
        #region Variables

        protected ctrlUserSummary WinControl_UserSummary;

        protected ctrlDebugSummary WinControl_DebugSummary;

        protected List<ctrlMachineSummary> WinControl_MachineSummaries = new List<ctrlMachineSummary>();

        protected TabPage DebugTab;

        /// <summary>
        /// Declaration order gives each tab its image index: Details 0, Domain 1, Machine 2, Debug
        /// 3; _CreateTabPage casts the value straight to int.
        /// </summary>
        private enum tpImageIndexes { Details, Domain, Machine, Debug }
        
        /// <summary>
        /// Shared by every node created with UseCourierFont set.
        /// </summary>
        protected Font _CourierFont = new Font("Courier New", 9);

        public bool EnableDebugWindow = false;

        /// <summary>
        /// Selects which entry list and which tree node _MachineUpdate_EventNodeTree works on.
        /// </summary>
        protected enum EventLogType { evt_Application, evt_System, evt_Security }

        #endregion

        #region Constructors

        public LockoutSearchGUIElement(LockoutSearch userLockoutSearch, TabControl TabControl) : base(userLockoutSearch, TabControl) { }

        #endregion

       #region Methods

        public override void Clear()
        {
            TabControl.Invoke(new MethodInvoker(() =>
            {
                TabControl.TabPages.Clear();
            }));
        }

        /// <summary>
        /// Tags are compared by reference, not by value, so a machine tab is found only with the
        /// same MachineQuery object that was stored in its Tag; returns null when no tab matches.
        /// </summary>
        protected TabPage FindTabPage(Object ATag)
        {
            foreach (TabPage tabPage in TabControl.TabPages)
                if (tabPage != null && tabPage.Tag == ATag)
                    return tabPage;
            return null;
        }

        /// <summary>
        /// The tab is added only when the control is first created, so later calls leave the tab
        /// collection unchanged; the result is always true.
        /// </summary>
        public override bool CreateUserSummaryTabPage()
        {
            if (WinControl_UserSummary == null)
            {
                WinControl_UserSummary = new ctrlUserSummary();
                TabControl.TabPages.Add(_CreateTabPage(
                    WinControl_UserSummary,
                    "Summary",
                    tpImageIndexes.Details
                ));
            }
            return true;
        }

        /// <summary>
        /// Creates the debug control and its tab page once, then adds or removes the page so its
        /// presence follows the ShowDebugWindow setting. The page is inserted at index 1, right
        /// after the first tab, and the same page is reused rather than rebuilt, so its text
        /// survives being hidden and shown again.
        /// </summary>
        public override bool UpdateDebugTabPage()
        {
            if (WinControl_DebugSummary == null)
                WinControl_DebugSummary = new ctrlDebugSummary();
            if (DebugTab == null)
                DebugTab = _CreateTabPage(
                    WinControl_DebugSummary,
                    "Debug",
                    tpImageIndexes.Debug
                );
            bool exists = false;
            foreach (TabPage tabPage in TabControl.TabPages)
                if (tabPage == DebugTab)
                {
                    exists = true;
                    break;
                }
            if (exists && !Properties.Settings.Default.ShowDebugWindow)
                TabControl.TabPages.Remove(DebugTab);
            if (!exists && Properties.Settings.Default.ShowDebugWindow)
                TabControl.TabPages.Insert(1, DebugTab);
            return true;
        }

        /// <summary>
        /// Adds a tab only for each machine query that has none yet, so repeated calls add tabs
        /// just for new queries.
        /// </summary>
        public override void CreateMachineQueryTabs()
        {
            foreach (MachineQuery m in LockoutSearch.MachineQueries)
            {
                if (FindTabPage(m) == null)
                {
                    ctrlMachineSummary ctrlMachineSummary = new ctrlMachineSummary(m);
                    ctrlMachineSummary.Tag = m;
                    TabPage machineTabPage = _CreateTabPage(ctrlMachineSummary, m.Machine.NetBIOSName, tpImageIndexes.Machine);
                    // The page Tag is replaced by the query, since FindTabPage matches on it;
                    // _CreateTabPage had stored the control there.
                    machineTabPage.Tag = m;
                    TabControl.TabPages.Add(machineTabPage);
                }
            }
        }

        /// <summary>
        /// For each distinct domain in the bad password or lockout entries, builds a tree of domain
        /// controllers, each holding its bad password events grouped by day and its lockouts, and
        /// merges it into that domain's tab, creating the tab on first use. With no entries nothing
        /// is done.
        /// </summary>
        public override void CreateTabsForDomainControllersBasedOnBadPasswords()
        {
            if (LockoutSearch.BadPasswordOrLockouts.Count == 0)
                return;

            // Collects distinct domain parts in first-seen order; IndexOf compares exactly, so
            // domains differing only in case get separate tabs.
            List<string> domains = new List<string>();
            foreach (BadPasswordOrLockout bpl in LockoutSearch.BadPasswordOrLockouts)
                if (domains.IndexOf(bpl.Credential.DomainPart) < 0)
                    domains.Add(bpl.Credential.DomainPart);

            foreach (string domain in domains)
            {
                TabPage tabPage = null;
                // A domain tab is recognised by its text and by a Tag holding a summary control
                // with no machine; domain tabs keep the control that _CreateTabPage put in Tag.
                foreach (TabPage tp in TabControl.TabPages)
                    if (tp.Text == domain && tp.Tag != null && ((ctrlMachineSummary)tp.Tag).Machine == null)
                    { 
                        tabPage = tp;
                        break;
                    }

                ctrlMachineSummary domainMachineSummaryControl = null;

                if (tabPage == null)
                {
                    // A null query makes this a domain summary rather than a machine one.
                    domainMachineSummaryControl = new ctrlMachineSummary(null);
                    domainMachineSummaryControl.tnDomain.Text = "Domain: " + domain;
                    tabPage = _CreateTabPage(domainMachineSummaryControl, domain, tpImageIndexes.Domain);
                    TabControl.TabPages.Add(tabPage);
                }
                else
                {
                    // An existing tab's first control is the summary control to merge into.
                    foreach (Control c in tabPage.Controls)
                    {
                        domainMachineSummaryControl = (ctrlMachineSummary)c;
                        break;
                    }
                }

                // Detached root; only its children are merged into the visible tree at the end.
                TreeNode tnDomainControllers = new TreeNode();
                
                foreach (BadPasswordOrLockout bpl in LockoutSearch.BadPasswordOrLockouts)
                {
                    if (domain != bpl.Credential.DomainPart)
                        continue;
                    TreeNode domainControllerTreeNode = null;
                    // One node per domain controller, matched by exact text, so several entries
                    // from the same controller share it.
                    foreach (TreeNode tn in tnDomainControllers.Nodes)
                        if (tn.Text == bpl.DomainController)
                        {
                            domainControllerTreeNode = tn;
                            break;
                        }
                    if (domainControllerTreeNode == null)
                    {
                        // The controller icon comes from the first entry seen for it; an error
                        // entry creates the node but adds no children.
                        domainControllerTreeNode = _CreateTreeNode(
                            bpl.DomainController,
                            bpl.EntryType == BadPasswordOrLockoutType.Error ? "ServerError" : "ServerWithInfo",
                            bpl
                        );
                        tnDomainControllers.Nodes.Add(domainControllerTreeNode);
                    }

                    if (bpl.EntryType != BadPasswordOrLockoutType.Error)
                    {
                        // Entries with no recorded time get no suffix, giving a title of just "Bad
                        // Password" or "Lockout".
                        string timeStr = bpl.EventTime != DateTime.MinValue ? " - " + bpl.EventTime.ToString() : string.Empty;

                        if (bpl.EntryType == BadPasswordOrLockoutType.BadPassword)
                        {
                            TreeNode badPasswordTreeNode = null;

                            // At most one bad password node per controller: an existing child
                            // whose text starts with "bad", in any case, is reused, so the time in
                            // its title comes from the first such entry.
                            foreach (TreeNode tn in domainControllerTreeNode.Nodes)
                                if (tn.Text.StartsWith("bad", StringComparison.OrdinalIgnoreCase))
                                {
                                    badPasswordTreeNode = tn;
                                    break;
                                }
                            if (badPasswordTreeNode == null)
                            {
                                badPasswordTreeNode = _CreateTreeNode(
                                    "Bad Password" + timeStr,
                                    "BadPassword",
                                    bpl
                                );
                                domainControllerTreeNode.Nodes.Add(badPasswordTreeNode);
                            }
                            // Each entry adds the events that were found for its own account on this controller.
                            foreach (ParsedForMachineEventLogEntry pfm in LockoutSearch.ParsedDCEventLogs)
                                if (string.Compare(pfm.MachineName, bpl.DomainController, true) == 0 && pfm.Credential == bpl.Credential)
                                {
                                    TreeNode dateTN = null;
                                    if (pfm.TimeGenerated != DateTime.Now)
                                    {
                                        // Events are grouped by their day in dd-MMM-yyyy form;
                                        // entries from the same day share one date node.
                                        string dateStr = pfm.TimeGenerated.ToString("dd-MMM-yyyy");
                                        foreach (TreeNode tn in badPasswordTreeNode.Nodes)
                                            if (tn.Text == dateStr)
                                            {
                                                dateTN = tn;
                                                break;
                                            }
                                        if (dateTN == null)
                                        {
                                            // The date node's Tag starts as an empty list and
                                            // gathers each event placed under it.
                                            dateTN = _CreateTreeNode(
                                                dateStr,
                                                "Date",
                                                new List<ParsedForMachineEventLogEntry>()
                                            );
                                            badPasswordTreeNode.Nodes.Add(dateTN);
                                        }
                                    }
                                    else
                                        dateTN = badPasswordTreeNode;
                                    
                                    // Splitting on the newline characters with RemoveEmptyEntries
                                    // drops blank lines, so a message of "a", a blank line and "b"
                                    // becomes two lines joined by one newline.
                                    string message = string.Join(Environment.NewLine, pfm.Message.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                                    TreeNode child = _CreateTreeNode(
                                        pfm.GenerateTreeNodeTitle("HH:mm:ss"),
                                        "EventEntry",
                                        message
                                    );
                                    // The node's Tag ends up as the event entry rather than the
                                    // message text.
                                    child.Tag = pfm;
                                    dateTN.Nodes.Add(child);
                                    // Keeps the date node's list in step with its child nodes.
                                    if (dateTN.Tag != null)
                                        ((List<ParsedForMachineEventLogEntry>)dateTN.Tag).Add(pfm);
                                }
                            badPasswordTreeNode.Expand();
                        }
                        else if (bpl.EntryType == BadPasswordOrLockoutType.Lockout)
                        {
                            // Each lockout entry gets its own node, unlike bad password entries,
                            // which share one node per controller.
                            TreeNode lockoutTreeNode = _CreateTreeNode(
                                "Lockout" + timeStr,
                                "Lockout",
                                bpl
                            );
                            domainControllerTreeNode.Nodes.Add(lockoutTreeNode);
                        }
                    }
                    domainControllerTreeNode.Expand();
                }
                // Expands the first grandchild of each controller node, such as the first date
                // group under a bad password node.
                foreach (TreeNode tnDCNode in tnDomainControllers.Nodes)
                    if (tnDCNode.Nodes.Count > 0 && tnDCNode.Nodes[0].Nodes.Count > 0)
                        tnDCNode.Nodes[0].Nodes[0].Expand();
                // Merging instead of replacing keeps nodes already shown on the tab and removes
                // those no longer produced.
                _CloneTreeNodeOnlyChanges(tnDomainControllers.Nodes, domainMachineSummaryControl.tnDomain.Nodes);
                domainMachineSummaryControl.tnDomain.Expand();
                domainMachineSummaryControl.tnDomain.ExpandAll();
            }
        }

        /// <summary>
        /// Fills the page with the child control and stores that control in the page Tag;
        /// CreateMachineQueryTabs later overwrites that Tag with its query.
        /// </summary>
        private TabPage _CreateTabPage(Control ChildControl, string Name, tpImageIndexes ImageIndex)
        {
            TabPage p = new TabPage();
            p.ImageIndex = (int)ImageIndex;
            p.Text = Name;
            p.Tag = ChildControl;
            p.Controls.Add(ChildControl);
            ChildControl.Dock = DockStyle.Fill;
            return p;
        }

        /// <summary>
        /// The selected image key is set to the normal one so the icon stays the same when the node
        /// is selected.
        /// </summary>
        public TreeNode _CreateTreeNode(String Title, String ImageKey, object Tag, bool UseCourierFont = false)
        {
            TreeNode node = new TreeNode(Title);
            node.ImageKey = ImageKey;
            node.SelectedImageKey = node.ImageKey;
            node.Tag = Tag;
            if (UseCourierFont)
                node.NodeFont = _CourierFont;
            return node;
        }

        /// <summary>
        /// Does nothing until CreateUserSummaryTabPage has created the control. Each call appends
        /// one line of IndentAmount spaces, an optional bullet and the text; for example indent 2
        /// with a bullet and "x" gives "  ●  x" followed by a newline. The append runs through
        /// Invoke on the tab control's thread and reassigns the whole Text.
        /// </summary>
        public override void AddUserSummaryText(int IndentAmount, String Text, bool BulletPoint = false)
        {
            if (WinControl_UserSummary == null)
                return;
            if (BulletPoint)
                Text = "●  " + Text;
            TabControl.Invoke(new MethodInvoker(() =>
            {
                RichTextBox rtb = WinControl_UserSummary.tbSummary;
                rtb.Text += "".PadLeft(IndentAmount) + Text + Environment.NewLine;
            }));
        }

        /// <summary>
        /// Same line layout as AddUserSummaryText, written to the debug control, and skipped until
        /// UpdateDebugTabPage has created it.
        /// </summary>
        public override void AddDebugSummaryText(int IndentAmount, String Text, bool BulletPoint = false)
        {
            if (WinControl_DebugSummary == null)
                return;
            if (BulletPoint)
                Text = "●  " + Text;
            TabControl.Invoke(new MethodInvoker(() =>
            {
                RichTextBox rtb = WinControl_DebugSummary.tbSummary;
                rtb.Text += "".PadLeft(IndentAmount) + Text + Environment.NewLine;
            }));
        }

        /// <summary>
        /// Returns the first control on the query's tab, or null when the query has no tab or the
        /// tab holds no controls.
        /// </summary>
        protected ctrlMachineSummary GetMachineWinControl(MachineQuery m)
        {
            TabPage tp = FindTabPage(m);
            if (tp != null)
                foreach (object o in tp.Controls)
                    return (ctrlMachineSummary)o;
            return null;
        }

        /// <summary>
        /// Only looks up the machine control; no tree is built for machine info here.
        /// </summary>
        public override void MachineUpdate_Info(MachineQuery m)
        {
            ctrlMachineSummary machineWinControl = GetMachineWinControl(m);
            if (machineWinControl == null)
                return;
        }

        /// <summary>
        /// Groups the machine's services by the account they start under: one user node per
        /// distinct lowercased start name, each holding its services as children and as a list in
        /// its Tag. The result is then merged into the services node.
        /// </summary>
        public override void MachineUpdate_Services(MachineQuery m)
        {
            ctrlMachineSummary machineWinControl = GetMachineWinControl(m);
            if (machineWinControl == null)
                return;
            List<string> list = new List<string>();
            foreach (WMI_Win32_Service s in m.Data_Win32_Service)
            {
                // A missing start name becomes the empty key; lowercasing makes the grouping
                // ignore case, so "LocalSystem" and "localsystem" give one key.
                string key = s.StartName != null ? s.StartName.ToLower() : string.Empty;
                if (list.IndexOf(key) < 0)
                    list.Add(key);
            }
            list.Sort((x, y) => x.CompareTo(y));
            // Sorts the query's own list in place by caption, so child nodes appear in caption
            // order and the list stays sorted afterwards.
            m.Data_Win32_Service.Sort((x, y) => x.Caption.CompareTo(y.Caption));
            {
                TreeNode tnUsers = new TreeNode();
                foreach (string startName in list)
                {
                    List<WMI_Win32_Service> services = new List<WMI_Win32_Service>();
                    // The lowercased key is wrapped in a credential only to get its NTUserName as
                    // the node title.
                    BasicCredential creds = new BasicCredential(startName, "", true);
                    TreeNode userTreeNode = _CreateTreeNode(
                        creds.NTUserName,
                        "User",
                        services
                    );
                    // Start names are compared against the lowercased key ignoring case.
                    foreach (WMI_Win32_Service s in m.Data_Win32_Service)
                        if (string.Compare(s.StartName, startName, true) == 0)
                        {
                            // A start mode containing "disabled", in any case, picks the disabled
                            // icon.
                            TreeNode serviceTreeNode = _CreateTreeNode(
                                s.Caption,
                                s.StartMode.IndexOf("disabled", StringComparison.OrdinalIgnoreCase) >= 0
                                    ? "ServiceDisabled"
                                    : "ServiceEnabled",
                                s
                            );
                            userTreeNode.Nodes.Add(serviceTreeNode);
                            services.Add(s);
                        }
                    userTreeNode.Tag = services;
                    tnUsers.Nodes.Add(userTreeNode);
                }
                _CloneTreeNodeOnlyChanges(tnUsers.Nodes, machineWinControl.tnServices.Nodes);
                // The services node's Tag holds the whole sorted service list.
                machineWinControl.tnServices.Tag = m.Data_Win32_Service;
                machineWinControl.tnServices.Expand();
                machineWinControl.tnServices.ExpandAll();
            }
        }

        public override void MachineUpdate_TSSessions(MachineQuery m)
        {
            ctrlMachineSummary machineWinControl = GetMachineWinControl(m);
            if (machineWinControl == null)
                return;
        }

        /// <summary>
        /// Groups scheduled tasks by the account they run as, with user nodes in sorted name order
        /// and tasks in name order; a blank account is titled "None".
        /// </summary>
        public override void MachineUpdate_Tasks(MachineQuery m)
        {
            ctrlMachineSummary machineWinControl = GetMachineWinControl(m);
            if (machineWinControl == null)
                return;
            TreeNode tnScheduledTasks = new TreeNode();
            tnScheduledTasks.Tag = m.ScheduledTasks;
            List<string> list = new List<string>();
            foreach (ScheduledTask t in m.ScheduledTasks)
            {
                // Grouping compares user names exactly, so names differing only in case form
                // separate nodes.
                if (list.IndexOf(t.Credentials.NTUserName) < 0)
                    list.Add(t.Credentials.NTUserName);
            }
            list.Sort((x, y) => x.CompareTo(y));
            // Sorts the query's own task list in place.
            m.ScheduledTasks.Sort((x, y) => x.Name.CompareTo(y.Name));
            foreach (string userName in list)
            {
                List<ScheduledTask> tasks = new List<ScheduledTask>();
                string userNameTitle = string.IsNullOrWhiteSpace(userName) ? "None" : userName;
                TreeNode userTreeNode = _CreateTreeNode(
                    userNameTitle,
                    "User",
                    tasks
                );
                foreach (ScheduledTask t in m.ScheduledTasks)
                    if (t.Credentials.NTUserName == userName)
                    {
                        // Disabled tasks get their own icon.
                        string imageKey = (t.Enabled ? "Task" : "TaskDisabled");
                        TreeNode taskTreeNode = _CreateTreeNode(
                            t.Name,
                            imageKey,
                            t
                        );
                        userTreeNode.Nodes.Add(taskTreeNode);
                        tasks.Add(t);
                    }
                tnScheduledTasks.Nodes.Add(userTreeNode);
            }
            _CloneTreeNodeOnlyChanges(tnScheduledTasks.Nodes, machineWinControl.tnScheduledTasks.Nodes);
            machineWinControl.tnScheduledTasks.Tag = m.ScheduledTasks;
            machineWinControl.tnScheduledTasks.Expand();
            machineWinControl.tnScheduledTasks.ExpandAll();
        }

        /// <summary>
        /// Builds one node per logged-on user name, each holding a node per session with its mapped
        /// drives and an Info node, then merges them into the users node.
        /// </summary>
        public override void MachineUpdate_LoggedOnUsers(MachineQuery m)
        {
            ctrlMachineSummary machineWinControl = GetMachineWinControl(m);
            if (machineWinControl == null)
                return;
            TreeNode tnUsers = new TreeNode();
            List<string> userList = new List<string>();
            foreach (LoggedOnUserSession loggedOn in m.LoggedOnUserSessions)
            {
                if (userList.IndexOf(loggedOn.Credential.NTUserName) < 0)
                    userList.Add(loggedOn.Credential.NTUserName);
            }
            userList.Sort((x, y) => x.CompareTo(y));
            foreach (string userName in userList)
            {
                List<LoggedOnUserSession> sessions = new List<LoggedOnUserSession>();
                // A user gets the remote icon when any of their sessions has a WMI logon type of
                // Terminal_Services_10.
                bool isRemoteUser = false;
                foreach (LoggedOnUserSession loggedOn in m.LoggedOnUserSessions)
                    if (loggedOn.Credential.NTUserName == userName &&
                        loggedOn.Data_Win32_LogonSession != null &&
                        loggedOn.Data_Win32_LogonSession.LogonType == WMI_LogonType.Terminal_Services_10)
                    {
                        isRemoteUser = true;
                        break;
                    }
                string imageKey = isRemoteUser ? "UserRemote" : "User";
                TreeNode userTreeNode = _CreateTreeNode(
                    userName,
                    imageKey,
                    sessions
                );
                bool autoExpand = false;
                foreach (LoggedOnUserSession loggedOn in m.LoggedOnUserSessions)
                {
                    if (loggedOn.Credential.NTUserName == userName)
                    {
                        // The session title takes WMI logon data first, with Terminal Services
                        // data filling the gaps; logon ID 5, a start time, client name PC1 and
                        // state Active give "ID: 5 Started: <time> Machine: PC1 [Active]".
                        string imageKeySession = "sessionLocal";
                        string nameStr = string.Empty;
                        DateTime timeStarted = DateTime.MinValue;
                        if (loggedOn.Data_Win32_LogonSession != null)
                        {
                            if (loggedOn.Data_Win32_LogonSession.LogonType == WMI_LogonType.Terminal_Services_10)
                                imageKeySession = "sessionRemote";
                            nameStr = "ID: " + loggedOn.Data_Win32_LogonSession.LogonID.ToString() + " ";
                            timeStarted = loggedOn.Data_Win32_LogonSession.LogonTime;
                        }
                        if (loggedOn.TSSessionInfo != null)
                        {
                            if (string.IsNullOrWhiteSpace(nameStr))
                                nameStr = "ID: " + loggedOn.TSSessionInfo.SessionInfo.SessionId.ToString() + " ";
                            if (timeStarted == DateTime.MinValue)
                                timeStarted = loggedOn.TSSessionInfo.SessionInfo.LoginTime ?? DateTime.MinValue;
                            // A session known only from Terminal Services data is shown as remote.
                            if (loggedOn.Data_Win32_LogonSession == null)
                                imageKeySession = "sessionRemote";
                        }
                        if (timeStarted != DateTime.MinValue)
                            nameStr += "Started: " + timeStarted.ToString() + " ";
                        if (loggedOn.TSSessionInfo != null)
                        {
                            // The client name is preferred; the client IP address is used only
                            // when the name is blank.
                            if (!string.IsNullOrWhiteSpace(loggedOn.TSSessionInfo.SessionInfo.ClientName))
                                nameStr += "Machine: " + loggedOn.TSSessionInfo.SessionInfo.ClientName + " ";
                            else if (loggedOn.TSSessionInfo.SessionInfo.ClientIPAddress != null && !string.IsNullOrWhiteSpace(loggedOn.TSSessionInfo.SessionInfo.ClientIPAddress.ToString()))
                                nameStr += "Machine: " + loggedOn.TSSessionInfo.SessionInfo.ClientIPAddress.ToString() + " ";
                            nameStr += "[" + loggedOn.TSSessionInfo.SessionInfo.ConnectionState.ToString() + "] ";
                        }
                        TreeNode sessionTreeNode = _CreateTreeNode(
                            nameStr.Trim(),
                            imageKeySession,
                            loggedOn
                        );
                        bool hasStaticDrive = false;
                        foreach (LoggedOnUserSessionMappedDrive loggedOnDrive in loggedOn.MappedDrives)
                        {
                            // The drive letter is left-aligned in three characters, so "H:"
                            // becomes "H: " before the quoted location.
                            string name = string.Format("{0,-3}\"{1}\"", loggedOnDrive.DriveLetter, loggedOnDrive.Location);
                            if (loggedOnDrive.isStatic)
                                name += " [STATIC]";
                            TreeNode driveTreeNode = _CreateTreeNode(
                                name,
                                "NetworkDrive",
                                loggedOnDrive
                            );
                            sessionTreeNode.Nodes.Add(driveTreeNode);
                            if (loggedOnDrive.isStatic)
                                hasStaticDrive = true;
                        }

                        // The Info node is added only when it gets a SID or profile child.
                        TreeNode infoTreeNode = _CreateTreeNode(
                            "Info:",
                            "Info",
                            loggedOn
                        );

                        if (!string.IsNullOrWhiteSpace(loggedOn.Credential.SIDstr))
                            infoTreeNode.Nodes.Add(_CreateTreeNode(
                                "SID: " + loggedOn.Credential.SIDstr,
                                "SID",
                                loggedOn
                            ));
                        if (!string.IsNullOrWhiteSpace(loggedOn.ProfilePath))
                            infoTreeNode.Nodes.Add(_CreateTreeNode(
                                "Local Profile: " + loggedOn.ProfilePath,
                                "UserFolder",
                                loggedOn
                            ));
                        if (infoTreeNode.Nodes.Count > 0)
                            sessionTreeNode.Nodes.Add(infoTreeNode);

                        // Sessions with a static mapped drive are expanded, and so is their user
                        // node once it is added.
                        if (hasStaticDrive)
                        {
                            sessionTreeNode.Expand();
                            autoExpand = true;
                        }
                        userTreeNode.Nodes.Add(sessionTreeNode);
                    }
                }
                tnUsers.Nodes.Add(userTreeNode);
                if (autoExpand)
                    userTreeNode.Expand();
            }
            // Merging keeps existing user nodes and updates only what changed.
            _CloneTreeNodeOnlyChanges(tnUsers.Nodes, machineWinControl.tnUsers.Nodes);
            machineWinControl.tnUsers.Tag = m.LoggedOnUserSessions;
            machineWinControl.tnUsers.Expand();
            machineWinControl.tnUsers.ExpandAll();
        }

        public override void MachineUpdate_EventLogSecurity(MachineQuery m)
        {
            _MachineUpdate_EventNodeTree(m, EventLogType.evt_Security);
        }

        public override void MachineUpdate_EventLogApplication(MachineQuery m)
        {
            _MachineUpdate_EventNodeTree(m, EventLogType.evt_Application);
        }

        public override void MachineUpdate_EventLogSystem(MachineQuery m)
        {
            _MachineUpdate_EventNodeTree(m, EventLogType.evt_System);
        }

        /// <summary>
        /// Rebuilds one event log's nodes on the machine tab: the log type picks both the target
        /// tree node and the entry list, each entry becomes a child titled with its date and time,
        /// and the result is merged into the existing node. Returns early when the machine has no
        /// tab or the type matches no case.
        /// </summary>
        protected void _MachineUpdate_EventNodeTree(MachineQuery m, EventLogType evtType)
        {
            ctrlMachineSummary machineWinControl = GetMachineWinControl(m);
            if (machineWinControl == null)
                return;
            TreeNode tnEvents = null;
            List<ParsedForMachineEventLogEntry> events = null;
            switch (evtType)
            {
                case EventLogType.evt_Application: tnEvents = machineWinControl.tnEventLogApplication; events = m.EventLogEntries_Application; break;
                case EventLogType.evt_Security: tnEvents = machineWinControl.tnEventLogSecurity; events = m.EventLogEntries_Security; break;
                case EventLogType.evt_System: tnEvents = machineWinControl.tnEventLogSystem; events = m.EventLogEntries_System; break;
            }
            if (tnEvents == null)
                return;
            TreeNode tnEventEntries = new TreeNode();
            tnEventEntries.Tag = events;
            foreach (ParsedForMachineEventLogEntry evt in events)
            {
                // Blank lines are dropped and line breaks rejoined with one newline, as in the
                // domain tree.
                string message = string.Join(Environment.NewLine, evt.Message.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                TreeNode child = _CreateTreeNode(
                    evt.GenerateTreeNodeTitle("dd-MM-yyyy HH:mm:ss"),
                    "EventEntry",
                    message
                );
                child.Tag = evt;
                tnEventEntries.Nodes.Add(child);
            }
            _CloneTreeNodeOnlyChanges(tnEventEntries.Nodes, tnEvents.Nodes);
            tnEvents.Tag = events;
            tnEvents.Expand();
            tnEvents.ExpandAll();
        }

        /// <summary>
        /// Merges the source nodes into the destination collection level by level, matching nodes
        /// by text ignoring case. Destination nodes with no matching source are removed; matched
        /// ones stay in place and take the source Tag, image keys, tooltip and expansion; unmatched
        /// sources are inserted at their source index. For example, destination [A, B] and source
        /// [b, C] removes A, gives B the tag of b and inserts C at index 1. Only the first node
        /// with a given text is ever matched.
        /// </summary>
        protected static void _CloneTreeNodeOnlyChanges(TreeNodeCollection sourceList, TreeNodeCollection destination)
        {
            List<TreeNode> nodesToRemove = new List<TreeNode>();
            foreach (TreeNode destNode in destination)
            {
                TreeNode sourceNode = null;
                foreach (TreeNode sNode in sourceList)
                    if (string.Compare(sNode.Text, destNode.Text, true) == 0)
                    {
                        sourceNode = sNode;
                        break;
                    }
                if (sourceNode == null)
                    nodesToRemove.Add(destNode);
            }
            // Nodes are collected first and removed after the scan so the collection is not
            // changed during its own foreach.
            foreach (TreeNode tnR in nodesToRemove)
                destination.Remove(tnR);
            foreach (TreeNode sourceNode in sourceList)
            {
                TreeNode destNode = null;
                foreach (TreeNode dNode in destination)
                    if (string.Compare(dNode.Text, sourceNode.Text, true) == 0)
                    {
                        destNode = dNode;
                        break;
                    }
                if (destNode == null)
                {
                    destination.Insert(sourceNode.Index, sourceNode);
                    destNode = sourceNode;
                }
                else
                {
                    if (sourceNode.Tag != destNode.Tag)
                        destNode.Tag = sourceNode.Tag;
                    if (sourceNode.ImageKey != destNode.ImageKey)
                    {
                        destNode.ImageKey = sourceNode.ImageKey;
                        destNode.SelectedImageKey = sourceNode.SelectedImageKey;
                    }
                    if (sourceNode.ToolTipText != destNode.ToolTipText)
                        destNode.ToolTipText = sourceNode.ToolTipText;
                    // Expansion is only added, never collapsed, so a node already open in the view
                    // stays open.
                    if (!destNode.IsExpanded && sourceNode.IsExpanded)
                        destNode.Expand();
                }
                // Repeats the merge for the children; for a freshly inserted node this compares
                // the node's children with themselves.
                _CloneTreeNodeOnlyChanges(sourceNode.Nodes, destNode.Nodes);
            }
        }

        #endregion
    }
}
