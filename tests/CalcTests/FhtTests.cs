using System;
using Xunit;

namespace MyNamespace.Tests
{
	public class FhtTests
	{
		[Fact]
		public void ForcedTransformPrintsSchoolbookDigits()
		{
			// EE*Pi multiplies two numbers, 3^3000 squares (XISquare) and multiplies
			string[] ex = { "EE*Pi", "3^3000" };
			using (var s = new Session())
			{
				s.Run("1000 M");
				s.Run("ForceFHT(1)");
				string[] fht = new string[ex.Length];
				for (int i = 0; i < ex.Length; i++) fht[i] = s.Run(ex[i]);
				s.Run("AllowFHT(0)");
				for (int i = 0; i < ex.Length; i++)
				{
					string slow = s.Run(ex[i]);
					Assert.Equal(slow, fht[i]);
					Assert.DoesNotContain("FHT", fht[i]);
					Assert.True(Digits(fht[i]) > 900, fht[i]);
				}
			}
		}

		static int Digits(string st)
		{
			int n = 0;
			foreach (char c in st) if (c >= '0' && c <= '9') n++;
			return n;
		}

		// Product of base-b cells, low cell first, by schoolbook in long, carried
		static long[] Schoolbook(long[] x, long[] y, long b, int n)
		{
			long[] z = new long[n];
			for (int i = 0; i < x.Length; i++)
				for (int j = 0; j < y.Length; j++) z[i + j] += x[i] * y[j];
			long cy = 0;
			for (int i = 0; i < n; i++)
			{
				long t = z[i] + cy;
				z[i] = t % b; cy = t / b;
			}
			Assert.Equal(0, cy);
			return z;
		}

		[Theory]
		[InlineData(300, 200, false, false)] // all 9999: the carry runs up to the top cell
		[InlineData(257, 257, true, false)]  // the same, squared in place
		[InlineData(500, 3, false, true)]
		[InlineData(400, 400, true, true)]
		public void ConvolutionCarriesIntoTopCell(int xN, int yN, bool square, bool random)
		{
			Assert.Equal(8, MultiID.muDMax);
			long b = MultiID.baseMr;
			var rnd = new Random(xN);
			long[] x = new long[xN], y = new long[yN];
			for (int i = 0; i < xN; i++) x[i] = random ? rnd.Next((int)b) : b - 1;
			for (int i = 0; i < yN; i++) y[i] = square ? x[i] : random ? rnd.Next((int)b) : b - 1;
			int n, ldn;
			XIMult.FHTnLdn(xN, yN, out n, out ldn);
			double[] f = new double[n], g = new double[n];
			for (int i = 0; i < xN; i++) f[i] = x[i];
			for (int i = 0; i < yN; i++) g[i] = y[i];
			if (square) FHTMult.FHTConvolution0(g, ldn);
			else FHTMult.FHTConvolution0(f, g, ldn);
			double maxError;
			FHTMult.ConvolutionRound(g, ldn, out maxError);
			FHTMult.ConvolutionCarry(g, ldn);
			Assert.InRange(maxError, 0.0, 0.01);
			long[] z = Schoolbook(x, y, b, n);
			if (!random) Assert.Equal(b - 1, z[xN + yN - 1]);
			for (int i = 0; i < n; i++) Assert.Equal(z[i], (long)g[i]);
		}

		[Fact]
		public void RoundAndCarryRules()
		{
			// Math.Floor(x + 0.5); the error is the largest distance to the integer
			double[] v = { 2.4, 2.5, -0.3, 7.0 };
			double maxError;
			FHTMult.ConvolutionRound(v, 2, out maxError);
			Assert.Equal(new double[] { 2, 3, 0, 7 }, v);
			Assert.Equal(0.5, maxError, 12);

			// base baseMr with 8-digit cells (they are split in two), else baseM; negatives borrow
			long r = MultiID.baseMr, m = MultiID.baseM;
			v = new double[] { 3 * r + 5, r - 1, -5, 1 };
			FHTMult.ConvolutionCarry(v, 2);
			Assert.Equal(new double[] { 5, 2, r - 4, 0 }, v);
			int d = MultiID.muDMax;
			try
			{
				MultiID.muDMax = 4;
				v = new double[] { m + 1, r, 0, 0 };
				FHTMult.ConvolutionCarry(v, 2);
				Assert.Equal(new double[] { 1, r + 1, 0, 0 }, v);
			}
			finally { MultiID.muDMax = d; }
		}
	}
}
