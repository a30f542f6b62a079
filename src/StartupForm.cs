/*
 * Shows a startup window where the user sets the maximum digits per number and the maximum history
 * commands, then launches the calculator's run window. Main joins the command-line arguments into
 * Global.command, quoting where needed. When there are arguments it starts the run window at once,
 * before the message loop begins. Each TextChanged handler validates its box into a static flag,
 * and SetFonts turns that flag into bold text and the Run button's Enabled state. A timer hides
 * this window once the run window is up, and Escape, Exit or closing disposes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MyNamespace
{
	public class StartupForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonRun;
		private System.Windows.Forms.Button buttonExit;
		private System.Windows.Forms.Label labelMaxDigits;
		private System.Windows.Forms.TextBox textBoxMaxDigits;
		private System.Windows.Forms.TextBox textBoxMaxCommands;
		private System.Windows.Forms.Label labelMaxCommands;
		private System.Windows.Forms.RichTextBox richTextIntro;
		private System.Windows.Forms.Button buttonDefault;
		private System.Windows.Forms.Timer timerStartup;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Upper bounds used by the validators and the defaults written by SetDefault; all are
		/// static, so they are shared by every instance.
		/// </summary>
		private static int maxDigits, defaultDigits, maxCommands, defaultCommands;
		/// <summary>
		/// Validity flags for the two text boxes; Run is enabled only while both are true.
		/// </summary>
		private static bool bMaxDigits, bMaxCommands;
		/// <summary>
		/// Stays zero until Main sets it to 1 just before Application.Run; after that the timer
		/// counts ticks.
		/// </summary>
		private static int startupTicks = 0;

		public StartupForm()
		{
			InitializeComponent();
			maxDigits      = 33554600; 
			defaultDigits  = 33554600;  
			maxCommands    = 100000;
			defaultCommands= 1000;
			// Writing the box texts fires both TextChanged handlers, which fills in the flags and
			// fonts before the form is shown.
			SetDefault();
			Text = Global.title + " - Startup";
			Pr("");
			Pr("   "  + Global.name1);
			Pr("   "  + Global.name2);
			Pr("   "  + Global.version);
			Pr("   "  + Global.author);
			Pr("   "  + Global.address);
			Pr("");
			Pr("XPCalc is a calculator program with the following features:");
			Pr(      "");
			Pr(      "     Extra precision to millions of decimal places");
			Pr(      "     Uses Fast Hartley Transform to speed-up long multiplies");
			Pr(      "     Separate input and output notation, base 2 to base 36");
			Pr(      "     Efficient Transcendental functions");
			Pr(      "     Hyperbolic functions");
			Pr(      "     Greatest Common Divisor function");
			Pr(      "     Modulo arithmetic options");
			Pr(      "     Bernoulli numbers, Euler numbers, Euler's constant");
			Pr(      "     Boolean functions, Gamma and Psi functions");
			Pr(      "     Random number generator");
			Pr(      "     Can compute Pi to 16 million decimal digits");
			Pr(      "     Algebraic notation (not reverse polish)");
			Pr(      "     If-Then-Else statement");
			Pr(      "     Goto statement");
			Pr(      "     Can run XPCalc code from files");
			Pr(      "     Hot Help from F1 key");
			Pr(      "     Written in Microsoft Visual C# .NET 2003 for Windows");
			Pr(      "     Recommended by Dr. Clifford A. Pickover's in his books");
			Pr(      "     COMPUTERS AND THE IMAGINATION page 380, and");
			Pr(      "     MAZES FOR THE MIND pages 388 and 412.");
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StartupForm));
			this.richTextIntro = new System.Windows.Forms.RichTextBox();
			this.buttonRun = new System.Windows.Forms.Button();
			this.buttonExit = new System.Windows.Forms.Button();
			this.labelMaxDigits = new System.Windows.Forms.Label();
			this.labelMaxCommands = new System.Windows.Forms.Label();
			this.textBoxMaxDigits = new System.Windows.Forms.TextBox();
			this.textBoxMaxCommands = new System.Windows.Forms.TextBox();
			this.buttonDefault = new System.Windows.Forms.Button();
			this.timerStartup = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// richTextIntro
			// 
			this.richTextIntro.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(208)), ((System.Byte)(244)), ((System.Byte)(255)));
			this.richTextIntro.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.richTextIntro.ForeColor = System.Drawing.Color.Blue;
			this.richTextIntro.Location = new System.Drawing.Point(0, -8);
			this.richTextIntro.Name = "richTextIntro";
			this.richTextIntro.ReadOnly = true;
			this.richTextIntro.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.richTextIntro.Size = new System.Drawing.Size(464, 480);
			this.richTextIntro.TabIndex = 7;
			this.richTextIntro.Text = "";
			this.richTextIntro.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonRun_KeyDown);
			// 
			// buttonRun
			// 
			this.buttonRun.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.buttonRun.Location = new System.Drawing.Point(480, 432);
			this.buttonRun.Name = "buttonRun";
			this.buttonRun.Size = new System.Drawing.Size(40, 24);
			this.buttonRun.TabIndex = 0;
			this.buttonRun.Text = "Run";
			this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
			this.buttonRun.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonRun_KeyDown);
			// 
			// buttonExit
			// 
			this.buttonExit.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.buttonExit.Location = new System.Drawing.Point(536, 432);
			this.buttonExit.Name = "buttonExit";
			this.buttonExit.Size = new System.Drawing.Size(40, 23);
			this.buttonExit.TabIndex = 1;
			this.buttonExit.Text = "Exit";
			this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
			this.buttonExit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonRun_KeyDown);
			// 
			// labelMaxDigits
			// 
			this.labelMaxDigits.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.labelMaxDigits.Location = new System.Drawing.Point(472, 88);
			this.labelMaxDigits.Name = "labelMaxDigits";
			this.labelMaxDigits.Size = new System.Drawing.Size(128, 16);
			this.labelMaxDigits.TabIndex = 2;
			this.labelMaxDigits.Text = "Max Digits in a Number";
			// 
			// labelMaxCommands
			// 
			this.labelMaxCommands.Location = new System.Drawing.Point(472, 192);
			this.labelMaxCommands.Name = "labelMaxCommands";
			this.labelMaxCommands.Size = new System.Drawing.Size(144, 16);
			this.labelMaxCommands.TabIndex = 3;
			this.labelMaxCommands.Text = "Max Commands in History";
			// 
			// textBoxMaxDigits
			// 
			this.textBoxMaxDigits.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.textBoxMaxDigits.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxMaxDigits.Location = new System.Drawing.Point(496, 104);
			this.textBoxMaxDigits.Name = "textBoxMaxDigits";
			this.textBoxMaxDigits.Size = new System.Drawing.Size(72, 20);
			this.textBoxMaxDigits.TabIndex = 4;
			this.textBoxMaxDigits.Text = "33554600";
			this.textBoxMaxDigits.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonRun_KeyDown);
			this.textBoxMaxDigits.TextChanged += new System.EventHandler(this.textBoxMaxDigits_TextChanged);
			// 
			// textBoxMaxCommands
			// 
			this.textBoxMaxCommands.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxMaxCommands.Location = new System.Drawing.Point(496, 208);
			this.textBoxMaxCommands.Name = "textBoxMaxCommands";
			this.textBoxMaxCommands.Size = new System.Drawing.Size(72, 20);
			this.textBoxMaxCommands.TabIndex = 5;
			this.textBoxMaxCommands.Text = "1000";
			this.textBoxMaxCommands.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonRun_KeyDown);
			this.textBoxMaxCommands.TextChanged += new System.EventHandler(this.textBoxMaxCommands_TextChanged);
			// 
			// buttonDefault
			// 
			this.buttonDefault.Location = new System.Drawing.Point(480, 280);
			this.buttonDefault.Name = "buttonDefault";
			this.buttonDefault.Size = new System.Drawing.Size(104, 24);
			this.buttonDefault.TabIndex = 6;
			this.buttonDefault.Text = "Default Settings";
			this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
			this.buttonDefault.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonRun_KeyDown);
			// 
			// timerStartup
			// 
			this.timerStartup.Enabled = true;
			this.timerStartup.Tick += new System.EventHandler(this.timerStartup_Tick);
			// 
			// StartupForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(600, 470);
			this.Controls.Add(this.buttonDefault);
			this.Controls.Add(this.textBoxMaxCommands);
			this.Controls.Add(this.textBoxMaxDigits);
			this.Controls.Add(this.labelMaxCommands);
			this.Controls.Add(this.labelMaxDigits);
			this.Controls.Add(this.buttonExit);
			this.Controls.Add(this.buttonRun);
			this.Controls.Add(this.richTextIntro);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "StartupForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "<App.Title> - Startup";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonRun_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.memberFormClosing);
			this.ResumeLayout(false);

		}
		#endregion

		[STAThread]
		static void Main(string[] args)
		{
			// Global is constructed before any of its static fields are read below.
			new Global();
			string st;
			int i;

			for(i = 0; i < args.Length; i++)
			   {
				st = args[i];
				if(i == 0)
				   {
					// The first argument is quoted when its second and third characters are ":\"
					// or it contains a space, so C:\x.txt becomes "C:\x.txt"; later arguments are
					// quoted only when they contain spaces.
					if((st.Length > 2 && st.Substring(1, 2) == ":\\") || st.IndexOf(' ') >= 0) st = '"' + st + '"';
				   }
				else
				   {
					if(st.IndexOf(' ') >= 0) st = '"' + st + '"';
				   }
				Global.command = Global.command + " " + st;
			   }

			// True only when no argument changed the command, so an empty argument list leaves the
			// window waiting for the user.
			Global.parmsDone = (Global.command == "");
			StartupForm fm = new StartupForm();
			if(!Global.parmsDone)
			   {
			    fm.buttonRunCalc();
			   }
			startupTicks = 1;
			// If the immediate run already disposed this form, the message loop is not started on
			// it.
			if(!fm.IsDisposed) Application.Run(fm);
		}

		void Pr(string st)
		   {
			// Each line is indented by three spaces and ends in a newline; the whole Text is
			// rebuilt on every call.
			richTextIntro.Text = richTextIntro.Text + "   " + st + "\n";
		   }

		private void textBoxMaxDigits_TextChanged(object sender, System.EventArgs e)
		{
			string s = textBoxMaxDigits.Text; 
			string st;
			int i, j;
			// Writing Text back inside its own TextChanged can re-enter this handler, but the
			// re-entry finds nothing left to trim.
			st = s.TrimStart(' '); 
			textBoxMaxDigits.Text = st;
			if(Global.IsInt32(st))
			   {
			    i = Convert.ToInt32(st);
			    // Only 1 through maxDigits counts as valid, so "0" or "33554601" clears the flag
			    // and disables Run.
			    bMaxDigits = ((1 <= i) && (i <= maxDigits));
			   }
			else
			   {
				bMaxDigits = false;
			   }
			j = st.Length;
			// A trailing space is removed and the caret moved to the end, so typing continues
			// after the digits.
			if(j > 0 && st[j - 1] == ' ')
			   {
				st = st.TrimEnd(' ');
				textBoxMaxDigits.Text = st;
				textBoxMaxDigits.SelectionStart = st.Length;
			   }
			SetFonts();
		}

		/// <summary>
		/// Same steps as the digits handler but bounded by maxCommands, so 100001 is rejected.
		/// </summary>
		private void textBoxMaxCommands_TextChanged(object sender, System.EventArgs e)
		{
			string s = textBoxMaxCommands.Text; 
			string st;
			int i, j;
			st = s.TrimStart(' '); 
			textBoxMaxCommands.Text = st;
			if(Global.IsInt32(st))
			   {
			    i = Convert.ToInt32(st);
			    bMaxCommands = ((1 <= i) && (i <= maxCommands));
			   }
			else
			   {
				bMaxCommands = false;
			   }
			j = st.Length;
			if(j > 0 && st[j - 1] == ' ')
			   {
				st = st.TrimEnd(' ');
				textBoxMaxCommands.Text = st;
				textBoxMaxCommands.SelectionStart = st.Length;
			   }
			SetFonts();
		}

		private void buttonDefault_Click(object sender, System.EventArgs e)
		{
			SetDefault();
		}

		private void SetDefault()
		{
			textBoxMaxDigits.Text		= defaultDigits.ToString(); 
			textBoxMaxCommands.Text		= defaultCommands.ToString(); 
			// Both flags are forced true directly, since the defaults lie inside their ranges.
			buttonRun.Enabled = (bMaxCommands = bMaxDigits = true);
		}

		private void buttonRun_Click(object sender, System.EventArgs e)
		{
			buttonRunCalc();
		}

		private void buttonRunCalc()
		{
			// Convert.ToInt32 throws on non-numeric text; the button path is guarded by Run's
			// Enabled state, and Main's path uses the defaults set in the constructor.
			int iMaxDigits = Convert.ToInt32(textBoxMaxDigits.Text); 
			int iMComs     = Convert.ToInt32(textBoxMaxCommands.Text);
			Hide();
			RunForm runForm = new RunForm();
			runForm.Show();
			// This form is passed in so the run window can reach back to it.
			runForm.Run(iMaxDigits, iMComs, this);
		}

		private void SetFonts()
		{
			if(bMaxDigits)
			   {
				textBoxMaxDigits.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			   }
			else
			   {
				textBoxMaxDigits.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			   }
			if(bMaxCommands)
			   {
				textBoxMaxCommands.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			   }
			else
			   {
				textBoxMaxCommands.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			   }
			buttonRun.Enabled = (bMaxDigits && bMaxCommands);
		}

		public void TotalQuit()
		   {
			this.Dispose();
		   }

		private void buttonExit_Click(object sender, System.EventArgs e)
		   {
			this.Dispose();
		   }

		private void buttonRun_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Wired to the KeyDown of the form and all its controls, so Escape anywhere closes the
			// startup window.
			if(e.KeyCode == Keys.Escape) this.Dispose(); 
		}

		private void timerStartup_Tick(object sender, System.EventArgs e)
		{
			// Counting starts only after Main has set the value to 1.
			if(startupTicks > 0) startupTicks++;
			if(Global.runFormUp && Visible)
			   { // shown by Application.Run after a command-line start: the run window takes the keys
				Hide();
				Global.objRunForm.Activate();
				Global.runTextIn.Focus();
			   }
			// With the timer's default 100 ms interval, it stops itself after about ten seconds.
			if(startupTicks > 100) timerStartup.Enabled = false;
		}

		void memberFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		   {
			this.Dispose();
		   }
	}
}
