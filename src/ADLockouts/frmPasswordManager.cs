/*
 * Lists credentials in a tree, one node per account, and lets the user add or remove them. Each
 * node's Tag holds its BasicCredential, which is the only record of the credential kept by this
 * form. Adding validates the credential first, so the node's label can show whether it is valid.
 */
using System;
using System.Windows.Forms;

namespace ADLockouts
{
    public partial class frmPasswordManager : Form
    {
        public frmPasswordManager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One node a credential, tagged with it and shown as valid or not. A credential for a user
        /// already listed takes that node's place.
        /// </summary>
        public void AddBasicCredential(BasicCredential Credential)
        {
            // A credential with no user-name part is labelled "(logged-in user)" instead of its NT
            // user name.
            String Title = String.IsNullOrWhiteSpace(Credential.UserNamePart) ? "(logged-in user)" : Credential.NTUserName;
            TreeNode Node = null;
            // Matching ignores case, so "DOM\Bob" replaces "dom\bob"; every node's Tag must be a
            // BasicCredential or this cast throws.
            foreach (TreeNode tn in tvUsers.Nodes)
                if (String.Compare(((BasicCredential)tn.Tag).NTUserName, Credential.NTUserName, true) == 0)
                    Node = tn;
            if (Node == null)
                Node = tvUsers.Nodes.Add(Title);
            Node.Text = Title + (Credential.isValid ? " (valid)" : " (not valid)");
            Node.Tag = Credential;
        }

        private void butAdd_Click(object sender, EventArgs e)
        {
            // A blank user name adds nothing, but a blank password is accepted.
            if (String.IsNullOrWhiteSpace(tbUserName.Text))
                return;
            BasicCredential Credential = new BasicCredential(tbUserName.Text, tbPassword.Text, true);
            // Validate runs before adding, because the node label reads isValid.
            Credential.Validate();
            AddBasicCredential(Credential);
            tbUserName.Clear();
            tbPassword.Clear();
        }

        private void butRemove_Click(object sender, EventArgs e)
        {
            if (tvUsers.SelectedNode != null)
                tvUsers.Nodes.Remove(tvUsers.SelectedNode);
        }
    }
}
