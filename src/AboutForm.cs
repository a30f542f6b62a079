/*
 * Shows the program's identity strings from Global in a fixed dialog. The constructor overwrites
 * the designer's placeholder label texts once InitializeComponent has built the controls. OK,
 * Enter, Esc and File > Exit all close the box with DialogResult.OK. A 500 ms timer, enabled at
 * creation, also closes it as soon as Global.runFormUp turns false.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MyNamespace
{
	/// <summary>
	/// The About box: the program's name lines and address from Global, and an OK button that
	/// is both the accept and the cancel button. RunForm shows it modally.
	/// </summary>

	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelName1;
		private System.Windows.Forms.Label labelName2;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.Label labelAddress;
		private System.Windows.Forms.Label labelURL;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.MainMenu mainMenuAbout;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.Timer timerAbout;
		private System.ComponentModel.IContainer components;

		public AboutForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These assignments must follow InitializeComponent: before it the labels are null,
			// and it sets the placeholder texts these replace.
			this.Text         = Global.title + " - About";
			labelTitle.Text   = Global.title;
			labelName1.Text   = Global.name1;
			labelName2.Text   = Global.name2;
			labelVersion.Text = Global.version;
			labelAuthor.Text  = Global.author;
			labelAddress.Text = Global.address;
			labelURL.Text     = Global.programURL;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only on an explicit Dispose is the container released; it owns timerAbout, so this
			// also stops further ticks.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelName1 = new System.Windows.Forms.Label();
			this.labelName2 = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelAuthor = new System.Windows.Forms.Label();
			this.labelAddress = new System.Windows.Forms.Label();
			this.labelURL = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.mainMenuAbout = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.timerAbout = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTitle.Location = new System.Drawing.Point(16, 16);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(400, 28);
			this.labelTitle.TabIndex = 1;
			this.labelTitle.Text = "labelTitle";
			// 
			// labelName1
			// 
			this.labelName1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelName1.Location = new System.Drawing.Point(16, 56);
			this.labelName1.Name = "labelName1";
			this.labelName1.Size = new System.Drawing.Size(400, 20);
			this.labelName1.TabIndex = 2;
			this.labelName1.Text = "labelName1";
			// 
			// labelName2
			// 
			this.labelName2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelName2.Location = new System.Drawing.Point(16, 80);
			this.labelName2.Name = "labelName2";
			this.labelName2.Size = new System.Drawing.Size(400, 20);
			this.labelName2.TabIndex = 3;
			this.labelName2.Text = "labelName2";
			// 
			// labelVersion
			// 
			this.labelVersion.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelVersion.Location = new System.Drawing.Point(16, 112);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(400, 20);
			this.labelVersion.TabIndex = 4;
			this.labelVersion.Text = "labelVersion";
			// 
			// labelAuthor
			// 
			this.labelAuthor.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelAuthor.Location = new System.Drawing.Point(16, 136);
			this.labelAuthor.Name = "labelAuthor";
			this.labelAuthor.Size = new System.Drawing.Size(400, 20);
			this.labelAuthor.TabIndex = 5;
			this.labelAuthor.Text = "labelAuthor";
			// 
			// labelAddress
			// 
			this.labelAddress.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelAddress.Location = new System.Drawing.Point(16, 160);
			this.labelAddress.Name = "labelAddress";
			this.labelAddress.Size = new System.Drawing.Size(400, 20);
			this.labelAddress.TabIndex = 6;
			this.labelAddress.Text = "labelAddress";
			// 
			// labelURL
			// 
			this.labelURL.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelURL.ForeColor = System.Drawing.Color.Blue;
			this.labelURL.Location = new System.Drawing.Point(16, 184);
			this.labelURL.Name = "labelURL";
			this.labelURL.Size = new System.Drawing.Size(400, 20);
			this.labelURL.TabIndex = 7;
			this.labelURL.Text = "labelURL";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonOK.Location = new System.Drawing.Point(176, 224);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 28);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// mainMenuAbout
			// 
			this.mainMenuAbout.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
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
			// timerAbout
			//
			this.timerAbout.Enabled = true;
			this.timerAbout.Interval = 500;
			this.timerAbout.Tick += new System.EventHandler(this.timerAbout_Tick);
			// 
			// AboutForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(432, 268);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelURL);
			this.Controls.Add(this.labelAddress);
			this.Controls.Add(this.labelAuthor);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelName2);
			this.Controls.Add(this.labelName1);
			this.Controls.Add(this.labelTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Menu = this.mainMenuAbout;
			this.Name = "AboutForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AboutForm";
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// OK also closes the box when it is not shown modally...
			this.DialogResult = DialogResult.OK;
			this.Close();
		} // buttonOK

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			// Exit reuses the OK handler, so both ways out give the same DialogResult.
			buttonOK_Click(sender, e);
		} // menuItemExit

		private void timerAbout_Tick(object sender, System.EventArgs e)
		{
			// To prevent hanging around...
			if (! Global.runFormUp)
			{
				// Runs on the UI thread at each 500 ms tick, so the box closes within half a
				// second of the flag dropping.
				this.Close();
			}
		} // timerAbout_Tick
	} // class AboutForm
} // namespace MyNamespace
