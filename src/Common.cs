/*
 * The command interpreter's driver and the list of named numbers. RunCalc runs one line, a typed
 * command or a line of a code file: its statements, separated by ';', go to the parser in Calc
 * (procedures, assignments, expressions into the top entry, then single-letter primitives).
 * RunFile runs a code file line by line, with If-Then-Else on a line and Goto to a "label:" line.
 * nList holds the named numbers: entry 0 is the unnamed "no entry", entry 1 is X, and the
 * parser's temporaries are added above the others and freed last-in first-out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace MyNamespace
{
	public partial class Common
	{
		public static MultiN[] nList;   // the named numbers, 1..cList in use
		public static int mList = 1000; // capacity of nList; grows when full
		public static int cList;        // highest index in use
		public static int iTop = 1;     // index of the top entry
		public static int lastTop;      // index of "LastTop", 0 until made
		public static int nMax = 7;     // largest mantissa in cells
		public static int comI;         // index of the "File: name" note, 0 if none
		public static string delim = ";<=>+-!|*/&:()^@#%\\'\""; // a field ends at one of these or a blank
		public static string prSt;
		public static string oldField;
		public static bool quiet = true;   // no informational messages
		public static bool autoD = true;   // show the top after each command
		public static bool echoB = true;   // show each line before running it
		public static bool noChange;
		public static bool saveTop = true; // copy the top into LastTop before each line
		public static bool running;        // a calculation is running
		public static bool tQuitReq;       // Q asks the run window to quit
		public static bool configUp;       // a configuration window is open
		public static RichTextBox inS;     // the command entry box

		const int maxFiles = 16; // code files that run each other
		static int depth;        // nesting of RunCalc and RunFile
		static int nFiles;       // code files running
		static int fileDepth;    // depth of the innermost RunFile
		static string fileNm;    // file and line being run, for error reports
		static int fileLn;
		static string gotoLabel; // label of a Goto for RunFile, else null
		static int nSin;         // syntax errors reported so far

		public Common()
		{ // a new start: no quit request, no pending Goto (the list is made by Calc)
			tQuitReq = false; gotoLabel = null;
		}

		// [********** The list of named numbers **********]

		public static void InitN(int m, string name, int zI)
		{ // entry zI = 0 with room for m cells
			nList[zI] = new MultiN(m, name);
		}

		public static void InitNAdd(int m, string name, out int zI)
		{ // new entry at the end of the list
			if (cList >= mList) {mList = 2*mList; Array.Resize(ref nList, mList + 1);}
			zI = ++cList;
			InitN(m, name, zI);
		}

		public static void LDelete(int zI)
		{ // remove entry zI; the later entries move down one place
			if (zI <= 1 || zI > cList) {return;}
			Array.Copy(nList, zI + 1, nList, zI, cList - zI);
			nList[cList] = null; cList--;
		}

		public static void LFind(string name, out int zI)
		{ // index of the entry called name (any case), 0 if none
			for (zI = 1; zI <= cList; zI++)
			{if (string.Equals(nList[zI].Nm, name, StringComparison.OrdinalIgnoreCase)) {return;}}
			zI = 0;
		}

		public static void LFindAdd(string name, out int zI)
		{
			LFind(name, out zI);
			if (zI == 0) {InitNAdd(1, name, out zI);}
		}

		public static bool ZTestN(int zI) {return MultiFD.ZTestF(nList[zI]);} // true when zero

		public static void ChSN(int zI) {MultiFD.ChSF(nList[zI]);} // change sign

		public static void WriteNV(MultiN x, ref int tot)
		{ // name = value in the output box
			Calc.WriteNV(MultiID.outS, null, x, ref tot, 0);
		}

		public static bool Variable(ref string st, out int zI)
		{ // a named number at the front of st: removes the name; a new name is made only before '='
			string f = GetField(ref st);
			int L = f.Length;
			zI = 0;
			if (L == 0 || !char.IsLetter(f[0])) {return false;}
			if (L < st.Length && st[L] == '(') {return false;} // a function
			LFind(f, out zI);
			if (zI == 0)
			{
				if (L == st.Length || st[L] != '=') {return false;}
				InitNAdd(1, st.Substring(0, L), out zI); // keeps the case as typed
			}
			DelNPBls(ref st, L);
			return true;
		}

		public static void EnterN(ref string st, int zI)
		{ // a number at the front of st into entry zI
			int i;
			Calc.ValueN(st, out i, zI);
			DelNPBls(ref st, i);
		}

		// [********** Strings **********]

		public static string GetField(ref string st)
		{ // the leading field, upper-cased; it ends at a blank or a delimiter. Leading blanks are
		  // removed, and so are blanks between a name and a following '(' or '='.
			int i = 0, j;
			st = st.TrimStart(' ');
			while (i < st.Length && st[i] != ' ' && delim.IndexOf(st[i]) < 0) {i++;}
			if (i > 0 && char.IsLetter(st[0]))
			{
				j = i;
				while (j < st.Length && st[j] == ' ') {j++;}
				if (j > i && j < st.Length && (st[j] == '(' || st[j] == '=')) {st = st.Remove(i, j - i);}
			}
			return st.Substring(0, i).ToUpper();
		}

		public static void DelNPBls(ref string st, int n)
		{ // delete n characters, then the blanks that follow
			if (n >= st.Length) {st = ""; return;}
			if (n > 0) {st = st.Substring(n);}
			st = st.TrimStart(' ');
		}

		public static void DelTabs(ref string st)
		{ // tabs to blanks, trimmed
			if (st == null) {st = ""; return;}
			st = st.Replace('\t', ' ').Trim();
		}

		public static void ReplaceAt(ref string st, int i, char ch)
		{
			if (i < 0 || i >= st.Length) {return;}
			st = st.Substring(0, i) + ch + st.Substring(i + 1);
		}

		public static string StringOf(int n, string s)
		{ // s repeated n times
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < n; i++) {sb.Append(s);}
			return sb.ToString();
		}

		public static void ReDimPreserve(ref int[] v, int n)
		{ // v gets length n; the contents are kept and new cells are 0
			Array.Resize(ref v, n);
		}

		// [********** Messages and spacing **********]

		public static void ReportSin(string msg, ref string st)
		{ // syntax error: msg, whose | marks the place, then the text from there; the rest of the statement is dropped
			string s = st;
			if (s.Length > 60) {s = s.Substring(0, 60) + " ...";}
			if (fileNm != null) {s = s + "   (" + fileNm + ", line " + fileLn + ")";}
			SingleSpace();
			MultiID.WriteLn("Syntax error: " + msg + s);
			st = ""; nSin++;
		}

		public static void ReportError(string where, string msg)
		{
			SingleSpace();
			MultiID.WriteLn("Error in " + where + ": " + msg);
		}

		public static void DoubleSpace()
		{ // the output ends in a blank line
			for (int n = LineEnds(); n < 2; n++) {MultiID.WriteLn();}
		}

		public static void SingleSpace()
		{ // the output is at the start of a line
			if (LineEnds() == 0) {MultiID.WriteLn();}
		}

		static int LineEnds()
		{ // line ends at the end of the output, up to 2; the start of the output counts as 2
			if (MultiID.outS == null) {return 2;}
			string t = MultiID.outS.Text;
			int i = t.Length, n = 0;
			while (n < 2)
			{
				if (i == 0) {return 2;}
				char ch = t[--i];
				if (ch == '\n') {n++;} else if (ch != '\r') {break;}
			}
			return n;
		}

		// [********** The driver **********]

		public static bool RunFile(string fName)
		{ // run a code file line by line; false when it cannot be found
			StreamReader inF;
			string dir, line;
			int i, k;
			List<string> lines = new List<string>();

			if (fName.IndexOf('*') >= 0 || fName.IndexOf('?') >= 0) // a wildcard: pick the file
			{
				k = fName.LastIndexOfAny(new char[] {'\\', '/'});
				selectPath = Path.Combine(Environment.CurrentDirectory, fName.Substring(0, k + 1));
				selectFile = fName.Substring(k + 1);
				if (MakeReady() != DialogResult.OK) {return true;}
				fName = Path.Combine(selectPath, Path.GetFileName(selectFile));
			}
			if (nFiles >= maxFiles)
			{ReportError("RunFile", "more than " + maxFiles + " code files run each other, at " + fName); MultiID.muAbort = true; return true;}
			if (!OpenRead(out inF, fName, out dir))
			{SingleSpace(); MultiID.WriteLn("Cannot find " + fName); selectFile = fName; return false;}
			if (!quiet) {SingleSpace(); MultiID.WriteLn("Reading code file " + fName);}
			while ((line = inF.ReadLine()) != null) {lines.Add(line);}
			inF.Close();

			string nmB = fileNm; int lnB = fileLn, depthB = fileDepth;
			depth++; nFiles++;
			fileNm = fName; fileDepth = depth;
			try
			{
				if (depth == 1) {ResetFlags();}
				i = 0;
				while (i < lines.Count && !MultiID.muAbort)
				{
					fileLn = i + 1; gotoLabel = null;
					RunCalc(lines[i]); i++;
					if (gotoLabel != null) // go on at the line "label:"
					{
						for (i = 0; i < lines.Count; i++)
						{line = lines[i]; DelTabs(ref line); if (Label(ref line) == gotoLabel) {break;}}
						if (i == lines.Count) {ReportError("Goto", "no label " + gotoLabel + ": in " + fName); break;}
					}
					MultiID.MuInterrupt();
				}
			}
			finally
			{
				gotoLabel = null; fileNm = nmB; fileLn = lnB; fileDepth = depthB;
				depth--; nFiles--;
			}
			if (!quiet) {SingleSpace(); MultiID.WriteLn("File " + fName + " closed");}
			return true;
		}

		public static void RunCalc(string st)
		{ // run one line: a typed command, or a line of a code file
			bool at = false, show = false, timed = false;
			double t0 = 0;
			int tot, n0 = nSin;

			depth++;
			try
			{
				if (depth == 1) {ResetFlags();}
				MultiID.muErr = false;
				if (st == null) {st = "";}
				st = st.Replace('\r', ' ').Replace('\n', ' ');
				DelTabs(ref st);
				Label(ref st); // a label, or the "InputText: " prompt
				if (st != "" && st[0] == '@') {at = true; DelNPBls(ref st, 1);} // no echo
				if (st == "") {return;}
				if (echoB && !at)
				{
					if (depth == 1) {DoubleSpace();} else {SingleSpace();}
					MultiID.WriteLn(st);
				}

				string f = GetField(ref st);
				if (f == "REM" && (st.Length == 3 || st[3] == ' ')) {return;} // comment
				if (f == "ECHO" && EchoCmd(st.Substring(4))) {return;}

				if (depth == 1 && MultiID.timeIt) {timed = true; t0 = MultiID.TimerF();}
				if (saveTop && f != "LX" && f != "LT") // LX and LT enter it
				{LFindAdd("LastTop", out lastTop); Calc.SetToII(iTop, lastTop);}

				show = RunText(st);

				if (show && autoD && nSin == n0 && !MultiID.muAbort && (depth == 1 || (echoB && !at)))
				{SingleSpace(); tot = 0; WriteNV(nList[iTop], ref tot); MultiID.WriteLn();}
				if (timed && MultiID.timeIt)
				{SingleSpace(); MultiID.WriteLn(string.Format("DT = {0:0.00} sec.", MultiID.TimerF() - t0));}
			}
			finally {depth--;}
		}

		static void ResetFlags()
		{ // a new command from outside
			MultiID.muAbort = false; MultiID.abortCalc = false; MultiID.muUnderflow = false;
			gotoLabel = null;
		}

		static bool EchoCmd(string st)
		{ // Echo On, Echo Off, or Echo alone to show the state
			st = st.Trim().ToUpper();
			if (st == "ON") {echoB = true;}
			else if (st == "OFF") {echoB = false;}
			else if (st == "") {SingleSpace(); MultiID.WriteLn("Echo " + (echoB ? "On" : "Off"));}
			else {return false;}
			return true;
		}

		static string Label(ref string st)
		{ // a leading "name:" is a label: removes it and returns the name, upper-cased, else ""
			string s = st, f = GetField(ref s);
			if (f == "" || !char.IsLetter(f[0]) || s.Length == f.Length || s[f.Length] != ':') {return "";}
			st = s; DelNPBls(ref st, f.Length + 1);
			return f;
		}

		static bool RunText(string st)
		{ // statements separated by ';'; If and Goto take the rest of the text. True when the top may have changed
			bool show = false;
			int i;
			while (st != "" && !MultiID.muAbort && gotoLabel == null)
			{
				string f = GetField(ref st);
				if (f == "IF" && st.Length > 2 && (st[2] == ' ' || st[2] == '('))
				{return RunIf(st.Substring(2)) || show;}
				if (f == "GOTO" && st.Length > 4 && st[4] == ' ')
				{RunGoto(st.Substring(4)); return show;}
				i = StatementEnd(st);
				if (RunStatement(st.Substring(0, i))) {show = true;}
				DelNPBls(ref st, i + 1);
			}
			return show;
		}

		static int StatementEnd(string st)
		{ // the first ';' outside quotes, else the length
			bool q = false;
			for (int i = 0; i < st.Length; i++)
			{
				if (st[i] == '"') {q = !q;}
				else if (st[i] == ';' && !q) {return i;}
			}
			return st.Length;
		}

		static bool RunStatement(string st)
		{ // one statement; true when the top may have changed
			bool show = false;
			int resSav;
			string f, fName, before;
			char ch;
			st = st.Trim(' ');
			while (st != "" && !MultiID.muAbort)
			{
				MultiID.muErr = false;
				before = st; ch = char.ToUpper(st[0]); resSav = 0; fName = "";
				f = GetField(ref st);
				if (st == "!") {Calc.Primitive(ref st, iTop); show = true;} // factorial; '!' before a factor is Not
				else if (Calc.AProcedure(ref st, ref resSav, ref fName))
				{
					if (f != "WRITE" && f != "WRITELN" && f != "PRI") {show = true;}
					if (resSav != 0) {Calc.ChkResSav(resSav, fName);}
				}
				else if (Calc.Assignment(ref st, ref iTop)) {show = true;} // x= makes x the top
				else if (ExpressionTop(ref st)) {show = true;}
				else if (Calc.Primitive(ref st, iTop)) {if ("Z?\"".IndexOf(ch) < 0) {show = true;}}
				else {ReportSin("Unknown command: |", ref st);}
				if (st != "" && st == before) {ReportSin("Unknown command: |", ref st);} // nothing was read
				Calc.TestExpanded();
				MultiID.MuInterrupt();
			}
			return show;
		}

		static bool ExpressionTop(ref string st)
		{ // evaluates into a temporary; the top takes it only when it parsed with no new syntax error
			int tI, n0 = nSin;
			InitNAdd(1, "ExpressionTop-tI", out tI);
			bool ok = Calc.Expression(ref st, tI);
			if (ok && nSin == n0) {Calc.SetToII(tI, iTop);}
			LDelete(tI);
			return ok;
		}

		static bool RunIf(string st)
		{ // If expr Then statements [Else statements]: Then runs when expr is not zero
			int i, tI, n0 = nSin;
			bool ok, yes;
			string sThen, sElse = "";

			i = FindWord(st, "THEN");
			if (i < 0) {ReportSin("Then expected: If|", ref st); return false;}
			sThen = st.Substring(i + 4); st = st.Substring(0, i).Trim();
			i = FindWord(sThen, "ELSE");
			if (i >= 0) {sElse = sThen.Substring(i + 4); sThen = sThen.Substring(0, i);}

			InitNAdd(1, "RunIf-tI", out tI);
			ok = Calc.Expression(ref st, tI);
			yes = !ZTestN(tI);
			LDelete(tI);
			if (!ok) {ReportSin("Expression expected: If |", ref st); return false;}
			if (st != "") {ReportSin("Then expected: If ...|", ref st); return false;}
			if (nSin != n0 || MultiID.muAbort) {return false;}
			if (yes) {st = sThen;} else {st = sElse;}
			return RunText(st.Trim());
		}

		static int FindWord(string st, string w)
		{ // index of the word w (any case) outside quotes and parentheses, -1 if none
			int p = 0, L = w.Length;
			bool q = false;
			for (int i = 0; i < st.Length; i++)
			{
				char ch = st[i];
				if (ch == '"') {q = !q;}
				else if (q) {}
				else if (ch == '(') {p++;}
				else if (ch == ')') {p--;}
				else if (p <= 0 && string.Compare(st, i, w, 0, L, StringComparison.OrdinalIgnoreCase) == 0
				 && (i == 0 || !char.IsLetterOrDigit(st[i - 1]))
				 && (i + L == st.Length || !char.IsLetterOrDigit(st[i + L])))
				{return i;}
			}
			return -1;
		}

		static void RunGoto(string st)
		{ // Goto label: RunFile goes on at the line "label:"
			st = st.Trim();
			string label = GetField(ref st);
			if (label == "" || st.Length > label.Length) {ReportSin("Label expected: Goto |", ref st); return;}
			if (nFiles == 0 || depth != fileDepth + 1) {ReportError("Goto", "only in a code file"); return;}
			gotoLabel = label;
		}
	}
}
