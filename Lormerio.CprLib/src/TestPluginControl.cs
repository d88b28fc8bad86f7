using System;
using System.Windows.Forms;

namespace Lormerio.CprLib
{
    public class TestPluginControl : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestPluginControl));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TestPluginControl";
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Event that a plugin raises when starting a test.
        /// </summary>
        public event PluginStartTestHandler StartTestEvent;

        /// <summary>
        /// Event that a plugin raises to send test status.
        /// </summary>
        public event PluginStatusHandler StatusEvent;

        /// <summary>
        /// Event that a plugin raises when test is complete.
        /// </summary>
        public event PluginTestCompleteHandler TestCompleteEvent;

        /// <summary>
        /// Flag indicating the plugin only supports test on a single COM port.
        /// </summary>
        private bool m_isForSingleComPort;

        /// <summary>
        /// The COM Port to locally test, null if consolidated test.
        /// </summary>
        protected ComPort m_curComPort;

        /// <summary>
        /// The COM Ports that are being consolidate tested.
        /// </summary>
        protected ComPortList m_curComPortList;

        /// <summary>
        /// Flag indicating tests are currently being locally run.
        /// </summary>
        protected bool m_localTestIsRunning;

        /// <summary>
        /// Creates the plugin control.
        /// </summary>
        public TestPluginControl()
        {
            InitializeComponent();
            m_isForSingleComPort = false;
            m_curComPort = null;
            m_curComPortList = null;
            m_localTestIsRunning = false;
        }

        /// <summary>
        /// Flag indicating plugin tests start only on single COM ports.
        /// </summary>
        public virtual bool IsForSingleComPort
        {
            get { return m_isForSingleComPort; }
        }

        /// <summary>
        /// The current single com port being locally tested.
        /// </summary>
        public ComPort CurComPort
        {
            get { return m_curComPort; }
        }

        /// <summary>
        /// The current list of com ports being consolidated tested.
        /// </summary>
        public ComPortList CurComPortList
        {
            get { return m_curComPortList; }
        }

        /// <summary>
        /// Flag indicating tests are currently being locally run.
        /// </summary>
        protected bool LocalTestIsRunning
        {
            get { return m_localTestIsRunning; }
            set { m_localTestIsRunning = value; }
        }

        /// <summary>
        /// Start running tests.
        /// </summary>
        /// <returns>True if the tests started successfully, False otherwise.</returns>
        protected bool StartTest()
        {
            bool returnValue = false;

            if (StartTestEvent != null)
            {
                returnValue = StartTestEvent(this);
            }

            if (returnValue)
            {
                m_localTestIsRunning = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Set current status for display.
        /// </summary>
        /// <param name="status">Status to display.</param>
        protected void Status(string status)
        {
            if (StatusEvent != null)
            {
                StatusEvent(status);
            }
        }

        /// <summary>
        /// Tell the framework that local (user control initiated) tests are finished.
        /// </summary>
        protected void TestComplete()
        {
            m_localTestIsRunning = false;

            if (TestCompleteEvent != null)
            {
                TestCompleteEvent(this);
            }
        }

        /// <summary>
        /// Force a para test to abort.
        /// </summary>
        public virtual void AbortTest()
        {
            return;
        }

        /// <summary>
        /// Force user interface control to remove focus (get ready to shut down).
        /// </summary>
        /// <returns>True if the control removes focus, false if not.</returns>
        public virtual bool RemoveFocus()
        {
            return true;
        }


        /// <summary>
        /// Process of receiving data on a single com port.
        /// </summary>
        /// <param name="comPort">THe comm port with new data</param>
        public virtual void SendData(ComPort comPort)
        {
            m_curComPort = comPort;
            StatusChange();
        }

        /// <summary>
        /// Called when consolidated test status changes.
        /// </summary>
        /// <param name="comPortList">The current list com ports under consideration.</param>
        public virtual void StatusChange(ComPortList comPortList)
        {

        }

        /// <summary>
        /// Called whenever local test status changes (after SendData).
        /// </summary>
        public virtual void StatusChange()
        {
            if (m_curComPort != null)
            {
                if (!m_localTestIsRunning && m_curComPort.PortStatus.comStatus == CprPortStatusEnum.Open)
                {
                    this.Enabled = false;
                }
                else
                {
                    this.Enabled = true;
                }
            }
            else
            {
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Process of receiving data on multiple com ports.
        /// </summary>
        /// <param name="comPortList">The com ports being consolidated tested.</param>
        public virtual void SendData(ComPortList comPortList)
        {
            if (comPortList != null && !comPortList.Equals(m_curComPortList) == true)
            {
                m_curComPortList = comPortList;
            }
        }


    }
}
