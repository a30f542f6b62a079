/*
 * Shows one fixed text of usage notes in a read-only, monospaced box. Help must be called after
 * construction: it counts the form in Global.helpUp, sets the caption and loads the text that
 * HelpText builds. The private counted flag pairs that single increment with a single decrement in
 * HelpDown. Exit, Escape, the Closing event and the half-second timer all call HelpDown, so the
 * count drops once however many of them run. Several instances may be open at once, and each adds
 * and removes only its own one.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MyNamespace
{
	/// <summary>
	/// The help window: a read-only list of the statements, numbers, operators, functions,
	/// procedures, single-letter commands, keys and files. Up to three may be open; each one
	/// counts itself in Global.helpUp while it is up.
	/// </summary>

	public class HelpForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Read-only and without word wrap, because the help lines are laid out in columns for a
		/// fixed-width font.
		/// </summary>
		private System.Windows.Forms.RichTextBox richTextHelp;
		private System.Windows.Forms.MainMenu mainMenuHelp;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemExit;
		/// <summary>
		/// Created inside components with a 500 ms interval; it polls for the run window and shuts
		/// this form when that window is gone.
		/// </summary>
		private System.Windows.Forms.Timer timerHelp;
		/// <summary>
		/// Container that owns timerHelp; Dispose disposes it, which also stops the timer.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set only by Help and cleared only by HelpDown, so Global.helpUp goes up and down at most
		/// once per form, even when several close paths run for the same window.
		/// </summary>
		private bool counted; // this form is counted in Global.helpUp

		/// <summary>
		/// InitializeComponent only builds the controls; the text, caption and count come from
		/// Help, which must be called next.
		/// </summary>
		public HelpForm()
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
			// Managed parts, the timer among them, are released only when disposing is true;
			// base.Dispose runs in both cases.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HelpForm));
			this.richTextHelp = new System.Windows.Forms.RichTextBox();
			this.mainMenuHelp = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.timerHelp = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// richTextHelp
			// 
			this.richTextHelp.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.richTextHelp.Location = new System.Drawing.Point(0, 0);
			this.richTextHelp.Name = "richTextHelp";
			this.richTextHelp.ReadOnly = true;
			this.richTextHelp.Size = new System.Drawing.Size(760, 540);
			this.richTextHelp.TabIndex = 0;
			this.richTextHelp.Text = "";
			this.richTextHelp.WordWrap = false;
			this.richTextHelp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextHelp_KeyDown);
			// 
			// mainMenuHelp
			// 
			this.mainMenuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemFile});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemExit});
			this.menuItemFile.Text = "&File";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 0;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// timerHelp
			//
			this.timerHelp.Enabled = true;
			this.timerHelp.Interval = 500;
			this.timerHelp.Tick += new System.EventHandler(this.timerHelp_Tick);
			// 
			// HelpForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(760, 540);
			this.Controls.Add(this.richTextHelp);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenuHelp;
			this.Name = "HelpForm";
			this.Text = "HelpForm";
			this.Resize += new System.EventHandler(this.HelpForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.HelpForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Call once per form: counted is a flag, not a tally, so a second call would raise
		/// Global.helpUp again while HelpDown lowers it only once.
		/// </summary>
		public void Help()
		{
			Global.helpUp++;
			counted = true;
			this.Text = Global.title + " - Help";

			// The text is built fresh on each call, so the FILES lines that name the history and
			// log files use Global.pName as it is at that moment.
			richTextHelp.Text = HelpText();
			// Caret at offset 0 so the box shows its first line, the STATEMENTS heading, when it
			// opens.
			richTextHelp.SelectionStart = 0;
			richTextHelp.Focus();
		} // Help

		/// <summary>
		/// Static because the text depends on no form state; only Global.pName changes it.
		/// </summary>
		private static string HelpText()
		{
			// Each string is one display line, and empty strings give the blank lines between
			// sections. The columns rely on spaces inside the literals and on the fixed-width
			// font, so keep the spacing when editing. A doubled backslash in a literal shows as
			// one backslash. The three file lines pad the built name to 17 characters to keep the
			// description column aligned: with pName "Calc", "CalcHist.txt" has 12 characters and
			// gets 5 spaces.
			string[] h = {
"STATEMENTS",
"",
"  Type statements in the input box and end the line with Enter (or press F8).",
"  A line that ends in + or - goes on in the next line. Statements are",
"  separated by ;. Results go into the top entry: X, until name= or Next",
"  selects another. Names start with a letter; case does not matter.",
"",
"  expr                     calculate expr into the top entry",
"  name=expr                set name (made if new); name becomes the top",
"  name=                    make name the top entry",
"  If expr Then statements [Else statements]",
"                           on one line; Then runs when expr is not 0",
"  label:                   a label at the start of a line",
"  Goto label               in a code file: go on at the line label:",
"  \"name\"                   note: name is the default file of I, W, J,",
"                           ReadN(), WriteN(), Run() and the XP...() names",
"  Rem text                 comment",
"  Echo On, Echo Off        show each line before it runs; Echo shows which",
"  @statements              run the line without showing it",
"",
"NUMBERS",
"",
"  123   -1.5   .25   6.02E23   1.6E-19   2`100   1,234,567.890,12",
"  A number starts with a digit 0-9 (or a point and a digit). In input bases",
"  above 10 the letters A-Z are digits too (base 16: 0FF). The exponent after",
"  E or ` is written in base ten and scales by a power of the input base; in",
"  bases above 14 E is a digit, so use `. Commas between digits are ignored.",
"",
"OPERATORS (binding tightest first)",
"",
"  ( )        grouping",
"  !x         not: 1 if x is 0, else 0",
"  x^y        power, right to left (2^3^2 = 2^9); x^-y is allowed",
"  x*y  x/y   multiply, divide",
"  y@x        angle of the point (x, y), as ATAN2(y'x)",
"  x#y        magnitude sqrt(x^2+y^2), as MAG(x'y)",
"  x%y        x modulo y",
"  x\\y        greatest common divisor",
"  x&y        and: 1 if both are not 0",
"  x+y  x-y   add, subtract",
"  x|y        or: 1 if either is not 0",
"  x<y  x<=y  x=y  x<>y  x!=y  x>=y  x>y",
"             compare: 1 if true, else 0",
"",
"  * / @ # % \\ & bind alike, and so do + - |; each of these two levels goes",
"  left to right: 17%5*2 = 4, 3#4*2 = 10, 0|1+1 = 2.",
"",
"FUNCTIONS",
"",
"  Arguments are separated by ' (an apostrophe): POW(2'10). The angles of the",
"  trigonometric functions are in degrees or radians (D, E).",
"",
"  ABS(x)      absolute value         GAML(a'x)    lower incomplete gamma",
"  ACOS(x)     arc cosine             GAMP(a'x)    regularized lower gamma",
"  ACOSH(x)    inverse cosh           GAMQ(a'x)    regularized upper gamma",
"  ASIN(x)     arc sine               GAMU(a'x)    upper incomplete gamma",
"  ASINH(x)    inverse sinh           GCD(x'y)     greatest common divisor",
"  ATAN(x)     arc tangent            INT(x)       integer part",
"  ATAN2(y'x)  angle of (x, y)        INV(x)       1/x",
"  ATANH(x)    inverse tanh           LAM(x)       Dirichlet lambda",
"  BERN(n)     Bernoulli number B(n)  LCM(x'y)     least common multiple",
"  BERND(n)    denominator of B(n)    LERCH(x's'a) sum of x^k/(a+k)^s",
"  BERNN(n)    numerator of B(n)      LN(x)        natural logarithm",
"  BETA(x)     Dirichlet beta         LNL(x)       ln(1+x)",
"  BETAC(x'y)  beta function B(x,y)   LOG(x)       logarithm base 10",
"  BINO(x'y)   binomial coefficient   LOP(x)       x less its last 8 digits",
"  COS(x)      cosine                 MAG(x'y)     sqrt(x^2+y^2)",
"  COSH(x)     hyperbolic cosine      MEANC(x'y)   arithmetic-geometric mean",
"  DILOG(x)    dilogarithm            MOD(x'y)     x modulo y",
"  E1(x)       exponential integral   POLYLOG(s'x) polylogarithm Li_s(x)",
"  ERF(x)      error function         POW(x'y)     x^y",
"  ERFC(x)     1-ERF(x)               POWM(x'y)    x^y modulo FMB",
"  ETA(x)      Dirichlet eta          PSI(x)       digamma",
"  EULER(n)    Euler number E(n)      RN(x)        random number, seed x",
"  EULERN(n)   E(n) from the table    SIN(x)       sine",
"  EXP(x)      e^x                    SINH(x)      hyperbolic sine",
"  EXPL(x)     e^x-1                  SQ(x)        x^2",
"  FAC(x)      factorial x!           SQRT(x)      square root",
"  FACM(x)     x! modulo FMB          TAN(x)       tangent",
"  FIB(x)      Fibonacci number       TANH(x)      hyperbolic tangent",
"  FRAC(x)     fractional part        TODEG(x)     radians to degrees",
"  GAM(x)      gamma function         TORAD(x)     degrees to radians",
"  GAM1(x)     gamma, other method    ZETA(x)      Riemann zeta",
"",
"  A missing second or third argument counts as 0.",
"",
"PROCEDURES (n: 0 = off, else on)",
"",
"  AllowFHT(n)      allow FHT multiplication (0 also ends ForceFHT)",
"  AutoDisplay(n)   show the top after each command",
"  Base(n)          input and output base, 2-36",
"  BaseI(n)         input base      BaseO(n)   output base",
"  BernM            top = highest Bernoulli number in the table",
"  Cat              Catalan's constant",
"  ChDir(\"folder\")  change the current folder; ChDir(\"\") goes home",
"  ClearBern        empty the Bernoulli table",
"  ClearEuler       empty the Euler table",
"  ClearHist        empty the input history",
"  ClearLog         empty the log file",
"  Diag, Diag(n)    diagnostics and timing on; Diag(0) off, Diag(-1) debug",
"  EchoScreen(n)    as LogScreen(n)",
"  EE               e = EXP(1)",
"  EulerC           Euler's constant gamma",
"  EulerM           top = highest Euler number in the table",
"  ForceFHT(n)      always multiply by FHT (1 also sets AllowFHT)",
"  GenBern(n)       make the Bernoulli table up to B(n)",
"  GenEuler(n)      make the Euler table up to E(n)",
"  Ln10             ln(10)",
"  LogScreen(n)     copy the screen output to the log file",
"  LX, LT           top = LastTop, the top before the last command",
"  Next             make the entry below the top the top (round)",
"  Pi               pi",
"  PiAA, PiAB       pi by two forms of the Borwein quartic method",
"  PiAGM            pi by the arithmetic-geometric mean",
"  PiGL             pi by Gauss-Legendre",
"  Pri, Pri(n)      show, set the priority -3..3",
"  Quiet, Quiet(n)  no messages about files and bases",
"  ReadN(\"f\")       read a number file",
"  Restore          as Restore All",
"  Run(\"f\")         run a code file",
"  Save             as Save All",
"  SaveTop(n)       keep the top before each command in LastTop",
"  ScieN, ScieN(n), ScientificN(n)  always use scientific notation",
"  SetC(n)          number of commands the input history keeps",
"  SetD(n)          most digits displayed",
"  SetMax(n)        most digits",
"  Time             time each command",
"  Ubiq             the ubiquitous constant, MEANC(1'sqrt(1/2))",
"  Write(\"text\"), Write(expr)      write text or a value",
"  WriteLn(\"text\"), WriteLn(expr)  write it and end the line",
"  WriteN(\"f\")      write the top to a number file",
"  XPCIn(\"f\")       default code file (J, Run())",
"  XPLOut(\"f\")      default library file name",
"  XPNIn(\"f\")       default number file to read (I, ReadN())",
"  XPNOut(\"f\")      default number file to write (W, WriteN())",
"",
"  With () or no argument, ReadN, WriteN and Run use the note \"name\".",
"",
"SINGLE LETTERS (they act on the top; n is the value of the top: 60 M)",
"",
"  A named number hides the letter of the same name. %, / and \\ act on the",
"  top only as a statement of their own (97;%): 97 % is read as the operator",
"  and is a syntax error.",
"",
"  A     AutoDisplay on/off             S     square",
"  B     run the learned line K times   T     hide the last n digits",
"  C     change sign                    U     round",
"  D     angles in degrees              V     truncate, no rounding",
"  E     angles in radians              W     write the number file",
"  F     factorial                      Xtext learn text up to ;",
"  G     n digits per group             Y     delete the top entry",
"  H     logging on/off                 Z     list all entries",
"  I     read the number file           %     FMB = top",
"  J     run the code file              /     top modulo FMB",
"  K     K = n, the count for B         \\     input, output base n",
"  L     round off the last 8 digits    $     restart",
"  M     n working digits               >     write Config.XPC",
"  N     next random number             <     read Config.XPC",
"  O     1/x                            ]     save the input history",
"  P     pi                             [     read the input history",
"  Q     quit                           ?     open this help",
"  R     square root",
"",
"RUN WINDOW KEYS",
"",
"  Enter        run the input; a line ending in + or - goes on",
"  F1           this help",
"  F2           quit (asks first)",
"  Ctrl+F2      restart",
"  F3           put the last command back in the input box",
"  F4           run the last command again",
"  F5           status of a running calculation",
"  F6           configuration",
"  F7           input history window",
"  F8           calculate",
"  F9           logging on/off",
"  Ctrl+F9      clear the log file",
"  F10          clear the input",
"  F11          clear the output",
"  F12          pause",
"  Ctrl+S       save all",
"  Ctrl+Z       restore all",
"  Esc          abort the calculation, or clear the input",
"  PageDown     older command from the input history",
"  PageUp       newer command from the input history",
"",
"INPUT HISTORY WINDOW KEYS",
"",
"  Enter, Space, right click   take the command at the cursor",
"  Delete       delete the command at the cursor (not if protected)",
"  Insert       protect it (#) or unprotect it",
"  + , -        (keypad) move to the command below, above",
"  Esc          close",
"  In the number boxes, Enter or a blank does Do It or Delete No.",
"",
"FILES",
"",
"  A name without a folder is looked for in the current folder, then in the",
"  home folder (where the program started), then in the program's folder.",
"",
"  .XPC             code: lines of statements",
"  .XPN             numbers: name = value",
"  AutoExec.XPC     run at every start and restart",
"  Config.XPC       the settings: > and Save All write it, < and Restore All read it",
"  Restore.XPC, Save0000.XPN, ...  all entries: Save All writes them",
"  FMB.XPN          FMB, written with Config.XPC",
"  " + (Global.pName + "Hist.txt").PadRight(17) + "the input history: ] and Save All write it, [ reads it",
"  " + (Global.pName + "Hist.Bak").PadRight(17) + "the history file before the last save",
"  " + (Global.pName + "Log.txt").PadRight(17) + "the log: H, F9, LogScreen(1)",
"  NoName.XPC, NoName.XPN  used when no name and no note is given",
"",
"  Save All, > and the history and log files go to the home folder.",
			};
			// Joined with a bare line feed between lines and none after the last; the RichTextBox
			// shows each line feed as a line break.
			return string.Join("\n", h);
		} // HelpText

		private void HelpDown()
		{
			// Uncount this form once, however it goes...
			if (counted)
			{
				// Cleared before the decrement so any later call, from another close path, does
				// nothing.
				counted = false;
				Global.helpUp--;
			}
		} // HelpDown

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			// The count is released here directly rather than left to the Closing handler.
			HelpDown();
			this.Dispose(true);
		} // menuItemExit

		private void richTextHelp_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Escape in the text box closes the form the same way as File > Exit; other keys go on
			// to the box's normal handling, such as scrolling.
			if (e.KeyCode == Keys.Escape)
			{
				HelpDown();
				this.Dispose(true);
			}
		} // richTextHelp_KeyDown

		private void HelpForm_Resize(object sender, System.EventArgs e)
		{
			// Leaves a 1-pixel margin on each side; the starting 760 by 540 client area gives a
			// 758 by 538 box at (1, 1).
			richTextHelp.SetBounds
				(1,
				1,
				this.ClientRectangle.Width - 2,
				this.ClientRectangle.Height - 2);
		} // HelpForm_Resize

		private void HelpForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Covers closing by the title bar's close button or by the system, which go through
			// neither Exit nor Escape.
			HelpDown();
		} // HelpForm_Closing

		/// <summary>
		/// Runs every 500 ms while the form is up; once Global.runFormUp is false, each open help
		/// window uncounts itself and disposes, so none outlives the run window by much more than
		/// half a second.
		/// </summary>
		private void timerHelp_Tick(object sender, System.EventArgs e)
		{
			// To prevent hanging around...
			if (! Global.runFormUp)
			{
				HelpDown();
				this.Dispose(true);
			}
		} // timerHelp_Tick
	} // class HelpForm
} // namespace MyNamespace
