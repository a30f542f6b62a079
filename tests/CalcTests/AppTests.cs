/*
 * Drives the start window, the command-line start and the run window through their controls, then
 * checks the static state in Global and Common. Controls are found by name with Session.Find.
 * Private handlers and fields are reached by reflection, so a test can fire a timer tick or a menu
 * item without a running message loop. Each fact owns its window or Session and disposes it, even
 * when an assertion fails.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MyNamespace.Tests
{
	/// <summary>The start window, the command-line start and the run window's own buttons and keys.</summary>
	public class AppTests
	{
		[Fact]
		public void StartWindowChecksItsSettings()
		{
			var f = new StartupForm();
			try
			{
				f.Show();
				Assert.Contains(Global.name1, Session.Find<RichTextBox>(f, "richTextIntro").Text);
				var digits = Session.Find<TextBox>(f, "textBoxMaxDigits");
				var coms = Session.Find<TextBox>(f, "textBoxMaxCommands");
				var run = Session.Find<Button>(f, "buttonRun");
				// Empty, zero, non-numeric and one above the default maximum (33554601 against
				// 33554600) are all refused: Run is disabled and the box drops its bold font.
				foreach (string bad in new[] { "", "0", "abc", "33554601" })
				{
					digits.Text = bad;
					Assert.False(run.Enabled, bad);
					Assert.False(digits.Font.Bold, bad);
				}
				digits.Text = "100";
				Assert.True(run.Enabled);
				Assert.True(digits.Font.Bold);
				coms.Text = "100001";
				Assert.False(run.Enabled);
				Assert.False(coms.Font.Bold);
				Session.Find<Button>(f, "buttonDefault").PerformClick();
				Assert.Equal("33554600", digits.Text);
				Assert.Equal("1000", coms.Text);
				Assert.True(run.Enabled && coms.Font.Bold);
				Session.Find<Button>(f, "buttonExit").PerformClick();
				Assert.True(f.IsDisposed);
			}
			finally { f.Dispose(); }
		}

		[Fact]
		public void CommandLineRunsFileAndCommand()
		{
			// The command line names t.XPC, whose content is 7*6, and adds 2+3. The file's run
			// prints 42 and the rest of the line prints X = 5.
			using (var s = new Session(100, 100, " t.XPC 2+3", "t.XPC", "7*6\n"))
			{
				Assert.Contains("Command line was:  t.XPC 2+3", s.Output);
				Assert.Contains("42", s.Output);
				Assert.False(Common.running);
				Assert.Contains("X = 5", s.Output);
				// History slot 1 holds the command line rewritten as a Run call on the file,
				// followed by the rest of the line.
				Assert.Equal("Run(\"t.XPC\") 2+3", Common.comHL[1]);
				// Application.Run shows the start window; its timer hides it and hands the keys on
				s.Startup.Show();
				typeof(StartupForm).GetMethod("timerStartup_Tick", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(s.Startup, new object[] { null, System.EventArgs.Empty });
				Assert.False(s.Startup.Visible);
				Assert.True(Global.runTextIn.Focused);
			}
			using (var s = new Session(100, 100, " 2+3"))
				Assert.Contains("X = 5", s.Output);
		}

		[Fact]
		public void RunWindowButtonsAndKeys()
		{
			using (var s = new Session(100))
			{
				Assert.Contains("X = 14", s.Run("2+3*4"));
				Global.runTextIn.Text = "1+1";
				s.Key(Keys.F10);
				Assert.Equal("", Global.runTextIn.Text);
				s.Key(Keys.F11);
				Assert.DoesNotContain("14", s.Output);
				Assert.Contains("Output Screen:", s.Output);
				s.Run("a=5");
				// menuItemRestart is private, so the field is read by reflection. After the click
				// the list is back to one entry, even though a was just defined.
				var restart = (MenuItem)typeof(RunForm).GetField("menuItemRestart", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s.Form);
				restart.PerformClick();
				Assert.Equal(1, Common.cList);
				Assert.False(Common.running);
				Session.Find<Button>(s.Form, "buttonQuit").PerformClick();
				Assert.False(Global.runFormUp);
				Assert.True(s.Startup.Visible);
			}
		}
	}
}
