/*
 * Sends typed lines through a Session and checks the text each Run returns for expected digits,
 * values or messages. Each fact opens its own Session and issues its commands in order. Later
 * checks depend on settings and list entries made earlier in the same fact, such as the angle
 * mode, the base, the top entry or FMB. Plain and Num reduce the output so that digits can be
 * compared as one string or as a double.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace MyNamespace.Tests
{
	/// <summary>
	/// The command interpreter: typed lines through RunForm.Calculate, code files through Run("..."),
	/// the list of named numbers. Expected digits come from mpmath.
	/// </summary>
	public class InterpreterTests
	{
		// Output without the digit-group commas, so digits can be compared as one string.
		static string Plain(string s) { return s.Replace(",", ""); }

		// The value of the last "name = value" line.
		static double Num(string s)
		{
			// Takes the text after the last " = " up to the first space or newline, drops commas
			// and parses with '.' as the decimal point in any culture. For example, "X =
			// 1,234.5\n" gives 1234.5.
			s = s.Substring(s.LastIndexOf(" = ") + 3);
			return double.Parse(s.Split(' ', '\n')[0].Replace(",", ""), CultureInfo.InvariantCulture);
		}

		[Fact]
		public void Operators()
		{
			using (var s = new Session(100))
			{
				// Each row pairs an input line with a substring its output must contain. The
				// output is passed through Plain, so the expected digits carry no commas.
				string[,] jobs = {
					{"2+3*4", "X = 14.0"}, {"2^3^2", "X = 512.0"}, {"-2^2", "X = -4.0"}, {"(1+2)/3", "X = 1.0"},
					{"3<4", "X = 1.0"}, {"4<3", "X = 0.0"}, {"!0", "X = 1.0"}, {"1&0", "X = 0.0"}, {"1|0", "X = 1.0"},
					{"3#4", "X = 5.0"}, {"17%5", "X = 2.0"}, {"12\\18", "X = 6.0"},
					{"100000000%7", "X = 2.0"}, {"1%0.3", "X = 0.1"}, // a low digit of zeros; a fraction
					{"3@4", "3.68698976458440212968556125590934106"}, // atan2 in degrees
					{"17%5*2", "X = 4.0"}, {"3#4*2", "X = 10.0"}, {"0|1+1", "X = 2.0"}}; // one level each, left to right
				for (int i = 0; i < jobs.GetLength(0); i++)
					Assert.Contains(jobs[i, 1], Plain(s.Run(jobs[i, 0])));
			}
		}

		[Fact]
		public void Functions()
		{
			using (var s = new Session(100))
			{
				Assert.Contains("1.41421356237309504880168872420969807", Plain(s.Run("Sqrt(2)")));
				// The angle mode starts in degrees, so Sin(30) is 0.5. An apostrophe separates
				// function arguments.
				Assert.Contains("X = 0.5", s.Run("Sin(30)"));
				Assert.Contains("X = 45.0", s.Run("Atan2(1'1)"));
				s.Run("E"); // radians
				Assert.Equal(0.5, Num(s.Run("Sin(Pi/6)")), 12);
				Assert.Contains("4.79425538604203000273287935215571388", Plain(s.Run("Sin(0.5)")));
				s.Run("D");
				Assert.Contains("2.30258509299404568401799145468436420", Plain(s.Run("Ln(10)")));
				Assert.Contains("X = 24.0", s.Run("Gam(5)"));
				Assert.Contains("1.64493406684822643647241516664602518", Plain(s.Run("Zeta(2)")));
				Assert.Contains("X = 120.0", s.Run("Bino(10'3)"));
				s.Run("FMB=1000000007"); s.Run("X=1");
				// 10^20 modulo 1000000007 is 4900: 10^9 is -7 modulo that number, so 10^18 is 49
				// and 10^20 is 4900.
				Assert.Contains("X = 4900.0", s.Run("POWM(10'20)")); // 10^8 is reduced, not taken for 0
				Assert.Contains("1.16448105293002501180531264031936021", Plain(s.Run("Lerch(0.5'2'1)")));
				// An unknown name prints a message and no result line, and the next line still
				// evaluates normally.
				string o = s.Run("Foo(1)");
				Assert.Contains("Unknown function", o);
				Assert.DoesNotContain(" = ", o);
				Assert.Contains("X = 4.0", s.Run("2+2"));
			}
		}

		[Fact]
		public void Procedures()
		{
			using (var s = new Session(100))
			{
				Assert.Contains("3.14159265358979323846264338327950288", Plain(s.Run("Pi")));
				Assert.Contains("2.71828182845904523536028747135266249", Plain(s.Run("EE")));
				// Values below one, such as EulerC, Cat and UBIQ, are matched from their first
				// nonzero digit, because the output writes them with an E-1 exponent.
				Assert.Contains("5.77215664901532860606512090082402431", Plain(s.Run("EulerC")));
				Assert.Contains("2.30258509299404568401799145468436420", Plain(s.Run("Ln10")));
				Assert.Contains("9.15965594177219015054603514932384110", Plain(s.Run("Cat")));
				Assert.Contains("8.47213084793979086606499123482191636", Plain(s.Run("UBIQ")));

				s.Run("BaseO(2)");
				Assert.Contains("X = 101.0", s.Run("5"));
				s.Run("BaseO(10)"); s.Run("BaseI(16)");
				Assert.Contains("X = 255.0", s.Run("0FF"));
				// After Base(8), 17 is read as octal fifteen, and it shows as 15 once the output
				// base is ten again.
				s.Run("Base(8)"); s.Run("17");
				Assert.Contains("X = 15.0", s.Run("BaseO(0)")); // below 2 means ten
				s.Run("BaseI(12)");
				Assert.Contains("X = 10.0", s.Run("10"));

				s.Run("SetD(20)");
				// SetD(20) shows 20 digits in groups of five: 1 + 5 + 5 + 5 + 4.
				Assert.Contains("X = 1.41421,35623,73095,0488E+0", s.Run("Sqrt(2)"));
				s.Run("SetD(104)"); s.Run("SetMax(200)"); s.Run("150 M");
				Assert.Contains("1.414213562373095048801688724209698078569671875376948073", Plain(s.Run("Sqrt(2)")));

				string o = s.Run("Write(\"text\")");
				Assert.Contains("text", o);
				Assert.DoesNotContain("X =", o);
				o = s.Run("WriteLn(6*7)");
				Assert.Contains("42.0", o);
				Assert.DoesNotContain("X =", o);

				s.Run("Time");
				// With Time on, each result is followed by DT in seconds with two decimals.
				Assert.Matches(new Regex(@"X = 4\.0\s+DT = \d+\.\d\d sec\."), s.Run("2+2"));
				s.Run("Diag(0)");
				Assert.DoesNotContain("DT =", s.Run("2+2"));

				s.Run("Quiet(0)");
				Assert.Contains("File: nm", s.Run("\"nm\""));
				s.Run("Quiet(1)");
				Assert.DoesNotContain("File:", s.Run("\"nm2\""));

				s.Run("ScientificN(1)");
				Assert.Contains("X = 1.2345E+3", s.Run("1234.5"));
				s.Run("ScientificN(0)");
				Assert.Contains("X = 1234.5", s.Run("1234.5"));

				s.Run("AutoDisplay(0)");
				Assert.DoesNotContain("X =", s.Run("7"));
				Assert.Contains("X = 7.0", s.Run("A")); // A turns it on again

				s.Run("5"); s.Run("S");
				Assert.Contains("X = 5.0", s.Run("LX")); // the top before the last line
				s.Run("SaveTop(0)"); s.Run("3"); s.Run("S");
				Assert.Contains("X = 5.0", s.Run("LT")); // not saved any more
			}
		}

		[Fact]
		public void Variables()
		{
			using (var s = new Session(100))
			{
				Assert.Contains("a = 2.0", s.Run("a=2"));
				Assert.Contains("b = 6.0", s.Run("b=a*3"));
				Assert.Contains("a = 2.0", s.Run("a="));
				// After a= the entry a is the top, so a bare number is written into a instead of
				// X.
				Assert.Contains("a = 5.0", s.Run("5")); // a is the top
				string z = s.Run("Z");
				Assert.Contains("4: b = 6.0", z);
				Assert.Contains("3: a = 5.0", z);
				Assert.Contains("1: X = 0.0", z);
				// Next moves the top down one index each time: from a at 3 to LastTop at 2, then
				// to X at 1. From 1 it wraps to the last entry, b at 4.
				Assert.Contains("LastTop = ", s.Run("Next"));
				Assert.Contains("X = 0.0", s.Run("Next"));
				Assert.Contains("b = 6.0", s.Run("Next")); // wraps to the last entry
				// Y removes the top entry b, and a becomes the top again, as the following Z
				// shows.
				Assert.Contains("a = 5.0", s.Run("Y"));
				Assert.DoesNotContain("b =", s.Run("Z"));
			}
		}

		[Fact]
		public void ExpressionsReadTheTopBeforeItIsWritten()
		{
			using (var s = new Session(100))
			{
				s.Run("5");
				Assert.Contains("X = 6.0", s.Run("1+X"));
				s.Run("u=2");
				Assert.Contains("u = 8.0", s.Run("10-u"));
				Assert.Contains("Syntax error", s.Run("1+zz"));
				Assert.Contains("Syntax error", s.Run("FOO(2)"));
				Assert.Contains("u = 8.0", s.Run("u")); // refused lines leave the top
				// X= makes X the top, and starting from 1 ten doublings give 2^10 = 1024.
				s.Run("X="); s.Run("X2*X"); s.Run("10 K"); s.Run("1");
				Assert.Contains("X = 1024.0", s.Run("B")); // the learned line, ten times
			}
		}

		[Fact]
		public void Letters()
		{
			using (var s = new Session(100))
			{
				// A letter after a number acts on that value or on the top: 2 S squares to 4, and
				// C changes the sign.
				Assert.Contains("X = 4.0", s.Run("2 S"));
				Assert.Contains("X = -4.0", s.Run("C"));
				s.Run("C");
				Assert.Contains("X = 2.0", s.Run("R"));
				Assert.Contains("X = 0.5", s.Run("O"));
				// N is only checked to lie in [0, 1) and to differ from the previous top, 0.5.
				double r = Num(s.Run("N"));
				Assert.True(r >= 0 && r < 1 && r != 0.5);
				Assert.Contains("3.14159265358979323846264338327950288", Plain(s.Run("P")));
				s.Run("V");
				// V truncates and U rounds, so 2/3 ends in 6 under V and in 7 under U.
				Assert.Contains("666666E-1", Plain(s.Run("2/3")));
				s.Run("U");
				Assert.Contains("666667E-1", Plain(s.Run("2/3")));
				s.Run("3 G");
				Assert.Contains("X = 1,234,567.123", s.Run("1234567.123"));
				Assert.Contains("X = 1,234,567.0", s.Run("L"));
				Assert.Contains("X = 120.0", s.Run("5 !"));
				Assert.Contains("X = 6.0", s.Run("3 F"));
				Assert.Contains("X = 1.0", s.Run("!0")); // before a factor '!' is Not
				s.Run("Diag(1)");
				Assert.Contains("Max Euler number to store = E(", s.Run("100 M"));
				s.Run("Diag(0)");
				Assert.Contains("1.414213562373095048801688724209698078569671875376", Plain(s.Run("Sqrt(2)")));
				Assert.Contains("Syntax error", s.Run("97 %")); // the operator, not the letter
				s.Run("7; %");
				// 7; % makes 7 the modulus, so 97 gives 97 mod 7 = 6.
				Assert.Contains("X = 6.0", s.Run("97; /")); // 97 modulo FMB
				Assert.Contains("X = 16.0", s.Run("16 T"));

				s.Run("a=1");
				string st = "$";
				s.Form.Calculate(ref st); // restart: a new list and a cleared screen
				Assert.StartsWith("Output Screen:", s.Output);
				Assert.Equal(1, Common.cList);

				// Q sets tQuitReq and muAbort, so the 5 after it never runs and X keeps 9.
				// tQuitReq is cleared again before the next line.
				Common.RunCalc("9; Q; 5"); // as RunForm's Calculate does, without its quit prompt
				Assert.True(Common.tQuitReq && MultiID.muAbort);
				Common.tQuitReq = false;
				Assert.Contains("X = 9.0", s.Run("X="));
			}
		}

		/// <summary>
		/// Counts n from 0 to 3 through a label loop. The @ line turns echo off, goto SKIP jumps
		/// over m=99 to the label written Skip, and Echo On restores echo for the last line.
		/// </summary>
		const string Script =
			"Rem count to 3\n" +
			"n=0\n" +
			"loop: n=n+1\n" +
			"If n<3 Then Goto loop Else Write(\"done\")\n" +
			"WriteLn(n)\n" +
			"@Echo Off\n" +
			"If n=3 Then m=10 Else m=20\n" +
			"goto SKIP\n" +
			"m=99\n" +
			"Skip:\n" +
			"Echo On\n" +
			"m\n";

		[Fact]
		public void IfThenElseAndGoto()
		{
			// After the command-line text come pairs of file name and content. self.XPC runs
			// itself, so it reaches the nesting limit.
			using (var s = new Session(100, 100, "", "t1.XPC", Script, "t2.XPC", "1\nGoto nowhere\n2\n",
				"self.XPC", "Run(\"self\")\n"))
			{
				string o = s.Run("Run(\"t1\")");
				Assert.Contains("n = 3.0", o);
				Assert.Contains("done", o);
				Assert.Contains("3.0", o);
				Assert.Contains("m = 10.0", o);
				Assert.DoesNotContain("m = 99", o);
				Assert.DoesNotContain("m=99", o); // not echoed
				Assert.Contains("m\n", o);        // echoed again
				Assert.DoesNotContain("Syntax error", o);

				o = s.Run("Run(\"t2\")");
				Assert.Contains("no label NOWHERE", o);
				// Nothing after the failed Goto runs, so no "2" line follows the message.
				Assert.DoesNotContain("2\n", o.Substring(o.IndexOf("NOWHERE")));

				Assert.Contains("more than 16 code files", s.Run("Run(\"self\")"));
				Assert.Contains("only in a code file", s.Run("Goto loop"));

				// m stays the top after the script, so these results are written into m. A false
				// If with no Else writes nothing.
				Assert.Contains("m = 5.0", s.Run("If 1 Then 5 Else 6"));
				Assert.Contains("m = 6.0", s.Run("If 0 Then 5 Else 6"));
				Assert.DoesNotContain("m =", s.Run("If 0 Then 7"));
				Assert.Contains("m = 8.0", s.Run("If (2>1) & (1>0) Then 8; m=m"));
			}
		}

		[Fact]
		public void SyntaxErrors()
		{
			using (var s = new Session(100))
			{
				string o = s.Run("2+");
				// The | marks where parsing stopped, after the + here and before the ) in a=).
				Assert.Contains("Syntax error: Term expected: +|", o);
				Assert.DoesNotContain("X =", o);
				Assert.Contains("X = 5.0", s.Run("2+3"));
				Assert.Contains("Syntax error: Term expected: +|", s.Run("(1+"));
				Assert.Contains("Syntax error: Unknown command: |)", s.Run("a=)"));
				Assert.Contains("Syntax error", s.Run("2+; 7")); // only that statement is dropped
				Assert.Contains("a = 7.0", s.Run("a="));
			}
		}

		[Fact]
		public void DispatchOrderAndSeparators()
		{
			using (var s = new Session(100))
			{
				Assert.Contains("pi = 3.0", s.Run("pi=3"));              // a procedure name before '=' is a variable
				s.Run("s=5"); s.Run("X=");
				Assert.Contains("X = 5.0", s.Run("2 S"));                // the variable s, not the square
				Assert.Contains("y = 4.0", s.Run("y=; 4"));              // y= makes y the top
				Assert.Contains("X = 7.0", s.Run("X=; 7"));
				Assert.Contains("y = 4.0", s.Run("Z"));
				Assert.Contains("X = 3.0", s.Run("1; 2; 3"));
				// Two numbers separated by a space run as two statements, leaving 3.
				Assert.Contains("X = 3.0", s.Run("2 3"));
				Assert.Contains("X = 5.0", s.Run("2+\n3"));                 // lines of one command
				Assert.Contains("X = 81.0", s.Run("InputText: 9*9"));       // the first line's prompt
				Assert.Contains("a;b", s.Run("Write(\"a;b\")"));
				// A name matches whatever its case, and spaces may stand around = and before the
				// opening bracket.
				Assert.Contains("X = 2.0", s.Run("x = 2"));
				Assert.Contains("X = 1.0", s.Run("sin (90)"));
			}
		}

		[Fact]
		public void ListDeletionShiftsLaterEntries()
		{
			using (var s = new Session(100))
			{
				s.Run("a=1; b=2; c=3"); s.Run("b=");
				Assert.Contains("a = 1.0", s.Run("Y")); // the top moves down with the list
				string z = s.Run("Z");
				// With X at 1, LastTop at 2 and a at 3, c moves from 5 to 4 once b is removed.
				Assert.Contains("4: c = 3.0", z);
				Assert.DoesNotContain("b =", z);
				Assert.Contains("a = 3.0", s.Run("c"));
				s.Run("X=");
				Assert.Contains("c = 3.0", s.Run("Y")); // X stays; the top wraps to the last entry
				Assert.Contains("1: X", s.Run("Z"));

				// Notes keep the rest of the line (it used to run as letters)
				Assert.Contains("c = 8.0", s.Run("XPCIn(\"f.XPC\") 8"));
				// The value after a quoted note is still evaluated into the top entry c.
				Assert.Contains("c = 9.0", s.Run("\"nm\" 9"));

				// Euler's temporaries are freed without taking the Pi entry with them
				z = Plain(s.Run("Euler(300)"));
				Assert.Contains("5.6852563686050582715789855530042087626", z);
				Assert.Contains("E+555", z);
				// After Euler(300), Pi is still listed, and no entry with an Euler- name is left.
				z = s.Run("Z");
				Assert.Contains(": Pi = ", z);
				Assert.DoesNotContain("Euler-", z);
			}
		}
	}
}
