using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lormerio.CprLib;

namespace Lormerio.CprManager
{
  /// <summary>
  /// A single-port test that opens and closes the port in the background, shows the modem signal
  /// lines, and counts received bytes and EOF events.
  /// </summary>
  public class OpenCloseControl : TestPluginControl
  {
    private IContainer components;
    private Button btnOpenClose;
    private Label lblPortStatus;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenCloseControl));
      this.btnOpenClose = new System.Windows.Forms.Button();
      this.lblPortStatus = new System.Windows.Forms.Label();
      this.bgWrkr_DoTest = new System.ComponentModel.BackgroundWorker();
      this.btnDTRLo1 = new System.Windows.Forms.Button();
      this.label4 = new System.Windows.Forms.Label();
      this.btnDTRHi1 = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.rbnCTSLo1 = new System.Windows.Forms.RadioButton();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.label6 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.txtRxEof = new System.Windows.Forms.TextBox();
      this.txtRxData = new System.Windows.Forms.TextBox();
      this.btnRTSLo1 = new System.Windows.Forms.Button();
      this.rbnDTRLo1 = new System.Windows.Forms.RadioButton();
      this.btnRTSHi1 = new System.Windows.Forms.Button();
      this.rbnRTSLo1 = new System.Windows.Forms.RadioButton();
      this.rbnDSRLo1 = new System.Windows.Forms.RadioButton();
      this.rbnDCDLo1 = new System.Windows.Forms.RadioButton();
      this.rbnDTRHi1 = new System.Windows.Forms.RadioButton();
      this.rbnRTSHi1 = new System.Windows.Forms.RadioButton();
      this.rbnDSRHi1 = new System.Windows.Forms.RadioButton();
      this.rbnCTSHi1 = new System.Windows.Forms.RadioButton();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.rbnDCDHi1 = new System.Windows.Forms.RadioButton();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.btnHelp = new System.Windows.Forms.Button();
      this.label7 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.lblNetworkStatus = new System.Windows.Forms.Label();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnOpenClose
      // 
      resources.ApplyResources(this.btnOpenClose, "btnOpenClose");
      this.btnOpenClose.Name = "btnOpenClose";
      this.btnOpenClose.UseVisualStyleBackColor = true;
      this.btnOpenClose.Click += new System.EventHandler(this.btnOpenClose_Click);
      // 
      // lblPortStatus
      // 
      resources.ApplyResources(this.lblPortStatus, "lblPortStatus");
      this.lblPortStatus.Name = "lblPortStatus";
      // 
      // bgWrkr_DoTest
      // 
      this.bgWrkr_DoTest.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkr_DoTest_DoWork);
      this.bgWrkr_DoTest.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkr_DoTest_RunWorkerCompleted);
      // 
      // btnDTRLo1
      // 
      resources.ApplyResources(this.btnDTRLo1, "btnDTRLo1");
      this.btnDTRLo1.Name = "btnDTRLo1";
      this.btnDTRLo1.Click += new System.EventHandler(this.btnDTRLo_Click);
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // btnDTRHi1
      // 
      resources.ApplyResources(this.btnDTRHi1, "btnDTRHi1");
      this.btnDTRHi1.Name = "btnDTRHi1";
      this.btnDTRHi1.Click += new System.EventHandler(this.btnDTRHi_Click);
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // rbnCTSLo1
      // 
      this.rbnCTSLo1.AutoCheck = false;
      resources.ApplyResources(this.rbnCTSLo1, "rbnCTSLo1");
      this.rbnCTSLo1.Name = "rbnCTSLo1";
      this.rbnCTSLo1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.label6);
      this.groupBox1.Controls.Add(this.label5);
      this.groupBox1.Controls.Add(this.txtRxEof);
      this.groupBox1.Controls.Add(this.txtRxData);
      this.groupBox1.Controls.Add(this.btnDTRLo1);
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this.btnDTRHi1);
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Controls.Add(this.btnRTSLo1);
      this.groupBox1.Controls.Add(this.rbnDTRLo1);
      this.groupBox1.Controls.Add(this.btnRTSHi1);
      this.groupBox1.Controls.Add(this.rbnRTSLo1);
      this.groupBox1.Controls.Add(this.rbnDSRLo1);
      this.groupBox1.Controls.Add(this.rbnCTSLo1);
      this.groupBox1.Controls.Add(this.rbnDCDLo1);
      this.groupBox1.Controls.Add(this.rbnDTRHi1);
      this.groupBox1.Controls.Add(this.rbnRTSHi1);
      this.groupBox1.Controls.Add(this.rbnDSRHi1);
      this.groupBox1.Controls.Add(this.rbnCTSHi1);
      this.groupBox1.Controls.Add(this.label2);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.rbnDCDHi1);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.Name = "label6";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // txtRxEof
      // 
      resources.ApplyResources(this.txtRxEof, "txtRxEof");
      this.txtRxEof.Name = "txtRxEof";
      // 
      // txtRxData
      // 
      resources.ApplyResources(this.txtRxData, "txtRxData");
      this.txtRxData.Name = "txtRxData";
      // 
      // btnRTSLo1
      // 
      resources.ApplyResources(this.btnRTSLo1, "btnRTSLo1");
      this.btnRTSLo1.Name = "btnRTSLo1";
      this.btnRTSLo1.Click += new System.EventHandler(this.btnRTSLo_Click);
      // 
      // rbnDTRLo1
      // 
      this.rbnDTRLo1.AutoCheck = false;
      resources.ApplyResources(this.rbnDTRLo1, "rbnDTRLo1");
      this.rbnDTRLo1.Name = "rbnDTRLo1";
      this.rbnDTRLo1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // btnRTSHi1
      // 
      resources.ApplyResources(this.btnRTSHi1, "btnRTSHi1");
      this.btnRTSHi1.Name = "btnRTSHi1";
      this.btnRTSHi1.Click += new System.EventHandler(this.btnRTSHi_Click);
      // 
      // rbnRTSLo1
      // 
      this.rbnRTSLo1.AutoCheck = false;
      resources.ApplyResources(this.rbnRTSLo1, "rbnRTSLo1");
      this.rbnRTSLo1.Name = "rbnRTSLo1";
      this.rbnRTSLo1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // rbnDSRLo1
      // 
      this.rbnDSRLo1.AutoCheck = false;
      resources.ApplyResources(this.rbnDSRLo1, "rbnDSRLo1");
      this.rbnDSRLo1.Name = "rbnDSRLo1";
      this.rbnDSRLo1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // rbnDCDLo1
      // 
      this.rbnDCDLo1.AutoCheck = false;
      resources.ApplyResources(this.rbnDCDLo1, "rbnDCDLo1");
      this.rbnDCDLo1.Name = "rbnDCDLo1";
      this.rbnDCDLo1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // rbnDTRHi1
      // 
      this.rbnDTRHi1.AutoCheck = false;
      resources.ApplyResources(this.rbnDTRHi1, "rbnDTRHi1");
      this.rbnDTRHi1.Name = "rbnDTRHi1";
      this.rbnDTRHi1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // rbnRTSHi1
      // 
      this.rbnRTSHi1.AutoCheck = false;
      resources.ApplyResources(this.rbnRTSHi1, "rbnRTSHi1");
      this.rbnRTSHi1.Name = "rbnRTSHi1";
      this.rbnRTSHi1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // rbnDSRHi1
      // 
      this.rbnDSRHi1.AutoCheck = false;
      resources.ApplyResources(this.rbnDSRHi1, "rbnDSRHi1");
      this.rbnDSRHi1.Name = "rbnDSRHi1";
      this.rbnDSRHi1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // rbnCTSHi1
      // 
      this.rbnCTSHi1.AutoCheck = false;
      resources.ApplyResources(this.rbnCTSHi1, "rbnCTSHi1");
      this.rbnCTSHi1.Name = "rbnCTSHi1";
      this.rbnCTSHi1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // rbnDCDHi1
      // 
      this.rbnDCDHi1.AutoCheck = false;
      resources.ApplyResources(this.rbnDCDHi1, "rbnDCDHi1");
      this.rbnDCDHi1.Name = "rbnDCDHi1";
      this.rbnDCDHi1.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // timer1
      // 
      this.timer1.Interval = 200;
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // btnHelp
      // 
      resources.ApplyResources(this.btnHelp, "btnHelp");
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // label7
      // 
      resources.ApplyResources(this.label7, "label7");
      this.label7.Name = "label7";
      // 
      // label8
      // 
      resources.ApplyResources(this.label8, "label8");
      this.label8.Name = "label8";
      // 
      // lblNetworkStatus
      // 
      resources.ApplyResources(this.lblNetworkStatus, "lblNetworkStatus");
      this.lblNetworkStatus.Name = "lblNetworkStatus";
      // 
      // OpenCloseControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblNetworkStatus);
      this.Controls.Add(this.label8);
      this.Controls.Add(this.label7);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.btnOpenClose);
      this.Controls.Add(this.lblPortStatus);
      this.Name = "OpenCloseControl";
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    /// <summary>
    /// A scratch buffer reused by every read. Only the byte counts are kept; the data itself is
    /// dropped.
    /// </summary>
    private byte[] recData = new byte[4096];

    public OpenCloseControl()
    {
      InitializeComponent();
      m_curComPort    = null;
      this.m_serialPort = null;
    }

    /// <summary>
    /// Determines whether or not this plug-in/test only works with a single com port at a time
    /// </summary>
    public override bool IsForSingleComPort { get { return true; } }

    /// <summary>
    /// Name of this plugin test as it is displayed in the tree view
    /// </summary>
    /// <returns>plug-in name</returns>
    public override String ToString()
    {
      return "Open/Close";
    }

    public override void SendData(ComPort comPort)
    {
      base.SendData(comPort);
      UpdateTestText(m_curComPort);
    }

    public override void StatusChange ()
    {
      base.StatusChange ();

      if (m_curComPort != null)
      {
        Refresh();

        if (LocalTestIsRunning)
        {
          // The button text is the local record of the open state, so "Close" with a closed port
          // means the port closed elsewhere.
          if ((m_curComPort.ComStatus == CprPortStatusEnum.Closed) &&
            (btnOpenClose.Text == "Close"))
          {
            // May have been closed by someone else, so close on this end.
            btnOpenClose_Click(null, null);
          }

          Status_ComAndNetwork();
        }

        lblPortStatus.Text = m_curComPort.ComStatusString;
        lblNetworkStatus.Text = ClsGlobal.FormatNetworkStatusString(m_curComPort);
      }
    }


    #region SerialPort Event Methods

    /// <summary>
    /// Called by the serial port on its own thread and by the timer with null arguments. Any
    /// exception, such as no port yet or a closed port, leaves the indicators as they were. Each
    /// Hi/Lo pair is always set opposite.
    /// </summary>
    private void SerialPortControl_PinChanged(object sender, System.IO.Ports.SerialPinChangedEventArgs e)
    {
      try
      {
        this.rbnDCDHi1.Checked = this.m_serialPort.CDHolding;
        this.rbnDCDLo1.Checked = !this.m_serialPort.CDHolding;
        this.rbnCTSHi1.Checked = this.m_serialPort.CtsHolding;
        this.rbnCTSLo1.Checked = !this.m_serialPort.CtsHolding;
        this.rbnDSRHi1.Checked = this.m_serialPort.DsrHolding;
        this.rbnDSRLo1.Checked = !this.m_serialPort.DsrHolding;
        this.rbnRTSHi1.Checked = this.m_serialPort.RtsEnable;
        this.rbnRTSLo1.Checked = !this.m_serialPort.RtsEnable;
        this.rbnDTRHi1.Checked = this.m_serialPort.DtrEnable;
        this.rbnDTRLo1.Checked = !this.m_serialPort.DtrEnable;
      }
      catch
      {
      }
    }

    private void SerialPortControl_ErrorReceived(object sender, System.IO.Ports.SerialErrorReceivedEventArgs e)
    {
      // Call inherited test's Status method.
      Status("SerialPort1 Error: " + e.EventType.ToString());
    }

    /// <summary>
    /// The button text decides the action: "Open" opens, anything else closes. StatusChange also
    /// calls this with null arguments.
    /// </summary>
    private void btnOpenClose_Click(object sender, EventArgs e)
    {
      if (m_curComPort == null)
      {
        MessageBox.Show("No Com Port assigned to test");
        return;
      }

      if (btnOpenClose.Text == "Open")
      {
        // Start test, setting plugin TestIsRunning to TRUE.
        if (StartTest() == true)
        {
          timer1.Enabled = true;
          lblPortStatus.Text = String.Format("Attempting to Open Com Port {0}... Please Wait.", m_curComPort.PortNumber);
          Status(lblPortStatus.Text);
          // Cleared so that DataReceived counts again after an earlier close.
          m_quit = false;

          // DoWork unpacks this array as port first, then action, so the two must stay in this
          // order.
          bgWrkr_DoTest.RunWorkerAsync(new object[] { m_curComPort, "Open" });
        }
      }
      else
      {
        // A close still running keeps the worker busy; the click then waits for it.
        if (bgWrkr_DoTest.IsBusy)
          return;
        // Polling stops before the close starts, and m_quit then makes the receive loop stop at
        // its next pass.
        timer1.Enabled = false;
        TestComplete();
        lblPortStatus.Text = String.Format("Attempting to Close Com Port... Please Wait.");
        Status(lblPortStatus.Text);
        m_quit = true;

        bgWrkr_DoTest.RunWorkerAsync(new object [] { m_curComPort, "Close" });
      }
    }
    #endregion

    #region Test Plugin Private Methods

    /// <summary>
    /// While the port is open, every call resets both counters and raises RTS and DTR. Otherwise
    /// the signal buttons are disabled and both indicators of each pair are cleared, so neither
    /// state shows.
    /// </summary>
    private void UpdateTestText(ComPort comPort)
    {
      if (comPort != null)
      {
        lblPortStatus.Text = comPort.ComStatusString;
        lblNetworkStatus.Text = ClsGlobal.FormatNetworkStatusString(comPort);

        if (comPort.PortStatus.comStatus == CprPortStatusEnum.Open)
        {
          btnOpenClose.Text = "Close";

          try
          {
            m_curComPort.RxData = 0;
            m_curComPort.RxEof = 0;
            this.m_serialPort = m_curComPort.SerialPortControl;
            // Reads wait at most 1000 ms for data.
            this.m_serialPort.ReadTimeout = 1000;
            // Each update hooks the handlers again, so any earlier hooks are taken off first.
            this.m_serialPort.ErrorReceived -= new System.IO.Ports.SerialErrorReceivedEventHandler(this.SerialPortControl_ErrorReceived);
            this.m_serialPort.PinChanged -= new System.IO.Ports.SerialPinChangedEventHandler(this.SerialPortControl_PinChanged);
            this.m_serialPort.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(m_serialPort_DataReceived);
            this.m_serialPort.ErrorReceived += new System.IO.Ports.SerialErrorReceivedEventHandler(this.SerialPortControl_ErrorReceived);
            this.m_serialPort.PinChanged += new System.IO.Ports.SerialPinChangedEventHandler(this.SerialPortControl_PinChanged);
            this.m_serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(m_serialPort_DataReceived);
            this.m_serialPort.RtsEnable = true;
            this.m_serialPort.DtrEnable = true;
          }
          catch
          {
          }
          btnDTRHi1.Enabled = true;
          btnDTRLo1.Enabled = true;
          btnRTSHi1.Enabled = true;
          btnRTSLo1.Enabled = true;

        }
        else
        {
          btnOpenClose.Text = "Open";
          btnDTRHi1.Enabled = false;
          btnDTRLo1.Enabled = false;
          btnRTSHi1.Enabled = false;
          btnRTSLo1.Enabled = false;
          rbnDCDHi1.Checked = false;
          rbnDCDLo1.Checked = false;
          rbnCTSHi1.Checked = false;
          rbnCTSLo1.Checked = false;
          rbnDSRHi1.Checked = false;
          rbnDSRLo1.Checked = false;
          rbnRTSHi1.Checked = false;
          rbnRTSLo1.Checked = false;
          rbnDTRHi1.Checked = false;
          rbnDTRLo1.Checked = false;
        }

        txtRxData.Text    = m_curComPort.RxData.ToString();
        txtRxEof.Text     = m_curComPort.RxEof.ToString();
      }
    }
    #endregion

    /// <summary>
    /// Drains the port until Read returns 0 and keeps only the counts. m_quit is checked on each
    /// pass so that a close stops the draining.
    /// </summary>
    private void m_serialPort_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
    {
        if (e.EventType == System.IO.Ports.SerialData.Chars)
        {
            int nBytes;

            nBytes = m_curComPort.Read(recData, 0, recData.Length);

            while (nBytes != 0)
            {
                if (m_quit) return;

                // A ulong keeps the byte count from wrapping on long runs.
                m_curComPort.RxData += (ulong)nBytes;
                // The serial events run on a worker thread, so the text is set on the UI thread.
                string rxData = m_curComPort.RxData.ToString();
                // The count is copied into a local first so the queued update shows the value from
                // this pass, not a later one.
                BeginInvoke((MethodInvoker)delegate { txtRxData.Text = rxData; });

                nBytes = m_curComPort.Read(recData, 0, recData.Length);
            }
        }
        else if (e.EventType == System.IO.Ports.SerialData.Eof)
        {
            m_curComPort.RxEof++;
            string rxEof = m_curComPort.RxEof.ToString();
            BeginInvoke((MethodInvoker)delegate { txtRxEof.Text = rxEof; });
        }
    }


    #region BackgroundWorker Events
    /// <summary>
    /// Opens or closes the com port in the background while the GUI stays responsive
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bgWrkr_DoTest_DoWork(object sender, DoWorkEventArgs e)
    {
      // Exceptions are swallowed, so the completion handler judges the outcome by IsOpen and not
      // by an error. Result is null only if the argument could not be unpacked.
      ComPort  comPort = null;

      try
      {
        object [] parms = e.Argument as object [];

        comPort  = (ComPort) parms[0];            
        String openOrClose = (String) parms[1];
          
        if (openOrClose == "Open")
        {
          comPort.Open();
        }
        else
        {
          comPort.Close();
        }
      }
      catch 
      {}

      e.Result = comPort;
    }

    /// <summary>
    /// Finishes the open or close started on the Background worker thread.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bgWrkr_DoTest_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      ComPort comPort = e.Result as ComPort;

      // Ends the test after a close, or after an open that left the port closed.
      if ((comPort != null) && (comPort.IsOpen == false))
      {
        TestComplete();
      }

      Status_ComAndNetwork();

      UpdateTestText(m_curComPort);
    }
    #endregion


    private void Status_ComAndNetwork()
    {
      // Print to message box the status of COM port and NETWORK.
      if (m_curComPort != null)
      {
        Status (String.Format("Status of Com Port {0} is {1} and {2}", 
          m_curComPort.PortNumber, m_curComPort.ComStatusString, ClsGlobal.FormatNetworkStatusString(m_curComPort)));
      }
    }	


    /// <summary>
    /// The four signal buttons are enabled only while the port is open.
    /// </summary>
    private void btnRTSHi_Click (object sender, EventArgs e)
    {
      m_serialPort.RtsEnable = true;
    }

    private void btnRTSLo_Click (object sender, EventArgs e)
    {
      m_serialPort.RtsEnable = false;
    }

    private void btnDTRHi_Click (object sender, EventArgs e)
    {
      m_serialPort.DtrEnable = true;
    }

    private void btnDTRLo_Click (object sender, EventArgs e)
    {
      m_serialPort.DtrEnable = false;
    }

    /// <summary>
    /// Runs every 200 ms. PinChanged does not fire for RTS and DTR, which are set from here, so
    /// polling keeps those indicators current.
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e)
    {
      SerialPortControl_PinChanged (null, null);
    }

    /// <summary>
    /// Repaints the control when a read-only signal indicator changes.
    /// </summary>
    private void CheckedChanged(object sender, EventArgs e)
    {
      // The indicators have AutoCheck off, so only code changes them. Each change repaints at
      // once.
      this.Refresh();
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
      FormHelp form = new FormHelp(this.ToString());
      form.WriteString ("This test will verify if the port is capable of being opened.  ");
      form.WriteString ("The received data and received EOF counts can be viewed.  ");
      form.WriteString ("Also, if the port is opened with RFC2217 (TruPort) enabled ");
      form.WriteString ("then RTS and DTR signals can be raised or lowered.");
      form.ShowDialog();
    } // btnHelp_Click

    private System.ComponentModel.BackgroundWorker bgWrkr_DoTest;
    private Button btnDTRLo1;
    private Label label4;
    private Button btnDTRHi1;
    private Label label3;
    private RadioButton rbnCTSLo1;
    private GroupBox groupBox1;
    private Button btnRTSLo1;
    private RadioButton rbnDTRLo1;
    private Button btnRTSHi1;
    private RadioButton rbnRTSLo1;
    private RadioButton rbnDSRLo1;
    private RadioButton rbnDCDLo1;
    private RadioButton rbnDTRHi1;
    private RadioButton rbnRTSHi1;
    private RadioButton rbnDSRHi1;
    private RadioButton rbnCTSHi1;
    private Label label2;
    private Label label1;
    public RadioButton rbnDCDHi1;
    private Timer timer1;
    private Label label6;
    private Label label5;
    private TextBox txtRxEof;
    private TextBox txtRxData;
    private Button btnHelp;
    private Label label7;
    private Label label8;
    private Label lblNetworkStatus;
    #region Private Instance Fields
    private System.IO.Ports.SerialPort m_serialPort;
    /// <summary>
    /// Set on close and cleared on open. It is read by DataReceived on the serial port's thread.
    /// </summary>
    private bool                       m_quit = false;
    #endregion
  } // class OpenCloseControl
} // namespace Lormerio.CprManager
