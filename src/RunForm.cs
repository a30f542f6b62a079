/*
 * Runs the calculator's command window. The constructor publishes the input and output boxes
 * through Global, and Run copies them into Common and MultiID, so code elsewhere reads commands
 * from the input box and writes results to the output box. Run must be called once after
 * construction: it resets command history, creates a Calc and executes any startup command line.
 * Buttons, menu items and function keys all lead to the same handlers, and most of them check
 * Common.running so that a calculation, save, restore or restart does not start while another is
 * running. Abort, status and pause only set flags or timing values on MultiID.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace MyNamespace
{
	/// <summary>
	/// Summary description for RunForm.
	/// </summary>
	public class RunForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Command entry box, shared as Global.runTextIn and Common.inS; its TextChanged handler
		/// submits the text when it ends in a newline.
		/// </summary>
		private System.Windows.Forms.RichTextBox richTextIn;
		/// <summary>
		/// Read-only result box, shared as Global.runTextOut and MultiID.outS.
		/// </summary>
		private System.Windows.Forms.RichTextBox richTextOut;
		private System.Windows.Forms.MainMenu mainMenuRun;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemPause;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemHelpForm;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.Button buttonClearLogFile;
		private System.Windows.Forms.Button buttonLog;
		private System.Windows.Forms.Button buttonClearInput;
		private System.Windows.Forms.Button buttonClearOutput;
		private System.Windows.Forms.Button buttonSaveAll;
		private System.Windows.Forms.Timer timerRun;
		private System.Windows.Forms.Label labelRunning;
		private System.Windows.Forms.Button buttonAbortCalc;
		private System.Windows.Forms.Button buttonPause;
		private System.Windows.Forms.Button buttonStatusOfCalc;
		private System.Windows.Forms.Button buttonConfiguration;
		private System.Windows.Forms.Button buttonRestoreInput;
		private System.Windows.Forms.Button buttonCalculate;
		private System.Windows.Forms.Button buttonRestoreAll;
		private System.Windows.Forms.Button buttonQuit;
		private System.Windows.Forms.MenuItem menuItemRestart;
		private System.Windows.Forms.Label labelF5;
		private System.Windows.Forms.Label labelF9;
		private System.Windows.Forms.Label labelF12;
		private System.Windows.Forms.Label labelEsc;
		private System.Windows.Forms.Label labelF6;
		private System.Windows.Forms.Label labelF7;
		private System.Windows.Forms.Label labelF8;
		private System.Windows.Forms.Label labelF2;
		private System.Windows.Forms.Label labelF10;
		private System.Windows.Forms.Label labelF11;
		private System.Windows.Forms.Label labelCtrlF9;
		private System.Windows.Forms.Label labelCtrlS;
		private System.Windows.Forms.MenuItem menuItemRestore;
		private System.Windows.Forms.MenuItem menuItemRestoreF3;
		private System.Windows.Forms.MenuItem menuItemRestoreF4;
		private System.Windows.Forms.Label labelCtrlZ;


		private System.ComponentModel.IContainer components;

		/// <summary>
		/// True when closing should end the whole program through the StartupForm, false when
		/// closing should only show the StartupForm again; Run, Exit and TotalQuit set it, and only
		/// the Quit button clears it.
		/// </summary>
		private bool tQuitFlag;
		/// <summary>
		/// Set only by Run; the closing handler calls Show or TotalQuit on it, so Run must have
		/// been called before the form closes.
		/// </summary>
		private StartupForm objStartupForm;

		/// <summary>
		/// Publishes the two boxes and this form through Global before Run is called, which is why
		/// the static helpers below work through Global rather than through the instance fields.
		/// </summary>
		public RunForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Global.runTextOut = richTextOut; 
			Global.runTextOut.Clear(); 
			Global.runTextIn  = richTextIn; 
			Global.runTextIn.Clear();
	  
			Global.objRunForm = this;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RunForm));
			this.richTextIn = new System.Windows.Forms.RichTextBox();
			this.richTextOut = new System.Windows.Forms.RichTextBox();
			this.mainMenuRun = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemPause = new System.Windows.Forms.MenuItem();
			this.menuItemRestart = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemRestore = new System.Windows.Forms.MenuItem();
			this.menuItemRestoreF3 = new System.Windows.Forms.MenuItem();
			this.menuItemRestoreF4 = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemHelpForm = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.buttonClearLogFile = new System.Windows.Forms.Button();
			this.buttonLog = new System.Windows.Forms.Button();
			this.buttonClearInput = new System.Windows.Forms.Button();
			this.buttonClearOutput = new System.Windows.Forms.Button();
			this.buttonSaveAll = new System.Windows.Forms.Button();
			this.buttonPause = new System.Windows.Forms.Button();
			this.buttonAbortCalc = new System.Windows.Forms.Button();
			this.buttonStatusOfCalc = new System.Windows.Forms.Button();
			this.buttonConfiguration = new System.Windows.Forms.Button();
			this.buttonRestoreInput = new System.Windows.Forms.Button();
			this.buttonCalculate = new System.Windows.Forms.Button();
			this.buttonRestoreAll = new System.Windows.Forms.Button();
			this.buttonQuit = new System.Windows.Forms.Button();
			this.timerRun = new System.Windows.Forms.Timer(this.components);
			this.labelRunning = new System.Windows.Forms.Label();
			this.labelF5 = new System.Windows.Forms.Label();
			this.labelF9 = new System.Windows.Forms.Label();
			this.labelF12 = new System.Windows.Forms.Label();
			this.labelEsc = new System.Windows.Forms.Label();
			this.labelF6 = new System.Windows.Forms.Label();
			this.labelF7 = new System.Windows.Forms.Label();
			this.labelF8 = new System.Windows.Forms.Label();
			this.labelF2 = new System.Windows.Forms.Label();
			this.labelF10 = new System.Windows.Forms.Label();
			this.labelF11 = new System.Windows.Forms.Label();
			this.labelCtrlF9 = new System.Windows.Forms.Label();
			this.labelCtrlS = new System.Windows.Forms.Label();
			this.labelCtrlZ = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// richTextIn
			// 
			this.richTextIn.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.richTextIn.Location = new System.Drawing.Point(0, 88);
			this.richTextIn.Name = "richTextIn";
			this.richTextIn.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.richTextIn.Size = new System.Drawing.Size(664, 104);
			this.richTextIn.TabIndex = 0;
			this.richTextIn.Text = "";
			this.richTextIn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextIn_KeyDown);
			this.richTextIn.TextChanged += new System.EventHandler(this.richTextIn_TextChanged);
			this.richTextIn.KeyUp += new System.Windows.Forms.KeyEventHandler(this.richTextIn_KeyUp);
			// 
			// richTextOut
			// 
			this.richTextOut.Location = new System.Drawing.Point(0, 192);
			this.richTextOut.Name = "richTextOut";
			this.richTextOut.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.richTextOut.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.richTextOut.ReadOnly = true;
			this.richTextOut.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.richTextOut.Size = new System.Drawing.Size(664, 344);
			this.richTextOut.TabIndex = 14;
			this.richTextOut.Text = "";
			this.richTextOut.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextOut_KeyDown);
			// 
			// mainMenuRun
			// 
			this.mainMenuRun.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItemFile,
																						this.menuItemRestore,
																						this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemPause,
																						 this.menuItemRestart,
																						 this.menuItemExit});
			this.menuItemFile.Text = " &File ";
			// 
			// menuItemPause
			// 
			this.menuItemPause.Index = 0;
			this.menuItemPause.Text = "&Pause        F12";
			this.menuItemPause.Click += new System.EventHandler(this.menuItemPause_Click);
			// 
			// menuItemRestart
			// 
			this.menuItemRestart.Index = 1;
			this.menuItemRestart.Text = "&Restart      Ctrl+F2";
			this.menuItemRestart.Click += new System.EventHandler(this.menuItemRestart_Click);
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 2;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemRestore
			// 
			this.menuItemRestore.Index = 1;
			this.menuItemRestore.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemRestoreF3,
																							 this.menuItemRestoreF4});
			this.menuItemRestore.Text = "Restore";
			// 
			// menuItemRestoreF3
			// 
			this.menuItemRestoreF3.Index = 0;
			this.menuItemRestoreF3.Text = "Restore previous input command    F3";
			this.menuItemRestoreF3.Click += new System.EventHandler(this.menuItemRestoreF3_Click);
			// 
			// menuItemRestoreF4
			// 
			this.menuItemRestoreF4.Index = 1;
			this.menuItemRestoreF4.Text = "Accept previous input command      F4";
			this.menuItemRestoreF4.Click += new System.EventHandler(this.menuItemRestoreF4_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 2;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemHelpForm,
																						 this.menuItemAbout});
			this.menuItemHelp.Text = " &Help F1 ";
			// 
			// menuItemHelpForm
			// 
			this.menuItemHelpForm.Index = 0;
			this.menuItemHelpForm.Text = "&Help Form        F1";
			this.menuItemHelpForm.Click += new System.EventHandler(this.menuItemHelpForm_Click);
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 1;
			this.menuItemAbout.Text = "&About...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// buttonClearLogFile
			// 
			this.buttonClearLogFile.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.buttonClearLogFile.Location = new System.Drawing.Point(16, 8);
			this.buttonClearLogFile.Name = "buttonClearLogFile";
			this.buttonClearLogFile.Size = new System.Drawing.Size(88, 23);
			this.buttonClearLogFile.TabIndex = 4;
			this.buttonClearLogFile.Text = "Clear Log File";
			this.buttonClearLogFile.Click += new System.EventHandler(this.buttonClearLogFile_Click);
			// 
			// buttonLog
			// 
			this.buttonLog.Location = new System.Drawing.Point(112, 8);
			this.buttonLog.Name = "buttonLog";
			this.buttonLog.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.buttonLog.Font = new System.Drawing.Font("Tahoma", 7.75F, System.Drawing.FontStyle.Bold);
			this.buttonLog.Size = new System.Drawing.Size(88, 23);
			this.buttonLog.TabIndex = 5;
			this.buttonLog.Text = "Logging Is Off";
			this.buttonLog.Click += new System.EventHandler(this.buttonLog_Click);
			// 
			// buttonClearInput
			// 
			this.buttonClearInput.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonClearInput.Location = new System.Drawing.Point(304, 8);
			this.buttonClearInput.Name = "buttonClearInput";
			this.buttonClearInput.Size = new System.Drawing.Size(88, 23);
			this.buttonClearInput.TabIndex = 6;
			this.buttonClearInput.Text = "Clear Input";
			this.buttonClearInput.Click += new System.EventHandler(this.buttonClearInput_Click);
			// 
			// buttonClearOutput
			// 
			this.buttonClearOutput.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonClearOutput.Location = new System.Drawing.Point(400, 8);
			this.buttonClearOutput.Name = "buttonClearOutput";
			this.buttonClearOutput.Size = new System.Drawing.Size(88, 23);
			this.buttonClearOutput.TabIndex = 7;
			this.buttonClearOutput.Text = "Clear Output";
			this.buttonClearOutput.Click += new System.EventHandler(this.buttonClearOutput_Click);
			// 
			// buttonSaveAll
			// 
			this.buttonSaveAll.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonSaveAll.Location = new System.Drawing.Point(496, 8);
			this.buttonSaveAll.Name = "buttonSaveAll";
			this.buttonSaveAll.Size = new System.Drawing.Size(88, 23);
			this.buttonSaveAll.TabIndex = 8;
			this.buttonSaveAll.Text = "Save All";
			this.buttonSaveAll.Click += new System.EventHandler(this.buttonSaveAll_Click);
			// 
			// buttonPause
			// 
			this.buttonPause.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonPause.Location = new System.Drawing.Point(592, 8);
			this.buttonPause.Name = "buttonPause";
			this.buttonPause.Size = new System.Drawing.Size(48, 23);
			this.buttonPause.TabIndex = 9;
			this.buttonPause.Text = "Pause";
			this.buttonPause.Click += new System.EventHandler(this.buttonPause_Click);
			// 
			// buttonAbortCalc
			// 
			this.buttonAbortCalc.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonAbortCalc.Location = new System.Drawing.Point(16, 48);
			this.buttonAbortCalc.Name = "buttonAbortCalc";
			this.buttonAbortCalc.Size = new System.Drawing.Size(88, 23);
			this.buttonAbortCalc.TabIndex = 10;
			this.buttonAbortCalc.Text = "Abort Calc.";
			this.buttonAbortCalc.Click += new System.EventHandler(this.buttonAbortCalc_Click);
			// 
			// buttonStatusOfCalc
			// 
			this.buttonStatusOfCalc.Font = new System.Drawing.Font("Tahoma", 7.5F, System.Drawing.FontStyle.Bold);
			this.buttonStatusOfCalc.Location = new System.Drawing.Point(112, 48);
			this.buttonStatusOfCalc.Name = "buttonStatusOfCalc";
			this.buttonStatusOfCalc.Size = new System.Drawing.Size(88, 23);
			this.buttonStatusOfCalc.TabIndex = 11;
			this.buttonStatusOfCalc.Text = "Status of Calc.";
			this.buttonStatusOfCalc.Click += new System.EventHandler(this.buttonStatusOfCalc_Click);
			// 
			// buttonConfiguration
			// 
			this.buttonConfiguration.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.buttonConfiguration.Location = new System.Drawing.Point(208, 48);
			this.buttonConfiguration.Name = "buttonConfiguration";
			this.buttonConfiguration.Size = new System.Drawing.Size(88, 23);
			this.buttonConfiguration.TabIndex = 12;
			this.buttonConfiguration.Text = "Configuration";
			this.buttonConfiguration.Click += new System.EventHandler(this.buttonConfiguration_Click);
			// 
			// buttonRestoreInput
			// 
			this.buttonRestoreInput.Font = new System.Drawing.Font("Tahoma", 7.75F, System.Drawing.FontStyle.Bold);
			this.buttonRestoreInput.Location = new System.Drawing.Point(304, 48);
			this.buttonRestoreInput.Name = "buttonRestoreInput";
			this.buttonRestoreInput.Size = new System.Drawing.Size(88, 23);
			this.buttonRestoreInput.TabIndex = 13;
			this.buttonRestoreInput.Text = "Restore Input";
			this.buttonRestoreInput.Click += new System.EventHandler(this.buttonRestoreInput_Click);
			// 
			// buttonCalculate
			// 
			this.buttonCalculate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonCalculate.Location = new System.Drawing.Point(400, 48);
			this.buttonCalculate.Name = "buttonCalculate";
			this.buttonCalculate.Size = new System.Drawing.Size(88, 23);
			this.buttonCalculate.TabIndex = 1;
			this.buttonCalculate.Text = "Calculate";
			this.buttonCalculate.Click += new System.EventHandler(this.buttonCalculate_Click);
			// 
			// buttonRestoreAll
			// 
			this.buttonRestoreAll.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonRestoreAll.Location = new System.Drawing.Point(496, 48);
			this.buttonRestoreAll.Name = "buttonRestoreAll";
			this.buttonRestoreAll.Size = new System.Drawing.Size(88, 23);
			this.buttonRestoreAll.TabIndex = 2;
			this.buttonRestoreAll.Text = "Restore All";
			this.buttonRestoreAll.Click += new System.EventHandler(this.buttonRestoreAll_Click);
			// 
			// buttonQuit
			// 
			this.buttonQuit.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonQuit.Location = new System.Drawing.Point(592, 48);
			this.buttonQuit.Name = "buttonQuit";
			this.buttonQuit.Size = new System.Drawing.Size(48, 23);
			this.buttonQuit.TabIndex = 3;
			this.buttonQuit.Text = "Quit";
			this.buttonQuit.Click += new System.EventHandler(this.buttonQuit_Click);
			// 
			// timerRun
			// 
			this.timerRun.Enabled = true;
			this.timerRun.Interval = 1000;
			this.timerRun.Tick += new System.EventHandler(this.timerRun_Tick);
			// 
			// labelRunning
			// 
			this.labelRunning.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelRunning.Location = new System.Drawing.Point(208, 8);
			this.labelRunning.Name = "labelRunning";
			this.labelRunning.Size = new System.Drawing.Size(96, 16);
			this.labelRunning.TabIndex = 15;
			this.labelRunning.Text = "**Running**";
			// 
			// labelF5
			// 
			this.labelF5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelF5.Location = new System.Drawing.Point(144, 72);
			this.labelF5.Name = "labelF5";
			this.labelF5.Size = new System.Drawing.Size(16, 16);
			this.labelF5.TabIndex = 16;
			this.labelF5.Text = "F5";
			// 
			// labelF9
			// 
			this.labelF9.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelF9.Location = new System.Drawing.Point(144, 32);
			this.labelF9.Name = "labelF9";
			this.labelF9.Size = new System.Drawing.Size(24, 16);
			this.labelF9.TabIndex = 17;
			this.labelF9.Text = "F9";
			// 
			// labelF12
			// 
			this.labelF12.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelF12.Location = new System.Drawing.Point(608, 32);
			this.labelF12.Name = "labelF12";
			this.labelF12.Size = new System.Drawing.Size(24, 16);
			this.labelF12.TabIndex = 18;
			this.labelF12.Text = "F12";
			// 
			// labelEsc
			// 
			this.labelEsc.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelEsc.Location = new System.Drawing.Point(48, 72);
			this.labelEsc.Name = "labelEsc";
			this.labelEsc.Size = new System.Drawing.Size(24, 16);
			this.labelEsc.TabIndex = 19;
			this.labelEsc.Text = "Esc";
			// 
			// labelF6
			// 
			this.labelF6.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelF6.Location = new System.Drawing.Point(240, 72);
			this.labelF6.Name = "labelF6";
			this.labelF6.Size = new System.Drawing.Size(24, 16);
			this.labelF6.TabIndex = 20;
			this.labelF6.Text = "F6";
			// 
			// labelF7
			// 
			this.labelF7.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelF7.Location = new System.Drawing.Point(336, 72);
			this.labelF7.Name = "labelF7";
			this.labelF7.Size = new System.Drawing.Size(24, 16);
			this.labelF7.TabIndex = 21;
			this.labelF7.Text = "F7";
			// 
			// labelF8
			// 
			this.labelF8.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelF8.Location = new System.Drawing.Point(432, 72);
			this.labelF8.Name = "labelF8";
			this.labelF8.Size = new System.Drawing.Size(24, 16);
			this.labelF8.TabIndex = 22;
			this.labelF8.Text = "F8";
			// 
			// labelF2
			// 
			this.labelF2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelF2.Location = new System.Drawing.Point(608, 72);
			this.labelF2.Name = "labelF2";
			this.labelF2.Size = new System.Drawing.Size(24, 16);
			this.labelF2.TabIndex = 23;
			this.labelF2.Text = "F2";
			// 
			// labelF10
			// 
			this.labelF10.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelF10.Location = new System.Drawing.Point(336, 32);
			this.labelF10.Name = "labelF10";
			this.labelF10.Size = new System.Drawing.Size(24, 16);
			this.labelF10.TabIndex = 24;
			this.labelF10.Text = "F10";
			// 
			// labelF11
			// 
			this.labelF11.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelF11.Location = new System.Drawing.Point(432, 32);
			this.labelF11.Name = "labelF11";
			this.labelF11.Size = new System.Drawing.Size(24, 16);
			this.labelF11.TabIndex = 25;
			this.labelF11.Text = "F11";
			// 
			// labelCtrlF9
			// 
			this.labelCtrlF9.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelCtrlF9.Location = new System.Drawing.Point(40, 32);
			this.labelCtrlF9.Name = "labelCtrlF9";
			this.labelCtrlF9.Size = new System.Drawing.Size(40, 16);
			this.labelCtrlF9.TabIndex = 26;
			this.labelCtrlF9.Text = "Ctrl+F9";
			// 
			// labelCtrlS
			// 
			this.labelCtrlS.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelCtrlS.Location = new System.Drawing.Point(520, 32);
			this.labelCtrlS.Name = "labelCtrlS";
			this.labelCtrlS.Size = new System.Drawing.Size(32, 16);
			this.labelCtrlS.TabIndex = 27;
			this.labelCtrlS.Text = "Ctrl+S";
			// 
			// labelCtrlZ
			// 
			this.labelCtrlZ.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelCtrlZ.Location = new System.Drawing.Point(520, 72);
			this.labelCtrlZ.Name = "labelCtrlZ";
			this.labelCtrlZ.Size = new System.Drawing.Size(32, 16);
			this.labelCtrlZ.TabIndex = 28;
			this.labelCtrlZ.Text = "Ctrl+Z";
			// 
			// RunForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(666, 529);
			this.Controls.Add(this.labelCtrlZ);
			this.Controls.Add(this.labelCtrlS);
			this.Controls.Add(this.labelCtrlF9);
			this.Controls.Add(this.labelF11);
			this.Controls.Add(this.labelF10);
			this.Controls.Add(this.labelF2);
			this.Controls.Add(this.labelF8);
			this.Controls.Add(this.labelF7);
			this.Controls.Add(this.labelF6);
			this.Controls.Add(this.labelEsc);
			this.Controls.Add(this.labelF12);
			this.Controls.Add(this.labelF9);
			this.Controls.Add(this.labelF5);
			this.Controls.Add(this.labelRunning);
			this.Controls.Add(this.buttonQuit);
			this.Controls.Add(this.buttonRestoreAll);
			this.Controls.Add(this.buttonCalculate);
			this.Controls.Add(this.buttonRestoreInput);
			this.Controls.Add(this.buttonConfiguration);
			this.Controls.Add(this.buttonStatusOfCalc);
			this.Controls.Add(this.buttonAbortCalc);
			this.Controls.Add(this.buttonPause);
			this.Controls.Add(this.buttonSaveAll);
			this.Controls.Add(this.buttonClearOutput);
			this.Controls.Add(this.buttonClearInput);
			this.Controls.Add(this.buttonLog);
			this.Controls.Add(this.buttonClearLogFile);
			this.Controls.Add(this.richTextOut);
			this.Controls.Add(this.richTextIn);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenuRun;
			this.Name = "RunForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "<App.Title> - Run";
			this.Resize += new System.EventHandler(this.RunForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.memberFormClosing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Called to open this window and start the calculation
		/// </summary>
		public void Run( int iMaxDigits, int iMComs, StartupForm callerForm )
		{
			// If a run window is already up, this instance disposes itself without being shown and
			// the existing window stays the only one.
			if( Global.runFormUp )
			{
				Dispose( true) ;
				return;
			}
			tQuitFlag = true;
			Global.runFormUp = true;
			Global.programURL = "http://calc.example/Calc.html";

			this.Show();
			this.Text = Global.title + " - Run";
			this.objStartupForm = callerForm;

			// Make RUNNING captions visable...
			labelRunning.Text = "**Running**";

			// Defaults are filled only where still unset, so path and file choices from an earlier
			// run window carry over; a filter of 0 counts as unset and becomes 1.
			if ( Common.homeDir == null ) { Common.homeDir = System.Environment.CurrentDirectory.ToString(); }
			if ( Common.selectPath == null ) { Common.selectPath = Common.homeDir; } 
			if ( Common.selectFile == null ) { Common.selectFile = ""; } 
			if ( Common.selectFilter == 0 ) { Common.selectFilter = 1; } 
			// History arrays get mComs+1 slots because the code here indexes them from 1 to cComs;
			// resetting cComs to 0 empties the history for this window.
			Common.cComs = 0; 
			Common.mComs = iMComs;
			Common.comHL  = new string[Common.mComs + 1];
			Common.comPF  = new string[Common.mComs + 1];
			Common.logFile = ""; 
			Common.histFile = Global.pName + "Hist.txt";
			Common.histBak  = Global.pName + "Hist.Bak";
	
			MultiID.abortCalc = false; 
			MultiID.logg = false;
	
			MultiID.outS = Global.runTextOut; 
			Common.inS = Global.runTextIn;
			Common.runCmdLog = buttonLog;
			Global.runTextOut.Clear();
			// Prefills the prompt text and puts the caret after it, so typing continues the prompt
			// line.
			Global.runTextIn.Text = "InputText: ";
			Global.runTextIn.SelectionStart = Global.runTextIn.Text.Length;
			
			ClearOutput();

			// The new Calc instance is not stored by this form.
			new Calc( iMaxDigits);
			
			// A startup command line runs only once, because GetParms sets Global.parmsDone;
			// reopening the window does not run it again.
			if ( Global.command != "" && !Global.parmsDone ) {
				MultiID.WriteTLn2( "Command line was: " + Global.command );
				string st; GetParms( out st ); Calculate( ref st );
			}
			// End initialization
	
			Common.running = false;
			// Make RUNNING captions invisable...
			labelRunning.Text = "";

			Common.DoubleSpace();

			Global.runTextIn.Focus();	

		}

		/// <summary>
		/// Event wrapper; the parameterless overload is also called by F8, RestoreF4 and the
		/// newline check in TextChanged.
		/// </summary>
		private void buttonCalculate_Click(object sender, System.EventArgs e)
		{
			buttonCalculate_Click();
		}
		private void buttonCalculate_Click()
		{
			// The loop repeats only after an exception. On the retry the input box has usually
			// been cleared already, so st is empty and the loop exits without calculating again.
			while(true) 
			{
				try
				{
					// Returning while a calculation runs keeps a second Enter or F8 from starting
					// a nested calculation.
					if ( Common.running == true ) break;		// Calculating
					Global.runTextIn.Focus();
					string st = Global.runTextIn.Text; st = st.Trim();
					// The box is cleared before calculating, so it is empty while the calculation
					// runs and stays empty if the calculation throws.
					ClearInput();
					if (st != "" ) Calculate( ref st );
				}

				catch( System.SystemException theException ) 
				{
					System.Windows.Forms.MessageBox.Show( "Calc: Run-time error\n" + 
						theException.Message.ToString(), 
						Global.title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					// Setting muAbort also means a later close skips the ask-twice check in
					// memberFormClosing.
					MultiID.muAbort = true;
					// Make RUNNING captions invisable...
					labelRunning.Text = "";
					Common.running = false; 
					buttonSaveAll.Enabled = true; 
					buttonRestoreAll.Enabled = true; 
					menuItemRestart.Enabled = true; 
					continue;
				}
				break;   /* End While... */
			}

		}


		/// <summary>
		/// Stores the command in history, then disables Save All, Restore All and Restart until
		/// RunCalc returns, since those also use Common.running. If RunCalc throws, the rest of
		/// this method is skipped and the catch in buttonCalculate_Click re-enables them.
		/// </summary>
		public void Calculate( ref string st )
		{
			Common.AddCom( st, " " );	// Store user command.
			buttonSaveAll.Enabled = false; 
			buttonRestoreAll.Enabled = false; 
			menuItemRestart.Enabled = false;
			Common.running = true; 
			// Clears status requests so that a request left from an earlier run is not answered.
			MultiID.statReq = false; 
			MultiID.statReq2 = false; 
			// Make RUNNING captions visable...
			labelRunning.Text = "**Running**";
			
			Common.RunCalc( st );

			// Make RUNNING captions invisable...
			labelRunning.Text = "";
			Common.running = false; 
			buttonSaveAll.Enabled = true; 
			buttonRestoreAll.Enabled = true; 
			menuItemRestart.Enabled = true; 
			// A quit requested during the calculation is handled here, once running is false, so
			// TotalQuit shows its prompt instead of only aborting.
			if ( Common.tQuitReq ) { Common.tQuitReq = false; TotalQuit();	}
			FocusBothUs();
		}

		/// <summary>
		/// Moves the output caret to the end and focuses that box so the latest text scrolls into
		/// view, then gives focus back to the input box.
		/// </summary>
		public static void FocusBothUs()
		{
			Global.runTextOut.Select( Global.runTextOut.Text.Length, 0 );
			Global.runTextOut.Focus();
			Global.runTextIn.Focus();		// Note: Focus set to TextIn...
		}

		/// <summary>
		/// Retrieves program parameters
		/// </summary>
		private static void GetParms( out string st )
		{
			// Accept one of the following
			//  <> = Startup Dialog Box (ChDir if last Run dir is diff)
			//  <file.ext>  	
			//  <file.ext> <command line>
			//  <*.ext> 
			//  <*.ext> <command line > 
			//  <full path file.ext>  	
			//  <full path file.ext> <command line>
			//  <full path *.ext> 
			//  <full path *.ext> <command line>
			//  <filenames w\space need quotes> 
			//  <filenames w\space need quotes> <command line >   

			string fChgD = "", 
				_tFile = ""; 
			int k;
			st = "";
			
			// Runs at most once; a repeat call returns with st empty.
			if ( Global.parmsDone ) return; else Global.parmsDone = true;
			st = Global.command;	//command ( CHDIR(c:\...) START CALC(A) )
			Common.DelTabs( ref st );
			// Example: for `"C:\My Dir\a.txt" CALC`, ap is 16, the last backslash k is 10, and
			// fChgD becomes `ChDir("C:\My Dir\")`. The text from a.txt onward is left for the
			// block below to split at its first space.
			int ap = st.IndexOf('"',1);											// ap = 2nd quote
			if ( st != "" &&  st[0] == '"' ) {									// C:\<f1>"
				// An opening quote with no closing quote returns the raw command in st and skips
				// seeding history.
				if ( ap < 0 ) return;
				k = st.LastIndexOf('\\');
				if ( k > 0 ) { 													// ..\<path>"<f>"
					fChgD = "ChDir("+ st.Substring(0, k + 1 ) + "\")";	// ..\<path>
					Common.ReplaceAt( ref st, ap, ' ' );							// <path>"<f> "
					st = st.Substring( k + 1 ).Trim(new char[] {' '});			//  <f> "
				} else {														// "<f>"
					// Quoted name with no backslash: the name is taken from between the quotes,
					// and st drops past the closing quote only if GetFName accepts the name.
					_tFile = st.Substring( 1, ap - 1).Trim(new char[] {' '}); 	// <f>
					if ( Calc.GetFName( ref _tFile ) ) {						// <ValidName> or *.ext
						st = st.Substring( ap+1).TrimStart(new char[] {' '} );	// ..<command line>
					}
				}
			}
			// When no file name has been taken yet, the first space-delimited word is the
			// candidate, or the whole string if it has no space.
			if ( _tFile == "" ) {												// <f>  Nocd
				ap = st.IndexOf( ' ');
				if ( ap < 0 ) ap = st.Length;
				_tFile = st.Substring( 0, ap );
				if ( Calc.GetFName( ref _tFile ) ) {							// <ValidName> or *.ext
					Common.DelNPBls( ref st, ap );								// <command line>
				}
			}
			// Rebuilds the command as the ChDir part, the file and the remaining command; leading
			// spaces are trimmed so that empty parts leave no gap.
			st = (fChgD + " " + (_tFile + " " + st).TrimStart(new char[] {' '})).TrimStart(new char[] {' '});
			if ( st != "" )  {  // A full file name was entered at command line
				// Seeds history slot 1 and sets cComs to 1 so F3 and PageUp recall the startup
				// command; this needs the arrays from Run to have at least two slots.
				Common.comHL[1] = st;
				Common.comPF[1] = " ";
				Common.cComs = 1;
			}
		}

		private static void ClearInput()
		{
			Global.runTextIn.Text = "";
		}

		public static void ClearOutput()
		{
			// Empties the output box and writes its header line; output written earlier is lost.
			Common.DoubleSpace();
			Global.runTextOut.Text = "";
			MultiID.WriteLn2( Global.runTextOut, null, "Output Screen:" );
			Global.runTextIn.Focus(); 
		}

		public static void HelpForm()
		{
			// A help window opens only while Global.helpUp is below 3; the counter is not changed
			// here.
			if ( Global.helpUp < 3 ) {
				HelpForm newForm = new HelpForm();
				Global.runTextIn.Focus();
				newForm.Show();
				newForm.Help();
			}
		}

		private void buttonAbortCalc_Click(object sender, System.EventArgs e)
		{
			// Sets a flag for the calculation code to read; when no calculation is running it does
			// nothing.
			if ( Common.running == true ) MultiID.abortCalc = true; 
			Global.runTextIn.Focus();
		}

		private void buttonClearLogFile_Click(object sender, System.EventArgs e)
		{
			Common.ClearLog();
			SetLogCaption();
			FocusBothUs();
		}

		private void buttonClearInput_Click(object sender, System.EventArgs e)
		{
			Global.runTextIn.Text = "";
			Global.runTextIn.Focus();
		}

		private void buttonClearOutput_Click(object sender, System.EventArgs e)
		{
			ClearOutput();
		}

		private void buttonLog_Click(object sender, System.EventArgs e)
		{
			// The log button was handed to Common as runCmdLog in Run, and its caption is not set
			// here.
			Common.ToggleLogg();
			FocusBothUs();
		}

		private void buttonPause_Click(object sender, System.EventArgs e)
		{
			WaitForPause();
		}

		private void buttonQuit_Click(object sender, System.EventArgs e)
		{
			// Clearing tQuitFlag makes closing show the StartupForm again instead of ending the
			// program.
			tQuitFlag = false;
			Close();
		}

		private void buttonConfiguration_Click(object sender, System.EventArgs e)
		{
			// Common.configUp is tested but not set here.
			if( Common.configUp ) return;
			ConfigForm newForm = new ConfigForm();
			Global.runTextIn.Focus();
			newForm.Show();
			newForm.Config();
		}

		private void buttonRestoreAll_Click(object sender, System.EventArgs e)
		{
			// Sets running itself so Calculate, Restart and Save All refuse to start during the
			// restore; ChkResSav gets mode 1 here and mode 2 in Save All.
			if ( Common.running == true ) return; 	// Calculating

			Common.DoubleSpace();
			
			Common.running = true; 
			buttonRestoreAll.Enabled = false; 
			buttonSaveAll.Enabled = false;
			Calc.ChkResSav( 1, "");
			buttonRestoreAll.Enabled = true; 
			buttonSaveAll.Enabled = true; 
			Common.running = false;
			FocusBothUs();
		}

		private void buttonRestoreInput_Click(object sender, System.EventArgs e)
		{
			// Common.historyUp is tested but not set here.
			if( Common.historyUp ) return;
			HistoryForm newForm = new HistoryForm();
			Global.runTextIn.Focus();
			newForm.Show();
			newForm.History();
		}

		private void buttonSaveAll_Click(object sender, System.EventArgs e)
		{
			Common.DoubleSpace();

			if ( Common.running == true ) return; 	// Calculating

			Common.running = true; 
			buttonRestoreAll.Enabled = false; 
			buttonSaveAll.Enabled = false;
			Calc.ChkResSav( 2, "");
			buttonRestoreAll.Enabled = true; 
			buttonSaveAll.Enabled = true; 
			Common.running = false;
			FocusBothUs();
		}

		private void buttonStatusOfCalc_Click(object sender, System.EventArgs e)
		{
			// Both status flags are set only during a calculation, for the calculation code to
			// read.
			if ( Common.running == true ) { MultiID.statReq = true;  MultiID.statReq2 = true; } 
			FocusBothUs();
		}
		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// Shown modally; the dialog is disposed only when it returns OK, and any exception
				// goes to the console.
				AboutForm aboutForm = new AboutForm();
				aboutForm.ShowDialog(); 
				if ( aboutForm.DialogResult ==  System.Windows.Forms.DialogResult.OK ) { 
					aboutForm.Dispose(); 
				}
			} 
			catch( System.Exception theException )
			{
				System.Console.WriteLine(theException.Message.ToString());
			}
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			tQuitFlag = true;
			Close();
		}

		private void menuItemHelpForm_Click(object sender, System.EventArgs e)
		{
			Common.DoubleSpace();
			HelpForm();
		}

		private void menuItemPause_Click(object sender, System.EventArgs e)
		{
			WaitForPause();
		}

		private void menuItemRestart_Click(object sender, System.EventArgs e)
		{
			// Refused while running; otherwise it clears the output and builds a fresh Calc
			// without a digit count.
			if ( Common.running == true ) return;	// Calculating. 
			Common.running = true;
			ClearOutput();
			new Calc();
			Common.running = false; 
		}

		public void SetLogCaption()
		{
			// The caption is written only when it differs from the current text.
			if( MultiID.logg ) {
				if( buttonLog.Text != "Logging Is On" )
				buttonLog.Text = "Logging Is On";
			} else 
				if( buttonLog.Text != "Logging Is Off" )
				buttonLog.Text = "Logging Is Off";
		}
		private void timerRun_Tick(object sender, System.EventArgs e)
		{
			// Calls DoEvents on each 1000 ms tick so that queued window messages are processed.
			System.Windows.Forms.Application.DoEvents();
		}


