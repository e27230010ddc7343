/*
 * Panel showing a task's name, account, state, last run, triggers and actions.
 */
using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class pctrlTask : UserControl
    {
        public pctrlTask()
        {
            InitializeComponent();
        }
    }
}
