using System;
namespace MyNamespace
{
    /// <summary>
    /// MultiPi holds static methods to calculate Pi
    /// </summary>
    public class MultiPi
    {
        /// <summary>
        /// Inverse fourth root extractor program for MF:
        ///	Quartic convergence method.
        ///	See HAKMEM 169 (November 1972) and J. Salamin 
        ///		"Computation of Pi Using Arithmetic-Geometric Mean"
        ///		Mathematics of Computation, v30 #136, October 1976, pp 565-570
        /// </summary>
        /// <param name="x"></param>
        /// <param name="z"></param>
        public static void QuRtIvF(MultiF x, MultiF z) // Off GPrecF
        {
            int wpars, xprecs;

            int xprec = 0;
            // optimize for current precision...
            wpars = Math.Min(z.M, Calc.fMC) + 1;
            if (!MultiFD.expanded) wpars += MultiFD.fGuard;
            if (wpars > MultiID.muNMax)
                wpars = MultiID.muNMax;
            if (!Object.ReferenceEquals(x, z))
            {
                xprec = z.M;
                MultiFD.ReSizeF(1, z);
            }

            // Newton's method:
            MultiF iter_res2 = new MultiF(wpars);
            if (wpars > 14)
            {
                // here fMC >= 7---use quartic method...
                // quartic convergence method...
                MultiF temp_xh = new MultiF(1);
                MultiF temp2 = new MultiF(wpars);
                int deltPrec;
                int iterMinPrec = 7;
                xprecs = Calc.fMC;
                Calc.fMC = iterMinPrec + 2;
                QuRtIvF(x, iter_res2);

                while (iterMinPrec <= wpars) // termination condition...
                {
                    iterMinPrec += iterMinPrec;  // add at least one more digit each iteration...
                                                 // (for last iteration, skip extra precision...)
                    if (iterMinPrec > wpars) iterMinPrec = wpars + 1;
                    // critical: make sure atleast 2 guard digits at all times for accuracy...
                    {
                        int wi = wpars + 1;
                        while (wi > iterMinPrec)
                        {
                            wi = (wi + 1) / 2;
                        }
                        iterMinPrec = wi;
                    }
                    Calc.fMC = iterMinPrec + 2;
                    MultiFD.SqF(iter_res2, temp2);
                    MultiFD.SqF(temp2, temp2);
                    // temp2 = y**4
                    if (x.N > iterMinPrec + 2)
                    {
                        deltPrec = x.N - (iterMinPrec + 2);
                        MultiFD.ReducePrecisionF(deltPrec, x, temp_xh);
                        MultiFD.MulF(temp_xh, temp2, temp2);
                    }
                    else
                    {
                        MultiFD.MulF(x, temp2, temp2);
                    }
                    MultiFD.SubF(MultiFD.fOne, temp2, temp2);
                    MultiFD.MulF(temp2, iter_res2, temp2);
                    MultiFD.RDiv1F(4, temp2);
                    MultiFD.RAddF(temp2, iter_res2);
                }
                temp_xh.V = null;
                Calc.fMC = xprecs;
                MultiFD.ReSizeF(1, temp2);
            }
            else
            {
                MultiFD.SqRootF(x, iter_res2);
                MultiFD.SqRootF(iter_res2, iter_res2);
                MultiFD.DivF(MultiFD.fOne, iter_res2, iter_res2);
            }
            if (!Object.ReferenceEquals(x, z))
                MultiFD.ReSizeF(xprec, z);
            MultiFD.SetToF(iter_res2, z);
        }
        /// <summary>
        /// Inverse Square root extractor program for MF:
        ///	Quartic convergence method.
        ///	See HAKMEM 169 (November 1972) and J. Salamin 
        ///		"Computation of Pi Using Arithmetic-Geometric Mean"
        ///		Mathematics of Computation, v30 #136, October 1976, pp 565-570
        /// </summary>
        /// <param name="x"></param>
        /// <param name="z"></param>
        public static void SqRtIvF(MultiF x, MultiF z) // Off GPrecF
        {
            int wpars, xprecs;

            int xprec = 0;

            // optimize for current precision...
            wpars = Math.Min(z.M, Calc.fMC) + 1;
            if (!MultiFD.expanded) wpars += MultiFD.fGuard;
            if (wpars > MultiID.muNMax)
                wpars = MultiID.muNMax;
            if (!Object.ReferenceEquals(x, z))
            {
                xprec = z.M;
                MultiFD.ReSizeF(1, z);
            }

            // Newton's method:
            MultiF iter_res2 = new MultiF(wpars);
            if (wpars > 14)
            {
                // here fMC >= 7---use quartic method...
                // quartic convergence method...
                MultiF temp_xh = new MultiF(1);
                MultiF temp2 = new MultiF(wpars);
                int deltPrec;
                int iterMinPrec = 7;
                xprecs = Calc.fMC;
                Calc.fMC = iterMinPrec + 2;
                SqRtIvF(x, iter_res2);
                while (iterMinPrec <= wpars) // termination condition...
                {
                    iterMinPrec += iterMinPrec;  // add at least one more digit each iteration...
                                                 // (for last iteration, skip extra precision...)
                    if (iterMinPrec > wpars) iterMinPrec = wpars + 1;
                    // critical: make sure atleast 2 guard digits at all times for accuracy...
                    {
                        int wi = wpars + 1;
                        while (wi > iterMinPrec)
                        {
                            wi = (wi + 1) / 2;
                        }
                        iterMinPrec = wi;
                    }
                    Calc.fMC = iterMinPrec + 2;
                    // will also reduce the precision of X, if it is greater than will be 
                    //   the resulting Square root...
                    if (x.N > iterMinPrec + 2)
                    {
                        deltPrec = x.N - (iterMinPrec + 2);
                        MultiFD.ReducePrecisionF(deltPrec, x, temp_xh);
                        MultiFD.MulF(temp_xh, iter_res2, temp2);
                    }
                    else
                    {
                        MultiFD.MulF(x, iter_res2, temp2);
                    }
                    // temp2 = x*y
                    MultiFD.MulF(temp2, iter_res2, temp2);
                    MultiFD.SubF(MultiFD.fOne, temp2, temp2);
                    MultiFD.MulF(temp2, iter_res2, temp2);
                    MultiFD.RDiv1F(2, temp2);
                    MultiFD.RAddF(temp2, iter_res2);
                }
                temp_xh.V = null;
                Calc.fMC = xprecs;
                MultiFD.ReSizeF(1, temp2);
            }
            else
            {
                MultiFD.SqRootF(x, iter_res2);
                MultiFD.DivF(MultiFD.fOne, iter_res2, iter_res2);
            }
            if (!Object.ReferenceEquals(x, z))
                MultiFD.ReSizeF(xprec, z);
            MultiFD.SetToF(iter_res2, z);
        }

