/*
 * User control that exposes its event list and count label publicly.
 */
using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class pctrlEvents : UserControl
    {
        public pctrlEvents()
        {
            InitializeComponent();
        }
    }
}
