/*
 * The exact tables of Bernoulli numbers B(2k) (numerator and denominator) and Euler numbers E(2k),
 * indexed by k = n/2; the learned line (X, B and K); the process priority (Pri).
 * Both tables come from the Seidel triangle, E(m,0) = 0, E(m,j) = E(m,j-1) + E(m-1,m-j), whose
 * row ends are the zigzag numbers A(m): A(2k-1) is the tangent number T(k), and A(2k) = |E(2k)|.
 * Each table keeps its last row, so it can be extended later by additions only.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using System.Threading;

namespace MyNamespace
{
	public partial class Common
	{
		public static int lrnL;  // index of the learned line, "Lrn: text"; 0 = none
		public static int exX;   // times the learned line is run (K)
		public static int maxBern = 10000;  // largest n for B(n) in the table
		public static int maxEuler = 10000; // largest n for E(n) in the table
		public static int nBern = -1;  // highest k held in bernN, bernD; -1 = empty
		public static int nEuler = -1; // highest k held in euler; -1 = empty
		public static MultiSI[] bernN; // numerator of B(2k), signed
		public static MultiSI[] bernD; // denominator of B(2k), positive
		public static MultiSI[] euler; // E(2k)

		static BigInteger[] bernRow;  // last row of the Seidel triangle behind bernN, bernD
		static BigInteger[] eulerRow; // and behind euler
		static bool lrnRun;   // the learned line is running
		static int priL;      // priority level set by Pri(n)

		// [********** Bernoulli and Euler tables **********]
		public static void GenBernI(int n)
		{ // Extend the table to B(n), n even; stops early on an abort
			int k, kM = n/2;
			if (kM <= nBern) {return;}

			if (bernN == null || bernN.Length <= kM) {Array.Resize(ref bernN, kM + 1); Array.Resize(ref bernD, kM + 1);}
			MultiID.ADiag("GenBern: B(" + 2*(nBern + 1) + ") to B(" + 2*kM + ")");

			for (k = nBern + 1; k <= kM; k++)
			{
				if (k == 0) {bernRow = new BigInteger[] {BigInteger.One}; bernN[0] = ToSI(BigInteger.One); bernD[0] = ToSI(BigInteger.One); nBern = 0; continue;}

				while (bernRow.Length < 2*k) // up to row 2k-1
				{
					MultiID.MuInterrupt();
					if (MultiID.muAbort) {return;}
					if (MultiID.statReq)
					{MultiID.WriteLn("GenBern: B(" + 2*nBern + ") done of B(" + 2*kM + ")"); MultiID.statReq = false;}
					bernRow = NextRow(bernRow);
				}

				// B(2k) = (-1)^(k-1) 2k T(k) / (4^k (4^k - 1)), reduced
				BigInteger q = BigInteger.One << 2*k;
				BigInteger bN = 2*k*bernRow[2*k - 1], bD = q*(q - 1);
				BigInteger g = BigInteger.GreatestCommonDivisor(bN, bD);
				bN /= g; bD /= g;
				if ((k & 1) == 0) {bN = -bN;}
				bernN[k] = ToSI(bN); bernD[k] = ToSI(bD);
				nBern = k; // entry complete
			}
			return;
		} // End of procedure GenBernI

		public static void GenEulerI(int n)
		{ // Extend the table to E(n), n even; stops early on an abort
			int k, kM = n/2;
			if (kM <= nEuler) {return;}

			if (euler == null || euler.Length <= kM) {Array.Resize(ref euler, kM + 1);}
			MultiID.ADiag("GenEuler: E(" + 2*(nEuler + 1) + ") to E(" + 2*kM + ")");

			for (k = nEuler + 1; k <= kM; k++)
			{
				if (k == 0) {eulerRow = new BigInteger[] {BigInteger.One}; euler[0] = ToSI(BigInteger.One); nEuler = 0; continue;}

				while (eulerRow.Length < 2*k + 1) // up to row 2k
				{
					MultiID.MuInterrupt();
					if (MultiID.muAbort) {return;}
					if (MultiID.statReq)
					{MultiID.WriteLn("GenEuler: E(" + 2*nEuler + ") done of E(" + 2*kM + ")"); MultiID.statReq = false;}
					eulerRow = NextRow(eulerRow);
				}

				// E(2k) = (-1)^k A(2k)
				BigInteger e = eulerRow[2*k];
				if ((k & 1) == 1) {e = -e;}
				euler[k] = ToSI(e);
				nEuler = k; // entry complete
			}
			return;
		} // End of procedure GenEulerI

		public static void ClearBern()
		{
			bernN = null; bernD = null; bernRow = null; nBern = -1;
		} // End of procedure ClearBern

		public static void ClearEuler()
		{
			euler = null; eulerRow = null; nEuler = -1;
		} // End of procedure ClearEuler

		static BigInteger[] NextRow(BigInteger[] r)
		{ // Row m of the Seidel triangle from row m-1
			int j, m = r.Length;
			BigInteger[] z = new BigInteger[m + 1];
			z[0] = BigInteger.Zero;
			for (j = 1; j <= m; j++) {z[j] = z[j - 1] + r[m - j];}
			return z;
		} // End of procfunction NextRow

		static MultiSI ToSI(BigInteger b)
		{ // b as base-baseM digits (muDMax decimal digits each), low digit first
			string s = BigInteger.Abs(b).ToString(CultureInfo.InvariantCulture);
			int d = MultiID.muDMax, n = (s.Length + d - 1)/d, i, e, f;
			MultiF z = new MultiF(n);
			for (i = 0; i < n; i++)
			{
				e = s.Length - i*d; f = Math.Max(0, e - d);
				z.V[i] = int.Parse(s.Substring(f, e - f), CultureInfo.InvariantCulture);
			}
			z.N = n; z.S = b.Sign < 0;
			return z;
		} // End of procfunction ToSI

		// [********** Learn **********]
		public static void CalExLrn(ref string st)
		{ // X<text>: the text up to ';' becomes the learned line; st is left at the ';'
			int i;
			bool q = false;
			for (i = 1; i < st.Length; i++)
			{
				if (st[i] == '"') {q = !q;}
				else if (st[i] == ';' && !q) {break;}
			}
			string t = st.Substring(1, i - 1).Trim();
			st = st.Substring(i);
			if (t == "") {return;} // Nothing to learn

			if (lrnL == 0) {InitNAdd(1, "Lrn: " + t, out lrnL);}
			else {nList[lrnL].Nm = "Lrn: " + t;}
			if (!quiet) {MultiID.WriteTDLn(nList[lrnL].Nm);}
			return;
		} // End of procedure CalExLrn

		public static void CalDLrn(ref string st)
		{ // B: show the learned line and run it exX times (at least once)
			int i, n;
			if (lrnL == 0) {MultiID.WriteLn("No learned line (X<text> sets one)"); return;}
			if (lrnRun) {MultiID.MuWriteErr("B: the learned line cannot run itself"); return;}

			string t = nList[lrnL].Nm.Substring(5);
			n = Math.Max(1, exX);
			if (echoB) {MultiID.WriteLn(nList[lrnL].Nm + (n > 1 ? "  (" + n + " times)" : ""));}

			lrnRun = true;
			try
			{
				for (i = 0; i < n && !MultiID.muAbort; i++) {RunCalc(t); MultiID.MuInterrupt();}
			}
			finally {lrnRun = false;}
			return;
		} // End of procedure CalDLrn

		// [********** Priority **********]
		public static void SetPriority(int p)
		{ // -3 idle .. 0 normal .. 3 high, with the thread raised or lowered for 3 and -2
			ProcessPriorityClass[] pC = {ProcessPriorityClass.Idle, ProcessPriorityClass.BelowNormal, ProcessPriorityClass.BelowNormal,
				ProcessPriorityClass.Normal, ProcessPriorityClass.AboveNormal, ProcessPriorityClass.High, ProcessPriorityClass.High};
			p = Math.Max(-3, Math.Min(3, p));
			try
			{
				Process.GetCurrentProcess().PriorityClass = pC[p + 3];
				if (p == 3) {Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;}
				else if (p == -2) {Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;}
				else {Thread.CurrentThread.Priority = ThreadPriority.Normal;}
				priL = p;
			}
			catch (Exception e) {ReportError("Pri", "Cannot set priority " + p + ": " + e.Message);}
			return;
		} // End of procedure SetPriority

		public static void DisplayPriority()
		{
			string sC;
			try {sC = Process.GetCurrentProcess().PriorityClass.ToString();}
			catch (Exception e) {sC = e.Message;}
			MultiID.WriteLn("Priority = " + priL + " (" + sC + ")");
			return;
		} // End of procedure DisplayPriority
	}
}
