/*
 * Shows the program's current settings as a read-only, fixed-width listing of one label and one
 * value per line, taken from static fields of Calc, MultiID, MultiFD and Common. Config must be
 * called after construction. It claims the single configuration slot in Common.configUp, or
 * disposes the new form if another window already holds the slot. DisplayConfig rebuilds the whole
 * listing when the window opens and on each File > Refresh, using Item and PLn. Exit, Escape, the
 * Closing event and the half-second timer all clear Common.configUp, so a later window can open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MyNamespace
{
	/// <summary>
	/// The configuration window: a read-only view of the settings that Calc.CalWriteConfig saves
	/// in Config.XPC, read from the same fields when it opens and on Refresh. The settings are
	/// changed by commands typed in the run window.
	/// </summary>

	public class ConfigForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RichTextBox richTextConfig;
		private System.Windows.Forms.MainMenu mainMenuConfig;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemRefresh;
		private System.Windows.Forms.MenuItem menuItemDash;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.Timer timerConfig;
		/// <summary>
		/// Owns timerConfig, so disposing this container in Dispose also stops the timer.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public ConfigForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfigForm));
			this.richTextConfig = new System.Windows.Forms.RichTextBox();
			this.mainMenuConfig = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemRefresh = new System.Windows.Forms.MenuItem();
			this.menuItemDash = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.timerConfig = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// richTextConfig
			// 
			this.richTextConfig.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.richTextConfig.Location = new System.Drawing.Point(0, 0);
			this.richTextConfig.Name = "richTextConfig";
			this.richTextConfig.ReadOnly = true;
			this.richTextConfig.Size = new System.Drawing.Size(640, 560);
			this.richTextConfig.TabIndex = 0;
			this.richTextConfig.Text = "";
			this.richTextConfig.WordWrap = false;
			this.richTextConfig.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextConfig_KeyDown);
			// 
			// mainMenuConfig
			// 
			this.mainMenuConfig.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemFile});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemRefresh,
																						 this.menuItemDash,
																						 this.menuItemExit});
			this.menuItemFile.Text = "&File";
			// 
			// menuItemRefresh
			// 
			this.menuItemRefresh.Index = 0;
			this.menuItemRefresh.Text = "&Refresh";
			this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
			// 
			// menuItemDash
			// 
			this.menuItemDash.Index = 1;
			this.menuItemDash.Text = "-";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 2;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// timerConfig
			//
			this.timerConfig.Enabled = true;
			this.timerConfig.Interval = 500;
			this.timerConfig.Tick += new System.EventHandler(this.timerConfig_Tick);
			// 
			// ConfigForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(640, 560);
			this.Controls.Add(this.richTextConfig);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenuConfig;
			this.Name = "ConfigForm";
			this.Text = "ConfigForm";
			this.Resize += new System.EventHandler(this.ConfigForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ConfigForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// If a configuration window is already up, this new form disposes itself and leaves
		/// Common.configUp set, because the flag belongs to the window that set it.
		/// </summary>
		public void Config()
		{
			if (Common.configUp)
			{
				this.Dispose(true);
				return;
			}
			Common.configUp = true;
			this.Text      = Global.title + " - Configuration";

			DisplayConfig();
			richTextConfig.Focus();
		} // Config

		private void DisplayConfig()
		{
			// The same fields, in the same order, as Calc.CalWriteConfig writes them...
			string sN;

			// PLn only appends, so the box is cleared first; without this, Refresh would add a
			// second copy of the listing below the first.
			richTextConfig.Text = "";
			PLn("Settings saved in Config.XPC by Save All and >; commands typed");
			PLn("in the run window change them.");
			PLn("");
			// Sizes are kept in units of MultiID.muDMax digits and shown as digits: 10 units with
			// muDMax 8 shows 80.
			Item("Working digits (n M)", (Calc.fMC*MultiID.muDMax).ToString());
			Item("Maximum digits (SetMax)", (MultiID.mMax*MultiID.muDMax).ToString());
			Item("Digits not shown (n T)", (MultiFD.fTn*MultiID.muDMax).ToString());
			Item("Digits per group (n G)", MultiID.muDpG.ToString());
			if (MultiFD.fRound == 0) {sN = "V (truncate)";} else {sN = "U (round)";}
			Item("Rounding (U, V)", sN);
			if (Calc.degMode) {sN = "D (degrees)";} else {sN = "E (radians)";}
			Item("Angles (D, E)", sN);
			Item("History commands (SetC)", Common.mComs.ToString());
			Item("Digits displayed (SetD)", MultiID.maxDis.ToString());
			Item("SaveTop", OneZero(Common.saveTop));
			Item("AllowFHT", OneZero(MultiID.allowFHT));
			Item("ForceFHT", OneZero(MultiID.forceFHT));
			sN = OneZero(MultiID.diagOn);
			// Debug mode overrides the 0/1 diagnostics flag and shows -1.
			if (MultiID.debug) {sN = "-1";}
			Item("Diag", sN);
			Item("Time", OnOff(MultiID.timeIt));
			Item("AutoDisplay", OneZero(Common.autoD));
			Item("ScientificN", OneZero(MultiFD.scieN));
			Item("Current folder (ChDir)", Environment.CurrentDirectory);
			Item("Code file (XPCIn)", NoteName(Calc.xPCIn, 7));
			Item("Library file (XPLOut)", NoteName(Calc.xPLOut, 8));
			Item("Number file in (XPNIn)", NoteName(Calc.xPNIn, 7));
			Item("Number file out (XPNOut)", NoteName(Calc.xPNOut, 8));
			Item("Note (\"name\")", NoteName(Common.comI, 6));
			Item("Learned (X)", NoteName(Common.lrnL, 5));
			Item("LogScreen", OneZero(MultiID.logg));
			if (MultiID.logg) {Item("Log file", Common.logFile);}
			Item("BaseO", MultiID.baseO.ToString());
			Item("BaseI", MultiID.baseI.ToString());
			// Common.iTop must be a valid index into Common.nList.
			Item("Top entry (name=)", Common.nList[Common.iTop].Nm);
			Item("Quiet", OneZero(Common.quiet));
			Item("Echo", OnOff(Common.echoB));
			PLn("");
			Item("Home folder", Common.homeDir);
			richTextConfig.SelectionStart = 0;
		} // DisplayConfig

		private static string OneZero(bool b)
		{
			if (b) {return "1";} else {return "0";}
		} // OneZero

		private static string OnOff(bool b)
		{
			if (b) {return "On";} else {return "Off";}
		} // OnOff

		/// <summary>
		/// Index 0 means no entry is set. Otherwise the entry's name must have at least k
		/// characters, or Substring throws. With k = 7, a ten-character name yields its last three
		/// characters.
		/// </summary>
		private static string NoteName(int i, int k)
		{
			// The file name kept in a note entry's name after its prefix of k characters...
			if (i == 0) {return "(none)";}
			return Common.nList[i].Nm.Substring(k);
		} // NoteName

		private void Item(string name, string value)
		{
			// Pads the label to 27 characters so the values line up in the monospaced box;
			// "SaveTop" gets 20 spaces. A label of 27 or more characters is not cut, so its value
			// follows it directly.
			PLn(name.PadRight(27) + value);
		} // Item

		private void PLn(string p)
		{
			// Output p with a newline at end....
			richTextConfig.Text += p + "\n";
		} // PLn

		private void menuItemRefresh_Click(object sender, System.EventArgs e)
		{
			DisplayConfig();
		} // menuItemRefresh

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Common.configUp = false;
			this.Dispose(true);
		} // menuItemExit

		private void richTextConfig_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Common.configUp = false;
				this.Dispose(true);
			}
		} // richTextConfig_KeyDown

		private void ConfigForm_Resize(object sender, System.EventArgs e)
		{
			// Keeps a 1-pixel margin on every side; a 640 by 560 client area gives a 638 by 558
			// box at (1, 1).
			richTextConfig.SetBounds
				(1,
				1,
				this.ClientRectangle.Width - 2,
				this.ClientRectangle.Height - 2);
		} // ConfigForm_Resize

		private void ConfigForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Common.configUp = false;
		} // ConfigForm_Closing

		private void timerConfig_Tick(object sender, System.EventArgs e)
		{
			// To prevent hanging around...
			if (! Global.runFormUp)
			{
				// Polled every 500 ms: once the run window is gone, this window frees its slot and
				// closes itself.
				Common.configUp = false;
				this.Dispose(true);
			}
		} // timerConfig_Tick
	} // class ConfigForm
} // namespace MyNamespace
