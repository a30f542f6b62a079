/*
 * Files, folders, the command history and the log file: opening and finding the files the
 * program reads and writes, the file dialog, the history arrays behind PageUp/PageDown and the
 * history window, and the log that copies the run window's output.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
	public partial class Common
	{
		// History: comHL[1..cComs] oldest first, comPF the flags (" " or protected "#")
		public static int mComs;	// capacity
		public static int cComs;	// count
		public static int iComs;	// browse position for PageUp/PageDown
		public static string[] comHL;
		public static string[] comPF;
		public static string histFile;	// in homeDir, beside Config.XPC
		public static string histBak;
		public static string logFile;	// "" until logging is first switched on
		public static string homeDir;	// startup folder: Save All and Config write here
		public static string selectPath;	// file dialog: folder, file and filter (1-based)
		public static string selectFile;
		public static int selectFilter;
		public static bool historyUp;	// a history window is open
		public static Button runCmdLog;	// the run window's log button

		// [** Files and folders **]

		public static bool ChkWrite(out StreamWriter outF, string fName, string comment)
		{ // Create or overwrite fName without asking
			outF = null;
			try
			{
				outF = new StreamWriter(fName, false);
			}
			catch (Exception Ex) {ReportError("ChkWrite", Ex.Message); WCurDir(fName); return false;}
			if (!quiet) {MultiID.WriteLn("Writing file " + fName + comment);}
			return true;
		} // End of procfunction ChkWrite

		public static bool OpenRead(out StreamReader inF, string fName, out string directoryPath)
		{ // A relative name is looked for in the current folder, then in homeDir, then in the
		  // program's folder; fails silently (a missing Pi.XPN is normal)
			string[] dirs;
			inF = null; directoryPath = "";
			try
			{
				if (Path.IsPathRooted(fName)) {dirs = new string[] {""};}
				else {dirs = new string[] {Environment.CurrentDirectory, homeDir,
					Path.GetDirectoryName(typeof(Common).Assembly.Location)};}
				foreach (string d in dirs)
				{
					if (d == null) {continue;}
					string path = Path.Combine(d, fName);
					if (!File.Exists(path)) {continue;}
					inF = new StreamReader(path);
					directoryPath = Path.GetDirectoryName(Path.GetFullPath(path));
					return true;
				}
			}
			catch (Exception) {inF = null;}
			return false;
		} // End of procfunction OpenRead

		public static void FixFName(ref string fName, string ext)
		{ // Trim blanks and quotes; add "." + ext when the name has no extension
			fName = fName.Trim(' ', '"');
			int k = Math.Max(fName.LastIndexOf('\\'), fName.LastIndexOf('/'));
			if (fName.IndexOf('.', k + 1) < 0) {fName = fName + "." + ext;}
		} // End of procedure FixFName

		public static string FileNm(ref string st)
		{ // The trimmed name between quotes; st is left at the closing quote
			int i, j;
			if (st == "") {return "";}
			j = 0; if (st[0] == '"') {j = 1;}
			i = st.IndexOf('"', j);
			if (i < 0) {i = st.Length;}
			string name = st.Substring(j, i - j).Trim();
			st = st.Substring(i);
			return name;
		} // End of procfunction FileNm

		public static void ChangeDir(ref string st)
		{ // ChDir("folder"): no name goes home; a file name (as in the File note) goes to its folder
			string dir = FileNm(ref st);
			try
			{
				if (dir == "") {dir = homeDir;}
				else if (!Directory.Exists(dir))
				{
					string p = Path.GetDirectoryName(dir);
					if (String.IsNullOrEmpty(p) || !Directory.Exists(p))
					{ReportError("ChDir", "Cannot find directory " + dir); return;}
					dir = p;
				}
				Directory.SetCurrentDirectory(dir);
			}
			catch (Exception Ex) {ReportError("ChDir", Ex.Message + " " + dir); return;}
			if (!quiet) {MultiID.WriteLn("Current directory: " + Environment.CurrentDirectory);}
		} // End of procedure ChangeDir

		public static void WCurDir(string fName)
		{ // Where a file was looked for, after an error
			MultiID.WriteLn("File " + fName + ", current directory " + Environment.CurrentDirectory);
		} // End of procedure WCurDir

		public static void CalReadN(string fName, int zI)
		{ // Read a number file; when it is missing, offer the dialog and try again from its folder
			if (!Calc.ReadFile(fName, zI))
			{
				MultiID.WriteLn("Cannot find " + fName);
				selectFile = fName;
				if (MakeReady() == DialogResult.OK && !Calc.ReadFile(fName, zI)) {MultiID.WriteLn("Aborting file input...");}
				MultiID.WriteLn();
			}
		} // End of procedure CalReadN

		public static DialogResult MakeReady()
		{ // Let the user find the folder of a missing file; on OK it becomes the current folder
			DialogResult dr;
			string ext = "";
			int k = selectFile.LastIndexOf('.');
			if (k >= 0) {ext = selectFile.Substring(k).ToUpper();}
			if (ext == ".XPC") {selectFilter = 1;}
			else if (ext == ".XPN") {selectFilter = 2;}
			else if (ext == ".XPL") {selectFilter = 3;}
			k = Math.Max(selectFile.LastIndexOf('\\'), selectFile.LastIndexOf('/'));

			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Title = Global.title + " - Find " + selectFile;
				dlg.Filter = "Code files (*.XPC)|*.XPC|Number files (*.XPN)|*.XPN|Library files (*.XPL)|*.XPL|All files (*.*)|*.*";
				dlg.FilterIndex = selectFilter;
				dlg.InitialDirectory = selectPath;
				dlg.FileName = selectFile.Substring(k + 1);
				dr = dlg.ShowDialog();
				if (dr == DialogResult.OK)
				{
					selectPath = Path.GetDirectoryName(dlg.FileName);
					selectFile = Path.GetFileName(dlg.FileName);
					selectFilter = dlg.FilterIndex;
					Directory.SetCurrentDirectory(selectPath);
				}
			}
			return dr;
		} // End of procfunction MakeReady

		// [** Command history **]

		public static void AddCom(string st, string flag)
		{ // Store a command as the newest; a repeat of the newest is not stored twice
			if (mComs < 1 || st == "") {return;}
			if (cComs == 0 || comHL[cComs] != st) {PushCom(st, flag);}
			iComs = cComs + 1; // PageUp shows the newest first
		} // End of procedure AddCom

		private static void PushCom(string st, string flag)
		{ // Append; when full, the oldest unprotected command goes
			if (mComs < 1) {return;}
			while (cComs >= mComs) {DropCom();}
			cComs++;
			comHL[cComs] = st; comPF[cComs] = flag;
		} // End of procedure PushCom

		private static void DropCom()
		{ // Remove the oldest unprotected command, or the oldest when all are protected
			int i = 1;
			while (i <= cComs && comPF[i] != " ") {i++;}
			if (i > cComs) {i = 1;}
			for ( ; i < cComs; i++) {comHL[i] = comHL[i + 1]; comPF[i] = comPF[i + 1];}
			comHL[cComs] = ""; comPF[cComs] = "";
			cComs--;
		} // End of procedure DropCom

		public static void ClearHist()
		{ // Remove all but the protected commands
			int i, n = 0;
			for (i = 1; i <= cComs; i++)
			{
				if (comPF[i] == " ") {continue;}
				n++; comHL[n] = comHL[i]; comPF[n] = comPF[i];
			}
			for (i = n + 1; i <= cComs; i++) {comHL[i] = ""; comPF[i] = "";}
			cComs = n; iComs = cComs + 1;
		} // End of procedure ClearHist

		public static void SaveHist()
		{ // One line for each command, flag first; the old file is kept as histBak
			StreamWriter outF;
			string fName = Path.Combine(homeDir, histFile);
			try
			{
				if (File.Exists(fName)) {File.Copy(fName, Path.Combine(homeDir, histBak), true);}
			}
			catch (Exception Ex) {ReportError("SaveHist", Ex.Message);}
			if (!ChkWrite(out outF, fName, "")) {return;}
			for (int i = 1; i <= cComs; i++)
			{outF.WriteLine(comPF[i] + comHL[i].Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' '));}
			outF.Close();
			if (!quiet) {MultiID.WriteLn("File " + fName + " closed");}
		} // End of procedure SaveHist

		public static void RestoreHist()
		{ // Replace the history by the saved one
			StreamReader inF;
			string st, fName = Path.Combine(homeDir, histFile);
			try
			{
				inF = new StreamReader(fName);
			}
			catch (Exception) {MultiID.WriteLn("Cannot find history file " + fName); return;}
			cComs = 0;
			while ((st = inF.ReadLine()) != null)
			{
				if (st.Trim() == "") {continue;}
				if (st[0] == '#') {PushCom(st.Substring(1), "#");}
				else if (st[0] == ' ') {PushCom(st.Substring(1), " ");}
				else {PushCom(st, " ");}
			}
			inF.Close();
			iComs = cComs + 1;
			if (!quiet) {MultiID.WriteLn(cComs + " commands read from history file " + fName);}
		} // End of procedure RestoreHist

		public static void ReSizeHist(int n)
		{ // SetC(n): room for n commands (0 = no history); the newest are kept
			if (n < 0) {n = 0;}
			while (cComs > n) {DropCom();}
			string[] h = new string[n + 1], p = new string[n + 1];
			for (int i = 1; i <= cComs; i++) {h[i] = comHL[i]; p[i] = comPF[i];}
			comHL = h; comPF = p;
			mComs = n; iComs = cComs + 1;
		} // End of procedure ReSizeHist

		// [** Logging **]

		public static void ToggleLogg()
		{ // Switch the log file on or off; while on, the screen output is copied to outL
			if (MultiID.logg)
			{
				MultiID.WriteLn("Log file " + logFile + " Closed " + DateTime.Now.ToString());
				MultiID.WriteLn(null, MultiID.outL);
				MultiID.outL.Close();
				MultiID.logg = false;
			}
			else if (OpenLog())
			{MultiID.WriteLn("Log file " + logFile + " Opened " + DateTime.Now.ToString());}
			SetLogButton();
		} // End of procedure ToggleLogg

		public static void ClearLog()
		{ // Empty the log file; logging stays on or off
			bool on = MultiID.logg;
			if (String.IsNullOrEmpty(logFile)) {logFile = Path.Combine(homeDir, Global.pName + "Log.txt");}
			if (on) {MultiID.outL.Close(); MultiID.logg = false;}
			try
			{
				File.WriteAllText(logFile, "");
			}
			catch (Exception Ex) {ReportError("ClearLog", Ex.Message);}
			if (on) {OpenLog();}
			MultiID.WriteLn("Log file " + logFile + " Cleared " + DateTime.Now.ToString());
			SetLogButton();
		} // End of procedure ClearLog

		private static bool OpenLog()
		{ // Open logFile for appending (default: in homeDir) and set logg
			if (String.IsNullOrEmpty(logFile)) {logFile = Path.Combine(homeDir, Global.pName + "Log.txt");}
			try
			{
				MultiID.outL = new StreamWriter(logFile, true);
				MultiID.outL.AutoFlush = true;
			}
			catch (Exception Ex) {ReportError("Log", Ex.Message); return false;}
			MultiID.logg = true;
			return true;
		} // End of procfunction OpenLog

		private static void SetLogButton()
		{ // The caption follows the state, as RunForm.SetLogCaption writes it
			if (runCmdLog == null) {return;}
			if (MultiID.logg) {runCmdLog.Text = "Logging Is On";}
			else {runCmdLog.Text = "Logging Is Off";}
		} // End of procedure SetLogButton
	}
}
