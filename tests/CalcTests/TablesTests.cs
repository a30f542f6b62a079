using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Xunit;

namespace MyNamespace.Tests
{
	// Bernoulli and Euler tables, the functions that use them, Learn (X, B, K) and Pri.
	// Expected values are exact ones from python3 (fractions, sympy, mpmath).
	public class TablesTests
	{
		const string Pi = "3.1415926535897932384626433832795028841971693993751058209749445923078164062862089986280348253421170679821480865";
		const string Gamma = "0.57721566490153286060651209008240243104215933593992359880576723488486772677766467093694706329174674951463144725";
		const string Zeta2 = "1.644934066848226436472415166646025189218949901206798437735558229370007470403200873833628900619758705304004319";
		const string Catalan = "0.91596559417721901505460351493238411077414937428167213426649811962176301977625476947935651292611510624857442262";

		// The value of the last "name = value" in the output, without blanks, grouping commas and line breaks.
		static string Val(string o)
		{
			int i = o.LastIndexOf("= ", StringComparison.Ordinal);
			Assert.True(i >= 0, "no value in: " + o);
			var sb = new StringBuilder();
			foreach (char c0 in o.Substring(i + 2))
			{
				char c = char.ToUpperInvariant(c0);
				if (c == ' ' || c == ',' || c == '\r' || c == '\n') continue;
				if ("0123456789.-+E".IndexOf(c) < 0) break;
				sb.Append(c);
			}
			return sb.ToString();
		}

		// A number written either way as sign, digits without outer zeros, "e", exponent: 0.digits * 10^exponent.
		static string Norm(string v)
		{
			bool neg = v.StartsWith("-");
			v = v.TrimStart('-', '+');
			long e = 0;
			int k = v.IndexOf('E');
			if (k >= 0) { e = long.Parse(v.Substring(k + 1), CultureInfo.InvariantCulture); v = v.Substring(0, k); }
			int p = v.IndexOf('.');
			if (p < 0) p = v.Length;
			string d = v.Replace(".", "");
			int lead = d.Length - d.TrimStart('0').Length;
			d = d.Trim('0');
			if (d == "") return "0";
			return (neg ? "-" : "") + d + "e" + (p + e - lead);
		}

		static void Exact(string expected, string output)
		{
			Assert.Equal(Norm(expected), Norm(Val(output)));
		}

		// The first n digits, the sign and the exponent agree.
		static void Near(string expected, string output, int n)
		{
			string a = Norm(expected), b = Norm(Val(output));
			Assert.Equal(a.Substring(a.IndexOf('e')), b.Substring(b.IndexOf('e')));
			Assert.True(b.StartsWith(a.Substring(0, n + (a[0] == '-' ? 1 : 0)), StringComparison.Ordinal), "expected " + a + ", got " + b);
		}

		[Fact]
		public void BernoulliNumbers()
		{
			using (var s = new Session())
			{
				Near("-0.253113553113553113553113553113553113553113553", s.Run("Bern(12)"), 45);
				Exact("-691", s.Run("BernN(12)"));
				Exact("2730", s.Run("BernD(12)"));
				Exact("-0.5", s.Run("Bern(1)"));
				Exact("0", s.Run("Bern(3)"));
				Near("-2.8969688705506117235257389070345881042998072949938E4139", s.Run("Bern(2000)"), 40);
			}
		}

		[Fact]
		public void EulerNumbers()
		{
			using (var s = new Session())
			{
				Exact("-50521", s.Run("Euler(10)"));
				Exact("-50521", s.Run("EulerN(10)"));
			}
		}

		[Fact]
		public void TablesFillShowAndClear()
		{
			using (var s = new Session())
			{
				s.Run("GenBern(200)");
				Exact("200", s.Run("BernM"));
				Exact("1366530", s.Run("BernD(200)"));
				s.Run("GenEuler(200)");
				Exact("200", s.Run("EulerM"));
				Near("5.99547163501087372474968414188065044926728618369425E335", s.Run("EulerN(200)"), 40);

				s.Run("ClearBern");
				Exact("-2", s.Run("BernM"));
				Assert.Null(Common.bernN);
				s.Run("ClearEuler");
				Exact("-2", s.Run("EulerM"));
				Assert.Null(Common.euler);

				Exact("-691", s.Run("BernN(12)")); // refilled on demand
				Exact("12", s.Run("BernM"));
				Exact("-50521", s.Run("EulerN(10)"));
				Exact("10", s.Run("EulerM"));
			}
		}

