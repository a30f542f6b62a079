/*
 * Signed integers of any length and the program's text output. A number is a MultiSI (or a
 * MultiF, whose C the routines here leave alone): V holds base-baseM digits, low digit first,
 * N of them in use, S true for negative, and zero is N = 1 with V[0] = 0 and S false. The R
 * routines put their result into the last argument. Output goes to a RichTextBox and/or a
 * StreamWriter; the forms without them write to outS, and screen output is copied to outL while
 * logg is on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
	public class MultiID
	{
		// Digit storage. Calc and the MultiFD constructor read these before Calc sets anything,
		// so they start at the values for 8 decimal digits per base-baseM digit.
		public static int muDMax = 8; // decimal digits per base-baseM digit
		public static int muNMax = 33554600 / muDMax; // largest number of digits
		public static int mMax; // largest size of a stored number, set by Calc
		public static int muDpG = 5; // digits per comma group, 0 for none
		public static int maxDis = 1001; // most decimal characters shown after the point
		public static int muLenD = 50; // from this many digits on, their count is shown
		public static int baseI = 10; // input base
		public static int baseO = 10; // output base
		public static int baseM = 100000000; // 10^muDMax
		public static int baseMr = 10000; // 10^(muDMax/2), the FHT works on half digits
		public static long baseML = baseM; // baseM as a long
		public static int maxDigit = baseM - 1; // baseM-1, modulus of the digit-sum check
		public static bool debug;
		public static bool diagOn;
		public static bool timeIt;
		public static bool softAbort;
		public static bool allowFHT = true;
		public static bool forceFHT;
		public static bool muAbort; // the calculation is to stop
		public static bool muErr; // an error was found
		public static bool muErrRep = true; // MuWriteErr prints its message
		public static bool muUnderflow;
		public static bool statReq; // status requests, answered and cleared by the loops
		public static bool statReq2;
		public static bool logg; // screen output is copied to outL
		public static bool abortCalc; // set by the Abort button, read by MuInterrupt
		public static int nDone;
		public static int nToGo;
		public static int nOutSI; // digits printed by the last WriteSI
		public static double time0; // TimerF counts from here; pauses move it forward
		public static RichTextBox outS; // default output box
		public static StreamWriter outL; // log file
		public static MultiSI fMB = NewSI(1);

		private static Stopwatch clock = Stopwatch.StartNew();
		private static long lastPump; // clock time of the last DoEvents, in ms
		private const int pumpMs = 50; // DoEvents at most this often

		public MultiID()
		{ // Resets the error and abort flags; outS, outL and logg are kept
			muAbort = false;
			muErr = false;
			muErrRep = true;
			muUnderflow = false;
			nDone = 0;
			nToGo = 0;
			baseI = 10; // MultiFD's constants, built next, are read in base 10
			if (fMB == null) fMB = NewSI(1);
		}

		// Storage
		#region "Storage"
		private static MultiSI NewSI(int m)
		{ // a zero with room for m digits
			MultiSI z = new MultiSI();
			z.M = m; z.N = 1; z.V = new int[m + 1];
			return z;
		}

		private static void Grow(MultiUI z, int m)
		{ // makes room for m digits in z, keeping the digits in use
			if (z.V != null && z.M >= m) return;
			int[] v = new int[m + 1];
			if (z.V != null && z.N > 0) Array.Copy(z.V, v, Math.Min(z.N, Math.Min(z.V.Length, m + 1)));
			z.V = v; z.M = m;
		}

		private static int Len(MultiUI x)
		{ // digits in use without leading zeros, at least 1
			int n = x.N;
			while (n > 1 && x.V[n - 1] == 0) n--;
			return n;
		}

		public static void ClearUI(MultiUI z)
		{ // z := 0, capacity kept
			z.N = 1;
			z.V[0] = 0;
		}

		public static bool EQ1UI(int d1, MultiUI z)
		{ // true when |z| = |d1|
			long a = Math.Abs((long)d1);
			for (int i = 0; i < z.N; i++)
			{
				if (z.V[i] != a % baseML) return false;
				a /= baseML;
			}
			return a == 0;
		}

		public static void ClearSI(MultiSI z)
		{ // z := 0, capacity kept
			ClearUI(z);
			z.S = false;
		}

		public static void DoneSI(MultiSI z)
		{ // releases the digits; z is left a zero of one digit
			z.V = new int[2];
			z.M = 1; z.N = 1; z.S = false;
		}

		public static void ReSizeSI(int m, MultiSI z)
		{ // new storage for m digits; z is left zero
			if (m < 1) m = 1;
			z.V = new int[m + 1];
			z.M = m; z.N = 1; z.S = false;
		}

		public static bool ZTestSI(MultiSI z)
		{ // true when every digit in use is 0
			for (int i = 0; i < z.N; i++) if (z.V[i] != 0) return false;
			return true;
		}

		public static void NormSI(MultiSI z)
		{ // drops leading zero digits; zero gets S false
			if (z.N < 1) { z.N = 1; z.V[0] = 0; }
			z.N = Len(z);
			if (z.N == 1 && z.V[0] == 0) z.S = false;
		}

		public static void SetToSI(MultiSI x, MultiSI z)
		{ // z := x
			if (object.ReferenceEquals(x, z)) return;
			if (z.V == null || z.M < x.N) { z.V = new int[x.N + 1]; z.M = x.N; }
			Array.Copy(x.V, z.V, x.N);
			z.N = x.N; z.S = x.S;
		}

		public static void SetToSIS(MultiSI x, MultiSI z)
		{ // z := x with all of x's digits; z grows if it is too small
			SetToSI(x, z);
		}

		private static void SetDigits(long a, bool neg, MultiSI z)
		{ // z := a with sign neg, a >= 0
			int n = 0;
			long t = a;
			do { n++; t /= baseML; } while (t > 0);
			if (z.V == null || z.M < n) { z.V = new int[n + 1]; z.M = n; }
			for (int i = 0; i < n; i++)
			{
				z.V[i] = (int)(a % baseML);
				a /= baseML;
			}
			z.N = n;
			z.S = neg;
			NormSI(z);
		}

		public static void SetTo1SI(int d1, MultiSI z)
		{ // z := d1
			SetDigits(Math.Abs((long)d1), d1 < 0, z);
		}

		public static void SetToDeSI(decimal de, MultiSI z)
		{ // z := integer part of de
			bool neg = de < 0;
			decimal a = decimal.Truncate(Math.Abs(de));
			int n = 0;
			int[] v = new int[8];
			do
			{
				decimal q = decimal.Truncate(a / baseM);
				v[n++] = (int)(a - q * baseM);
				a = q;
			} while (a > 0);
			if (z.V == null || z.M < n) { z.V = new int[n + 1]; z.M = n; }
			Array.Copy(v, z.V, n);
			z.N = n;
			z.S = neg;
			NormSI(z);
		}

		public static void SetToDbSI(double db, MultiSI z)
		{ // z := integer part of db
			if (double.IsNaN(db) || double.IsInfinity(db))
			{
				ClearSI(z);
				MuWriteErr("Double to integer overflow, continuing...");
				return;
			}
			bool neg = db < 0;
			double a = Math.Floor(Math.Abs(db));
			int n = 0;
			int[] v = new int[40];
			do
			{
				double r = a % baseM;
				v[n++] = (int)r;
				a = Math.Floor((a - r) / baseM);
			} while (a > 0 && n < v.Length);
			if (z.V == null || z.M < n) { z.V = new int[n + 1]; z.M = n; }
			Array.Copy(v, z.V, n);
			z.N = n;
			z.S = neg;
			NormSI(z);
		}

		public static void Get1SI(out int d1, MultiSI z)
		{ // d1 := z; out of the int range gives the nearest limit and an error
			long a = 0;
			int n = Len(z);
			for (int i = n - 1; i >= 0; i--)
			{
				a = a * baseML + z.V[i];
				if (a > 1L + int.MaxValue) break;
			}
			if (z.S) a = -a;
			if (a > int.MaxValue || a < int.MinValue)
			{
				d1 = (a > 0) ? int.MaxValue : int.MinValue;
				MuWriteErr("Get1 overflow, continuing...");
				return;
			}
			d1 = (int)a;
		}

		public static void GetDeSI(out decimal de, MultiSI z)
		{ // de := z; beyond the decimal range gives the nearest limit
			de = 0;
			try
			{
				for (int i = Len(z) - 1; i >= 0; i--) de = de * baseM + z.V[i];
			}
			catch (OverflowException)
			{
				de = decimal.MaxValue;
			}
			if (z.S) de = -de;
		}

		public static void GetDbSI(out double db, MultiSI z)
		{ // db := z
			db = 0;
			for (int i = Len(z) - 1; i >= 0; i--) db = db * baseM + z.V[i];
			if (z.S) db = -db;
		}

		public static void GetDbInSI(out double db, double low, double high, MultiSI z)
		{ // db := z, kept from low to high; five digits or more give low or high at once
			if (Len(z) >= 5)
			{
				if (z.S) db = low; else db = high;
				return;
			}
			GetDbSI(out db, z);
			if (db < low) db = low;
			if (db > high) db = high;
		}

		public static bool EQ1SI(int d1, MultiSI z)
		{ // true when z = d1
			if (ZTestSI(z)) return d1 == 0;
			return (z.S == (d1 < 0)) && EQ1UI(d1, z);
		}
		#endregion

		// Text input
		#region "Input"
		public static void ValueSI(string st, out int i, MultiSI z)
		{ // z := the signed integer in base baseI at the start of st, i := characters used
			// Digits above 9 are letters of either case; commas after the first digit are group
			// separators and count in i. Any other character ends the number.
			int j = 0, v, nd = 0;
			bool neg = false;
			int[] dg = new int[st.Length];
			if (st.Length > 0 && (st[0] == '+' || st[0] == '-'))
			{
				neg = (st[0] == '-');
				j = 1;
			}
			for (; j < st.Length; j++)
			{
				char ch = char.ToUpper(st[j]);
				if (ch >= '0' && ch <= '9') v = ch - '0';
				else if (ch >= 'A' && ch <= 'Z') v = ch - 'A' + 10;
				else if (ch == ',' && nd > 0) continue;
				else break;
				if (v >= baseI) break;
				dg[nd++] = v;
			}
			i = j;
			if (baseI == 10) SetDecimal(dg, nd, z);
			else SetBase(dg, nd, baseI, z);
			z.S = neg;
			NormSI(z);
		}

		public static void ValueSI10(string st, MultiSI z)
		{ // z := the decimal digits at the start of st
			int nd = 0;
			int[] dg = new int[st.Length];
			while (nd < st.Length && st[nd] >= '0' && st[nd] <= '9')
			{
				dg[nd] = st[nd] - '0';
				nd++;
			}
			SetDecimal(dg, nd, z);
			z.S = false;
			NormSI(z);
		}

		private static void SetDecimal(int[] dg, int nd, MultiSI z)
		{ // z := the decimal digits dg[0..nd-1], highest first, muDMax to each base-baseM digit
			int n = (nd + muDMax - 1) / muDMax;
			if (n < 1) n = 1;
			if (z.V == null || z.M < n) { z.V = new int[n + 1]; z.M = n; }
			z.V[0] = 0;
			for (int k = 0; k * muDMax < nd; k++)
			{
				int hi = nd - k * muDMax;
				int lo = Math.Max(0, hi - muDMax);
				int val = 0;
				for (int t = lo; t < hi; t++) val = val * 10 + dg[t];
				z.V[k] = val;
			}
			z.N = n;
		}

		private static void SetBase(int[] dg, int nd, int b, MultiSI z)
		{ // z := the digits dg[0..nd-1] of base b, highest first
			int n = (int)(nd * Math.Log(b) / Math.Log(baseM)) + 2;
			if (z.V == null || z.M < n) { z.V = new int[n + 1]; z.M = n; }
			z.N = 1; z.V[0] = 0;
			// Digits are gathered into a chunk c of value below pw <= int.MaxValue, and each
			// chunk is taken in with z := z*pw + c.
			long pw = 1, c = 0;
			for (int k = 0; k < nd; k++)
			{
				c = c * b + dg[k];
				pw *= b;
				if (pw > int.MaxValue / b || k == nd - 1)
				{
					long carry = c;
					for (int t = 0; t < z.N; t++)
					{
						long p = z.V[t] * pw + carry;
						carry = p / baseML;
						z.V[t] = (int)(p - carry * baseML);
					}
					while (carry > 0)
					{
						Grow(z, z.N + 1);
						z.V[z.N++] = (int)(carry % baseML);
						carry /= baseML;
					}
					pw = 1; c = 0;
				}
			}
		}

		public static string MaxDig(int b)
		{ // the highest digit character of base b
			if (b <= 10) return ((char)('0' + b - 1)).ToString();
			return ((char)('A' + b - 11)).ToString();
		}

		public static void Delete(ref string st, int start, int count)
		{ // removes count characters from start, as far as st reaches
			if (start < 0 || start >= st.Length || count <= 0) return;
			if (count > st.Length - start) count = st.Length - start;
			st = st.Remove(start, count);
		}
		#endregion

		// Arithmetic
		#region "Arithmetic"
		private static int CmpMag(MultiUI x, MultiUI z)
		{ // sign of |z| - |x|
			int nx = Len(x), nz = Len(z);
			if (nz != nx) return (nz > nx) ? 1 : -1;
			for (int i = nz - 1; i >= 0; i--)
			{
				if (z.V[i] != x.V[i]) return (z.V[i] > x.V[i]) ? 1 : -1;
			}
			return 0;
		}

		public static void RAddSI(MultiSI x, MultiSI z)
		{ // z := z + x, signed; the sign of z may change
			int nx = Len(x), nz = Len(z), i;
			long t, c = 0;
			if (x.S == z.S)
			{
				// Same signs: magnitudes add and the sign stays.
				int n = Math.Max(nx, nz);
				z.N = nz;
				Grow(z, n);
				for (i = nz; i < n; i++) z.V[i] = 0;
				for (i = 0; i < n; i++)
				{
					t = z.V[i] + c;
					if (i < nx) t += x.V[i];
					if (t >= baseM) { t -= baseM; c = 1; } else c = 0;
					z.V[i] = (int)t;
				}
				z.N = n;
				if (c > 0)
				{
					Grow(z, n + 1);
					z.V[n] = 1;
					z.N = n + 1;
				}
			}
			else if (CmpMag(x, z) >= 0)
			{
				// |z| >= |x|: z keeps its sign and loses |x|.
				for (i = 0; i < nz; i++)
				{
					t = z.V[i] - c;
					if (i < nx) t -= x.V[i];
					if (t < 0) { t += baseM; c = 1; } else c = 0;
					z.V[i] = (int)t;
				}
				z.N = nz;
			}
			else
			{
				// |z| < |x|: the result is |x| - |z| with x's sign.
				z.N = nz;
				Grow(z, nx);
				for (i = nz; i < nx; i++) z.V[i] = 0;
				for (i = 0; i < nx; i++)
				{
					t = x.V[i] - z.V[i] - c;
					if (t < 0) { t += baseM; c = 1; } else c = 0;
					z.V[i] = (int)t;
				}
				z.N = nx;
				z.S = x.S;
			}
			NormSI(z);
		}

		public static void RMul1SI(int d1, MultiSI z)
		{ // z := z * d1
			Mul1SI(z, d1, z);
		}

		public static void Mul1SI(MultiSI x, int d1, MultiSI z)
		{ // z := x * d1; z grows if the product needs more digits
			long m = Math.Abs((long)d1), carry = 0, p;
			int n = Len(x), i;
			bool s = x.S ^ (d1 < 0);
			if (z.V == null || z.M < n) { z.N = 0; Grow(z, n); }
			for (i = 0; i < n; i++)
			{
				p = x.V[i] * m + carry;
				carry = p / baseML;
				z.V[i] = (int)(p - carry * baseML);
			}
			z.N = n;
			while (carry > 0)
			{
				Grow(z, z.N + 1);
				z.V[z.N++] = (int)(carry % baseML);
				carry /= baseML;
			}
			z.S = s;
			NormSI(z);
		}

		private static void DivMag(int[] u, int m, int[] v, int n, out int[] q, out int[] r)
		{ // q := u div v, r := u mod v, for magnitudes of m and n digits with v[n-1] > 0
			long B = baseML, p, t, c, qh, rh;
			int i, j;
			if (m < n)
			{
				q = new int[1];
				r = new int[n];
				Array.Copy(u, r, m);
				return;
			}
			q = new int[m - n + 1];
			if (n == 1)
			{
				// Short division by one digit.
				long d = v[0], rem = 0;
				for (i = m - 1; i >= 0; i--)
				{
					t = rem * B + u[i];
					q[i] = (int)(t / d);
					rem = t - q[i] * d;
				}
				r = new int[] { (int)rem };
				return;
			}
			// Long division (Knuth's algorithm D). Both numbers are first multiplied by f, so
			// that the top digit of the divisor is at least B/2 and each estimated quotient
			// digit is at most 2 too large.
			int f = (int)(B / (v[n - 1] + 1L));
			int[] un = new int[m + 1];
			int[] vn = new int[n];
			c = 0;
			for (i = 0; i < m; i++)
			{
				p = (long)u[i] * f + c;
				c = p / B;
				un[i] = (int)(p - c * B);
			}
			un[m] = (int)c;
			c = 0;
			for (i = 0; i < n; i++)
			{
				p = (long)v[i] * f + c;
				c = p / B;
				vn[i] = (int)(p - c * B);
			}
			for (j = m - n; j >= 0; j--)
			{
				// Estimate the quotient digit from the top two digits, and correct it with the
				// next divisor digit.
				t = un[j + n] * B + un[j + n - 1];
				qh = t / vn[n - 1];
				rh = t - qh * vn[n - 1];
				while (qh >= B || qh * vn[n - 2] > rh * B + un[j + n - 2])
				{
					qh--;
					rh += vn[n - 1];
					if (rh >= B) break;
				}
				// Subtract qh times the divisor from the current part of un.
				long borrow = 0;
				c = 0;
				for (i = 0; i < n; i++)
				{
					p = qh * vn[i] + c;
					c = p / B;
					t = un[i + j] - (p - c * B) - borrow;
					if (t < 0) { t += B; borrow = 1; } else borrow = 0;
					un[i + j] = (int)t;
				}
				t = un[j + n] - c - borrow;
				if (t < 0)
				{
					// qh was one too large: add the divisor back.
					qh--;
					c = 0;
					for (i = 0; i < n; i++)
					{
						p = un[i + j] + vn[i] + c;
						if (p >= B) { p -= B; c = 1; } else c = 0;
						un[i + j] = (int)p;
					}
					t += c;
				}
				un[j + n] = (int)t;
				q[j] = (int)qh;
				MuInterrupt();
				if (muAbort) { q = new int[1]; r = new int[n]; return; } // an abort gives zero at once
			}
			// The remainder is what is left in un, divided by f again.
			r = new int[n];
			long re = 0;
			for (i = n - 1; i >= 0; i--)
			{
				t = re * B + un[i];
				r[i] = (int)(t / f);
				re = t - r[i] * (long)f;
			}
		}

		private static void PutMag(int[] a, bool s, MultiSI z)
		{ // z := a with sign s
			int n = a.Length;
			if (z.V == null || z.M < n) { z.V = new int[n + 1]; z.M = n; }
			Array.Copy(a, z.V, n);
			z.N = n;
			z.S = s;
			NormSI(z);
		}

		private static bool DivZero(MultiSI d)
		{ // true, with an error written, when d = 0
			if (!ZTestSI(d)) return false;
			MuWriteErr("Division by zero, continuing...");
			return true;
		}

		public static void RDivSI(MultiSI d, MultiSI z)
		{ // z := z / d, truncated; d = 0 gives zero and an error
			int[] q, r;
			if (DivZero(d)) { ClearSI(z); return; }
			DivMag(z.V, Len(z), d.V, Len(d), out q, out r);
			PutMag(q, z.S ^ d.S, z);
		}

		public static void RDivQRSI(MultiSI d, MultiSI r, MultiSI z)
		{ // z := z / d truncated, r := the remainder, with the sign of z
			int[] q, rr;
			if (DivZero(d)) { SetToSI(z, r); ClearSI(z); return; }
			DivMag(z.V, Len(z), d.V, Len(d), out q, out rr);
			PutMag(rr, z.S, r);
			PutMag(q, z.S ^ d.S, z);
		}

		public static void RModSI(MultiSI d, MultiSI z)
		{ // z := z mod d, with the sign of z; d = 0 leaves z and writes an error
			int[] q, r;
			if (DivZero(d)) return;
			DivMag(z.V, Len(z), d.V, Len(d), out q, out r);
			PutMag(r, z.S, z);
		}

		public static void RGCDSI(MultiSI x, MultiSI z)
		{ // z := gcd(x, z) >= 0
			MultiSI a = NewSI(1), b = NewSI(1), t;
			SetToSI(z, a); a.S = false;
			SetToSI(x, b); b.S = false;
			NormSI(a); NormSI(b);
			while (!ZTestSI(b))
			{
				RModSI(b, a);
				t = a; a = b; b = t;
				MuInterrupt();
				if (muAbort) break;
			}
			SetToSI(a, z);
		}

		public static void RLCMSI(MultiSI x, MultiSI z)
		{ // z := lcm(x, z) >= 0; z grows as needed
			MultiSI g = NewSI(1);
			int[] q, r;
			SetToSI(z, g);
			RGCDSI(x, g);
			if (ZTestSI(g)) { ClearSI(z); return; }
			// lcm = |z| / gcd * |x|
			DivMag(z.V, Len(z), g.V, Len(g), out q, out r);
			int nq = q.Length, nx = Len(x), i, j;
			int[] p = new int[nq + nx];
			for (i = 0; i < nx; i++)
			{
				long c = 0, s;
				for (j = 0; j < nq; j++)
				{
					s = (long)x.V[i] * q[j] + p[i + j] + c;
					c = s / baseML;
					p[i + j] = (int)(s - c * baseML);
				}
				p[i + nq] = (int)c;
			}
			PutMag(p, false, z);
		}

		public static void RSqRtSI(MultiSI z)
		{ // z := floor(sqrt(|z|))
			int n = Len(z);
			z.S = false;
			if (n == 1 && z.V[0] == 0) { NormSI(z); return; }
			// The first guess (s+1)·baseM^k lies above the root: s is the root of the top one or
			// two digits and k counts the digit pairs below them. Newton's steps
			// x := (x + z/x)/2 then fall to the root and stop when they no longer decrease.
			int k = (n - 1) / 2;
			long hi = z.V[n - 1];
			if ((n & 1) == 0) hi = hi * baseML + z.V[n - 2];
			long s = (long)Math.Sqrt(hi);
			while (s * s > hi) s--;
			while ((s + 1) * (s + 1) <= hi) s++;
			MultiSI x = NewSI(k + 2), y = NewSI(n + 1), two = NewSI(1);
			SetDigits(s + 1, false, x);
			Grow(x, x.N + k);
			for (int i = x.N - 1; i >= 0; i--) x.V[i + k] = x.V[i];
			for (int i = 0; i < k; i++) x.V[i] = 0;
			x.N += k;
			two.V[0] = 2;
			while (true)
			{
				SetToSI(z, y);
				RDivSI(x, y);
				RAddSI(x, y);
				RDivSI(two, y);
				if (CmpMag(x, y) >= 0) break;
				SetToSI(y, x);
			}
			SetToSI(x, z);
		}
		#endregion

		// Time, interrupts and errors
		#region "Control"
		public static double TimerF()
		{ // seconds, with time0 taken off
			return clock.Elapsed.TotalSeconds - time0;
		}

		public static void MuInterrupt()
		{ // keeps the window alive and turns an abort request into muAbort
			long t = clock.ElapsedMilliseconds;
			if (t - lastPump >= pumpMs)
			{
				lastPump = t;
				Application.DoEvents();
			}
			if (abortCalc)
			{
				muAbort = true;
				abortCalc = false;
			}
		}

		public static void MuWriteErr(string st)
		{ // sets muErr; the message is printed while muErrRep is on
			muErr = true;
			if (muErrRep) WriteLn(st);
		}

		public static void Diag(string st)
		{
			if (diagOn) WriteLn(st);
		}

		public static void ADiag(string st)
		{
			if (diagOn) WriteLn(st);
		}
		#endregion

		// Text output
		#region "Output"
		private static void Put(RichTextBox outB, StreamWriter outF, string st, int nl)
		{ // writes st and nl line ends; screen output goes to the log as well
			if (outB != null)
			{
				string s = (nl > 0) ? st + new string('\n', nl) : st;
				if (s != "") outB.AppendText(s);
			}
			if (outF != null) PutF(outF, st, nl);
			if (outF == null && object.ReferenceEquals(outB, outS) && logg && outL != null) PutF(outL, st, nl);
		}

		private static void PutF(StreamWriter outF, string st, int nl)
		{
			if (nl == 0) { outF.Write(st); return; }
			outF.WriteLine(st);
			for (int i = 1; i < nl; i++) outF.WriteLine();
		}

		public static void Write(string st)
		{
			Put(outS, null, st, 0);
		}

		public static void Write(RichTextBox outB, StreamWriter outF, string st)
		{
			Put(outB, outF, st, 0);
		}

		public static void WriteLn()
		{
			Put(outS, null, "", 1);
		}

		public static void WriteLn(string st)
		{
			Put(outS, null, st, 1);
		}

		public static void WriteLn(RichTextBox outB, StreamWriter outF)
		{
			Put(outB, outF, "", 1);
		}

		public static void WriteLn(RichTextBox outB, StreamWriter outF, string st)
		{
			Put(outB, outF, st, 1);
		}

		public static void WriteLn2(string st)
		{ // the text, then a blank line
			Put(outS, null, st, 2);
		}

		public static void WriteLn2(RichTextBox outB, StreamWriter outF)
		{
			Put(outB, outF, "", 2);
		}

		public static void WriteLn2(RichTextBox outB, StreamWriter outF, string st)
		{
			Put(outB, outF, st, 2);
		}

		public static void WriteT(string st, ref int tot)
		{
			WriteT(outS, null, st, ref tot, 0);
		}

		public static void WriteT(RichTextBox outB, StreamWriter outF, string st, ref int tot, int width)
		{ // tot counts the characters on the line; a piece that does not fit in width starts a
			// new line, and width 0 never wraps
			if (width > 0 && tot > 0 && tot + st.Length > width)
			{
				Put(outB, outF, "", 1);
				tot = 0;
			}
			Put(outB, outF, st, 0);
			tot += st.Length;
		}

		public static void WriteTLn(string st)
		{
			Put(outS, null, st, 1);
		}

		public static void WriteTLn(string st, ref int tot)
		{
			WriteTLn(outS, null, st, ref tot);
		}

		public static void WriteTLn(RichTextBox outB, StreamWriter outF, string st, ref int tot)
		{
			WriteT(outB, outF, st, ref tot, 0);
			Put(outB, outF, "", 1);
			tot = 0;
		}

		public static void WriteTLn2(string st)
		{
			Put(outS, null, st, 2);
		}

		public static void WriteTLn2(RichTextBox outB, StreamWriter outF, string st, ref int tot, int width)
		{
			WriteT(outB, outF, st, ref tot, width);
			Put(outB, outF, "", 2);
			tot = 0;
		}

		public static void WriteDLn(string st)
		{ // after a blank line
			Common.DoubleSpace();
			WriteLn(st);
		}

		public static void WriteTDLn(string st)
		{
			WriteLn(st);
		}

		public static void WriteSLn(string st)
		{ // at the start of a line
			Common.SingleSpace();
			WriteLn(st);
		}

		public static void WriteSI(RichTextBox outB, StreamWriter outF, MultiSI x, ref int tot, int width, bool flag)
		{ // writes x in base baseO with commas every muDpG digits from the right; nOutSI := the
			// number of digits; flag ends the line
			string st = DigitsOf(x, baseO);
			nOutSI = st.Length;
			int L = st.Length;
			if (L > muDpG && muDpG != 0)
			{
				int j = L + 1, n = (L - 1) / muDpG;
				for (int m = 1; m <= n; m++)
				{
					j -= muDpG;
					st = st.Substring(0, j - 1) + "," + st.Substring(j - 1);
				}
			}
			if (x.S && !ZTestSI(x)) st = "-" + st;
			if (flag) WriteTLn(outB, outF, st, ref tot);
			else WriteT(outB, outF, st, ref tot, width);
		}

		private static string DigitsOf(MultiSI x, int b)
		{ // the digits of |x| in base b, highest first
			int n = Len(x), i;
			if (b == 10)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder(x.V[n - 1].ToString());
				for (i = n - 2; i >= 0; i--) sb.Append((baseM + x.V[i]).ToString().Substring(1));
				return sb.ToString();
			}
			// Chunks of k digits (pw = b^k <= baseM) are split off from the low end by repeated
			// short division.
			int k = 0;
			long pw = 1;
			while (pw * b <= baseML) { pw *= b; k++; }
			int[] w = new int[n];
			Array.Copy(x.V, w, n);
			char[] buf = new char[n * (int)Math.Ceiling(muDMax / Math.Log10(b) + 1) + k + 1];
			int pos = buf.Length;
			while (true)
			{
				long rem = 0, t;
				for (i = n - 1; i >= 0; i--)
				{
					t = rem * baseML + w[i];
					w[i] = (int)(t / pw);
					rem = t - w[i] * pw;
				}
				while (n > 1 && w[n - 1] == 0) n--;
				bool last = (n == 1 && w[0] == 0);
				for (i = 0; i < k && (!last || rem > 0 || i == 0); i++)
				{
					int dg = (int)(rem % b);
					rem /= b;
					buf[--pos] = (char)(dg < 10 ? '0' + dg : 'A' + dg - 10);
				}
				if (last) break;
			}
			return new string(buf, pos, buf.Length - pos);
		}
		#endregion
	}
}
