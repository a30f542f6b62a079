/* STUB: generated placeholder, to be replaced by the real implementation */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
	public partial class Common
	{
		public static int lrnL;
		public static int exX;
		public static int maxBern;
		public static int maxEuler;
		public static int nBern;
		public static int nEuler;
		public static MultiSI[] bernN;
		public static MultiSI[] bernD;
		public static MultiSI[] euler;
		public static void GenBernI(int n) { throw new NotImplementedException(); }
		public static void GenEulerI(int n) { throw new NotImplementedException(); }
		public static void ClearBern() { throw new NotImplementedException(); }
		public static void ClearEuler() { throw new NotImplementedException(); }
		public static void SetPriority(int p) { throw new NotImplementedException(); }
		public static void DisplayPriority() { throw new NotImplementedException(); }
		public static void CalDLrn(ref string st) { throw new NotImplementedException(); }
		public static void CalExLrn(ref string st) { throw new NotImplementedException(); }
	}
}
