/* STUB: generated placeholder, to be replaced by the real implementation */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
	public class MultiID
	{
		public static int muDMax;
		public static int muNMax;
		public static int mMax;
		public static int muDpG;
		public static int maxDis;
		public static int muLenD;
		public static int baseI;
		public static int baseO;
		public static int baseM;
		public static int baseMr;
		public static long baseML;
		public static int maxDigit;
		public static bool debug;
		public static bool diagOn;
		public static bool timeIt;
		public static bool softAbort;
		public static bool allowFHT;
		public static bool forceFHT;
		public static bool muAbort;
		public static bool muErr;
		public static bool muErrRep;
		public static bool muUnderflow;
		public static bool statReq;
		public static bool statReq2;
		public static bool logg;
		public static bool abortCalc;
		public static int nDone;
		public static int nToGo;
		public static int nOutSI;
		public static double time0;
		public static RichTextBox outS;
		public static StreamWriter outL;
		public static MultiSI fMB;
		public MultiID() { }
		public static void ClearUI(MultiUI z) { throw new NotImplementedException(); }
		public static bool EQ1UI(int d1, MultiUI z) { throw new NotImplementedException(); }
		public static void ClearSI(MultiSI z) { throw new NotImplementedException(); }
		public static void DoneSI(MultiSI z) { throw new NotImplementedException(); }
		public static void ReSizeSI(int m, MultiSI z) { throw new NotImplementedException(); }
		public static bool ZTestSI(MultiSI z) { throw new NotImplementedException(); }
		public static void NormSI(MultiSI z) { throw new NotImplementedException(); }
		public static void SetToSI(MultiSI x, MultiSI z) { throw new NotImplementedException(); }
		public static void SetToSIS(MultiSI x, MultiSI z) { throw new NotImplementedException(); }
		public static void SetTo1SI(int d1, MultiSI z) { throw new NotImplementedException(); }
		public static void SetToDeSI(decimal de, MultiSI z) { throw new NotImplementedException(); }
		public static void SetToDbSI(double db, MultiSI z) { throw new NotImplementedException(); }
		public static void Get1SI(out int d1, MultiSI z) { throw new NotImplementedException(); }
		public static void GetDeSI(out decimal de, MultiSI z) { throw new NotImplementedException(); }
		public static void GetDbSI(out double db, MultiSI z) { throw new NotImplementedException(); }
		public static void GetDbInSI(out double db, double low, double high, MultiSI z) { throw new NotImplementedException(); }
		public static bool EQ1SI(int d1, MultiSI z) { throw new NotImplementedException(); }
		public static void ValueSI(string st, out int i, MultiSI z) { throw new NotImplementedException(); }
		public static void ValueSI10(string st, MultiSI z) { throw new NotImplementedException(); }
		public static void RAddSI(MultiSI x, MultiSI z) { throw new NotImplementedException(); }
		public static void RMul1SI(int d1, MultiSI z) { throw new NotImplementedException(); }
		public static void Mul1SI(MultiSI x, int d1, MultiSI z) { throw new NotImplementedException(); }
		public static void RDivSI(MultiSI d, MultiSI z) { throw new NotImplementedException(); }
		public static void RDivQRSI(MultiSI d, MultiSI r, MultiSI z) { throw new NotImplementedException(); }
		public static void RModSI(MultiSI d, MultiSI z) { throw new NotImplementedException(); }
		public static void RGCDSI(MultiSI x, MultiSI z) { throw new NotImplementedException(); }
		public static void RLCMSI(MultiSI x, MultiSI z) { throw new NotImplementedException(); }
		public static void RSqRtSI(MultiSI z) { throw new NotImplementedException(); }
		public static string MaxDig(int b) { throw new NotImplementedException(); }
		public static void Delete(ref string st, int start, int count) { throw new NotImplementedException(); }
		public static double TimerF() { throw new NotImplementedException(); }
		public static void MuInterrupt() { throw new NotImplementedException(); }
		public static void MuWriteErr(string st) { throw new NotImplementedException(); }
		public static void Diag(string st) { throw new NotImplementedException(); }
		public static void ADiag(string st) { throw new NotImplementedException(); }
		public static void Write(string st) { throw new NotImplementedException(); }
		public static void Write(RichTextBox outB, StreamWriter outF, string st) { throw new NotImplementedException(); }
		public static void WriteLn() { throw new NotImplementedException(); }
		public static void WriteLn(string st) { throw new NotImplementedException(); }
		public static void WriteLn(RichTextBox outB, StreamWriter outF) { throw new NotImplementedException(); }
		public static void WriteLn(RichTextBox outB, StreamWriter outF, string st) { throw new NotImplementedException(); }
		public static void WriteLn2(string st) { throw new NotImplementedException(); }
		public static void WriteLn2(RichTextBox outB, StreamWriter outF) { throw new NotImplementedException(); }
		public static void WriteLn2(RichTextBox outB, StreamWriter outF, string st) { throw new NotImplementedException(); }
		public static void WriteT(string st, ref int tot) { throw new NotImplementedException(); }
		public static void WriteT(RichTextBox outB, StreamWriter outF, string st, ref int tot, int width) { throw new NotImplementedException(); }
		public static void WriteTLn(string st) { throw new NotImplementedException(); }
		public static void WriteTLn(string st, ref int tot) { throw new NotImplementedException(); }
		public static void WriteTLn(RichTextBox outB, StreamWriter outF, string st, ref int tot) { throw new NotImplementedException(); }
		public static void WriteTLn2(string st) { throw new NotImplementedException(); }
		public static void WriteTLn2(RichTextBox outB, StreamWriter outF, string st, ref int tot, int width) { throw new NotImplementedException(); }
		public static void WriteDLn(string st) { throw new NotImplementedException(); }
		public static void WriteTDLn(string st) { throw new NotImplementedException(); }
		public static void WriteSLn(string st) { throw new NotImplementedException(); }
		public static void WriteSI(RichTextBox outB, StreamWriter outF, MultiSI x, ref int tot, int width, bool flag) { throw new NotImplementedException(); }
	}
}
