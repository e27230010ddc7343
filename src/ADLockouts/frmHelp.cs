/*
 * About dialog: after InitializeComponent sets the placeholder "-" texts, the labels get the
 * product name and version.
 */
using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class frmHelp : Form
    {
        public frmHelp()
        {
            InitializeComponent();

            lblProductName.Text = Application.ProductName;
            lblVersion.Text = "Version " + Application.ProductVersion;
        }
    }
}
