/*
 * Hosts the read-only monospaced summary text box that InitializeComponent builds.
 */
using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class ctrlUserSummary : UserControl
    {
        public ctrlUserSummary()
        {
            InitializeComponent();
        }
    }
}