		[Fact]
		public void FunctionsUsingTheTables()
		{
			using (var s = new Session())
			{
				foreach (int digits in new[] { 0, 100 })
				{
					int n = digits == 0 ? 45 : 95;
					if (digits != 0) s.Run(digits + " M");
					Near(Pi, s.Run("Gam(0.5)^2"), n);
					Near("-" + Gamma, s.Run("Psi(1)"), n);
					Near(Gamma, s.Run("EulerC"), n);
					Near(Zeta2, s.Run("Zeta(2)"), n);
					Near(Zeta2, s.Run("Pi^2/6"), n);
					Near(Catalan, s.Run("Beta(2)"), n);
					Near(Catalan, s.Run("Cat"), n);
				}
			}
		}

		[Fact]
		public void LearnSetRunRepeatAndSurviveSaveRestore()
		{
			using (var s = new Session())
			{
				s.Run("XS"); // learn: square
				s.Run("3");
				string o = s.Run("B");
				Assert.Contains("Lrn: S", o);
				Exact("9", o);
				s.Run("2");
				s.Run("K"); // run it twice
				s.Run("3");
				Exact("81", s.Run("B"));

				s.Run("1");
				s.Run("K");
				s.Run("Save");
				Assert.Contains("XS", System.IO.File.ReadAllLines(System.IO.Path.Combine(s.Dir, "Config.XPC")));
				s.Run("XR"); // learn: square root, then bring back the saved one
				s.Run("Restore");
				s.Run("3");
				Exact("9", s.Run("B"));
			}
		}

		[Fact]
		public void PriorityIsSetShownAndHeld()
		{
			using (var s = new Session())
			{
				try
				{
					Assert.Contains("Priority = 1 (AboveNormal)", s.Run("Pri(1)"));
					Assert.Contains("Priority = 1 (AboveNormal)", s.Run("Pri"));
					Assert.Equal(ProcessPriorityClass.AboveNormal, Process.GetCurrentProcess().PriorityClass);
					Assert.Contains("Priority = 3 (High)", s.Run("Pri(9)"));
					Assert.Contains("Priority = -3 (Idle)", s.Run("Pri(-9)"));
					Assert.Contains("Priority = 0 (Normal)", s.Run("Pri(0)"));
				}
				finally { Common.SetPriority(0); }
			}
		}

		[Fact]
		public void TableRulesSignsOddAndExtension()
		{
			using (var s = new Session())
			{
				// Signs: B(2k) alternates from B(2) = 1/6; E(2k) from E(2) = -1
				Exact("1", s.Run("BernN(2)"));
				Exact("6", s.Run("BernD(2)"));
				Exact("-1", s.Run("BernN(4)"));
				Exact("30", s.Run("BernD(4)"));
				Exact("1", s.Run("BernN(6)"));
				Exact("-1", s.Run("EulerN(2)"));
				Exact("5", s.Run("EulerN(4)"));
				Exact("-61", s.Run("EulerN(6)"));

				// Odd n: the table goes to n-1
				s.Run("ClearBern");
				s.Run("GenBern(21)");
				Exact("20", s.Run("BernM"));
				s.Run("ClearEuler");
				s.Run("GenEuler(7)");
				Exact("6", s.Run("EulerM"));

				// Extending a table that holds entries keeps them and adds exact ones
				Exact("-1215233140483755572040304994079820246041491", s.Run("BernN(60)"));
				Exact("56786730", s.Run("BernD(60)"));
				Exact("60", s.Run("BernM"));
				Exact("-691", s.Run("BernN(12)"));
				Exact("-441543893249023104553682821", s.Run("EulerN(30)"));
				Exact("30", s.Run("EulerM"));
				Exact("-61", s.Run("EulerN(6)"));

				// An abort stops generation after the last complete entry; the next call goes on
				Common.ClearBern();
				MultiID.muAbort = true;
				Common.GenBernI(100);
				Assert.Equal(0, Common.nBern);
				MultiID.muAbort = false;
				Common.GenBernI(100);
				Assert.Equal(50, Common.nBern);
				Exact("-691", s.Run("BernN(12)"));
			}
		}
	}
}
