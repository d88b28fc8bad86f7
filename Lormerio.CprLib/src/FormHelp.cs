/*
 * Shows a read-only help window for a named test. The constructor titles the window and writes an
 * intro line, and callers add instructions with WriteString. If nothing was written before the
 * form loads, a placeholder line is appended instead.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace Lormerio.CprLib
{
	public class FormHelp : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private bool m_underConstruction;

		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormHelp));
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.btnDone = new System.Windows.Forms.Button();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.pnlBottom.SuspendLayout();
			this.pnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBottom
			// 
			this.pnlBottom.Controls.Add(this.btnDone);
			resources.ApplyResources(this.pnlBottom, "pnlBottom");
			this.pnlBottom.Name = "pnlBottom";
			// 
			// btnDone
			// 
			resources.ApplyResources(this.btnDone, "btnDone");
			this.btnDone.Name = "btnDone";
			this.btnDone.UseVisualStyleBackColor = true;
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// pnlTop
			// 
			this.pnlTop.Controls.Add(this.richTextBox1);
			resources.ApplyResources(this.pnlTop, "pnlTop");
			this.pnlTop.Name = "pnlTop";
			// 
			// richTextBox1
			// 
			resources.ApplyResources(this.richTextBox1, "richTextBox1");
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			// 
			// FormHelp
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pnlTop);
			this.Controls.Add(this.pnlBottom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.KeyPreview = true;
			this.Name = "FormHelp";
			this.Load += new System.EventHandler(this.FormHelp_Load);
			this.SizeChanged += new System.EventHandler(this.FormHelp_SizeChanged);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormHelp_KeyPress);
			this.pnlBottom.ResumeLayout(false);
			this.pnlTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public FormHelp(string testName)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Cleared by WriteString and checked in FormHelp_Load, so WriteString must be called
			// before the form is shown to suppress the placeholder.
			m_underConstruction = true;

			//
			// Clear the text box
			//
			richTextBox1.Clear();

			if(testName != null)
			{
				string title = testName + " Test Help";
				richTextBox1.AppendText(string.Format("The {0} test needs to be setup in the following configuration:\n\n", testName));
				this.Text = title;
			}
		}

		public void WriteString(string str)
		{
			m_underConstruction = false;
			richTextBox1.AppendText(str);
		}

		private void FormHelp_SizeChanged(object sender, System.EventArgs e)
		{
			// Recentres the Done button horizontally whenever the form is resized.
			btnDone.Left = this.Width / 2 - btnDone.Width/2;
		}

		private void btnDone_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void FormHelp_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// 27 is the Escape character; KeyPreview lets the form see it even while the text box
			// has focus.
			if(e.KeyChar == (char)27)
			{
				Close();
			}
		}

		private void FormHelp_Load(object sender, System.EventArgs e)
		{
			if(m_underConstruction)
			{
				richTextBox1.AppendText("  Under Construction!\n");
			}
 		}	
	}
}
