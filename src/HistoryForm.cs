/*
 * Shows the shared command history kept in Common (comHL texts, comPF one-character flags, cComs
 * count, all indexed from 1) newest first, and lets the user restore, delete, protect or browse
 * entries. History opens the window only while Common.historyUp is clear, and each handler that
 * closes the form resets that flag. DisplayComs rebuilds the text from the arrays after every
 * change to them. Keys pressed in the text act on the entry under the caret: SelectCom finds its
 * number and leaves the caret on its flag character, which ProtectCom overwrites and MoveToN steps
 * away from. Restoring moves the chosen entry to the last slot and copies its text into Common.inS
 * before the form disposes itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MyNamespace
{
	/// <summary>
	/// Summary description for HistoryForm.
	/// </summary>

	public class HistoryForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RichTextBox richTextOut;
		private System.Windows.Forms.MainMenu mainMenuHistory;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemClearHistory;
		private System.Windows.Forms.MenuItem menuItemRestoreHistory;
		private System.Windows.Forms.MenuItem menuItemSaveHistory;
		private System.Windows.Forms.MenuItem menuItemDash;
		private System.Windows.Forms.MenuItem menuItemExit;
		/// <summary>
		/// Its Enabled state doubles as the validity flag for the restore number:
		/// textBoxCNumber_TextChanged sets it and buttonDoIt_Click tests it.
		/// </summary>
		private System.Windows.Forms.Label labelCNumber;
		private System.Windows.Forms.TextBox textBoxCNumber;
		private System.Windows.Forms.Button buttonDoIt;
		private System.Windows.Forms.Button buttonDeleteC;
		private System.Windows.Forms.TextBox textBoxDeleteC;
		private System.Windows.Forms.Label labelMComs;
		/// <summary>
		/// Ticks every 500 ms (set in InitializeComponent) so the form closes itself once
		/// Global.runFormUp is false.
		/// </summary>
		private System.Windows.Forms.Timer timerHistory;
		private System.ComponentModel.IContainer components;
  
		public HistoryForm()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HistoryForm));
			this.richTextOut = new System.Windows.Forms.RichTextBox();
			this.mainMenuHistory = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemClearHistory = new System.Windows.Forms.MenuItem();
			this.menuItemRestoreHistory = new System.Windows.Forms.MenuItem();
			this.menuItemSaveHistory = new System.Windows.Forms.MenuItem();
			this.menuItemDash = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.labelCNumber = new System.Windows.Forms.Label();
			this.textBoxCNumber = new System.Windows.Forms.TextBox();
			this.buttonDoIt = new System.Windows.Forms.Button();
			this.buttonDeleteC = new System.Windows.Forms.Button();
			this.textBoxDeleteC = new System.Windows.Forms.TextBox();
			this.labelMComs = new System.Windows.Forms.Label();
			this.timerHistory = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// richTextOut
			// 
			this.richTextOut.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.richTextOut.Location = new System.Drawing.Point(0, 40);
			this.richTextOut.Name = "richTextOut";
			this.richTextOut.ReadOnly = true;
			this.richTextOut.Size = new System.Drawing.Size(696, 432);
			this.richTextOut.TabIndex = 0;
			this.richTextOut.Text = "richTextOut";
			this.richTextOut.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextOut_KeyDown);
			this.richTextOut.MouseDown += new System.Windows.Forms.MouseEventHandler(this.richTextOut_MouseDown);
			// 
			// mainMenuHistory
			// 
			this.mainMenuHistory.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuItemFile,
																							this.menuItem1});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemClearHistory,
																						 this.menuItemRestoreHistory,
																						 this.menuItemSaveHistory,
																						 this.menuItemDash,
																						 this.menuItemExit});
			this.menuItemFile.Text = "&File";
			// 
			// menuItemClearHistory
			// 
			this.menuItemClearHistory.Index = 0;
			this.menuItemClearHistory.Text = "&Clear History";
			this.menuItemClearHistory.Click += new System.EventHandler(this.menuItemClearHistory_Click);
			// 
			// menuItemRestoreHistory
			// 
			this.menuItemRestoreHistory.Index = 1;
			this.menuItemRestoreHistory.Text = "&Restore History";
			this.menuItemRestoreHistory.Click += new System.EventHandler(this.menuItemRestoreHistory_Click);
			// 
			// menuItemSaveHistory
			// 
			this.menuItemSaveHistory.Index = 2;
			this.menuItemSaveHistory.Text = "&Save History";
			this.menuItemSaveHistory.Click += new System.EventHandler(this.menuItemSaveHistory_Click);
			// 
			// menuItemDash
			// 
			this.menuItemDash.Index = 3;
			this.menuItemDash.Text = "-";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 4;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "";
			// 
			// labelCNumber
			// 
			this.labelCNumber.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelCNumber.Location = new System.Drawing.Point(8, 8);
			this.labelCNumber.Name = "labelCNumber";
			this.labelCNumber.Size = new System.Drawing.Size(200, 16);
			this.labelCNumber.TabIndex = 1;
			this.labelCNumber.Text = "No. of command to restore:";
			// 
			// textBoxCNumber
			// 
			this.textBoxCNumber.Font = new System.Drawing.Font("Courier New", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxCNumber.Location = new System.Drawing.Point(192, 8);
			this.textBoxCNumber.Name = "textBoxCNumber";
			this.textBoxCNumber.Size = new System.Drawing.Size(72, 24);
			this.textBoxCNumber.TabIndex = 2;
			this.textBoxCNumber.Text = "1";
			this.textBoxCNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxCNumber_KeyDown);
			this.textBoxCNumber.TextChanged += new System.EventHandler(this.textBoxCNumber_TextChanged);
			// 
			// buttonDoIt
			// 
			this.buttonDoIt.Font = new System.Drawing.Font("Courier New", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonDoIt.Location = new System.Drawing.Point(272, 8);
			this.buttonDoIt.Name = "buttonDoIt";
			this.buttonDoIt.Size = new System.Drawing.Size(64, 24);
			this.buttonDoIt.TabIndex = 3;
			this.buttonDoIt.Text = "Do It";
			this.buttonDoIt.Click += new System.EventHandler(this.buttonDoIt_Click);
			// 
			// buttonDeleteC
			// 
			this.buttonDeleteC.Font = new System.Drawing.Font("Courier New", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonDeleteC.Location = new System.Drawing.Point(368, 8);
			this.buttonDeleteC.Name = "buttonDeleteC";
			this.buttonDeleteC.Size = new System.Drawing.Size(120, 24);
			this.buttonDeleteC.TabIndex = 4;
			this.buttonDeleteC.Text = "Delete No.:";
			this.buttonDeleteC.Click += new System.EventHandler(this.buttonDeleteC_Click);
			// 
			// textBoxDeleteC
			// 
			this.textBoxDeleteC.Font = new System.Drawing.Font("Courier New", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxDeleteC.Location = new System.Drawing.Point(496, 8);
			this.textBoxDeleteC.Name = "textBoxDeleteC";
			this.textBoxDeleteC.Size = new System.Drawing.Size(72, 24);
			this.textBoxDeleteC.TabIndex = 5;
			this.textBoxDeleteC.Text = "1";
			this.textBoxDeleteC.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxDeleteC_KeyDown);
			this.textBoxDeleteC.TextChanged += new System.EventHandler(this.textBoxDeleteC_TextChanged);
			// 
			// labelMComs
			// 
			this.labelMComs.Font = new System.Drawing.Font("Courier New", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelMComs.Location = new System.Drawing.Point(576, 16);
			this.labelMComs.Name = "labelMComs";
			this.labelMComs.Size = new System.Drawing.Size(120, 16);
			this.labelMComs.TabIndex = 6;
			this.labelMComs.Text = "Max = 100000";
			// 
			// timerHistory
			//
			this.timerHistory.Enabled = true;
			this.timerHistory.Interval = 500;
			this.timerHistory.Tick += new System.EventHandler(this.timerHistory_Tick);
			// 
			// HistoryForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(696, 470);
			this.Controls.Add(this.labelMComs);
			this.Controls.Add(this.textBoxDeleteC);
			this.Controls.Add(this.buttonDeleteC);
			this.Controls.Add(this.buttonDoIt);
			this.Controls.Add(this.textBoxCNumber);
			this.Controls.Add(this.labelCNumber);
			this.Controls.Add(this.richTextOut);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenuHistory;
			this.Name = "HistoryForm";
			this.Text = "HistoryForm";
			this.Resize += new System.EventHandler(this.HistoryForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.HistoryForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		public void History()
		{
			// A second instance opened while one is up disposes itself at once and leaves the flag
			// set, so the open window keeps it.
			if (Common.historyUp)
			{
				this.Dispose(true);
				return;
			}
			Common.historyUp = true;
			this.Text      = Global.title + " - Restore Input History";
			
			richTextOut.SelectionStart = 0;
			richTextOut.Text = "";
			DisplayComs();
			ReFocus();
		} // History
		/// <summary>
		/// Writes entries from cComs down to 1, each as flag, number, ": " and text, with a blank
		/// line and a 40-dash line between them; for cComs=2 the text is " 2: dir", newline,
		/// dashes, newline, " 1: cd". SelectCom and MoveToN find entries by the "----\n" that ends
		/// each dash line.
		/// </summary>
		private void DisplayComs()
		{
			int n;

			labelMComs.Text    = "Max = " + Common.mComs;
			textBoxDeleteC.Text = "1";
			textBoxCNumber.Text = Common.cComs.ToString();
			if (Common.cComs == 0)
			{
				// With an empty history the delete box shows 0, which its TextChanged handler
				// treats as out of range, so the delete button is disabled.
				textBoxDeleteC.Text = "0";
			}
			richTextOut.Text    = "";
			for (n = Common.cComs;  n > 0;  n--)
			{
				Prn(Common.comPF[n] + n + ": " + Common.comHL[n]);
				if (n > 1)
				{
					PLn("");
					PLn(Common.StringOf(40, "-"));
				}
			} // n
			textBoxDeleteC.SelectionStart  = textBoxDeleteC.Text.Length;
			richTextOut.SelectionStart     = 0;
		} // DisplayComs
  
		private void buttonDeleteC_Click(object sender, System.EventArgs e)
		{
			// int.Parse throws on text that is not a number; this runs from the button click, from
			// Enter only while the button is enabled, and from the trailing-space path only while
			// it is enabled.
			int n = int.Parse(textBoxDeleteC.Text);
			DeleteCom(n);
			if (n > 0)
			{
				textBoxDeleteC.Focus();
				textBoxDeleteC.SelectionStart = textBoxDeleteC.Text.Length;
			}
			else
			{
				ReFocus();
			}
		} // buttonDeleteC

		private void buttonDoIt_Click(object sender, System.EventArgs e)
		{
			// When the number was out of range or not numeric, nothing is restored and the form
			// just closes.
			if (labelCNumber.Enabled)
			{
				int n = int.Parse(textBoxCNumber.Text);
				// Example: cComs=4, n=2 moves slots 3 and 4 down to 2 and 3, and the old entry 2
				// lands in slot 4 with its flag; n equal to cComs is already last and needs no
				// move.
				if (1 <= n  &&  n < Common.cComs)
				{
					// Move command n to end of array...
					string HL = Common.comHL[n];
					string PF = Common.comPF[n];
					for (int i = n;  i < Common.cComs;  i++)
					{
						Common.comHL[i] = Common.comHL[i + 1];
						Common.comPF[i] = Common.comPF[i + 1];
					}
					Common.comHL[Common.cComs] = HL;
					Common.comPF[Common.cComs] = PF;
				}

				Common.inS.Focus();
				Common.inS.Text = Common.comHL[Common.cComs];
				Common.inS.SelectionStart = Common.inS.Text.Length;
				// iComs is set to the last slot, as DeleteCom also does.
				Common.iComs = Common.cComs;
			}			
			Common.historyUp = false;
			this.Dispose(true);
		} // buttonDoIt

		private void menuItemClearHistory_Click(object sender, System.EventArgs e)
		{
			Common.DoubleSpace();
			Common.ClearHist();
			DisplayComs();
			ReFocus();
		} // menuItemClearHistory

		private void menuItemRestoreHistory_Click(object sender, System.EventArgs e)
		{
			Common.RestoreHist();
			richTextOut.Text = "";
			// cComs=1 prints "1 Command"; 0 or 2 adds the "s".
			Prn(Common.cComs + " Command");
			if (Common.cComs != 1)
			{
				Prn("s");
			}
			PLn2(" read from History file " + Common.histFile + ".");
			if (Common.cComs != 0)
			{
				string read = richTextOut.Text; // the message above, kept before the list
				// DisplayComs clears the text, so the message is saved first and put back in front
				// of the list; SelectCom and MoveToN search by text, not by fixed offsets.
				DisplayComs();
				richTextOut.Text = read + richTextOut.Text;
			}
			ReFocus();
		} // menuItemRestoreHistory

		private void menuItemSaveHistory_Click(object sender, System.EventArgs e)
		{
			Common.SaveHist();
			ReFocus();
		} // menuItemSaveHistory

		private void textBoxDeleteC_TextChanged(object sender, System.EventArgs e)
		{
			// Leading spaces are dropped. A trailing space works like Enter: after the range
			// check, which still sees the space in s, it is trimmed and the delete runs if the
			// button is enabled, so typing "3 " deletes entry 3.
			textBoxDeleteC.Text = textBoxDeleteC.Text.TrimStart(' ');
			string s = textBoxDeleteC.Text;
			if (Global.IsInt32(s))
			{
				int n = int.Parse(s);
				buttonDeleteC.Enabled = (1 <= n  &&  n <= Common.cComs);
			}
			else
			{
				buttonDeleteC.Enabled = false;
			}

			int k = s.Length;
			if (k > 0  &&  s[k - 1] == ' ')
			{
				textBoxDeleteC.Text = textBoxDeleteC.Text.Trim(' ');
				textBoxDeleteC.SelectionStart  = textBoxDeleteC.Text.Length;
				if (buttonDeleteC.Enabled) {buttonDeleteC_Click(sender, e);}
			}
		} // textBoxDeleteC_TextChanged

		/// <summary>
		/// Moves the caret to the end and appends by reassigning Text; this output is built only
		/// for DisplayComs and the restore message.
		/// </summary>
		private void Prn(string p)
		{
			// Output p without a newline at end....
			richTextOut.SelectionStart = richTextOut.Text.Length;
			richTextOut.Text += p;
		} // Prn
  
		private void PLn(string p)
		{
			// Output p with a newline at end....
			if (p != "") {Prn(p);}
			richTextOut.Text   += "\n";
		} // PLn

		private void PLn2(string p)
		{
			// Output p with two newlines at end....
			if (p != "") {Prn(p);}
			richTextOut.Text   += "\n\n";
		} // PLn2
  
		private void textBoxCNumber_TextChanged(object sender, System.EventArgs e)
		{
			textBoxCNumber.Text = textBoxCNumber.Text.TrimStart(' ');
			string s = textBoxCNumber.Text;
			if (Global.IsInt32(s))
			{
				int n = int.Parse(s);
				// The label shows bold when the number is in 1..cComs and regular otherwise.
				labelCNumber.Enabled = (1 <= n  &&  n <= Common.cComs);
			}
			else
			{
				labelCNumber.Enabled = false;
			}
			
			if (labelCNumber.Enabled)
			{
				// Bold
				labelCNumber.Font = new Font("Tahoma", 9.75F, 
					System.Drawing.FontStyle.Bold, 
					System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			}
			else
			{
				// Normal
				labelCNumber.Font = new Font("Tahoma", 9.75F, 
					System.Drawing.FontStyle.Regular, 
					System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			}

			int k = s.Length;
			// A trailing space calls buttonDoIt_Click unconditionally; it restores only if the
			// label is enabled and closes the form either way.
			if (k > 0  &&  s[k - 1] == ' ')
			{
				buttonDoIt_Click(sender, e);
			}
		} // textBoxCNumber_TextChanged

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Common.historyUp = false;
			this.Dispose(true);
		} // menuItemExit

		/// <summary>
		/// Returns 0 on an empty history. The caret is kept at least 1 so the backward search
		/// starts at 0 or later, and no divider before it means the caret is in the top, newest
		/// entry. Otherwise up to 20 characters after the divider are read and the digits between
		/// the flag and the colon are taken: "#12: dir" gives "12". Setting both boxes reruns their
		/// TextChanged checks.
		/// </summary>
		private int SelectCom()
		{	
			// Select the command under cursor by setting the number of selected command to n.
			// Return to caller this selected command value (n) that was set displayed.
			if (Common.cComs == 0) {return 0;}

			int k, n;
			string N;

			string division = "----\n";

			int insert = richTextOut.SelectionStart;
			if (insert < 1) {insert = 1;}

			insert = richTextOut.Text.LastIndexOf(division, insert - 1);
			if (insert < 0)
			{
				// No division before cursor was found.  Select the
				// last command typed...
				n      = Common.cComs;
				// The minus one steps back from the number to its flag character.
				insert = richTextOut.Text.IndexOf(n.ToString() + ": ") - 1;
			}
			else
			{
				// 5 is the length of "----\n", so insert lands on the flag character of the entry.
				insert   += 5;
				k         = Math.Min(richTextOut.Text.Length - insert, 20);
				N         = richTextOut.Text.Substring(insert, k);
				k         = N.IndexOf(":");
				if (k < 0)
				{
					// Without a colon the number falls back to 1 and the caret goes to the divider
					// before the one found.
					n       = 1;
					insert -= 5;
					insert  = richTextOut.Text.LastIndexOf(division, insert);
					insert += 5;
				}
				else
				{
					N = N.Substring(1, k - 1); // remove protect flag and colon
					if (Global.IsInt32(N))
					{
						n = int.Parse(N);
					}
					else
					{
						n = 1;
					}
				}
			} // insert >=0
			textBoxCNumber.Text = n.ToString();		
			textBoxDeleteC.Text = n.ToString();
			richTextOut.SelectionStart = insert;
			return n;
		} // SelectCom (returns selected command)
		/// <summary>
		/// Wraps n, 0 becomes cComs and cComs+1 becomes 1, so stepping cycles through the list.
		/// Placing the caret at the top or end first scrolls there for the newest and oldest
		/// entries. The divider plus " n: " or "#n: " is searched so 1 does not match 11; the top
		/// entry has no divider and falls back to a bare "n: " search, clamped to 0.
		/// </summary>
		private void MoveToN(int n)
		{
			// show command n in divisions...
			if (n < 1) {n = Common.cComs;}
			if (n > Common.cComs) {n = 1;}
			if (n == Common.cComs)
			{
				// Want to show the last command on the screen...
				richTextOut.SelectionStart = 0;
			}
			else
			{
				if (n == 1)
				{
					// Want to show command 1 on the screen...
					richTextOut.SelectionStart = richTextOut.Text.Length;
				}
			}
			int insert = richTextOut.Text.IndexOf("----\n " + n + ": ");
			if (insert < 1)
			{
				insert = richTextOut.Text.IndexOf("----\n#" + n + ": ");
			}
			if (insert < 1)
			{
				insert = richTextOut.Text.IndexOf(n + ": ") - 2;
			}
			else
			{
				insert += 5;
			}
			if (insert < 0)
			{
				insert = 0;
			}

			textBoxCNumber.Text = n.ToString();
			textBoxDeleteC.Text = n.ToString();
			richTextOut.SelectionStart = insert;
		} // MoveToN
		/// <summary>
		/// An entry whose flag is anything but a space is not deleted; the caret moves on to n+1
		/// instead.
		/// </summary>
		private void DeleteCom(int n)
		{
			// Delete (forever) command number n; i.e.,
			// remove command n from history!!
			if (Common.cComs < 1 || n < 1 || n > Common.cComs) {return;}
			// disallow deleting of a protected history command...
			if (Common.comPF[n] != " ")
			{
				MoveToN(n + 1);
				return;
			}

			// Example: cComs=3, n=1 sets the count to 2, moves slots 2 and 3 to 1 and 2, then
			// blanks the text in slot 3.
			Common.cComs--;
			Common.iComs = Common.cComs;

			for (int i = n;  i <= Common.cComs;  i++)
			{
				Common.comHL[i] = Common.comHL[i + 1];
				Common.comPF[i] = Common.comPF[i + 1];
			}
			Common.comHL[Common.cComs + 1] = "";

			richTextOut.SelectionStart = 0;
			richTextOut.Text   = "";
			DisplayComs();

			// Keeps n and both boxes within the new count before moving the caret.
			if (n > Common.cComs) {n = Common.cComs;}
			if (int.Parse(textBoxDeleteC.Text) > Common.cComs) {textBoxDeleteC.Text = Common.cComs.ToString();}
			if (int.Parse(textBoxCNumber.Text) > Common.cComs) {textBoxCNumber.Text = Common.cComs.ToString();}

			MoveToN(n);			
		} // DeleteCom

		/// <summary>
		/// Toggles the flag between " " and "#" and patches only the character at the caret instead
		/// of redrawing, so the caret must sit on the entry's flag, as SelectCom leaves it.
		/// </summary>
		private void ProtectCom(int n)
		{
			string protect;
			if (n < 1) {return;} // no command: the history is empty
			if (Common.comPF[n] == " ")
			{
				protect = "#";
			}
			else
			{
				protect = " ";
			}
			Common.comPF[n] = protect;

			int insert = richTextOut.SelectionStart;
			richTextOut.Text = 
				richTextOut.Text.Substring(0, insert) + 
				protect + 
				richTextOut.Text.Substring(insert + 1);
			richTextOut.SelectionStart = insert;
		} // ProtectCom

		private void textBoxCNumber_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				buttonDoIt_Click(sender, e);
			}
			else if (e.KeyCode == Keys.Escape)
			{
				Common.historyUp = false;
				this.Dispose(true);
			}
		} // textBoxCNumber_KeyDown

		private void textBoxDeleteC_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Common.historyUp = false;
				this.Dispose(true);
			}
			else if (e.KeyCode == Keys.Enter  &&  buttonDeleteC.Enabled)
			{
				buttonDeleteC_Click(sender, e);
			}
		} // textBoxDeleteC_KeyDown

		/// <summary>
		/// Enter or Space restores the entry under the caret, Delete removes it, and Insert toggles
		/// its protection then moves to n+1. Keypad Add moves to n-1, the entry below, and Subtract
		/// moves to n+1, the entry above, both wrapping.
		/// </summary>
		private void richTextOut_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Common.historyUp = false;
				this.Dispose(true);
			}
			else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space)
			{
				SelectCom();
				buttonDoIt_Click(sender, e);
			}
			else if (e.KeyCode == Keys.Delete)
			{
				DeleteCom(SelectCom());
			}
			else if (e.KeyCode == Keys.Insert)
			{
				int n = SelectCom();
				ProtectCom(n);
				MoveToN(n + 1);
			}
			else if (e.KeyCode == Keys.Add)
			{
				MoveToN(SelectCom() - 1);
			}
			else if (e.KeyCode == Keys.Subtract)
			{
				MoveToN(SelectCom() + 1);
			}
			
		} // richTextOut_KeyDown

		private void richTextOut_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Right-click while the text has focus restores the entry at the current caret, since
			// SelectCom reads SelectionStart.
			if (richTextOut.Focused  &&  e.Button.ToString() == "Right")
			{
				SelectCom();
				buttonDoIt_Click(sender, e);
			}
		} // richTextOut_MouseDown

		private void HistoryForm_Resize(object sender, System.EventArgs e)
		{
			// The text area starts 8 pixels below the button row and fills the rest of the client
			// area with a 1-pixel margin.
			int t = buttonDoIt.Top + buttonDoIt.Height + 8;
			richTextOut.SetBounds
				(1, 
				t, 
				this.ClientRectangle.Width - 2, 
				this.ClientRectangle.Height - t - 1);
		} // HistoryForm_Resize

		private void ReFocus()
		{
			textBoxCNumber.Focus();
			textBoxCNumber.SelectionStart = textBoxCNumber.Text.Length;
		} // ReFocus

		private void HistoryForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Clearing the flag lets History open a new window later.
			Common.historyUp = false;
		} // HistoryForm_Closing

		private void timerHistory_Tick(object sender, System.EventArgs e)
		{
			// To prevent hanging around...
			if (! Global.runFormUp)
			{
				Common.historyUp = false;
				this.Dispose(true);
			}			
		} // timerHistory_Tick
	} // class HistoryForm
} // namespace MyNamespace
