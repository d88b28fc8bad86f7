/*
 * Loads a PIB either from a local file or by downloading it with WebClient, then parses it through
 * Products.ParseXmlStream into a fresh PibInfo and FirmwareTypeList. It merges both into the
 * master objects passed to the constructor, editing them in place and mirroring added, moved,
 * modified and deleted firmware types in the FormCfgBrowse tree. A text report of each run is
 * written to a file under the products' PIB directory and can be viewed afterwards. The two radio
 * buttons share one text box, and m_ftpSave and m_fileSave keep each option's text so switching
 * options restores it. Callers can read MergeSuccessful and NewFirmwareTypeList to learn the
 * outcome.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lormerio.Common;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace Lormerio.Common
{
    public partial class FormPibX : Form
    {
        /// <summary>
        /// Master PIB settings shared with the caller; the merge overwrites its fields in place
        /// rather than replacing the object.
        /// </summary>
        private PibInfo m_masterPibInfo;
        /// <summary>
        /// Report path: PibDownload.rpt for a download, PibOpen.rpt when the form was opened with a
        /// file name; each run recreates it with FileMode.Create.
        /// </summary>
        private string  m_reportFile;
        /// <summary>
        /// Set by CheckComments when the user keeps local comments, and reset at the start of every
        /// merge, so it reflects only the latest run.
        /// </summary>
        private bool m_commentsIgnored;
        /// <summary>
        /// Becomes true once a merge reports changes; nothing in this form sets it back to false.
        /// </summary>
        private bool m_mergeSuccessful;
        /// <summary>
        /// List parsed from the last PIB read; unmatched entries are passed to AddDeviceServer as
        /// they are, so the caller sees the same objects.
        /// </summary>
        private FirmwareTypeList m_newFirmwareTypeList;
        private FirmwareTypeList m_masterFirmwareTypeList;
        /// <summary>
        /// Browser form whose tree, config panel colour and buttons the merge updates directly.
        /// </summary>
        private FormCfgBrowse m_formCfgBrowse;
        /// <summary>
        /// Text of the box while the download option is selected, kept so switching back restores
        /// it.
        /// </summary>
        private string  m_ftpSave;
        /// <summary>
        /// Text of the box while the local option is selected: the file name given to the
        /// constructor, or empty.
        /// </summary>
        private string  m_fileSave;
        private Products m_products;

        public FormPibX(FormCfgBrowse formCfgBrowse, Products products, PibInfo pibInfo , FirmwareTypeList firmwareTypeList)
        {
            InitializeComponent();
            InitializeMore(formCfgBrowse, products, pibInfo, firmwareTypeList, "");
        }

        /// <summary>
        /// A non-empty filename switches to local-file mode with that path preselected and the
        /// report named PibOpen.rpt; an empty one behaves like the other constructor.
        /// </summary>
        public FormPibX(FormCfgBrowse formCfgBrowse, Products products, PibInfo pibInfo, FirmwareTypeList firmwareTypeList , string filename)
        {
            InitializeComponent();
            InitializeMore (formCfgBrowse, products, pibInfo, firmwareTypeList , filename);
        }
        /// <summary>
        /// Setting txtFile.Text here fires txtFile_TextChanged while the download option (checked
        /// in the designer) is selected, which also stores the text in m_ftpSave.
        /// </summary>
        private void InitializeMore(FormCfgBrowse formCfgBrowse, Products products, PibInfo pibInfo, FirmwareTypeList firmwareTypeList, string filename)
        {
            btnBrowse.Enabled = false;
            m_formCfgBrowse = formCfgBrowse;
            lblStatus.Text = "";
            m_products = products;
            // The path is joined by plain concatenation, so the report lands inside PibDirectory
            // only if that value already ends with a path separator.
            m_reportFile = m_products.PibDirectory + "PibDownload.rpt";
            m_masterPibInfo = pibInfo;
            m_masterFirmwareTypeList = firmwareTypeList;
            txtFile.Text = m_masterPibInfo.PibDownloadFile;
            m_ftpSave = m_masterPibInfo.PibDownloadFile;
            m_fileSave = "";
            btnDownload.Enabled = true;
            btnReport.Enabled = false;
            btnClose.Enabled = true;
            if (filename.Length > 0)
            {
                m_reportFile = m_products.PibDirectory + "PibOpen.rpt";
                // m_fileSave must be set before Checked changes, because rdbLocal_CheckedChanged
                // copies m_fileSave into the text box.
                m_fileSave = filename;
                rdbLocal.Checked = true;
            }
        }
        /// <summary>
        /// True once a merge in this form has applied changes to the master objects.
        /// </summary>
        public bool MergeSuccessful
        {
            get { return m_mergeSuccessful; }
        }

        /// <summary>
        /// The list parsed from the most recent PIB read, or null when none was parsed.
        /// </summary>
        public FirmwareTypeList NewFirmwareTypeList
        {
            get { return m_newFirmwareTypeList; }
        }

        /// <summary>
        /// Runs the whole confirm, read, parse and merge sequence. Every early return still passes
        /// through the finally block, which closes the report writer and re-enables the form,
        /// cursor and Close button.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            WebClient client = new WebClient();
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                DialogResult res;
                if (rdbLocal.Checked)
                    res = MessageBox.Show("Are you sure you want to open the PIB file?", "Download", MessageBoxButtons.YesNo);
                else
                {
                    // The download address comes from the master's PibDownloadFile, not from the
                    // text box.
                    if (m_masterPibInfo.PibDownloadFile == null || m_masterPibInfo.PibDownloadFile.Length == 0)
                    {
                        MessageBox.Show("Invalid FTP site");
                        return;
                    }
                    // An empty PibPath is given a default file name on the master object before
                    // the user even confirms.
                    if (m_masterPibInfo.PibPath == null || m_masterPibInfo.PibPath.Length == 0)
                        m_masterPibInfo.PibPath = "Lormerio.pibx";
                    res = MessageBox.Show("Are you sure you want to download the latest PIB file?", "Download", MessageBoxButtons.YesNo);
                }
                if (res == DialogResult.Yes)
                {
                    try
                    {
                        // A failure here leaves sw null; WriteReport then does nothing, so the run
                        // continues without a report.
                        fs = new FileStream(m_reportFile, FileMode.Create, FileAccess.Write);
                        sw = new StreamWriter(fs);
                        WriteReport(sw, DateTime.Now.ToString(), true);
                    }
                    catch
                    {
                        MessageBox.Show("Unable to create the report file");
                    }
                    Byte[] entireFile;
                    if (rdbLocal.Checked)
                    {
                        WriteReport(sw, "Reading PIB file from disk. Please be patient...", true);
                        // The whole form is disabled and the wait cursor shown while reading; the
                        // finally block undoes both.
                        Enabled = false;
                        Cursor = Cursors.WaitCursor;
                        btnClose.Enabled = false;
                        // fs no longer tracks the report stream; sw still wraps it and closes it
                        // in finally. From here fs refers to the PIB file.
                        fs = null;
                        try
                        {
                            fs = new FileStream(txtFile.Text, FileMode.Open);
                        }
                        catch (Exception ex)
                        {
                            lblStatus.Text = "Error opening PIB Data.";
                            MessageBox.Show("Error opening PIB Data:\n" + ex.Message);
                            return;
                        }
                        try
                        {
                            // The buffer is 100 bytes longer than the file and one Read fills at
                            // most the file's bytes; for a 1000-byte file the 1100-byte array ends
                            // in 100 zero bytes, and the whole array goes to the parser.
                            entireFile = new Byte[fs.Length + 100];
                            fs.Read(entireFile, 0, entireFile.Length);
                            fs.Close();
                        }
                        catch (Exception ex)
                        {
                            lblStatus.Text = "Error reading PIB Data.";
                            MessageBox.Show("Error reading PIB Data:\n" + ex.Message);
                            return;
                        }
                        WriteReport(sw, "Reading of PIB file complete.", true);
                    }
                    else
                    {
                        WriteReport(sw, "Downloading PIB file. Please be patient...", true);
                        Enabled = false;
                        Cursor = Cursors.WaitCursor;
                        btnClose.Enabled = false;
                        try
                        {
                            // Downloads the whole file into memory in one synchronous call, so the
                            // UI thread waits until it finishes.
                            entireFile = client.DownloadData(m_masterPibInfo.PibDownloadFile);
                        }
                        catch (Exception ex)
                        {
                            lblStatus.Text = "Error downloading PIB Data.";
                            MessageBox.Show("Error downloading PIB Data:\n" + ex.Message);
                            return;
                        }
                        WriteReport(sw, "Download of PIB file complete.", true);
                    }
                    MemoryStream ms = new MemoryStream(entireFile);
                    // A fresh PibInfo for the same application receives the parsed PIB-level
                    // values, so the master stays untouched until the merge.
                    PibInfo pibInfo = new PibInfo(m_masterPibInfo.App);

                    string duplicateFtIds = "";
                    try
                    {
                        // ParseXmlStream fills pibInfo and reports repeated device ids through
                        // duplicateFtIds.
                        m_newFirmwareTypeList = Products.ParseXmlStream(ms, pibInfo, ref duplicateFtIds);
                    }
                    catch (Exception ex)
                    {
                        lblStatus.Text = "Error parsing PIB Data.";
                        MessageBox.Show("Error parsing PIB Data:\n" + ex.Message);
                        return;
                    }
                    if (duplicateFtIds.Length > 0)
                    {
                        // Answering No stops before any merge, leaving the master objects
                        // unchanged.
                        res = MessageBox.Show("There were duplicates of the following device ids:\r\n" + duplicateFtIds + "\r\nThe duplicate(s) have been removed.  Would you like to continue?", "Duplicates Found", MessageBoxButtons.YesNo);
                        if (res == DialogResult.No)
                            return;
                    }

                    string modifiedFts = "";
                    string addedFts = "";
                    string deletedFts = "";
                    string movedFts = "";
                    try
                    {
                        // MergePibInternal applies changes to the master objects as it goes and
                        // fills the four strings with one entry per affected device server; true
                        // means something changed.
                        if (MergePibInternal(m_newFirmwareTypeList, pibInfo, ref modifiedFts, ref addedFts, ref deletedFts, ref movedFts))
                        {
                            string extraInfo = "";
                            string modInfo = "";
                            string addInfo = "";
                            string delInfo = "";
                            string moveInfo = "";

                            m_mergeSuccessful = true;

                            if (modifiedFts.Length > 0)
                                modInfo = "\nThe folowing device servers have been modified: ('old value' -> 'new value')\n" + modifiedFts;
                            if (addedFts.Length > 0)
                                addInfo = "\nThe folowing device servers have been added:\n" + addedFts;
                            if (deletedFts.Length > 0)
                                delInfo = "\nThe folowing device servers have been deleted:\n" + deletedFts;
                            if (movedFts.Length > 0)
                                moveInfo = "\nThe folowing device servers have moved to different device families:\n" + movedFts;
                            // The change summary goes only to the report file (writeStatus false),
                            // so the user reads it through the Report button enabled below.
                            WriteReport(sw, "There are updates.\nChanges will not take affect until the Save All button is pressed.\n" 
                                + extraInfo + modInfo + addInfo + delInfo + moveInfo, false);
                            // Download is disabled after a merge, so this form instance does not
                            // merge into the same master twice.
                            btnDownload.Enabled = false;
                            btnReport.Enabled = true;
                        }
                        else
                        {
                            // m_commentsIgnored adds a note that some comments still differ
                            // because local ones were kept.
                            string s = "The Current PIB is up-to-date.";
                            if (m_commentsIgnored)
                                s += "\n  (Except for some comments which have been left as is.)";
                            WriteReport(sw, s, false);
                            MessageBox.Show(s);
                        }
                    }
                    catch (Exception ex)
                    {
                        lblStatus.Text = "Error merging PIB Data.";
                        MessageBox.Show("Error merging PIB Data:\n" + ex.Message);
                        // The merge may already have changed the master objects part way, so the
                        // report is still offered and Download is disabled.
                        btnDownload.Enabled = false;
                        btnReport.Enabled = true;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                lblStatus.Text = "Error downloading PIB Data.";
                MessageBox.Show("Error downloading PIB Data:\n" + ex.Message);
            }
            finally
            {
                if (sw != null)
                    sw.Close();
                if (fs != null)
                    fs.Close();
                Cursor = Cursors.Default;
                Enabled = true;
                btnClose.Enabled = true;
            }
        }
        /// <summary>
        /// Writes one line to the report and, when writeStatus is set, mirrors it to the status
        /// label. With no writer nothing happens at all, the label included, so the status text
        /// stays as it was.
        /// </summary>
        private void WriteReport(StreamWriter sw, string str, bool writeStatus)
        {
            try
            {
                if (sw != null)
                {
                    if (writeStatus)
                        lblStatus.Text = str;
                    sw.WriteLine(str);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error writing to report file:\n" + ex.Message);
            }
        }
        /// <summary>
        /// Merges in three passes: PIB-level settings, then incoming firmware types matched to
        /// master ones by ID (modified or added), then master types with no incoming match
        /// (deleted). commentAction is shared across all passes and starts as Overwrite, so
        /// CheckComments prompts at the first differing comments and an "All" answer then applies
        /// to every later one.
        /// </summary>
        private bool MergePibInternal(FirmwareTypeList firmwareTypeList, PibInfo pibInfo, 
            ref string modifiedFts, ref string addedFts, ref string deletedFts, ref string movedFts)
        {
            bool changesMade = false;
            bool found;
            FirmwareType firstFt = null;
            bool changedFts = false;

            string save = "";
            bool change = true;

            CommentAction commentAction = CommentAction.Overwrite;
            m_commentsIgnored = false;
            // PibInfo
            if (!m_masterPibInfo.IsEqual(pibInfo))
            {
                // CheckComments returns the text the master should keep and may change
                // commentAction through the dialog.
                m_masterPibInfo.Comments = CheckComments(pibInfo.Comments, m_masterPibInfo.Comments, ref commentAction);
                // With Leave, the master's comments are swapped for the incoming ones only to test
                // whether anything besides the comments differs; if not, change turns false and no
                // copy happens. The swap is undone straight after.
                if (commentAction == CommentAction.Leave || commentAction == CommentAction.LeaveAll)
                {
                    save = m_masterPibInfo.Comments;
                    m_masterPibInfo.Comments = pibInfo.Comments;
                    if (m_masterPibInfo.IsEqual(pibInfo))
                        change = false;
                    m_masterPibInfo.Comments = save;
                }
                if (change)
                {
                    save = m_masterPibInfo.Comments;
                    // Copy writes the incoming values over the master, comments included; for
                    // Append the merged text saved just before is put back. PibPath and App are
                    // not copied, so the master keeps its own.
                    pibInfo.Copy(m_masterPibInfo);
                    if (commentAction == CommentAction.Append || commentAction == CommentAction.AppendAll)
                        m_masterPibInfo.Comments = save;
                    m_formCfgBrowse.pnlConfig.ForeColor = m_formCfgBrowse.m_editColor;
                    m_formCfgBrowse.ButtonUpdate(true);
                    changesMade = true;
                }
            }
            // New FirmwareTypes ( found in pib but not found in master )
            foreach (FirmwareType ft in firmwareTypeList)
            {
                found = false;
                change = true;
                // The scan does not stop at the first match, so each master entry sharing the ID
                // is compared and merged.
                foreach (FirmwareType masterFt in m_masterFirmwareTypeList)
                {
                    if (ft.ID == masterFt.ID)
                    {
                        found = true;
                        if (!masterFt.IsEqual(ft))
                        {
                            masterFt.Comments = CheckComments(ft.Comments, masterFt.Comments, ref commentAction);

                            if (commentAction == CommentAction.Leave || commentAction == CommentAction.LeaveAll)
                            {
                                save = masterFt.Comments;
                                masterFt.Comments = ft.Comments;
                                if (masterFt.IsEqual(ft))
                                    change = false;
                                masterFt.Comments = save;
                            }
                            if (change)
                            {
                                // GetModStr runs before Copy, so it sees the old master values
                                // next to the incoming ones.
                                modifiedFts = modifiedFts + String.Format(
                                    "  {0}  {1}:\n{2}",masterFt.ID,masterFt.Name , masterFt.GetModStr(ft));
                                // A category change moves the tree node before Copy, under the
                                // family of the incoming category.
                                if (ft.Category != masterFt.Category)
                                {
                                    movedFts = movedFts + String.Format(
                                        "  {0}  {1}\n",masterFt.ID,masterFt.Name);
                                    m_formCfgBrowse.DeleteDeviceNode(m_formCfgBrowse.GetTreeNode(masterFt),false);
                                    TreeNode newParentTn = m_formCfgBrowse.GetFamilyNode(ft.Category);
                                    m_formCfgBrowse.AddDeviceServer(newParentTn, masterFt, false);
                                }
                                save = masterFt.Comments;
                                // Copy goes from the incoming ft into masterFt; for Append the
                                // merged comments are restored afterwards, as in the PibInfo pass.
                                ft.Copy(masterFt);
                                if (commentAction == CommentAction.Append || commentAction == CommentAction.AppendAll)
                                    masterFt.Comments = save;
                                // Only the first modified or added type becomes the browser's
                                // current type and is selected at the end.
                                if (firstFt == null)
                                    firstFt = m_formCfgBrowse.m_curFt = masterFt;
                                m_formCfgBrowse.StartEditMode(masterFt);
                            }
                            // In either Leave path, save holds the master's kept comments at this
                            // point, and they are written into the incoming entry.
                            if (commentAction == CommentAction.Leave || commentAction == CommentAction.LeaveAll)
                                ft.Comments = save;
                        }
                    }
                }
                if (!found)
                {
                    addedFts = addedFts + String.Format(
                        "  {0}  {1}\n", ft.ID, ft.Name);
                    TreeNode tn = m_formCfgBrowse.GetFamilyNode(ft.Category);
                    // The incoming object itself is passed to AddDeviceServer; since it stays in
                    // firmwareTypeList, the deletion pass below does not treat it as missing.
                    m_formCfgBrowse.AddDeviceServer(tn, ft, true);
                    if (firstFt == null)
                        firstFt = m_formCfgBrowse.m_curFt = ft;
                }
            }
            // Deleted FirwareTypes (found in master but not found in pib)
            for (int i = 0; i < m_masterFirmwareTypeList.Count; )
            {
                // The index advances by hand because DeleteDeviceNode may remove the entry from
                // the master list, shifting the next one into slot i. With 5 entries and entry 2
                // deleted, a count of 4 keeps i at 2 for the shifted entry; an unchanged count
                // moves i to 3.
                found = false;
                foreach (FirmwareType ft in firmwareTypeList)
                {
                    if (ft.ID == m_masterFirmwareTypeList[i].ID)
                    {
                        found = true;
                    }
                }
                if (!found)
                {
                    m_formCfgBrowse.pnlConfig.ForeColor = m_formCfgBrowse.m_editColor;
                    m_formCfgBrowse.ButtonUpdate(true);
                    deletedFts = deletedFts + String.Format(
                        "  {0}  {1}\n", m_masterFirmwareTypeList[i].ID, m_masterFirmwareTypeList[i].Name);
                    changedFts = true;
                    // for backup
                    m_formCfgBrowse.BackupFirmwareTypeList();
                    TreeNode tn = m_formCfgBrowse.GetTreeNode(m_masterFirmwareTypeList[i]);
                    // sav2 records the count before deletion so the step below can tell whether
                    // the entry left the list.
                    int sav2 = m_masterFirmwareTypeList.Count;
                    // A master entry with no tree node is only reported as deleted; it stays in
                    // the master list and the loop moves on.
                    if (tn != null)
                    {
                        m_formCfgBrowse.DeleteDeviceNode(m_formCfgBrowse.GetTreeNode(m_masterFirmwareTypeList[i]), true);
                        if (sav2 == m_masterFirmwareTypeList.Count)
                            i++;
                    }
                    else
                        i++;
                }
                else
                    i++;
            }
            // Modified and added types count as changes only here, through firstFt. When there
            // were deletions but nothing to select, the browser's AfterSelect handler is called
            // directly with null sender and arguments, and the deletions still count as changes.
            if (firstFt != null)
            {
                m_formCfgBrowse.SelectTreeNode(firstFt);
                changesMade = true;
            }
            else if (changedFts)
            {
                m_formCfgBrowse.treeView1_AfterSelect(null, null);
                changesMade = true;
            }
            return changesMade;
        }
        /// <summary>
        /// Runs only when both comment texts are non-null and differ, and prompts only while the
        /// action is not an "All" choice. It returns the comment text the master should keep. For
        /// example, Append with "a" and "b" gives "a", a dated separator line, then "b". Append to no
        /// local comments gives the incoming ones.
        /// </summary>
        string CheckComments(string newComments, string curComments, ref CommentAction commentAction)
        {
            if (newComments != null && curComments != null && newComments != curComments)
            {
                if (commentAction == CommentAction.Append ||
                    commentAction == CommentAction.Leave ||
                    commentAction == CommentAction.Overwrite)
                {
                    FormCommentMerge f = new FormCommentMerge(curComments, newComments);
                    f.ShowDialog();
                    commentAction = f.Action;
                }
                if (commentAction == CommentAction.Append || commentAction == CommentAction.AppendAll)
                    curComments = curComments +
                        "\r\n\r\n ----- Comments below were appended on " + System.DateTime.Now.ToString() + " -----\r\n\r\n" +
                        newComments;
                else if (commentAction == CommentAction.Overwrite || commentAction == CommentAction.OverwriteAll)
                    curComments = newComments;
                else if (commentAction == CommentAction.Leave || commentAction == CommentAction.LeaveAll)
                    m_commentsIgnored = true;
            }
            // This also runs when the branch above was skipped. Under Overwrite or Leave a null
            // current value is returned as null, so null and "x" with the starting Overwrite
            // action gives null.
            if (curComments == null && (commentAction == CommentAction.Append || commentAction == CommentAction.AppendAll))
                curComments = newComments;
            return curComments;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opens the report written by the last run and hands the open stream to FormViewReport; a
        /// missing or locked file only produces the message box.
        /// </summary>
        private void btnReport_Click(object sender, EventArgs e)
        {
            try
            {
                FileStream fs = new FileStream(m_reportFile, FileMode.Open, FileAccess.Read);
                FormViewReport f = new FormViewReport(fs);
                f.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not open report file:\n" + ex.Message);
            }

        }
        /// <summary>
        /// Neither handler tests Checked, so each runs both when its button is selected and when it
        /// is cleared; setting txtFile.Text also fires txtFile_TextChanged, which stores the text
        /// under whichever option is checked at that moment.
        /// </summary>
        private void rdbFtp_CheckedChanged(object sender, EventArgs e)
        {
            btnBrowse.Enabled = false;
            btnDownload.Text = "DownLoad";
            txtFile.Text = m_ftpSave;
       }

        private void rdbLocal_CheckedChanged(object sender, EventArgs e)
        {
            btnBrowse.Enabled = true;
            btnDownload.Text = "Open";
            txtFile.Text = m_fileSave;
        }

        /// <summary>
        /// The chosen path goes into the box and txtFile_TextChanged saves it as m_fileSave;
        /// cancelling leaves the box as it was.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            DialogResult res = openPibFileDialog.ShowDialog();
            if (res == DialogResult.OK)
            {
                txtFile.Text = openPibFileDialog.FileName;
            }
        }

        /// <summary>
        /// Keeps each option's own text, so switching between download and local restores what was
        /// last shown for that option.
        /// </summary>
        private void txtFile_TextChanged(object sender, EventArgs e)
        {
            if (rdbLocal.Checked)
                m_fileSave = txtFile.Text;
            else
                m_ftpSave = txtFile.Text;
        }
    }
}
