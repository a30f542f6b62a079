using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MyNamespace.Tests
{
	/// <summary>
	/// Files, Save All / Restore All, the command history and the log file, through the run
	/// window. Every file a test reads exists, so the file dialog never opens.
	/// </summary>
	public class FilesTests
	{
		static string Cwd { get { return Environment.CurrentDirectory; } }

		static void Restart(Session s)
		{ // $ clears the output box, so Session.Run cannot return what it added
			string st = "$";
			s.Form.Calculate(ref st);
		}

		static bool Found(string name)
		{ // checked before the program looks, so a failed lookup fails here instead of opening the dialog
			StreamReader r; string dir;
			if (!Common.OpenRead(out r, name, out dir)) return false;
			r.Close();
			return true;
		}

		static string[] Hist()
		{ // the history, oldest first
			var h = new string[Common.cComs];
			Array.Copy(Common.comHL, 1, h, 0, Common.cComs);
			return h;
		}

		[Fact]
		public void RunAndJRunFilesOfStatements()
		{
			using (var s = new Session(files: new[] { "t.XPC", "AA=6*7", "u.XPC", "BB=5+5" }))
			{
				s.Run("Run(\"t.XPC\")");
				Assert.Contains("AA = 42.0", s.Run("AA"));
				s.Run("XPCIn(\"u\")");
				s.Run("J");
				Assert.Contains("BB = 10.0", s.Run("BB"));
			}
		}

		[Fact]
		public void WriteNAndWWriteTheTop()
		{
			using (var s = new Session())
			{
				s.Run("42");
				s.Run("WriteN(\"n.XPN\")");
				string f = File.ReadAllText("n.XPN");
				Assert.Contains("X = m.n E+1, m.n =", f);
				Assert.Contains("4.\n2\nE+1 (2)", f.Replace("\r", ""));
				s.Run("XPNOut(\"w\")");
				s.Run("7");
				s.Run("W");
				Assert.Contains("X = m.n E+0, m.n =", File.ReadAllText("w.XPN"));
			}
		}

		[Fact]
		public void ReadNAndIReadANumberBack()
		{
			using (var s = new Session(files: new[] { "a.XPN", "AB = m.n E+1, m.n =\n1.25\nE+1 (3)\n", "b.XPN", "A = 123\n", "c.XPN", "CE = 12E-\n" }))
			{
				s.Run("ReadN(\"a.XPN\")");
				Assert.Contains("X = 12.5", s.Run("AB"));
				Assert.DoesNotContain("Error", s.Run("ReadN(\"b\")")); // digits to the end of the line
				Assert.Contains("X = 123.0", s.Run("A"));
				Assert.DoesNotContain("Error", s.Run("ReadN(\"c\")")); // an exponent mark and sign with no digits
				Assert.Contains("X = 12.0", s.Run("CE"));
				// I reads into the top, from the name XPNIn set
				s.Run("XPNIn(\"a\")");
				s.Run("0");
				s.Run("I");
				Assert.Contains("X = 12.5", s.Run("X"));
			}
		}

		[Fact]
		public void ChDirMovesTheCurrentFolder()
		{
			using (var s = new Session())
			{
				string sub = Path.Combine(s.Dir, "sub");
				Directory.CreateDirectory(sub);
				s.Run("ChDir(\"sub\")");
				Assert.Equal(sub, Cwd);
				s.Run("ChDir()");
				Assert.Equal(s.Dir, Cwd);
				s.Run("ChDir(\"nowhere\")");
				Assert.Equal(s.Dir, Cwd);
			}
		}

		[Fact]
		public void SaveAllAndRestoreAll()
		{
			using (var s = new Session())
			{
				s.Run("X=3");
				s.Run("AB=12.5");
				s.Run("AB=");
				s.Run("SetD(40)");
				s.Run("Save");
				Restart(s);
				s.Run("ClearHist");
				s.Run("SetD(50)");
				s.Run("Restore");
				Assert.Equal(40, MultiID.maxDis);
				Assert.Contains("AB=12.5", Hist());
				Assert.Equal("AB", Common.nList[Common.iTop].Nm, true);
				Assert.Contains("AB = 12.5", s.Run("AB"));
				Assert.Contains("AB = 3.0", s.Run("X"));
				// the settings alone: > and <; the history alone: ] and [
				s.Run(">");
				s.Run("SetD(50)");
				s.Run("<");
				Assert.Equal(40, MultiID.maxDis);
				s.Run("]");
				s.Run("ClearHist");
				s.Run("[");
				Assert.Contains("AB=12.5", Common.comHL);
			}
		}

		[Fact]
		public void HistoryStoresCommands()
		{
			using (var s = new Session(commands: 10))
			{
				s.Run("1+1");
				s.Run("2+2");
				s.Run("2+2");
				Assert.Equal(2, Common.cComs);
				Assert.Equal("2+2", Common.comHL[2]);
				Assert.Equal(3, Common.iComs);
				s.Run("SetC(3)");
				Assert.Equal(3, Common.mComs);
				Assert.Equal(new[] { "1+1", "2+2", "SetC(3)" }, Hist());
				s.Run("ClearHist");
				Assert.Equal(0, Common.cComs);
			}
		}

		[Fact]
		public void HistoryWindowInsertProtects()
		{
			using (var s = new Session(commands: 10))
			{
				foreach (string c in new[] { "1+1", "ClearHist" })
				{
					s.Run(c);
					s.Key(Keys.F7); // the Restore Input window
					var h = Application.OpenForms.OfType<HistoryForm>().Single();
					var box = Session.Find<RichTextBox>(h, "richTextOut");
					typeof(HistoryForm).GetMethod("richTextOut_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(h, new object[] { box, new KeyEventArgs(Keys.Insert) });
					Assert.Equal(c == "1+1" ? "#1: 1+1" : "", box.Text); // an empty history has nothing to protect
					h.Close();
					Common.comPF[1] = " ";
				}
			}
		}

		[Fact]
		public void LoggingCopiesTheOutput()
		{
			using (var s = new Session())
			{
				string log = Path.Combine(s.Dir, Global.pName + "Log.txt");
				s.Run("LogScreen(1)");
				Assert.Equal("Logging Is On", Common.runCmdLog.Text);
				s.Run("6*7");
				s.Run("LogScreen(0)");
				Assert.Equal("Logging Is Off", Common.runCmdLog.Text);
				string f = File.ReadAllText(log);
				Assert.Contains("X = 42.0", f);
				Assert.Contains("Opened", f);
				Assert.Contains("Closed", f);
				s.Run("H");
				Assert.True(MultiID.logg);
				s.Run("ClearLog");
				Assert.True(MultiID.logg);
				s.Run("H");
				Assert.Equal("Logging Is Off", Common.runCmdLog.Text);
				Assert.DoesNotContain("6*7", File.ReadAllText(log));
			}
		}

		[Fact]
		public void HistoryFullDropsTheOldestUnprotected()
		{
			using (var s = new Session(commands: 3))
			{
				s.Run("1");
				Common.comPF[1] = "#";
				s.Run("2");
				s.Run("3");
				s.Run("4");
				Assert.Equal(new[] { "1", "3", "4" }, Hist());
				// all protected: the oldest goes
				Common.comPF[2] = "#"; Common.comPF[3] = "#";
				s.Run("5");
				Assert.Equal(new[] { "3", "4", "5" }, Hist());
				// shrinking follows the same rule
				Common.comPF[1] = " ";
				s.Run("SetC(2)");
				Assert.Equal(new[] { "4", "SetC(2)" }, Hist());
			}
		}

		[Fact]
		public void ProtectedCommandsSurviveClearHistAndTheHistoryFile()
		{
			using (var s = new Session(commands: 10))
			{
				s.Run("1");
				s.Run("2+\n3");
				s.Run("4");
				Common.comPF[2] = "#";
				s.Run("]");
				s.Run("ClearHist");
				Assert.Equal(1, Common.cComs);
				Assert.Equal("#", Common.comPF[1]);
				s.Run("[");
				Assert.Equal(new[] { "1", "2+ 3", "4", "]" }, Hist());
				Assert.Equal("#", Common.comPF[2]);
				Assert.Equal(5, Common.iComs);
			}
		}

		[Fact]
		public void FilesAreFoundHereThenInHome()
		{
			using (var s = new Session(files: new[] { "t.XPC", "AA=1" }))
			{
				Directory.CreateDirectory("sub");
				File.WriteAllText("sub/t.XPC", "AA=2");
				// Save All writes to home; Restore All from another folder finds it there
				s.Run("ChDir(\"sub\")");
				s.Run("Run(\"t.XPC\")");
				Assert.Contains("AA = 2.0", s.Run("AA"));
				s.Run("Save");
				Assert.True(File.Exists(Path.Combine(s.Dir, "Restore.XPC")));
				Assert.False(File.Exists("Restore.XPC"));
				Restart(s);
				Assert.True(Found("Config.XPC") && Found("Restore.XPC") && Found("Save0000.XPN"));
				s.Run("Restore");
				Assert.Equal(Path.Combine(s.Dir, "sub"), Cwd);
				Assert.Contains("AA = 2.0", s.Run("AA"));
				s.Run("ChDir()");
				s.Run("Run(\"t.XPC\")");
				Assert.Contains("AA = 1.0", s.Run("AA"));
				// a missing number file is silent where the program looks for one itself
				Assert.DoesNotContain("Pi.XPN", s.Run("P"));
			}
		}

		[Fact]
		public void NumberFileRoundTrip()
		{
			using (var s = new Session())
			{
				// base 10 with many digits, a sign and an exponent; base 16
				s.Run("CD=-1/7*10^-50");
				s.Run("CD=");
				s.Run("WriteN(\"a.XPN\")");
				s.Run("EF=CD");
				s.Run("CD=0");
				s.Run("ReadN(\"a\")");
				Assert.Contains("CD = 0.0", s.Run("CD-EF"));
				s.Run("BaseO(16)");
				s.Run("GH=255.5");
				s.Run("GH=");
				s.Run("WriteN(\"h.XPN\")");
				s.Run("BaseO(10)");
				Assert.Contains("Base(16)", File.ReadAllText("h.XPN"));
				s.Run("GH=0");
				s.Run("ReadN(\"h\")");
				Assert.Contains("GH = 255.5", s.Run("GH"));
			}
		}
	}
}
