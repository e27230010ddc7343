/*
 * User control that builds its child controls in InitializeComponent on construction.
 */
using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class pctrlService : UserControl
    {
        public pctrlService()
        {
            InitializeComponent();
        }
    }
}
