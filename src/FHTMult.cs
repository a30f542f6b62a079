using System;

namespace MyNamespace
{
	public class FHTMult
	{
		// sinT[i] = sin(2*pi*i/2^tabLdn) for i = 0 .. 2^tabLdn/4, each computed directly
		static double[] sinT;
		static int tabLdn = -1;

		public FHTMult()
		{
			sinT = null;
			tabLdn = -1;
		}

		static void MakeTable(int ldn)
		{ // table for transforms of length up to 2^ldn
			if(ldn < 2) ldn = 2;
			if(ldn <= tabLdn) return;
			int tabN = 1 << ldn;
			int q = tabN >> 2;
			double[] t = new double[q + 1];
			for(int i = 0; i <= q; i++) t[i] = Math.Sin(2.0 * Math.PI * i / tabN);
			t[0] = 0.0; t[q] = 1.0;
			sinT = t;
			tabLdn = ldn;
		}

		static void RevBin(double[] a, int n)
		{ // a[i] <-> a[revbin(i)]
			int i, j, k;
			double t;
			j = 0;
			for(i = 0; i < n - 1; i++)
			   {
				if(i < j)
				   {
					t = a[i]; a[i] = a[j]; a[j] = t;
				   }
				k = n >> 1;
				while(k <= j)
				   {
					j -= k;
					k >>= 1;
				   }
				j += k;
			   }
		}

		static void FHT(double[] a, int ldn, bool zeroHigh)
		{ // Hartley transform of a[0..2^ldn-1] in place, unscaled: A[k] = sum a[j]*cas(2*pi*j*k/n)
		  // zeroHigh: a[n/2..n-1] is zero, so after the revbin the odd places are zero
			int n = 1 << ldn;
			int ldm, m, mh, m4, r, k, step, q;
			double u, v, c, s, t1, t2, ek, em, ok, om;
			MakeTable(ldn);
			q = 1 << (tabLdn - 2);
			RevBin(a, n);
			ldm = 1;
			if(zeroHigh && ldn >= 1)
			   {
				for(r = 0; r < n; r += 2) a[r + 1] = a[r];
				ldm = 2;
			   }
			for(; ldm <= ldn; ldm++)
			   {
				m = 1 << ldm;
				mh = m >> 1;
				m4 = m >> 2;
				step = (1 << tabLdn) >> ldm;
				for(r = 0; r < n; r += m)
				   {
					// k = 0
					u = a[r]; v = a[r + mh];
					a[r] = u + v; a[r + mh] = u - v;
					if(m4 == 0) continue;
					// k = m/4: cos = 0, sin = 1
					u = a[r + m4]; v = a[r + mh + m4];
					a[r + m4] = u + v; a[r + mh + m4] = u - v;
					// k and mh-k together
					for(k = 1; k < m4; k++)
					   {
						s = sinT[k * step];
						c = sinT[q - k * step];
						ek = a[r + k]; em = a[r + mh - k];
						ok = a[r + mh + k]; om = a[r + m - k];
						t1 = c * ok + s * om;
						t2 = s * ok - c * om;
						a[r + k] = ek + t1; a[r + mh + k] = ek - t1;
						a[r + mh - k] = em + t2; a[r + m - k] = em - t2;
					   }
				   }
				MultiID.MuInterrupt();
				if(MultiID.muAbort) return;
			   }
		}

		public static void FHTConvolution0(double[] f, double[] g, int ldn)
		{ // g := f (*) g, linear convolution of the zero-padded lower halves, scaled; f is destroyed
			int n = 1 << ldn;
			int k, nh;
			double sc = 1.0 / n;
			double xk, xm, yk, ym;
			FHT(f, ldn, true);
			if(MultiID.muAbort) return;
			FHT(g, ldn, true);
			if(MultiID.muAbort) return;
			// Z[k] = (F[k]*(G[k]+G[-k]) + F[-k]*(G[k]-G[-k]))/2
			g[0] *= f[0] * sc;
			nh = n >> 1;
			if(nh > 0) g[nh] *= f[nh] * sc;
			sc *= 0.5;
			for(k = 1; k < nh; k++)
			   {
				xk = f[k]; xm = f[n - k];
				yk = g[k]; ym = g[n - k];
				g[k]     = (xk * (yk + ym) + xm * (yk - ym)) * sc;
				g[n - k] = (xm * (ym + yk) + xk * (ym - yk)) * sc;
			   }
			MultiID.MuInterrupt();
			if(MultiID.muAbort) return;
			FHT(g, ldn, false);
		}

		public static void FHTConvolution0(double[] f, int ldn)
		{ // f := f (*) f, squaring of the zero-padded lower half, scaled
			int n = 1 << ldn;
			int k, nh;
			double sc = 1.0 / n;
			double xk, xm, p;
			FHT(f, ldn, true);
			if(MultiID.muAbort) return;
			// Z[k] = (F[k]^2 + 2*F[k]*F[-k] - F[-k]^2)/2
			f[0] *= f[0] * sc;
			nh = n >> 1;
			if(nh > 0) f[nh] *= f[nh] * sc;
			sc *= 0.5;
			for(k = 1; k < nh; k++)
			   {
				xk = f[k]; xm = f[n - k];
				p = 2.0 * xk * xm;
				f[k]     = (xk * xk + p - xm * xm) * sc;
				f[n - k] = (xm * xm + p - xk * xk) * sc;
			   }
			MultiID.MuInterrupt();
			if(MultiID.muAbort) return;
			FHT(f, ldn, false);
		}

		public static void ConvolutionRound(double[] f, int ldn, out double maxError)
		{ // round to integers; maxError = largest distance to the nearest integer
			int n = 1 << ldn;
			double r, e;
			maxError = 0.0;
			for(int i = 0; i < n; i++)
			   {
				r = Math.Floor(f[i] + 0.5);
				e = Math.Abs(f[i] - r);
				if(e > maxError) maxError = e;
				f[i] = r;
			   }
		}

		public static void ConvolutionCarry(double[] f, int ldn)
		{ // carry so that 0 <= f[i] < B, B the base of the halves (muDMax 8) or of the digits
			int n = 1 << ldn;
			long b = (MultiID.muDMax == 8) ? MultiID.baseMr : MultiID.baseM;
			long cy = 0;
			long t, q;
			for(int i = 0; i < n; i++)
			   {
				t = (long)f[i] + cy;
				q = t / b;
				t -= q * b;
				if(t < 0)
				   {
					t += b;
					q--;
				   }
				f[i] = t;
				cy = q;
			   }
		}
	}
}
