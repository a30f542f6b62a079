using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyNamespace.Tests
{
	/// <summary>
	/// Opens the program the way it joins itself: a StartupForm, a RunForm, Run, then Calculate
	/// for each command, in a temporary folder of its own that is also the home folder.
	/// </summary>
	public sealed class Session : IDisposable
	{
		public readonly string Dir;
		public readonly RunForm Form;
		readonly string oldDir;
		public readonly StartupForm Startup;

		public Session(int digits = 1000, int commands = 1000, string command = "", params string[] files)
		{
			oldDir = Environment.CurrentDirectory;
			Dir = Path.Combine(Path.GetTempPath(), "calctest-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Dir);
			Directory.SetCurrentDirectory(Dir);
			for (int i = 0; i + 1 < files.Length; i += 2) File.WriteAllText(files[i], files[i + 1]);
			Common.homeDir = null; Common.selectPath = null;
			Global.command = command; Global.parmsDone = command == "";
			Startup = new StartupForm();
			Form = new RunForm();
			Form.Show();
			Form.Run(digits, commands, Startup);
		}

		/// <summary>Runs one command as typed and returns what it added to the output box.</summary>
		public string Run(string st)
		{
			int n = Global.runTextOut.Text.Length;
			Form.Calculate(ref st);
			return Global.runTextOut.Text.Substring(Math.Min(n, Global.runTextOut.Text.Length));
		}

		public string Output { get { return Global.runTextOut.Text; } }

		/// <summary>A control of a form, found by its designer name.</summary>
		public static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}

		/// <summary>Presses a key in the run window's input box, as its KeyDown handler sees it.</summary>
		public void Key(Keys key)
		{
			typeof(RunForm).GetMethod("FunctionKeys", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(Form, new object[] { Global.runTextIn, new KeyEventArgs(key) });
		}

		public void Dispose()
		{
			Common.running = false;
			Form.Close();
			Directory.SetCurrentDirectory(oldDir);
			try { Directory.Delete(Dir, true); } catch (IOException) { }
		}
	}
}
