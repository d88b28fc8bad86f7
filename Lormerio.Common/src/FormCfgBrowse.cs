/*
 * Shows a Products catalogue as a tree of family nodes, each holding one node per device type, and
 * puts the selected type's details, or the catalogue's PibInfo when no type is selected, in a
 * read-only text box. Each type node carries its FirmwareType in Tag, which GetTreeNode,
 * DeleteDeviceNode and the selection handler depend on. Adding a new type first snapshots the type
 * list; Save All writes the list and drops the snapshot, while Close with changes pending puts the
 * snapshot back and restores every type still marked as editing. Save stays enabled only while
 * changes are pending and the form is not read-only.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Lormerio.Common
{
    /// <summary>
    /// Browses the product catalogue (PIB): device families and their device types in a tree, the
    /// selected type's values beside it. Update opens FormPibX to merge a downloaded or a local
    /// .pibx into the catalogue; Save All writes the catalogue file.
    /// </summary>
    public class FormCfgBrowse : Form
    {
        public TreeView treeView1;
        public Panel pnlConfig;
        /// <summary>
        /// Panel text colour while edits are unsaved; Save All sets it back to the system text
        /// colour.
        /// </summary>
        public Color m_editColor = Color.Blue;
        /// <summary>
        /// The selected node's type, or null when a family node or nothing is selected.
        /// </summary>
        public FirmwareType m_curFt;

        private Products m_products;
        private bool m_readOnly;
        private bool m_showAll;
        /// <summary>
        /// Type list as it stood before the first change; null while nothing is pending, which
        /// Close and BackupFirmwareTypeList both test.
        /// </summary>
        private ArrayList m_savedList;
        private TextBox txtDetails;
        private Button btnUpdate;
        private Button btnOpen;
        private Button btnSave;

        public FormCfgBrowse(Products products, string pibDownloadFile, LtxApplication app, bool readOnly, bool showAll)
        {
            m_products = products;
            m_products.App = app;
            // A download file the catalogue already names wins over the one passed in.
            if (string.IsNullOrEmpty(m_products.PibInformation.PibDownloadFile))
                m_products.PibInformation.PibDownloadFile = pibDownloadFile;
            m_readOnly = readOnly;
            m_showAll = showAll;

            Text = "Product Information (PIB) - " + products.PibPath;
            ClientSize = new Size(700, 450);
            StartPosition = FormStartPosition.CenterParent;
            treeView1 = new TreeView();
            treeView1.Name = "treeView1";
            treeView1.HideSelection = false;
            treeView1.SetBounds(8, 8, 260, 394);
            treeView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            treeView1.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
            pnlConfig = new Panel();
            pnlConfig.SetBounds(276, 8, 416, 394);
            pnlConfig.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtDetails = new TextBox();
            txtDetails.Name = "txtDetails";
            txtDetails.Multiline = true;
            txtDetails.ReadOnly = true;
            txtDetails.ScrollBars = ScrollBars.Vertical;
            txtDetails.Dock = DockStyle.Fill;
            pnlConfig.Controls.Add(txtDetails);
            btnUpdate = AddButton("Update PIB...", 8, new EventHandler(btnUpdate_Click));
            btnOpen = AddButton("Open PIB File...", 116, new EventHandler(btnOpen_Click));
            btnSave = AddButton("Save All", 480, new EventHandler(btnSave_Click));
            AddButton("Close", 588, new EventHandler(btnClose_Click));
            Controls.AddRange(new Control[] { treeView1, pnlConfig });
            // Save is not set here; ButtonUpdate below disables it and keeps it off for a
            // read-only form.
            btnUpdate.Enabled = btnOpen.Enabled = !readOnly;

            // Families get nodes in the order their first type appears; isNew is false, so loading
            // neither snapshots the list nor marks types as edited.
            foreach (FirmwareType ft in m_products.FirmwareTypes)
            {
                AddDeviceServer(GetFamilyNode(ft.Category), ft, false);
            }
            ButtonUpdate(false);
            // With nothing selected yet, this shows the catalogue summary at start-up.
            treeView1_AfterSelect(null, null);
        }

        private Button AddButton(string text, int x, EventHandler click)
        {
            Button btn = new Button();
            btn.Text = text;
            // All buttons share one row at y 412 anchored bottom-left; the x values 8, 116, 480
            // and 588 put 108 pixels between neighbours.
            btn.SetBounds(x, 412, 104, 28);
            btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btn.Click += click;
            Controls.Add(btn);
            return btn;
        }

        /// <summary>
        /// Enables Save All when the catalogue has unsaved changes.
        /// </summary>
        public void ButtonUpdate(bool modified)
        {
            // Example: for a read-only form, StartEditMode's true still leaves Save disabled.
            btnSave.Enabled = modified && !m_readOnly;
        }

        public TreeNode GetFamilyNode(string category)
        {
            foreach (TreeNode tn in treeView1.Nodes)
            {
                // Families match by node text, so a category spelled differently gets its own
                // node; a new family is appended at the end.
                if (tn.Text == category)
                    return tn;
            }
            return treeView1.Nodes.Add(category);
        }

        public TreeNode GetTreeNode(FirmwareType ft)
        {
            foreach (TreeNode family in treeView1.Nodes)
            {
                foreach (TreeNode tn in family.Nodes)
                {
                    // Compares Tag with the type by reference and searches only two levels,
                    // families and their children.
                    if (tn.Tag == ft)
                        return tn;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a device type under its family; a new one joins the catalogue too.
        /// </summary>
        public void AddDeviceServer(TreeNode parent, FirmwareType ft, bool isNew)
        {
            // Node text is the ID, two spaces and the name; StartEditMode rebuilds it in the same
            // form after a rename.
            TreeNode tn = parent.Nodes.Add(ft.ID + "  " + ft.Name);
            tn.Tag = ft;
            if (isNew)
            {
                // The snapshot is taken before the Add, so it lacks the new type and closing
                // unsaved drops that type again.
                BackupFirmwareTypeList();
                m_products.FirmwareTypes.Add(ft);
                StartEditMode(ft);
            }
        }

        /// <summary>
        /// Removes a device type's node, and an emptied family; with removeFromList the type
        /// leaves the catalogue too.
        /// </summary>
        public void DeleteDeviceNode(TreeNode tn, bool removeFromList)
        {
            if (tn == null)
                return;
            // Read before Remove, because a removed node's Parent is null.
            TreeNode family = tn.Parent;
            tn.Remove();
            if (family != null && family.Nodes.Count == 0)
                family.Remove();
            if (removeFromList)
                m_products.FirmwareTypes.Remove((FirmwareType)tn.Tag);
        }

        /// <summary>
        /// Marks a type as edited; its node shows the type as it now stands.
        /// </summary>
        public void StartEditMode(FirmwareType ft)
        {
            // The Editing flag is what Close uses to pick the types whose values it restores.
            ft.Editing = true;
            TreeNode tn = GetTreeNode(ft);
            if (tn != null)
                tn.Text = ft.ID + "  " + ft.Name;
            pnlConfig.ForeColor = m_editColor;
            ButtonUpdate(true);
        }

        /// <summary>
        /// Keeps the catalogue's device types as they were before the first addition or deletion,
        /// so that closing without saving brings them back.
        /// </summary>
        public void BackupFirmwareTypeList()
        {
            // Only the first call takes the snapshot, keeping the earliest state; it copies
            // references, so value edits are undone by RestoreValues, not by it.
            if (m_savedList == null)
                m_savedList = new ArrayList(m_products.FirmwareTypes);
        }

        public void SelectTreeNode(FirmwareType ft)
        {
            TreeNode tn = GetTreeNode(ft);
            if (tn != null)
                treeView1.SelectedNode = tn;
        }

        public void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode tn = treeView1.SelectedNode;
            // The `as` cast gives null for family nodes, whose Tag is unset.
            m_curFt = tn == null ? null : tn.Tag as FirmwareType;
            if (m_curFt == null)
            {
                PibInfo pi = m_products.PibInformation;
                txtDetails.Text = string.Format("PIB Version: {0}\r\nLast Modified: {1}\r\nDevice types: {2}\r\nDownload File: {3}\r\n\r\n{4}",
                    pi.Version, pi.LastModified, m_products.FirmwareTypes.Count, pi.PibDownloadFile, pi.Comments);
                return;
            }
            string str = string.Format("ID: {0}\r\nName: {1}\r\nFamily: {2}\r\nType: {3}\r\nOperating System: {4}\r\nPorts: {5}\r\nInterfaces: {6}\r\n",
                m_curFt.ID, m_curFt.Name, m_curFt.Category, m_curFt.DeviceType, m_curFt.OperatingSystem,
                m_curFt.NumberOfPorts, string.Join(", ", m_curFt.Interfaces));
            // Device class, files and serial recovery show only when the form was opened with
            // showAll.
            if (m_showAll)
            {
                str += string.Format("Device Class: {0}\r\nConfiguration File: {1}\r\nFirmware File: {2}\r\nSerial Recovery: {3}\r\n",
                    m_curFt.DeviceClass, m_curFt.EvConfigFile, m_curFt.EvFirmwareFile, m_curFt.SerialRecovery);
            }
            txtDetails.Text = str + "\r\nComments:\r\n" + m_curFt.Comments;
        }

        private void OpenPibX(string fileName)
        {
            FormPibX f = new FormPibX(this, m_products, m_products.PibInformation, m_products.FirmwareTypes, fileName);
            f.ShowDialog(this);
            // Refreshes the text box after the dialog, since a merge may have changed the
            // catalogue or the selected type.
            treeView1_AfterSelect(null, null);
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // Opens the merge dialog with an empty file name, where Open passes the path of a
            // chosen .pibx.
            OpenPibX("");
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "PIB XML Files (*.pibx)|*.pibx|All Files (*.*)|*.*";
            // Cancelling the file dialog leaves the catalogue untouched.
            if (ofd.ShowDialog(this) == DialogResult.OK)
                OpenPibX(ofd.FileName);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            m_products.SaveFirmwareTypeList(m_products.PibPath, m_products.FirmwareTypes, m_products.PibInformation);
            // Dropping the snapshot makes a later Close keep the saved list instead of reverting
            // it.
            m_savedList = null;
            pnlConfig.ForeColor = SystemColors.ControlText;
            ButtonUpdate(false);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The list reverts only while changes are pending and a snapshot exists.
            if (btnSave.Enabled && m_savedList != null)
            {
                // Refills the same list object in the snapshot's order, so holders of
                // FirmwareTypes see the restored entries.
                m_products.FirmwareTypes.Clear();
                foreach (FirmwareType ft in m_savedList)
                    m_products.FirmwareTypes.Add(ft);
            }
            foreach (FirmwareType ft in m_products.FirmwareTypes)
            {
                // Types still marked as editing get their backed-up values back and lose the flag.
                if (ft.Editing)
                    ft.RestoreValues();
            }
            Close();
        }
    }
}
