/* STUB: generated placeholder, to be replaced by the real implementation */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyNamespace
{
	public class FHTMult
	{
		public FHTMult() { }
		public static void FHTConvolution0(double[] f, double[] g, int ldn) { throw new NotImplementedException(); }
		public static void FHTConvolution0(double[] f, int ldn) { throw new NotImplementedException(); }
		public static void ConvolutionRound(double[] f, int ldn, out double maxError) { throw new NotImplementedException(); }
		public static void ConvolutionCarry(double[] f, int ldn) { throw new NotImplementedException(); }
	}
}
