using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MyNamespace.Tests
{
	/// <summary>The help, configuration and About windows: content, closing, and their counter or flag.</summary>
	public class FormsTests
	{
		static void Pump(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
		}

		static void Call(Form f, string handler, EventArgs e)
		{
			f.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { f, e });
		}

		static MenuItem Menu(Form f, string name)
		{
			return (MenuItem)f.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
		}

		static string Line(string name, string value)
		{
			return name.PadRight(27) + value + "\n";
		}

		static T[] Open<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().ToArray();
		}

		[Fact]
		public void HelpWindowsAreCountedOnceEach()
		{
			var run = new RunForm(); // only for Global.runTextIn, which RunForm.HelpForm focuses
			Global.runFormUp = true;
			int h0 = Global.helpUp = 0;
			try
			{
				for (int i = 0; i < 4; i++) RunForm.HelpForm();
				HelpForm[] open = Open<HelpForm>();
				Assert.Equal(3, open.Length);
				Assert.Equal(3, Global.helpUp);
				string text = Session.Find<RichTextBox>(open[0], "richTextHelp").Text;
				Assert.Equal(Global.title + " - Help", open[0].Text);
				foreach (string s in new[] { "If expr Then statements [Else statements]", "Goto label", "name=    ",
					"Echo On, Echo Off", "LERCH(x's'a)", "POLYLOG(s'x)", "XPNOut(\"f\")", "ScientificN(n)", "GenEuler(n)",
					"Ctrl+F9", "PageDown", "Insert", "Config.XPC", "AutoExec.XPC" })
					Assert.Contains(s, text);

				Menu(open[0], "menuItemExit").PerformClick();
				Assert.Equal(2, Global.helpUp);
				Call(open[1], "richTextHelp_KeyDown", new KeyEventArgs(Keys.Escape));
				Assert.Equal(1, Global.helpUp);
				open[2].Close();
				Assert.Equal(0, Global.helpUp);
				Assert.True(open.All(f => f.IsDisposed));

				// The timer closes a help window once the run window is gone, and counts it off once.
				RunForm.HelpForm();
				HelpForm last = Open<HelpForm>().Single();
				Global.runFormUp = false;
				Pump(800);
				Assert.True(last.IsDisposed);
				Assert.Equal(h0, Global.helpUp);
			}
			finally { Global.runFormUp = false; run.Dispose(); }
		}

		[Fact]
		public void ConfigWindowShowsSettingsAndKeepsItsFlag()
		{
			Global.runFormUp = true;
			Common.configUp = false;
			Common.nList = new MultiN[3];
			Common.nList[1] = new MultiN(1, "X"); Common.nList[2] = new MultiN(1, "File: nums.XPN");
			Common.iTop = 1; Common.comI = 2; Common.lrnL = 0; Calc.xPCIn = 0;
			Calc.fMC = 7; MultiID.muDMax = 8; MultiID.baseO = 10; MultiFD.fRound = 0; Calc.degMode = false;
			Common.homeDir = "/calc/home";
			var f = new ConfigForm();
			try
			{
				f.Show(); f.Config();
				Assert.True(Common.configUp);
				Assert.Equal(Global.title + " - Configuration", f.Text);
				var box = Session.Find<RichTextBox>(f, "richTextConfig");
				Assert.Contains(Line("Working digits (n M)", "56"), box.Text);
				Assert.Contains("V (truncate)", box.Text);
				Assert.Contains("E (radians)", box.Text);
				Assert.Contains(Line("Note (\"name\")", "nums.XPN"), box.Text);
				Assert.Contains(Line("Code file (XPCIn)", "(none)"), box.Text);
				Assert.Contains(Line("Home folder", "/calc/home"), box.Text);

				// A second window is refused while the first is up.
				var g = new ConfigForm();
				g.Show(); g.Config();
				Assert.True(g.IsDisposed);
				Assert.True(Common.configUp);

				// Refresh reads the fields again.
				MultiID.baseO = 16; Common.iTop = 2;
				Menu(f, "menuItemRefresh").PerformClick();
				Assert.Contains(Line("BaseO", "16"), box.Text);
				Assert.Contains(Line("Top entry (name=)", "File: nums.XPN"), box.Text);

				Call(f, "richTextConfig_KeyDown", new KeyEventArgs(Keys.Escape));
				Assert.True(f.IsDisposed);
				Assert.False(Common.configUp);

				// Closed by the timer once the run window is gone.
				f = new ConfigForm();
				f.Show(); f.Config();
				Global.runFormUp = false;
				Pump(800);
				Assert.True(f.IsDisposed);
				Assert.False(Common.configUp);
			}
			finally { Global.runFormUp = false; Common.configUp = false; f.Dispose(); }
		}

		[Fact]
		public void AboutBoxShowsNamesAndReturnsOK()
		{
			Global.runFormUp = true;
			Global.programURL = "http://calc.example/Calc.html";
			var f = new AboutForm();
			try
			{
				string all = string.Join("\n", f.Controls.Cast<Control>().Select(c => c.Text));
				foreach (string s in new[] { Global.name1, Global.name2, Global.version, Global.author, Global.address, Global.programURL })
					Assert.Contains(s, all);
				var ok = Session.Find<Button>(f, "buttonOK");
				Assert.Same(ok, f.AcceptButton);
				Assert.Same(ok, f.CancelButton);

				// Shown modally as RunForm does; Esc goes to the OK button.
				var t = new System.Windows.Forms.Timer { Interval = 300 };
				t.Tick += (s, e) =>
				{
					t.Stop();
					typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { Keys.Escape });
					if (f.Visible) f.Close();
				};
				t.Start();
				Assert.Equal(DialogResult.OK, f.ShowDialog());
				t.Dispose();
			}
			finally { Global.runFormUp = false; f.Dispose(); }
		}
	}
}
