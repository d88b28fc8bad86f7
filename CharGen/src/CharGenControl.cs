/*
 * Runs a character-generator test. A listening TCP socket accepts clients, and each accepted
 * socket gets a ConnectControl row that streams a fixed block of printable ASCII to it, while a
 * UDP worker on port 30718 answers one four-byte query. Accepts arrive on pool threads and reach
 * the UI thread through two pending lists guarded by a mutex: adding to m_connectionList raises
 * ccAdded, which queues the control, and each wait-worker cycle of about 100 ms moves queued
 * controls into the bottom panel. m_quit is shared by the accept callback and both workers;
 * EndListening sets it to stop them all, and StartListening must wait for the workers to finish
 * before reopening sockets.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Lormerio.CprLib;


namespace Lormerio.CprManager
{
	/// <summary>
	/// Sockets, lists and workers here live for one Listen-to-Stop session; StartListening resets
	/// them and EndListening ends them.
	/// </summary>
	public class CharGenControl : Lormerio.CprLib.TestPluginControl
	{
        #region Data
        /// <summary>
        /// Listening TCP socket, null when not listening; AcceptConn reads it once into a local
        /// because EndListening may null it meanwhile.
        /// </summary>
        private System.Net.Sockets.Socket m_server;
        /// <summary>
        /// UDP socket bound while listening; opened by StartListening and closed by the discovery
        /// worker's completion handler.
        /// </summary>
        private System.Net.Sockets.Socket m_commandProxy;
        /// <summary>
        /// Stop flag read by the accept callback, both workers and their completion handlers; it is
        /// set before sockets close so their callbacks skip work.
        /// </summary>
        private bool m_quit;
        /// <summary>
        /// Block sent on each send pass of every connection; the same array goes to every
        /// ConnectControl and is not written after the constructor fills it.
        /// </summary>
        private byte[] m_byteBuf;
        /// <summary>
        /// Live connections, touched from the accept callback, event handlers and the UI thread, so
        /// every access locks this list.
        /// </summary>
        private ConnectionList m_connectionList;
        /// <summary>
        /// Connections accepted but not yet placed in panelBottom; guarded by m_addRemoveMutex.
        /// </summary>
        private ConnectionList m_addConnectionList;
        /// <summary>
        /// Removed connections queued by ccRemoved; cleared together with the add list on each wait
        /// cycle.
        /// </summary>
        private ConnectionList m_removeConnectionList;
        /// <summary>
        /// Set when a connection is queued, so the wait worker can return before its 100 ms
        /// timeout.
        /// </summary>
        private ManualResetEvent m_connectEvent;
        /// <summary>
        /// Guards both pending lists between the list event handlers and the UI-thread completion
        /// handler.
        /// </summary>
        private Mutex m_addRemoveMutex;
        
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnListen;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtTcpPortListen;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.NumericUpDown nudSendDelay;
        private System.Windows.Forms.Label lblStatus;
        private System.ComponentModel.BackgroundWorker bgWrkr_ConnectWait;
        private System.ComponentModel.BackgroundWorker bgWrkr_CmdProxy;
        private System.Windows.Forms.Button btnHelp;
        #endregion Data

        #region Properties and Constructors and Stuff
        public CharGenControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Only the live list raises events; the two pending lists have no handlers, so queuing
            // into them does not recurse.
            m_connectionList = new ConnectionList();
            m_connectionList.ccAdded += new ConnectControlAdded(m_connectionList_ccAdded);
            m_connectionList.ccRemoved += new ConnectControlRemoved(m_connectionList_ccRemoved);
            m_addConnectionList = new ConnectionList();
            m_removeConnectionList = new ConnectionList();
            m_addRemoveMutex = new Mutex();

            const int displayWidth = 95;          //output display width
            const int minBuffSize = 3000;         //make TCP packet out of byteBuf hold at least 3000 bytes.
            // By integer division packetCount is 3000 / 95 = 31, so the buffer is 31 * 95 = 2945
            // bytes.
            int packetCount = minBuffSize / displayWidth;
            int packetSize = displayWidth * packetCount;
            m_byteBuf = new byte[packetSize] ;
            // Starts unsignalled; the wait worker resets it again at the start of each cycle.
            m_connectEvent = new ManualResetEvent(false);

            //set up packet to send each time accept called.
            for(int packetNum=0;packetNum<packetCount;packetNum++)
            {
                for(int i=0;i<displayWidth;i++)
                {
                    // Each 95-byte row holds byte values 32 to 126, the printable ASCII characters
                    // from space to tilde, in order.
                    m_byteBuf[packetNum*displayWidth + i] = (byte)(i + 32);
                }
            }

        }
        /// <summary>
        /// Runs while the caller holds the lock on m_connectionList; queues the control and wakes
        /// the wait worker.
        /// </summary>
        private void m_connectionList_ccRemoved(ConnectControl cc)
        {
            m_addRemoveMutex.WaitOne();
            m_removeConnectionList.Add(cc);
            m_addRemoveMutex.ReleaseMutex();
            m_connectEvent.Set();
        }

        /// <summary>
        /// Runs inside AcceptConn's lock, before the control is in the live list; queues it for the
        /// UI thread and wakes the wait worker.
        /// </summary>
        private void m_connectionList_ccAdded(ConnectControl cc)
        {
            m_addRemoveMutex.WaitOne();
            m_addConnectionList.Add(cc);
            m_addRemoveMutex.ReleaseMutex();
            m_connectEvent.Set();
        }
        /// <summary>
        /// Name of this plugin; also passed to FormHelp by the Help button.
        /// </summary>
        public override string ToString()
        {
            return "Char Gen";
        }

        #endregion Properties and Constructors and Stuff

        private void btnListen_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The button text holds the listen state: "Listen" means stopped, anything else
                // means running.
                if (btnListen.Text == "Listen")
                {
                    if(StartListening())
                    {
                        btnListen.Text = "Stop";
                        this.lblStatus.Text = "Listening ...";
                        txtTcpPortListen.Enabled = false;
                    }
                }
                else
                {
                    EndListening();
                }
            }
            catch (System.Exception exc)
            {
                // Any failure, such as a port already in use, stops listening again so sockets
                // opened before the failure are closed.
                MessageBox.Show("Exception occurred:\n" + exc.Message);
                EndListening();
            }
        }
        /// <summary>
        /// Returns false only when the port text is not an integer; other failures, such as a port
        /// outside 0 to 65535 or a Bind error, throw to btnListen_Click.
        /// </summary>
        private bool StartListening()
        {
            int tcpPortListen;
            try
            {
                tcpPortListen = Convert.ToInt32(txtTcpPortListen.Text);
            }
            catch
            {
                MessageBox.Show("Invalid TCP Listen Port");
                return false;
            }
            
            // The workers of the last Stop end within half a second; until then the discovery
            // worker still holds the UDP port and the wait worker cannot be started again. The
            // button is disabled meanwhile, so a click during the wait starts no second listen.
            btnListen.Enabled = false;
            while (bgWrkr_CmdProxy.IsBusy || bgWrkr_ConnectWait.IsBusy)
            {
                Application.DoEvents();
            }
            btnListen.Enabled = true;
            // Rows from the previous session are dropped, so the panel starts empty and the first
            // new row goes at Y = 0.
            this.panelBottom.Controls.Clear();
            m_connectionList.Clear();
            m_addConnectionList.Clear();
            m_removeConnectionList.Clear();
            // Starts the 100 ms cycle that moves queued connections into the panel.
            bgWrkr_ConnectWait.RunWorkerAsync();

            if (m_server != null)
            {
                m_server.Close();
                m_server = null;
            }
            m_quit = false;
            m_server = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp ); 
            IPEndPoint localEP = new IPEndPoint( IPAddress.Any, tcpPortListen );
            m_server.Bind(localEP);  // Bind socket to local end point
            // Backlog of 5 pending connections; AcceptConn takes one at a time and re-arms the
            // accept.
            m_server.Listen(5);  // Going into passive mode
            // AcceptConn runs on a pool thread when a client connects, with the listener passed as
            // state.
            m_server.BeginAccept(new AsyncCallback(AcceptConn), m_server);
            // start the command proxy socket
            m_commandProxy = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Fixed UDP port: a second instance, or a restart before the discovery worker closed
            // the old socket, fails this Bind.
            localEP = new IPEndPoint( IPAddress.Any, 30718 );
            m_commandProxy.Bind(localEP);  // Bind socket to local end point
            // The discovery worker owns m_commandProxy from here and closes it once m_quit ends
            // its loop.
            bgWrkr_CmdProxy.RunWorkerAsync();
            return true;
        }
        private void EndListening()
        {
            // Set before the listener closes, so the accept callback completed by that close skips
            // its body instead of re-arming.
            m_quit = true;
            if (m_server != null)
            {
                m_server.Close();
                m_server = null;
            }
            // The inherited Clear raises no ccRemoved; each connection just stops at the end of
            // its current send pass.
            foreach(ConnectControl cc in CopyConnections(true))
            {
                cc.AbortSend();
            }
            btnListen.Text = "Listen";
            txtTcpPortListen.Enabled = true;
            this.lblStatus.Text = "Press the Listen button to start listening.";
        }
        /// <summary>
        /// Accepts add to the list on a pool thread, so the list is copied, and cleared when asked,
        /// under its lock.
        /// </summary>
        private ConnectControl[] CopyConnections(bool clear)
        {
            lock (m_connectionList)
            {
                ConnectControl[] connections = new ConnectControl[m_connectionList.Count];
                ((ICollection)m_connectionList).CopyTo(connections, 0);
                if (clear)
                    m_connectionList.Clear();
                return connections;
            }
        }
        /// <summary>
        /// Called on a pool thread for each completed accept, and for the pending accept ended by
        /// closing the listener.
        /// </summary>
        private void AcceptConn(IAsyncResult iar)
        {
            if (!m_quit)
            {
                ConnectControl cc = null;
                Socket client = null;

                try
                {
                    // Get the socket that handles the client request.
                    Socket listener = (Socket) iar.AsyncState;
                    client = listener.EndAccept(iar);
                    // The delay is read once here; later changes reach the connection through
                    // nudSendDelay_ValueChanged.
                    cc = new ConnectControl(client, (int)nudSendDelay.Value, m_byteBuf);
					
                    // Adding raises ccAdded, which queues the control for the UI thread while this
                    // lock is held.
                    lock (m_connectionList)
                        m_connectionList.Add(cc);
                    // The handler is attached before sending starts, so a send that fails at once
                    // still removes the connection from the list.
                    cc.DisconnectEvent += new AbortConnection(cc_DisconnectEvent);
                    cc.StartSend();
                }
                catch (System.Exception exc)
                {
                    // Undoes a partial accept: drops the control from the list and stops its
                    // sender before closing the socket.
                    if (cc != null)
                    {
                        lock (m_connectionList)
                            m_connectionList.Remove(cc);
                        cc.AbortSend();
                    }
                    if (client != null)
                        client.Close();
                    MessageBox.Show("Error when accepting a connection!\n" + exc.ToString());
                }
                // Re-arm even after a failed accept, so one bad client does not stop listening.
                // Stop may have closed and cleared the listener meanwhile.
                Socket server = m_server;
                if (server != null && !m_quit)
                {
                    try
                    {
                        server.BeginAccept(new AsyncCallback(AcceptConn), server);
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Raised by EndControl; the removal raises ccRemoved, which queues the control and wakes
        /// the wait worker.
        /// </summary>
        private void cc_DisconnectEvent(ConnectControl cc)
        {
            lock (m_connectionList)
                m_connectionList.Remove(cc);
        }

        /// <summary>
        /// Pushes the new delay, the milliseconds slept between sends, to each live connection,
        /// working on a copy so the lock is not held meanwhile.
        /// </summary>
        private void nudSendDelay_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                foreach(ConnectControl cc in CopyConnections(false))
                {
                    cc.SendDelay = (int)nudSendDelay.Value;
                }
            }
            catch
            {
                MessageBox.Show("Invalid Send Delay");
            }
        }

        /// <summary>
        /// done stays false, so the loop body runs once: the worker waits up to 100 ms, less if a
        /// connection is queued, then completes.
        /// </summary>
        private void bgWrkr_ConnectWait_DoWork(object sender, DoWorkEventArgs e)
        {
            bool done = false;
            // Reset before waiting so an earlier Set does not end this wait at once; a control
            // queued just before the reset still shows on the next cycle.
            m_connectEvent.Reset();
            do
            {
                m_connectEvent.WaitOne(100, false);     
            }
            while(!m_quit && done != false);
        }

        /// <summary>
        /// Runs on the UI thread, since the worker is started from the Listen click and from this
        /// handler; it is the only place rows enter panelBottom.
        /// </summary>
        private void bgWrkr_ConnectWait_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Once stopped the cycle is not restarted, and controls still queued stay out of the
            // panel until the next start clears them.
            if (!m_quit)
            {
                m_addRemoveMutex.WaitOne();
                foreach(ConnectControl cc in m_addConnectionList)
                {
                    Point pt = cc.Location;
                    // Rows stack below every control already in the panel, hidden ended ones
                    // included, e.g. with 2 controls there a new one goes at Y = 2 * Height.
                    pt.Y = this.panelBottom.Controls.Count * cc.Height;
                    cc.Location = pt;
                    // For example, the third row makes the panel 3 * Height tall.
                    this.panelBottom.Height = (this.panelBottom.Controls.Count + 1) * cc.Height;
                    this.panelBottom.Controls.Add(cc);
                }
                // Cleared under the same mutex hold as the loop, so a control queued meanwhile
                // waits on the mutex and lands after this clear.
                m_removeConnectionList.Clear();                
                m_addConnectionList.Clear();                
                m_addRemoveMutex.ReleaseMutex();        
   
                bgWrkr_ConnectWait.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Answers discovery datagrams on the UDP port until m_quit is set.
        /// </summary>
        private void bgWrkr_CmdProxy_DoWork(object sender, DoWorkEventArgs e)
        {
	        byte[] byteBuff = new System.Byte[30];
	        // The 0.5 s poll timeout bounds how long the loop takes to notice m_quit.
	        int microseconds = 500000 ;
	        
	        // ReceiveFrom fills in the sender's address, so the reply goes back to whoever asked.
	        EndPoint epRemote = new IPEndPoint(0,0);
            if (m_commandProxy == null)
                return;
            while (!m_quit) 
	        {	
                // The second m_quit check stops a datagram that arrived after Stop from being
                // read.
                if (m_commandProxy.Poll(microseconds, SelectMode.SelectRead) && !m_quit)
                {
	                int received = m_commandProxy.ReceiveFrom(byteBuff, ref epRemote);
	                // Only a datagram of exactly the four bytes 00 00 00 F6 is answered; any other
	                // is read and ignored.
	                if (received == 4 && byteBuff[0] == 0 && byteBuff[1] == 0 && byteBuff[2] == 0 && byteBuff[3] == 0xf6)
	                {
		                // The whole 30-byte buffer is sent back, with byte 3 and bytes 8, 9 and 24
		                // to 29 set below.
		                byteBuff[3] = 0xf7;//set TCP connection permissive
		                byteBuff[8] = 90; byteBuff[9] = 90;
		                byteBuff[24] = byteBuff[25] = byteBuff[26] = 255;	//our IP
		                byteBuff[27] = byteBuff[28] = byteBuff[29] = 255;	//broadcast subnet
		                m_commandProxy.SendTo(byteBuff,epRemote);
    	            }
                }
	        }//while (!quit)
        }//DoWork

        /// <summary>
        /// Runs on the UI thread after the loop ends, freeing the UDP port for the next start.
        /// </summary>
        private void bgWrkr_CmdProxy_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            m_commandProxy.Close();
            m_commandProxy = null;
        }

        /// <summary>
        /// Shows fixed help text in a modal dialog titled from ToString.
        /// </summary>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            FormHelp fhlp = new FormHelp(this.ToString());
            fhlp.WriteString("When a connection is made to the IP address of this PC ");
            fhlp.WriteString("on the \"Listen Port\" TCP port, then characters will be sent ");
            fhlp.WriteString("on that TCP connection.\n\n");
            fhlp.WriteString("One way to use this would be to take a device and place it in outbound ");
            fhlp.WriteString("TCP connection mode.  Take its serial port and connect it via an ethernet ");
            fhlp.WriteString("null modem to the serial port of another device. Connect this other device ");
            fhlp.WriteString("to the PC via a virtual CPR port. Now start the Character Generation by pressing ");
            fhlp.WriteString("The start button. The device attempting to connect using outbound TCP connection ");
            fhlp.WriteString("will connect. Now open the virtual CPR com port via a terminal and the character ");
            fhlp.WriteString("should be displayed on the terminal.\n\n");
            fhlp.WriteString("The character generation test can connect to multiple devices simultaneously.");
            fhlp.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            // Closes the listener and lets the discovery loop end and close the UDP socket.
            if (disposing)
            {
                EndListening();
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CharGenControl));
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnListen = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtTcpPortListen = new System.Windows.Forms.TextBox();
            this.panelTop = new System.Windows.Forms.Panel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.nudSendDelay = new System.Windows.Forms.NumericUpDown();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.bgWrkr_ConnectWait = new System.ComponentModel.BackgroundWorker();
            this.bgWrkr_CmdProxy = new System.ComponentModel.BackgroundWorker();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSendDelay)).BeginInit();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnListen
            // 
            resources.ApplyResources(this.btnListen, "btnListen");
            this.btnListen.Name = "btnListen";
            this.btnListen.UseVisualStyleBackColor = true;
            this.btnListen.Click += new System.EventHandler(this.btnListen_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtTcpPortListen
            // 
            resources.ApplyResources(this.txtTcpPortListen, "txtTcpPortListen");
            this.txtTcpPortListen.Name = "txtTcpPortListen";
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.btnHelp);
            this.panelTop.Controls.Add(this.lblStatus);
            this.panelTop.Controls.Add(this.nudSendDelay);
            this.panelTop.Controls.Add(this.label4);
            this.panelTop.Controls.Add(this.txtTcpPortListen);
            this.panelTop.Controls.Add(this.label2);
            this.panelTop.Controls.Add(this.label3);
            this.panelTop.Controls.Add(this.btnListen);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // nudSendDelay
            // 
            resources.ApplyResources(this.nudSendDelay, "nudSendDelay");
            this.nudSendDelay.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudSendDelay.Name = "nudSendDelay";
            this.nudSendDelay.ValueChanged += new System.EventHandler(this.nudSendDelay_ValueChanged);
            // 
            // panelBottom
            // 
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // bgWrkr_ConnectWait
            // 
            this.bgWrkr_ConnectWait.WorkerSupportsCancellation = true;
            this.bgWrkr_ConnectWait.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_ConnectWait_DoWork);
            this.bgWrkr_ConnectWait.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkr_ConnectWait_RunWorkerCompleted);
            // 
            // bgWrkr_CmdProxy
            // 
            this.bgWrkr_CmdProxy.WorkerSupportsCancellation = true;
            this.bgWrkr_CmdProxy.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_CmdProxy_DoWork);
            this.bgWrkr_CmdProxy.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkr_CmdProxy_RunWorkerCompleted);
            // 
            // CharGenControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelTop);
            this.Name = "CharGenControl";
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSendDelay)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }//class CharGen

    /// <summary>
    /// Typed list of ConnectControl that raises ccAdded or ccRemoved before changing the inner
    /// list; the inherited Clear raises neither.
    /// </summary>
    public class ConnectionList : System.Collections.CollectionBase
    {
        public event ConnectControlAdded ccAdded;
        public event ConnectControlRemoved ccRemoved;
        /// <summary>
        /// Returns the new index; handlers run before the item is in the list.
        /// </summary>
        public int Add(ConnectControl connection)
        {
            if (ccAdded != null)
                ccAdded(connection);
            return InnerList.Add(connection);
        }
        /// <summary>
        /// ccRemoved is raised even when the control is absent, e.g. on a second Remove of the same
        /// control.
        /// </summary>
        public void Remove(ConnectControl connection)
        {
            if (ccRemoved != null)
                ccRemoved(connection);
            InnerList.Remove(connection);
        }
        public ConnectControl this[int index]
        {
            get {return (ConnectControl) InnerList[index]; }
        }
    }
    
    public delegate void ConnectControlAdded(ConnectControl cc);
    public delegate void ConnectControlRemoved(ConnectControl cc);
}//namespace Lormerio.CprManager