/// <summary>
/// This function will assign functionality to F1-F12
/// </summary>
		private void FunctionKeys(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Shared by both boxes. Keys are tested in order, and the first match acts and
			// returns. Ctrl tests compare ModifierKeys to Control exactly, so Ctrl+Shift+F2 counts
			// as plain F2 and calls TotalQuit.
			if ( e.KeyCode == System.Windows.Forms.Keys.F1 ) { //F1-Help
				HelpForm();
				return;
			}
			if ( e.KeyCode == System.Windows.Forms.Keys.F2 ) { //Ctrl+F2-Restart, F2-Quit
				if ( System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control ) {
					menuItemRestart_Click(sender, e);
				} 
				else {
					TotalQuit();
				}
				return;
			}
			if ( e.KeyCode == System.Windows.Forms.Keys.F3 ) { //F3
				RestoreF3();
				return;
			}
			if ( e.KeyCode == System.Windows.Forms.Keys.F4 ) { //F4
				RestoreF4();
				return;
			}
			if ( e.KeyCode == System.Windows.Forms.Keys.F5 ) { //F5-Status
				buttonStatusOfCalc_Click(sender, e);
				return;
			}
			if ( e.KeyCode == System.Windows.Forms.Keys.F6 ) { //F6-Configuration
				buttonConfiguration_Click(sender, e);
				return;
			}

			if ( e.KeyCode == System.Windows.Forms.Keys.F7 ) { //F7-Restore Input History
				buttonRestoreInput_Click(sender, e);
				return;
			}
			if ( e.KeyCode == System.Windows.Forms.Keys.F8 ) { //F8-Calculate
				buttonCalculate_Click();
				return;
			}
			if ( e.KeyCode == System.Windows.Forms.Keys.F9 ) { //F9-Toggle Log
				
				if ( System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control )	{
					buttonClearLogFile_Click(sender, e);
				} else {
					buttonLog_Click(sender, e);
				}
			    return;
			}
			if ( e.KeyCode == System.Windows.Forms.Keys.F10 ) { //F10-Clear Input 
				buttonClearInput_Click(sender, e);
				return;
			}
			if ( e.KeyCode == System.Windows.Forms.Keys.F11 ) { //F11-Clear Output
				buttonClearOutput_Click(sender, e);
				return;
			}
			if ( e.KeyCode == System.Windows.Forms.Keys.F12 ) { //F12-Pause
				buttonPause_Click(sender, e);
				return;
			}
			// Z or S without Ctrl falls through to the Escape test and then does nothing, so the
			// letter is typed normally.
			if (e.KeyCode == System.Windows.Forms.Keys.Z) //Ctrl+z-Restore All
				if ( System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control )	{
			    e.Handled = true; e.SuppressKeyPress = true; // Mono's own Undo would follow and fail
			    buttonRestoreAll_Click(sender, e);
				return;
			}	    
			if (e.KeyCode == System.Windows.Forms.Keys.S) //Ctrl+s-Save All
				if ( System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control )	{
				e.Handled = true; e.SuppressKeyPress = true;
				buttonSaveAll_Click(sender, e);
				return;
			}
			// Esc aborts a running calculation and otherwise clears the input box.
			if( e.KeyCode == System.Windows.Forms.Keys.Escape ) // Esc-Abort Calc / Clear Input
			{
				if ( Common.running == true ) {
					MultiID.abortCalc = true;
					Global.runTextIn.Focus();
				} else {
					ClearInput();
				}
			}

		}

		private void richTextIn_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// After KeyDown loads a history entry, this puts the caret at the end of the loaded
			// text.
			if( e.KeyCode == System.Windows.Forms.Keys.PageUp || e.KeyCode == System.Windows.Forms.Keys.PageDown ) 
				Global.runTextIn.Select(  Global.runTextIn.Text.Length, 0 );
		}

		private void richTextIn_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.PageUp) { //PageUp-Previous command
				// Walks the history index, clamped to 1..cComs. With cComs 3 and iComs 1, PageUp
				// gives 2, then 3, and stays at 3; PageDown gives 2, then 1, and 0 is raised back
				// to 1 below.
				Common.iComs = Math.Min(Common.iComs + 1, Common.cComs); 
				e.Handled = true; // Don't move to the next control

			}else
				if (e.KeyCode == System.Windows.Forms.Keys.PageDown) { //PageDown-Next command
				Common.iComs = Math.Min(Common.iComs - 1, Common.cComs) ;
			}
			else
			{ // Call  function keys...
				FunctionKeys(sender, e);
				return; // Get out....
			}
			
			Common.iComs = Math.Max(Common.iComs, 1);
			// With no recorded commands the input text is left as it is.
			if(Common.cComs > 0) // Always check for zero recorded commands...
				Global.runTextIn.Text = Common.comHL[Common.iComs];
			
		}

		private void richTextOut_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{

			FunctionKeys(sender, e);

		}

		private void richTextIn_TextChanged(object sender, System.EventArgs e)
		{
			// Runs on every edit. After spaces are trimmed, a trailing newline submits the text
			// unless the character before it is + or -. So "2+3\n" calculates, while "2+\n" only
			// adds a line break.
			string st = Global.runTextIn.Text;
			st = st.Trim(new char[] {' '});			// Trim off the spaces on both ends...
			int n = st.Length;
			if ( n > 0 ) {
				if ( st[n-1] == '\n' ) {
					if ( n > 1 ) {
						if (st[n-2] == '-' || st[n-2] == '+') { 
							return;
						}
					}
					buttonCalculate_Click();
				}
			}
		}


		public void TotalQuit()
		{
			// During a calculation the first quit only aborts it; a second request after the
			// calculation ends shows the confirmation.
			if ( Common.running == true ) { MultiID.abortCalc = true; return; }	// Abort a Calc...
			System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show(
"Do you wish to totally Quit " + Global.pName + "?     \n" +
"\n"+
"To Quit select OK or Hit Enter\n" +
"\n"+
"To Cancel Quit select Cancel or\n      Hit the ESC key\n",
				Global.title,
				MessageBoxButtons.OKCancel,
				MessageBoxIcon.Information );
			// OK sets tQuitFlag so that closing ends the whole program; focus returns to the input
			// box either way.
			if ( dr == System.Windows.Forms.DialogResult.OK ) {
				tQuitFlag = true;
				Close();
			}
			Global.runTextIn.Focus();
		}
			

		public void WaitForPause()
		{
			//  This routine uses a messageBox to pause a session...

			buttonPause.Text = "OK";
			// The modal box blocks until OK. The paused span is then added to MultiID.time0: for
			// example, TimerF readings of 10.0 before and 25.5 after shift time0 by 15.5.
			double tSec =  MultiID.TimerF();
			System.Windows.Forms.MessageBox.Show( Global.pName + 
				" is Paused. OK to Resume?", Global.title, 	MessageBoxButtons.OK, MessageBoxIcon.Information);
			buttonPause.Text = "Pause"; 
			double tPause = MultiID.TimerF() - tSec; 
			MultiID.time0 += tPause;
			Global.runTextIn.Focus();
		}

		private void RunForm_Resize(object sender, System.EventArgs e)
		{
			// Places the input box 18 px below the Quit button and makes it 98 px high; the output
			// box fills the rest. With Quit at Top 48 and Height 23, x is 89, the output starts at
			// 189, and at a client height of 529 it is 339 high.
			int  x = buttonQuit.Top + buttonQuit.Height + 18;
			int y = 98;
			richTextIn.SetBounds( 1, x, ClientRectangle.Width - 2, y );
			richTextOut.SetBounds( 1, x + y + 2, ClientRectangle.Width - 2, ClientRectangle.Height - x - y - 3 );
			
		}

		private void memberFormClosing(object sender, System.ComponentModel.CancelEventArgs e) 
		{
			// The first close with muAbort false sets it; if a calculation is running, the close
			// is cancelled and the user must close again. The second close finds muAbort already
			// true and goes ahead; when idle, the first close goes ahead.
			if ( MultiID.muAbort == false) {
				MultiID.muAbort = true;							// we actually are ending(2)...
				if ( Common.running == true) {
					MultiID.WriteSLn("When **Running**, select Quit twice to quit");
					Global.runTextIn.Focus();
					e.Cancel = true; return;		// Only continue if they are "meaning" it...
				}
			} 
			if ( MultiID.logg ) 
			{
				// The DateTimePicker is used only to get the current time for the closing log
				// line.
				DateTimePicker tWork = new DateTimePicker();
				MultiID.WriteLn("Log file "+Common.logFile+" Closed "+tWork.Value.ToString());
				MultiID.WriteLn( null, MultiID.outL );
				MultiID.outL.Close();
				MultiID.logg = false;
			}

			this.Hide(); 
			// Clearing runFormUp lets a later Run open a new window; tQuitFlag then decides
			// whether the StartupForm quits or is shown again.
			Global.runFormUp = false;				// form closing...
			if ( tQuitFlag ) 
			{
				Dispose( true );	// this will free up all resources used by and in this form
				objStartupForm.TotalQuit();
			} 
			else 
			{
				objStartupForm.Show();
			}
		} // End of Form closing Event

		private void RestoreF3() 
		{
			// Loads the newest command, slot cComs, with the caret at its end, and resets iComs so
			// PageDown steps back from it.
			if( Common.cComs > 0) {
				Global.runTextIn.SelectionStart = 0;
				Global.runTextIn.Text = Common.comHL[Common.cComs];
				Global.runTextIn.SelectionStart = Common.comHL[Common.cComs].Length;
				Common.iComs = Common.cComs;
				Global.runTextIn.Focus();
			}
		}
		
		
		private void RestoreF4()
		{
			// Loads the newest command like RestoreF3 but submits it at once; iComs is left
			// unchanged.
			if( Common.cComs > 0) {
				Global.runTextIn.SelectionStart = 0;
				Global.runTextIn.Text = Common.comHL[Common.cComs];
				Global.runTextIn.SelectionStart = Common.comHL[Common.cComs].Length;
				buttonCalculate_Click();
			}
		}
		private void menuItemRestoreF3_Click(object sender, EventArgs e)
		{
			RestoreF3();
		
		}

		private void menuItemRestoreF4_Click(object sender, EventArgs e)
		{
			RestoreF4();
		}


	}
}