        /// <summary>
        /// Program to evaluate PI use Borwein algorithm a
        /// </summary>
        /// <param name="x"></param>

        public static void PiAa(MultiF x) // Off GPrecF
        {
            int i, jMax, imax;
            string msg;
            //The Borwein quartic method:
            double DT;
            DT = MultiID.TimerF();
            MultiFD.ReSizeF(Calc.fMC, x);
            MultiF a = new MultiF(Calc.fMC);
            MultiF y = new MultiF(Calc.fMC);
            MultiF tmp = new MultiF(2);
            imax = (int)((Math.Log(1024d * (Calc.fMC * MultiID.muDMax + 3) / 2788d) / Math.Log(2d)) + 2);
            Common.DoubleSpace();
            MultiID.Diag("Starting Pi");

            jMax = (Calc.fMC - 1) * MultiID.muDMax + 1;
            msg = "  Starting to compute Pi by Borwein algorithm a, " + jMax + " decimal digits";
            MultiID.WriteLn(msg);
            if (MultiID.muAbort || MultiID.muErr)
            {
                MultiFD.ReSizeF(1, x);
            }
            else
            {
                MultiFD.ValueF("0.5", out i, x);// x := 0.5;
                MultiFD.SetTo1F(2, y);
                SqRtIvF(y, y);			// y := 1/sqrt(2);
                MultiFD.SetTo1F(-1, tmp);			// tmp := -1

                for (i = 1; i <= imax; i++)
                {
                    MultiID.MuInterrupt();
                    if (MultiID.muErr)
                        break;
                    if (MultiID.muAbort)
                    {
                        MultiID.Diag("Operator abort");
                        break;
                    }
                    MultiID.Diag("Starting Iteration");
                    msg = "  Start of iteration number " + i + " of " + imax;
                    MultiID.WriteLn(msg);

                    MultiFD.RSqF(y);		// y := y*y;
                    MultiFD.ChSF(y);      		// y := -y;
                    MultiFD.RAdd1F(1, y);		// y := 1 + y;
                    SqRtIvF(y, y);		// y := 1.0/sqrt(y);
                    MultiFD.Add1F(y, 1, a);		// a := 1.0 + y;
                    MultiFD.RAdd1F(-1, y);		// y := y - 1.0;
                    MultiFD.RDivF(a, y);		// y := y/a;
                    MultiFD.RAddF(tmp, tmp);		// tmp := tmp + tmp;
                    MultiFD.Add1F(y, 1, a);		// a := 1 + y;
                    MultiFD.RSqF(a);			// a := a * a;
                    MultiFD.RMulF(a, x);		// x := x * a;
                    MultiFD.MulF(y, tmp, a);	// a := y * tmp;
                    MultiFD.RAddF(a, x);		// x := x + a;
                }

                if (!MultiID.muAbort && !MultiID.muErr)
                {
                    MultiID.Diag("All done but...");
                    MultiID.WriteLn("  All done but inverting alpha");
                    MultiFD.SetTo1F(1, a);		// a := 1
                    MultiFD.DivF(a, x, x);	// x := a / x
                    MultiID.Diag("Pi is done");
                    MultiID.WriteLn2("  All done computing Pi");
                    DT = MultiID.TimerF() - DT;
                    msg = string.Format("PiAa, DT = {0:0.00} sec.  ", DT);
                    MultiID.WriteTDLn(msg);
                }
                else
                {
                    MultiFD.ReSizeF(1, x);
                }
            }
        }
        /// <summary>
        /// Program to evaluate PI use Borwein algorithm b
        /// </summary>
        /// <param name="x"></param>
        public static void PiAb(MultiF x) // Off GPrecF
        {
            // Force garbage collection
            System.GC.GetTotalMemory(true);

            int i, jMax, imax;
            string msg;

            // the Borwein quartic method:
            double DT;
            DT = MultiID.TimerF();
            MultiFD.ReSizeF(Calc.fMC, x);
            MultiF a = new MultiF(Calc.fMC);
            MultiF b = new MultiF(Calc.fMC);
            MultiF tmp = new MultiF(2);
            imax = (int)((Math.Log(1024d * (Calc.fMC * MultiID.muDMax + 3) / 2788d) / Math.Log(4d)) + 1);
            Common.DoubleSpace();

            MultiID.Diag("Starting Pi");

            jMax = (Calc.fMC - 1) * MultiID.muDMax + 1;

            msg = "  Starting to compute Pi by Borwein algorithm b, " + jMax + " decimal digits";

            MultiID.WriteLn(msg);
            if (MultiID.muAbort || MultiID.muErr)
                MultiFD.ReSizeF(1, x);
            else
            {
                MultiFD.ValueF("0.5", out i, b);	// b := 0.5
                SqRtIvF(b, b);	// b := 1.0 / Sqrt(b);
                MultiFD.SetToF(b, x);		// x := b;
                MultiFD.RAdd1F(-1, b);// b := b - 1;
                MultiFD.RMul1F(-4, x);		// x := x * (-4);
                MultiFD.RAdd1F(6, x);		// x := x + 6;
                MultiFD.SetTo1F(-2, tmp);			// tmp := -2;
                for (i = 1; i <= imax; i++)
                {
                    MultiID.MuInterrupt();
                    if (MultiID.muErr) break;
                    if (MultiID.muAbort)
                    {
                        MultiID.Diag("Operator abort");
                        break;
                    }
                    //  start of iteration ************************************
                    MultiID.Diag("Starting Iteration");
                    msg = "  Start of iteration number " + i + " of " + imax;
                    MultiID.WriteLn(msg);

                    MultiFD.RSqF(b);		// b := b * b;
                    MultiFD.RSqF(b);		// b := b * b;
                    MultiFD.ChSF(b);		// b := -b;
                    MultiFD.RAdd1F(1, b);		// b := b + 1;
                    QuRtIvF(b, b);		// b := 1.0 / QuRtIv(b);    // 1 / p th root...
                    MultiFD.Add1F(b, 1, a);		// a := b + 1;
                    MultiFD.RAdd1F(-1, b);// b := b - 1;
                    MultiFD.RDivF(a, b);	// b := b / a;
                    MultiFD.RMul1F(4, tmp);		// tmp := tmp * 4;
                    MultiFD.Add1F(b, 1, a);		// a := 1 + b;
                    MultiFD.RSqF(a);		// a := a * a;
                    MultiFD.RSqF(a);		// a := a * a;
                    MultiFD.RMulF(a, x);		// x := x * a;
                    MultiFD.Add1F(b, 1, a);		// a := b + 1;
                    MultiFD.RMulF(b, a);	// a := a * b;
                    MultiFD.RAdd1F(1, a);		// a := a + 1;
                    MultiFD.RMulF(b, a);	// a := a * b;
                    MultiFD.RMulF(tmp, a);	// a := a * tmp;
                    MultiFD.RAddF(a, x);		// x := x + a;
                }
                if (!MultiID.muAbort && !MultiID.muErr)
                {
                    MultiID.Diag("All done but...");
                    MultiID.WriteLn("  All done but inverting alpha");
                    MultiFD.SetTo1F(1, a);		// a := 1;
                    MultiFD.DivF(a, x, x);	// x := a / x;
                    MultiID.Diag("Pi is done");
                    MultiID.WriteLn2("  All done computing Pi");
                    DT = MultiID.TimerF() - DT;
                    msg = string.Format("PiAb, DT = {0:0.00} sec.  ", DT);
                    MultiID.WriteTDLn(msg);
                }
                else
                {
                    MultiFD.ReSizeF(1, x);
                }
            }
        }
        /// <summary>
        /// Program to evaluate PI use Gauss-Legendre algorithm
        /// Speed up add by 5.12.19 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="SpeedUp"></param>
        public static void PiGL(MultiF x, bool SpeedUp) // Off GPrecF
        {

            int i, jMax, imax;
            float maxprec;
            float speedadd = (float)(1.36328125 / MultiID.muDMax); // fastes exit speed up
            string msg;

            double DT;
            DT = MultiID.TimerF();
            MultiFD.ReSizeF(Calc.fMC, x);
            MultiF a = new MultiF(Calc.fMC);
            MultiF b = new MultiF(Calc.fMC);
            MultiF temp = new MultiF(Calc.fMC);
            MultiF tmp = new MultiF(2);
            imax = (int)((Math.Log(1024d * (Calc.fMC * MultiID.muDMax + 3) / 2788d) / Math.Log(2d)) + 1);
            maxprec = 0.0f;
            if (SpeedUp) maxprec = speedadd;

            Common.DoubleSpace();
            MultiID.Diag("Starting Pi");

            jMax = (Calc.fMC - 1) * MultiID.muDMax + 1;

            msg = "  Starting to compute Pi by Gauss-Legendre algorithm, " + jMax + " decimal digits";
            int tot = 0;
            MultiID.WriteT(msg, ref tot);
            if (SpeedUp) MultiID.WriteTLn("");
            else MultiID.WriteTLn(" without speed up", ref tot);
            MultiFD.SetTo1F(1, x);	// x := 1.0
            MultiFD.SetTo1F(2, temp);	// temp := 2
            SqRtIvF(temp, temp);			// temp := 1/sqrt(2)
            MultiFD.ValueF("0.25", out i, a);	// a := 0.25
            MultiFD.SetTo1F(-1, tmp);			// tmp := -1
            for (i = 1; i <= imax; i++)
            {
                MultiID.MuInterrupt();
                if (MultiID.muErr) break;
                if (MultiID.muAbort)
                {
                    MultiID.Diag("Operator abort");
                    break;
                }
                MultiID.Diag("Starting Iteration");

                msg = "  Start of iteration number " + i + " of " + imax;
                MultiID.WriteLn(msg);

                MultiFD.SetToF(x, b);	// b := x			// b = y0
                MultiFD.RAddF(temp, x);	// x := x + temp	// y_{n+1} = (y_n + t_n)/2
                MultiFD.RDiv1F(2, x);			// x := x / 2
                MultiFD.RMulF(b, temp);	// temp := temp * b		// t_{n+1} = sqrt(y_n * t_n)
                maxprec += maxprec; // optimize precision...
                MultiFD.SqRootF(temp, x, (int)maxprec, temp);	// temp := sqrt (temp)
                MultiFD.RSubF(x, b);	// b := x - b		// Fn = y_n - x
                MultiFD.RSqF(b);		// b := b * b		// Fn*Fn
                MultiFD.RMulF(tmp, b);	// b := b * tmp
                MultiFD.RAddF(b, a);	// a := a + b
                MultiFD.RAddF(tmp, tmp);	// tmp := tmp + tmp
            }
            if (!MultiID.muAbort && !MultiID.muErr)
            {
                MultiID.Diag("All done but...");
                MultiID.WriteLn("  All done but ((x+y)^2) / (4*t)");
                MultiFD.RAddF(temp, x);	// x := x + temp
                MultiFD.RSqF(x);		// x := x * x
                MultiFD.RDivF(a, x);	// x := x / a
                MultiFD.ValueF("0.25", out i, tmp);	// tmp := 0.25
                MultiFD.RMulF(tmp, x);	// x := x * tmp
                MultiID.Diag("Pi is done");
                MultiID.WriteLn2("  All done computing Pi");
                DT = MultiID.TimerF() - DT;
                msg = string.Format("PiGL, DT = {0:0.00} sec.  ", DT);
                MultiID.WriteTDLn(msg);
            }
            else
            {
                MultiFD.ReSizeF(1, x);
            }
        }
        /// <summary>
        /// Program to evaluate PI use Arifmetic-Geometrical - Mean algorithm
        /// </summary>
        /// <param name="x"></param>
        /// <param name="SpeedUp"></param>
        public static void PiAGM(MultiF x, bool SpeedUp) // Off GPrecF
        {
            int i, jMax, imax;
            string msg;
            int extracalc; // extra calculations for speed up with reset precision, 0 default or 1 speed up

            // the Schoenhage method:
            int stPrecisionDec = Calc.fMC;
            double DT;
            DT = MultiID.TimerF();
            MultiFD.ReSizeF(Calc.fMC, x);	// no reduction yet, tho...
            MultiF a = new MultiF(Calc.fMC);
            MultiF y = new MultiF(Calc.fMC);
            MultiF b = new MultiF(Calc.fMC);
            MultiF tmp = new MultiF(Calc.fMC);
            imax = (int)((Math.Log(1024d * (Calc.fMC * MultiID.muDMax + 3) / 2788d) / Math.Log(2d)) + 1);
            Common.DoubleSpace();
            MultiID.Diag("Starting Pi");
            jMax = (Calc.fMC - 1) * MultiID.muDMax + 2;
            msg = "  Starting to compute Pi by Schoenhage's AGM algorithm, " + jMax + " decimal digits";
            MultiID.WriteLn(msg);
            if (MultiID.muAbort || MultiID.muErr)
            {
                MultiFD.ReSizeF(1, x);
            }
            else
            {
                if (SpeedUp)
                {
                    MultiFD.SetTo1F(2, y);			// y := 2
                    SqRtIvF(y, y);			// y := 1 / sqrt(y)
                    MultiFD.Div1F(y, 2, x);		// x := y / 2
                    MultiFD.SetToF(x, tmp);		// tmp := x
                    MultiFD.ValueF("0.5", out i, b);	// b := 0.5
                    MultiFD.AddF(b, x, b);	// b := x + b
                    MultiFD.ValueF("0.125", out i, a);	// a := 0.125
                    MultiFD.SubF(tmp, a, tmp);	// tmp := tmp - a
                    MultiFD.Mul1F(a, 3, a);	// a := a * 3
                    MultiFD.AddF(x, a, x);	// x := x + a
                    MultiFD.Mul1F(tmp, 2, tmp);		// tmp := tmp * 2
                    extracalc = 1;
                }
                else
                {
                    MultiFD.SetTo1F(1, b);			// b := 1
                    MultiFD.SetTo1F(1, x);			// x := 1
                    MultiFD.ValueF("0.5", out i, y);	// y := 0.5
                    MultiFD.SetToF(y, tmp);		// tmp := y
                    extracalc = 0;
                    imax += 1;	// additional to current startig precision point...
                }

                long xpPrecDec_x = 0; // extra precision over Precision
                for (i = 1; extracalc < 30; extracalc++)
                {
                    MultiID.MuInterrupt();
                    if (MultiID.muErr) break;
                    if (MultiID.muAbort)
                    {
                        MultiID.Diag("Operator abort");
                        break;
                    }
                    MultiID.Diag("Starting Iteration");
                    msg = "  Start of iteration number " + i + " of " + imax;

                    MultiID.WriteLn(msg);
                    MultiFD.AddF(x, y, a);		// a := x + y		// a(n) = x(n) + y(n)
                    MultiFD.Div1F(a, 4, a);		// a := a / 4		// a(n) = 1/4 (x(n) + y(n))
                    MultiFD.SqRootF(y, y);		// y := sqrt(y)		// y(n) = Sqrt(x(n) * y(n))
                    MultiFD.AddF(b, y, b);		// b := b + y		// b(n) = b(n) + y(n)
                    MultiFD.Div1F(b, 2, b);		// b := b / 2		// b(n) = (b(n) + y(n))/2
                    MultiFD.SqF(b, x);		// x := b * b		// x(n) = (b(n) + y(n))^2/4
                    MultiFD.SubF(x, a, y);		// y := x - a 		// y(n+1) = (b(n) + y(n))^2/4 - 1/4 (x(n) + y(n))
                    MultiFD.Mul1F(y, 2, y);		// y := y * 2
                    MultiFD.SubF(x, y, a);		// a := x - y
                    int a_exp;
                    a_exp = 1 << (extracalc + 1); // mul 2
                    MultiFD.Mul1F(a, a_exp, a);
                    MultiFD.SubF(tmp, a, tmp);	// tmp := tmp - a // tmp(n+1) = tmp(n) - 2^(n+1) * (b(n) + y(n))^2/4 - 1/4 (x(n) + y(n))

                    if (xpPrecDec_x >= stPrecisionDec / 2)
                        break;

                    // guess for next iteration; does not account for any roundoff error for x, tmp or the loop counter...
                    xpPrecDec_x = -a.N - a.C - 2;
                    i += 1;
                }
                if (!MultiID.muAbort && !MultiID.muErr)
                {
                    MultiID.Diag("All done but...");
                    MultiID.WriteLn("  All done but calculation pi = 2*a*a/t");
                    MultiFD.SqF(b, b);		// b := b * b
                    MultiFD.Mul1F(b, 2, b);	// b := b * 2
                    MultiFD.DivF(b, tmp, x);	// x := b / tmp
                    MultiID.Diag("Pi is done");
                    MultiID.WriteLn2("  All done computing Pi");
                    DT = MultiID.TimerF() - DT;
                    msg = string.Format("PiAGM, DT = {0:0.00} sec.  ", DT);
                    MultiID.WriteTDLn(msg);
                }
                else
                {
                    MultiFD.ReSizeF(1, x);
                }
            }
        }
    }
}
