/* STUB: generated placeholder, to be replaced by the real implementation */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
	public partial class Common
	{
		public static MultiN[] nList;
		public static int mList;
		public static int cList;
		public static int iTop;
		public static int lastTop;
		public static int nMax;
		public static int comI;
		public static string delim;
		public static string prSt;
		public static string oldField;
		public static bool quiet;
		public static bool autoD;
		public static bool echoB;
		public static bool noChange;
		public static bool saveTop;
		public static bool running;
		public static bool tQuitReq;
		public static bool configUp;
		public static RichTextBox inS;
		public Common() { }
		public static void InitN(int m, string name, int zI) { throw new NotImplementedException(); }
		public static void InitNAdd(int m, string name, out int zI) { throw new NotImplementedException(); }
		public static void LDelete(int zI) { throw new NotImplementedException(); }
		public static void LFind(string name, out int zI) { throw new NotImplementedException(); }
		public static void LFindAdd(string name, out int zI) { throw new NotImplementedException(); }
		public static bool ZTestN(int zI) { throw new NotImplementedException(); }
		public static void ChSN(int zI) { throw new NotImplementedException(); }
		public static void WriteNV(MultiN x, ref int tot) { throw new NotImplementedException(); }
		public static void ReDimPreserve(ref int[] v, int n) { throw new NotImplementedException(); }
		public static void DelNPBls(ref string st, int n) { throw new NotImplementedException(); }
		public static void DelTabs(ref string st) { throw new NotImplementedException(); }
		public static void ReplaceAt(ref string st, int i, char ch) { throw new NotImplementedException(); }
		public static string GetField(ref string st) { throw new NotImplementedException(); }
		public static bool Variable(ref string st, out int zI) { throw new NotImplementedException(); }
		public static void EnterN(ref string st, int zI) { throw new NotImplementedException(); }
		public static void ReportSin(string msg, ref string st) { throw new NotImplementedException(); }
		public static void ReportError(string where, string msg) { throw new NotImplementedException(); }
		public static string StringOf(int n, string s) { throw new NotImplementedException(); }
		public static bool RunFile(string fName) { throw new NotImplementedException(); }
		public static void RunCalc(string st) { throw new NotImplementedException(); }
		public static void DoubleSpace() { throw new NotImplementedException(); }
		public static void SingleSpace() { throw new NotImplementedException(); }
	}
}
