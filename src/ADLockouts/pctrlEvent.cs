using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class pctrlEvent : UserControl
    {
        public pctrlEvent()
        {
            InitializeComponent();
        }

        public void UpdateWithEventLog(ParsedForMachineEventLogEntry AEvent)
        {
            tbEvent.Text = AEvent.ToString();
        }
    }
}
