/*
 * Copies the saved application settings into the dialog's controls and writes them back when OK is
 * pressed. LoadFromProperties must be called before the form is shown. Otherwise the controls keep
 * their designer defaults, and pressing OK would save those defaults over the stored values.
 */
using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class frmSettings : Form
    {
        public frmSettings()
        {
            InitializeComponent();
        }

        public void LoadFromProperties()
        {
            cbDeepAnalyseMachines_OnlyUser.Checked = Properties.Settings.Default.DeepAnalyseMachines_OnlyUser;
            cbDeepAnalyseMachines_QueryEventLogs.Checked = Properties.Settings.Default.DeepAnalyseMachines_QueryEventLogs;
            cbDontSearchDomainControllers.Checked = Properties.Settings.Default.DontSearchDomainControllers;
            cbCanDeepAnalyseDomainControllers.Checked = Properties.Settings.Default.CanDeepAnalyseDomainControllers;
            cbAllowIPv6Addresses.Checked = Properties.Settings.Default.AllowIPv6Addresses;
            tbEventLogIDSearch.Text = Properties.Settings.Default.EventLogIDSearch;
            // NumericUpDown throws if Value lies outside its range, so the stored value is first
            // clamped to 0 through Maximum, which is 86400 in the designer: -5 becomes 0 and
            // 100000 becomes 86400.
            nudEventLogSearchBufferSecs.Value = Math.Min(nudEventLogSearchBufferSecs.Maximum, Math.Max(0, Properties.Settings.Default.EventLogSearchBufferSecs));
        }

        /// <summary>
        /// OK writes every value back and saves; Cancel closes without touching the settings.
        /// </summary>
        private void butOK_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.DeepAnalyseMachines_OnlyUser = cbDeepAnalyseMachines_OnlyUser.Checked;
            Properties.Settings.Default.DeepAnalyseMachines_QueryEventLogs = cbDeepAnalyseMachines_QueryEventLogs.Checked;
            Properties.Settings.Default.DontSearchDomainControllers = cbDontSearchDomainControllers.Checked;
            Properties.Settings.Default.CanDeepAnalyseDomainControllers = cbCanDeepAnalyseDomainControllers.Checked;
            Properties.Settings.Default.AllowIPv6Addresses = cbAllowIPv6Addresses.Checked;
            // Spaces are stripped, so "1, 2" is stored as "1,2".
            Properties.Settings.Default.EventLogIDSearch = tbEventLogIDSearch.Text.Replace(" ", "");
            Properties.Settings.Default.EventLogSearchBufferSecs = (int)nudEventLogSearchBufferSecs.Value;
            // Without Save the new values last only for this session; the button's DialogResult
            // then closes the form.
            Properties.Settings.Default.Save();
        }
    }
}
