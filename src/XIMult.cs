/*
 * Multiplies large numbers held as digit arrays (V, length N, capacity M) by Fast Hartley
 * Transform convolution. FHTnLdn picks the power-of-two transform size. XIMul sends identical
 * operands to XISquare, which uses one array instead of two. Digits are copied into doubles, or
 * split in two when muDMax is 8, then convolved, rounded and carried, and packed back into z. The
 * sum of digits modulo maxDigit and the rounding error are checked, and a warning is written if
 * either check fails.
 */
using System;

namespace MyNamespace
{
	public class XIMult
	{
		public XIMult()
		{
		}

		/// <summary>
		/// t is twice the longer length and n the next power of two: xN=5, yN=3 gives t=10, ldn=4,
		/// n=16. If Log rounds an exact power up, n reaches 2t and is halved, so t=8 still gives
		/// n=8.
		/// </summary>
		public static void FHTnLdn(int xN, int yN, out int n, out int ldn)
		{
			int t = 2 * Math.Max(xN, yN);
			ldn = (int)Math.Ceiling(Math.Log(t, 2.0));
			n = 1 << ldn;
			if(n >= t + t)
			   {
				ldn--;
				n = 1 << ldn;
			   }
		}

		/// <summary>
		/// Each addition is reduced at once, keeping the running sum below maxDigit.
		/// </summary>
		public static int SumOfDigits(MultiUI x)
		{
			int i;
			int sum = 0;
			for(i = 0; i < x.N; i++)
			    {
				sum += x.V[i];
				if(sum >= MultiID.maxDigit) sum -= MultiID.maxDigit;
			   }
			return sum;
		}

		public static void XIMul(MultiUI x, MultiUI y, MultiUI z)
	   	{
			// Same object on both sides means squaring, which saves one array and one transform.
			if(Object.ReferenceEquals(x, y))
			   {
				XISquare(x, z);
				return;
			   }

	    	MultiID.TimerF();
			int xN = x.N;
			int yN = y.N;
			int n, ldn;
			if(MultiID.muDMax != 8)
			   {
			    FHTnLdn(      xN,       yN, out n, out ldn);
			   }
			else
			   {
			    FHTnLdn(2 * xN, 2 * yN, out n, out ldn);
			   }
			// Above this size z is cleared and muErr set instead of multiplying.
			if(n > 8388608)
			   {
			    MultiID.WriteLn("Numbers too large for FHT multiply, n = " + n + " > 8,388,608");
				MultiID.muErr = true;
			    MultiID.ClearUI(z);
				return;
			   }
	    	double[] vect, vecty;
			try
			   {
				vect  = new double[n];
				vecty = new double[n];
			   }
			catch(Exception e)
			   {
				string st = e.Message + ", n = " + n + ", z set to zero";
				Common.ReportError("XIMul", st);
				MultiID.muErr = true;
				z.N = 1; z.M = 1;
				z.V = new int[2];
				return;
			   }

			int sumx = SumOfDigits(x);
			int sumy = SumOfDigits(y);
			// BigMul forms the product as a long, so two residues cannot overflow before the
			// modulo.
			int prod = (int)(Math.BigMul(sumx, sumy) % MultiID.maxDigit);
			int i;
			int i0, i1;
			int div;
			double maxError;
			if(MultiID.muDMax != 8)
			   {
				for(i = 0; i < xN; i++) vect[i] = x.V[i];
				for(i = 0; i < yN; i++) vecty[i] = y.V[i];
			   }
			else
			   {
				// Each digit splits into its remainder by baseMr at the even slot and the quotient
				// at the odd slot, doubling the length; this is why FHTnLdn received 2*xN.
				for(i = 0; i < xN; i++)
				   {
					div    = Math.DivRem(x.V[i], MultiID.baseMr, out i0);
					vect[i+i] = i0; vect[i+i+1] = div;
				   }
				for(i = 0; i < yN; i++)
				   {
					div    = Math.DivRem(y.V[i], MultiID.baseMr, out i0);
					vecty[i+i] = i0; vecty[i+i+1] = div;
				   }
			   }
			// The product ends up in vecty, which is what the round, carry and copy-out steps
			// read.
			FHTMult.FHTConvolution0(vect, vecty, ldn);
			if(MultiID.muAbort) 
			   {
				MultiID.ClearUI(z);
				return;
				}
			FHTMult.ConvolutionRound(vecty, ldn, out maxError);
			FHTMult.ConvolutionCarry(vecty, ldn);
			// A product has at most xN+yN digits; this is clamped to z's capacity M.
			div = xN + yN;
			if(div > z.M)
			   {
				div = z.M;
				MultiID.WriteLn("FHT overflow, should not happen but it did!!!!!!!!!!!!");
			   }
			if(MultiID.muDMax != 8)
			   {
				// Only one leading zero can occur, so a single decrement normalizes N.
				if(vecty[div - 1] == 0) div--;
				for(i = 0; i < div; i++) z.V[i] = (int)vecty[i];
				z.N = div;
			   }
			else
			   {
				i = 0; i1 = 0;
				while(i < div)
				    {
					// Pairs are recombined as high*baseMr+low, undoing the split.
					z.V[i] = (int)vecty[i1 + 1] * MultiID.baseMr + (int)vecty[i1];
					i++; i1 += 2;
				   }
				if(z.V[div - 1] == 0) div--;
				z.N = div;
			   }
			int sumz = SumOfDigits(z);
			if(sumz != prod)
			    {
				MultiID.WriteLn("FHT Sum-of-Digits failed, error in FHT multiply!!!!!!!!!!!!");
			   }
			// Rounding errors near 0.5 mean a coefficient could have rounded to the wrong integer.
			if(Math.Abs(maxError) > 0.45)
			    {
				MultiID.WriteLn("FHT Max Error = " + maxError + ", probable error in FHT multiply!!!!!!!!!!!!");
			   }
		}

