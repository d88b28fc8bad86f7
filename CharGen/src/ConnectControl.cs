/*
 * Shows one accepted TCP client and streams the shared character block to it in a loop of
 * BackgroundWorker passes: each pass waits while paused, sleeps the send delay except on the first
 * pass, and sends the whole buffer once. The completion handler either counts the bytes and starts
 * the next pass, or, when m_quit is set or the send failed, closes the socket and calls
 * EndControl. EndControl raises DisconnectEvent to the owner and hides the row; Disconnect and
 * AbortSend both work by setting m_quit, which takes effect when the current pass completes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;


namespace Lormerio.CprManager
{
    public delegate void AbortConnection(ConnectControl cc);

	public class ConnectControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Raised at most once, by EndControl; the owner removes the control from its live list in
        /// the handler.
        /// </summary>
        public event AbortConnection DisconnectEvent;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtConnected;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtDataSent;
        private System.Windows.Forms.Button btnDisconnect;
        private System.Net.Sockets.Socket m_client;
        /// <summary>
        /// Milliseconds slept before each send after the first; 0 or less sends back to back.
        /// </summary>
        private int m_sendDelay;
        private bool m_quit;
        private bool m_pause;
        /// <summary>
        /// True until the first pass, so the first block goes out without a delay.
        /// </summary>
        private bool m_firstTime;
        private ulong m_totalDataSent;
        private byte[] m_byteBuf;
        private System.ComponentModel.BackgroundWorker bgWrkr_Send;
        private System.Windows.Forms.Button btnPause;

        #region Properties and Constructors and Stuff
        public ConnectControl(Socket client, int sendDelay, byte[] byteBuf)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The remote address is captured as text at construction and shown in the row.
            txtConnected.Text = client.RemoteEndPoint.ToString();
            txtDataSent.ResetText();
            m_quit = false;
            m_firstTime = true;
            m_client = client;
            m_sendDelay = sendDelay;
            m_byteBuf = byteBuf;
            m_totalDataSent = 0;
            m_pause = false;
        }
        public override string ToString()
        {
            if (m_client != null)
                return m_client.RemoteEndPoint.ToString();
            return "No Client Available.";
        }


        public string Connected
        {
            get
            {
                return txtConnected.Text;
            }
        }
        public ulong DataSent
        {
            get
            {
                // Read as a ulong, as the text box counts.
                try{ return Convert.ToUInt64(txtDataSent.Text);}
                catch{ return 0;}
            }
        }
        public int SendDelay
        {
            get
            {
                return m_sendDelay;
            }
            set
            {
                // Takes effect on the next pass; a sleep already running is not shortened.
                m_sendDelay = value;
            }
        }
        
        #endregion Properties and Constructors and Stuff

        /// <summary>
        /// Starts the first pass; later passes are started from bgWrkr_Send_RunWorkerCompleted.
        /// </summary>
        public bool StartSend()
        {
            bgWrkr_Send.RunWorkerAsync();
            return true;
        }
        public void AbortSend()
        {
            // Only sets the flag; the socket closes when the current pass completes, which can
            // take up to SendDelay plus one send.
            m_quit = true;
        }

        #region Events
        private void btnDisconnect_Click(object sender, System.EventArgs e)
        {
            // The row is hidden and the owner told at once, while the socket closes when the
            // running pass completes.
            m_quit = true;
            EndControl();
        }
        private void EndControl()
        {
            // The event is raised once: a Disconnect press and the send job that ends after it
            // both come here.
            if (DisconnectEvent != null)
                DisconnectEvent(this);
            DisconnectEvent = null;
            Visible = false;
        }

        private void bgWrkr_Send_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            bool status = true;
            bool exception = false;
            string exceptionMsg = "";

            try
            {
                // A paused pass polls every 100 ms and sends nothing until resumed or aborted.
                while (m_pause && !m_quit)
                    Thread.Sleep(100);

                if (m_sendDelay > 0)
                {
                    if (!m_firstTime)
                        Thread.Sleep(m_sendDelay);
                    else
                        m_firstTime = false;
                }
                if (m_client.Connected)
                {
                    m_client.Send(m_byteBuf);
                }
                else
                {
                    // A socket no longer connected ends the loop as a failure without sending.
                    status = false;
                }
            }
            catch (SocketException)
            {
                //probably closed by caller
                status = false;
            }
            catch (System.Exception exc)
            {
                status = false; exception = true; exceptionMsg = exc.Message;
            }
            // Result array: [0] success, [1] whether a non-socket exception occurred, [2] its
            // message.
            e.Result = new object[]{status, exception, exceptionMsg};
        }

        private void bgWrkr_Send_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Any exception in this handler is swallowed, and the loop then stops because the
            // worker is not restarted.
            try
            {
                object[] results = (object[])e.Result;
                bool status = (bool)results[0];
                bool exception = (bool)results[1];

                if (m_quit || !status)
                {
                    if (m_client != null)
                    {
                        m_client.Close();
                        m_client = null;
                    }
                    // A socket error or lost connection renames the button to Remove; a non-socket
                    // exception also shows its message.
                    if (!status)
                        btnDisconnect.Text = "Remove";
                    if (exception)
                        MessageBox.Show((string)results[2], "Char Gen");
                    EndControl();
                }
                else
                {
                    m_firstTime = false;
                    // Each successful pass adds the full buffer length, e.g. 2945 bytes with
                    // CharGenControl's buffer.
                    m_totalDataSent += (ulong)m_byteBuf.Length;
                    txtDataSent.Text = m_totalDataSent.ToString();
                    bgWrkr_Send.RunWorkerAsync();
                }
            }
            catch{}
        }
        #endregion Events

        /// <summary>
        /// The pause state lives in the button text; the worker checks m_pause at the start of each
        /// pass.
        /// </summary>
        private void btnPause_Click(object sender, System.EventArgs e)
        {
            if (btnPause.Text == "Pause")
            {
                btnPause.Text = "Continue";
                m_pause = true;
                return;
            }
            btnPause.Text = "Pause";  
            m_pause = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectControl));
            this.label1 = new System.Windows.Forms.Label();
            this.txtConnected = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtDataSent = new System.Windows.Forms.TextBox();
            this.btnDisconnect = new System.Windows.Forms.Button();
            this.bgWrkr_Send = new System.ComponentModel.BackgroundWorker();
            this.btnPause = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtConnected
            // 
            resources.ApplyResources(this.txtConnected, "txtConnected");
            this.txtConnected.Name = "txtConnected";
            this.txtConnected.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtDataSent
            // 
            resources.ApplyResources(this.txtDataSent, "txtDataSent");
            this.txtDataSent.Name = "txtDataSent";
            this.txtDataSent.ReadOnly = true;
            // 
            // btnDisconnect
            // 
            resources.ApplyResources(this.btnDisconnect, "btnDisconnect");
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.UseVisualStyleBackColor = true;
            this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
            // 
            // bgWrkr_Send
            // 
            this.bgWrkr_Send.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_Send_DoWork);
            this.bgWrkr_Send.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkr_Send_RunWorkerCompleted);
            // 
            // btnPause
            // 
            resources.ApplyResources(this.btnPause, "btnPause");
            this.btnPause.Name = "btnPause";
            this.btnPause.UseVisualStyleBackColor = true;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // ConnectControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.btnDisconnect);
            this.Controls.Add(this.txtDataSent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtConnected);
            this.Controls.Add(this.label1);
            this.Name = "ConnectControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
	}
}
