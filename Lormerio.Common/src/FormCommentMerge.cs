/*
 * Shows a device type's local and new comments in read-only boxes above one button for each
 * CommentAction. Each button's Tag carries its action; a click stores it and closes the dialog
 * with OK, after which the caller reads the choice from Action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lormerio.Common
{
    /// <summary>
    /// Asks how a device type's comments merge when the new catalogue's differ from the local ones.
    /// </summary>
    public class FormCommentMerge : Form
    {
        /// <summary>
        /// Leave is the answer when the dialog closes without a button press, for example from the
        /// title bar.
        /// </summary>
        private CommentAction m_action = CommentAction.Leave;

        public FormCommentMerge(string currentComments, string newComments)
        {
            Text = "Merge Comments";
            ClientSize = new Size(560, 330);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AddComments("Current comments:", currentComments, 8);
            AddComments("New comments:", newComments, 138);
            int x = 8;
            // One button per enum value in declaration order, 91 pixels apart: the six values
            // start at x 8, 99, 190, 281, 372 and 463, and the last ends at 548, inside the
            // 560-pixel client area.
            foreach (CommentAction action in Enum.GetValues(typeof(CommentAction)))
            {
                Button btn = new Button();
                btn.Text = action.ToString();
                btn.Name = "btn" + action;
                btn.Tag = action;
                btn.SetBounds(x, 290, 85, 28);
                btn.Click += new EventHandler(btnAction_Click);
                Controls.Add(btn);
                x += 91;
            }
        }

        public CommentAction Action
        {
            get { return m_action; }
        }

        private void AddComments(string title, string comments, int top)
        {
            Label lbl = new Label();
            lbl.Text = title;
            lbl.SetBounds(8, top, 540, 18);
            TextBox txt = new TextBox();
            txt.Multiline = true;
            txt.ReadOnly = true;
            txt.ScrollBars = ScrollBars.Vertical;
            txt.Text = comments;
            txt.SetBounds(8, top + 20, 544, 100);
            Controls.Add(lbl);
            Controls.Add(txt);
        }

        private void btnAction_Click(object sender, EventArgs e)
        {
            m_action = (CommentAction)((Button)sender).Tag;
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }
    }
}
