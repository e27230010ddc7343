/*
 * Panel showing a task count label and a user, name and last-run list.
 */
using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class pctrlTasks : UserControl
    {
        public pctrlTasks()
        {
            InitializeComponent();
        }
    }
}
