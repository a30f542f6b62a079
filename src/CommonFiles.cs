/* STUB: generated placeholder, to be replaced by the real implementation */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
	public partial class Common
	{
		public static int mComs;
		public static int cComs;
		public static int iComs;
		public static string[] comHL;
		public static string[] comPF;
		public static string histFile;
		public static string histBak;
		public static string logFile;
		public static string homeDir;
		public static string selectPath;
		public static string selectFile;
		public static int selectFilter;
		public static bool historyUp;
		public static Button runCmdLog;
		public static bool ChkWrite(out StreamWriter outF, string fName, string comment) { throw new NotImplementedException(); }
		public static bool OpenRead(out StreamReader inF, string fName, out string directoryPath) { throw new NotImplementedException(); }
		public static void FixFName(ref string fName, string ext) { throw new NotImplementedException(); }
		public static string FileNm(ref string st) { throw new NotImplementedException(); }
		public static void ChangeDir(ref string st) { throw new NotImplementedException(); }
		public static void WCurDir(string fName) { throw new NotImplementedException(); }
		public static void CalReadN(string fName, int zI) { throw new NotImplementedException(); }
		public static DialogResult MakeReady() { throw new NotImplementedException(); }
		public static void AddCom(string st, string flag) { throw new NotImplementedException(); }
		public static void ClearHist() { throw new NotImplementedException(); }
		public static void SaveHist() { throw new NotImplementedException(); }
		public static void RestoreHist() { throw new NotImplementedException(); }
		public static void ReSizeHist(int n) { throw new NotImplementedException(); }
		public static void ClearLog() { throw new NotImplementedException(); }
		public static void ToggleLogg() { throw new NotImplementedException(); }
	}
}
