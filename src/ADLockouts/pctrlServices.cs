/*
 * Panel showing a service count label and a five-column service list.
 */
using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class pctrlServices : UserControl
    {
        public pctrlServices()
        {
            InitializeComponent();
        }
    }
}
