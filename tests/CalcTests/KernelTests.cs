/*
 * Tests the signed integer kernel MultiID through its static methods: addition, division with
 * quotient and remainder, products by an int, gcd, lcm, square root, input in other bases,
 * interrupt handling and grouped, wrapped output. Num parses text in the current input base, Str
 * writes a value back in plain base 10, and Capture gathers whatever a writer receives as a
 * string. The kernel keeps its bases, grouping and error flags in static fields, so most tests
 * call Reset first and some call it again at the end. A few tests drive a whole Session and check
 * the text it prints.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace MyNamespace.Tests
{
	/// <summary>
	/// The integer kernel MultiID: its arithmetic rules, text input in other bases, and the output
	/// routines. Expected values were computed independently with Python integers and mpmath.
	/// </summary>
	public class KernelTests
	{
		static MultiSI Num(string st)
		{
			int i;
			MultiSI z = new MultiF(1);
			// The count of characters used is dropped, so any trailing text that is not part of
			// the number is silently ignored.
			MultiID.ValueSI(st, out i, z);
			return z;
		}

		static string Str(MultiSI x)
		{ // x in base 10 without grouping, through WriteSI
			// Grouping and output base are saved and restored so that the caller's settings
			// survive the call.
			int tot = 0, dpg = MultiID.muDpG, bo = MultiID.baseO;
			MultiID.muDpG = 0; MultiID.baseO = 10;
			string st = Capture(w => MultiID.WriteSI(null, w, x, ref tot, 0, false));
			MultiID.muDpG = dpg; MultiID.baseO = bo;
			return st;
		}

		static string Capture(Action<StreamWriter> write)
		{
			var ms = new MemoryStream();
			var w = new StreamWriter(ms);
			// A fixed "\n" keeps the expected strings independent of the platform's line ending.
			w.NewLine = "\n";
			write(w);
			// Without the flush, buffered text would be missing from the stream's bytes.
			w.Flush();
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static void Reset()
		{
			MultiID.baseI = 10; MultiID.baseO = 10; MultiID.muDpG = 5;
			MultiID.muErr = false; MultiID.muErrRep = true; MultiID.muAbort = false;
			MultiID.outS = null; MultiID.logg = false; MultiID.outL = null;
		}

		[Fact]
		public void RunWindowPrintsPowersAndQuotients()
		{
			using (var s = new Session())
			{
				// Grouping commas, blanks and line breaks are stripped so that the long digit run
				// can be matched in one piece.
				string p = s.Run("2^200").Replace(",", "").Replace(" ", "").Replace("\n", "");
				Assert.Contains("1.606938044258990275541962092341162602522202", p);
				Assert.Contains("E+60", p);
				string q = s.Run("1/7").Replace(",", "").Replace(" ", "").Replace("\n", "");
				Assert.Contains("1.42857142857142857142857142857142857142857", q);
				Assert.Contains("E-1", q);
				Assert.Contains("X = 0.00000,00000,001", s.Run("1e-13")); // one digit, two places below the point
			}
		}

		[Theory]
		[InlineData("9999999999999999", "1", "10000000000000000")] // carry through two full digits
		[InlineData("10000000000000000", "-1", "9999999999999999")] // borrow through two zero digits
		[InlineData("5", "-100000000000000000", "-99999999999999995")] // sign taken from x
		[InlineData("-100000000000000000", "100000000000000001", "1")]
		[InlineData("123456789", "-123456789", "0")]
		[InlineData("-99999999", "-1", "-100000000")]
		public void AddCarriesBorrowsAndFlipsSign(string z, string x, string sum)
		{
			Reset();
			MultiSI zz = Num(z);
			MultiID.RAddSI(Num(x), zz);
			Assert.Equal(sum, Str(zz));
			// A zero sum must not be marked negative.
			if (sum == "0") Assert.False(zz.S);
			// Normalization: the top digit is nonzero unless the number has only one digit. In
			// this data a digit holds eight decimal places, so sixteen nines are two full digits.
			Assert.True(zz.N == 1 || zz.V[zz.N - 1] != 0);
		}

		[Fact]
		public void AbortStopsALongDivision()
		{
			using (var s = new Session(1000000))
			{
				s.Run("600000 M"); s.Run("Y=3^400000");
				// A WinForms timer only ticks while messages are pumped, so the abort can reach
				// the division only through that pump.
				var t = new System.Windows.Forms.Timer { Interval = 300 }; // Esc, as MuInterrupt's pump delivers it
				t.Tick += (a, b) => { MultiID.abortCalc = true; t.Stop(); };
				var w = System.Diagnostics.Stopwatch.StartNew();
				t.Start();
				s.Run("X=1/Y"); // some 20 s when it runs to the end
				Assert.True(w.Elapsed.TotalSeconds < 5, w.Elapsed.ToString());
				// The session still answers after the aborted command.
				Assert.Contains("X = 4.0", s.Run("2+2"));
			}
		}

		[Theory]
		// This case needs the add-back step of the long division.
		[InlineData("56635684752717833672736036643331", "787013793699933699999999", "71962759", "787013786503657808606090")]
		[InlineData("1000000000000000000000000", "99999999", "10000000100000001", "1")]
		[InlineData("-17", "5", "-3", "-2")]
		[InlineData("17", "-5", "-3", "2")]
		[InlineData("12", "123456789012", "0", "12")]
		public void DivisionGivesQuotientAndRemainder(string u, string d, string q, string r)
		{
			Reset();
			MultiSI z = Num(u), rr = new MultiF(1);
			// The quotient is left in z and the remainder in rr. In the data, -17 by 5 gives -3
			// rem -2: the quotient truncates toward zero and the remainder takes the dividend's
			// sign.
			MultiID.RDivQRSI(Num(d), rr, z);
			Assert.Equal(q, Str(z));
			Assert.Equal(r, Str(rr));
			z = Num(u);
			MultiID.RDivSI(Num(d), z);
			Assert.Equal(q, Str(z));
			z = Num(u);
			MultiID.RModSI(Num(d), z);
			Assert.Equal(r, Str(z));
			Assert.False(MultiID.muErr);
		}

		[Fact]
		public void DivisionByZeroIsReportedAndGoesOn()
		{
			Reset();
			string log = Capture(w =>
			{
				MultiID.logg = true; MultiID.outL = w;
				MultiSI z = Num("-123456789012");
				MultiID.RDivSI(Num("0"), z);
				Assert.Equal("0", Str(z));
				// A zero result must not be marked negative.
				Assert.False(z.S);
				Assert.True(MultiID.muErr);
				z = Num("17");
				MultiID.RModSI(Num("0"), z);
				// Mod by zero leaves z as it was.
				Assert.Equal("17", Str(z));
				MultiID.muErrRep = false; MultiID.muErr = false;
				// With muErrRep off the error is still flagged but not logged, so the log holds
				// exactly two messages.
				MultiID.RDivSI(Num("0"), z);
				Assert.True(MultiID.muErr);
			});
			// Splitting on the message yields one more piece than there are occurrences.
			Assert.Equal(2, log.Split(new[] { "Division by zero" }, StringSplitOptions.None).Length - 1);
			Reset();
		}

		[Fact]
		public void OtherIntegerRules()
		{
			Reset();
			// The product of a two-digit number by a large int needs two more digits.
			MultiSI x = Num("9999999999999999"), z = new MultiF(3);
			MultiID.Mul1SI(x, int.MaxValue, z);
			Assert.Equal("21474836469999997852516353", Str(z));
			MultiID.Mul1SI(x, -4, z);
			Assert.Equal("-39999999999999996", Str(z));
			z = new MultiF(1);
			// The magnitude of int.MinValue does not fit in an int.
			MultiID.SetTo1SI(int.MinValue, z);
			Assert.Equal("-2147483648", Str(z));
			// gcd and lcm of 99999989·99999971 and 99999989·2^40; the lcm outgrows z.
			z = Num("9999996000000319");
			// A negative argument still gives a positive gcd.
			MultiID.RGCDSI(Num("-109951150682972094464"), z);
			Assert.Equal("99999989", Str(z));
			z = Num("9999996000000319");
			MultiID.RLCMSI(Num("109951150682972094464"), z);
			Assert.Equal("10995111879713839640209260544", Str(z));
			z = Num("1000000000000000000000000000000000");
			// The root is floored: sqrt(10^33) is 31622776601683793.3..., and for 10^32-1 the
			// result is 10^16-1 because 10^16 squared is too large.
			MultiID.RSqRtSI(z);
			Assert.Equal("31622776601683793", Str(z));
			z = Num("99999999999999999999999999999999");
			MultiID.RSqRtSI(z);
			Assert.Equal("9999999999999999", Str(z));
		}

		[Fact]
		public void InterruptTurnsAbortRequestIntoMuAbort()
		{
			Reset();
			MultiID.statReq = true; MultiID.statReq2 = true; MultiID.abortCalc = true;
			MultiID.MuInterrupt();
			Assert.True(MultiID.muAbort);
			Assert.False(MultiID.abortCalc);
			Assert.True(MultiID.statReq && MultiID.statReq2); // left for the loops that answer them
			MultiID.statReq = false; MultiID.statReq2 = false; MultiID.muAbort = false;
			// A pause moves time0 forward and so is taken out of TimerF.
			double t = MultiID.TimerF();
			MultiID.time0 += 100;
			// TimerF counts from time0, so raising time0 by 100 lowers the reading by about 100.
			Assert.True(MultiID.TimerF() < t - 99);
			MultiID.time0 -= 100;
		}

		[Theory]
		[InlineData(16, "ffFF.5", 4, "65535")]
		[InlineData(16, "f,FF,F+1", 6, "65535")]
		[InlineData(16, "-1aG", 3, "-26")]
		[InlineData(36, "zz", 2, "1295")]
		[InlineData(2, "1012", 3, "5")]
		[InlineData(10, "1,234,567.8", 9, "1234567")]
		[InlineData(10, ".5", 0, "0")]
		public void InputInOtherBasesAndWithCommas(int b, string st, int used, string value)
		{
			Reset();
			int i;
			MultiSI z = new MultiF(1);
			MultiID.baseI = b;
			// Reading stops at the first character that is not a digit of the base, and commas
			// inside the number are skipped. "-1aG" uses 3 characters, "1012" in base 2 uses 3,
			// and ".5" uses none and gives 0.
			MultiID.ValueSI(st, out i, z);
			MultiID.baseI = 10;
			Assert.Equal(used, i);
			Assert.Equal(value, Str(z));
		}

		[Fact]
		public void DecimalInputThroughValueF()
		{
			Reset();
			Common.nMax = 125;
			new MultiFD();
			int i, tot = 0;
			MultiF a = new MultiF(10), b = new MultiF(10), c = new MultiF(10);
			MultiFD.ValueF("-12,345.678e3", out i, a);
			// All 13 characters are consumed, including the commas and the exponent.
			Assert.Equal(13, i);
			MultiFD.ValueF("7", out i, b);
			MultiFD.DivF(a, b, c);
			// -12345678/7 = -1763668.28571428571428571...
			string st = Capture(w => MultiFD.WriteF(null, w, c, ref tot, 0));
			Assert.StartsWith("-1.76366,82857,14285,71428,5", st);
			Assert.Contains("E+6", st);
		}

		[Fact]
		public void OutputGroupsAndWraps()
		{
			Reset();
			int tot = 0;
			MultiID.muDpG = 3; MultiID.baseO = 16;
			string st = Capture(w => MultiID.WriteSI(null, w, Num("16777215"), ref tot, 0, false));
			Assert.Equal("FFF,FFF", st);
			// nOutSI counts the digits written, not the comma.
			Assert.Equal(6, MultiID.nOutSI);
			MultiID.baseO = 10;
			st = Capture(w => MultiID.WriteSI(null, w, Num("1234567"), ref tot, 0, false));
			Assert.Equal("1,234,567", st);
			Assert.Equal(7, MultiID.nOutSI);
			// A piece that does not fit starts a new line; width 0 never wraps.
			tot = 0;
			st = Capture(w =>
			{
				MultiID.WriteT(null, w, "abcd", ref tot, 10);
				MultiID.WriteT(null, w, "efghij", ref tot, 10);
				MultiID.WriteT(null, w, "k", ref tot, 10);
				// "abcd" and "efghij" fill the width of 10 exactly, so "k" starts a new line and
				// tot becomes 1.
				Assert.Equal(1, tot);
				MultiID.WriteTLn(null, w, "", ref tot);
				// A piece longer than the width is written whole at the start of a line.
				MultiID.WriteT(null, w, "abcdefghijkl", ref tot, 10);
				MultiID.WriteT(null, w, "mnopqrstuvw", ref tot, 0);
				// WriteTLn2 ends the line twice and resets tot to 0.
				MultiID.WriteTLn2(null, w, "x", ref tot, 0);
				Assert.Equal(0, tot);
				MultiID.WriteLn2(null, w, "y");
			});
			Assert.Equal("abcdefghij\nk\nabcdefghijklmnopqrstuvwx\n\ny\n\n", st);
			// Screen writes go to the log while logging is on.
			st = Capture(w =>
			{
				MultiID.outL = w; MultiID.logg = true;
				MultiID.Write("a"); MultiID.WriteLn("b");
				MultiID.logg = false;
				// With logging off, "c" no longer reaches the log.
				MultiID.WriteLn("c");
			});
			Assert.Equal("ab\n", st);
			Reset();
		}
	}
}
