/*
 * Holds the tab control and lockout search that a results view works on, and defines the hooks a
 * search calls to report progress: summary text, tab creation and per-machine updates for
 * services, sessions, logged-on users, tasks and event logs. Apart from the constructor and
 * PeformCommands, the hooks here either do nothing or only forward to other hooks, and the bool
 * ones return false, so a derived view overrides only what it shows. The text overloads all funnel
 * into the indented overloads, and AddSummaryText writes the same line to both the user and debug
 * summaries.
 */
using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public class BaseLockoutSearchGUIElement
    {
        #region Properties

        public TabControl TabControl { get; private set; }
        public LockoutSearch LockoutSearch { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Null arguments are replaced by fresh instances, so TabControl and LockoutSearch are
        /// never null after construction.
        /// </summary>
        public BaseLockoutSearchGUIElement(LockoutSearch userLockoutSearch, TabControl TabControl)
        {
            this.TabControl = TabControl;
            if (this.TabControl == null)
                this.TabControl = new TabControl();
            this.LockoutSearch = userLockoutSearch;
            if (this.LockoutSearch == null)
                this.LockoutSearch = new LockoutSearch();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the procedure synchronously on the thread that owns the tab control, so callers on
        /// worker threads can touch the controls inside it.
        /// </summary>
        public virtual void PeformCommands(VoidProc AProc)
        {
            TabControl.Invoke(new MethodInvoker(() => { AProc(); }));
        }

        public virtual void Clear() { }

        public virtual bool CreateUserSummaryTabPage() { return false; }
        
        public virtual bool UpdateDebugTabPage() { return false; }

        public virtual void AddSummaryText(String Text, bool BulletPoint = false)
        {
            AddSummaryText(0, Text, BulletPoint);
        }

        public virtual void AddSummaryText(int IndentAmount, String Text, bool BulletPoint = false)
        {
            AddUserSummaryText(IndentAmount, Text, BulletPoint);
            AddDebugSummaryText(IndentAmount, Text, BulletPoint);
        }

        public virtual void AddUserSummaryText(string Text, bool BulletPoint = false)
        {
            AddUserSummaryText(0, Text, BulletPoint);
        }
        public virtual void AddUserSummaryText(int IndentAmount, String Text, bool BulletPoint = false) { }

        public virtual void AddDebugSummaryText(string Text, bool BulletPoint = false)
        {
            AddDebugSummaryText(0, Text, BulletPoint);
        }
        public virtual void AddDebugSummaryText(int IndentAmount, String Text, bool BulletPoint = false) { }

        public virtual void CreateMachineQueryTabs() { }

        public virtual void CreateTabsForDomainControllersBasedOnBadPasswords() { }

        public virtual void MachineUpdate_Info(MachineQuery m) { }

        public virtual void MachineUpdate_Services(MachineQuery m) { }

        public virtual void MachineUpdate_TSSessions(MachineQuery m) { }

        public virtual void MachineUpdate_LoggedOnUsers(MachineQuery m) { }

        public virtual void MachineUpdate_Tasks(MachineQuery m) { }

        public virtual void MachineUpdate_EventLogSecurity(MachineQuery m) { }

        public virtual void MachineUpdate_EventLogApplication(MachineQuery m) { }

        public virtual void MachineUpdate_EventLogSystem(MachineQuery m) { }

        #endregion
    }
}
