/*
 * The number types. MultiUI holds an unsigned integer as base-baseM digits, low digit first:
 * V has M+1 slots and N of them are in use, and zero is N = 1 with V[0] = 0. MultiSI adds the
 * sign S (true for negative), MultiF the exponent C in base-baseM places, and MultiN the name
 * under which an entry stands in Common.nList. The operator | assigns into an existing MultiF and
 * the arithmetic operators return a new temporary at working precision.
 */
using System;

namespace MyNamespace
{
	public class MultiUI
	{
		public int[] V; // digits, V[0] lowest
		public int N;   // digits in use
		public int M;   // capacity in digits
	}

	public class MultiSI : MultiUI
	{
		public bool S; // true when negative

		public static bool operator |(MultiSI z, MultiSI x)
		{ // z = x, as integers
			MultiID.SetToSI(x, z);
			return !MultiID.muErr;
		}
	}

	public class MultiF : MultiSI
	{
		public long C; // exponent in base-baseM places

		public MultiF() : this(1)
		{
		}

		public MultiF(int m)
		{ // a zero with room for m digits
			if (m < 1) m = 1;
			M = m; N = 1; V = new int[m + 1];
		}

		public static bool operator |(MultiF z, MultiF x)
		{ // z = x, rounded into z
			MultiFD.SetToF(x, z);
			return !MultiID.muErr;
		}

		public static bool operator |(MultiF z, int x)
		{ // z = x
			MultiFD.SetTo1F(x, z);
			return !MultiID.muErr;
		}

		public static MultiF operator +(MultiF x, MultiF y)
		{
			MultiF t = new MultiF(Calc.fMC);
			MultiFD.AddF(x, y, t);
			return t;
		}

		public static MultiF operator +(MultiF x, int y)
		{
			MultiF t = new MultiF(Calc.fMC);
			MultiFD.Add1F(x, y, t);
			return t;
		}

		public static MultiF operator -(MultiF x, MultiF y)
		{
			MultiF t = new MultiF(Calc.fMC);
			MultiFD.SubF(x, y, t);
			return t;
		}

		public static MultiF operator -(MultiF x, int y)
		{
			MultiF t = new MultiF(Calc.fMC);
			MultiFD.SetToF(x, t);
			MultiFD.RSub1F(y, t);
			return t;
		}

		public static MultiF operator -(int x, MultiF y)
		{
			MultiF t = new MultiF(Calc.fMC);
			MultiFD.SetTo1F(x, t);
			MultiFD.RSubF(y, t);
			return t;
		}

		public static MultiF operator *(MultiF x, MultiF y)
		{
			MultiF t = new MultiF(Calc.fMC);
			MultiFD.MulF(x, y, t);
			return t;
		}

		public static MultiF operator *(MultiF x, int y)
		{
			MultiF t = new MultiF(Calc.fMC);
			MultiFD.Mul1F(x, y, t);
			return t;
		}

		public static MultiF operator /(MultiF x, MultiF y)
		{
			MultiF t = new MultiF(Calc.fMC);
			MultiFD.DivF(x, y, t);
			return t;
		}

		public static MultiF operator /(MultiF x, int y)
		{
			MultiF t = new MultiF(Calc.fMC);
			MultiFD.Div1F(x, y, t);
			return t;
		}
	}

	public class MultiN : MultiF
	{
		public string Nm; // name in Common.nList

		public MultiN(int m, string name) : base(m)
		{
			Nm = name;
		}
	}
}
