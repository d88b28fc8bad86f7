namespace Lormerio.CprLib
{
	partial class ConfigControl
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigControl));
			this.grpConfig = new System.Windows.Forms.GroupBox();
			this.pnlFull = new System.Windows.Forms.Panel();
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.lblFirewall = new System.Windows.Forms.Label();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.lblHexChars = new System.Windows.Forms.Label();
			this.lblNibbles = new System.Windows.Forms.Label();
			this.lblKeyBytes = new System.Windows.Forms.Label();
			this.lblKeyLength = new System.Windows.Forms.Label();
			this.txtKeyBytes = new System.Windows.Forms.TextBox();
			this.cboKeyLength = new System.Windows.Forms.ComboBox();
			this.chkAES = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkWaitOnWrite = new System.Windows.Forms.CheckBox();
			this.nudReconnectLimit = new System.Windows.Forms.NumericUpDown();
			this.lblReconnectLimit = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.nudConnectionTimeout = new System.Windows.Forms.NumericUpDown();
			this.chkTimeoutReconnect = new System.Windows.Forms.CheckBox();
			this.btnResetToDefaults = new System.Windows.Forms.Button();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.chkServerReconnect = new System.Windows.Forms.CheckBox();
			this.chkBufferWrites = new System.Windows.Forms.CheckBox();
			this.chkNoNetClose = new System.Windows.Forms.CheckBox();
			this.btnAddRxPort = new System.Windows.Forms.Button();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.serviceControl = new Lormerio.CprLib.ServiceControl();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.btnAddFirewall = new System.Windows.Forms.Button();
			this.chkListenMode = new System.Windows.Forms.CheckBox();
			this.lblTcpPort = new System.Windows.Forms.Label();
			this.txtTcpPort = new System.Windows.Forms.TextBox();
			this.cboListenMode = new System.Windows.Forms.ComboBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.txtNoAesRFC2217 = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.cboDtrConnection = new System.Windows.Forms.ComboBox();
			this.cboTransmitComplete = new System.Windows.Forms.ComboBox();
			this.chkUseRFC2217 = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.btnCancelEdits = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.chkKeepAliveOnOff = new System.Windows.Forms.CheckBox();
			this.nudKeepAliveInterval = new System.Windows.Forms.NumericUpDown();
			this.nudKeepAliveTime = new System.Windows.Forms.NumericUpDown();
			this.lblKeepAliveTime = new System.Windows.Forms.Label();
			this.lblKeepAliveInterval = new System.Windows.Forms.Label();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.lblNetworkStatus = new System.Windows.Forms.Label();
			this.lblNetworkStatusLabel = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.lblInaccessible = new System.Windows.Forms.Label();
			this.lblDeviceName = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblFriendlyName = new System.Windows.Forms.Label();
			this.lblComStatus = new System.Windows.Forms.Label();
			this.lblServiceName = new System.Windows.Forms.Label();
			this.lblComStatusLabel = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.timerFirewall = new System.Windows.Forms.Timer(this.components);
			this.grpConfig.SuspendLayout();
			this.pnlFull.SuspendLayout();
			this.pnlBottom.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudReconnectLimit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudConnectionTimeout)).BeginInit();
			this.groupBox5.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudKeepAliveInterval)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudKeepAliveTime)).BeginInit();
			this.pnlTop.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpConfig
			// 
			this.grpConfig.Controls.Add(this.pnlFull);
			resources.ApplyResources(this.grpConfig, "grpConfig");
			this.grpConfig.Name = "grpConfig";
			this.grpConfig.TabStop = false;
			// 
			// pnlFull
			// 
			this.pnlFull.Controls.Add(this.pnlBottom);
			this.pnlFull.Controls.Add(this.pnlTop);
			resources.ApplyResources(this.pnlFull, "pnlFull");
			this.pnlFull.Name = "pnlFull";
			// 
			// pnlBottom
			// 
			this.pnlBottom.Controls.Add(this.lblFirewall);
			this.pnlBottom.Controls.Add(this.groupBox6);
			this.pnlBottom.Controls.Add(this.groupBox1);
			this.pnlBottom.Controls.Add(this.btnResetToDefaults);
			this.pnlBottom.Controls.Add(this.groupBox5);
			this.pnlBottom.Controls.Add(this.btnAddRxPort);
			this.pnlBottom.Controls.Add(this.textBox2);
			this.pnlBottom.Controls.Add(this.textBox1);
			this.pnlBottom.Controls.Add(this.serviceControl);
			this.pnlBottom.Controls.Add(this.groupBox4);
			this.pnlBottom.Controls.Add(this.groupBox3);
			this.pnlBottom.Controls.Add(this.btnCancelEdits);
			this.pnlBottom.Controls.Add(this.groupBox2);
			resources.ApplyResources(this.pnlBottom, "pnlBottom");
			this.pnlBottom.Name = "pnlBottom";
			// 
			// lblFirewall
			// 
			resources.ApplyResources(this.lblFirewall, "lblFirewall");
			this.lblFirewall.BackColor = System.Drawing.Color.PeachPuff;
			this.lblFirewall.Name = "lblFirewall";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.lblHexChars);
			this.groupBox6.Controls.Add(this.lblNibbles);
			this.groupBox6.Controls.Add(this.lblKeyBytes);
			this.groupBox6.Controls.Add(this.lblKeyLength);
			this.groupBox6.Controls.Add(this.txtKeyBytes);
			this.groupBox6.Controls.Add(this.cboKeyLength);
			this.groupBox6.Controls.Add(this.chkAES);
			resources.ApplyResources(this.groupBox6, "groupBox6");
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.TabStop = false;
			// 
			// lblHexChars
			// 
			resources.ApplyResources(this.lblHexChars, "lblHexChars");
			this.lblHexChars.Name = "lblHexChars";
			// 
			// lblNibbles
			// 
			resources.ApplyResources(this.lblNibbles, "lblNibbles");
			this.lblNibbles.Name = "lblNibbles";
			// 
			// lblKeyBytes
			// 
			resources.ApplyResources(this.lblKeyBytes, "lblKeyBytes");
			this.lblKeyBytes.Name = "lblKeyBytes";
			// 
			// lblKeyLength
			// 
			resources.ApplyResources(this.lblKeyLength, "lblKeyLength");
			this.lblKeyLength.Name = "lblKeyLength";
			// 
			// txtKeyBytes
			// 
			this.txtKeyBytes.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			resources.ApplyResources(this.txtKeyBytes, "txtKeyBytes");
			this.txtKeyBytes.Name = "txtKeyBytes";
			this.txtKeyBytes.UseSystemPasswordChar = true;
			this.txtKeyBytes.TextChanged += new System.EventHandler(this.txtKeyBytes_TextChanged);
			this.txtKeyBytes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtKeyBytes_KeyPress);
			// 
			// cboKeyLength
			// 
			this.cboKeyLength.FormattingEnabled = true;
			this.cboKeyLength.Items.AddRange(new object[] {
            resources.GetString("cboKeyLength.Items"),
            resources.GetString("cboKeyLength.Items1"),
            resources.GetString("cboKeyLength.Items2")});
			resources.ApplyResources(this.cboKeyLength, "cboKeyLength");
			this.cboKeyLength.Name = "cboKeyLength";
			this.cboKeyLength.SelectedIndexChanged += new System.EventHandler(this.cboKeyLength_SelectedIndexChanged);
			// 
			// chkAES
			// 
			resources.ApplyResources(this.chkAES, "chkAES");
			this.chkAES.Name = "chkAES";
			this.chkAES.UseVisualStyleBackColor = true;
			this.chkAES.CheckedChanged += new System.EventHandler(this.chkAES_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.chkWaitOnWrite);
			this.groupBox1.Controls.Add(this.nudReconnectLimit);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.nudConnectionTimeout);
			this.groupBox1.Controls.Add(this.chkTimeoutReconnect);
			this.groupBox1.Controls.Add(this.lblReconnectLimit);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// chkWaitOnWrite
			// 
			resources.ApplyResources(this.chkWaitOnWrite, "chkWaitOnWrite");
			this.chkWaitOnWrite.Name = "chkWaitOnWrite";
			this.chkWaitOnWrite.CheckedChanged += new System.EventHandler(this.chkWaitOnWrite_CheckedChanged);
			// 
			// nudReconnectLimit
			// 
			resources.ApplyResources(this.nudReconnectLimit, "nudReconnectLimit");
			this.nudReconnectLimit.Name = "nudReconnectLimit";
			this.nudReconnectLimit.ValueChanged += new System.EventHandler(this.nudReconnectLimit_ValueChanged);
			// 
			// lblReconnectLimit
			// 
			resources.ApplyResources(this.lblReconnectLimit, "lblReconnectLimit");
			this.lblReconnectLimit.Name = "lblReconnectLimit";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// nudConnectionTimeout
			// 
			resources.ApplyResources(this.nudConnectionTimeout, "nudConnectionTimeout");
			this.nudConnectionTimeout.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
			this.nudConnectionTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudConnectionTimeout.Name = "nudConnectionTimeout";
			this.nudConnectionTimeout.Value = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
			this.nudConnectionTimeout.ValueChanged += new System.EventHandler(this.nudConnectionTimeout_ValueChanged);
			// 
			// chkTimeoutReconnect
			// 
			resources.ApplyResources(this.chkTimeoutReconnect, "chkTimeoutReconnect");
			this.chkTimeoutReconnect.Name = "chkTimeoutReconnect";
			this.chkTimeoutReconnect.CheckedChanged += new System.EventHandler(this.chkTimeoutReconnect_CheckedChanged);
			// 
			// btnResetToDefaults
			// 
			resources.ApplyResources(this.btnResetToDefaults, "btnResetToDefaults");
			this.btnResetToDefaults.Name = "btnResetToDefaults";
			this.btnResetToDefaults.Click += new System.EventHandler(this.btnResetToDefaults_Click);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.chkServerReconnect);
			this.groupBox5.Controls.Add(this.chkBufferWrites);
			this.groupBox5.Controls.Add(this.chkNoNetClose);
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// chkServerReconnect
			// 
			resources.ApplyResources(this.chkServerReconnect, "chkServerReconnect");
			this.chkServerReconnect.Name = "chkServerReconnect";
			this.chkServerReconnect.CheckedChanged += new System.EventHandler(this.chkServerReconnect_CheckedChanged);
			// 
			// chkBufferWrites
			// 
			resources.ApplyResources(this.chkBufferWrites, "chkBufferWrites");
			this.chkBufferWrites.Name = "chkBufferWrites";
			this.chkBufferWrites.CheckedChanged += new System.EventHandler(this.chkBufferWrites_CheckedChanged);
			// 
			// chkNoNetClose
			// 
			resources.ApplyResources(this.chkNoNetClose, "chkNoNetClose");
			this.chkNoNetClose.Name = "chkNoNetClose";
			this.chkNoNetClose.CheckedChanged += new System.EventHandler(this.chkNoNetClose_CheckedChanged);
			// 
			// btnAddRxPort
			// 
			resources.ApplyResources(this.btnAddRxPort, "btnAddRxPort");
			this.btnAddRxPort.Name = "btnAddRxPort";
			this.btnAddRxPort.UseVisualStyleBackColor = false;
			this.btnAddRxPort.Click += new System.EventHandler(this.btnAddRxPort_Click);
			// 
			// textBox2
			// 
			this.textBox2.BackColor = System.Drawing.Color.PeachPuff;
			resources.ApplyResources(this.textBox2, "textBox2");
			this.textBox2.Name = "textBox2";
			this.textBox2.ReadOnly = true;
			this.textBox2.TabStop = false;
			// 
			// textBox1
			// 
			this.textBox1.BackColor = System.Drawing.Color.PeachPuff;
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.TabStop = false;
			// 
			// serviceControl
			// 
			this.serviceControl.AllowDrop = true;
			this.serviceControl.BackColor = System.Drawing.Color.Gainsboro;
			this.serviceControl.ListenMode = false;
			resources.ApplyResources(this.serviceControl, "serviceControl");
			this.serviceControl.Name = "serviceControl";
			this.serviceControl.Options = null;
			this.serviceControl.Populated = false;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.btnAddFirewall);
			this.groupBox4.Controls.Add(this.chkListenMode);
			this.groupBox4.Controls.Add(this.lblTcpPort);
			this.groupBox4.Controls.Add(this.txtTcpPort);
			this.groupBox4.Controls.Add(this.cboListenMode);
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// btnAddFirewall
			// 
			resources.ApplyResources(this.btnAddFirewall, "btnAddFirewall");
			this.btnAddFirewall.Name = "btnAddFirewall";
			this.btnAddFirewall.UseVisualStyleBackColor = true;
			this.btnAddFirewall.Click += new System.EventHandler(this.btnAddFirewall_Click);
			// 
			// chkListenMode
			// 
			resources.ApplyResources(this.chkListenMode, "chkListenMode");
			this.chkListenMode.Name = "chkListenMode";
			this.chkListenMode.UseVisualStyleBackColor = true;
			this.chkListenMode.CheckedChanged += new System.EventHandler(this.chkListenMode_CheckedChanged);
			// 
			// lblTcpPort
			// 
			resources.ApplyResources(this.lblTcpPort, "lblTcpPort");
			this.lblTcpPort.Name = "lblTcpPort";
			// 
			// txtTcpPort
			// 
			resources.ApplyResources(this.txtTcpPort, "txtTcpPort");
			this.txtTcpPort.Name = "txtTcpPort";
			this.txtTcpPort.TextChanged += new System.EventHandler(this.txtTcpPort_TextChanged);
			this.txtTcpPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTcpPort_KeyPress);
			// 
			// cboListenMode
			// 
			this.cboListenMode.FormattingEnabled = true;
			this.cboListenMode.Items.AddRange(new object[] {
            resources.GetString("cboListenMode.Items"),
            resources.GetString("cboListenMode.Items1")});
			resources.ApplyResources(this.cboListenMode, "cboListenMode");
			this.cboListenMode.Name = "cboListenMode";
			this.cboListenMode.SelectedIndexChanged += new System.EventHandler(this.cboListenMode_SelectedIndexChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.txtNoAesRFC2217);
			this.groupBox3.Controls.Add(this.label8);
			this.groupBox3.Controls.Add(this.cboDtrConnection);
			this.groupBox3.Controls.Add(this.cboTransmitComplete);
			this.groupBox3.Controls.Add(this.chkUseRFC2217);
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.label7);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// txtNoAesRFC2217
			// 
			resources.ApplyResources(this.txtNoAesRFC2217, "txtNoAesRFC2217");
			this.txtNoAesRFC2217.Name = "txtNoAesRFC2217";
			this.txtNoAesRFC2217.ReadOnly = true;
			this.txtNoAesRFC2217.TabStop = false;
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// cboDtrConnection
			// 
			this.cboDtrConnection.FormattingEnabled = true;
			this.cboDtrConnection.Items.AddRange(new object[] {
            resources.GetString("cboDtrConnection.Items"),
            resources.GetString("cboDtrConnection.Items1"),
            resources.GetString("cboDtrConnection.Items2"),
            resources.GetString("cboDtrConnection.Items3"),
            resources.GetString("cboDtrConnection.Items4"),
            resources.GetString("cboDtrConnection.Items5")});
			resources.ApplyResources(this.cboDtrConnection, "cboDtrConnection");
			this.cboDtrConnection.Name = "cboDtrConnection";
			this.cboDtrConnection.SelectedIndexChanged += new System.EventHandler(this.cboDtrConnection_SelectedIndexChanged);
			// 
			// cboTransmitComplete
			// 
			this.cboTransmitComplete.FormattingEnabled = true;
			this.cboTransmitComplete.Items.AddRange(new object[] {
            resources.GetString("cboTransmitComplete.Items"),
            resources.GetString("cboTransmitComplete.Items1")});
			resources.ApplyResources(this.cboTransmitComplete, "cboTransmitComplete");
			this.cboTransmitComplete.Name = "cboTransmitComplete";
			this.cboTransmitComplete.SelectedIndexChanged += new System.EventHandler(this.cboTransmitComplete_SelectedIndexChanged);
			// 
			// chkUseRFC2217
			// 
			resources.ApplyResources(this.chkUseRFC2217, "chkUseRFC2217");
			this.chkUseRFC2217.Name = "chkUseRFC2217";
			this.chkUseRFC2217.CheckedChanged += new System.EventHandler(this.chkUseRFC2217_CheckedChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// btnCancelEdits
			// 
			resources.ApplyResources(this.btnCancelEdits, "btnCancelEdits");
			this.btnCancelEdits.Name = "btnCancelEdits";
			this.btnCancelEdits.Click += new System.EventHandler(this.btnCancelEdits_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.chkKeepAliveOnOff);
			this.groupBox2.Controls.Add(this.nudKeepAliveInterval);
			this.groupBox2.Controls.Add(this.nudKeepAliveTime);
			this.groupBox2.Controls.Add(this.lblKeepAliveTime);
			this.groupBox2.Controls.Add(this.lblKeepAliveInterval);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// chkKeepAliveOnOff
			// 
			resources.ApplyResources(this.chkKeepAliveOnOff, "chkKeepAliveOnOff");
			this.chkKeepAliveOnOff.Name = "chkKeepAliveOnOff";
			this.chkKeepAliveOnOff.CheckedChanged += new System.EventHandler(this.chkKeepAliveOnOff_CheckedChanged);
			// 
			// nudKeepAliveInterval
			// 
			resources.ApplyResources(this.nudKeepAliveInterval, "nudKeepAliveInterval");
			this.nudKeepAliveInterval.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.nudKeepAliveInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudKeepAliveInterval.Name = "nudKeepAliveInterval";
			this.nudKeepAliveInterval.Value = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.nudKeepAliveInterval.ValueChanged += new System.EventHandler(this.nudKeepAliveInterval_ValueChanged);
			// 
			// nudKeepAliveTime
			// 
			resources.ApplyResources(this.nudKeepAliveTime, "nudKeepAliveTime");
			this.nudKeepAliveTime.Maximum = new decimal(new int[] {
            7200000,
            0,
            0,
            0});
			this.nudKeepAliveTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudKeepAliveTime.Name = "nudKeepAliveTime";
			this.nudKeepAliveTime.Value = new decimal(new int[] {
            7200000,
            0,
            0,
            0});
			this.nudKeepAliveTime.ValueChanged += new System.EventHandler(this.nudKeepAliveTime_ValueChanged);
			// 
			// lblKeepAliveTime
			// 
			resources.ApplyResources(this.lblKeepAliveTime, "lblKeepAliveTime");
			this.lblKeepAliveTime.Name = "lblKeepAliveTime";
			// 
			// lblKeepAliveInterval
			// 
			resources.ApplyResources(this.lblKeepAliveInterval, "lblKeepAliveInterval");
			this.lblKeepAliveInterval.Name = "lblKeepAliveInterval";
			// 
			// pnlTop
			// 
			this.pnlTop.Controls.Add(this.groupBox7);
			resources.ApplyResources(this.pnlTop, "pnlTop");
			this.pnlTop.Name = "pnlTop";
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.lblNetworkStatus);
			this.groupBox7.Controls.Add(this.lblNetworkStatusLabel);
			this.groupBox7.Controls.Add(this.label5);
			this.groupBox7.Controls.Add(this.lblInaccessible);
			this.groupBox7.Controls.Add(this.lblDeviceName);
			this.groupBox7.Controls.Add(this.label3);
			this.groupBox7.Controls.Add(this.lblFriendlyName);
			this.groupBox7.Controls.Add(this.lblComStatus);
			this.groupBox7.Controls.Add(this.lblServiceName);
			this.groupBox7.Controls.Add(this.lblComStatusLabel);
			this.groupBox7.Controls.Add(this.label4);
			resources.ApplyResources(this.groupBox7, "groupBox7");
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.TabStop = false;
			// 
			// lblNetworkStatus
			// 
			resources.ApplyResources(this.lblNetworkStatus, "lblNetworkStatus");
			this.lblNetworkStatus.Name = "lblNetworkStatus";
			// 
			// lblNetworkStatusLabel
			// 
			resources.ApplyResources(this.lblNetworkStatusLabel, "lblNetworkStatusLabel");
			this.lblNetworkStatusLabel.Name = "lblNetworkStatusLabel";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// lblInaccessible
			// 
			resources.ApplyResources(this.lblInaccessible, "lblInaccessible");
			this.lblInaccessible.Name = "lblInaccessible";
			// 
			// lblDeviceName
			// 
			resources.ApplyResources(this.lblDeviceName, "lblDeviceName");
			this.lblDeviceName.Name = "lblDeviceName";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// lblFriendlyName
			// 
			resources.ApplyResources(this.lblFriendlyName, "lblFriendlyName");
			this.lblFriendlyName.Name = "lblFriendlyName";
			// 
			// lblComStatus
			// 
			resources.ApplyResources(this.lblComStatus, "lblComStatus");
			this.lblComStatus.Name = "lblComStatus";
			// 
			// lblServiceName
			// 
			resources.ApplyResources(this.lblServiceName, "lblServiceName");
			this.lblServiceName.Name = "lblServiceName";
			// 
			// lblComStatusLabel
			// 
			resources.ApplyResources(this.lblComStatusLabel, "lblComStatusLabel");
			this.lblComStatusLabel.Name = "lblComStatusLabel";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// timerFirewall
			// 
			this.timerFirewall.Enabled = true;
			this.timerFirewall.Interval = 2000;
			this.timerFirewall.Tick += new System.EventHandler(this.timerFirewall_Tick);
			// 
			// ConfigControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grpConfig);
			this.Name = "ConfigControl";
			this.grpConfig.ResumeLayout(false);
			this.pnlFull.ResumeLayout(false);
			this.pnlBottom.ResumeLayout(false);
			this.pnlBottom.PerformLayout();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudReconnectLimit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudConnectionTimeout)).EndInit();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudKeepAliveInterval)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudKeepAliveTime)).EndInit();
			this.pnlTop.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.groupBox7.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox grpConfig;
		private System.Windows.Forms.CheckBox chkTimeoutReconnect;
		private System.Windows.Forms.Label lblReconnectLimit;
		private System.Windows.Forms.NumericUpDown nudReconnectLimit;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown nudConnectionTimeout;
		private ServiceControl serviceControl;
		private System.Windows.Forms.Button btnResetToDefaults;
		private System.Windows.Forms.Label lblInaccessible;
		private System.Windows.Forms.CheckBox chkUseRFC2217;
		private System.Windows.Forms.Button btnCancelEdits;
		private System.Windows.Forms.Label lblServiceName;
		private System.Windows.Forms.Label lblDeviceName;
		private System.Windows.Forms.Label lblFriendlyName;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox chkWaitOnWrite;
		private System.Windows.Forms.CheckBox chkNoNetClose;
		private System.Windows.Forms.Label lblComStatus;
		private System.Windows.Forms.Label lblComStatusLabel;
		private System.Windows.Forms.ComboBox cboDtrConnection;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cboTransmitComplete;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox cboListenMode;
		private System.Windows.Forms.CheckBox chkBufferWrites;
		private System.Windows.Forms.NumericUpDown nudKeepAliveInterval;
		private System.Windows.Forms.Label lblKeepAliveInterval;
		private System.Windows.Forms.NumericUpDown nudKeepAliveTime;
		private System.Windows.Forms.Label lblKeepAliveTime;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.CheckBox chkKeepAliveOnOff;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox chkListenMode;
		private System.Windows.Forms.Label lblTcpPort;
		private System.Windows.Forms.TextBox txtTcpPort;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button btnAddFirewall;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Button btnAddRxPort;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Panel pnlFull;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Label lblKeyLength;
		private System.Windows.Forms.TextBox txtKeyBytes;
		private System.Windows.Forms.ComboBox cboKeyLength;
		private System.Windows.Forms.CheckBox chkAES;
		private System.Windows.Forms.Label lblKeyBytes;
		private System.Windows.Forms.CheckBox chkServerReconnect;
		private System.Windows.Forms.Label lblFirewall;
		private System.Windows.Forms.Timer timerFirewall;
		private System.Windows.Forms.Label lblNibbles;
		private System.Windows.Forms.Label lblHexChars;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.Label lblNetworkStatus;
		private System.Windows.Forms.Label lblNetworkStatusLabel;
		private System.Windows.Forms.TextBox txtNoAesRFC2217;
	}
}
