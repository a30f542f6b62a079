/*
 * Runs a command-driven multiprecision calculator whose working state lives entirely in static
 * fields of Calc and of MultiID, MultiFD and Common, so each Calc constructor call resets that
 * shared state and the object itself is thrown away. Input text is consumed left to right by a
 * recursive-descent chain, Expression to SimpExpr to Term to Power to Factor. Each level writes
 * its value into an index of Common.nList and borrows temporary list entries with Common.InitNAdd,
 * releasing them with Common.LDelete in reverse order. AProcedure, Primitive and Assignment handle
 * named commands, one-character commands and named-number assignment, and can hand save, restore
 * or run requests back through resSav for ChkResSav to carry out. Many methods change fMC,
 * MultiID.mMax, MultiID.baseI or MultiFD.expanded for a while and must put the saved values back
 * on every exit path.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MyNamespace;

namespace MyNamespace
{
	// User interface for XPCalc Calculator
        public class Calc
        {
                // Defaults
                // ========
                public static bool bo, degMode; // For debugger
                public static double ti0, ti1, ti2, tic;
                /// <summary>
                /// fMC is kept between 2 and MultiID.mMax - 4 by CheckNMax; ValueN, RRanN,
                /// ReadFNm10, DivFast, Bern and Euler change it for a while and restore it. limBern
                /// and limEuler are even counts derived by CheckNMax from fMC.
                /// </summary>
                public static int fMC, limBern, limEuler; // fMC = working precision in cells
                /// <summary>
                /// Each holds the nList index of an entry whose name records a default file, or 0
                /// when unset. CalFileNm builds names such as "XPCIn: name", which is why readers
                /// strip 7 characters for XPCIn and XPNIn and 8 for XPLOut and XPNOut. CalDel
                /// zeroes or shifts these indexes when entries are removed.
                /// </summary>
                public static int xPCIn, xPLOut, xPNIn, xPNOut;
                public static string nL;
                /// <summary>
                /// bernPrev is set by Bern just before it evaluates ZetaNF and cleared afterwards,
                /// so a Bern call made while it is nonzero falls inside that window and is checked
                /// for a tight loop.
                /// </summary>
                public static MultiF bernPrev;

                /// <summary>
                /// Converts a requested decimal digit count, raised to at least 49, into cells of
                /// MultiID.muDMax digits, caps it at MultiID.muNMax, then runs the main
                /// constructor, which copies Common.nMax into MultiID.mMax. With muDMax at 8,
                /// Calc(123) gives 1 + 122/8 = 16 cells.
                /// </summary>
                public Calc(int iMaxDigits) // Within estimated working decimal precision
                {  //  For example, if you need calculations with up to 123 decimal digits, call Calc(123)

                   if (iMaxDigits < 49) {iMaxDigits = 49;}
                   int temp = 1 + (iMaxDigits - 1)/MultiID.muDMax;
                   Common.nMax = Math.Min(temp, MultiID.muNMax);
                   // The new object is not kept; the main constructor works only on static state.
                   new Calc();
                }

	        /// <summary>
	        /// Sets every global default in a fixed order: digit storage constants first, then
	        /// precision limits that depend on them, then the number list, display and mode flags,
	        /// then construction of the helper classes, and finally the user's AutoExec.XPC script.
	        /// Calling it again, as the $ primitive does, resets all of this state.
	        /// </summary>
	        public Calc() // All defaults, standard constructor
                {
		   // Other initializations
                   // ---------------------

                   Common.quiet = true; // no initial messages in this block

                   // The values assigned below follow these constructor calls, so they are the
                   // ones left in place.
                   new MultiID();

                   new MultiFD();

                   MultiID.muDMax = 8; // Integer digit storage is limited to 8 decimal digits
                   // With 8 digits per cell this allows 33554600/8 = 4194325 cells.
                   MultiID.muNMax = 33554600/MultiID.muDMax; // Limit on number of ints
                   // Integer division: 3 + 7/8 = 3 guard cells with 8-digit cells.
                   MultiFD.fGuard = 3 + 7/MultiID.muDMax; // Guard digits for use with multiplicative inverse
                   Common.delim = ";<=>+-!|*/&:()^@#%\\'\""; // delimiters for function parsing

                   // Takes whatever Common.nMax holds at this point; Calc(int) sets it before
                   // calling here.
                   MultiID.mMax = Common.nMax;
                   // 48/8 + 1 = 7 cells, room for 56 decimal digits.
                   fMC = 48/MultiID.muDMax + 1; // default precision of input and output variables
                   // 6/8 + 1 = 1 cell.
                   MultiFD.fTn = 6/MultiID.muDMax + 1; // Number of zero digits needed to round
                   MultiID.muDpG = 5; // digits per group for digit grouping
                   // The display cap is the smaller of 1001 digits and the full mMax*8 digits, so
                   // with 16 cells it is 128.
                   MultiID.maxDis = Math.Min(1001, MultiID.mMax*MultiID.muDMax); // default max digits to display

                   // Must run after fMC, mMax and fTn are set, because it clamps them against each
                   // other and derives limBern and limEuler from fMC.
                   CheckNMax(); // Check Bernoulli, Euler number limits

                   Common.mList = 1000; // Max length of list nList
                   // One slot more than mList, so indexes up to mList can be used alongside slot
                   // 0.
                   Common.nList = new MultiN[Common.mList + 1]; // nList[] is global

                   // Slot 0 gets an empty name and slot 1 becomes the entry named X. With cList
                   // and iTop at 1, X starts as the only and top entry; CalDel never deletes index
                   // 1.
                   Common.InitN(1, "",0); Common.InitN(1, "X", 1);
                   Common.cList = 1;
                   Common.iTop = 1; // index of the top entry on the list
                   Common.lastTop = 0;
                   Common.comI = 0; // Comment -- not yet set

                   // Zero means no default file, so the readers and writers fall back to the File
                   // comment entry and finally to a NoName file.
                   xPCIn = 0; xPLOut = 0; xPNIn = 0; xPNOut = 0; // Input files not yet set

                   Common.lrnL = 0;

                   degMode = true; // Default Degrees mode

					MultiID.debug = false;        // Initial
					MultiID.diagOn = false;      // Diag(0)
					MultiID.timeIt = false;
					Common.autoD = true;	             // AutoDisplay(1)
					MultiFD.scieN = false;               // ScientificN(0)
					Common.echoB = true;		     // Echo(1)

                   Common.exX = 0; // Exx(0) - etc.
                   Common.prSt = "";
                   Common.oldField = "";
                   Common.noChange = false;
                   Common.saveTop = true; // SaveTop(1) at startup in XPCalc
                   MultiID.softAbort = false;

                   MultiID.baseI = 10; // Base(10) at startup in XPCalc
                   MultiID.baseO = 10;

                   MultiID.allowFHT = true; // AllowFHT(1) at startup in XPCalc
                   MultiID.forceFHT = false;

                   tic = 0.055;
                   nL = Environment.NewLine;
                   bernPrev = new MultiF(4);

                   new Common();
                   new FHTMult();
                   new XIMult();
                   new MultiPi();
                   new XPCalLst();

		   // quiet is lowered only while AutoExec.XPC runs, so that script's output is shown, then
		   // raised again.
		   Common.running = true;
                   Common.quiet = false;
                   CalReadCode("AutoExec.XPC"); // May be modified by the user
                   Common.quiet = true;
                   
                   // End of main constructor
	        }

                /// <summary>
                /// Writes Restore.XPC in Common.homeDir as a script of ReadN commands, then writes
                /// each list entry to its own numbered file, so replaying the script through
                /// ChkResSav reads the entries back in list order. The working directory is
                /// switched to homeDir and restored on both exits.
                /// </summary>
                public static void CalSave()
                {
                         StreamWriter outF;
                         int i;
			 string stn, st; int zi;

			 string directoryPath = Environment.CurrentDirectory.ToString(); // save directory path
                         Directory.SetCurrentDirectory(Common.homeDir); // Keep save files in XPCalc folder/directory
		         if (!Common.ChkWrite(out outF, "Restore.XPC", "")) {Directory.SetCurrentDirectory(directoryPath); return;}

                         MultiID.WriteLn((RichTextBox)null, outF, "@Echo Off");
                         MultiID.WriteLn((RichTextBox)null, outF, "Rem  Start of file Restore.XPC");

                         // File names come from a counter starting at 10000 with its leading 1
                         // dropped: Substring(1,4) of "10000" gives Save0000.XPN, then
                         // Save0001.XPN and so on, one per entry.
                         i = Common.cList;
                         zi = 10000;
                         while (i != 0)
                         {
                              stn = zi.ToString();
                              stn = "Save" + stn.Substring(1,4) + ".XPN";
                              MultiID.WriteLn((RichTextBox)null, outF, "ReadN(\"" + stn + "\")");
                              i = i - 1; zi = zi + 1;
                         }
                         // The script ends by naming the top entry followed by '='. Assignment
                         // accepts that with nothing after it and returns that entry's index
                         // without changing its value.
                         MultiID.WriteLn((RichTextBox)null, outF, Common.nList[Common.iTop].Nm + "=");

                         MultiID.WriteLn((RichTextBox)null,outF,"Rem  End of file Restore.XPC");

                         if (Common.echoB) {st = "On";} else {st = "Off";}
                         MultiID.WriteLn((RichTextBox)null, outF, "Echo " + st);

                         outF.Close();
                         if (!Common.quiet) {MultiID.WriteLn("File Restore.XPC closed");}

                         // Write out the stack
                         i = Common.cList;
                         // Runs the counter back down so entry i goes to the file read at position
                         // i. With cList 3, entry 3 is written to Save0002.XPN and entry 1 to
                         // Save0000.XPN, matching the ReadN order above.
                         while (i != 0)
                         {
                              zi = zi - 1;
                              stn = zi.ToString();
                              stn = "Save" + stn.Substring(1,4) + ".XPN";
                              CalWriteN(stn, i);
                              i = i - 1;
                         }

			 Directory.SetCurrentDirectory(directoryPath);
                         return;
                } // End of procedure CalSave

                /// <summary>
                /// Carries out the resSav code AProcedure leaves behind. 1 restores (config,
                /// history, then Restore.XPC), 2 saves in the matching order (config, history, list
                /// files) and 3 runs fName; any other value does nothing.
                /// </summary>
                public static void ChkResSav(int resSav, string fName)
                { // Called by XPCalc.cs

			if (resSav == 1) // restore
			{
				CalReadConfig();
				Common.RestoreHist();
				// saveTop is turned off only while Restore.XPC runs and then put back to the
				// user's setting.
				bool saveTopTemp = Common.saveTop;
				Common.saveTop = false;
				CalReadCode("Restore.XPC");
				Common.saveTop = saveTopTemp;
			}
			else if (resSav == 2) // save
			{
				CalWriteConfig();
				Common.SaveHist();
				CalSave();
			}
			else if (resSav == 3) // run file
			{
				CalReadCode(fName);
			}

			return;
                } // End of procedure ChkResSav

                /// <summary>
                /// Clears the entry and normalizes it, so its storage may shrink, then sets C to 0.
                /// </summary>
                public static void ClearN(int zI)
                {
			MultiID.ClearSI(Common.nList[zI]); NormN(zI);
                        Common.nList[zI].C = 0;
                } // End of procedure ClearN

                public static void SetToN(MultiF x, int zI)
                {
			SetToNM(x, Common.nList[zI]);
                } // End of procedure SetToN

                public static void SetToII(int xI, int zI)
                {
			SetToNM(Common.nList[xI], Common.nList[zI]);
                } // End of procedure SetToII

                /// <summary>
                /// Copies x into z keeping at most fMC cells; if both references are the same
                /// object, only normalization happens. When tI, the smaller of x.N and fMC, equals
                /// x.M, SetToSIS copies and C is carried over separately. Otherwise z is resized to
                /// tI cells if needed and SetToF copies: with fMC 7 and x.N 20, z is resized to 7
                /// cells before the copy.
                /// </summary>
                public static void SetToNM(MultiF x, MultiF z)
                {
			int tI;
                        // x and z point at objects in memory
                        if (object.ReferenceEquals(x, z))
                        {
				NormNM(x);
				return;
                        }

                        // Only fMC cells are retained on assigning z a value; z may be redimensioned.
			tI = Math.Min(x.N, fMC);
                        if (tI == x.M)
                        {
				MultiID.SetToSIS(x, z); z.C = x.C;
                                return;
                        }
                        if (tI != z.M) {MultiFD.ReSizeF(tI, z);}
                        MultiFD.SetToF(x, z);
                } // End of procfunction SetToNM

                public static void NormN(int zI)
                {
			NormNM(Common.nList[zI]);
                } // End of procedure NormN

                /// <summary>
                /// Normalizes x in place and clears it when NormF leaves N negative. When M differs
                /// from N, V is resized to N + 1 elements and M set to N, so storage follows the
                /// significant cells after each call.
                /// </summary>
                public static void NormNM(MultiF x)
                { //** May redimension x, leaving x zero if it has no significant digits ** 
                        int i;
		        MultiFD.NormF(x);
                        if (x.N < 0) {MultiFD.ClearF(x);}
                        i = x.M;
                        if (i == x.N) {return;}
                        Common.ReDimPreserve(ref x.V, x.N + 1);

                        x.V[x.N] = 0;
                        x.M = x.N;
                        return;
                } // End of procedure NormNM

                /// <summary>
                /// Parses st into entry zI through a local MultiF while XPCalLst.Expand is in
                /// effect. R gets 2 + st.Length/muDMax cells, or fMC cells for a non-decimal input
                /// base, but never fewer than 37; a 40-character string gives 2 + 40/8 = 7, raised
                /// to 37. The copy into zI happens before fMC, mMax and expanded are restored, so
                /// it runs at the expanded settings.
                /// </summary>
                public static void ValueN(string st, out int i, int zI)
                { int fMCB, tI; MultiF R;
			bool exQ; int mMaxQ;

			R = new MultiF(); // Expanded local copy to improve accuracy

			exQ = MultiFD.expanded; fMCB = fMC; mMaxQ = MultiID.mMax;
			XPCalLst.Expand();

			tI = 2 + st.Length/MultiID.muDMax; // Max cells needed to represent st
			if (MultiID.baseI != 10) {tI = fMC;}
			if (tI < 37) {tI = 37;}
			MultiFD.ReSizeF(tI, R);
			MultiFD.ValueF(st, out i, R); SetToN(R, zI);
			MultiFD.DoneF(R);

			MultiFD.expanded = exQ; fMC = fMCB; MultiID.mMax = mMaxQ;

			NormN(zI);
                } // End of procedure ValueN

                /// <summary>
                /// Writes "name =" and then, for file output where outB is null, ends the line so
                /// the value starts on its own line; for screen output it writes a single space
                /// instead. The value follows.
                /// </summary>
                public static void WriteNV(RichTextBox outB, StreamWriter outF, MultiN x, ref int tot, int width)
                { // Common.nList[zD].Nm along with value
			MultiID.WriteT(outB, outF, x.Nm + " =", ref tot, width);
                        if (outB == null) {MultiID.WriteTLn2(outB, outF, "", ref tot, width);}
                        else {MultiID.WriteT(outB, outF, " ", ref tot, width);}
                        MultiFD.WriteF(outB, outF, x, ref tot, width);
                        return;
                } // End of procfunction WriteNV

                /// <summary>
                /// Clamps mMax to [6, nMax], fMC to [2, mMax - 4] and fTn to [0, fMC - 2], trims
                /// list entries if fMC fell, then sizes the Bernoulli and Euler tables from the
                /// working digit count. With fMC 7 there are 56 digits, so tF = 0.41*56 + 150 =
                /// 172.96 and limBern = 2*86 = 172; for Euler, 0.55*56 + 150 = 180.8 gives limEuler
                /// = 180.
                /// </summary>
                public static void CheckNMax()
                { // Check nMax limits
			int fMCB; double tF; double dF;

			// fMCB is the value on entry, so only a drop caused by the clamping here triggers
			// ListSetM.
			fMCB = fMC;

                        MultiID.mMax = Math.Max(MultiID.mMax, 6);
                        MultiID.mMax = Math.Min(MultiID.mMax, Common.nMax);
                        fMC = Math.Max(fMC, 2);
                        fMC = Math.Min(fMC, MultiID.mMax - 4);
                        MultiFD.fTn = Math.Max(MultiFD.fTn, 0);
                        MultiFD.fTn = Math.Min(MultiFD.fTn, fMC - 2);
                        if (fMC < fMCB) {ListSetM();}

			// Check Bernoulli Number limit
                        dF = fMC*MultiID.muDMax;
                        {tF = 0.41*dF + 150;} // tF = Number of needed Bernoulli numbers
                        // When under the cap, tF is halved, truncated and doubled, giving the even
                        // number at or below it; values above Common.maxBern are capped and
                        // reported through ADiag.
                        if (tF > Common.maxBern)
                        {limBern = Common.maxBern;
                         MultiID.ADiag("CheckNMax: Max Bernoulli number too large");}
                        else
                        {limBern = 2*((int)(tF/2));} // Maximum needed Bernoulli number
                        MultiID.ADiag( "Max Bernoulli number to store = B(" + limBern + ")" );

			// Check Euler Number limit
                        tF = 0.55*dF + 150; // Approx number of needed Euler numbers
                        if (tF > Common.maxEuler)
                        {limEuler = Common.maxEuler;
                         MultiID.ADiag("CheckNMax: Max Euler number too large");}
                        else 
                        {limEuler = 2*((int)(tF/2));} // Maximum needed Euler number

			MultiID.ADiag("Max Euler number to store = E(" + limEuler + ")" );

			return;
                } // End of procedure CheckNMax

                /// <summary>
                /// Sets working precision from a digit count held in entry zI. gDb stays a double,
                /// so 100 digits gives 1 + 99/8 = 13.375, truncated to 13 cells, before CheckNMax
                /// clamps it. CheckNMax only compares against the value it receives, so the drop
                /// from the previous precision is checked again here and list entries are trimmed.
                /// </summary>
                public static void CalSMan(int zI)
                {
                        double gDb; int fMCB;
			fMCB = fMC;

                        MultiFD.GetDbInF(out gDb, 0.0, Int32.MaxValue, Common.nList[zI]);
                        gDb = 1 + (gDb - 1)/MultiID.muDMax;
                        fMC = (int)gDb;

                        CheckNMax();
                        if (fMC < fMCB) {ListSetM();}
                        return;

                } // End of procedure CalSMan

                /// <summary>
                /// Normalizes every list entry, from index 1 to cList, whose M exceeds the current
                /// fMC.
                /// </summary>
                public static void ListSetM()
                {
			int i;
			for (i = 1; i <= Common.cList; i++)
                        {if (Common.nList[i].M > fMC) {NormN(i);}}

                        return;
                } // End of procedure ListSetM

                /// <summary>
                /// Turns a bare file name ending in .XPC or .XPN, in any letter case and longer
                /// than the four-character extension, into a Run or ReadN command: "pi.xpn" becomes
                /// ReadN("pi.xpn"). Any other text is emptied and false returned, so the caller
                /// gets either a runnable command or nothing.
                /// </summary>
                public static bool GetFName(ref string st)
                { // Wrap ".XPC" or ".XPN" file names in a Run or ReadN command
			bool gFName; int i; string extn;
			gFName = false;
			i = st.Length;
			if (i > 4)
			{
				extn = st.Substring(i - 4, 4); extn = extn.ToUpper();
				if (extn == ".XPC") {st = "Run(\"" + st + "\")"; gFName = true;}
				else if (extn == ".XPN") {st = "ReadN(\"" + st + "\")"; gFName = true;}
			}
			if (!gFName) {st = "";}
			return gFName;
                } // End of procfunction GetFName

                // [************* Multi Functions **************]

                public static void TestExpanded()
                {
			// Recovers from a section that left expanded precision on: reports it, clears the flag
			// and puts fMC and mMax back to the basic values MultiFD keeps in fMCB and mMaxB.
			if (MultiFD.expanded)
			{
				MultiID.WriteLn("Error: Expanded precision left on");
				if (fMC > MultiFD.fMCB) {MultiID.WriteLn("Error: fMC > basic fMC");}
				MultiID.WriteLn(); MultiFD.expanded = false;
				fMC = MultiFD.fMCB; MultiID.mMax = MultiFD.mMaxB;
			}
			return;
                } // End of procedure TestExpanded

                /// <summary>
                /// Accepts text starting with a decimal digit, optionally after one leading '.',
                /// and hands it to Common.EnterN for zI. Signs and letter digits are not accepted
                /// here, so ".5" qualifies but "-5" and "A" do not.
                /// </summary>
                public static bool UnsignedConst(ref string st, int zI)
                {
			int i = 0;
			if (i < st.Length) {if (st[0] == '.') {i++;}}
			if (i < st.Length)
			{
				char ch = st[i];
                        	if (ch >= '0' && ch <= '9') {Common.EnterN(ref st, zI); return true;}
			}
                        return false;
                } // End of procfunction UnsignedConst

                /// <summary>
                /// Like UnsignedConst, but a leading '+' or '-' is also allowed, and the first
                /// digit must also be no greater than the first character MaxDig returns for the
                /// input base. Letter digits never start a constant here because the digit must be
                /// 0 to 9.
                /// </summary>
                public static bool Constant(ref string st, int zI)
                { // Recognize new numbers
			char ch; int i = 0;
			string rD = MultiID.MaxDig(MultiID.baseI);
                        if (st != "") {if (st[0] == '+' || st[0] == '-' || st[0] == '.') {i++;}}
			if (i >= st.Length) {return false;}
			ch = st[i];
			if (ch >= '0' && ch <= '9' && ch <= rD[0])
			{Common.EnterN(ref st, zI); return true;}
			return false;
                } // End of procfunction Constant

                /// <summary>
                /// Parses NAME(arg' arg2' arg3), with arguments separated by apostrophes. It copies
                /// the first argument into zI and applies the named function there, reading extra
                /// arguments from temporary entries. It returns false only when the field is not
                /// directly followed by '(', so such names reach Variable in Factor. Once the '('
                /// is seen it returns true, even after reporting a bad argument or unknown name, so
                /// the caller does not try another reading.
                /// </summary>
                public static bool AFunction(ref string st, int zI)
                {
			int nArgs = 1;
			int tI, t2I, t3I;
			// Parse possible function name fName
			string fName = Common.GetField(ref st);
			int L = fName.Length;
			// L == st.Length means the name is the whole remaining text, with no character left to
			// be '('.
			if (L == 0 || L == st.Length) {return false;}
			if (st[L] != '(') {return false;}
			// Removes the name and its '(' before the arguments are parsed.
			Common.DelNPBls(ref st, 1 + L);

                        // Three temporaries are created whatever the function and are released
                        // together after dispatch.
                        Common.InitNAdd(1, "AFunction-tI", out tI);
                        Common.InitNAdd(1, "AFunction-t2I", out t2I);
                        Common.InitNAdd(1, "AFunction-t3I", out t3I);

			// tI Keeps the first argument, which is the main function argument
                        // t2I Keeps the second argument (use depends on the function)
                        // t3I Keeps the third argument (use depends on the function)
                        if (!Expression(ref st, tI))
                        {Common.ReportSin("Error in function's argument: " + fName + "(|", ref st); nArgs = 0;}
                        else
                        {
				// See if expression is followed by a second expression and maybe a third
                                if (st != "" && st[0] == '\'') {
					// A failed second or third argument is cleared and nArgs drops back by one.
					// The function still runs, and the note below reports the assumed value.
					Common.DelNPBls(ref st, 1); nArgs = 2;
					if (!Expression(ref st, t2I))
						{Common.ReportSin("Error in function's 2nd argument: " + fName + "(...' |", ref st); ClearN(t2I); nArgs = 1;}
					else {
						if (st != "" && st[0] == '\'') { Common.DelNPBls(ref st, 1); nArgs = 3;
							if (!Expression(ref st, t3I))
								{Common.ReportSin("Error in function's 3rd argument: " + fName + "(...' |", ref st); ClearN(t3I); nArgs = 2;}
						}
					}
				}
                                // The result is built in place: zI starts as the first argument
                                // and each branch below overwrites it, reading t2I and t3I where
                                // the function takes more arguments.
                                SetToII(tI, zI); ClearN(tI);
                                // A missing ')' is tolerated.
                                if (st != "" && st[0] == ')') {Common.DelNPBls(ref st, 1);} // Eat ')'

                                // Names are compared as exact upper-case strings. BERND, BERNN and
                                // EULERN pass the same entry as input and output, and MOD, POW and
                                // POWM take their left operand from zI itself.
                                if (fName == "ABS"){Common.nList[zI].S = false;}
                                  else if (fName == "ACOS"){XPCalLst.RACosN(zI);}
                                  else if (fName == "ACOSH"){XPCalLst.RACosHN(zI);}
                                  else if (fName == "ASIN"){XPCalLst.RASinN(zI);}
                                  else if (fName == "ASINH"){XPCalLst.RASinHN(zI);}
                                  else if (fName == "ATAN"){XPCalLst.RATanN(zI);}
                                  else if (fName == "ATAN2"){XPCalLst.ATan2N(Common.nList[zI], Common.nList[t2I], zI);}
                                  else if (fName == "ATANH"){XPCalLst.RATanHN(zI);}
                                  else if (fName == "BERN"){Bern(Common.nList[zI], zI);}
                                  else if (fName == "BERND"){BernD(Common.nList[zI], Common.nList[zI]);}
                                  else if (fName == "BERNN"){BernN(Common.nList[zI], Common.nList[zI]);}
                                  else if (fName == "BETA"){XPCalLst.RBetaN(zI);}
                                  else if (fName == "BETAC"){XPCalLst.BetaCN(Common.nList[zI], Common.nList[t2I], zI);}
                                  else if (fName == "BINO"){XPCalLst.BinoGN(Common.nList[zI], Common.nList[t2I], zI);}
                                  else if (fName == "COS"){XPCalLst.RCosN(zI);}
                                  else if (fName == "COSH"){XPCalLst.RCosHN(zI);}
                                  else if (fName == "DILOG"){XPCalLst.DilogN(Common.nList[zI], zI);}
                                  else if (fName == "E1"){XPCalLst.E1N(Common.nList[zI], zI);}
                                  else if (fName == "ERF"){XPCalLst.RErfN(zI);}
                                  else if (fName == "ERFC"){XPCalLst.RErfCN(zI);}
                                  else if (fName == "ETA"){XPCalLst.REtaN(zI);}
                                  else if (fName == "EULER"){Euler(Common.nList[zI], zI);}
                                  else if (fName == "EULERN"){EulerN(Common.nList[zI], Common.nList[zI]);}
                                  else if (fName == "EXP"){XPCalLst.RExpN(zI);}
                                  else if (fName == "EXPL"){XPCalLst.RExpLN(zI);}
                                  else if (fName == "FAC"){XPCalLst.RFacN(zI);}
                                  else if (fName == "FACM"){XPCalLst.RFacMBN(zI);}
                                  else if (fName == "FIB"){XPCalLst.RFibN(zI);}
                                  else if (fName == "FRAC"){XPCalLst.RFracN(zI);}
                                  else if (fName == "GAM"){XPCalLst.RGamN(zI);}
                                  else if (fName == "GAM1"){XPCalLst.RGamN1(zI);}
                                  else if (fName == "GAML"){XPCalLst.GamLN(Common.nList[zI],Common.nList[t2I],zI);}
                                  else if (fName == "GAMP"){XPCalLst.GamPN(Common.nList[zI],Common.nList[t2I],zI);}
                                  else if (fName == "GAMQ"){XPCalLst.GamQN(Common.nList[zI],Common.nList[t2I],zI);}
                                  else if (fName == "GAMU"){XPCalLst.GamUN(Common.nList[zI],Common.nList[t2I],zI);}
                                  else if (fName == "GCD"){XPCalLst.GCDN(Common.nList[zI],Common.nList[t2I],zI);}
                                  else if (fName == "INT"){XPCalLst.RIntN(zI);}
                                  else if (fName == "INV"){XPCalLst.RInvN(zI);}
                                  else if (fName == "LAM"){XPCalLst.RLambdaN(zI);}
                                  else if (fName == "LCM"){XPCalLst.LCMN(Common.nList[zI], Common.nList[t2I], zI);}
                                  else if (fName == "LERCH"){XPCalLst.LerchN(Common.nList[zI],Common.nList[t2I],Common.nList[t3I],zI);}
                                  else if (fName == "LN"){XPCalLst.RLnN(zI);}
                                  else if (fName == "LNL"){XPCalLst.RLnLN(zI);}
                                  else if (fName == "LOG"){XPCalLst.RLogN(zI);}
                                  else if (fName == "LOP"){XPCalLst.RLopN(zI);}
                                  else if (fName == "MAG"){XPCalLst.MagN(Common.nList[zI],Common.nList[t2I],zI);}
                                  else if (fName == "MEANC"){XPCalLst.MeanCN(Common.nList[zI],Common.nList[t2I],zI);}
                                  else if (fName == "MOD"){XPCalLst.RModN(Common.nList[t2I], zI);}
                                  else if (fName == "POLYLOG"){XPCalLst.PolylogN(Common.nList[zI],Common.nList[t2I],zI);}
                                  else if (fName == "POW"){XPCalLst.RPowN(Common.nList[t2I], zI);}
                                  else if (fName == "POWM"){XPCalLst.RPowMN(Common.nList[t2I], zI);}
                                  else if (fName == "PSI"){XPCalLst.RPsiN(zI);}
                                  else if (fName == "RN"){RRanN(zI);}
                                  else if (fName == "SIN"){XPCalLst.RSinN(zI);}
                                  else if (fName == "SINH"){XPCalLst.RSinHN(zI);}
                                  else if (fName == "SQ"){XPCalLst.RSqN(zI);}
                                  else if (fName == "SQRT"){XPCalLst.RSqRtN(zI);}
                                  else if (fName == "TAN"){XPCalLst.RTanN(zI);}
                                  else if (fName == "TANH"){XPCalLst.RTanHN(zI);}
                                  else if (fName == "TODEG"){XPCalLst.RToDegN(zI);}
                                  else if (fName == "TORAD"){XPCalLst.RToRadN(zI);}
                                  else if (fName == "ZETA"){XPCalLst.RZetaN(zI);}
				else
				{Common.ReportSin("Unknown function: |" + fName + "(", ref st); nArgs = 0;}
			}
			// Temporaries are released in reverse order of creation, after the function has read
			// them.
			Common.LDelete(t3I); Common.LDelete(t2I); Common.LDelete(tI);

			// Argument-count notes come after cleanup: LERCH expects three arguments, the listed
			// names two and every other name one, so extra or missing arguments are noted rather
			// than rejected. An unknown name or a bad first argument leaves nArgs at 0, which
			// produces no note.
			if (fName == "LERCH")
			{
                                if (nArgs == 2) {MultiID.WriteDLn( fName + ": 3rd argument assumed = 0.0");}
                                if (nArgs == 1) {MultiID.WriteDLn( fName + ": 2nd and 3rd argument assumed = 0.0");}
                        }
                        else if (fName == "ATAN2" || fName == "BETAC" || fName == "BINO" || fName == "GAML"
				 || fName == "GAMU" || fName == "GAMP" || fName == "GAMQ" || fName == "GCD" || fName == "LCM"
				 || fName == "MAG" || fName == "MEANC" || fName == "MOD" || fName == "POLYLOG"
				 || fName == "POW" || fName == "POWM")
			{
                                if (nArgs == 1) {MultiID.WriteDLn( fName + ": Second argument assumed = 0.0");}
                        }
			else // Should be unary functions...
			{
                                if (nArgs == 2) {MultiID.WriteDLn( fName + ": Second argument ignored");}
                        }

                        return true;
                } // End of procfunction AFunction

                /// <summary>
                /// Tries each kind of factor in a fixed order: unsigned number, function call,
                /// variable, parenthesized expression, then '!'. The function test comes before
                /// Variable so that a name directly followed by '(' is read as a call. After '(' or
                /// '!' it returns true even when the inner parse fails, having reported the error;
                /// false means nothing here applied.
                /// </summary>
                public static bool Factor(ref string st, int zI)
                {
			int tI;
			bool bX;
			if (st == "") {return false;}

			if (UnsignedConst(ref st, zI)) {return true;}
                        if (AFunction(ref st, zI)) {return true;}

                        if (Common.Variable(ref st, out tI)) // Variable
                        {SetToII(tI, zI); return true;}

                        if (st != "" && st[0] == '(') // Grouping operator
			{
				Common.DelNPBls(ref st, 1);
				if (Expression(ref st, zI))
				{
					// A missing closing ')' is accepted silently.
					if (st != "" && st[0] == ')') {Common.DelNPBls(ref st, 1);}
					return true;
				}
				Common.ReportSin("Expression expected: (|", ref st); return true;
                        }

                        if (st != "" && st[0] == '!') // Not operator
                        {Common.DelNPBls(ref st, 1);
                         if (Factor(ref st, zI)) {
				// The result is 1 when ZTestN is true for the operand and is left cleared
				// otherwise. The recursive Factor call lets '!' repeat, as in !!x.
				bX = Common.ZTestN(zI); ClearN(zI);
				if (bX) {Common.nList[zI].V[0] = 1;}
				return true;}
			 Common.ReportSin("Factor expected: !|", ref st); return true;
			}
                        return false; // No factor found
                } // End of procfunction Factor

                /// <summary>
                /// Parses a factor followed by any number of '^' exponents. Each exponent is parsed
                /// by a recursive Power call, so powers group to the right: 2^3^2 is 2^(3^2) = 512.
                /// A '+' or '-' right after '^' is stripped and applied after the recursive call,
                /// so in 2^-3^2 the exponent is -(3^2) = -9. A '^' with nothing after it ends the
                /// expression without an error.
                /// </summary>
                public static bool Power(ref string st, int zI)
                {
			int tI, t2I;
			string op, ch;
			if (!Factor(ref st, zI)) {return false;}
			while (true)
			{
                                if (st == "") {return true;} // End of expression...

				op = st.Substring(0, 1); if (op != "^") {return true;} // Done...
				Common.DelNPBls(ref st, 1); if (st == "") {return true;} // Missing factor...

				// possible factor, unpack optional sign exponent
				ch = st.Substring(0, 1); if (ch == "+" || ch == "-") {Common.DelNPBls(ref st, 1); if (st == "") {return true;}}
				else {ch = "";}

				// Have factor...
				Common.InitNAdd(1, "Power-tI", out tI);
                                if (Power(ref st, tI))
				{
				if (ch == "-") { Common.ChSN(tI); } // Unary exponent sign fixup

				Common.InitNAdd(1, "Power-t2I", out t2I);
				// The op test always succeeds here, because the loop has already returned for any
				// other character.
				if (op == "^") {XPCalLst.PowN(Common.nList[zI],Common.nList[tI],t2I);}

				// The recursive call consumes all following '^', so the next pass of the loop
				// normally returns.
				SetToII(t2I, zI); Common.LDelete(t2I); NormN(zI);
                                }
                                else {Common.ReportSin("Exponent expected:^" + ch + "|", ref st);}
				Common.LDelete(tI);
			} // End of loop
                } // End of procfunction Power

                /// <summary>
                /// Applies the binary operators *, /, &amp;, @, #, % and \ left to right, so 8/4/2
                /// is (8/4)/2 = 1. Each right operand is parsed by Power into a temporary and the
                /// result is formed in a second temporary, which is copied into zI before both are
                /// deleted. A missing right operand is reported and the loop continues with zI
                /// unchanged.
                /// </summary>
                public static bool Term(ref string st, int zI)
                {
			int tI, t2I;
			char op;
			if (!Power(ref st, zI)) {return false;}

			while (true)
			{
                                if (st == "") {return true;} // End of power expression
				op = st[0];
				if (op != '*' && op != '/' && op != '&' && op != '@'
				 && op != '#' && op != '%' && op != '\\')
					{return true;} // Done...

				Common.DelNPBls(ref st, 1);
				Common.InitNAdd(1, "Term-tI", out tI);

                                if (!Power(ref st, tI))
				{Common.ReportSin("Factor expected: " + op + "|", ref st);}
				else
				{
					Common.InitNAdd(1, "Term-t2I", out t2I);
					if (op == '*') {XPCalLst.MulN(Common.nList[zI],Common.nList[tI],t2I);}
					else if (op == '/') {XPCalLst.DivN(Common.nList[zI],Common.nList[tI],t2I);}
					else if (op == '@') {XPCalLst.ATan2N(Common.nList[zI],Common.nList[tI],t2I);}
					else if (op == '#') {XPCalLst.MagN(Common.nList[zI],Common.nList[tI],t2I);}
					else if (op == '%') {XPCalLst.ModN(Common.nList[zI],Common.nList[tI],t2I);}
					else if (op == '\\') {XPCalLst.GCDN(Common.nList[zI],Common.nList[tI],t2I);}
					else if (op == '&') // Logical and
					{
						// For '&' the result stays as the newly created temporary, with V[0] set
						// to 1 only when ZTestN is false for both operands.
						if (!Common.ZTestN(zI) && !Common.ZTestN(tI))
						{Common.nList[t2I].V[0] = 1;}
					}

					SetToII(t2I, zI); Common.LDelete(t2I);
				}
				Common.LDelete(tI);
			} // End of loop
                } // End of procedure Term

                /// <summary>
                /// Handles an optional leading sign, then left-to-right +, - and | between terms.
                /// The sign is applied after the first Term is parsed, so -2^2 is -(2^2) = -4, not
                /// (-2)^2. A lone sign with no term after it is reported and true returned so the
                /// caller stops; with no sign and no term, false is returned.
                /// </summary>
                public static bool SimpExpr(ref string st, int zI)
                {
			char op = ' ';
			int tI;
			bool bX;
                        if (st != "") {op = st[0];}
                        // op is set back to a blank when there is no sign, so the error branch
                        // below can tell whether a sign was consumed.
                        if (op == '+' || op == '-')
                        {Common.DelNPBls(ref st, 1);}
                        else {op = ' ';} // Don't foul up the error message logic

                        if (!Term(ref st, zI))
                        {
                         if (op == ' ') {return false;} // No term found
                         {Common.ReportSin("Term expected: " + op + "|", ref st); return true;} // A + or - was found      
                        }

                        if (op == '-') // Negate first term
                        {Common.ChSN(zI);}
			while (true)
			{
                                if (st == "") {return true;} // End of expression ...
				string S1 = st.Substring(0, 1);

				if (S1 != "+" && S1 != "-" && S1 != "|")
				  {return true;} // Done...

				Common.DelNPBls(ref st, 1);

				Common.InitNAdd(1, "SimpExpr-tI", out tI);
                                if (!Term(ref st, tI))
				{Common.ReportSin("Term expected: " + S1 + "|", ref st);}
				else
				{
					// Sums are formed in place in zI, unlike Term, which builds into a second
					// temporary. For '|' the result is 1 when ZTestN is false for either operand
					// and is left cleared otherwise.
					if (S1 == "+") {XPCalLst.RAddN(Common.nList[tI], zI);}
					else if (S1 == "-") {XPCalLst.RSubN(Common.nList[tI], zI);}
					else if (S1 == "|")
					{bX = !Common.ZTestN(zI) || !Common.ZTestN(tI); ClearN(zI); if (bX) {Common.nList[zI].V[0] = 1;}}
				}
				Common.LDelete(tI);
			} // End of loop
                } // End of procedure SimpExpr

                /// <summary>
                /// Advances a pseudo-random value in zI using two list entries, RNA and RNC, that
                /// persist between calls and are rebuilt from decimal strings when missing or
                /// shorter than digitsN cells. At doubled precision it takes the fractional part of
                /// zI, raises C by digitsN and divides by 100000 or 10 (for 8- or 4-digit cells),
                /// multiplies by RNA and adds RNC. It then lowers C, multiplies back, takes the
                /// fractional part again and restores fMC.
                /// </summary>
                public static void RRanN(int zI)
                { // Generate a pseudo-random number with uniform probability
                       int tI, t2I, tM, ic;
		       // With 8-digit cells, 34/8 + 1 = 5 cells, which covers the 35 digits the message
		       // requires.
		       int digitsN = 34/MultiID.muDMax + 1; // At least 35 digits needed
                       if (fMC < digitsN) {MultiID.MuWriteErr("Cannot generate random numbers with digits in mantissa < 35"); return;}
                        // The input base is forced to 10 while the constants are parsed, then
                        // returned to the user's base.
                        int baseB = MultiID.baseI;
                        MultiID.baseI = 10; // Constants are decimal inputs
                        Common.LFind("RNA", out tI);
                        if (tI > 0 && Common.nList[tI].N < digitsN) {Common.LDelete(tI); tI = 0;}
                        Common.LFind("RNC", out t2I);
                        if (t2I > 0 && Common.nList[t2I].N < digitsN) {Common.LDelete(t2I); t2I = 0;}
                        if (tI == 0) {Common.InitNAdd(digitsN, "RNA", out tI);
			 ValueN("1843624,8305725,0753463,7429192,0765341", out ic, tI);}
                        if (t2I == 0) {Common.InitNAdd(digitsN, "RNC", out t2I);
			 ValueN("8634647,9732047,9456723,8254463,9625443", out ic, t2I);}
                        MultiID.baseI = baseB; // Reset to user's input base
                        // Working precision becomes twice digitsN, 10 cells with 8-digit cells,
                        // for the whole update; tM keeps the caller's value.
                        tM = fMC; fMC = 2*digitsN; XPCalLst.FracN(Common.nList[zI], zI);
                        Common.nList[zI].C = Common.nList[zI].C + digitsN;
                        if (MultiID.muDMax == 8) {MultiFD.RDiv1F(100000, Common.nList[zI]);}
                        else if (MultiID.muDMax == 4) {MultiFD.RDiv1F(10, Common.nList[zI]);}
                        XPCalLst.RMulN(Common.nList[tI], zI);
                        XPCalLst.RAddN(Common.nList[t2I], zI);
                        Common.nList[zI].S = false; // number assumed positive
                        Common.nList[zI].C = Common.nList[zI].C - digitsN;
                        if (MultiID.muDMax == 8) {XPCalLst.RMul1N(100000, zI);}
                        else if (MultiID.muDMax == 4) {XPCalLst.RMul1N(10, zI);}
                        XPCalLst.FracN(Common.nList[zI], zI);
                        fMC = tM;
                } // End of procedure RRanN

                /// <summary>
                /// Keeps the generator state in a list entry named RN, created on first use by
                /// LFindAdd, advances it with RRanN and copies the new value into zI, so repeated N
                /// commands continue one sequence. When precision is below the 35-digit minimum, it
                /// calls RRanN only to get its error message and leaves zI unchanged.
                /// </summary>
                public static void RanN(int zI)
                { // Generate a new pseudo-random number with uniform probability

                 int tI;

                 if (fMC < 34/MultiID.muDMax + 1)
                 {
                        RRanN(0); return;}

                        Common.LFindAdd("RN", out tI); RRanN(tI);
                        SetToII(tI, zI);
                        return;
                } // End of procedure RanN

                /// <summary>
                /// Parses one simple expression and at most one comparison after it. The
                /// two-character operators &lt;=, &lt;&gt;, != and &gt;= are tested before the
                /// single &lt;, = and &gt;, and a '!' not followed by '=' ends the expression. The
                /// comparison replaces zI with 1 or a cleared value; a missing right side is
                /// reported and zI is left unchanged.
                /// </summary>
                public static bool Expression(ref string st, int zI)
                {
			string S1, S2;
			int tI;
			int A; // Compare magnitudes

			if (!SimpExpr(ref st, zI)) {return false;} // No simple expression here
			if (st == "") {return true;} // End of expression ...
			S1 = st.Substring(0, 1);
			S2 = "";
			if (st.Length > 1) {S2 = st.Substring(0, 2);}

			if (S1 != "<" && S1 != "!" && S1 != "=" && S1 != ">")
			  {return true;} // Done...
			if (S2 == "<=" || S2 == "<>" || S2 == "!=" || S2 == ">=")
			  {Common.DelNPBls(ref st, 2);}
			else
			{
                                if (S1 == "!") {return true;}
				Common.DelNPBls(ref st, 1);
			}
                        Common.InitNAdd(1, "Expression-tI", out tI);
			if (!SimpExpr(ref st, tI))
			{Common.ReportSin("Simple Expression expected: " + S2 + "|", ref st);}
			else
			{
				// CompFF receives the right operand first, and each operator below maps the sign
				// of A to 1 or 0.
				A = MultiFD.CompFF(Common.nList[tI], Common.nList[zI]);
                                if (S2 == "<=") {if (A <= 0) {A = 1;} else {A = 0;}} // <=
				else if (S2 == "<>" || S2 == "!=") // != or <>
					{if (A != 0) {A = 1;} else {A = 0;}}
                                else if (S2 == ">=") {if (A >= 0) {A = 1;} else {A = 0;}} // >=
                                else if (S1 == "<") {if (A < 0) {A = 1;} else {A = 0;}} // <
                                else if (S1 == "=") {if (A == 0) {A = 1;} else {A = 0;}} // =
                                else if (S1 == ">") {if (A > 0) {A = 1;} else {A = 0;}} // >

                                // ClearN before setting V[0] leaves either a single-cell 1 or a
                                // cleared entry as the result.
                                ClearN(zI); if (A != 0) {Common.nList[zI].V[0] = 1;}
			}
                        Common.LDelete(tI);
                        return true; // Expression found ...
                } // End of procfunction Expression

                /// <summary>
                /// Reads a number in a non-decimal input base, possibly spread over several lines,
                /// by collecting accepted characters into Str and passing Str plus any exponent
                /// text X to ValueN. Characters no greater than the first MaxDig character are kept
                /// as digits. '.', '+' and '-' are kept, blanks and commas are skipped, '`' or 'E'
                /// copies the rest of the line, and any other character ends reading. Reading also
                /// stops at end of file, on abort, or once Str is longer than Lg.
                /// </summary>
                public static void ReadFNmB(StreamReader inF, out bool oK, int zI, ref string fName, string st)
                {
			bool cOut = false; // cOut Condition to stop reading
			string Str = "";
			string X = "";
		        // Lg stays unlimited unless an exponent field is found.
		        int Lg = Int32.MaxValue; // In digits...
                        string rD = MultiID.MaxDig(MultiID.baseI);
			int iMax;

			oK = true; // Assume so for now...
			try
			{
			do // Read one or more lines (cOut is a stop condition).
			{
				if (st == "") {st = inF.ReadLine();}
				if (st == null) {break;}
				// Checked only while nothing has been collected, so an exponent marker is looked
				// for only before any text is taken.
				if (X == "" & Str == "")
				{ // Look for an exponent field
					int i = st.IndexOf("E+");
					if (i < 0) {i = st.IndexOf("E-");}

					if (i < 0) {i = st.IndexOf("`+");} // Alternative exponent indicators
						if (i < 0) {i = st.IndexOf("`-");}

					// Lg limits the digits to what the working precision holds in this base: with
					// fMC 7 and base 16, (7 + 2)*8/log10(16) = 72/1.204, about 59.8, truncated to
					// 59.
					if (i >= 0) {X = st.Substring(i); Lg = (int)((fMC + 2)*MultiID.muDMax/Math.Log10(MultiID.baseI)); st = "";}
				}
				iMax = st.Length; char ch;
                                for (int i = 0; i < iMax; i++)
                                {
				  ch = Char.ToUpper(st[i]);
				  // When the largest digit of the base is 'E' or above, an E passes this digit
				  // test first and never reaches the exponent test below.
				  if (ch >= '0' && ch <= rD[0] && (ch <= '9' || ch >= 'A')) {Str = Str + ch; continue;} // Digit 0-9 and A-Z
				  if (ch == '.' || ch == '+' || ch == '-' || ch == '`' || ch == 'E')
				  {if (ch == '`' || ch == 'E') {Str = Str + st.Substring(i); break;} // Exponent...
				   Str = Str + ch;
				   continue; // Expect digit
				  }
				  if (ch != ',' && ch != ' ') {cOut = true; break;}
				} // End for next
				st = "";

                                // Called between lines; the loop condition then tests
                                // MultiID.muAbort.
                                MultiID.MuInterrupt(); // Allow user to cancel computation

			} while (!cOut && !MultiID.muAbort && Str.Length <= Lg);   
			// Any exception while reading is reported with the file name and current directory,
			// and oK becomes false.
			ValueN(Str + X, out iMax, zI);
			}
			catch (Exception Ex) {MultiID.WriteLn(" Read error file " + fName);
				Common.WCurDir(fName);
				Common.ReportError("ReadFNmB", Ex.Message); oK = false;}
                } // End of procedure ReadFNmB

                /// <summary>
                /// Reads a decimal number with optional sign, decimal point and exponent from one
                /// or more lines into zI. DoDigits adds the digits into a running value, with c
                /// counting digits before the point and d after. The input base is forced to 10 and
                /// fMC raised while reading. On every exit (normal, overflow, underflow or
                /// exception) the temporary tI is deleted and fMC and baseI are restored.
                /// </summary>
                public static void ReadFNm10(StreamReader inF, out bool oK, int zI, ref string fName, string st)
                { // Read base 10 number with optional decimal point and exponent
                        int fMCB, tI, j, q, e;
                        string S;
			bool cOut = false, xPt = false, zND = false, exV = false, exPr = false;
			// cOut - Stop condition,
			// xPt - Read decimal point,
			// zND - Number started,
			// exV - Sign read,
			// exPr - Exponent processed
			int c = 0, d = 0; // Digits before and after the decimal point
                        bool s = false; // Negative sign
                        decimal k = 0, p; int dd; // k - Exponent
			oK = false; // Assume failure...
                        int bI = MultiID.baseI; MultiID.baseI = 10;
			// With 8-digit cells, 1 + 255/8 = 32, so even a short working precision reads with at
			// least 32 cells.
			fMCB = fMC; fMC = Math.Max(fMC + 1, 1 + 255/MultiID.muDMax); // Guard digit...
			ClearN(zI);
                        Common.InitNAdd(fMC, "ReadFNm10-tI", out tI);
			try
			{
			do
			{
                                if (st == "") {st = inF.ReadLine();}
                                if (st == null) {break;}
                                j = 0;
                                // Blanks and commas are removed first, so digit groups such as
                                // 1,234 567 read as one run of digits.
                                while (true) { // Delete all blanks
                                        j = st.IndexOf(' ', j);
                                        if (j < 0) {break;}
                                        st = st.Remove(j, 1);
                                }
                                j = 0;
                                while (true) { // Delete all commas
                                        j = st.IndexOf(',', j);
                                        if (j < 0) {break;}
                                        st = st.Remove(j, 1);
                                }

				if (st != "")
				{
					// A sign is accepted only before anything else of the number has been seen.
					if (!exV && !zND) {if (st[0] == '+' || st[0] == '-') {exV = true; zND = true; if (st[0] == '-') {s = true;} MultiID.Delete(ref st, 0, 1);}}

					DoDigits(ref zI, ref tI, ref d, ref c, ref zND, ref xPt, ref st);

					// Only the first '.' counts; the digits after it go through DoDigits with xPt
					// set.
					if (!xPt && st != "" && st[0] == '.') // Decimal dot ('.')
					{xPt = true; zND = true; MultiID.Delete(ref st, 0, 1);
					 DoDigits(ref zI, ref tI, ref d, ref c, ref zND, ref xPt, ref st);}

					 S = "";
					 if (st.Length >= 4) {S = st.Substring(0, 4).ToUpper(); } // Look for embedded comments
					 // A line whose first four characters spell PAGE in any case is echoed with a
					 // space inserted, unless quiet, and is otherwise ignored.
					 if (S == "PAGE") { st = st.Substring(0, 4) + " " + st.Substring(4); if(!Common.quiet){MultiID.WriteLn(st);} st = "";}

				  // Once an exponent has been taken, further lines are read only while c + d stays
				  // within the caller's precision, fMCB*muDMax digits.
				  if (exPr)
	                                {if (c + d > fMCB*MultiID.muDMax)
						{cOut = true;} // Stop Condition
				  }
				  else
				  {
					// Until an exponent has been processed, each line is scanned for E or '`'. On
					// a match, the text up to and including the marker is removed and the index
					// reset.
					j = 0; st = st.ToUpper();
					for ( ; j < st.Length - 1; j++)
					{if (st[j] == 'E' || st[j] == '`')
					{ // Possible decimal exponent...
						MultiID.Delete(ref st, 0, j + 1); j = -1;
						// A marker counts only when followed by a digit, or by a sign and a digit;
						// the value is read into tI and moved into the decimal k. If no digits
						// have been read yet reading continues, otherwise the number is complete.
						if ((st[0] >= '0' && st[0] <= '9')
						 || (st.Length >= 2 && (st[0] == '+' || st[0] == '-') && st[1] >= '0' && st[1] <= '9'))
						{MultiID.ValueSI(st, out q, Common.nList[tI]); MultiID.GetDeSI(out k, Common.nList[tI]); MultiID.Delete(ref st, 0, q);
						 exPr = true; if (!zND) {break;}
						 cOut = true; break;}
					}} // End if/for next
				  } // End if/else !exPr
				}
                                MultiID.MuInterrupt();
                                if (MultiID.statReq)
                                {st = "ReadFNm10: Digits input = " + (Common.nList[zI].N*MultiID.muDMax);
                                 MultiID.WriteLn(st); MultiID.statReq = false;}
                                st = "";
			} while (!cOut && !MultiID.muAbort);

                        if (exPr)
			{
				// The decimal exponent k splits into whole cells p and a leftover power of ten. k
				// = 19 gives p = 2 and dd = 3, so C rises by 2 and the value is multiplied by
				// 1000. Floor keeps dd between 0 and 7 for negative exponents: k = -3 gives p = -1
				// and dd = 5.
				p = Math.Floor(k/MultiID.muDMax);

				// An exponent that would carry C past the Int64 range is reported and leaves zI
				// cleared with oK false. One that would go below the range gives zero with oK
				// true.
				if (p + (decimal)Common.nList[zI].C > Int64.MaxValue)
					{MultiID.MuWriteErr("Floating Value overflow, continuing..."); Common.LDelete(tI); ClearN(zI); fMC = fMCB; MultiID.baseI = bI; oK = false; return;}

				if (p + (decimal)Common.nList[zI].C < Int64.MinValue)
					{Common.LDelete(tI); ClearN(zI); fMC = fMCB; MultiID.baseI = bI; oK = true; return;} // Underflow to zero

				Common.nList[zI].C += (long)p;
				dd = (int)(k - p*MultiID.muDMax);
				e = 1;
				for (j = 1; j <= dd; j++) {e = e*10;}

				XPCalLst.RMul1N(e, zI);
			}
			Common.LDelete(tI); fMC = fMCB;
			MultiID.baseI = bI;
			// s, the '-' flag read at the start, is stored only after all digit additions and the
			// exponent, and zI is then normalized.
			Common.nList[zI].S = s;
			NormN(zI); oK = true;
			}
			catch (Exception Ex) {MultiID.WriteLn(" Read error file " + fName); Common.WCurDir(fName); Common.ReportError("ReadFNm10", Ex.Message); Common.LDelete(tI); ClearN(zI); fMC = fMCB; MultiID.baseI = bI; oK = false;}

                } // End of procedure ReadFNm10

                /// <summary>
                /// Consumes the leading run of decimal digits in st and merges it into the value in
                /// zI, using tI as scratch. Before the point, zI is shifted left by the digit count
                /// tG (whole cells through C, the rest by a power of ten) and the digits are added:
                /// zI holding 12 with st "345" gives 12*1000 + 345 = 12345, and jB grows by 3.
                /// After the point, jA totals the fraction digits and tI is shifted right past all
                /// earlier ones: with 8-digit cells, "25" gives a leftover of 2, so tI is
                /// multiplied by 10^6 and lowered one cell.
                /// </summary>
                public static void DoDigits(ref int zI, ref int tI, ref int jA, ref int jB, ref bool vStarted, ref bool pFound, ref string st)
                {
			if (st == "") {return;}
			int tG, j, ic;
			char ch = st[0];
			// Nothing happens unless st starts with a digit, so vStarted is set only when digits
			// are actually read.
			if (ch < '0' || ch > '9') {return;}
			vStarted = true;
			MultiFD.ClearF(Common.nList[tI]);
			// In the fraction part, the whole remaining string is converted and tG is its full
			// length, which leaves st empty.
			if (pFound)
			{MultiID.ValueSI10(st, Common.nList[tI]); tG = st.Length; st = "";}
			else
			{MultiID.ValueSI(st, out tG, Common.nList[tI]); MultiID.Delete(ref st, 0, tG);}
			if (!pFound) { jB = jB + tG;    Common.nList[zI].C = Common.nList[zI].C + tG/MultiID.muDMax; // Shift left
                                        ic = tG%MultiID.muDMax; tG = 1; for (j = 1; j <= ic; j++) {tG = tG*10;}
                                        if (tG != 1) {XPCalLst.RMul1N(tG, zI);}}
			else { jA = jA + tG; Common.nList[tI].C = Common.nList[tI].C - jA/MultiID.muDMax; // Shift right
				tG = jA%MultiID.muDMax; // Leftover
				if (tG != 0)
				{ic = MultiID.muDMax - tG; tG = 1; for (j = 1; j <= ic; j++) {tG = tG*10;}
			 	if (tG != 1) {MultiFD.RMul1F(tG, Common.nList[tI]); Common.nList[tI].C = Common.nList[tI].C - 1;}}
			}
			XPCalLst.RAddN(Common.nList[tI], zI);
			return;
                } // End of procedure DoDigits

                /// <summary>
                /// Searches a file line by line for a number, optionally preceded by a Base(n)
                /// marker and a name ending in '='. It hands the rest of the line where the number
                /// starts to ReadFNm10 for base 10 or to ReadFNmB for other bases. The Base marker
                /// is honored only until a base is set, bases outside 2 to 36 fall back to 10, and
                /// the first name found is kept in name. If the file ends before a number is found,
                /// oK is false and a message is written.
                /// </summary>
                public static void ReadFNm(StreamReader inF, out string name, out bool oK, int zI, ref string fName)
		{
			char ch;
			string st;
                        int Lg;
                        int c;
			int bI = 0; int baseB;
			string rD = "9";
			string sB = "";
			bool cOut = false;
			oK = false; name = "";

			MultiFD.ReSizeF(1, Common.nList[zI]); // Preset input...

			try
			{
			do
			{
				st = inF.ReadLine(); if (st == null) {break;}
				if (bI == 0)
				{
				c = st.ToUpper().IndexOf("BASE(");
				if (c >= 0)
				{
					// Two characters after "BASE(" are taken; if the second is not a digit, the
					// base has one digit and c is lowered so the offsets below still land on ')'.
					// For "Base(16)" at the start, st[7] is ')' so c becomes 1 and 8 characters
					// are deleted. For "Base(8)", c becomes -1, st[6] is ')' so c becomes 0 and 7
					// are deleted. A non-digit after "BASE(" sets base 10 and drops the line.
					sB = st.Substring(c + 5, 2);
					if (sB[1] < '0' || sB[1] > '9') {sB = sB.Substring(0, 1); c--;} // Single digit base
					if (sB[0] >= '0' && sB[0] <= '9')
					{bI = Int32.Parse(sB); if (bI < 2 || bI > 36) {bI = 10;}
						if (st[c + 7] == ')') {c++;}
						MultiID.Delete(ref st, 0, c + 7);
					}
					else {bI = 10; st = "";}
					rD = MultiID.MaxDig(bI);
				}
				}
				// The name is the trimmed text before the first '=', which must not be at position
				// 0. Finding one sets oK, so the digit search is skipped and the text after '='
				// goes straight to a number reader.
				if (name == "")
				{c = st.IndexOf("="); if (c > 0) {name = st.Substring(0, c).Trim(' '); MultiID.Delete(ref st, 0, c + 1); oK = true;}}

				// Without a name, reading waits for a line holding a character valid as a digit,
				// checked against the first MaxDig character for the base, or against '9' before
				// any base is seen.
				if (!oK)  // Search for a digit...
				{
				Lg = st.Length;
					for (c = 1; c <= Lg; c++)
					{
						ch = Char.ToUpper(st[c - 1]);
						if (ch >= '0' && ch <= rD[0])
							{if ((ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'Z')) {oK = true; break;}}
					} // End for next
				}
				if (oK)
				{	if (bI == 0) {bI = 10;}
                            		// The reader starts from what remains of the current line, and
                            		// cOut ends this loop whatever the reader reports.
                            		if (bI == 10)
					{ReadFNm10(inF, out oK, zI, ref fName, st);} // Read base 10 with decimal dot (Exponents permitted)
					else
					{baseB = MultiID.baseI; MultiID.baseI = bI; MultiID.Write("Base " + MultiID.baseI + " ");
					ReadFNmB(inF, out oK, zI, ref fName, st); MultiID.baseI = baseB;} // Read another base
				cOut = true;}

			} while (!cOut);
			if (!oK) {MultiID.WriteLn(" No named number found");}
			}
			catch (Exception Ex) {MultiID.WriteLn(" Read error file " + fName); Common.WCurDir(fName);
                        Common.ReportError("ReadFNm", Ex.Message); oK = false;}
                } // End of procedure ReadFNm

                /// <summary>
                /// Opens the file and reads its number into entry xI when xI is nonzero. Otherwise
                /// it reads into a temporary and copies it to the entry named in the file, created
                /// if needed, or to the top entry when the file gives no name. It returns false
                /// only when the file cannot be opened.
                /// </summary>
                public static bool ReadFile(string fName, int xI) // Input N (as XPN)
                {
		if (fName == "") {fName = "NoName.XPN";}

		StreamReader inF;
		string nM;
		bool oK;
		int tI, iN;
		string directoryPath;

		if (!Common.OpenRead(out inF, fName, out directoryPath)) {return false;}
		if (!Common.quiet) {MultiID.WriteLn("Reading number file " + fName);}

		if (xI != 0) {ReadFNm(inF, out nM, out oK, xI, ref fName);}
		else
		{ Common.InitNAdd(1, "ReadFile-tI", out tI);
		  ReadFNm(inF, out nM, out oK, tI, ref fName);
		  if(oK)
		 {if (nM != "")
		   {Common.LFindAdd(nM, out iN); SetToII(tI, iN);}
		  else
		   {SetToII(tI, Common.iTop);}
		 }
		 Common.LDelete(tI);
		}
		inF.Close();
		if (!Common.quiet)
		  {if (nM != "") {if (oK) {MultiID.Write("containing " + nM);}}
		   MultiID.WriteLn(); MultiID.WriteLn("File " + fName + " closed");}
		return true;
                }  // End of procfunction ReadFile

                /// <summary>
                /// Picks the file name from the argument, then the XPNIn entry, then the File
                /// comment entry, then NoName.XPN, adds the XPN extension through FixFName and
                /// reads through Common.CalReadN. Substring(7) and Substring(6) remove the "XPNIn:
                /// " and "File: " prefixes that CalFileNm stored.
                /// </summary>
                public static void CalRead(string fName, int xI) // By terminal command "DataIn" or "Input"
                {
                  if (fName == "" && xPNIn != 0) {fName = Common.nList[xPNIn].Nm.Substring(7);}
                  if (fName == "" && Common.comI != 0) {fName = Common.nList[Common.comI].Nm.Substring(6);}
                  if (fName == "") {fName = "NoName.XPN";}
                  Common.FixFName(ref fName, "XPN");
                  Common.CalReadN(fName, xI);
                } // End of procedure CalRead

                /// <summary>
                /// Writes entry xI to fName through XPCalLst.FormatN. ChkWrite gets the entry's
                /// name for its message and can refuse, in which case nothing is written.
                /// </summary>
                public static void CalWriteN(string fName, int xI)
                {
                StreamWriter outF;
		string sC = " with " + Common.nList[xI].Nm;

		if (fName == "") {fName = "NoName.XPN";}

		if (!Common.ChkWrite(out outF, fName, sC)) {return;}

                  XPCalLst.FormatN(outF, xI);

		outF.Close();
		if (!Common.quiet)
		{MultiID.WriteLn("File " + fName + " closed");}
                return;
                } // End of procfunction CalWriteN

                /// <summary>
                /// Same fallback order as CalRead, but starting from the XPNOut entry, whose
                /// "XPNOut: " prefix is 8 characters.
                /// </summary>
                public static void CalWrite(string fName, int xI)
                { // Output N (as XPN)
                  if (fName == "" && xPNOut != 0) {fName = Common.nList[xPNOut].Nm.Substring(8);}
                  if (fName == "" && Common.comI != 0) {fName = Common.nList[Common.comI].Nm.Substring(6);}
                  if (fName == "") {fName = "NoName.XPN";}

                  Common.FixFName(ref fName, "XPN");
                  CalWriteN(fName, xI);

                } // End of procedure CalWrite

                /// <summary>
                /// Resolves the library output name in place: argument, XPLOut entry, File comment
                /// entry, then NoName.XPL, with the XPL extension added.
                /// </summary>
                public static void CalLFile(ref string fName)
                {
                  if (fName == "" && xPLOut != 0) {fName = Common.nList[xPLOut].Nm.Substring(8);}
                  if (fName == "" && Common.comI != 0) {fName = Common.nList[Common.comI].Nm.Substring(6);}
                  if (fName == "") {fName = "NoName.XPL";}
                  Common.FixFName(ref fName, "XPL");
                } // End of procedure CalLFile

                /// <summary>
                /// Reads a file name from st and records it as the name "stNm: name" of a list
                /// entry. When zI is 0, a new entry is created and its index returned through zI,
                /// so the static index the caller passed now points at it.
                /// </summary>
                public static void CalFileNm( string stNm, ref string st, ref int zI)
                {
                  string st2;
                  st2 = Common.FileNm(ref st);

                  string nm = stNm + ": " + st2; // Named path
                  if (zI == 0)
                  {Common.InitNAdd(1, nm, out zI); }
                  else { Common.nList[zI].Nm = nm;}
                  if (!Common.quiet) {MultiID.WriteTDLn(Common.nList[zI].Nm);}
                  return;

                } // End of procedure CalFileNm

                // [** I/O (Config, History, and Restore) **]

                public static void CalReadConfig() {CalReadCode("Config.XPC");}

                /// <summary>
                /// Writes the current settings to Config.XPC in Common.homeDir as a script of
                /// commands for CalReadConfig to replay. The working directory is switched to
                /// homeDir for the write and restored at both exits. The directory in effect before
                /// the switch is recorded with ChDir, so a replay returns there.
                /// </summary>
                public static void CalWriteConfig()
                {
                  StreamWriter outF;
                  string sN; int ic; string directoryPath;

                  directoryPath = Environment.CurrentDirectory.ToString(); // save directory path
                  Directory.SetCurrentDirectory(Common.homeDir);
                  if (!Common.ChkWrite(out outF, "Config.XPC", "")) {Directory.SetCurrentDirectory(directoryPath); return;}

		  // Write out configuration
                  MultiID.WriteLn((RichTextBox)null, outF, "@Echo Off");
                  MultiID.WriteLn((RichTextBox)null, outF, "Rem  Start of file Config.XPC");

                  // BaseI(0) makes CalSBaseI fall back to base 10, so numbers in the rest of the
                  // script read as decimal; the BaseO and BaseI lines near the end restore the
                  // user's bases.
                  MultiID.WriteLn((RichTextBox)null, outF, "BaseI(0)");

		  // State
                  MultiID.WriteLn((RichTextBox)null, outF, "SetMax(" + MultiID.mMax*MultiID.muDMax + ")");

                  // Starts with an assignment naming LastTop with nothing after '=', then writes
                  // settings as numbers each followed by a primitive letter. With fMC 7 the line
                  // holds "56 M", and CalSMan turns 56 back into 1 + 55/8 = 7 cells.
                  MultiID.Write((RichTextBox)null, outF, "LastTop=;  ");
                  MultiID.Write((RichTextBox)null, outF, fMC*MultiID.muDMax + " M;  ");
                  MultiID.Write((RichTextBox)null, outF, MultiFD.fTn*MultiID.muDMax + " T;  ");
                  MultiID.Write((RichTextBox)null, outF, MultiID.muDpG + " G;  ");
		  // fRound 0 is written as V and any other value as U, which on replay sets fRound to
		  // baseM/2.
		  if (MultiFD.fRound == 0) {sN = "V;  ";} else {sN = "U;  ";}
		  MultiID.Write((RichTextBox)null, outF, sN);
                  if (degMode) {sN = "D";} else {sN = "E";}
		  MultiID.WriteLn((RichTextBox)null, outF, sN);

                  MultiID.WriteLn((RichTextBox)null, outF, "SetC(" + Common.mComs + ")");
                  MultiID.WriteLn((RichTextBox)null, outF, "SetD(" + MultiID.maxDis + ")");

                  if(Common.saveTop) {sN = "1";} else {sN = "0";}
                  MultiID.WriteLn((RichTextBox)null, outF, "SaveTop(" + sN + ")");
                  if(MultiID.allowFHT) {sN = "1";} else {sN = "0";}
                  MultiID.WriteLn((RichTextBox)null, outF, "AllowFHT(" + sN + ")");
                  if(MultiID.forceFHT) {sN = "1";} else {sN = "0";}
                  MultiID.WriteLn((RichTextBox)null, outF, "ForceFHT(" + sN + ")");
                  if(MultiID.diagOn) {sN = "1";} else {sN = "0";}
		  // debug overrides the flag with -1, which on replay reaches MultiID.debug through the
		  // argument given to Diag.
		  if(MultiID.debug) {sN = "-1";}
                  MultiID.WriteLn((RichTextBox)null, outF, "Diag(" + sN + ")");
                  // Time is written only when timing is on without diagnostics, because Diag(1)
                  // already turns timing on during replay.
                  if(MultiID.timeIt && !MultiID.diagOn)
                  {MultiID.WriteLn((RichTextBox)null, outF, "Time");}

                  if(Common.autoD) {sN = "1";} else {sN = "0";}
                  MultiID.WriteLn((RichTextBox)null, outF, "AutoDisplay(" + sN + ")");
                  MultiID.WriteLn((RichTextBox)null, outF, "ChDir(\"" + directoryPath + "\")");
                  if(MultiFD.scieN) {sN = "1";} else {sN = "0";}
                  MultiID.WriteLn((RichTextBox)null, outF, "ScientificN(" + sN + ")");

                  // A list entry named FMB is saved to FMB.XPN while the working directory is
                  // homeDir and read back by a ReadN line.
                  Common.LFind("FMB", out ic); if (ic != 0) {CalWriteN("FMB.XPN", ic); MultiID.WriteLn((RichTextBox)null, outF, "ReadN(\"FMB.XPN\")");}

                  // Substring removes the "XPCIn: "-style prefix, so each line repeats the
                  // original file name argument.
                  if (xPCIn != 0) {sN = Common.nList[xPCIn].Nm.Substring(7); MultiID.WriteLn((RichTextBox)null, outF, "XPCIn(\"" + sN + "\")");}
                  if (xPLOut != 0) {sN = Common.nList[xPLOut].Nm.Substring(8); MultiID.WriteLn((RichTextBox)null, outF, "XPLOut(\"" + sN + "\")");}
                  if (xPNIn != 0) {sN = Common.nList[xPNIn].Nm.Substring(7); MultiID.WriteLn((RichTextBox)null, outF, "XPNIn(\"" + sN + "\")");}
                  if (xPNOut != 0) {sN = Common.nList[xPNOut].Nm.Substring(8); MultiID.WriteLn((RichTextBox)null, outF, "XPNOut(\"" + sN + "\")");}

                  // The File comment entry is replayed as a quoted string, which Primitive hands
                  // to CalComment. lrnL is written as X followed by its name minus the first five
                  // characters.
                  if (Common.comI != 0) {sN = Common.nList[Common.comI].Nm.Substring(6); MultiID.WriteLn((RichTextBox)null, outF, "\"" + sN + "\"");}
                  if(Common.lrnL != 0) {sN = Common.nList[Common.lrnL].Nm.Substring(5); MultiID.WriteLn((RichTextBox)null, outF, "X" + sN);}

                  if (MultiID.logg) {sN = "1";} else {sN = "0";}
                  MultiID.WriteLn((RichTextBox)null, outF, "LogScreen(" + sN + ")");

                  MultiID.WriteLn((RichTextBox)null, outF, "BaseO(" + MultiID.baseO + ")");
                  MultiID.WriteLn((RichTextBox)null, outF, "BaseI(" + MultiID.baseI + ")");

                  // Reselects the entry that was on top when the file was written.
                  MultiID.WriteLn((RichTextBox)null, outF, Common.nList[Common.iTop].Nm + "=");
                  if(Common.quiet) {sN = "1";} else {sN = "0";}
                  MultiID.WriteLn((RichTextBox)null, outF,"Quiet(" + sN + ")");

                  MultiID.WriteLn((RichTextBox)null, outF,"Rem  End of file Config.XPC");

                  if (Common.echoB) {sN = "On";} else {sN = "Off";}
                  MultiID.WriteLn((RichTextBox)null, outF,"Echo " + sN);
                  outF.Close();
                  if (!Common.quiet) {MultiID.WriteLn("File Config.XPC closed");}
		  Directory.SetCurrentDirectory(directoryPath);

                } // End of procedure CalWriteConfig

                /// <summary>
                /// Handles a named command at the start of st. It returns false and consumes
                /// nothing when there is no field, when the field is followed by '=' (left for
                /// Assignment) or when the field is not a listed command. Otherwise it always
                /// returns true and reports errors itself. RESTORE, SAVE and RUN only set resSav,
                /// plus fName for RUN, for the caller to pass to ChkResSav.
                /// </summary>
                public static bool AProcedure(ref string st, ref int resSav, ref string fName)
                {
			int L;
			string S;
			int tI, tot; double gD;

			string fNc = Common.GetField(ref st);
			L = fNc.Length; resSav = 0; fName = "";

			if (L == 0) {return false;} // No field found

			// Check for a named number assignment...
		 	if (st.Length > L && st[L] == '=') {return false;}


			// Command names are compared exactly, in upper case.
			if (fNc !=   "ALLOWFHT"
			 && fNc !=   "AUTODISPLAY"
			 && fNc !=   "BASE"
			 && fNc !=   "BASEI"
			 && fNc !=   "BASEO"
			 && fNc !=   "BERNM"
			 && fNc !=   "CAT"
			 && fNc !=   "CHDIR"
			 && fNc !=   "CLEARBERN"
			 && fNc !=   "CLEAREULER"
			 && fNc !=   "CLEARHIST"
			 && fNc !=   "CLEARLOG"
			 && fNc !=   "DIAG"
			 && fNc !=   "ECHOSCREEN"
			 && fNc !=   "EE"
			 && fNc !=   "EULERC"
			 && fNc !=   "EULERM"
			 && fNc !=   "FORCEFHT"
			 && fNc !=   "GENBERN"
			 && fNc !=   "GENEULER"
			 && fNc !=   "LN10"
			 && fNc !=   "LOGSCREEN"
			 && fNc !=   "LX"
			 && fNc !=   "LT"
			 && fNc !=   "NEXT"
			 && fNc !=   "PI"
			 && fNc !=   "PIAA"
			 && fNc !=   "PIAB"
			 && fNc !=   "PIAGM"
			 && fNc !=   "PIGL"
			 && fNc !=   "PRI"
			 && fNc !=   "QUIET"
			 && fNc !=   "READN"
			 && fNc !=   "RESTORE"
			 && fNc !=   "RUN"
			 && fNc !=   "SAVE"
			 && fNc !=   "SAVETOP"
			 && fNc !=   "SCIEN"
			 && fNc !=   "SCIENTIFICN"
			 && fNc !=   "SETC"
			 && fNc !=   "SETD"
			 && fNc !=   "SETMAX"
			 && fNc !=   "TIME"
			 && fNc !=   "UBIQ"
			 && fNc !=   "WRITE"
			 && fNc !=   "WRITELN"
			 && fNc !=   "WRITEN"
			 && fNc !=   "XPCIN"
			 && fNc !=   "XPLOUT"
			 && fNc !=   "XPNIN"
			 && fNc !=   "XPNOUT")
			{return false;}

                        // Removes only the command name; each command handles its own argument
                        // list below.
                        Common.DelNPBls(ref st, L); // Remove function name

                        // These commands take no argument: an empty "()" after them is removed,
                        // and when something other than ')' follows, only the '(' is removed.
                        if (fNc == "BERNM" || fNc == "CAT" || fNc == "CLEARBERN" || fNc == "CLEAREULER"
                        || fNc == "CLEARHIST" || fNc == "CLEARLOG" || fNc == "EE" || fNc == "EULERC" || fNc == "EULERM" || fNc == "LN10"
                        || fNc == "LT" || fNc == "LX" || fNc == "NEXT" || fNc == "PI" || fNc == "PIAA" || fNc == "PIAB" || fNc == "PIAGM" || fNc == "PIGL"
			|| fNc == "RESTORE" || fNc == "SAVE" || fNc == "TIME" || fNc == "UBIQ")// Ignore possible argument list
			{if (st != "" && st[0] == '(') {Common.DelNPBls(ref st, 1);
			 if (st != "" && st[0] == ')') {Common.DelNPBls(ref st, 1);}}} // and continue

                        if (fNc == "BERNM")
                        {
                           // BERNM and EULERM put 2*nBern and 2*nEuler into the top entry: the
                           // largest n that BernN and EulerN serve without extending their tables.
                           MultiFD.SetTo1F(2*Common.nBern, Common.nList[Common.iTop]); NormNM(Common.nList[Common.iTop]);
                           return true;
			}

                        if (fNc == "CAT")
                        {
				XPCalLst.BetaN(MultiFD.fTwo, Common.iTop); return true;
                        }

                        if (fNc == "CLEARBERN")
                        {
                           Common.nBern = -1; Common.ClearBern(); return true;
                        }

                        if (fNc == "CLEAREULER")
                        {
                           Common.nEuler = -1; Common.ClearEuler(); return true;
                        }

                        if (fNc == "CLEARHIST")
                        {
                           Common.ClearHist();
                           return true;
                        }

                        if (fNc == "CLEARLOG")
                        {
                           Common.ClearLog();
                           return true;
                        }


                        if (fNc == "EE") // [exp(1)]
                        {XPCalLst.ExpN(MultiFD.fOne, Common.iTop); Common.nList[Common.iTop].S = false;
                        return true;}

                        if (fNc == "EULERC") // [gamma]
                        {XPCalLst.PsiN(MultiFD.fOne, Common.iTop); Common.nList[Common.iTop].S = false;
                        return true;}

                        if (fNc == "EULERM")
                        {
                           MultiFD.SetTo1F(2*Common.nEuler, Common.nList[Common.iTop]); NormNM(Common.nList[Common.iTop]);
                           return true;
                        }

			if (fNc == "LN10") {XPCalLst.SetToLn10N(Common.iTop); NormN(Common.iTop); return true;} // Enter natural log of 10 (ln10)

			// LX and LT copy the LastTop entry into the top entry, creating it if needed and
			// storing its index in Common.lastTop.
			if (fNc == "LX" || fNc == "LT") {Common.LFindAdd("LastTop", out Common.lastTop); SetToII(Common.lastTop, Common.iTop); return true;} // Enter last top (lastTop)

			// NEXT moves the top down one entry and wraps from 1 to cList.
			if (fNc == "NEXT") {Common.iTop--; if (Common.iTop < 1) {Common.iTop = Common.cList;} return true;} // Cycle through named variables on the stack

			if (fNc == "PI") {XPCalLst.SetToPiN(Common.iTop); NormN(Common.iTop); return true;}

			if (fNc == "PIAA") {MultiPi.PiAa(Common.nList[Common.iTop]); return true;}

			if (fNc == "PIAB") {MultiPi.PiAb(Common.nList[Common.iTop]); return true;}

			if (fNc == "PIAGM") {MultiPi.PiAGM(Common.nList[Common.iTop], true); return true;}

			if (fNc == "PIGL") {MultiPi.PiGL(Common.nList[Common.iTop], true); return true;}

			if (fNc == "RESTORE") {resSav = 1; return true;}

			if (fNc == "SAVE") {resSav = 2; return true;}


                        // UBIQ computes MeanCN of SqRootF(fHalf) and fOne under expanded precision
                        // into the top entry, then restores expanded, fMC and mMax.
                        if (fNc == "UBIQ")
                        { bool bX = MultiFD.expanded; int fMCB = fMC; int mMaxB = MultiID.mMax;
                          XPCalLst.Expand(); MultiF hF = new MultiF(fMC);
                          MultiFD.SqRootF(MultiFD.fHalf, hF); XPCalLst.MeanCN(hF, MultiFD.fOne, Common.iTop);
                          MultiFD.DoneF(hF);
                          MultiFD.expanded = bX; fMC = fMCB; MultiID.mMax = mMaxB;
                          NormN(Common.iTop); return true;
                        }

			// File commands take a quoted name inside parentheses. "()" or no parentheses at all
			// fall through to a default built from the File comment entry, or a lone quote, and
			// each command then applies its own fallback.
			if (fNc == "CHDIR" || fNc == "READN" || fNc == "RUN" || fNc == "WRITEN" || fNc == "XPCIN"
			 || fNc == "XPLOUT" || fNc == "XPNIN" || fNc == "XPNOUT")
			{
				// tI 0 makes ReadN store the number under the name found in the file, or in the
				// top entry.
				tI = 0;
				if (st != "" && st[0] == '(')
				{
					Common.DelNPBls(ref st, 1);
					if (st != "" && st[0] == ')')
						{Common.DelNPBls(ref st, 1);} // Use all defaults
					else
					{
                                		// Anything other than a quote after '(' is reported and
                                		// the rest of st is left unparsed.
                                		if (st != "" && st[0] != '\"') // Require a name
						{
							if (fNc == "CHDIR") {Common.ReportSin("Directory name expected: " + fNc + "(|", ref st);}
							else {Common.ReportSin("File name expected: " + fNc + "(|", ref st);}
							return true;
						}
						if (fNc == "CHDIR") // Set a directory
							{Common.ChangeDir(ref st);}
						if (fNc == "XPCIN") // Set code file input
							{CalFileNm("XPCIn", ref st, ref xPCIn);}
						if (fNc == "XPLOUT") // Set library file output
							{CalFileNm("XPLOut", ref st, ref xPLOut);}
						if (fNc == "XPNIN") // Set number file input
							{CalFileNm("XPNIn", ref st, ref xPNIn);}
						if (fNc == "XPNOUT") // Set number file output
							{CalFileNm("XPNOut", ref st, ref xPNOut);}
						if (fNc == "READN") // Read a number file
							{CalRead(Common.FileNm(ref st), tI);}
						if (fNc == "WRITEN") // Write a number file
							{CalWrite(Common.FileNm(ref st), Common.iTop);}
						if (fNc == "RUN") // Run a code file
							{fName = Common.FileNm(ref st); resSav = 3;}

						// eat ')'
                                		Common.DelNPBls(ref st, 1);
                                		// After the name, one character is removed
                                		// unconditionally, then a ')' if one follows.
                                		if (st != "" && st[0] == ')') {Common.DelNPBls(ref st, 1);}
						return true;
					}
				}

				// Default file names
				if (Common.comI == 0) {S = "\"";} else {S = "\"" + Common.nList[Common.comI].Nm.Substring(6) + "\"";}
				// S is a quoted default, "\"" plus the name, so FileNm and ChangeDir read it the
				// same way as typed input.
				if (fNc == "CHDIR") {Common.ChangeDir(ref S);}
				if (fNc == "XPCIN") {CalFileNm("XPCIn", ref S, ref xPCIn);}
				if (fNc == "XPLOUT") {CalFileNm("XPLOut", ref S, ref xPLOut);}
				if (fNc == "XPNIN") {CalFileNm("XPNIn", ref S, ref xPNIn);}
				if (fNc == "XPNOUT") {CalFileNm("XPNOut", ref S, ref xPNOut);}
				if (fNc == "READN") {CalRead(Common.FileNm(ref S), tI);}
				if (fNc == "WRITEN") {CalWrite(Common.FileNm(ref S), Common.iTop);}
				if (fNc == "RUN") {fName = Common.FileNm(ref S); resSav = 3;}
				return true;
			}
			// WRITE and WRITELN print one quoted string or one expression value inside
			// parentheses. WRITELN then ends the line, even when no argument was given.
			if (fNc ==  "WRITE" || fNc ==  "WRITELN") // Print strings and expressions
			{
				if (st != "" && st[0] == '(')
				{
				  Common.DelNPBls(ref st, 1);
				  if (st != "")
				  {
				    tot = 0;
				    if (st != "" && st[0] == ')')
				    {Common.DelNPBls(ref st, 1);}
				    else if (st != "" && st[0] == '\"') // String ...
				    {
				      L = st.IndexOf("\"", 1);
				      // With no closing quote, L is the string length, so the rest of st is
				      // printed.
				      if (L < 0) {L = st.Length;} // No closing '"'
				      MultiID.WriteT(st.Substring(1, L - 1), ref tot);
				      Common.DelNPBls(ref st, L + 1);
				    }
				    else // Number expression
				    {
					Common.InitNAdd(1, "AProcedure-tI-2", out tI);
					if (!Expression(ref st, tI))
					{
	                                Common.LDelete(tI); Common.ReportSin("Expression expected: " + fNc + "(|", ref st); return true;}
	                                MultiFD.WriteF(Common.nList[tI], ref tot); Common.LDelete(tI);
				    }
                                    if (st != "" && st[0] == ')') {Common.DelNPBls(ref st, 1);}}
				}
                                if (fNc ==  "WRITELN") {MultiID.WriteLn();}
                                return true;
                        }

			// Without '(', only DIAG, TIME, PRI, QUIET and SCIEN are accepted, each in an
			// argument-free form; any other command is reported as missing its '('.
			if (st == "" || st[0] != '(') // Commands without an argument
			{

			if (fNc == "DIAG")
			{
				if (!MultiID.timeIt) {Common.DoubleSpace();} // Cosmetic
				MultiID.debug = false; MultiID.diagOn = true; MultiID.timeIt = true;
			}

			else if (fNc == "TIME")
			{
				if (!MultiID.timeIt) {Common.DoubleSpace();} // Cosmetic
				MultiID.debug = false; MultiID.diagOn = false; MultiID.timeIt = true;
			}
                        else if (fNc == "PRI")
			{
                                Common.DisplayPriority();
			}
			else if (fNc == "QUIET")
                        {
                                Common.quiet = true;
			}

			else if (fNc == "SCIEN")
			{
				MultiFD.scieN = true;
			}
			else {Common.ReportSin("( expected: " + fNc + "|", ref st);}

				 return true;
			}

			// Commands with an argument expression
			Common.DelNPBls(ref st, 1);
                        // Every remaining command reads one expression into a temporary; on/off
                        // flags below are set to the negation of ZTestN on it.
                        Common.InitNAdd(1, "AProcedure-tI-1", out tI);
			if (!Expression(ref st, tI))
			{
				 Common.LDelete(tI);
				 Common.ReportSin("Expression expected: " + fNc + "(|", ref st); return true;}

			// Check for possible concluding parenthesis
			if (st != "" && st[0] == ')') {Common.DelNPBls(ref st, 1);}

			// Turning ALLOWFHT off also clears forceFHT, and turning FORCEFHT on also sets
			// allowFHT, so these commands never leave forceFHT on without allowFHT. LOGSCREEN and
			// ECHOSCREEN call ToggleLogg only when MultiID.logg equals ZTestN of the argument,
			// that is, when the current state differs from the requested one.
			if (fNc == "ALLOWFHT")
			{MultiID.allowFHT = !Common.ZTestN(tI);
			 if (!MultiID.allowFHT) {MultiID.forceFHT = false;}
			}

			else if (fNc == "AUTODISPLAY")
				{Common.autoD = !Common.ZTestN(tI);}

			else if (fNc == "BASE")
			{
				CalSBaseI(tI); CalSBaseO(tI);
			}

			else if (fNc == "BASEI")
			{
				CalSBaseI(tI);
			}

			else if (fNc == "GENBERN")
			{
				GenBern(tI);
			}

			else if (fNc == "GENEULER")
			{
				GenEuler(tI);
			}

			else if (fNc == "BASEO")
			{
				CalSBaseO(tI);
			}

			else if (fNc == "DIAG")
			{
				if (!Common.ZTestN(tI))
				{
					if (!MultiID.timeIt) {Common.DoubleSpace();} // Cosmetic
				}
				// diagOn and timeIt follow the ZTestN test on the argument, while debug takes the
				// argument's S.
				MultiID.diagOn = !Common.ZTestN(tI); MultiID.debug = Common.nList[tI].S; MultiID.timeIt = MultiID.diagOn;
			}

                        else if (fNc == "LOGSCREEN" || fNc == "ECHOSCREEN")
                        { if (MultiID.logg == Common.ZTestN(tI))
				{Common.ToggleLogg();}
                        }

			else if (fNc == "FORCEFHT")
			{
				MultiID.forceFHT = !Common.ZTestN(tI);
				if (MultiID.forceFHT) {MultiID.allowFHT = true;}
			}

			else if (fNc == "PRI")
			{
                                // GetDbInF bounds each numeric argument: PRI -3 to 3, SETC 0 to
                                // 100000, SETD 2 to muNMax*muDMax, SETMAX 0 to muNMax*muDMax.
                                MultiFD.GetDbInF(out gD, -3.0, 3.0, Common.nList[tI]);
                                Common.SetPriority((int)gD);
                                Common.DisplayPriority();
			}
			else if (fNc == "QUIET")
			{
				Common.quiet = !Common.ZTestN(tI);
			}

			else if (fNc == "SAVETOP")
			{
				Common.saveTop = !Common.ZTestN(tI);
			}

			else if (fNc == "SCIENTIFICN" || fNc == "SCIEN")
			{
				MultiFD.scieN = !Common.ZTestN(tI);
			}
			else if (fNc == "SETC")
			{
				MultiFD.GetDbInF(out gD, 0.0, 100000.0, Common.nList[tI]);
				Common.ReSizeHist((int)gD);
			}

			else if (fNc == "SETD")
			{
				MultiFD.GetDbInF(out gD, 2.0, MultiID.muNMax*MultiID.muDMax, Common.nList[tI]);
				MultiID.maxDis = (int)gD;
			}

			else if (fNc == "SETMAX")
			{
				MultiFD.GetDbInF(out gD, 0.0, MultiID.muNMax*MultiID.muDMax, Common.nList[tI]);
				// SETMAX converts digits to cells the same way CalSMan does: 1000 digits gives 1 +
				// 999/8 = 125.875, truncated to 125, which CheckNMax then clamps to nMax.
				gD = 1 + (gD - 1)/MultiID.muDMax;
				MultiID.mMax = (int)gD;
			 	CheckNMax();
			}
			// Every command that read an argument reaches this point, so the temporary is released
			// here.
			Common.LDelete(tI);
			return true;
                } // End of procfunction AProcedure

                /// <summary>
                /// Recognizes name=expression when the field is directly followed by '=' and
                /// Common.Variable accepts it, and sets zI to that variable's index. With nothing
                /// after '=' it returns true having only selected the entry; the Name= lines
                /// written by CalSave and CalWriteConfig use this. Otherwise the expression is
                /// evaluated into a temporary and copied into the variable, and false is returned
                /// if it does not parse.
                /// </summary>
                public static bool Assignment(ref string st, ref int zI)
                {
                  int tI, t2I, L;
                  string assignStr;

		  assignStr = Common.GetField(ref st); // Test named number...
		  L = assignStr.Length;

                  // L == st.Length means no character follows the field, so it cannot be followed
                  // by '='.
                  if (L == 0 || L == st.Length) {return false;} // No variable found
                  if (st[L] == '=' && Common.Variable(ref st, out tI))
                  {
                        Common.DelNPBls(ref st, 1);
                        zI = tI;
                        if (st.Length == 0) {return true;}

                        Common.InitNAdd(1, "Assignment-tI", out t2I);
                        if (Expression(ref st, t2I))
                        {SetToII(t2I, zI); Common.LDelete(t2I); return true;}
                        Common.LDelete(t2I);
                        return false;
                  }
                  return false; // No operator or variable here...
                } // End of procfunction Assignment

                // Report on the stack
                public static void ListReport()
                {
			// Lists entries from cList down to 1, so the highest index prints first, each as
			// index, name and value. N, M and the upper bound of V are added when diagnostics are
			// on.
			int i, x;
			int zI = Common.cList;

			int L = zI;
			x = 0;
			MultiID.WriteDLn(Common.StringOf(40, "-"));
			for (i = L; i >= 1; i--)
			{
                                x = 0;
				MultiID.WriteT(i + ": ", ref x); Common.WriteNV(Common.nList[i], ref x);
				if (MultiID.diagOn) {MultiID.WriteT( " N=" + (Common.nList[i].N) + " M=" + (Common.nList[i].M)
				+ " U=" + ((Common.nList[i].V).GetUpperBound(0)), ref x);}
				MultiID.WriteLn();
				if (i > 1) {MultiID.WriteLn();}
			}
			MultiID.WriteLn(Common.StringOf(40, "-"));
		} // End of procedure ListReport

                /// <summary>
                /// Runs a code script named by the argument, then XPCIn, then the File comment
                /// entry, then NoName.XPC, with the XPC extension ensured. If RunFile fails, the
                /// user is asked through MakeReady and, on OK, one retry is made.
                /// </summary>
                public static void CalReadCode(string fName) // Run script file
		{
                  if (fName == "" && xPCIn != 0) {fName = Common.nList[xPCIn].Nm.Substring(7);}
                  if (fName == "" && Common.comI != 0) {fName = Common.nList[Common.comI].Nm.Substring(6);}
                  if (fName == "") {fName = "NoName.XPC";}
                  Common.FixFName(ref fName, "XPC"); // Needs ".XPC" when opened
                  if (!Common.RunFile(fName))
                  {
                    if (Common.MakeReady() == DialogResult.OK && !Common.RunFile(fName)) {MultiID.WriteLn("Aborting file input...");}
		    MultiID.WriteLn();
                  }
		  return;

                } // End of procedure CalReadCode

                /// <summary>
                /// Deletes entry zI when it is above 1. Indexes in comI, lrnL and the four file
                /// defaults are zeroed when they point at zI and decremented when above it, because
                /// LDelete leaves later entries one place lower: with comI 5, deleting 3 leaves
                /// comI 4. Entry 1 is never deleted; asking for it while it is on top moves the top
                /// to cList instead.
                /// </summary>
                public static void CalDel(int zI) // Delete from list (a named number)
                {
                        if (zI > 1)
                        {
                         if (zI == Common.comI) {Common.comI = 0;}
                         if (zI == Common.lrnL) {Common.lrnL = 0;}
                         if (zI == xPCIn) {xPCIn = 0;}
                         if (zI == xPLOut) {xPLOut = 0;}
                         if (zI == xPNIn) {xPNIn = 0;}
                         if (zI == xPNOut) {xPNOut = 0;}

                         Common.LDelete(zI);
                         if (Common.comI > zI) {Common.comI--;}
                         if (Common.lrnL > zI) {Common.lrnL--;}
                         if (xPCIn > zI) {xPCIn--;}
                         if (xPLOut > zI) {xPLOut--;}
                         if (xPNIn > zI) {xPNIn--;}
                         if (xPNOut > zI) {xPNOut--;}

                         // iTop at or above zI also drops by one, so deleting the top entry makes
                         // the entry below it the top.
                         if (Common.iTop >= zI) {Common.iTop--;}
                        }
                        else {if (Common.iTop == 1) {Common.iTop = Common.cList;}}
                        return;
                } // End of procedure CalDel

                public static void CalComment(ref string st)
                {
                  CalFileNm( "File", ref st, ref Common.comI);
                  return;

                } // End of procedure CalComment

                /// <summary>
                /// Sets the digits per display group from entry zI, accepted between 0 and
                /// nMax*muDMax.
                /// </summary>
                public static void CalSDpG(int zI)
                { double gDb;
                        MultiFD.GetDbInF(out gDb, 0.0, Common.nMax*MultiID.muDMax, Common.nList[zI]);
                        MultiID.muDpG = (int)gDb;
                        return;

                } // End of procedure CalSDpG

                /// <summary>
                /// Sets the output base from entry zI. GetDbInF accepts 0 to 36 and anything below
                /// 2 becomes 10, so BaseO(0) or BaseO(1) selects decimal.
                /// </summary>
                public static void CalSBaseO(int zI) // [***Output Base***]
                { 	string rD;
			double gD;
                        MultiFD.GetDbInF(out gD, 0.0, 36.0, Common.nList[zI]);
			if (gD < 2.0) {gD = 10.0;}
                        MultiID.baseO = (int)gD;

                        rD = MultiID.MaxDig(MultiID.baseO);
                        if (!Common.quiet) {MultiID.WriteDLn("BaseO = " + MultiID.baseO + " base ten, Max digit = " + rD);}

                        return;

                } // End of procedure CalSBaseO

                /// <summary>
                /// Same as CalSBaseO, but for the input base; the BaseI(0) line in Config.XPC
                /// depends on 0 meaning decimal.
                /// </summary>
                public static void CalSBaseI(int zI) // [***Input Base***]
                { 	string rD;
			double gD;
                        MultiFD.GetDbInF(out gD, 0.0, 36.0, Common.nList[zI]);
                        if (gD < 2.0) {gD = 10.0;}
                        MultiID.baseI = (int)gD;

                        rD = MultiID.MaxDig(MultiID.baseI);
                        if (!Common.quiet) {MultiID.WriteDLn("BaseI = " + MultiID.baseI + " base ten, Max digit = " + rD);}

                        return;

                } // End of procedure CalSBaseI

                /// <summary>
                /// Copies entry zI into the list entry named FMB, creating that entry if needed;
                /// nothing is copied when zI is that entry.
                /// </summary>
                public static void SetNFMB(int zI)
                {
                  int ic;
                  Common.LFindAdd("FMB", out ic);
                  if (ic == zI) {return;}
                  {
                    SetToII(zI, ic);

                  } // EndIf

                } // End of procedure SetNFMB

                /// <summary>
                /// Copies the FMB entry into MultiID.fMB, replacing fMB's storage with N + 1 cells
                /// when its M differs. If that allocation throws, the error is reported, muErr set
                /// and fMB released without copying.
                /// </summary>
                public static void SetFMB()
                {
                   int ni, ic;
                   Common.LFindAdd("FMB", out ic);
                   ni = Common.nList[ic].N;
                   if (MultiID.fMB.M != ni)
                   {
                      MultiID.fMB.M = ni;
                      try {MultiID.fMB.V = new int[ni + 1];}
                      catch (Exception Ex) {Common.ReportError("SetFMB", Ex.Message +
                       ", M = " + ni + ", FMB set to zero"); MultiID.muErr = true; MultiID.DoneSI(MultiID.fMB); return;}
                   }

                   MultiID.SetToSI(Common.nList[ic], MultiID.fMB);

                   return;
                } // End of procedure SetFMB

                /// <summary>
                /// Stores the value of entry zI, taken as 0 to Int32.MaxValue and truncated to int,
                /// in Common.exX.
                /// </summary>
                public static void CalExxLrn(int zI) // Exx(nn)
                { double gDb;
                        MultiFD.GetDbInF(out gDb, 0.0, Int32.MaxValue, Common.nList[zI]);
                        Common.exX = (int)gDb;
                        return;

                } // End of procedure CalExxLrn

                public static bool Primitive(ref string st, int zI)
                {
			// Single-character commands
                        string S;
                        S = st.Substring(0, 1).ToUpper();

                        if (S != " " && S != ";")
                        {
         		  if (S == "A")
				{Common.autoD = !Common.autoD;}

                          else if (S == "B")
				{Common.CalDLrn(ref st);}

                          else if (S == "C")
				{Common.nList[zI].S = !Common.nList[zI].S; MultiID.NormSI(Common.nList[zI]); } // Change sign

                          else if (S == "D")
				{degMode = true;}

                          else if (S == "E")
				{degMode = false;}

                          else if (S == "F")
				{XPCalLst.RFacN(zI);}

			else if (S == "!")
				{XPCalLst.RFacN(zI);}

                          else if (S == "G")
				{CalSDpG(zI);} // Digit grouping

                          else if (S == "H")
				{Common.ToggleLogg();}

                          else if (S == "I")
				{CalRead("", Common.iTop);} // Read from default number file

                          else if (S == "J")
				{CalReadCode("");} // Read program file

			  else if (S == "K")
				{CalExxLrn(zI);}

                          else if (S == "L")
				{XPCalLst.RLopN(zI);}

                          else if (S == "M") // Limit working digits
				{CalSMan(zI);}

                          else if (S == "N")
				{RanN(zI);}

                          else if (S == "O")
				{XPCalLst.RInvN(zI);}

                          else if (S == "P")
                                {XPCalLst.SetToPiN(zI); NormN(zI);}

                          else if (S == "Q")
                                {MultiID.muAbort = true; Common.tQuitReq = true;}

                          else if (S == "R")
				{XPCalLst.RSqRtN(zI);}

                          else if (S == "S")
                                {XPCalLst.RSqN(zI);}

                          else if (S == "T")
				{XPCalLst.CalSFTn(zI);}

			  else if (S == "U")
				{MultiFD.fRound = MultiID.baseM/2;}

			  else if (S == "V")
				{MultiFD.fRound = 0;}

                          else if (S == "W")
				{CalWrite("", Common.iTop);}

                          else if (S == "X")
				{Common.CalExLrn(ref st);}

                          else if (S == "Y")
				{CalDel(zI);}

                          else if (S == "Z")
				{ListReport();}

                          else if (S == "\"")
				{CalComment(ref st);}

                          else if (S == "%")
				{XPCalLst.SetFMBN(zI);}

                          else if (S == "/")
				{XPCalLst.RModFMBN(zI);}

		          else if (S == "\\")
			  {
			    // A backslash sets the input and output bases together from zI, as BASE does.
			    CalSBaseI(zI);
                            CalSBaseO(zI);
			  }

		          else if (S == "$")
			  {RunForm.ClearOutput();
			  // $ clears the output and reruns the main constructor, resetting every static
			  // setting and the list and running AutoExec.XPC again.
			  new Calc();} // Restart

                          else if (S == ">")
				{CalWriteConfig();}

                          else if (S == "<")
				{st = ""; CalReadConfig();}

                          else if (S == "]")
				{Common.SaveHist();}
                          else if (S == "[")
				{Common.RestoreHist();}
				else if (S == "?")
					{RunForm.HelpForm();}

			else {return false;}
                        } // End if

                        // For '<', st was emptied before the config replay, so the rest of the
                        // input line is dropped.
                        Common.DelNPBls(ref st, 1);
                        return true;
                } // End of procfunction Primitive

                /// <summary>
                /// Divides u by d by running a Newton iteration for 1/d and multiplying the result
                /// by u. It returns false without touching zOut when the target precision fMCBBD is
                /// under 13 cells or d.N is under a third of it, so the caller can divide another
                /// way. The reciprocal starts from 1/d at 6 cells, and t roughly doubles each pass,
                /// with fMC set to t + 1 during the pass and restored at the end.
                /// </summary>
                public static bool DivFast(MultiF u, MultiF d, MultiF zOut)
                {// Compute zOut = u/d by Newton iteration

                int fMCBBD, i, c, t, fMCB;
                MultiF w, v, mTmp;

		// Target precision is the smaller of zOut.M and fMC, plus fGuard cells unless already
		// expanded, capped at muNMax.
		fMCBBD = Math.Min(zOut.M, fMC);
		if (!MultiFD.expanded) {fMCBBD = fMCBBD + MultiFD.fGuard;}
		if (fMCBBD > MultiID.muNMax) {fMCBBD = MultiID.muNMax;}
		if (fMCBBD < 13 || d.N < fMCBBD/3) {return false;}

                c = zOut.M;
                // zOut is shrunk to one cell only when it is separate from both inputs, whose
                // values are still needed; c keeps its size for the end.
                if (!(object.ReferenceEquals(zOut, u)) && !(object.ReferenceEquals(zOut, d))) {MultiFD.ReSizeF(1, zOut);}

                w = new MultiF(fMCBBD);
                v = new MultiF(fMCBBD);
                t = 5;
                fMCB = fMC;
                fMC = t + 1; // Temporarily
                mTmp = new MultiF(t + 1);

                // Initialize: initial guess for 1/d
                MultiFD.SetToF(d, mTmp); MultiFD.DivF(MultiFD.fOne, mTmp, v);
                fMC = fMCB;

                // Newton iteration
                while (t <= fMCBBD)
                {t = t + t;

                 // Each pass doubles t, then sets t to (fMCBBD + 1) halved, rounding up, until the
                 // result is no greater than that doubled t, so the last pass lands exactly on
                 // fMCBBD + 1. With fMCBBD 40, t runs 6, 11, 21, 41, and the loop ends.
                 if (t > fMCBBD) {t = fMCBBD + 1; }
                 i = fMCBBD + 1;
                 while (i > t) {i = (i + 1)/2;}
                 t = i;

                 fMC = t + 1;
                 MultiFD.ReSizeF(t + 1, mTmp);
                 MultiFD.SetToF(d, mTmp);

                 MultiFD.MulF(v, mTmp, w); // w = v*d;
                 MultiFD.RSubF(MultiFD.fOne, w); // w = 1 - w;
                 MultiFD.MulF(v, w, w); // w = v*w;

                 // Underflow during a step clears v and stops the iteration.
                 if (MultiID.muUnderflow)
                          {MultiFD.ClearF(v); break;}
                 MultiFD.RSubF(w, v); // v = v - w; // Newton

                } // End While

		// The scratch storage of w and mTmp is released before the final product.
		Common.ReDimPreserve(ref w.V, 1); w.M = 0; mTmp.V = null;
		// The multiplication by u is skipped when CompFF finds u equal to fOne.
		if(MultiFD.CompFF(MultiFD.fOne, u)!=0) {MultiFD.RMulF(u, v);} // v = v*u;
                // zOut gets back its original size unless it shares storage with u or d.
                if (!(object.ReferenceEquals(zOut.V ,u.V)) && !(object.ReferenceEquals(zOut.V, d.V)))
			{Common.ReDimPreserve(ref zOut.V, c + 1);}
                zOut.M = c;
                MultiFD.SetToF(v, zOut);
                fMC = fMCB;

                return true;

                } // End of procfunction DivFast


                // [********** Generate Bernoulli and Euler Numbers **********]
                public static void GenBern(int zI)
                {
                        // Extends the Bernoulli tables up to the n read from entry zI; the upper
                        // bound passed is maxBern + 1, and any n above maxBern is reported with
                        // muErr set.
                        double gD; int n;
		        MultiFD.GetDbInF(out gD, 4, Common.maxBern + 1, Common.nList[zI]);
		        n = (int)gD;
		        if (n > Common.maxBern)
                        {Common.ReportError("GenBern", "n > " + Common.maxBern + ", too large for Bernoulli number");
                         MultiID.muErr = true; return;}
			Common.GenBernI(n);

			return;
                } // End of procedure  GenBern

                public static void GenEuler(int zI)
                {
                        double gD; int n;
                        // GenEuler does the same for Euler numbers, but reads its argument through
                        // GetDbInSI.
                        MultiID.GetDbInSI(out gD, 4, Common.maxEuler + 1, Common.nList[zI]);
                        n = (int)gD;
                        if (n > Common.maxEuler)
                        {Common.ReportError("GenEuler", "n > " + Common.maxEuler + ", too large for Euler number");
                         MultiID.muErr = true; return;}

			Common.GenEulerI(n);

			return;

                } // End of procedure  GenEuler

                // [ *** Euler numbers *** ]
                public static void EulerN(MultiF nF, MultiF z)
                {
                        // Gives the exact Euler number E(n) from Common.euler, indexed by n/2, so
                        // E(10) reads euler[5]. The table is extended first when n/2 exceeds
                        // nEuler. The case where nF's S is set, n beyond maxEuler, n = 0 and odd n
                        // are answered without the table.
                        int n;
                        double gD;
			MultiF work;

                        if (nF.S)
                           {bo = z | 0; return;} // Complex not implemented

                        MultiFD.GetDbInF(out gD, 0.0, Common.maxEuler + 1, nF);
                        n = (int)gD;

                        if (n > Common.maxEuler)
                        {Common.ReportError( "EulerN", "n > " + Common.maxEuler + ", too large for Euler number" );
			MultiID.muErr = true; bo = z | 0; return;}

                        if (n == 0)
                           {bo = z | 1; return;}

                        if ((n & 1) == 1) // Odd
                            {bo = z | 0; return;} // Euler[odd]=0

                        if (n/2 > Common.nEuler)
			  {Common.GenEulerI(n);}

                        // The value is staged in a fresh fMC-cell MultiF and copied by SetToNM,
                        // which keeps at most fMC cells in z.
                        work = new MultiF(fMC);

			// After a failed or aborted table extension, the table is not read.
			if (MultiID.muErr || MultiID.muAbort)
			    {bo = work | 0;}
			else
			    {MultiFD.SetToSIF(Common.euler[n/2], work);}

			SetToNM(work, z); return;
                } // End of procedure EulerN

                public static void BernN(MultiF nF, MultiF z) // [*** Compute Bernoulli numerator (nF) ***]
                {
			// Numerator of B(n) from Common.bernN[n/2]. n = 0, n = 1 and odd n are answered before
			// the table, which is extended when n/2 exceeds nBern.
			int n;
			double  gD;
			MultiF work;

			if (nF.S)
			   {bo = z | 0; return;} // Complex not implemented

			MultiFD.GetDbInF(out gD, 0.0, Common.maxBern + 1, nF);
			n = (int)gD;

			if (n > Common.maxBern)
			{Common.ReportError( "BernN", "n > " + Common.maxBern + ", too large for Bernoulli number" );
			 MultiID.muErr = true; bo = z | 0; return;}

			if (n == 0) {bo = z | 1; return;}
			if (n == 1) {bo = z | -1; return;}
			if ((n & 1) == 1) // Odd > 1
			{bo = z | 0; return;}

			if (n/2 > Common.nBern)
			  {Common.GenBernI(n);}

			work = new MultiF(fMC);

			if (MultiID.muErr || MultiID.muAbort)
			    {bo = work | 0;}
			else
			    {MultiFD.SetToSIF(Common.bernN[n/2], work);}

			SetToNM(work, z); return;
                } // End of procedure BernN

                public static void BernD(MultiF nF, MultiF z) // Compute Bernoulli denominator (nF)
                {
                        // Matching denominator from Common.bernD[n/2]; n = 1 is answered with 2,
                        // and the other early cases with 1.
                        int n;
                        double  gD;
			MultiF work;

                        if (nF.S)
                           {bo = z | 1; return;} // Complex not implemented

                        MultiFD.GetDbInF( out gD, 0.0, Common.maxBern + 1, nF);
                        n = (int)gD;

                        if (n > Common.maxBern)
                        {Common.ReportError( "BernD", "n > " + Common.maxBern + ", too large for Bernoulli number" );
			 MultiID.muErr = true; bo = z | 1; return;}
                        if (n == 0)
                           {bo = z | 1; return;}
                        if (n == 1)
                           {bo = z | 2; return;}
                        if ((n & 1) == 1) // Odd > 1
                           {bo = z | 1; return;}

                        if (n/2 > Common.nBern)
			  {Common.GenBernI(n);}

                        work = new MultiF(fMC);

			if (MultiID.muErr || MultiID.muAbort)
			    {bo = work | 1;}
			else
			    {MultiFD.SetToSIF(Common.bernD[n/2], work);}

			SetToNM(work, z); return;

                } // End of procedure BernD

                // Bernoulli number B(n)
		public static void Bern(MultiF nF, int zI)
		{
			// Computes B(n) into zI for the integer part of nF. Odd n gives zero, except n = 1,
			// which copies fMHalf, and n is checked against the sumImax8 constant. Under expanded
			// precision, the two CompFF tests after the | expressions choose between ZetaNF on a
			// value built from nI, multiplied by nI, and the exact ratio BernN/BernD. fMC, mMax
			// and expanded are restored and zI normalized at the end.
			int i;

			i = 0;

			if (MultiID.debug)
			{
				MultiID.WriteT("Bern: n = ", ref i);
				MultiFD.WriteFLn(nF, ref i);
			}
			if (nF.S) {ClearN(zI); return;} // Complex not implemented

			MultiF nI;

			nI = new MultiF(4);
			MultiFD.IntF(nF, nI);

			// Odd case
			if (nI.C == 0 && (nI.V[0] & 1) != 0)
			{
				// The odd test reads V[0] only when nI.C is 0.
				if (nI.N == 1 && nI.V[0] == 1) {SetToN(MultiFD.fMHalf, zI);}
				else {ClearN(zI);}
				return;
			}

			MultiF sumImax8;
			int LsumImax8;
			sumImax8 = new MultiF(4);
			MultiFD.ValueF("4.05997,83000,01705,888E+18", out LsumImax8, sumImax8);
			if (MultiFD.CompFF(sumImax8, nI) > 0)
			{
				MultiID.MuWriteErr("Number too large for Bernoulli number");
				ClearN(zI);
				return;
			}

			MultiF Bn, Ban;
			Bn = new MultiF(4);
			Ban = new MultiF();

 		        // Saved so that the changes Expand makes can be undone after either path.
 		        bool fBD = MultiFD.expanded; int fMCB = fMC;
                        int mMaxB = MultiID.mMax;
        	        XPCalLst.Expand(); // For extra digits of accuracy

			MultiF maxOne = new MultiF(1); bo = maxOne | limBern;
          		bo = sumImax8 | 2*Common.nBern;
          		if (MultiFD.CompFF(sumImax8, nI) > 0 && MultiFD.CompFF(maxOne, nI) > 0)
			{
				bool goOn = true;
 				// Check bernPrev for a tight loop
 				if (!MultiFD.ZTestF(bernPrev) && MultiFD.CompFF(bernPrev, nI) >= 0)
 				{
 					// bernPrev is nonzero only between its setting and clearing below, so a call
 					// that finds it set is nested inside that window and is stopped here rather
 					// than recursing further.
 					MultiID.MuWriteErr("Bern: In a tight loop computing Bernoulli numbers");
 					ClearN(zI); goOn = false;
 				}
				if (goOn)
				{
 					MultiFD.SetToF(nI, bernPrev);

					int tI;
					Common.InitNAdd(1, "Bern-tI", out tI);
			   		bo = Bn | 1;
		                	nI.S = true; MultiFD.RAddF(nI, Bn);
		                	XPCalLst.ZetaNF(Bn, tI);
					MultiFD.RMulF(nI, Common.nList[tI]);
		                	SetToN(Common.nList[tI], zI);
					Common.LDelete(tI);
				}
				// Cleared whether or not the zeta path ran, so the next top-level call starts
				// clean.
				MultiFD.ClearF(bernPrev);
			}
			else
			{
				// BernD is skipped after an error or abort in BernN.
				BernN(nF, Bn);
				if (MultiID.muErr || MultiID.muAbort) {bo = Ban | 1;}
				else {BernD(nF, Ban);}
				XPCalLst.DivN(Bn, Ban, zI);}

        		// Reset control parameters
		        MultiFD.expanded = fBD; fMC = fMCB; MultiID.mMax = mMaxB;
		        NormNM(Common.nList[zI]);
			return;
		} // End of procedure Bern

                // Euler number E(n)
                public static void Euler(MultiF nF, int zI)
                {
			// Computes E(n) into zI for the integer part of nF. Odd n gives zero and n is checked
			// against the sumImax8 constant. Under expanded precision, tests like Bern's choose
			// between an asymptotic form and the exact table value from EulerN.
			int i;
			i = 0;
			if (MultiID.debug) {MultiID.WriteT("Euler: n = ", ref i); MultiFD.WriteFLn(nF,ref i);}
			if (nF.S) {ClearN(zI); return;} // Complex not implemented

			MultiF nI;

			nI = new MultiF(4);
			MultiFD.IntF(nF, nI);

			// Odd case
			if (nI.C == 0 && (nI.V[0] & 1) != 0) {ClearN(zI); return;}

			MultiF sumImax8;
			int LsumImax8;

			sumImax8 = new MultiF(4);
			MultiFD.ValueF("4.05997,83000,01705,888E+18", out LsumImax8, sumImax8);

			if (MultiFD.CompFF(sumImax8, nI) > 0)
			 	{MultiID.MuWriteErr("Number too large for Euler number");
				ClearN(zI); return;}

			MultiF Bn;
			Bn = new MultiF(4);
                        bool fBD = MultiFD.expanded;
			int fMCB = fMC, mMaxB = MultiID.mMax;
			XPCalLst.Expand();

			MultiF maxOne = new MultiF(1);
			bo = maxOne | limEuler;
			bo = sumImax8 | 2*Common.nEuler;
			if (MultiFD.CompFF(sumImax8, nI) > 0 && MultiFD.CompFF(maxOne, nI) > 0)
			{
				// Asymptotic form via Beta(n + 1) and Gamma(n + 1)
				int tR, t2; MultiF E2n, bBn;
				bBn = new MultiF(fMC);
				E2n = new MultiF(fMC);
				Common.InitNAdd(1, "Euler-tI", out tR);
				Common.InitNAdd(1, "Euler-t2I", out t2);
				// With Bn = n + 1, the value is 2*BetaNF(n + 1)*GamNF(n + 1) divided by PowN of
				// pi/2 raised to n + 1, where pi is read from the entry GetPiPtr returns.
				MultiFD.Add1F(nI, 1, Bn);
				XPCalLst.BetaNF(Bn, tR);
			        XPCalLst.GamNF(Bn, t2);
				MultiFD.MulF(Common.nList[tR], Common.nList[t2], E2n);
				MultiFD.MulF(E2n, MultiFD.fTwo, E2n);

				int piPtr = XPCalLst.GetPiPtr();
				MultiFD.DivF(Common.nList[piPtr], MultiFD.fTwo, bBn);
				XPCalLst.PowN(bBn, Bn, tR);
				MultiFD.DivF(E2n, Common.nList[tR], bBn);
				// S is set when nI.C is 0 and V[0] & 3 is 2, the case the comment marks as
				// negative.
				bBn.S = nI.C == 0 && (nI.V[0] & 3) == 2; // Negative Euler number
				SetToN(bBn, zI);
				Common.LDelete(t2); Common.LDelete(tR);
			}
			else // Euler sum for moderately small n
			{
				// Bn is reused here as the target for the table value.
				EulerN(nF, Bn); SetToN(Bn, zI);
			}
			// Restores the three saved settings for both paths before zI is normalized.
			MultiFD.expanded = fBD; fMC = fMCB; MultiID.mMax = mMaxB;
			NormNM(Common.nList[zI]);
			return;
                } // End of procedure Euler

        } // End of class Calc

} // End of namespace MyNamespace