		/// <summary>
		/// Same path as XIMul with one array: the convolution squares vect in place, and the check
		/// residue is the square of x's.
		/// </summary>
		public static void XISquare(MultiUI x, MultiUI z)
	   	{
	    	MultiID.TimerF();
			int xN = x.N;
			int n, ldn;
			if(MultiID.muDMax != 8)
			   {
			    FHTnLdn( xN, xN, out n, out ldn);
			   }
			else
			   {
			    FHTnLdn(2 * xN, 2 * xN, out n, out ldn);
			   }
			if(n > 8388608)
			   {
			    MultiID.WriteLn("Numbers too large for FHT multiply, n = " + n + " > 8,388,608");
				MultiID.muErr = true;
			    MultiID.ClearUI(z);
				return;
			   }
	    	double[] vect;
			try
			   {
				vect  = new double[n];
			   }
			catch(Exception e)
			   {
				string st = e.Message + ", n = " + n + ", z set to zero";
				Common.ReportError("XIMul", st);
				MultiID.muErr = true;
				z.N = 1; z.M = 1;
				z.V = new int[2];
				return;
			   }

			int sum = SumOfDigits(x);
			int prod = (int)(Math.BigMul(sum, sum) % MultiID.maxDigit);
			int i, i0, i1, div;
			double maxError;
			if(MultiID.muDMax != 8)
			   {
				for(i = 0; i < xN; i++) vect[i] = x.V[i];
			   }
			else
			   {
				for(i = 0; i < xN; i++)
				   {
					div    = Math.DivRem(x.V[i], MultiID.baseMr, out i0);
					vect[i+i] = i0; vect[i+i+1] = div;
				   }
			   }
			FHTMult.FHTConvolution0(vect, ldn);
			if(MultiID.muAbort) 
			   {
				MultiID.ClearUI(z);
				return;
			   }
			FHTMult.ConvolutionRound(vect, ldn, out maxError);
			FHTMult.ConvolutionCarry(vect, ldn);

			div = xN + xN;
			if(div > z.M)
			   {
				div = z.M;
				MultiID.WriteLn("FHT overflow, should not happen but it did!!!!!!!!!!!!");
			   }
			if(MultiID.muDMax != 8)
			   {
				if(vect[div - 1] == 0) div--;
				for(i = 0; i < div; i++) z.V[i] = (int)vect[i];
				z.N = div;
			   }
			else
			   {
				i = 0; i1 = 0;
				while(i < div)
				    {
					z.V[i] = (int)vect[i1 + 1] * MultiID.baseMr + (int)vect[i1];
					i++; i1 += 2;
				   }
				if(z.V[div - 1] == 0) div--;
				z.N = div;
			   }
			int sumz = SumOfDigits(z);
			if(sumz != prod)
			    {
				MultiID.WriteLn("FHT Sum-of-Digits failed, error in FHT multiply!!!!!!!!!!!!");
			   }
			if(Math.Abs(maxError) > 0.45)
			    {
				MultiID.WriteLn("FHT Max Error = " + maxError + ", probable error in FHT multiply!!!!!!!!!!!!");
			   }
		}
	}
}
