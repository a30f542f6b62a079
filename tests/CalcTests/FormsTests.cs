/*
 * Opens the help, configuration and About windows by keys, commands or construction, and closes
 * them by menu, Esc or Close. After each step it checks the shared counter Global.helpUp or the
 * flag Common.configUp. Private handlers and menu fields are reached by reflection. Pump keeps the
 * message loop turning after a Session ends, so each window's timer gets the chance to close it.
 */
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
		/// <summary>
		/// Spins Application.DoEvents with 10 ms sleeps until ms have passed, so timer ticks are
		/// delivered on this thread.
		/// </summary>
		static void Pump(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
		}

		static void Call(Form f, string handler, EventArgs e)
		{
			// Invokes a private instance handler with the form itself as sender.
			f.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { f, e });
		}

		static MenuItem Menu(Form f, string name)
		{
			return (MenuItem)f.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
		}

		static string Line(string name, string value)
		{
			// Pads the label to 27 columns and adds the value, so a check matches a whole
			// configuration line. For example, "Angles (D, E)" has 13 characters and gets 14
			// spaces.
			return name.PadRight(27) + value + "\n";
		}

		static T[] Open<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().ToArray();
		}

		[Fact]
		public void HelpWindowsAreCountedOnceEach()
		{
			// Counts are checked relative to h0, so a value left by another test does not shift
			// the expected numbers.
			int h0 = Global.helpUp;
			HelpForm last;
			using (var s = new Session(100))
			{
				// Two F1 presses and the ? command open three windows, and a fourth F1 leaves the
				// count at h0 + 3.
				s.Key(Keys.F1); s.Run("?"); s.Key(Keys.F1);
				s.Key(Keys.F1); // a fourth is refused
				HelpForm[] open = Open<HelpForm>();
				Assert.Equal(3, open.Length);
				Assert.Equal(h0 + 3, Global.helpUp);
				string text = Session.Find<RichTextBox>(open[0], "richTextHelp").Text;
				Assert.Equal(Global.title + " - Help", open[0].Text);
				foreach (string t in new[] { "If expr Then statements [Else statements]", "Goto label", "name=    ",
					"Echo On, Echo Off", "LERCH(x's'a)", "POLYLOG(s'x)", "XPNOut(\"f\")", "ScientificN(n)", "GenEuler(n)",
					"Ctrl+F9", "PageDown", "Insert", "Config.XPC", "CalcHist.txt" })
					Assert.Contains(t, text);

				// Exit, Esc and closing each count a window off once.
				Menu(open[0], "menuItemExit").PerformClick();
				Assert.Equal(h0 + 2, Global.helpUp);
				Call(open[1], "richTextHelp_KeyDown", new KeyEventArgs(Keys.Escape));
				Assert.Equal(h0 + 1, Global.helpUp);
				open[2].Close();
				Assert.Equal(h0, Global.helpUp);
				Assert.True(open.All(f => f.IsDisposed));
				s.Key(Keys.F1);
				// last is kept outside the using block, so its disposal can be checked after the
				// run window has gone.
				last = Open<HelpForm>().Single();
			}
			// The timer closes a help window once the run window is gone.
			Pump(800);
			Assert.True(last.IsDisposed);
			Assert.Equal(h0, Global.helpUp);
		}

		[Fact]
		public void ConfigWindowShowsSettingsAndKeepsItsFlag()
		{
			ConfigForm f;
			using (var s = new Session(100))
			{
				// 60 M is asked for, and the window reports 64 working digits.
				foreach (string c in new[] { "60 M", "V", "E", "\"nums\"", "y=2" }) s.Run(c);
				s.Key(Keys.F6);
				f = Open<ConfigForm>().Single();
				Assert.True(Common.configUp);
				Assert.Equal(Global.title + " - Configuration", f.Text);
				var box = Session.Find<RichTextBox>(f, "richTextConfig");
				foreach (string t in new[] { Line("Working digits (n M)", "64"), Line("Rounding (U, V)", "V (truncate)"),
					Line("Angles (D, E)", "E (radians)"), Line("Note (\"name\")", "nums"), Line("Code file (XPCIn)", "(none)"),
					Line("Top entry (name=)", "y"), Line("Current folder (ChDir)", s.Dir), Line("Home folder", s.Dir) })
					Assert.Contains(t, box.Text);

				// A second window is refused while the first is up.
				var g = new ConfigForm();
				// Config() on a second form disposes it at once while the first window is up, and
				// configUp stays set.
				g.Show(); g.Config();
				Assert.True(g.IsDisposed);
				Assert.True(Common.configUp);

				// Refresh reads the settings again.
				s.Run("X=");
				Menu(f, "menuItemRefresh").PerformClick();
				Assert.Contains(Line("Top entry (name=)", "X"), box.Text);

				Call(f, "richTextConfig_KeyDown", new KeyEventArgs(Keys.Escape));
				Assert.True(f.IsDisposed);
				Assert.False(Common.configUp);
				s.Key(Keys.F6);
				f = Open<ConfigForm>().Single();
			}
			// Closed by the timer once the run window is gone.
			Pump(800);
			Assert.True(f.IsDisposed);
			Assert.False(Common.configUp);
		}

		[Fact]
		public void AboutBoxShowsNamesAndReturnsOK()
		{
			Global.runFormUp = true;
			// programURL is shown in the box, so it must be set before the form is constructed.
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
				// The tick runs inside ShowDialog's modal loop. Escape sent through
				// ProcessDialogKey reaches the CancelButton, which is the OK button, so ShowDialog
				// returns OK. The Close call ends the dialog only if it is still visible.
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
