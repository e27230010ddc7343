/*
 * A WinForms user control that shows a tree of facts about one machine, or a single domain node
 * when no machine is given, above a bottom panel that displays details for the selected node. The
 * constructor builds the tree nodes and stores each node's data object in its Tag. On Load,
 * SetupDisplay puts the right root into tvMain, and the six detail controls are docked into
 * pBottomDisplay with their list events wired. Each tree selection calls RefreshBottomPanel, which
 * picks a detail control by the runtime type of the node's Tag, fills it and records it in
 * ActivePanelControl. UpdateGUI, CanShowCopyButton and the copy button handler all read that field
 * to decide what to enable, show and copy.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class ctrlMachineSummary : UserControl
    {
        /// <summary>
        /// The query whose data fills the tree; null switches the control to the domain view, in
        /// which tnDomain is the root and the searches start from it.
        /// </summary>
        public MachineQuery Machine;
        /// <summary>
        /// The detail control currently shown, set by RefreshBottomPanel and left null when the
        /// selected node's Tag matches none of its cases; the copy logic compares it by reference
        /// against the six panel fields.
        /// </summary>
        protected UserControl ActivePanelControl;

        /// <summary>
        /// Each detail control is created once per summary control and reused for every selection,
        /// so each refill must clear the previous contents first.
        /// </summary>
        protected pctrlServices panelServices = new pctrlServices();
        protected pctrlService panelService = new pctrlService();
        protected pctrlTasks panelTasks = new pctrlTasks();
        protected pctrlTask panelTask = new pctrlTask();
        protected pctrlEvent panelEvent = new pctrlEvent();
        protected pctrlEvents panelEvents = new pctrlEvents();

        /// <summary>
        /// Built in the constructor and kept for the control's lifetime, so SetupDisplay can swap
        /// roots and GoToNodeWithTag can search from them.
        /// </summary>
        public TreeNode tnComputer;
        public TreeNode tnServices;
        public TreeNode tnUsers;
        public TreeNode tnScheduledTasks;
        public TreeNode tnEventLogs;
        public TreeNode tnEventLogApplication;
        public TreeNode tnEventLogSecurity;
        public TreeNode tnEventLogSystem;

        public TreeNode tnDomain;

        public ctrlMachineSummary(MachineQuery AMachine)
        {
            InitializeComponent();

            Machine = AMachine;

            // With no machine the root is labelled "Computer". Its Tag is the MachineQuery itself,
            // which matches no case in RefreshBottomPanel, so selecting the root shows no detail
            // control.
            tnComputer = CreateTreeNode(Machine != null ? Machine.Machine.NetBIOSName : "Computer", "Machine", Machine, "");
            // RefreshBottomPanel shows the services list only if this Tag's runtime type is
            // List<WMI_Win32_Service>; with no machine the Tag is null and nothing is shown.
            tnServices = CreateTreeNode("Services", "Services", Machine != null ? Machine.Data_Win32_Service : null, "");
            tnUsers = CreateTreeNode("User Sessions", "Users", Machine != null ? Machine.LoggedOnUserSessions : null, "");
            tnScheduledTasks = CreateTreeNode("Scheduled Tasks", "Tasks", null, "");
            tnEventLogs = CreateTreeNode("Event Logs", "EventLogs", null, "");
            tnEventLogSecurity = CreateTreeNode("Security Events", "EventLogSecurity", null, "");
            tnEventLogSystem = CreateTreeNode("System Events", "EventLogSystem", null, "");
            tnEventLogApplication = CreateTreeNode("Application Events", "EventLogApplication", null, "");
            // Children appear in array order (Application, Security, System), not in the order the
            // nodes were created above.
            tnEventLogs.Nodes.AddRange(new TreeNode[] { tnEventLogApplication, tnEventLogSecurity, tnEventLogSystem });

            tnDomain = CreateTreeNode("Domain", "ActiveDirectory", null, "");

            // The event-log node is added here with its three children already attached, so the
            // whole branch moves in together.
            tnComputer.Nodes.AddRange(new TreeNode[] { tnUsers, tnScheduledTasks, tnServices, tnEventLogs });

            // Expansion is requested before the nodes are attached to tvMain, which only happens
            // later in SetupDisplay during Load.
            tnComputer.Expand();
            tnDomain.Expand();
        }

        /// <summary>
        /// BeginUpdate/EndUpdate sit in try/finally so tree painting resumes even if clearing or
        /// adding throws.
        /// </summary>
        protected void SetupDisplayForDomainController()
        {
            tvMain.BeginUpdate();
            try
            {
                tvMain.Nodes.Clear();
                tvMain.Nodes.Add(tnDomain);
            }
            finally
            {
                tvMain.EndUpdate();
            }
        }

        /// <summary>
        /// Clear drops any earlier root, so calling this again swaps rather than duplicates the
        /// tree.
        /// </summary>
        protected void SetupDisplayForMachineView()
        {
            tvMain.BeginUpdate();
            try
            {
                tvMain.Nodes.Clear();
                tvMain.Nodes.Add(tnComputer);
            }
            finally
            {
                tvMain.EndUpdate();
            }
        }

        protected void SetupDisplay()
        {
            if (Machine == null)
            {
                SetupDisplayForDomainController();
                return;
            }
            SetupDisplayForMachineView();
        }

        /// <summary>
        /// SetupDisplay runs first so tvMain has nodes before any selection-driven refresh. The
        /// detail controls start hidden and fill-docked, so later only their Visible flag needs
        /// changing. Each one's Leave event re-checks the copy button, because CanShowCopyButton
        /// depends on list focus.
        /// </summary>
        private void ctrlDomainSummary_Load(object sender, EventArgs e)
        {
            SetupDisplay();

            UserControl[] UserControls = { panelServices, panelService, panelTasks, panelTask, panelEvent, panelEvents };

            foreach (UserControl uc in UserControls)
            {
                uc.Visible = false;
                uc.Dock = DockStyle.Fill;
                uc.Leave += (asender, args) =>
                { UpdateShowCopyButton(); };
            }

            // The services and tasks lists share the tree's image list so the keys
            // "ServiceDisabled", "ServiceEnabled", "Task" and "TaskDisabled" used in
            // RefreshBottomPanel resolve; the events list gets none.
            panelServices.lvList.SmallImageList = ilMachineTreeView;
            panelServices.lvList.ItemSelectionChanged += (asender, args) =>
            { UpdateShowCopyButton(); };
            panelServices.lvList.Leave += (asender, args) =>
            { UpdateShowCopyButton(); };
            // Double-clicking a list row selects the tree node whose Tag is that row's Tag. This
            // works because RefreshBottomPanel gives each row the very object reference it shows,
            // and FindTreeNodeWithTag compares by reference.
            panelServices.lvList.DoubleClick += (asender, args) =>
            { if (panelServices.lvList.SelectedItems.Count > 0) GoToNodeWithTag(panelServices.lvList.SelectedItems[0].Tag); };


            panelEvents.lvList.ItemSelectionChanged += (asender, args) =>
            { UpdateShowCopyButton(); };
            panelEvents.lvList.Leave += (asender, args) =>
            { UpdateShowCopyButton(); };
            panelEvents.lvList.DoubleClick += (asender, args) =>
            { if (panelEvents.lvList.SelectedItems.Count > 0) GoToNodeWithTag(panelEvents.lvList.SelectedItems[0].Tag); };


            panelTasks.lvList.SmallImageList = ilMachineTreeView;
            panelTasks.lvList.ItemSelectionChanged += (asender, args) =>
            { UpdateShowCopyButton(); };
            panelTasks.lvList.Leave += (asender, args) =>
            { UpdateShowCopyButton(); };
            panelTasks.lvList.DoubleClick += (asender, args) =>
            { if (panelTasks.lvList.SelectedItems.Count > 0) GoToNodeWithTag(panelTasks.lvList.SelectedItems[0].Tag); };


            // Added only after the docking and visibility settings above, so the controls join
            // pBottomDisplay already hidden and filling it.
            foreach (Control c in UserControls)
            {
                pBottomDisplay.Controls.Add(c);
            }


            // Selects the node under any mouse button, including right-clicks, which a TreeView
            // does not select on its own. The resulting AfterSelect refreshes the bottom panel.
            tvMain.NodeMouseClick += (asender, args) =>
            {
                tvMain.SelectedNode = args.Node;
            };

            // Brings the bottom panel in line with whatever node is selected at load, hiding every
            // detail control when none is.
            RefreshBottomPanel();
        }

        /// <summary>
        /// Searches only the root that matches the current view. If no node holds the tag, the
        /// selection stays unchanged; otherwise setting SelectedNode raises AfterSelect and
        /// refreshes the bottom panel.
        /// </summary>
        public void GoToNodeWithTag(object ATag)
        {
            TreeNode tn = Machine == null ? FindTreeNodeWithTag(tnDomain, ATag) : FindTreeNodeWithTag(tnComputer, ATag);
            if (tn != null)
            {
                tvMain.SelectedNode = tn;
                tn.EnsureVisible();
            }
        }

        /// <summary>
        /// Depth-first, pre-order search: the node itself is tested before its children, and the
        /// first match in child order wins. == on object is reference equality, so an equal but
        /// separate object does not match, and a null ATag matches the first node whose Tag is
        /// null.
        /// </summary>
        public TreeNode FindTreeNodeWithTag(TreeNode ANode, object ATag)
        {
            if (ANode == null)
                return null;

            if (ANode.Tag == ATag)
                return ANode;

            if (ANode.Nodes.Count > 0)
                foreach (TreeNode tn in ANode.Nodes)
                {
                    TreeNode DesiredNode = FindTreeNodeWithTag(tn, ATag);
                    if (DesiredNode != null)
                        return DesiredNode;
                }

            return null;
        }

        public TreeNode CreateTreeNode(string Name, string ImageKey, object Tag, string ToolTip = "")
        {
            // The image key is also used for the selected state so the icon does not change when a
            // node is selected.
            return new TreeNode(Name) { ImageKey = ImageKey, SelectedImageKey = ImageKey, Tag = Tag, ToolTipText = ToolTip };
        }

        public void UpdateGUI()
        {
            // Enabled tracks whether a detail control is active; visibility is handled separately
            // by UpdateShowCopyButton.
            tsbutPanel2.Enabled = ActivePanelControl != null;
        }

        public void UpdateShowCopyButton()
        {
            tsbutPanel2.Visible = CanShowCopyButton();
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // The splitter is shown and hidden with the bottom panel so it never appears without
            // the panel it resizes.
            pBottom.Visible = !pBottom.Visible;
            splitter1.Visible = pBottom.Visible;

            // Shows "HideDownArrow" while the panel is open and "ShowUpArrow" while it is closed,
            // looked up by key in ilToolBars.
            tsPanelMinimise.Image = ilToolBars.Images[pBottom.Visible ? ilToolBars.Images.IndexOfKey("HideDownArrow") : ilToolBars.Images.IndexOfKey("ShowUpArrow")];
        }

        public void ShowUserControlOnBottomPanel(UserControl AControl)
        {
            // Only UserControl children are touched, and exactly the one equal to AControl stays
            // visible; passing null hides all of them.
            foreach (Control c in pBottomDisplay.Controls)
                if (c is UserControl)
                    c.Visible = c == AControl;

            UpdateGUI();
        }

        /// <summary>
        /// Resets ActivePanelControl to null and then tests the selected node's Tag against the
        /// cases in order, so the first matching type decides the detail control. A null node, a
        /// null Tag or an unmatched type leaves every control hidden.
        /// </summary>
        public void RefreshBottomPanel()
        {
            TreeNode tn = tvMain.SelectedNode;
            ActivePanelControl = null;

            if (tn != null)
            {
                if (tn.Tag != null)
                {
                    if (tn.Tag is List<WMI_Win32_Service>)
                    {
                        ActivePanelControl = panelServices;

                        List<WMI_Win32_Service> services = (List<WMI_Win32_Service>)tn.Tag;

                        panelServices.lvList.BeginUpdate();
                        try
                        {
                            panelServices.lblNumberOfServices.Text = services.Count.ToString();
                            panelServices.lvList.Items.Clear();

                            foreach (WMI_Win32_Service s in services)
                            {
                                // The service's StartName goes through BasicCredential with an
                                // empty second argument, and its NTUserName becomes the first
                                // column.
                                BasicCredential cred = new BasicCredential(s.StartName, "", true);

                                ListViewItem lvItem = new ListViewItem(cred.NTUserName);
                                lvItem.SubItems.Add(s.Caption);
                                lvItem.SubItems.Add(s.State);
                                lvItem.SubItems.Add(s.StartMode);
                                lvItem.SubItems.Add(s.PathName);
                                // Case-insensitive substring test: a StartMode of "Disabled" gets
                                // "ServiceDisabled", while "Auto" or "Manual" get
                                // "ServiceEnabled".
                                lvItem.ImageKey = s.StartMode.IndexOf("disabled", StringComparison.OrdinalIgnoreCase) >= 0 ? "ServiceDisabled" : "ServiceEnabled";
                                lvItem.Tag = s;

                                panelServices.lvList.Items.Add(lvItem);
                            }

                            foreach (ColumnHeader ch in panelServices.lvList.Columns)
                            {
                                // A width of -2 makes the ListView size each column to fit both
                                // its header and its contents.
                                ch.Width = -2;
                            }
                        }
                        finally { panelServices.lvList.EndUpdate(); }
                    }
                    else if (tn.Tag is WMI_Win32_Service)
                    {
                        ActivePanelControl = panelService;

                        WMI_Win32_Service service = (WMI_Win32_Service)tn.Tag;

                        panelService.lblDescription.Text = service.Description;
                        panelService.lblDisplayName.Text = service.DisplayName;
                        panelService.lblName.Text = service.Name;
                        panelService.lblPath.Text = service.PathName;
                        panelService.lblProcessID.Text = service.ProcessId.ToString();
                        panelService.lblServiceType.Text = service.ServiceType;
                        panelService.lblStartmode.Text = service.StartMode;
                        panelService.lblState.Text = service.State;
                        panelService.lblUsername.Text = new BasicCredential(service.StartName, "", true).NTUserName;

                        // Stored so the copy handler can read the shown service back from the
                        // panel.
                        panelService.Tag = service;
                    }
                    else if (tn.Tag is List<ScheduledTask>)
                    {
                        ActivePanelControl = panelTasks;

                        List<ScheduledTask> tasks = (List<ScheduledTask>)tn.Tag;

                        panelTasks.lvList.BeginUpdate();
                        try
                        {
                            panelTasks.lblNumberOfTasks.Text = tasks.Count.ToString();
                            panelTasks.lvList.Items.Clear();

                            foreach (ScheduledTask t in tasks)
                            {
                                ListViewItem lvItem = new ListViewItem(t.Credentials.NTUserName);
                                lvItem.SubItems.Add(t.Name);
                                lvItem.SubItems.Add(t.Task.LastRunTime.ToString());
                                lvItem.ImageKey = t.Enabled ? "Task" : "TaskDisabled";
                                lvItem.Tag = t;

                                panelTasks.lvList.Items.Add(lvItem);
                            }

                            foreach (ColumnHeader ch in panelTasks.lvList.Columns)
                            {
                                ch.Width = -2;
                            }
                        }
                        finally { panelTasks.lvList.EndUpdate(); }
                    }
                    else if (tn.Tag is ScheduledTask)
                    {
                        ActivePanelControl = panelTask;

                        ScheduledTask task = (ScheduledTask)tn.Tag;

                        panelTask.lblDisplayName.Text = task.Name;
                        panelTask.lblUsername.Text = task.Credentials.NTUserName;
                        panelTask.lblState.Text = task.Task.State.ToString();
                        panelTask.lblLastRun.Text = task.Task.LastRunTime.ToString();

                        panelTask.Tag = task;

                        // When the underlying definition's Triggers is null, this block is skipped
                        // and lvTriggers keeps whatever items it already had.
                        if (task.Task.Definition.Triggers != null)
                        {
                            panelTask.lvTriggers.BeginUpdate();
                            panelTask.lvTriggers.Items.Clear();
                            try
                            {
                                // Rows come from the task's own Triggers collection, while the
                                // null test above checks task.Task.Definition.Triggers.
                                foreach (ScheduledTaskTrigger trigger in task.Triggers)
                                {
                                    ListViewItem lvItem = new ListViewItem(trigger.Type.ToString());
                                    lvItem.SubItems.Add(trigger.Repetition);
                                    lvItem.SubItems.Add(trigger.Enabled.ToString());
                                    lvItem.Tag = trigger;

                                    panelTask.lvTriggers.Items.Add(lvItem);
                                }

                                foreach (ColumnHeader ch in panelTask.lvTriggers.Columns)
                                {
                                    ch.Width = -2;
                                }
                            }
                            finally { panelTask.lvTriggers.EndUpdate(); }
                        }

                        // Same pattern as the triggers: when Definition.Actions is null, lvActions
                        // is left as it was.
                        if (task.Task.Definition.Actions != null)
                        {
                            panelTask.lvActions.BeginUpdate();
                            panelTask.lvActions.Items.Clear();
                            try
                            {
                                foreach (ScheduledTaskAction action in task.Actions)
                                {
                                    ListViewItem lvItem = new ListViewItem(action.Type.ToString());
                                    lvItem.SubItems.Add(action.ActionStr);
                                    lvItem.Tag = action;

                                    panelTask.lvActions.Items.Add(lvItem);
                                }

                                foreach (ColumnHeader ch in panelTask.lvActions.Columns)
                                {
                                    ch.Width = -2;
                                }
                            }
                            finally { panelTask.lvActions.EndUpdate(); }
                        }
                    }
                    else if (tn.Tag is List<ParsedForMachineEventLogEntry>)
                    {
                        ActivePanelControl = panelEvents;

                        List<ParsedForMachineEventLogEntry> events = (List<ParsedForMachineEventLogEntry>)tn.Tag;

                        panelEvents.lvList.BeginUpdate();
                        try
                        {
                            panelEvents.lblNumberOfEvents.Text = events.Count.ToString();
                            panelEvents.lvList.Items.Clear();

                            foreach (ParsedForMachineEventLogEntry ev in events)
                            {
                                ListViewItem lvItem = new ListViewItem(ev.TimeGenerated.ToString());
                                lvItem.SubItems.Add(ev.EventCode.ToString());
                                lvItem.SubItems.Add(ev.Parsed_FirstLineOfMessage);
                                lvItem.Tag = ev;

                                panelEvents.lvList.Items.Add(lvItem);
                            }

                            foreach (ColumnHeader ch in panelEvents.lvList.Columns)
                            {
                                ch.Width = -2;
                            }
                        }
                        finally { panelEvents.lvList.EndUpdate(); }
                    }
                    else if (tn.Tag is ParsedForMachineEventLogEntry)
                    {
                        ActivePanelControl = panelEvent;

                        ParsedForMachineEventLogEntry ev = (ParsedForMachineEventLogEntry)tn.Tag;

                        panelEvent.Tag = ev;
                        // panelEvent fills its own fields from the entry; the Tag is stored first
                        // so the copy handler can read it back.
                        panelEvent.UpdateWithEventLog(ev);
                    }
                }
            }

            // Runs on every path, including when nothing matched, so a stale detail control never
            // stays visible.
            ShowUserControlOnBottomPanel(ActivePanelControl);
            UpdateShowCopyButton();
        }

        /// <summary>
        /// For the three list panels, copies the selected rows when any are selected and otherwise
        /// every row, skipping rows whose Tag is not the expected type. Each row adds a label line,
        /// its ToString text and a newline, so two selected services give "Service:", the first
        /// service, "Service:", the second. The single-item panels copy their Tag's ToString.
        /// </summary>
        private void tsbutPanel2_Click(object sender, EventArgs e)
        {
            string copy = string.Empty;

            if (ActivePanelControl == null)
                return;

            if (ActivePanelControl == panelServices)
            {
                if (panelServices.lvList.SelectedItems.Count > 0)
                {
                    foreach (ListViewItem lvItem in panelServices.lvList.SelectedItems)
                    {
                        if (lvItem.Tag != null && lvItem.Tag is WMI_Win32_Service)
                            copy += "Service:" + Environment.NewLine + ((WMI_Win32_Service)lvItem.Tag).ToString() + Environment.NewLine;
                    }
                }
                else
                {
                    foreach (ListViewItem lvItem in panelServices.lvList.Items)
                    {
                        if (lvItem.Tag != null && lvItem.Tag is WMI_Win32_Service)
                            copy += "Service:" + Environment.NewLine + ((WMI_Win32_Service)lvItem.Tag).ToString() + Environment.NewLine;
                    }
                }
            }
            else if (ActivePanelControl == panelService)
            {
                copy += ((WMI_Win32_Service)panelService.Tag).ToString();
            }
            else if (ActivePanelControl == panelTasks)
            {
                if (panelTasks.lvList.SelectedItems.Count > 0)
                {
                    foreach (ListViewItem lvItem in panelTasks.lvList.SelectedItems)
                    {
                        if (lvItem.Tag != null && lvItem.Tag is ScheduledTask)
                            copy += "Task:" + Environment.NewLine + ((ScheduledTask)lvItem.Tag).ToString() + Environment.NewLine;
                    }
                }
                else
                {
                    foreach (ListViewItem lvItem in panelTasks.lvList.Items)
                    {
                        if (lvItem.Tag != null && lvItem.Tag is ScheduledTask)
                            copy += "Task:" + Environment.NewLine + ((ScheduledTask)lvItem.Tag).ToString() + Environment.NewLine;
                    }
                }
            }
            else if (ActivePanelControl == panelTask)
            {
                copy += ((ScheduledTask)panelTask.Tag).ToString();
            }
            else if (ActivePanelControl == panelEvents)
            {
                if (panelEvents.lvList.SelectedItems.Count > 0)
                {
                    foreach (ListViewItem lvItem in panelEvents.lvList.SelectedItems)
                    {
                        if (lvItem.Tag != null && lvItem.Tag is ParsedForMachineEventLogEntry)
                            copy += "Event:" + Environment.NewLine + ((ParsedForMachineEventLogEntry)lvItem.Tag).ToString() + Environment.NewLine;
                    }
                }
                else
                {
                    foreach (ListViewItem lvItem in panelEvents.lvList.Items)
                    {
                        if (lvItem.Tag != null && lvItem.Tag is ParsedForMachineEventLogEntry)
                            copy += "Event:" + Environment.NewLine + ((ParsedForMachineEventLogEntry)lvItem.Tag).ToString() + Environment.NewLine;
                    }
                }
            }
            else if (ActivePanelControl == panelEvent)
            {
                copy += ((ParsedForMachineEventLogEntry)panelEvent.Tag).ToString();
            }

            // Leaves the clipboard unchanged when the text gathered is empty or only whitespace.
            if (!string.IsNullOrWhiteSpace(copy))
                Clipboard.SetText(copy, TextDataFormat.Text);
        }

        /// <summary>
        /// List panels require both keyboard focus and at least one selected row. The single-item
        /// service, task and event panels always allow copying. No active panel, or any other
        /// panel, hides the button.
        /// </summary>
        public bool CanShowCopyButton()
        {
            if (ActivePanelControl == null)
                return false;

            if (ActivePanelControl == panelServices)
            {
                if (!panelServices.lvList.Focused)
                    return false;

                return panelServices.lvList.SelectedItems.Count > 0;
            }

            if (ActivePanelControl == panelTasks)
            {
                if (!panelTasks.lvList.Focused)
                    return false;

                return panelTasks.lvList.SelectedItems.Count > 0;
            }

            if (ActivePanelControl == panelEvents)
            {
                if (!panelEvents.lvList.Focused)
                    return false;

                return panelEvents.lvList.SelectedItems.Count > 0;
            }

            if (ActivePanelControl == panelService || ActivePanelControl == panelTask || ActivePanelControl == panelEvent)
                return true;

            return false;
        }

        /// <summary>
        /// Every change of tree selection, whether by mouse, keyboard or GoToNodeWithTag, rebuilds
        /// the bottom panel.
        /// </summary>
        private void tvMain_AfterSelect(object sender, TreeViewEventArgs e)
        {
            RefreshBottomPanel();
        }
    }
}
