/*
 * Extended-precision calculator functions over MultiF values and the named number slots in
 * Common.nList: arithmetic wrappers, powers, factorial and Fibonacci, the gamma and zeta families,
 * error and incomplete gamma functions, trig and hyperbolic functions with their inverses, exp and
 * ln, modulus, GCD/LCM, and digit output. Most methods taking a slot index zI write their result
 * there; RxxxN forms read and overwrite slot zI, and xxxNF forms do the work. Most top-level
 * methods save MultiFD.expanded, Calc.fMC and MultiID.mMax, call Expand for guard blocks, and
 * restore all three before Calc.NormN. Scratch values are MultiF objects freed by MultiFD.DoneF or
 * list slots from Common.InitNAdd freed by Common.LDelete.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace MyNamespace
{
    /// <summary>
    /// Only static members are used, but the constructor still matters: it sets limFac and fills
    /// the coefficient table c, which FacNF, GamNF, BinoGN and GammaSeries all read.
    /// </summary>
    public class XPCalLst
    {
        /// <summary>
        /// Throw-away result of the `bo = target | value` statements used across this class, where
        /// the overloaded | on MultiF loads value into target (inline comments such as 'z = 0' and
        /// 'numerator = 1 - y' mark such statements); nothing in this class reads bo back.
        /// </summary>
        public static bool bo;
        /// <summary>
        /// Polynomial coefficients for GammaSeries, 27 entries filled by InitGammaSeries;
        /// GammaSeries reads c[1] through c[26], so c[0] only pads the index.
        /// </summary>
        public static Double[] c;
        /// <summary>
        /// Cut-off between the repeated-multiplication factorial and the asymptotic gamma route; it
        /// is 2000 after construction and 0 before any instance exists.
        /// </summary>
        public static int limFac;

        public XPCalLst()
        {
            // FacNF multiplies out factorials of integers up to this value, and GamNF sends
            // positive integers up to limFac + 1 back to FacNF, so both routines split at the same
            // boundary: for example 1500! is a product loop, while 2500! goes through GamNF(2501).
            limFac = 2000;
            // The gamma coefficient table must be filled before GammaSeries (used by GamNF1) is
            // called.
            InitGammaSeries();
        }

        /// <summary>
        /// Widens working precision once: the unwidened fMC and mMax are saved in MultiFD.fMCB and
        /// mMaxB, fMC grows by fGuard blocks and mMax by fGuard + 1, capped at muNMax. Callers keep
        /// their own copies of expanded, fMC and mMax and put them back afterwards, because Expand
        /// itself never undoes anything.
        /// </summary>
        public static void Expand()
        {
            // Nested calls find the flag already set and change nothing, so guard blocks are added
            // only by the outermost caller. Example: ErfN expands, then ErfCNF reaches GamQN,
            // whose Expand is a no-op.
            if (!MultiFD.expanded)
            {
                MultiFD.expanded = true;
                // fMCB keeps the precision the user asked for; SinQuadN compares an angle's size
                // against it.
                MultiFD.fMCB = Calc.fMC;
                Calc.fMC = Calc.fMC + MultiFD.fGuard;
                MultiFD.mMaxB = MultiID.mMax;
                // Example: fMC 10, mMax 11, fGuard 2 gives fMC 12 and mMax 14, unless muNMax is
                // smaller.
                MultiID.mMax = MultiID.mMax + MultiFD.fGuard + 1;
                if (MultiID.mMax > MultiID.muNMax)
                {
                    MultiID.mMax = MultiID.muNMax;
                }
            }
        }

        /// <summary>
        /// R-prefixed forms take slot zI as the left operand and store the result back into zI.
        /// </summary>
        public static void RAddN(MultiF x, int zI)
        {
            AddN(Common.nList[zI], x, zI);
        }

        public static void RSubN(MultiF x, int zI)
        {
            SubN(Common.nList[zI], x, zI);
        }

        /// <summary>
        /// The sum goes into a fresh fMC-block temporary and is then copied into the slot with
        /// SetToN. Because of this, x or y may be nList[zI] itself without being overwritten
        /// mid-operation. The temporary is released afterwards; SubN, MulN and DivN follow the same
        /// pattern.
        /// </summary>
        public static void AddN(MultiF x, MultiF y, int zI)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.AddF(x, y, z);
            Calc.SetToN(z, zI);
            MultiFD.DoneF(z);
        }

        /// <summary>
        /// Computes x - y by the same temporary-then-copy pattern as AddN, so the operands may
        /// alias slot zI.
        /// </summary>
        public static void SubN(MultiF x, MultiF y, int zI)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.SubF(x, y, z);
            Calc.SetToN(z, zI);
            MultiFD.DoneF(z);
        }

        /// <summary>
        /// Stores a small integer through a 2-block temporary; used for constants such as 0, 1, 4
        /// and 90.
        /// </summary>
        public static void SetTo1N(int d1, int zI)
        {
            MultiF t = new MultiF(2);
            MultiFD.SetTo1F(d1, t);
            Calc.SetToN(t, zI);
            MultiFD.DoneF(t);
        }

        /// <summary>
        /// Loads a double through a 4-block temporary before copying it into the slot.
        /// </summary>
        public static void SetToDbN(Double db, int zI)
        {
            MultiF t = new MultiF(4);
            MultiFD.SetToDbF(db, t);
            Calc.SetToN(t, zI);
            MultiFD.DoneF(t);
        }

        /// <summary>
        /// Adds a small integer to slot zI; a negative d1 subtracts, as RAdd1N(-1, ...) does in
        /// ExpLN and ACosHN.
        /// </summary>
        public static void RAdd1N(int d1, int zI)
        {
            MultiF x = new MultiF(2);
            MultiFD.SetTo1F(d1, x);
            RAddN(x, zI);
            MultiFD.DoneF(x);
        }

        /// <summary>
        /// Copies x into the slot first, then adds d1 in place, so x itself is left unchanged.
        /// </summary>
        public static void Add1N(MultiF x, int d1, int zI)
        {
            Calc.SetToN(x, zI);
            RAdd1N(d1, zI);
        }

        /// <summary>
        /// Ends the current output line in outF and counts it. When line reaches 60, it writes a
        /// page footer and advances page, so FormatN's listings come out in 60-line pages.
        /// </summary>
        public static void NewLine(StreamWriter outF, ref int line, ref int page)
        {
            MultiID.WriteLn((RichTextBox)null, outF);
            line += 1;
            // On the 60th line the counter restarts at 0; FormatN's final loop relies on this
            // reset to detect the end of a page.
            if (line == 60)
            {
                // Progress note on the console, suppressed when Common.quiet is set.
                if (!Common.quiet)
                {
                    MultiID.WriteLn("Page " + page);
                }
                line = 0;
                MultiID.WriteLn((RichTextBox)null, outF);
                // The footer's page number is indented by 27 spaces, followed by two more line
                // breaks.
                MultiID.WriteLn((RichTextBox)null, outF, Common.StringOf(27, " ") + "Page " + page);
                MultiID.WriteLn2((RichTextBox)null, outF);
                MultiID.WriteLn2((RichTextBox)null, outF);
                page += 1;
            }
        }

        /// <summary>
        /// Used for output bases other than 10: writes a "Base(b)" header, the slot name with " =",
        /// and the number formatted by MultiFD.WriteF.
        /// </summary>
        public static void FormatNB(StreamWriter outF, int zI)
        {
            int tot = 0;
            MultiID.WriteLn((RichTextBox)null, outF);
            MultiID.WriteTLn2((RichTextBox)null, outF, "Base(" + MultiID.baseO + ")", ref tot, 0);
            MultiID.WriteT((RichTextBox)null, outF, Common.nList[zI].Nm + " =", ref tot, 0);
            MultiFD.WriteF((RichTextBox)null, outF, Common.nList[zI], ref tot, 0);
            MultiID.WriteLn((RichTextBox)null, outF);
        }

        /// <summary>
        /// Writes slot zI to a file in decimal as "name = m.n E±exp" followed by the mantissa
        /// digits. Digits are grouped in fives with 50 per line, and an extra break after every
        /// 250. The closing line gives the exponent and the digit count, and blank lines then pad
        /// out the current 60-line page.
        /// </summary>
        public static void FormatN(StreamWriter outF, int zI)
        {
            // Only base 10 uses the digit-string layout below; every other base goes to FormatNB.
            if (MultiID.baseO != 10)
            {
                FormatNB(outF, zI);
                return;
            }
            string nm = Common.nList[zI].Nm;
            int n = Common.nList[zI].N;

            int got, w, d1, i;
            string nextD, expD, stE;
            int leaD0N, ldd, page;

            // Adding baseM to the top block and turning it into text gives a leading '1' followed
            // by the block's digits with its leading zeros kept. The index bound muDMax + 1 used
            // below relies on this. Example: muDMax 4, baseM 10000, block 37 gives "10037".
            int muL = MultiID.baseM + Common.nList[zI].V[n - 1];
            nextD = muL.ToString();
            d1 = 1;
            // Scans past the leading '1' to the first nonzero digit, stopping at the last
            // position. For "10037", d1 moves through 2 and 3 (both '0') and stops at 4 (the '3').
            do
            {
                d1 += 1;
            }
            while (!(nextD[d1 - 1] != '0' || d1 == MultiID.muDMax + 1));
            // Number of leading zeros in the top block (2 in the "10037" example).
            leaD0N = d1 - 2;
            page = 1;
            MultiID.WriteLn((RichTextBox)null, outF);
            MultiID.WriteLn2((RichTextBox)null, outF);
            Decimal e10 = Common.nList[zI].C;
            // Decimal exponent for a single digit before the point. muDMax·(C + n) counts digit
            // positions up to the top of the top block, where C is the block exponent of the
            // lowest stored block. Subtract the leading zeros and one more. Example: muDMax 4, C
            // 0, n 1, block 37 gives 4 - 2 - 1 = 1, so 3.7E+1.
            e10 = MultiID.muDMax * (e10 + (Decimal)n) - (Decimal)leaD0N - 1;
            if (e10 >= 0)
            {
                stE = "+";
            }
            else
            {
                stE = "-";
            }
            Decimal d = Math.Abs(e10);
            expD = d.ToString();
            ldd = expD.Length;
            // Inserts commas into the exponent every muDpG digits, counting from the right.
            // Example: muDpG 3, "12345": ldd 5, gn = 4/3 = 1, mDA = 6 - 3 = 3, so a comma goes
            // before index 2, giving "12,345". A zero muDpG disables grouping.
            if (ldd > MultiID.muDpG & MultiID.muDpG != 0)
            {
                int mDA = ldd + 1;
                int gn = (ldd - 1) / MultiID.muDpG;
                for (i = 1; i <= gn; i++)
                {
                    mDA -= MultiID.muDpG;
                    expD = expD.Substring(0, mDA - 1) + "," + expD.Substring(mDA - 1);
                }
            }
            MultiID.WriteLn2((RichTextBox)null, outF, nm + " = m.n E" + stE + expD + ", m.n =");
            // w is the line counter handed to NewLine; it starts at 6, so the first page breaks
            // after 54 more line endings.
            w = 6;
            if (Common.nList[zI].S)
            {
                // S set means negative; only a minus sign is printed, never a plus.
                MultiID.Write((RichTextBox)null, outF, "-");
            }
            // The first significant digit and the point go on one line, and the remaining mantissa
            // digits start on the next.
            MultiID.Write((RichTextBox)null, outF, nextD.Substring(d1 - 1, 1) + ".");
            NewLine(outF, ref w, ref page);
            got = 0;
            // For a one-block number, trailing zeros of that block are dropped so the mantissa
            // does not end in padding zeros. Multi-block numbers trim only their last block,
            // further down.
            ldd = MultiID.muDMax + 1;
            if (n == 1)
            {
                while (nextD[ldd - 1] == '0')
                {
                    ldd -= 1;
                }
            }
            // If nothing follows the first digit, a lone "0" is printed so the mantissa reads like
            // "5.0", and it is counted as one digit.
            if (d1 >= ldd & n == 1)
            {
                MultiID.Write((RichTextBox)null, outF, "0");
                got = 1;
            }
            // Rest of the top block, with a space after every fifth digit.
            while (d1 < ldd)
            {
                d1 += 1;
                MultiID.Write((RichTextBox)null, outF, nextD.Substring(d1 - 1, 1));
                got += 1;
                if (got % 5 == 0)
                {
                    MultiID.Write((RichTextBox)null, outF, " ");
                }
            }
            // Lower blocks are printed from the next most significant one down (V[n-2] to V[0]).
            // Each is padded to muDMax digits by the same baseM trick, and starting d1 at 2 skips
            // the leading '1'. Only the final block has its trailing zeros trimmed.
            for (i = 2; i <= n; i++)
            {
                muL = MultiID.baseM + Common.nList[zI].V[n - i];
                nextD = muL.ToString();
                ldd = MultiID.muDMax + 1;
                if (i == n)
                {
                    while (nextD[ldd - 1] == '0')
                    {
                        ldd -= 1;
                    }
                }
                for (d1 = 2; d1 <= ldd; d1++)
                {
                    MultiID.Write((RichTextBox)null, outF, nextD.Substring(d1 - 1, 1));
                    got += 1;
                    // Every 50th digit ends the line; at multiples of 250 NewLine runs twice,
                    // leaving a blank line between 250-digit groups. Example: digit 250 triggers
                    // both breaks, digit 300 one break, and digit 305 only a space.
                    if (got % 250 == 0)
                    {
                        NewLine(outF, ref w, ref page);
                    }
                    if (got % 50 == 0)
                    {
                        NewLine(outF, ref w, ref page);
                    }
                    else if (got % 5 == 0)
                    {
                        MultiID.Write((RichTextBox)null, outF, " ");
                    }
                }
            }
            // Closes a partly filled last line; a line that ended exactly at 50 digits was already
            // closed.
            if (got % 50 != 0)
                NewLine(outF, ref w, ref page);
            // The sign is worked out again from the same formula; the exponent digits reused on
            // the closing line are those in expD from the first pass.
            e10 = Common.nList[zI].C;
            e10 = MultiID.muDMax * (e10 + (Decimal)n) - (Decimal)leaD0N - 1;
            if (e10 >= 0)
            {
                stE = "+";
            }
            else
            {
                stE = "-";
            }
            // got now also counts the digit before the point, so the figure in parentheses is the
            // total number of mantissa digits printed.
            got += 1;
            MultiID.Write((RichTextBox)null, outF, "E" + stE + expD + " (" + got + ")");
            NewLine(outF, ref w, ref page);
            // Emits blank lines until NewLine wraps the counter to 0, so the next listing begins
            // on a fresh page.
            while (w != 0)
            {
                NewLine(outF, ref w, ref page);
            }
        }

        /// <summary>
        /// Multiplies slot zI by a small integer through a 2-block temporary.
        /// </summary>
        public static void RMul1N(int d1, int zI)
        {
            MultiF t = new MultiF(2);
            MultiFD.SetTo1F(d1, t);
            RMulN(t, zI);
            MultiFD.DoneF(t);
        }

        /// <summary>
        /// Copies x into the slot, then multiplies it there by d1.
        /// </summary>
        public static void Mul1N(MultiF x, int d1, int zI)
        {
            Calc.SetToN(x, zI);
            RMul1N(d1, zI);
        }

        /// <summary>
        /// The product goes into an fMC-block temporary first, so x, y and nList[zI] may be the
        /// same object, as RSqN and RMulN rely on.
        /// </summary>
        public static void MulN(MultiF x, MultiF y, int zI)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.MulF(x, y, z);
            Calc.SetToN(z, zI);
            MultiFD.DoneF(z);
        }

        public static void RMulN(MultiF x, int zI)
        {
            MulN(Common.nList[zI], x, zI);
        }

        /// <summary>
        /// Stores x squared in slot zI; x is read twice by the same MulN call.
        /// </summary>
        public static void SqN(MultiF x, int zI)
        {
            MulN(x, x, zI);
        }

        /// <summary>
        /// Squares slot zI in place; safe because MulN builds the result in a temporary.
        /// </summary>
        public static void RSqN(int zI)
        {
            MulN(Common.nList[zI], Common.nList[zI], zI);
        }

        /// <summary>
        /// Raises b to an integer power by binary exponentiation, storing into slot yI. Each pass
        /// uses the low bit of |p| to decide whether to multiply the result by the current base,
        /// then halves |p| and squares the base. Example p = 5: the bit is odd, so y = b; p becomes
        /// 2, base b²; even; p becomes 1, base b⁴; odd, so y = b·b⁴ = b⁵; p becomes 0. With MFlag
        /// set, each product is reduced modulo nList[fMBI].
        /// </summary>
        public static void PowIF(int yI, MultiF b, MultiF p, bool MFlag, int fMBI)
        {
            int bL;
            /* result[yI] = base [b] pow integer [p] */
            int exptL;
            bool done;
            int ex;
            bool exT = MultiFD.expanded;
            int fMCT = Calc.fMC;
            int mMaT = MultiID.mMax;

            // Precision is widened before the zero-base test, so every return path below restores
            // the three saved values itself.
            Expand();
            bool neg = p.S;
            // Zero base: the slot is cleared first, a negative exponent reports an error, and a
            // zero exponent gives 0^0 = 1; 0 to a positive power stays 0.
            if (MultiFD.ZTestF(b))
            {
                Calc.ClearN(yI);
                if (neg)
                {
                    MultiID.MuWriteErr("Cannot raise zero to a negative power");
                }
                else if (MultiFD.ZTestF(p))
                {
                    SetTo1N(1, yI);
                }

                MultiFD.expanded = exT;
                Calc.fMC = fMCT;
                MultiID.mMax = mMaT;
                return;
            }
            done = false;
            // Base and exponent are copied into temporary slots because both are changed in the
            // loop (squared and halved); the caller's b and p are left untouched.
            Common.InitNAdd(1, "PowIF-bL", out bL);
            Calc.SetToN(b, bL);
            Common.InitNAdd(1, "PowIF-pL", out exptL);
            Calc.SetToN(p, exptL);
            // The exponent's sign is dropped so halving drives it to zero; a negative exponent is
            // handled by the reciprocal after the loop.
            Common.nList[exptL].S = false;
            SetTo1N(1, yI);
            do
            {
                // When C is 0 the lowest stored block is the units block, so its parity is the
                // exponent's low bit. A positive C means the units block is an implied zero, which
                // reads as even.
                if (Common.nList[exptL].C <= 0)
                {
                    ex = Common.nList[exptL].V[Common.nList[exptL].C];
                }
                else
                {
                    ex = 0;
                }
                if ((ex % 2) != 0)
                {
                    MulN(Common.nList[bL], Common.nList[yI], yI);
                }
                // Reduction runs after every step, so the value carried into the next
                // multiplication stays below the modulus.
                if (MFlag)
                {
                    RModN(Common.nList[fMBI], yI);
                }
                // Dividing by 2 and truncating shifts |p| right by one bit.
                RDiv1N(2, exptL);
                RIntN(exptL);
                if (Common.ZTestN(exptL))
                {
                    done = true;
                }
                else
                {
                    // The base is squared only when bits remain, which skips one useless squaring
                    // at the end.
                    MulN(Common.nList[bL], Common.nList[bL], bL);
                    if (MFlag)
                    {
                        RModN(Common.nList[fMBI], bL);
                    }
                }
                // An operator abort leaves slot yI cleared.
                if (MultiID.muAbort)
                {
                    Calc.ClearN(yI);
                    done = true;
                }
            } while (!done);
            Common.LDelete(exptL);
            Common.LDelete(bL);
            // For a negative exponent the result is inverted, so b^-3 becomes 1/b³.
            if (neg)
            {
                RInvN(yI);
            }
            // Precision is restored before NormN, so the result is normalized at the caller's
            // precision.
            MultiFD.expanded = exT;
            Calc.fMC = fMCT;
            MultiID.mMax = mMaT;
            Calc.NormN(yI);
        }

        /// <summary>
        /// General power into slot yI. A non-negative block exponent C means p has no fractional
        /// blocks, so integer exponents and any zero base go to PowIF. A negative base with a
        /// fractional exponent is an error. Anything else is exp(p·ln b), optionally reduced modulo
        /// nList[fMBI].
        /// </summary>
        public static void PowMF(int yI, MultiF b, MultiF p, bool MFlag, int fMBI)
        {
            int tL;
            /* result[yI] = base [b] pow any number [p] */
            bool exT = MultiFD.expanded;
            int fMCT = Calc.fMC;
            int mMaT = MultiID.mMax;

            Expand();
            // PowIF saves and restores precision again; its Expand is a no-op here because this
            // method has already widened it.
            if ((p.C >= 0) | (MultiFD.ZTestF(b)))
            {
                PowIF(yI, b, p, MFlag, fMBI);
                MultiFD.expanded = exT;
                Calc.fMC = fMCT;
                MultiID.mMax = mMaT;
                Calc.NormN(yI);
                return;
            }
            // Real powers of negative numbers are undefined here, so the slot is cleared after the
            // error report.
            if (b.S)
            {
                MultiID.MuWriteErr("Cannot raise negative number to a non-integer power");
                MultiFD.expanded = exT;
                Calc.fMC = fMCT;
                MultiID.mMax = mMaT;
                Calc.ClearN(yI);
                return;
            }
            // Computes ln b into a temporary slot, scales it by p, and takes exp of the product
            // into yI.
            Common.InitNAdd(1, "PowMF-tI", out tL);
            LnN(b, tL);
            RMulN(p, tL);
            ExpN(Common.nList[tL], yI);
            if (MFlag)
            {
                RModN(Common.nList[fMBI], yI);
            }
            Common.LDelete(tL);
            MultiFD.expanded = exT;
            Calc.fMC = fMCT;
            MultiID.mMax = mMaT;
            Calc.NormN(yI);
        }

        /// <summary>
        /// fMBI only matters when MFlag is true, so 0 is passed as a placeholder.
        /// </summary>
        public static void PowN(MultiF b, MultiF p, int zI)
        {
            int fMBI = 0;
            PowMF(zI, b, p, false, fMBI);
        }

        /// <summary>
        /// Variant that returns into a MultiF: the power is built in a temporary slot and copied
        /// out with SetToFS; LerchN uses it for (a+k)^s.
        /// </summary>
        public static void PowNF(MultiF b, MultiF p, MultiF z)
        {
            int fMBI = 0;
            int zL;

            Common.InitNAdd(1, "Temp-PowNF-zI", out zL);
            PowMF(zL, b, p, false, fMBI);
            MultiFD.SetToFS(Common.nList[zL], z);
            Common.LDelete(zL);
        }

        /// <summary>
        /// Replaces slot zI with nList[zI] raised to p.
        /// </summary>
        public static void RPowN(MultiF p, int zI)
        {
            PowN(Common.nList[zI], p, zI);
        }

        /// <summary>
        /// Modular power using the named slot "FMB" as the modulus; LFindAdd finds the slot or
        /// creates it. A zero FMB gives a plain power.
        /// </summary>
        public static void PowMN(MultiF b, MultiF p, int zI)
        {
            int fMBI;

            Common.LFindAdd("FMB", out fMBI);
            // The destination may not be FMB itself, because reducing a value by itself would
            // destroy the modulus; FMB is cleared and nothing is computed.
            if (fMBI == zI)
            {
                MultiID.WriteTLn("Cannot set Top to PowM(x//  y), FMB cleared");
                Calc.ClearN(fMBI);
                return;
            }
            if (Common.ZTestN(fMBI))
            {
                PowMF(zI, b, p, false, fMBI);
            }
            else
            {
                PowMF(zI, b, p, true, fMBI);
            }
        }

        public static void RPowMN(MultiF p, int zI)
        {
            PowMN(Common.nList[zI], p, zI);
        }

        /// <summary>
        /// Divides slot zI by a small integer through a 2-block temporary; PowIF uses it to halve
        /// the exponent.
        /// </summary>
        public static void RDiv1N(int d1, int zI)
        {
            MultiF x = new MultiF(2);
            MultiFD.SetTo1F(d1, x);
            RDivN(x, zI);
            MultiFD.DoneF(x);
        }

        /// <summary>
        /// Copies u into the slot, then divides it there by d1.
        /// </summary>
        public static void Div1N(MultiF u, int d1, int zI)
        {
            Calc.SetToN(u, zI);
            RDiv1N(d1, zI);
        }

        /// <summary>
        /// Quotient u/d computed into an fMC-block temporary and then copied, so u or d may alias
        /// slot zI.
        /// </summary>
        public static void DivN(MultiF u, MultiF d, int zI)
        {
            MultiF x = new MultiF(Calc.fMC);
            MultiFD.DivF(u, d, x);
            Calc.SetToN(x, zI);
            MultiFD.DoneF(x);
        }

        /// <summary>
        /// Replaces slot zI with nList[zI] divided by d.
        /// </summary>
        public static void RDivN(MultiF d, int zI)
        {
            DivN(Common.nList[zI], d, zI);
        }

        /// <summary>
        /// Factorial of the integer part of x into slot zI. Negative x and values beyond a fixed
        /// parsed limit are rejected. When not in modular mode, an integer above limFac is computed
        /// as Γ(z+1) by GamNF. Otherwise the code multiplies z·(z-1)·…·2 into the slot, optionally
        /// reducing modulo nList[fMBI] and stopping early once the residue is zero.
        /// </summary>
        public static void FacNF(MultiF x, int zI, bool MFlag, int fMBI)
        {
            MultiF z;
            MultiF y;
            /* input [x] and output [nList[zI]] 
               MFlag   =true if name was FacM */

            if (x.S)
            {
                MultiID.MuWriteErr("Cannot take factorial of number < zero");
                Calc.ClearN(zI);

            }
            else
            {
                z = new MultiF(4);
                y = new MultiF(4);
                // Only the integer part counts: 5.7 is treated as 5.
                MultiFD.IntF(x, z);
                int yI;
                // Parses the upper limit from text into y; the index output yI is not used
                // afterwards.
                MultiFD.ValueF("4.05997,83000,01705,888E+18", out yI, y);
                // CompFF(a, b) is positive when b exceeds a, the same reading the LerchN range
                // check uses, so this tests whether z is above the parsed limit.
                if (MultiFD.CompFF(y, z) > 0)
                {
                    MultiID.MuWriteErr("Number too large for factorial function");
                    Calc.ClearN(zI);
                }
                else
                {
                    /* factLimit = 2000 */
                    if (MFlag)
                    {
                        // Modular mode is dropped when FMB is zero, so a zero modulus falls back
                        // to the plain factorial.
                        MFlag = !(Common.ZTestN(fMBI));
                    }
                    // y is reused to hold limFac for the method choice that follows.
                    bo = y | limFac;
                    // Large arguments without a modulus go to the gamma routine; z is bumped by
                    // one because z! = Γ(z+1).
                    if (!MFlag && MultiFD.CompFF(y, z) > 0)
                    {
                        z += 1;
                        GamNF(z, zI);
                        MultiFD.DoneF(y);
                        MultiFD.DoneF(z);
                    }
                    else
                    {
                        // Start from 1; nToGo is set to int.MaxValue until z is small enough to be
                        // read as an int.
                        SetTo1N(1, zI);
                        MultiID.nDone = 0;
                        MultiID.nToGo = int.MaxValue;
                        // y now holds int.MaxValue and is the bound for reading z with Get1F.
                        bo = y | int.MaxValue;
                        // Runs while z > 1, multiplying before decrementing: z = 5 gives 5·4·3·2 =
                        // 120, and z of 0 or 1 leaves the result 1.
                        while (MultiFD.CompFF(MultiFD.fOne, z) > 0)
                        {
                            MulN( z, Common.nList[zI], zI);
                            if (MFlag)
                            {
                                ModN(Common.nList[zI], Common.nList[fMBI], zI);
                                // Once the residue is zero, every later product stays zero, so the
                                // loop stops early.
                                if (MultiFD.ZTestF(Common.nList[zI]))
                                {
                                    break;
                                }
                            }
                            // An operator abort reports how many multiplies remain and leaves the
                            // slot cleared.
                            if (MultiID.muAbort)
                            {
                                MultiID.WriteLn("Factorial function aborted by operator, " + MultiID.nToGo + " multiplies to go");
                                Calc.ClearN(zI);
                                break;
                            }
                            z -= 1;
                            // The remaining count is refreshed only once z fits in an Int32, since
                            // Get1F reads into an int.
                            if (MultiFD.CompFF(y, z) <= 0)
                            {
                                MultiFD.Get1F(out MultiID.nToGo, z);
                            }
                            MultiID.nDone += 1;
                            if (MultiID.statReq2)
                            {
                                MultiID.statReq2 = false;
                                MultiID.WriteLn("Factorial function: (NDone=" + MultiID.nDone + " NToGo=" + MultiID.nToGo + ")");
                            }
                        }
                        // Progress counters are zeroed so the status display does not show stale
                        // figures.
                        MultiID.nToGo = 0;
                        MultiFD.DoneF(y);
                        MultiFD.DoneF(z);
                    }
                }
            }
        }

        /// <summary>
        /// Fibonacci number of the integer part of x by rounding φ^n/√5 with φ = (1+√5)/2, computed
        /// at reduced precision. The block count is estimated from |n| times 0.209 divided by
        /// muDMax, plus 4 blocks, and is never above the caller's precision. A negative n returns a
        /// negative result when |n| is even.
        /// </summary>
        public static void FibNF(MultiF x, int zI)
        {
            int fMCT = Calc.fMC;

            /* input [x] and output [nList[zI]] */
            int muL;
            MultiF r5 = new MultiF(fMCT);
            MultiF y = new MultiF(fMCT);

            MultiF z = new MultiF(4);
            int u;

            Common.InitNAdd(1, "FibNF-tI", out u);
            MultiFD.IntF(x, z);
            // Loads the factor 0.209 into r5 as the per-index scale of the digit estimate.
            MultiFD.ValueF("0.209", out muL, r5);
            MultiFD.MulF(r5, z, r5);
            MultiFD.Div1F(r5, MultiID.muDMax, r5);

            Double db;
            // The estimate is read as a double, passing 0 and muNMax as bounds.
            MultiFD.GetDbInF(out db, 0.0, MultiID.muNMax, r5);
            // Example: n 1000 and muDMax 9 give 0.209·1000/9 ≈ 23.2, so fMC = 23 + 4 = 27 blocks,
            // or fMC stays at fMCT if that is smaller.
            Calc.fMC = (int)db + 4;
            if (Calc.fMC > fMCT)
            {
                Calc.fMC = fMCT;
            }
            // The power uses |n|; the sign is dealt with after rounding.
            z.S = false;
            // r5 becomes √5, and y becomes (1 + √5) and then half of it, i.e. φ.
            bo = r5 | 5;
            MultiFD.RSqRtF(r5);
            bo = y | r5;
            y += 1;

            MultiFD.MulF(y, MultiFD.fHalf, y);

            // φ^|n| into the temporary slot u.
            PowN(y, z, u);
            // Divides by √5, adds one half and takes the integer part, which rounds to the nearest
            // integer.
            MultiFD.DivF(Common.nList[u], r5, y);
            y = y + MultiFD.fHalf;
            MultiFD.IntF(y, r5);
            // Negative n: the result's sign is set when the index is even, matching F(-n) =
            // (-1)^(n+1)·F(n). The test reads the lowest stored block of x; a nonzero z.C means
            // the units block is an implied zero and therefore even.
            if (x.S)
            {
                if ((z.C != 0) | ((x.V[0] & 1) == 0))
                {
                    r5.S = true;
                }
            }
            Calc.SetToN(r5, zI);
            Common.LDelete(u);
            MultiFD.DoneF(z);
            MultiFD.DoneF(y);
            MultiFD.DoneF(r5);
            // The reduced precision is undone before NormN.
            Calc.fMC = fMCT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Factorial wrapper. In modular mode fMC is doubled (up to Common.nMax), because a product
        /// of two residues needs about twice the blocks before reduction. The factorial is built in
        /// a temporary slot and copied to zI, so x may be nList[zI].
        /// </summary>
        public static void FacN(MultiF x, int zI, bool MFlag, int fMBI)
        {
            bool exT = MultiFD.expanded;
            int fMCT = Calc.fMC;
            int mMaT = MultiID.mMax;

            Expand();
            // A zero FMB cancels modular mode before the precision is doubled.
            if (MFlag)
            {
                MFlag = !(Common.ZTestN(fMBI));
            }
            if (MFlag)
            {
                Calc.fMC = Math.Min(2 * Calc.fMC, Common.nMax);
            }
            int muL;

            Common.InitNAdd(1, "FacN-tI", out muL);
            FacNF(x, muL, MFlag, fMBI);
            Calc.SetToN(Common.nList[muL], zI);
            Common.LDelete(muL);
            MultiFD.expanded = exT;
            Calc.fMC = fMCT;
            MultiID.mMax = mMaT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Fibonacci wrapper: widens precision, computes into a temporary slot so x may alias zI,
        /// and restores precision before normalizing.
        /// </summary>
        public static void FibN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fMCT = Calc.fMC;
            int mMaT = MultiID.mMax;

            Expand();

            int u;

            Common.InitNAdd(1, "FibN-tI", out u);
            FibNF(x, u);
            Calc.SetToN(Common.nList[u], zI);
            Common.LDelete(u);
            MultiFD.expanded = exT;
            Calc.fMC = fMCT;
            MultiID.mMax = mMaT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Sums x^k/(a+k)^s from k = 0 until adding a term no longer changes the sum at working
        /// precision, storing into slot zI. An |x| above 1 is rejected. Terms where a+k is zero are
        /// skipped. r carries x^k and ak carries a+k from one pass to the next.
        /// </summary>
        public static void LerchN(MultiF x, MultiF s, MultiF a, int zI)
        {
            /* Sum from k = 0 to Inf of x^k / (a + k)^s  for |x| <=1 */
            if (MultiFD.CompFF(MultiFD.fOne, x) > 0 ||
                MultiFD.CompFF(MultiFD.fMOne, x) < 0)
            {
                Calc.ClearN(zI);
                MultiID.MuWriteErr("LerchN: Cannot compute LerchPhi for |x| > 1");
            }
            else
            {
                // Precision is saved and widened only on the computing branch; the error branch
                // leaves it untouched.
                bool exT = MultiFD.expanded;
                int fMCT = Calc.fMC;
                int mMaT = MultiID.mMax;

                Expand();

                MultiF ak = new MultiF(Calc.fMC);
                MultiF y = new MultiF(Calc.fMC);
                MultiF ay = new MultiF(Calc.fMC);
                MultiF xk = new MultiF(Calc.fMC);
                MultiF r = new MultiF(Calc.fMC);
                MultiF z = new MultiF(Calc.fMC);
                /* z = 0 */
                bo = r | 1;
                bo = ak | a;
                bo = z | 0;

                // For s equal to 2, (a+k)² is formed by one multiplication instead of a call to
                // PowNF.
                bool bo2 = MultiFD.CompFF(s, MultiFD.fTwo) == 0;

                int n = 0;
                while (true)
                {
                    // A zero a+k would divide by zero, so that term is left out, but r and ak
                    // still advance below.
                    if (!MultiFD.ZTestF(ak))
                    {
                        // Polls for operator input and prints the current k when a status request
                        // is pending.
                        MultiID.MuInterrupt();
                        if (MultiID.statReq2)
                        {
                            Common.SingleSpace();
                            MultiID.WriteLn("LerchN: k = " + n);
                            MultiID.statReq2 = false;
                        }
                        if (MultiID.muAbort | MultiID.muErr)
                        {
                            Calc.ClearN(zI);
                            break;
                        }
                        // The sign of a+k is removed before the power, so PowNF does not see a
                        // negative base with a possibly fractional s; the sign is put back right
                        // after.
                        bool s0 = ak.S;
                        ak.S = false;
                        if (bo2)
                        {
                            bo = y | ak * ak;
                        }
                        else
                        {
                            PowNF(ak, s, y);
                        }
                        ak.S = s0;
                        // ay is the current term r/(a+k)^s.
                        bo = ay | r / y;
                        // xk keeps the sum before adding the term; equality afterwards means the
                        // term fell below the precision, which ends the loop.
                        bo = xk | z;
                        z += ay;
                        if (MultiFD.CompFF(xk, z) == 0)
                        {
                            Calc.SetToN(z, zI);
                            break;
                        }
                    }
                    // x^(k+1) and a+k+1 for the next pass; this runs even for skipped terms.
                    r = r * x;
                    ak += 1;
                    n += 1;
                }
                MultiFD.expanded = exT;
                Calc.fMC = fMCT;
                MultiID.mMax = mMaT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// Gamma of x into slot zI. Integers ≤ 0 are rejected, and positive integers up to limFac +
        /// 1 become (x-1)! through FacNF. Other values use the asymptotic series for ln Γ at a
        /// shifted point b = a + g, followed by exp, division by a(a+1)…(a+g-1), and the reflection
        /// formula when x &lt; -5.
        /// </summary>
        public static void GamNF(MultiF x, int zI)
        {
            /* input [x] and output [nList[zI]] */
            if ((x.C >= 0 && x.S) || MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("Cannot take gamma of integer <= zero");
                Calc.ClearN(zI);
            }
            else
            {
                MultiF y = new MultiF(4);
                // A non-negative block exponent with a positive sign means a positive integer;
                // small ones are cheaper as an exact factorial.
                if (x.C >= 0)
                {
                    bo = y | limFac + 1;
                    // Here CompFF(y, x) ≤ 0 means x ≤ limFac + 1.
                    if (MultiFD.CompFF(y, x) <= 0)
                    {
                        MultiF wI = new MultiF(x.N);
                        bo = wI | x - 1;
                        FacNF(wI, zI, false, 0);

                        MultiFD.DoneF(y);
                        MultiFD.DoneF(wI);
                        return;
                    }
                }
                MultiF bigNum = new MultiF(4);
                int bNi;

                // Positive and negative copies of the same parsed bound; x outside that range is
                // rejected.
                MultiFD.ValueF("+4.05997,83000,01705,88908,81E+18", out bNi, y);
                MultiFD.ValueF("-4.05997,83000,01705,88908,81E+18", out bNi, bigNum);
                if (MultiFD.CompFF(y, x) > 0 || MultiFD.CompFF(bigNum, x) < 0)
                {
                    MultiID.MuWriteErr("Number too large for gamma function");
                    Calc.ClearN(zI);
                    return;
                }
                else
                {
                    // For x < -5 the series is evaluated at a = 1 - x, and the reflection formula
                    // is applied at the end.
                    bo = y | -5;
                    bool flag1 = (MultiFD.CompFF(y, x) < 0);
                    MultiFD.DoneF(bigNum);
                    MultiFD.DoneF(y);

                    MultiF a = new MultiF(Calc.fMC);
                    MultiF b = new MultiF(Calc.fMC);

                    if (flag1)
                    {
                        bo = a | 1 - x;
                    }
                    else
                    {
                        bo = a | x;
                    }

                    // d0 is the working precision in decimal digits. g targets a shift point where
                    // the asymptotic series converges fast enough, and tN caps how many Bernoulli
                    // numbers are generated. Example: fMC 10 and muDMax 9 give d0 = 90, g =
                    // int(90^1.5/13 + 1) = int(66.7) = 66, and tN = 74.
                    double d0 = Calc.fMC * MultiID.muDMax;
                    int g = (int)((Math.Pow(d0, 1.5) / 13) + 1);
                    int tN = (int)(0.6 * d0 + 20);
                    // b = a - g with its sign flipped, i.e. g - a. If that is negative (a already
                    // past g), no shift is done; otherwise g becomes the whole number read from g
                    // - a, so b = a + g lands near the original g. Example: a = 3.5, g = 66 gives
                    // g - a = 62.5, and b ends up about 66.
                    bo = b | a;
                    b -= g;
                    b.S = !b.S;
                    if (b.S)
                    {
                        g = 0;
                    }
                    else
                    {
                        MultiFD.Get1F(out g, b);
                    }
                    bo = b | a + g;
                    MultiFD.DoneF(a);

                    MultiF kx = new MultiF(Calc.fMC);
                    // kx = (b - ½)·ln b - b + ½·ln(2π), the leading part of ln Γ(b).
                    bo = kx | b;
                    kx -= MultiFD.fHalf;
                    int tp;

                    Common.InitNAdd(1, "GamNF-tI", out tp);
                    Calc.SetToN(b, tp);
                    RLnN(tp);
                    MultiFD.MulF(kx, Common.nList[tp], kx);
                    kx -= b;
                    // Cached π slot, used here for ln 2π and later for the reflection.
                    int piPtr = GetPiPtr();
                    MulN(MultiFD.fTwo, Common.nList[piPtr], tp);
                    RLnN(tp);
                    MulN(MultiFD.fHalf, Common.nList[tp], tp);
                    kx = kx + Common.nList[tp];

                    // an and bn step through 2,4,6… and 1,3,5…, and eOk through b, b³, b⁵…, so
                    // term n is B(an)/(an·bn·eOk): B2/(2·1·b), then B4/(4·3·b³), and so on.
                    MultiF an = new MultiF(1);
                    an.V[0] = 2;
                    MultiF bn = new MultiF(1);
                    bn.V[0] = 1;
                    MultiF eOk = new MultiF(Calc.fMC);
                    bo = eOk | b;
                    MultiF b2 = new MultiF(Calc.fMC);
                    MultiFD.MulF(b, b, b2);
                    // Bernoulli numbers are generated up to min(tN, limBern) before the loop reads
                    // them through Calc.Bern.
                    int tQ = Math.Min(tN, Calc.limBern);
                    Common.GenBernI(tQ);
                    MultiF bC = new MultiF(Calc.fMC);
                    MultiF sum = new MultiF(Calc.fMC);
                    bool done = false;
                    // Each term is added to kx, and sum - kx is compared with zero; the loop stops
                    // when the term no longer changes kx.
                    do
                    {
                        MultiID.MuInterrupt();
                        Calc.Bern(an, tp);
                        MultiFD.MulF(an, bn, bC);
                        MultiFD.MulF(eOk, bC, bC);
                        MultiFD.DivF(Common.nList[tp], bC, bC);
                        MultiFD.AddF(kx, bC, sum);
                        MultiFD.SubF(sum, kx, bC);
                        if (MultiFD.ZTestF(bC))
                        {
                            done = true;
                        }
                        else
                        {
                            MultiFD.SetToF(sum, kx);
                            MultiFD.MulF(eOk, b2, eOk);
                            MultiFD.AddF(an, MultiFD.fTwo, an);
                            MultiFD.AddF(bn, MultiFD.fTwo, bn);
                        }
                    } while (!((done) | (MultiID.muAbort | MultiID.muErr)));
                    // Diagnostic report of the last Bernoulli index used.
                    if (MultiID.diagOn)
                    {
                        Int32 bN;

                        MultiFD.Get1F(out bN, an);
                        MultiID.WriteLn("Used Bernoulli number B(" + bN + ")");
                    }
                    // exp(kx) = Γ(b) in the temporary slot.
                    ExpN(kx, tp);
                    // bC accumulates (b-1)(b-2)…(b-g) = a(a+1)…(a+g-1); dividing Γ(b) by it gives
                    // Γ(a). An abort clears the result and resets bC to 1 to avoid a division by
                    // zero.
                    bo = bC | MultiFD.fOne;
                    tQ = 0;
                    while (tQ < g)
                    {
                        MultiFD.Add1F(b, -1, b);
                        MultiFD.MulF(bC, b, bC);
                        MultiID.MuInterrupt();
                        if (MultiID.muAbort || MultiID.muErr)
                        {
                            Calc.ClearN(tp);
                            bo = bC | 1;
                            break;
                        }
                        tQ++;
                    }
                    MultiFD.DoneF(sum);
                    DivN(Common.nList[tp], bC, tp);
                    MultiFD.DoneF(bC);
                    MultiFD.DoneF(b2);
                    MultiFD.DoneF(eOk);
                    MultiFD.DoneF(bn);
                    MultiFD.DoneF(an);
                    // Reflection Γ(x) = π/(sin(πx)·Γ(1-x)). sin(πx) is taken as sin(180·s
                    // degrees), with s = x mod 2.
                    if (flag1)
                    {
                        int s;

                        Common.InitNAdd(1, "GamNF-t2I", out s);
                        // s is the remainder of x by 2; the special cases below use exact values
                        // instead of a computed sine.
                        ModN(x, MultiFD.fTwo, s);
                        // A remainder of -½ gives sin = -1, so only the sign flips. A remainder of
                        // -3/2 gives sin = +1, so nothing is multiplied. Any other remainder goes
                        // through RSinN in degree mode, which is then switched back.
                        if (MultiFD.CompFF(Common.nList[s], MultiFD.fMHalf) == 0)
                        {
                            Common.nList[tp].S = !Common.nList[tp].S;
                        }
                        else if (MultiFD.CompFF(Common.nList[s], MultiFD.fM1P5) != 0) /* x -3/2 */
                        {
                            /* < and > -3/2 */
                            bool cD = Calc.degMode;
                            Calc.degMode = true;
                            RMul1N(180, s);
                            RSinN(s);
                            RMulN(Common.nList[s], tp);
                            Calc.degMode = cD;
                        }
                        // Finishes the reflection: π divided by sin·Γ(1-x).
                        DivN(Common.nList[piPtr], Common.nList[tp], tp);
                        Common.LDelete(s);
                    }
                    Calc.SetToN(Common.nList[tp], zI);
                    Calc.NormN(zI);
                    Common.LDelete(tp);
                    MultiFD.DoneF(kx);
                    MultiFD.DoneF(b);
                    return;
                }
            }
        }

        /// <summary>
        /// Alternating sum over odd numbers, 1 - 3^-a + 5^-a - …, into slot zI (the Dirichlet beta
        /// series). It sums terms up to n2 directly, adds half of the next term, then adds
        /// Bernoulli-number correction terms for the tail until they stop changing the total.
        /// Arguments below -313 are computed at a = 1 - x and mapped back with a sine factor,
        /// (2/π)^a and Γ(a). Zero gives ½ and negative odd integers give 0.
        /// </summary>
        public static void BetaNF(MultiF x, int zI)
        {
            // Value at zero is one half.
            if (MultiFD.ZTestF(x))
            {
                Calc.SetToN(MultiFD.fHalf, zI);
            }
            else
            if ((x.C == 0) & x.S && ((x.V[0] & 1) == 1))
            {
                // Negative odd integers give zero: C 0 means no fractional blocks, and an odd V[0]
                // makes the integer odd.
                Calc.ClearN(zI);
            }
            else
            {
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;
                MultiF a = new MultiF(Calc.fMC);
                MultiF eps = new MultiF(1);
                // eps holds -313; flag1 marks arguments below it, which use the reflected
                // argument.
                bo = eps | -313;

                bool flag1 = (MultiFD.CompFF(eps, x) < 0);
                MultiFD.DoneF(eps);
                if (flag1)
                {
                    bo = a | 1 - x;
                }
                else
                {
                    bo = a | x;
                }
                MultiF r3 = new MultiF(Calc.fMC);
                MultiF I1 = new MultiF(Calc.fMC);
                MultiF I1p = new MultiF(Calc.fMC);

                double db;
                db = Calc.fMC * MultiID.muDMax;
                // Number of direct terms grows with the square of the precision in digits, with a
                // floor of 300. Example: 90 digits give 90/300·90 + 5 = 32, which is raised to
                // 300, so n2 = 1201.
                int N1 = (int)(db / 300 * db + 5);
                if (N1 < 300)
                {
                    N1 = 300;
                }

                // n2 = 4·N1 + 1 is the first odd number not summed directly; half of its term is
                // added after the loop.
                int n2 = 4 * N1 + 1;
                MultiF k = new MultiF(1);
                bo = I1p | 0;
                MultiID.ADiag("BetaNF: n = " + N1);
                // a is negated so that PowN(k, a) yields k^-a; it is negated back afterwards.
                a.S = !a.S;
                bool minus = false;
                int Tpi;
                Common.InitNAdd(1, "BetaNF-tI", out Tpi);
                // Signs start negative at 3 and alternate; the k = 1 term (+1) is added at the
                // end.
                for (int i = 3; i < n2; i += 2)
                {
                    MultiID.MuInterrupt();
                    if (MultiID.muAbort || MultiID.muErr)
                    {
                        break;
                    }
                    minus = !minus;
                    bo = k | i;
                    PowN(k, a, Tpi);
                    Common.nList[Tpi].S = minus;
                    MultiFD.AddF(I1p, Common.nList[Tpi], I1p);
                }

                // Half of the first term past the direct sum, n2^-a; its sign is positive,
                // continuing the alternation.
                bo = k | n2;
                PowN(k, a, Tpi);
                MulN(Common.nList[Tpi], MultiFD.fHalf, Tpi);
                MultiFD.AddF(I1p, Common.nList[Tpi], I1p);
                a.S = !a.S;

                MultiF c = new MultiF(Calc.fMC);
                MultiF g = new MultiF(Calc.fMC);
                MultiF res4 = new MultiF(Calc.fMC);
                MultiF gk = new MultiF(Calc.fMC);
                MultiF bC = new MultiF(Calc.fMC);
                // Correction terms use c (powers of 4), g and I1 (rising products starting at a +
                // 1), and r3 = 4·n2^(a+1), which gains n2² and two more factorial factors after
                // each term.
                bo = c | 4;
                bo = g | a;
                g += 1;
                PowN(k, g, Tpi);
                MultiFD.Mul1F(Common.nList[Tpi], 4, r3);
                bo = g | a;
                bo = I1 | g;
                // Bernoulli numbers up to Calc.limBern are generated before the loop reads them.
                Common.GenBernI(Calc.limBern);
                // i is the Bernoulli index, 2, 4, 6…; the loop exits when a correction no longer
                // changes I1p, or on abort or error.
                for (int i = 2; true; )
                {
                    MultiID.MuInterrupt();
                    if (MultiID.muAbort || MultiID.muErr)
                    {
                        break;
                    }
                    bo = gk | i;
                    Calc.Bern(gk, Tpi);
                    MultiFD.SubF(c, MultiFD.fOne, bC);
                    MultiFD.MulF(bC, c, bC);
                    MultiFD.MulF(bC, I1, bC);
                    MultiFD.AddF(g, MultiFD.fOne, g);
                    MultiFD.MulF(g, I1, I1);
                    if (i > 2)
                    {
                        MultiFD.MulF(bC, g, bC);
                        MultiFD.AddF(g, MultiFD.fOne, g);
                        MultiFD.MulF(g, I1, I1);
                    }
                    MultiFD.MulF(bC, Common.nList[Tpi], bC);
                    MultiFD.DivF(bC, r3, bC);
                    MultiFD.AddF(I1p, bC, res4);
                    // The break leaves the loop once the sum is stable at working precision.
                    if (MultiFD.CompFF(I1p, res4) == 0)
                    {
                        MultiID.ADiag(
"Used Bernoulli number B(" + i + ")");
                        i += 1;
                        break;
                    }
                    MultiFD.SetToF(res4, I1p);
                    MultiFD.MulF(c, MultiFD.fFour, c);
                    MultiFD.MulF(r3, k, r3);
                    MultiFD.MulF(r3, k, r3);
                    bo = gk | i + 1;
                    MultiFD.MulF(r3, gk, r3);
                    bo = gk | i + 2;
                    MultiFD.MulF(r3, gk, r3);
                    i += 2;
                }
                MultiFD.DoneF(bC);
                MultiFD.DoneF(gk);
                MultiFD.DoneF(I1);
                MultiFD.DoneF(g);
                MultiFD.DoneF(c);
                MultiFD.DoneF(k);
                // Adds the k = 1 term.
                I1p += 1;
                // Maps β(1 - x) back to β(x) by multiplying by sin(90·(a mod 4) degrees), (2/π)^a
                // and Γ(a). A remainder of 1 has sine 1 and is skipped, and 3 only flips the sign.
                if (flag1)
                {
                    ModN(a, MultiFD.fFour, Tpi);
                    if (MultiFD.CompFF(Common.nList[Tpi], MultiFD.fOne) != 0)
                    {
                        if (MultiFD.CompFF(Common.nList[Tpi], MultiFD.fThree) == 0)
                        {
                            I1p.S = !I1p.S;
                        }
                        else
                        {
                            bool cD = Calc.degMode;
                            Calc.degMode = true;
                            RMul1N(90, Tpi);
                            RSinN(Tpi);
                            MultiFD.MulF(Common.nList[Tpi], I1p, I1p);
                            Calc.degMode = cD;
                        }
                    }
                    // π is looked up again because the earlier piPtr belongs to another scope.
                    int piPtr = GetPiPtr();
                    MultiFD.DivF(MultiFD.fTwo, Common.nList[piPtr], r3);
                    PowN(r3, a, Tpi);
                    MultiFD.MulF(Common.nList[Tpi], I1p, I1p);
                    GamNF(a, Tpi);
                    MultiFD.MulF(Common.nList[Tpi], I1p, I1p);

                }
                Calc.SetToN(I1p, zI);
                Calc.NormN(zI);
                Common.LDelete(Tpi);
                MultiFD.DoneF(res4);
                MultiFD.DoneF(I1p);
                MultiFD.DoneF(r3);
                MultiFD.DoneF(a);
                // Precision is restored here without Expand having been called in this method;
                // BetaN does the widening.
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                // Any abort or error during the loops leaves the slot cleared.
                if (MultiID.muAbort || MultiID.muErr)
                {
                    Calc.ClearN(zI);
                }
            }
        }

        /// <summary>
        /// Error function into slot zI. Arguments whose top block is at or above the first
        /// fractional block (about 1/baseM and up) take 1 - erfc(x). Smaller ones use the Maclaurin
        /// series 2/√π·Σ(-1)^n x^(2n+1)/(n!(2n+1)), summed until a term stops changing the total.
        /// </summary>
        public static void ErfNF(MultiF x, int zI)
        {
            // N + C is one past the top block's position; a value above -1 means the top block
            // sits at position -1 or higher.
            if (x.N + x.C > -1)
            {
                ErfCNF(x, zI);
                SubN(MultiFD.fOne, Common.nList[zI], zI);
            }
            else
            {
                MultiF n = new MultiF(Calc.fMC);
                MultiF xj = new MultiF(Calc.fMC);
                MultiF a = new MultiF(Calc.fMC);
                MultiF res1 = new MultiF(Calc.fMC);
                MultiF n3p1 = new MultiF(Calc.fMC);
                MultiF aPrev = new MultiF(Calc.fMC);
                MultiF f = new MultiF(Calc.fMC);
                MultiF x2 = new MultiF(Calc.fMC);
                bo = a | 1;
                bo = xj | 1;
                bo = f | 1;
                bo = n | 1;
                bo = n3p1 | 3;
                bo = x2 | x * x;
                while (true)
                {
                    MultiID.MuInterrupt();
                    if (MultiID.muAbort || MultiID.muErr)
                    {
                        break;
                    }
                    // xj becomes (-x²)^n/n! by multiplying by x², dividing by n and flipping the
                    // sign.
                    xj = xj * x2;
                    xj /= n;
                    xj.S = !xj.S;
                    // f is the term xj/(2n+1); n3p1 runs 3, 5, 7….
                    bo = f | xj / n3p1;
                    bo = aPrev | a;
                    a += f;
                    // Zero difference means the term no longer changes the sum.
                    bo = res1 | a - aPrev;
                    if (MultiFD.ZTestF(res1))
                    {
                        break;
                    }
                    n += 1;
                    n3p1 += 2;
                }
                if (MultiID.muAbort || MultiID.muErr)
                {
                    Calc.ClearN(zI);
                }
                else
                {
                    // Multiplies by 2x/√π to finish the series.
                    a *= 2;
                    a *= x;
                    int piPtr = GetPiPtr();
                    MultiFD.SqRootF(Common.nList[piPtr], f);
                    a /= f;
                    Calc.SetToN(a, zI);
                }
                MultiFD.DoneF(n3p1);
                MultiFD.DoneF(n);
                MultiFD.DoneF(f);
                MultiFD.DoneF(xj);
                MultiFD.DoneF(a);
            }
        }

        /// <summary>
        /// Complementary error function into slot zI: erfc(0) = 1, and for nonzero x the
        /// regularized upper gamma Q(½, x²). A negative x is mapped to 2 - Q.
        /// </summary>
        public static void ErfCNF(MultiF x, int zI)
        {
            if (MultiFD.ZTestF(x)) /* x == 0 */
            {
                Calc.SetToN(MultiFD.fOne, zI); /* return 1 */
            }
            else
            {
                MultiF x2 = new MultiF(Calc.fMC);
                bool xSign = x.S;
                MultiFD.MulF(x, x, x2);
                // x² loses the sign, so Q(½, x²) equals erfc(|x|).
                GamQN(MultiFD.fHalf, x2, zI);
                // erfc(-x) = 2 - erfc(x).
                if (xSign)
                {
                    SubN(MultiFD.fTwo, Common.nList[zI], zI);
                }
                MultiFD.DoneF(x2);
            }
        }

        /// <summary>
        /// Alternating series 1 - 2^-x + 3^-x - … into slot zI (the Dirichlet eta function). Zero
        /// gives ½ and negative even integers give 0. Terms for k from 2·tP down to tP+1 are
        /// weighted by partial binomial sums and divided by 2^tP, then plain terms for k = tP…1 are
        /// added. Arguments below -4 are computed at 1 - x and converted with a sine factor, (2π)
        /// power, Γ and powers of 2.
        /// </summary>
        public static void EtaNF(MultiF x, int zI)
        {
            MultiF z;

            /* If x == 0 then return 1/2 */
            if (MultiFD.ZTestF(x))
            {
                Calc.SetToN(MultiFD.fHalf, zI);
            }
            else
            {
                // Negative integer (non-negative C, sign set) that is even: a positive C means an
                // implied zero units block, otherwise V[0] is tested.
                if ((x.C >= 0 && x.S) && (x.C > 0 || (x.V[0] & 1) == 0))
                {
                    Calc.ClearN(zI);
                }
                else
                {
                    z = new MultiF(Calc.fMC);
                    MultiF MFour = new MultiF(1);
                    bo = MFour | -4;
                    // flag1 marks x < -4, which uses the reflected argument z = 1 - x.
                    bool flag1 = (MultiFD.CompFF(MFour, x) < 0);
                    MultiFD.DoneF(MFour);

                    if (flag1)
                    {
                        bo = z | 1 - x;
                    }
                    else
                    {
                        bo = z | x;
                    }

                    double db;
                    db = Calc.fMC * MultiID.muDMax;
                    // tP grows linearly with precision in digits. Example: 90 digits give tP = 117
                    // + 5 = 122, so weighted terms run k = 244…123.
                    int tP = (int)(1.3 * db) + 5;
                    MultiF tL = new MultiF(2);
                    bo = tL | tP;
                    MultiF res2 = new MultiF(Calc.fMC);
                    MultiF k = new MultiF(2);
                    int tN;
                    bool minus = false;
                    int Tpi;

                    Common.InitNAdd(1, "EtaNF-tI", out Tpi);
                    // z is negated so PowN(k, z) gives k^-z.
                    z.S = !z.S;
                    MultiF fE0 = new MultiF(Calc.fMC);
                    // fE0 runs through binomial coefficients C(tP, j), via fE0·t1/n with t1
                    // falling from tP and n rising from 1. E0 is their running sum 1 + C(tP,1) + …
                    // and weights each high term.
                    bo = fE0 | 1;
                    MultiF E0 = new MultiF(Calc.fMC);
                    bo = E0 | 1;
                    MultiF t1 = new MultiF(2);
                    bo = t1 | tP;
                    MultiF n = new MultiF(2);
                    bo = n | 1;
                    MultiF pw = new MultiF(Calc.fMC);
                    // Signs start negative at k = 2·tP (even) and alternate, so odd k come out
                    // positive, matching the series.
                    for (tN = tP + tP; tN > tP; tN--)
                    {
                        MultiID.MuInterrupt();
                        if (MultiID.muAbort || MultiID.muErr)
                        {
                            break;
                        }
                        minus = !(minus);
                        MultiFD.SetTo1F(tN, k);
                        PowN(k, z, Tpi);
                        Common.nList[Tpi].S = minus;
                        MultiFD.MulF(E0, Common.nList[Tpi], pw);
                        MultiFD.AddF(res2, pw, res2);
                        MultiFD.MulF(fE0, t1, fE0);
                        MultiFD.DivF(fE0, n, fE0);
                        MultiFD.AddF(E0, fE0, E0);
                        MultiFD.SubF(t1, MultiFD.fOne, t1);
                        MultiFD.AddF(n, MultiFD.fOne, n);
                    }
                    MultiFD.DoneF(pw);
                    int two2ki;

                    Common.InitNAdd(1, "EtaNF-tpI", out two2ki);
                    // Division by 2^tP scales the weights down to at most 1.
                    PowN(MultiFD.fTwo, tL, two2ki);
                    MultiFD.DivF(res2, Common.nList[two2ki], res2);
                    Common.LDelete(two2ki);
                    // The sign toggle carries over from the previous loop, so alternation
                    // continues down to k = 1.
                    for (tN = tP; tN > 0; tN--)
                    {
                        MultiID.MuInterrupt();
                        if (MultiID.muAbort || MultiID.muErr)
                        {
                            break;
                        }
                        minus = !(minus);
                        MultiFD.SetTo1F(tN, k);
                        PowN(k, z, Tpi);
                        Common.nList[Tpi].S = minus;
                        MultiFD.AddF(res2, Common.nList[Tpi], res2);
                    }
                    MultiFD.DoneF(n);
                    MultiFD.DoneF(t1);
                    MultiFD.DoneF(E0);
                    MultiFD.DoneF(k);

                    // Converts the value at 1 - x back to x. A remainder of x mod 4 of -1 only
                    // flips the sign, -3 needs no change, and other remainders multiply by
                    // sin(90·r degrees).
                    if (flag1)
                    {
                        ModN(x, MultiFD.fFour, Tpi);

                        if (MultiFD.CompFF(Common.nList[Tpi], MultiFD.fMOne) == 0)
                        {
                            res2.S = !res2.S;
                        }
                        else if (MultiFD.CompFF(Common.nList[Tpi], MultiFD.fM3) != 0)/*-3 */
                        {
                            bool cD = Calc.degMode;
                            Calc.degMode = true;
                            RMul1N(90, Tpi);
                            RSinN(Tpi);
                            MultiFD.MulF(Common.nList[Tpi], res2, res2);
                            Calc.degMode = cD;
                        }
                        // Multiplies by (2π)^-(1-x), Γ(1-x) and (1 - 2^(1-x)), then divides by (½
                        // - 2^(x-1)).
                        int piPtr = GetPiPtr();
                        MultiF u = new MultiF(Calc.fMC);
                        MultiFD.MulF(MultiFD.fTwo, Common.nList[piPtr], u);
                        PowN(u, z, Tpi);
                        MultiFD.MulF(Common.nList[Tpi], res2, res2);
                        // z is turned back to 1 - x for Γ and the powers of two.
                        z.S = !z.S;
                        GamNF(z, Tpi);
                        MultiFD.MulF(Common.nList[Tpi], res2, res2);
                        PowN(MultiFD.fTwo, z, Tpi);
                        MultiFD.SubF(MultiFD.fOne, Common.nList[Tpi], u);
                        MultiFD.MulF(u, res2, res2);
                        // Inverts 2^(1-x) to get 2^(x-1).
                        RInvN(Tpi);
                        MultiFD.SubF(MultiFD.fHalf, Common.nList[Tpi], u);
                        MultiFD.DivF(res2, u, res2);
                        MultiFD.DoneF(u);
                    }
                    Calc.SetToN(res2, zI);
                    Calc.NormN(zI);
                    Common.LDelete(Tpi);
                    MultiFD.DoneF(tL);
                    MultiFD.DoneF(z);
                }
            }
        }

        /// <summary>
        /// Computes (1 - 2^-x)·ζ(x) into slot zI. x = 1 is rejected, and zero and negative even
        /// integers give 0.
        /// </summary>
        public static void LambdaNF(MultiF x, int zI)
        {
            int zetaX;

            if (MultiFD.CompFF(x, MultiFD.fOne) == 0)
            {
                MultiID.MuWriteErr("Cannot take lambda(x) for x = one");
                Calc.ClearN(zI);
            }
            else if (MultiFD.ZTestF(x))
            {
                // Zero returns zero here, unlike ZetaNF and EtaNF.
                Calc.ClearN(zI);
            }
            else if ((x.C >= 0 && x.S) && (x.C > 0 || (x.V[0] & 1) == 0))
            {
                Calc.ClearN(zI);
            }
            else
            {
                /* Start of actual calculation */

                Common.InitNAdd(1, "LambdaNF-zetaI", out zetaX);
                ZetaNF(x, zetaX);
                int two2ki;

                Common.InitNAdd(1, "LambdaNF-t2I", out two2ki);
                // x's sign is flipped in place to form 2^-x and flipped back at once, so the
                // caller's object is briefly changed.
                x.S = !x.S;
                PowN(MultiFD.fTwo, x, two2ki);
                x.S = !x.S;
                MultiF res4 = new MultiF(Calc.fMC);
                MultiFD.SubF(MultiFD.fOne, Common.nList[two2ki], res4);
                MultiFD.MulF(Common.nList[zetaX], res4, res4);
                Calc.SetToN(res4, zI);
                Calc.NormN(zI);

                MultiFD.DoneF(res4);
                Common.LDelete(two2ki);
                Common.LDelete(zetaX);
            }
        }

        /// <summary>
        /// ζ(x) = η(x)/(1 - 2^(1-x)) into slot zI. x = 1 is rejected and negative even integers
        /// give 0.
        /// </summary>
        public static void ZetaNF(MultiF x, int zI)
        {
            int etaX;

            if (MultiFD.CompFF(x, MultiFD.fOne) == 0)
            {
                MultiID.MuWriteErr("Cannot take zeta(x) for x = one");
                Calc.ClearN(zI);
            }
            else if (MultiFD.ZTestF(x)) /* x = 0  */
            {
                // Zero gives -½ without going through EtaNF.
                Calc.SetToN(MultiFD.fMHalf, zI); /* return -1/2 */
            }
            else if ((x.C >= 0 && x.S) && (x.C > 0 || (x.V[0] & 1) == 0))
            {
                Calc.ClearN(zI);
            }
            else
            {
                /* Start of actual calculation */

                Common.InitNAdd(1, "ZetaNF-etaI", out etaX);
                EtaNF(x, etaX);
                int two2ki;

                Common.InitNAdd(1, "ZetaNF-t2I", out two2ki);
                // Builds 1 - x in the slot, then replaces it with 2^(1-x) in place.
                SubN(MultiFD.fOne, x, two2ki);
                PowN(MultiFD.fTwo, Common.nList[two2ki], two2ki);
                MultiF res4 = new MultiF(Calc.fMC);
                MultiFD.SubF(MultiFD.fOne, Common.nList[two2ki], res4);
                MultiFD.DivF(Common.nList[etaX], res4, res4);
                Calc.SetToN(res4, zI);
                Calc.NormN(zI);

                MultiFD.DoneF(res4);
                Common.LDelete(two2ki);
                Common.LDelete(etaX);
            }
        }

        /// <summary>
        /// Lower-precision gamma into slot zI. Integers become (x-1)! via FacNF. Otherwise x is
        /// split into an integer mX and a fraction t in [-½, ½], and 1/GammaSeries(t) is evaluated
        /// in doubles. Γ(x) is then reached by multiplying by t, t+1, … or dividing by t-1, t-2, ….
        /// The result is trimmed to a few blocks.
        /// </summary>
        public static void GamNF1(MultiF x, int zI)
        {
            /* input [x] and output [nList[zI]] */
            if ((x.C >= 0 && x.S) || MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("Cannot take gamma of integer <= zero");
                Calc.ClearN(zI);
            }
            else if (x.C >= 0)
            {
                // Uses slot zI as its own input: x - 1 is formed there, then FacNF overwrites it.
                Calc.SetToN(x, zI);
                RSubN(MultiFD.fOne, zI);
                FacNF(Common.nList[zI], zI, false, 1);
            }
            else
            {
                Double mX;

                // Only values up to two integer blocks are read into a double.
                if (x.N + x.C <= 2)
                {
                    MultiFD.GetDbF(out mX, x);
                }
                else
                {
                    // A value above int.MaxValue, so the size test below reports an error.
                    mX = 2147483648.0;
                }
                if (Math.Abs(mX) > int.MaxValue)
                {
                    MultiID.MuWriteErr("Number too large for gamma function");
                    Calc.ClearN(zI);
                }
                else
                {
                    // muL = x minus its truncated integer part.
                    MultiF muL = new MultiF(4);
                    bo = muL | x - (int)mX;
                    // Fractions above ½ move down by 1 (raising mX); the next test moves fractions
                    // below -½ up by 1. Example: x = 3.7 gives mX 3 and fraction 0.7, which
                    // becomes mX 4 and fraction -0.3.
                    if (MultiFD.CompFF(MultiFD.fHalf, muL) > 0)
                    {
                        MultiFD.RAdd1F(-1, muL);
                        mX = mX + 1;
                    }
                    if (MultiFD.CompFF(MultiFD.fMHalf, muL) < 0)
                    {
                        MultiFD.RAdd1F(1, muL);
                        mX = mX - 1;
                    }
                    // The fraction is shifted up four blocks before conversion to double and
                    // scaled back by baseM^4 in double arithmetic.
                    muL.C += 4;
                    Double dbl;
                    MultiFD.GetDbF(out dbl, muL);
                    dbl = dbl / Math.Pow(MultiID.baseM, 4);
                    muL.C -= 4;
                    Double rD;
                    // GammaSeries has no constant term, so a zero fraction gives rD = 0, which is
                    // handled just below.
                    rD = GammaSeries(dbl);
                    // The slot is given a fresh 5-entry block array and M of 4 before the double
                    // is parsed into it.
                    Common.nList[zI].V = new Int32[5];
                    Common.nList[zI].M = 4;
                    // For rD = 0, the start value becomes 1, mX drops by one, and for positive mX
                    // the fraction moves up to 1 so the multiplications still end at x.
                    if (rD == 0)
                    {
                        rD = 1;
                        dbl = 1;
                        mX = mX - 1;
                        if (mX > 0)
                        {
                            MultiFD.RAdd1F(1, muL);
                        }
                    }

                    Int32 zD;
                    // Parses the double's text into the slot, then takes the reciprocal.
                    MultiFD.ValueF(rD.ToString(), out zD, Common.nList[zI]);
                    MultiFD.DivF(MultiFD.fOne, Common.nList[zI], Common.nList[zI]);
                    double cI, fC, wE;
                    if (mX != 0)
                    {
                        MultiID.nToGo = (int)Math.Abs(mX);
                        MultiID.nDone = 0;
                        // Positive mX: multiply by t, t+1, …, t+mX-1, so Γ(t) becomes Γ(t+mX).
                        // Example: t = -0.3 and mX = 4 multiply by -0.3, 0.7, 1.7 and 2.7.
                        if (mX > 0)
                        {
                            for (cI = 1; cI <= mX; cI++)
                            {
                                if (MultiID.muErr)
                                {
                                    MultiID.MuWriteErr("Number too large for gamma function");
                                    Calc.ClearN(zI);
                                    break;
                                }
                                MultiFD.RMulF(muL, Common.nList[zI]);
                                MultiFD.RAdd1F(1, muL);
                                MultiID.MuInterrupt();
                                if (MultiID.muAbort)
                                {
                                    MultiID.WriteLn("Gamma function aborted by operator, " + (mX - cI)
                                        + " multiplies to go");
                                    Calc.ClearN(zI);
                                    break;
                                }
                                MultiID.nToGo -= 1;
                                MultiID.nDone += 1;
                                if (MultiID.statReq2)
                                {
                                    MultiID.statReq2 = false;
                                    MultiID.WriteLn("(NDone=" + MultiID.nDone + " NToGo=" + MultiID.nToGo
                                        + ")");
                                }
                            }
                        }
                        else
                        {
                            // Negative mX: divide by t-1, t-2, … to step down. The first decrement
                            // is skipped when rD was set to 1 above.
                            for (fC = 1; fC <= -mX; fC++)
                            {
                                if (MultiID.muErr)
                                {
                                    MultiID.MuWriteErr("Number too large for gamma function");
                                    Calc.ClearN(zI);
                                    break;
                                }
                                if (rD != 1)
                                {
                                    MultiFD.RSub1F(1, muL);
                                }
                                else
                                {
                                    rD = 0;
                                }
                                // A zero divisor means x is a non-positive integer, a pole.
                                if (MultiID.ZTestSI(muL))
                                {
                                    MultiID.MuWriteErr("Cannot take gamma of integer <= zero");
                                    Calc.ClearN(zI);
                                    return;
                                }
                                MultiFD.RDivF(muL, Common.nList[zI]);
                                MultiID.MuInterrupt();
                                if (MultiID.muAbort)
                                {
                                    MultiID.WriteLn("Gamma function aborted by operator, " + (-mX - fC)
                                        + " divides to go");
                                    Calc.ClearN(zI);
                                    break;
                                }
                                MultiID.nToGo -= 1;
                                MultiID.nDone += 1;
                                if (MultiID.statReq2)
                                {
                                    MultiID.statReq2 = false;
                                    MultiID.WriteLn("(NDone=" + MultiID.nDone + " NToGo=" + MultiID.nToGo
                                        + ")");
                                }
                            }
                        }
                    }
                    // Zeroes the lowest block of longer results, because the double-based start
                    // value cannot fill it.
                    if (Common.nList[zI].N > 3)
                    {
                        Common.nList[zI].V[0] = 0;
                    }
                    Calc.NormN(zI);
                    // For three-block results, the lowest block is cut to a multiple of 10^d,
                    // where d is the digit count of the top block. Example: top block 123 gives wE
                    // 1000, and a low block of 45678 becomes 45000.
                    if (Common.nList[zI].N == 3)
                    {
                        wE = (1 + Math.Floor(Math.Log(Common.nList[zI].V[2], 10)));
                        wE = Math.Pow(10, wE);
                        Common.nList[zI].V[0] = (int)(wE * Math.Floor(Common.nList[zI].V[0] / wE));
                    }
                    MultiID.nToGo = 0;
                    MultiFD.DoneF(muL);
                }
            }
        }

        /// <summary>
        /// Digamma of x into slot zI. Integers ≤ 0 are rejected. It shifts the argument up to about
        /// nJ, uses ψ(z) ≈ ln z - 1/(2z) - Σ B(2n)/(2n·z^2n) there, and steps back down with ψ(z) =
        /// ψ(z+1) - 1/z. Arguments below -5 are evaluated at 1 - x, and a π/tan term is added
        /// afterwards.
        /// </summary>
        public static void PsiNF(MultiF x, int zI)
        {
            MultiF z, zN;

            /* input [x] and output [nList[zI]] */
            if ((x.C >= 0 && x.S) || MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("Cannot take digamma of integer <= zero");
                Calc.ClearN(zI);
            }
            else
            {
                MultiF y = new MultiF(1);
                bo = y | -5;
                // flag1 marks x < -5, which uses z = 1 - x.
                bool flag1 = (MultiFD.CompFF(y, x) < 0);
                MultiFD.DoneF(y);

                z = new MultiF(Calc.fMC);
                zN = new MultiF(Calc.fMC);

                if (flag1)
                {
                    bo = z | 1 - x;
                }
                else
                {
                    bo = z | x;
                }

                double dbl;
                // Same shift sizing as GamNF, with nJ capped at int.MaxValue before the cast.
                dbl = (double)Calc.fMC * MultiID.muDMax;
                double dbl2;
                dbl2 = Math.Pow(dbl, 1.5) / 13 + 1;
                if (dbl2 > int.MaxValue)
                {
                    dbl2 = int.MaxValue;
                }
                int nJ = (int)dbl2;
                int tL = (int)(0.6 * dbl + 20);
                // zN = z + nJ, where nJ is the whole number read from nJ - z; no shift is done
                // when z is already past nJ.
                bo = zN | z;
                zN -= nJ;
                zN.S = !zN.S;
                if (zN.S)
                {
                    nJ = 0;
                }
                else
                {
                    MultiFD.Get1F(out nJ, zN);
                }
                bo = zN | z + nJ;
                MultiFD.DoneF(z);
                MultiF k = new MultiF(Calc.fMC);
                // k starts as -1/(2zN) + ln zN.
                MultiFD.DivF(MultiFD.fMHalf, zN, k);
                int tem;

                Common.InitNAdd(1, "PsiNF-tI", out tem);
                LnN(zN, tem);
                MultiFD.AddF(k, Common.nList[tem], k);
                MultiF x2n = new MultiF(1);
                x2n.V[0] = 2;
                MultiF xM2J = new MultiF(Calc.fMC);
                MultiF x2 = new MultiF(Calc.fMC);
                MultiFD.MulF(zN, zN, x2);
                bo = xM2J | x2;
                // Bernoulli numbers are generated up to min(tL, limBern).
                int tQ = Math.Min(tL, Calc.limBern);
                Common.GenBernI(tQ);
                MultiF resK = new MultiF(Calc.fMC);
                MultiF sum = new MultiF(Calc.fMC);
                bool done = false;
                // Subtracts B(x2n)/(x2n·zN^x2n) terms until a term no longer changes k, or on
                // abort or error.
                do
                {
                    MultiID.MuInterrupt();
                    Calc.Bern(x2n, tem);
                    MultiFD.MulF(xM2J, x2n, resK);
                    MultiFD.DivF(Common.nList[tem], resK, resK);
                    MultiFD.SubF(k, resK, sum);
                    MultiFD.SubF(sum, k, resK);
                    if (MultiFD.ZTestF(resK))
                    {
                        done = true;
                    }
                    else
                    {
                        MultiFD.SetToF(sum, k);
                        MultiFD.MulF(xM2J, x2, xM2J);
                        MultiFD.AddF(x2n, MultiFD.fTwo, x2n);
                    }
                }
                while (!(done || MultiID.muAbort || MultiID.muErr));
                if (MultiID.diagOn)
                {
                    Int32 bN;
                    MultiFD.Get1F(out bN, x2n);
                    MultiID.WriteLn("Used Bernoulli number B(" + bN + ")");
                }
                // k is copied into tem, and resK is reset to 1 so an abort below leaves a finite
                // value.
                Calc.SetToN(k, tem);
                bo = resK | MultiFD.fOne;
                tQ = 0;
                // Recurrence back down: k += -1/zN after each decrement, nJ times.
                while (tQ < nJ)
                {
                    MultiFD.Add1F(zN, -1, zN);
                    MultiFD.DivF(MultiFD.fMOne, zN, resK);
                    MultiFD.AddF(k, resK, k);
                    MultiID.MuInterrupt();
                    if (MultiID.muAbort || MultiID.muErr)
                    {
                        Calc.ClearN(tem);
                        bo = resK | 1;
                        break;
                    }
                    tQ++;
                }
                MultiFD.DoneF(sum);
                MultiFD.DoneF(resK);
                MultiFD.DoneF(x2);
                MultiFD.DoneF(xM2J);
                MultiFD.DoneF(x2n);
                // Adds the reflection term π/tan(π·t) with t = |x mod 1|. Exact results are used
                // at t = ½ (0), ¼ (π) and ¾ (-π); other t use RTanN in degree mode.
                if ((flag1) && !((MultiID.muAbort) || (MultiID.muErr)))
                {
                    int piPtr = GetPiPtr();
                    int t;

                    Common.InitNAdd(1, "PsiNF-t2I", out t);
                    ModN(x, MultiFD.fOne, t);
                    Common.nList[t].S = false;
                    if (MultiFD.CompFF(Common.nList[t], MultiFD.fHalf) == 0)
                    {
                        /* x=1/2 */
                        Calc.ClearN(tem);
                    }
                    else if (MultiFD.CompFF(Common.nList[t], MultiFD.fP25) == 0)
                    {
                        /* x== +.25*/
                        Calc.SetToN(Common.nList[piPtr], tem);
                    }
                    else if (MultiFD.CompFF(Common.nList[t], MultiFD.fP75) == 0)
                    {
                        /* x== +.75*/
                        Calc.SetToN(Common.nList[piPtr], tem);
                        // At t = ¾ the term is -π.
                        Common.nList[tem].S = true;
                    }
                    else
                    {
                        /* < and > +.25 and < and > +.75 */
                        bool cD = Calc.degMode;
                        Calc.degMode = true;
                        // t·180 in degree mode gives tan(π·t).
                        RMul1N(180, t);		/* 180 degree tan */
                        RTanN(t);
                        DivN(Common.nList[piPtr], Common.nList[t], tem);
                        Calc.degMode = cD;
                    }
                    MultiFD.AddF(k, Common.nList[tem], k);
                    Common.LDelete(t);
                }
                Calc.SetToN(k, zI);
                // Abort or error clears the result, which has already been copied.
                if (MultiID.muAbort || MultiID.muErr)
                {
                    Calc.ClearN(zI);
                }
                Calc.NormN(zI);
                Common.LDelete(tem);
                MultiFD.DoneF(k);
                MultiFD.DoneF(zN);
            }
        }



        /// <summary>
        /// Gamma wrapper: widens precision, runs GamNF, then restores expanded, fMC and mMax before
        /// normalizing the slot.
        /// </summary>
        public static void GamN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            GamNF(x, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Wrapper around BetaNF; this is where the guard blocks that BetaNF relies on are added.
        /// </summary>
        public static void BetaN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            BetaNF(x, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Error-function wrapper; the nested GamQN and GamN calls see the flag already set and add
        /// no further guard blocks.
        /// </summary>
        public static void ErfN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            ErfNF(x, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Wrapper for erfc with the same save, widen and restore sequence.
        /// </summary>
        public static void ErfCN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            ErfCNF(x, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Wrapper for the alternating series in EtaNF.
        /// </summary>
        public static void EtaN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            EtaNF(x, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Wrapper for LambdaNF; ZetaNF and EtaNF run inside it at the widened precision.
        /// </summary>
        public static void LambdaN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            LambdaNF(x, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Wrapper for ZetaNF.
        /// </summary>
        public static void ZetaN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            ZetaNF(x, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Wrapper for the lower-precision gamma; the extra guard blocks widen the temporaries but
        /// not the double-based start value.
        /// </summary>
        public static void GamN1(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            GamNF1(x, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Horner evaluation of c[1]·x + c[2]·x² + … + c[26]·x^26. There is no constant term, so
        /// the result is 0 at x = 0, which GamNF1 tests for.
        /// </summary>
        public static double GammaSeries(Double x)
        {
            return (((((((((((((((((((((((((c[26] * x + c[25]) * x + c[24]) * x + c[23]) * x + c[22]) * x + c[21])
                * x + c[20]) * x + c[19]) * x + c[18]) * x + c[17]) * x + c[16]) * x + c[15]) * x + c[14]) * x + c[13]) * x + c[12])
                * x + c[11]) * x + c[10]) * x + c[9]) * x + c[8]) * x + c[7]) * x + c[6]) * x + c[5]) * x + c[4]) * x + c[3]) * x + c[2])
                * x + c[1]) * x;
        }

        /// <summary>
        /// Fills the 27-entry table read by GammaSeries.
        /// </summary>
        public static void InitGammaSeries()
        {
            c = new double[27];
            c[0] = 0;
            c[1] = 1;
            c[2] = 0.5772156649015329;
            c[3] = -0.6558780715202538;
            c[4] = -0.0420026350340952;
            c[5] = 0.1665386113822915;
            c[6] = -0.0421977345555443;
            c[7] = -0.009621971527877;
            c[8] = 0.007218943246663;
            c[9] = -0.0011651675918591;
            c[10] = -0.0002152416741149;
            c[11] = 0.0001280502823882;
            c[12] = -2.01348547807E-05;
            c[13] = -1.2504934821E-06;
            c[14] = 1.133027232E-06;
            c[15] = -2.056338417E-07;
            c[16] = 6.116095E-09;
            c[17] = 5.0020075E-09;
            c[18] = -1.1812746E-09;
            c[19] = 1.043427E-10;
            c[20] = 7.7823E-12;
            c[21] = -3.6968E-12;
            c[22] = 5.1E-13;
            c[23] = -2.06E-14;
            c[24] = -5.4E-15;
            c[25] = 1.4E-15;
            c[26] = 1E-16;
        }

        /// <summary>
        /// Wrapper for the digamma routine PsiNF.
        /// </summary>
        public static void PsiN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            PsiNF(x, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Plain factorial of slot zI; MFlag is false, so fMBI's value is not used.
        /// </summary>
        public static void RFacN(int zI)
        {
            int fMBI = 1;
            FacN(Common.nList[zI], zI, false, fMBI);
        }

        /// <summary>
        /// Fibonacci of slot zI in place; FibN computes in a temporary, so reading and writing the
        /// same slot is fine.
        /// </summary>
        public static void RFibN(int zI)
        {
            FibN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Factorial of slot zI reduced modulo the named slot FMB. FMB itself may not be the
        /// target: it is cleared and a message is written instead.
        /// </summary>
        public static void RFacMBN(int zI)
        {
            int fMBI;
            Common.LFindAdd("FMB", out fMBI);
            if (fMBI == zI)
            {
                MultiID.WriteTLn("Cannot set Top to FacM(x), FMB cleared");
                Calc.ClearN(fMBI);
            }
            else
            {
                FacN(Common.nList[zI], zI, true, fMBI);
            }
        }

        /// <summary>
        /// Same-slot form of BetaN.
        /// </summary>
        public static void RBetaN(int zI)
        {
            BetaN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Same-slot form of ErfN.
        /// </summary>
        public static void RErfN(int zI)
        {
            ErfN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Same-slot form of ErfCN.
        /// </summary>
        public static void RErfCN(int zI)
        {
            ErfCN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Same-slot form of EtaN.
        /// </summary>
        public static void REtaN(int zI)
        {
            EtaN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Same-slot form of LambdaN.
        /// </summary>
        public static void RLambdaN(int zI)
        {
            LambdaN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Same-slot form of ZetaN.
        /// </summary>
        public static void RZetaN(int zI)
        {
            ZetaN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Same-slot form of GamN.
        /// </summary>
        public static void RGamN(int zI)
        {
            GamN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Same-slot form of GamN1.
        /// </summary>
        public static void RGamN1(int zI)
        {
            GamN1(Common.nList[zI], zI);
        }

        /// <summary>
        /// Same-slot form of PsiN.
        /// </summary>
        public static void RPsiN(int zI)
        {
            PsiN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Square root into an fMC-block temporary, then copied, so x may be slot zI.
        /// </summary>
        public static void SqRootN(MultiF x, int zI)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.SqRootF(x, z);
            Calc.SetToN(z, zI);
            MultiFD.DoneF(z);
        }

        public static void RSqRtN(int zI)
        {
            SqRootN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Reciprocal via DivN with a one-block 1 as dividend.
        /// </summary>
        public static void InvN(MultiF x, int zI)
        {
            MultiF u = new MultiF(1);
            MultiFD.SetTo1F(1, u);
            DivN(u, x, zI);
            MultiFD.DoneF(u);
        }

        public static void RInvN(int zI)
        {
            InvN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Returns the slot index of a cached π that has at least fMC blocks. A longer cached copy
        /// is normalized down. A missing slot is created, then loaded from the file Pi.XPN or
        /// computed with MultiPi.PiAb. A message is written if the result's block count does not
        /// match fMC.
        /// </summary>
        public static int GetPiPtr()
        {
            int piPtr;

            Common.LFind("Pi", out piPtr);
            // Index 0 means the name was not found, so 0 is not used as a real slot here.
            if (piPtr != 0 && Common.nList[piPtr].N >= Calc.fMC)
            {
                if (Common.nList[piPtr].N > Calc.fMC)
                {
                    Calc.NormN(piPtr);
                }
                return piPtr;
            }
            if (piPtr == 0)
            {
                Common.InitNAdd(1, "Pi", out piPtr);
            }
            // Computation is the fallback when the file cannot be read into the slot.
            if (!Calc.ReadFile("Pi.XPN", piPtr))
            {
                MultiPi.PiAb(Common.nList[piPtr]);
            }
            // Reports both lengths as digits, blocks·muDMax - 3.
            if (Common.nList[piPtr].N != Calc.fMC)
            {
                MultiID.WriteLn("Error in Pi, N = " + (Common.nList[piPtr].N * MultiID.muDMax - 3) + ", M = " + (Calc.fMC * MultiID.muDMax - 3));
            }
            return piPtr;
        }

        /// <summary>
        /// Copies π into slot zI at the widened precision; unlike most wrappers, no NormN follows
        /// the restore.
        /// </summary>
        public static void SetToPiN(int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            int piPtr = GetPiPtr();
            Calc.SetToII(piPtr, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
        }

        /// <summary>
        /// Cached ln 10, managed like GetPiPtr. When the file Ln10.XPN is unavailable, it is
        /// computed as -ln(0.1) through MLnLN.
        /// </summary>
        public static int GetLn10Ptr()
        {
            int l10Ptr;

            Common.LFind("Ln10", out l10Ptr);
            if (l10Ptr != 0 && Common.nList[l10Ptr].N >= Calc.fMC)
            {
                if (Common.nList[l10Ptr].N > Calc.fMC)
                {
                    Calc.NormN(l10Ptr);
                }
                return l10Ptr;
            }
            if (l10Ptr == 0)
            {
                Common.InitNAdd(1, "Ln10", out l10Ptr);
            }
            if (!Calc.ReadFile("Ln10.XPN", l10Ptr))
            {
                MultiF ul = new MultiF(1);
                MultiFD.SetTo1F(1, ul);
                MultiFD.RDiv1F(10, ul);
                MLnLN(ul, false, l10Ptr);
                // MLnLN gives ln(0.1), which is negative; the sign change turns it into ln 10.
                Common.ChSN(l10Ptr);
                MultiFD.DoneF(ul);
            }
            if (Common.nList[l10Ptr].N != Calc.fMC)
            {
                MultiID.WriteLn("Error in Ln10, fMC = " + Calc.fMC);
            }
            return l10Ptr;
        }

        /// <summary>
        /// Copies ln 10 into slot zI at the widened precision.
        /// </summary>
        public static void SetToLn10N(int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            int elptr = GetLn10Ptr();
            Calc.SetToII(elptr, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
        }

        /// <summary>
        /// Sets the modulus used by PowMN, FacNF and ModFMBN to the value in slot zI, creating the
        /// FMB slot if needed.
        /// </summary>
        public static void SetFMBN(int zI)
        {
            /* Set FMB to [zI] */
            int fmbN;
            Common.LFindAdd("FMB", out fmbN);
            Calc.SetToII(zI, fmbN);
        }

        /// <summary>
        /// Reduces slot zI modulo FMB; a zero FMB leaves the slot unchanged.
        /// </summary>
        public static void ModFMBN(MultiF x, int zI)
        {
            int fmbI;
            Common.LFindAdd("FMB", out fmbI);
            if (!Common.ZTestN(fmbI))
            {
                RModN(Common.nList[fmbI], zI);
            }
        }

        public static void RModFMBN(int zI)
        {
            ModFMBN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Taylor series for sin of a small radian argument into slot zI, summing x - x³/3! + x⁵/5!
        /// … on |x| with the sign restored at the end. As terms shrink, fMC is lowered to the
        /// blocks that can still affect the sum, and the term and -x² are truncated to match, so
        /// later multiplications get cheaper.
        /// </summary>
        public static void SSinN(MultiF x, int zI)
        {
            /* Returns sin(x) using Taylor series assuming arg < 45 degrees
            x and zI should not point to same number.*/
            if (x.C < -715860649)
            {
                // For a vanishingly small argument sin x equals x; in degree mode the copy is
                // converted to radians.
                Calc.SetToN(x, zI);
                if (Calc.degMode)
                {
                    RToRadN(zI);
                }
            }
            else
            {
                int nDe;
                bool sign;

                int fMCT = Calc.fMC;
                int mMT = MultiID.mMax;
                // tN is the smallest precision used so far; fMC never rises above it during the
                // loop.
                int tN = Calc.fMC;
                MultiF k = new MultiF(2);
                MultiF wKN = new MultiF(Calc.fMC);
                MultiF xSq = new MultiF(Calc.fMC);
                MultiF t = new MultiF(Calc.fMC);
                sign = x.S;
                MultiFD.SetToF(x, wKN);
                wKN.S = false;
                MultiFD.SetTo1F(1, k);
                // xSq holds -x², so each multiplication flips the term's sign.
                MultiFD.SqF(wKN, xSq);
                MultiFD.ChSF(xSq);
                MultiFD.SetToF(wKN, t);
                bool done = false;
                MultiID.nDone = 1;
                while (!done)
                {
                    // Term update: multiply by -x², then divide by the next two integers. Starting
                    // from k = 1, the second term becomes -x³/(2·3).
                    MultiFD.RMulF(xSq, wKN);
                    MultiFD.RAdd1F(1, k);
                    MultiFD.RDivF(k, wKN);
                    MultiFD.RAdd1F(1, k);
                    MultiFD.RDivF(k, wKN);
                    Calc.fMC = fMCT;
                    MultiID.mMax = mMT;
                    // Blocks of the term still inside the sum's precision: fMC minus the sum's top
                    // position plus the term's top position. Example: fMC 20, sum top 0, term top
                    // -5 gives 15. The value is clamped to the Int32 range.
                    Int64 t0 = Calc.fMC - t.N - t.C + wKN.N + wKN.C;
                    if (t0 > int.MaxValue)
                    {
                        t0 = int.MaxValue;
                    }
                    if (t0 < int.MinValue)
                    {
                        t0 = int.MinValue;
                    }
                    MultiID.nToGo = (int)t0;
                    MultiID.nDone += 1;
                    // Stops when the term is below the last block of the sum, is zero, or on error
                    // or abort.
                    if ((MultiID.nToGo < 0) || (MultiFD.ZTestF(wKN)) || (MultiID.muErr) || (MultiID.muAbort))
                    {
                        done = true;
                    }
                    else
                    {
                        MultiFD.RAddF(wKN, t);
                        // Next step runs at nToGo + 1 blocks, but only if that is lower than
                        // before; otherwise tN is kept.
                        Calc.fMC = MultiID.nToGo + 1;
                        if (Calc.fMC < tN)
                        {
                            tN = Calc.fMC;
                            nDe = wKN.N - Calc.fMC;
                            if (nDe > 0)
                            {
                                MultiFD.ShiftR(nDe, wKN);
                            }
                            nDe = xSq.N - Calc.fMC;
                            if (nDe > 0)
                            {
                                MultiFD.ShiftR(nDe, xSq);
                            }
                        }
                        else
                        {
                            Calc.fMC = tN;
                        }
                    }
                }
                MultiID.nToGo = 0;
                Calc.fMC = fMCT;
                MultiID.mMax = mMT;
                Calc.SetToN(t, zI);
                MultiFD.DoneF(t);
                MultiFD.DoneF(xSq);
                MultiFD.DoneF(wKN);
                MultiFD.DoneF(k);
                // A value with a nonzero integer part (top block at or above units) in a
                // multi-block result is set to exactly 1, since |sin| cannot exceed 1.
                if (Common.nList[zI].N > (-Common.nList[zI].C) && Common.nList[zI].N > 1)
                {
                    SetTo1N(1, zI);
                }
                Common.nList[zI].S = sign;
            }
        }

        /// <summary>
        /// Diagnostic estimate of the best reduction count for MSinN, MATanN, MExpLN and MLnLN. It
        /// uses the reduction time ti1, the series time ti2 and the margin tic. The two square-root
        /// bounds are scaled by j, and their midpoint and half-width are printed.
        /// </summary>
        public static void ReportBest(int j)
        {
            // ti1 becomes the reduction time plus the time since ti0 was last set, which covers
            // the final doubling or tripling loop.
            Calc.ti1 = MultiID.TimerF() - Calc.ti0 + Calc.ti1;
            if (Calc.ti1 > Calc.tic && Calc.ti2 > Calc.tic && !MultiID.muErr
                && !MultiID.muAbort)
            {
                // Lower bound from (ti2 - tic)/(ti1 + tic) and upper bound from (ti2 + tic)/(ti1 -
                // tic), both scaled by j. Example: j 10, ti1 4, ti2 1, tic 0 gives 10·√0.25 = 5
                // for both.
                Calc.ti0 = j * Math.Sqrt((Calc.ti2 - Calc.tic) / (Calc.ti1 + Calc.tic));
                Calc.ti2 = j * Math.Sqrt((Calc.ti2 + Calc.tic) / (Calc.ti1 - Calc.tic));
                Calc.ti1 = (Calc.ti0 + Calc.ti2) / 2;
                Calc.ti2 = Calc.ti1 - Calc.ti0;
                MultiID.WriteLn(
                  "Best  NN = " + Calc.ti1.ToString("0.000") + " +/- " + Calc.ti2.ToString("0.000"));
            }
        }

        /// <summary>
        /// sin of x into slot zI for a first-quadrant argument. It divides |x| (in radians) by 3
        /// until it is at most 2/3^NN, evaluates SSinN, then applies sin 3θ = sin θ·(3 - 4 sin²θ)
        /// once per division. NN defaults to 2.7242 + 0.5·√(digits) and can be overridden by a slot
        /// named MSinNN.
        /// </summary>
        public static void MSinN(MultiF x, int zI)
        {
            /* Returns sin(x) */
            int tem;
            Double tNN;
            bool sign = x.S;
            int j;
            int nTot, NNi;
            MultiF d = new MultiF(2);
            Common.InitNAdd(1, "MSinN-tI", out tem);
            MultiF d3 = new MultiF(1);
            tNN = 2.7242 + Math.Sqrt(Calc.fMC * MultiID.muDMax) * 0.5;

            // A user-defined slot with this name replaces the default estimate, which lets the
            // timing report be tested.
            Common.LFind("MSinNN", out j);
            if (j != 0)
            {
                MultiFD.GetDbF(out tNN, Common.nList[j]);
            }
            NNi = (int)(Math.Round(tNN));
            if (MultiID.diagOn)
            {
                MultiID.WriteLn("MSin: NN = " + tNN.ToString("0.000"));
            }
            // d becomes 2/3^NN. Example: NN 3 gives 2/27 ≈ 0.074, so an argument of 1.0 is divided
            // three times, to about 0.037.
            MultiFD.SetTo1F(3, d3);
            Calc.SetToN(x, tem);
            if (Calc.degMode)
            {
                RToRadN(tem);
            }
            Common.nList[tem].S = false;
            MultiFD.SetTo1F(2, d);
            for (j = 1; j <= NNi; j++)
            {
                MultiFD.RDivF(d3, d);
            }
            MultiID.nDone = 0;
            nTot = NNi;
            MultiID.nToGo = nTot;
            NNi = 0;
            Calc.ti0 = MultiID.TimerF();
            // Loops while the argument is above d; NNi counts the actual divisions, which can
            // differ from the estimate.
            while (MultiFD.CompFF(d, Common.nList[tem]) > 0)
            {
                RDivN(d3, tem);
                NNi += 1;

                // On error or abort the argument is set to 0, which ends the loop.
                if (MultiID.muErr || MultiID.muAbort)
                {
                    SetTo1N(0, tem);
                }

                MultiID.nDone += 1;
                MultiID.nToGo = nTot - MultiID.nDone;
            }
            // The timings around reduction and series feed ReportBest.
            Calc.ti1 = MultiID.TimerF() - Calc.ti0;
            if (MultiID.diagOn)
            {
                MultiID.WriteLn("MSin: NN = " + NNi);
            }
            Calc.ti0 = MultiID.TimerF();
            SSinN(Common.nList[tem], zI);
            tNN = MultiID.TimerF();
            Calc.ti2 = tNN - Calc.ti0;
            Calc.ti0 = tNN;
            // Triple-angle step: tem = (2s)², negated, plus 3, gives 3 - 4s², and s is multiplied
            // by it.
            for (j = 1; j <= NNi; j++)
            {
                AddN(Common.nList[zI], Common.nList[zI], tem);
                RSqN(tem);
                Common.ChSN(tem);
                RAddN(d3, tem);
                RMulN(Common.nList[tem], zI);
                MultiID.nToGo = NNi - j;
                MultiID.nDone = j;
            }
            if (MultiID.diagOn)
            {
                ReportBest(NNi);
            }
            MultiFD.DoneF(d3);
            Common.LDelete(tem);
            MultiFD.DoneF(d);
            // Results with a nonzero integer part are set to 1, then the sign of x is applied.
            if (Common.nList[zI].N > (-Common.nList[zI].C) && Common.nList[zI].N > 1)
            {
                SetTo1N(1, zI);
            }
            Common.nList[zI].S = sign;
        }

        /// <summary>
        /// Reduces x to an angle in [0, 90°] (or [0, π/2]), finds its quadrant and evaluates sin
        /// with the right sign. Reduction works on |x| with rounding off, so the remainder is
        /// exact. Quadrants 2 and 4 are reflected around the right angle, and quadrants 3 and 4
        /// flip the sign. An angle with more integer blocks than the unwidened precision is
        /// rejected.
        /// </summary>
        public static void SinQuadN(MultiF x, out Int32 qu, int zI)
        {
            /* Returns sin(x) and the quadrant the argument is in.
            0 - error
            1 - positive from 0 to 90 degrees
            2 - positive from 90 to 180 degrees
            3 - negative from 180 and 270 degrees
            4 - negative from 270 and 360 degrees
            */
            qu = 0;
            Int32 iW, piO2, quad;
            Int64 totL = x.N;

            // N + C is one past the top block's position, used as the size of the angle in blocks.
            totL += x.C;

            // Outside an expansion, fMCB may be stale, so it is refreshed to the current
            // precision.
            if (!MultiFD.expanded)
            {
                MultiFD.fMCB = Calc.fMC;
            }

            if (totL > (MultiFD.fMCB))
            {
                MultiID.MuWriteErr("Sin: Angle too large");
                Calc.ClearN(zI);
            }
            else
            {
                int fMCT = Calc.fMC;
                int mMT = MultiID.mMax;
                bool wx = MultiFD.expanded;
                Expand();
                MultiF qV = new MultiF(Calc.fMC);
                Common.InitNAdd(1, "SinQuadN-piO2", out piO2);
                MultiF m4 = new MultiF(Calc.fMC);
                Common.InitNAdd(1, "SinQuadN-qM4", out iW);
                Int32 rN;
                bool doQ;
                bool sn;
                sn = x.S;
                MultiFD.SetToF(x, qV);
                qV.S = false;
                rN = MultiFD.fRound;

                // Truncating arithmetic during reduction keeps the quotient and remainder exact.
                MultiFD.fRound = 0;
                // Degree mode: the integer part is divided by 90 in exact integer arithmetic; the
                // quotient replaces m4 and the remainder is added back to the fraction. Example:
                // 200° gives quotient 2 and remainder 20, so quadrant 3 and sin 200° = -sin 20°.
                if (Calc.degMode)
                {
                    SetTo1N(90, piO2);
                    MultiFD.IntF(qV, m4);
                    MultiFD.FracF(qV, qV);
                    Int64 zO = m4.N + m4.C;
                    if (zO > int.MaxValue)
                    {
                        zO = int.MaxValue;
                    }
                    if (zO < int.MinValue)
                    {
                        zO = int.MinValue;
                    }
                    Int32 iE;
                    iE = (Int32)(zO);
                    // Integer-sized buffers as wide as the integer part in blocks, for the exact
                    // division.
                    MultiF huge = new MultiF(iE);
                    MultiF huge2 = new MultiF(iE);
                    MultiFD.SetToF(m4, huge);
                    MultiFD.ShiftL(huge.C, huge);
                    MultiID.RDivQRSI(Common.nList[piO2], huge2, huge);
                    Calc.SetToNM(huge, m4);
                    MultiFD.RAddF(huge2, qV);
                    MultiFD.DoneF(huge2);
                    MultiFD.DoneF(huge);
                }
                else
                {
                    // Radian mode: m4 = int(|x|/(π/2)), and the remainder is |x| - m4·π/2 at the
                    // widened precision.
                    int piPtr;
                    piPtr = GetPiPtr();
                    Div1N(Common.nList[piPtr], 2, piO2);
                    MultiFD.DivF(qV, Common.nList[piO2], m4);
                    MultiFD.RIntF(m4);
                    MulN(m4, Common.nList[piO2], iW);
                    MultiFD.RSubF(Common.nList[iW], qV);
                }

                // Quadrant = (m4 mod 4) + 1.
                SetTo1N(4, iW);
                ModN(m4, Common.nList[iW], iW);
                MultiFD.Get1F(out quad, Common.nList[iW]);
                qu = quad;
                qu += 1;
                doQ = false;
                // Quadrants 2 and 4 use (right angle - remainder). A zero remainder there means
                // the angle is exactly 90° or 270°, which doQ turns into a magnitude of 1.
                if ((qu == 2) | (qu == 4))
                {
                    if (MultiFD.ZTestF(qV))
                    {
                        doQ = true;
                    }
                    else
                    {
                        MultiFD.SubF(Common.nList[piO2], qV, qV);
                    }
                }
                // sin is negative in quadrants 3 and 4, so the sign of x is flipped.
                if ((qu == 3) | (qu == 4))
                {
                    sn = !sn;
                }
                Common.LDelete(iW);
                MultiFD.DoneF(m4);
                Common.LDelete(piO2);
                // Rounding mode is restored before the series runs.
                MultiFD.fRound = rN;
                // A zero reduced angle gives 0, or 1 when doQ is set, by placing 1 in the cleared
                // slot's lowest block.
                if (MultiFD.ZTestF(qV))
                {
                    Calc.ClearN(zI);
                    if (doQ)
                    {
                        Common.nList[zI].V[0] = 1;
                    }
                }
                else
                {
                    MSinN(qV, zI);
                }
                // The sign is set only on nonzero results, so no negative zero is produced.
                if (!Common.ZTestN(zI))
                {
                    Common.nList[zI].S = sn;
                }
                MultiFD.DoneF(qV);
                MultiFD.expanded = wx;
                Calc.fMC = fMCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// The quadrant is not needed here and is discarded.
        /// </summary>
        public static void SinN(MultiF x, int zI)
        {
            /* Returns sin(x) */
            Int32 qa;

            SinQuadN(x, out qa, zI);
        }

        public static void RSinN(int zI)
        {
            SinN(Common.nList[zI], zI);
        }

        /// <summary>
        /// cos x = sin(x + 90°), or sin(x + π/2) in radian mode, with π/2 built in a temporary
        /// slot.
        /// </summary>
        public static void CosN(MultiF x, int zI)
        {
            /* Returns cos(x) */
            int j, i;
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            if (Calc.degMode)
            {
                Add1N(x, 90, zI);
            }
            else
            {
                j = GetPiPtr();
                Common.InitNAdd(1, "CosN-piO2", out i);
                Div1N(Common.nList[j], 2, i);
                AddN(x, Common.nList[i], zI);
                Common.LDelete(i);
            }
            RSinN(zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RCosN(int zI)
        {
            CosN(Common.nList[zI], zI);
        }

        /// <summary>
        /// tan x into slot zI from the quadrant-aware sine. The cosine magnitude is √(1 - sin²),
        /// made negative in quadrants 2 and 3. A vanishingly small x returns x itself (converted to
        /// radians in degree mode), and a zero cosine is reported as an error.
        /// </summary>
        public static void TanN(MultiF x, int zI)
        {
            /* Returns tan(x) */
            int iW;
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            /* If x too small, return x */
            if (x.C < -715860649)
            {
                // For a tiny argument tan x equals x.
                Calc.SetToN(x, zI);
                if (Calc.degMode)
                {
                    RToRadN(zI);
                }
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
            else
            {
                SinQuadN(x, out iW, zI);
                // Zero sine means a zero result; only precision is restored, and the slot already
                // holds 0.
                if (Common.ZTestN(zI))
                {
                    MultiFD.expanded = exT;
                    Calc.fMC = fCT;
                    MultiID.mMax = mMT;
                }
                else
                {
                    // cosT = 1 - sin² by squaring, forcing the sign negative and adding 1.
                    MultiF cosT = new MultiF(Calc.fMC);
                    MultiFD.SqF(Common.nList[zI], cosT); /* sin^2 */
                    cosT.S = true;
                    MultiFD.RAdd1F(1, cosT); /* cos^2 */
                    // A zero cosine means the angle is at ±90°, where tan is undefined.
                    if (MultiFD.ZTestF(cosT))
                    {
                        MultiID.MuWriteErr("Tan(x) error: x equivalent to +/- 90 Deg.");
                        MultiFD.expanded = exT;
                        Calc.fMC = fCT;
                        MultiID.mMax = mMT;
                        Calc.ClearN(zI);
                    }
                    else
                    {
                        MultiFD.RSqRtF(cosT); /* cos */
                        RDivN(cosT, zI);
                        // Cosine is negative in quadrants 2 and 3, so the quotient's sign is
                        // flipped there.
                        if ((iW == 2) | (iW == 3))
                        {
                            Common.nList[zI].S = !Common.nList[zI].S;
                        }
                    }
                    MultiFD.DoneF(cosT);
                    MultiFD.expanded = exT;
                    Calc.fMC = fCT;
                    MultiID.mMax = mMT;
                    Calc.NormN(zI);
                }
            }
        }

        public static void RTanN(int zI)
        {
            TanN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Taylor series atan x = x - x³/3 + x⁵/5 … into slot zI for a reduced argument. xSq
        /// carries the signed odd powers via wKN = -x², and sum is each term over k = 3, 5, 7….
        /// Precision shrinks as in SSinN. A vanishingly small x returns x, converted to degrees in
        /// degree mode.
        /// </summary>
        public static void SATanN(MultiF x, int zI)
        {
            /* Returns atan(x) using Taylor series */
            if (x.C < -715860649)
            {
                Calc.SetToN(x, zI);
                if (Calc.degMode)
                {
                    RToDegN(zI);
                }
            }
            else
            {
                bool sign;
                int nEx;
                int muL = Calc.fMC;
                int muPM = MultiID.mMax;
                int tN = Calc.fMC;
                MultiF k = new MultiF(2);
                MultiF wKN = new MultiF(Calc.fMC);
                MultiF xSq = new MultiF(Calc.fMC);
                MultiF sum = new MultiF(Calc.fMC);
                MultiF t = new MultiF(Calc.fMC);
                sign = x.S;
                // Works on |x|; the sign of x is put back on the result.
                MultiFD.SetToF(x, xSq);
                xSq.S = false;
                MultiFD.SetTo1F(1, k);
                MultiFD.SqF(xSq, wKN);
                MultiFD.ChSF(wKN);
                MultiFD.SetToF(xSq, t);
                bool done = false;
                MultiID.nDone = 1;
                while (!done)
                {
                    // Next odd power with alternating sign, then divided by the next odd k.
                    MultiFD.RMulF(wKN, xSq);
                    MultiFD.RAdd1F(2, k);
                    MultiFD.DivF(xSq, k, sum);
                    Calc.fMC = muL;
                    MultiID.mMax = muPM;
                    // Same block-count test as SSinN: the blocks of the term that still fall
                    // within the sum's precision.
                    Int64 t0 = Calc.fMC - t.N - t.C + sum.N + sum.C;
                    if (t0 > int.MaxValue)
                    {
                        t0 = int.MaxValue;
                    }
                    if (t0 < int.MinValue)
                    {
                        t0 = int.MinValue;
                    }
                    MultiID.nToGo = (int)t0;
                    MultiID.nDone += 1;
                    if ((MultiID.nToGo < 0) || (MultiFD.ZTestF(sum)) || (MultiID.muErr) || (MultiID.muAbort))
                    {
                        done = true;
                    }
                    else
                    {
                        MultiFD.RAddF(sum, t);
                        /* Know NToGo >=0 since not done and sum not zero */
                        Calc.fMC = MultiID.nToGo + 1;
                        /*Stop calculation when term will have no effect on answer */
                        if (Calc.fMC < tN)
                        {
                            tN = Calc.fMC;
                            nEx = sum.N - Calc.fMC;
                            if (nEx > 0)
                            {
                                MultiFD.ShiftR(nEx, sum);
                            }
                            nEx = wKN.N - Calc.fMC;
                            if (nEx > 0)
                            {
                                MultiFD.ShiftR(nEx, wKN);
                            }
                        }
                        else
                        {
                            Calc.fMC = tN;
                        }
                    }
                }
                MultiID.nToGo = 0;
                Calc.fMC = muL;
                MultiID.mMax = muPM;
                Calc.SetToN(t, zI);
                MultiFD.DoneF(t);
                MultiFD.DoneF(wKN);
                MultiFD.DoneF(xSq);
                MultiFD.DoneF(sum);
                MultiFD.DoneF(k);
                Common.nList[zI].S = sign;
            }
        }

        /// <summary>
        /// atan of a non-negative x into slot zI. It applies atan x = 2·atan(x/(1 + √(1+x²))) until
        /// x is at most a threshold, sums the series with SATanN, and doubles once per step. The
        /// threshold is 1.5 passed through the same map NN times. NN defaults to 1.5832 +
        /// 0.22·√(digits), overridable by a slot named MATanNN. Degree mode converts at the end.
        /// </summary>
        public static void MATanN(MultiF x, int zI)
        {
            /* Returns atan(x)  using method M1, x between 0 and 1 */
            int tem, j;
            Double tNN;
            bool sn = x.S;
            tNN = 1.5832 + Math.Sqrt(Calc.fMC * MultiID.muDMax) * 0.22;

            Common.LFind("MATanNN", out j);
            if (j != 0)
            {
                MultiFD.GetDbF(out tNN, Common.nList[j]);
            }
            Int32 N1 = (int)(Math.Round(tNN));
            Int32 N2;
            if (MultiID.diagOn)
            {
                MultiID.WriteLn("MATan: NN = " + tNN.ToString("0.000"));
            }
            MultiF x2 = new MultiF(2);
            MultiF x22 = new MultiF(2);
            // Threshold x2 starts at 15/10 = 1.5 and is reduced N1 times at 2-block precision.
            MultiFD.SetTo1F(15, x2);
            MultiFD.RDiv1F(10, x2);
            for (tem = 1; tem <= N1; tem++)
            {
                MultiFD.SqF(x2, x22);
                MultiFD.RAdd1F(1, x22);
                MultiFD.RSqRtF(x22);
                MultiFD.RAdd1F(1, x22);
                MultiFD.RDivF(x22, x2);
            }
            MultiFD.DoneF(x22);
            MultiF d1 = new MultiF(Calc.fMC);
            MultiFD.SetToF(x, d1);
            d1.S = false;
            MultiID.nDone = 0;
            N2 = N1;
            MultiID.nToGo = N2;
            N1 = 0;
            Calc.ti0 = MultiID.TimerF();
            // Reduces while the argument is above x2; N1 now counts the actual steps.
            while (MultiFD.CompFF(x2, d1) > 0)
            {
                SqN(d1, zI);
                RAdd1N(1, zI);
                RSqRtN(zI);
                RAdd1N(1, zI);
                MultiFD.RDivF(Common.nList[zI], d1);
                N1 += 1;

                // On error or abort the argument is set to 0 to end the loop.
                if (MultiID.muErr || MultiID.muAbort)
                {
                    MultiFD.SetTo1F(0, d1);
                }

                MultiID.nDone += 1;
                MultiID.nToGo = N2 - MultiID.nDone;
            }

            Calc.ti1 = MultiID.TimerF() - Calc.ti0;
            if (MultiID.diagOn)
            {
                MultiID.WriteLn("MATan: NN = " + N1);
            }
            Calc.ti0 = MultiID.TimerF();
            SATanN(d1, zI);
            tNN = MultiID.TimerF();
            Calc.ti2 = tNN - Calc.ti0;
            Calc.ti0 = tNN;
            MultiFD.DoneF(d1);
            MultiFD.DoneF(x2);
            // Each reduction halved the angle, so doubling N1 times restores it.
            for (tem = 1; tem <= N1; tem++)
            {
                RMul1N(2, zI);
                MultiID.nToGo = N1 - tem;
                MultiID.nDone = tem;
            }
            if (MultiID.diagOn)
            {
                ReportBest(N1);
            }
            Common.nList[zI].S = sn;
            // Sign is set before the degree conversion; the conversion is a positive scaling, so
            // the sign carries through.
            if (Calc.degMode)
            {
                RToDegN(zI);
            }
        }

        /// <summary>
        /// atan of x into slot zI. For |x| &gt; 1 it evaluates atan(1/|x|) and subtracts from 90°
        /// or π/2, keeping MATanN's input at most 1. The sign of x is applied last.
        /// </summary>
        public static void ATanN(MultiF x, int zI)
        {
            /* Returns atan(x) */
            int j, tem;
            bool sign, inv;
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            MultiF d1 = new MultiF(Calc.fMC);
            sign = x.S;
            MultiFD.SetToF(x, d1);
            d1.S = false;
            inv = false;
            // CompFF(fOne, d1) > 0 means |x| > 1.
            if (MultiFD.CompFF(MultiFD.fOne, d1) > 0)
            {
                MultiFD.DivF(MultiFD.fOne, d1, d1); /* x>1 so work with inverse of x */
                inv = true;
            }
            MATanN(d1, zI);
            MultiFD.DoneF(d1);
            // atan(1/t) = right angle - atan(t) for t > 0.
            if (inv) /* Add or subtract 90 degrees (i.e. PI/2) */
            {
                if (Calc.degMode)
                {
                    Common.ChSN(zI);
                    RAdd1N(90, zI);
                }
                else
                {
                    j = GetPiPtr();
                    Common.InitNAdd(1, "ATanN-piO2", out tem);
                    Div1N(Common.nList[j], 2, tem);
                    SubN(Common.nList[tem], Common.nList[zI], zI);
                    Common.LDelete(tem);
                }
            }
            // atan is odd, so the sign is reapplied after the magnitude is computed.
            Common.nList[zI].S = sign;
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RATanN(int zI)
        {
            ATanN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Angle of the point (x, y) into slot zI. x = 0 gives ±90° (or ±π/2), and both zero give
        /// 0. Otherwise atan(y/x), shifted by ±180° or ±π when x is negative. Example: y 1, x -1
        /// gives atan(-1) = -45°, plus 180° = 135°.
        /// </summary>
        public static void ATan2N(MultiF y, MultiF x, int zI)
        {
            bool negY;
            bool xNegative;
            int tempPI;
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            negY = y.S;
            // Vertical direction: the sign comes from y alone.
            if (MultiFD.ZTestF(x))
            {
                if (MultiFD.ZTestF(y))
                {
                    Calc.ClearN(zI);
                    MultiFD.expanded = exT;
                    Calc.fMC = fCT;
                    MultiID.mMax = mMT;
                    return;
                }
                else
                {
                    if (Calc.degMode)
                    {
                        SetTo1N(90, zI);
                    }
                    else
                    {
                        tempPI = GetPiPtr();
                        Calc.SetToII(tempPI, zI);
                        RDiv1N(2, zI);
                    }
                    Common.nList[zI].S = negY;
                }
            }
            else
            {
                xNegative = x.S;
                DivN(y, x, zI);
                RATanN(zI);
                // Left half-plane: adds 180° for y ≥ 0 and subtracts it for negative y, keeping
                // the result in (-180°, 180°].
                if (xNegative)
                {
                    if (Calc.degMode)
                    {
                        if (negY)
                        {
                            RAdd1N(-180, zI);
                        }
                        else
                        {
                            RAdd1N(180, zI);
                        }
                    }
                    else
                    {
                        tempPI = GetPiPtr();
                        if (negY)
                        {
                            RSubN(Common.nList[tempPI], zI);
                        }
                        else
                        {
                            RAddN(Common.nList[tempPI], zI);
                        }
                    }
                }
            }
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// √(x² + y²) at widened precision: x² into a temporary, y² into the slot, then sum and
        /// root.
        /// </summary>
        public static void MagN(MultiF x, MultiF y, int zI)
        {
            /* Returns the hypotenuse of a triangle with sides x, y */
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            MultiF t = new MultiF(Calc.fMC);
            MultiFD.SqF(x, t);
            SqN(y, zI);
            RAddN(t, zI);
            MultiFD.DoneF(t);
            RSqRtN(zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Arithmetic-geometric mean of |x| and |y| into slot zI; a zero operand gives 0. Each pass
        /// sets a to (a+b)/2 and b to √(ab). The loop stops when a and b agree after being copied
        /// to fMC - 2 blocks, so disagreement only in the last two blocks does not keep it running.
        /// </summary>
        public static void MeanCN(MultiF x, MultiF y, int zI)
        {
            int t;

            if (MultiFD.ZTestF(x) || MultiFD.ZTestF(y))
            {
                Calc.ClearN(zI);
            }
            else
            {
                bool exT = MultiFD.expanded;
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;

                Expand();
                MultiF a = new MultiF(Calc.fMC);
                MultiF b = new MultiF(Calc.fMC);
                MultiF sum = new MultiF(Calc.fMC);
                // Comparison buffers two blocks shorter than the working values.
                MultiF p2 = new MultiF(Calc.fMC - 2);
                MultiF p3 = new MultiF(Calc.fMC - 2);
                bo = a | x;
                bo = b | y;
                a.S = false;
                b.S = false;
                t = 1;
                while (true)
                {
                    MultiID.MuInterrupt();
                    if (MultiID.statReq2)
                    {
                        Common.SingleSpace();
                        MultiID.WriteLn("MeanCN: n = " + t);
                        MultiID.statReq2 = false;
                    }
                    if (MultiID.muAbort || MultiID.muErr)
                    {
                        Calc.ClearN(zI);
                        break;
                    }
                    // The old a and b are both needed: their sum goes to sum before b is replaced
                    // by √(ab).
                    bo = sum | a + b;
                    bo = b | a * b;
                    MultiFD.RSqRtF(b);
                    bo = a | sum / 2;
                    MultiFD.SetToF(b, p3);
                    MultiFD.SetToF(a, p2);
                    if (MultiFD.CompFF(p2, p3) == 0)
                    {
                        Calc.SetToN(a, zI);
                        break;
                    }
                    t++;
                }
                MultiFD.DoneF(sum);
                MultiFD.DoneF(b);
                MultiFD.DoneF(a);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// Remainder of x by y into slot zI, with rounding switched off. A quick case returns 0
        /// when x has no blocks below baseM and y is a one-block integer dividing baseM. Two
        /// integers use exact integer remainder. Other values use x - y·int(x/y). Example: 7.5 and
        /// 2 give 7.5 - 2·3 = 1.5.
        /// </summary>
        public static void ModN(MultiF x, MultiF y, int zI)
        {
            /* least positive if x, y both positive or zero */
            MultiF z, zT;
            int rN;

            // fRound is set to 0 for the whole operation and restored at the end, on every branch.
            rN = MultiFD.fRound;
            MultiFD.fRound = 0;
            // With x.C ≥ 1, x is a multiple of baseM, so any divisor of baseM leaves no remainder.
            if (x.C >= 1 && y.N == 1 && y.C == 0 && y.V[0] != 0 && MultiID.baseM % y.V[0] == 0)
            { // x is a multiple of baseM, which y divides
                Calc.ClearN(zI);
            }
            else if (x.C >= 0 && y.C >= 0)
            {
                // Both values are integers here: they are copied into buffers sized by their
                // integer-block counts and shifted so the implied low zero blocks become stored
                // blocks before the integer remainder.
                int m1 = (int)(x.N + x.C);
                int m2 = (int)(y.N + y.C);
                zT = new MultiF(m1);
                z = new MultiF(m2);
                MultiFD.SetToF(x, zT);
                MultiFD.SetToF(y, z);
                MultiFD.ShiftL(zT.C, zT);
                MultiFD.ShiftL(z.C, z);
                MultiID.RModSI(z, zT);
                Calc.SetToN(zT, zI);
                MultiFD.DoneF(z);
                MultiFD.DoneF(zT);
            }
            else
            {
                // General case with a truncated quotient taken through RIntF.
                z = new MultiF(Calc.fMC);
                MultiFD.DivF(x, y, z);
                MultiFD.RIntF(z);
                MultiFD.RMulF(y, z);
                SubN(x, z, zI);
                MultiFD.DoneF(z);
            }
            MultiFD.fRound = rN;
        }

        /// <summary>
        /// Replaces slot zI with nList[zI] mod x.
        /// </summary>
        public static void RModN(MultiF x, int zI)
        {
            ModN(Common.nList[zI], x, zI);
        }

        /// <summary>
        /// Regularized lower incomplete gamma P(a, x) = γ(a, x)/Γ(a) into slot zI. For a = 0 the
        /// result is 1 when x &gt; 0. Negative integer a and non-positive x are rejected.
        /// </summary>
        public static void GamPN(MultiF a, MultiF x, int zI)
        {
            if (MultiFD.ZTestF(a))
            {
                if ((x.S | MultiFD.ZTestF(x)))
                {
                    MultiID.MuWriteErr("Cannot take GamP(a, x) if a is zero and x <= zero");
                    Calc.ClearN(zI);
                }
                else
                {
                    Calc.SetToN(MultiFD.fOne, zI);
                }
            }
            /* Loses accuracy if a is an integer < zero */
            else if (a.C >= 0 && a.S)
            {
                MultiID.MuWriteErr("Cannot take GamP(a, x) if a is an integer < zero");
                Calc.ClearN(zI);
            }
            else if (x.S || MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("Cannot take GamP(a, x) if x <= 0.0");
                Calc.ClearN(zI);
            }
            else
            {
                bool exT = MultiFD.expanded;
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;

                Expand();
                int tempNum;

                Common.InitNAdd(1, "GamPN-tI", out tempNum);
                int tempDenom;

                Common.InitNAdd(1, "GamPN-t2I", out tempDenom);
                GamLN(a, x, tempNum);
                GamN(a, tempDenom);
                MultiF result = new MultiF(Calc.fMC);
                MultiFD.DivF(Common.nList[tempNum], Common.nList[tempDenom], result);
                Calc.NormNM(result);
                Calc.SetToN(result, zI);
                MultiFD.DoneF(result);
                Common.LDelete(tempDenom);
                Common.LDelete(tempNum);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// Regularized upper incomplete gamma Q(a, x) = Γ(a, x)/Γ(a) into slot zI. For a = 0 the
        /// slot is cleared, with an error message only when x ≤ 0. Negative integer a and
        /// non-positive x are rejected.
        /// </summary>
        public static void GamQN(MultiF a, MultiF x, int zI)
        {
            if (MultiFD.ZTestF(a))
            {
                if ((x.S | MultiFD.ZTestF(x)))
                {
                    MultiID.MuWriteErr("Cannot take GamQ(a, x) if a is zero and x <= zero");

                }
                // The a = 0 branch clears the slot whether or not an error was reported.
                Calc.ClearN(zI);
            }

            /* Loses accuracy if a is an integer < zero */
            else if (a.C >= 0 && a.S)
            {
                MultiID.MuWriteErr("Cannot take GamQ(a, x) if a is an integer < zero");
                Calc.ClearN(zI);
            }
            else if (x.S || MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("Cannot take GamQ(a, x) if x <= 0.0");
                Calc.ClearN(zI);
            }
            else
            {
                bool exT = MultiFD.expanded;
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;

                Expand();
                int tempNum;

                Common.InitNAdd(1, "GamQN-tI", out tempNum);
                int tempDenom;

                Common.InitNAdd(1, "GamQN-t2I", out tempDenom);
                GamUN(a, x, tempNum);
                GamN(a, tempDenom);
                MultiF result = new MultiF(Calc.fMC);
                MultiFD.DivF(Common.nList[tempNum], Common.nList[tempDenom], result);
                Calc.NormNM(result);
                Calc.SetToN(result, zI);
                MultiFD.DoneF(result);
                Common.LDelete(tempDenom);
                Common.LDelete(tempNum);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// Lower incomplete gamma γ(a, x) into slot zI. When x &lt; a + 1 or x &lt; 100, the series
        /// GamLS is used. Otherwise the continued fraction GamUC gives Γ(a, x), which is subtracted
        /// from Γ(a).
        /// </summary>
        public static void GamLN(MultiF a, MultiF x, int zI)
        {
            /* Loses accuracy if a is an integer <= zero */
            if ((a.C >= 0 && a.S) || MultiFD.ZTestF(a))
            {
                MultiID.MuWriteErr("Cannot take GamL(a, x) if a is an integer <= zero");
                Calc.ClearN(zI);
            }
            else if (x.S || MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("Cannot take GamL(a, x) if x <= 0.0");
                Calc.ClearN(zI);
            }
            else
            {
                bool exT = MultiFD.expanded;
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;

                Expand();
                MultiF r = new MultiF(Calc.fMC);
                // r briefly holds a + 1 for the method choice and then receives the result.
                bo = r | a + 1;
                MultiF aR = new MultiF(1);
                bo = aR | 100;
                // Either test picks the series, so every x below 100 uses GamLS whatever a is.
                if ((MultiFD.CompFF(r, x) < 0) || (MultiFD.CompFF(aR, x) < 0))
                {
                    GamLS(a, x, r);
                }
                else
                {
                    int tem;

                    Common.InitNAdd(1, "GamLN-tI", out tem);
                    // γ(a, x) = Γ(a) - Γ(a, x) when the continued fraction is used.
                    GamUC(a, x, r);
                    GamNF(a, tem);
                    bo = r | Common.nList[tem] - r;
                    Common.LDelete(tem);
                }
                Calc.NormNM(r);
                Calc.SetToN(r, zI);
                MultiFD.DoneF(r);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// Upper incomplete gamma Γ(a, x) into slot zI. For a = 0 it is E1(x) when x &gt; 0. The
        /// method choice mirrors GamLN: Γ(a) - γ(a, x) by series when x &lt; a + 1 or x &lt; 100,
        /// otherwise the continued fraction directly.
        /// </summary>
        public static void GamUN(MultiF a, MultiF x, int zI)
        {
            if (MultiFD.ZTestF(a))
            {
                if ((x.S | MultiFD.ZTestF(x)))
                {
                    MultiID.MuWriteErr("Cannot take GamU(a, x) if a is zero and x <= zero");
                    Calc.ClearN(zI);
                }
                else
                {
                    // With a = 0, Γ(0, x) is the exponential integral E1(x).
                    E1N(x, zI);
                }
            }
            /* Loses accuracy if a is an integer < zero */
            else if (a.C >= 0 && a.S)
            {
                MultiID.MuWriteErr("Cannot take GamU(a, x) if a is an integer < zero");
                Calc.ClearN(zI);
            }
            else if (x.S || MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("Cannot take GamU(a, x) if x <= 0.0");
                Calc.ClearN(zI);
            }
            else
            {
                bool exT = MultiFD.expanded;
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;

                Expand();
                MultiF r = new MultiF(Calc.fMC);
                bo = r | a + 1; /* a + 1.0 */
                MultiF s = new MultiF(1);
                bo = s | 100;
                // Series branch: Γ(a, x) = Γ(a) - γ(a, x).
                if ((MultiFD.CompFF(r, x) < 0) || (MultiFD.CompFF(s, x) < 0))
                {
                    int tem;

                    Common.InitNAdd(1, "GamLN-tI", out tem);
                    GamLS(a, x, r);
                    GamNF(a, tem);
                    bo = r | Common.nList[tem] - r;
                    Common.LDelete(tem);
                }
                else
                {
                    GamUC(a, x, r);
                }
                Calc.NormNM(r);
                Calc.SetToN(r, zI);
                MultiFD.DoneF(r);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// Continued fraction for the upper incomplete gamma, left in z. Two pairs of continuants
        /// (tA with bC1, tD with tE) advance by three-term recurrences using terms built from aP -
        /// a and aP. Each step rescales both by tF = 1/bC1 to keep them from growing, and tE·tF is
        /// the current convergent. The result is the convergent times exp(a·ln x - x).
        /// </summary>
        public static void GamUC(MultiF a, MultiF x, MultiF z)
        {
            MultiF tem = new MultiF(Calc.fMC);

            /* Loses accuracy if a is an integer < zero */
            MultiF tL = new MultiF(Calc.fMC - 2);
            // Convergents are compared after copying to fMC - 2 blocks, so the loop ends once the
            // last two blocks are the only difference.
            MultiF p2 = new MultiF(Calc.fMC - 2);
            MultiF tA = new MultiF(Calc.fMC);
            MultiF bC1 = new MultiF(Calc.fMC);
            MultiF tD = new MultiF(Calc.fMC);
            MultiF tE = new MultiF(Calc.fMC);
            MultiF tF = new MultiF(Calc.fMC);
            MultiF bnP = new MultiF(Calc.fMC);
            MultiF aP = new MultiF(Calc.fMC);
            MultiF tem2 = new MultiF(Calc.fMC);
            MultiF tem4 = new MultiF(Calc.fMC);
            // Starting state: previous convergent 0, tA = 1, bC1 = x, tD = 0, tE = 1, scale 1,
            // step counter aP = 0.
            bo = tL | 0;
            bo = tA | 1;
            bo = bC1 | x;
            bo = tD | 0;
            bo = tE | 1;
            bo = tF | 1;
            bo = aP | 0;
            int j = 1;
            while (true)
            {
                MultiID.MuInterrupt();
                if (MultiID.statReq2)
                {
                    Common.SingleSpace();
                    MultiID.WriteLn("GamUC: n = " + j);
                    MultiID.statReq2 = false;
                }
                if (MultiID.muAbort || MultiID.muErr)
                {
                    bo = z | 0;
                    break;
                }
                // aP counts steps 1, 2, 3…; tem = aP - a is used by the first pair of updates, and
                // bnP = aP·tF by the second.
                MultiFD.AddF(aP, MultiFD.fOne, aP);
                MultiFD.SubF(aP, a, tem);
                MultiFD.MulF(tA, tem, tA);
                MultiFD.AddF(tA, bC1, tA);
                MultiFD.MulF(tA, tF, tA);
                MultiFD.MulF(tD, tem, tD);
                MultiFD.AddF(tD, tE, tD);
                MultiFD.MulF(tD, tF, tD);
                MultiFD.MulF(aP, tF, bnP);
                MultiFD.MulF(x, tA, tem4);
                MultiFD.MulF(bnP, bC1, bC1);
                MultiFD.AddF(tem4, bC1, bC1);
                MultiFD.MulF(x, tD, tem4);
                MultiFD.MulF(bnP, tE, tE);
                MultiFD.AddF(tem4, tE, tE);
                // A zero bC1 is skipped rather than inverted, and the recurrence simply continues.
                if (!MultiFD.ZTestF(bC1))
                {
                    MultiFD.DivF(MultiFD.fOne, bC1, tF);
                    MultiFD.MulF(tE, tF, tem2);
                    MultiFD.SetToF(tem2, p2);
                    // Stable convergent: multiply by x^a·e^-x, computed as exp(a·ln x - x), and
                    // exit.
                    if (MultiFD.CompFF(p2, tL) == 0)
                    {
                        int tempLn;

                        Common.InitNAdd(1, "GamUC-tI", out tempLn);
                        LnN(x, tempLn);
                        // aP is reused as a scratch value, since the loop is about to end.
                        bo = aP | a * Common.nList[tempLn] - x;
                        ExpN(aP, tempLn);
                        MultiFD.MulF(tem2, Common.nList[tempLn], z);
                        Common.LDelete(tempLn);
                        break;
                    }
                    bo = tL | p2;
                }
                j++;
            }

            MultiFD.DoneF(tem4);
            MultiFD.DoneF(tem);
            MultiFD.DoneF(aP);
            MultiFD.DoneF(bnP);
            MultiFD.DoneF(tF);
            MultiFD.DoneF(tE);
            MultiFD.DoneF(tD);
            MultiFD.DoneF(bC1);
            MultiFD.DoneF(tA);
            MultiFD.DoneF(tL);
            MultiFD.DoneF(p2);
            MultiFD.DoneF(tem2);
        }

        /// <summary>
        /// Series for the lower incomplete gamma, left in z: x^a·e^-x·Σ x^n/(a(a+1)…(a+n)). s
        /// starts at 1/a, and each term is the previous one times x/(a+n). Summing stops when the
        /// sum stops changing, and non-positive x gives 0.
        /// </summary>
        public static void GamLS(MultiF a, MultiF x, MultiF z)
        {
            Int32 i;

            MultiF u = new MultiF(Calc.fMC);
            MultiF s = new MultiF(Calc.fMC);
            MultiF d = new MultiF(Calc.fMC);
            MultiF t1 = new MultiF(Calc.fMC);
            /* Only calls this with x < |a| + 1  and x a positive plus small number */
            if (x.S | MultiFD.ZTestF(x))
            {
                // Only a negative x is reported; x = 0 quietly gives 0.
                if (x.S)
                {
                    MultiID.MuWriteErr("GamLS: x <= 0");
                }
                bo = z | 0;
            }
            else
            {
                // d runs a+1, a+2, …, and u holds the current term.
                bo = d | a;
                MultiFD.DivF(MultiFD.fOne, a, s);
                bo = u | s;
                i = 1;
                while (true)
                {
                    MultiID.MuInterrupt();
                    if (MultiID.statReq2)
                    {
                        Common.SingleSpace();
                        MultiID.WriteLn("GamLS: n = " + i);
                        MultiID.statReq2 = false;
                    }
                    if (MultiID.muAbort | MultiID.muErr)
                    {
                        bo = z | 0;
                        break;
                    }
                    d += 1;
                    MultiFD.DivF(x, d, t1);
                    MultiFD.MulF(u, t1, u);
                    // t1 keeps the old sum so that u can be reused for the difference.
                    bo = t1 | s;
                    s += u;
                    bo = u | s - t1;
                    // Zero difference means convergence; the sum is scaled by exp(a·ln x - x),
                    // reusing d for the exponent.
                    if (MultiFD.ZTestF(u))
                    {
                        int tN;

                        Common.InitNAdd(1, "GamLS-tI", out tN);
                        LnN(x, tN);
                        bo = d | a * Common.nList[tN] - x;
                        ExpN(d, tN);
                        MultiFD.MulF(s, Common.nList[tN], z);
                        Common.LDelete(tN);
                        break;
                    }
                    i += 1;
                }
                MultiFD.DoneF(t1);
                MultiFD.DoneF(d);
                MultiFD.DoneF(u);
                MultiFD.DoneF(s);
            }
        }

        /// <summary>
        /// Binomial coefficient C(x, y) for the integer part k of y into slot zI, built as the
        /// product x/1·(x-1)/2·…. Negative k gives 0. For integer x, a negative x uses C(-n, k) =
        /// (-1)^k·C(n+k-1, k), x &lt; k gives 0, and k is replaced by x - k when that is shorter. k
        /// must stay below int.MaxValue. Example: C(5, 2) starts at 5 and multiplies by 4/2, giving
        /// 10.
        /// </summary>
        public static void BinoN(MultiF x, MultiF y, int zI)
        {
            // The buffer is sized by the smaller of y's block count and its integer-block count.
            MultiF y2 = new MultiF((int)Math.Min((long)y.N, y.N + y.C));
            MultiFD.IntF(y, y2);
            // A negative integer part gives 0.
            if (y2.S)
            {
                MultiFD.DoneF(y2);
                Calc.ClearN(zI);
            }
            else
            {
                bool xNeg = false; /* sign */
                bool resultNeg = false;
                MultiF t1 = new MultiF(Calc.fMC);
                bo = t1 | x;
                MultiF x2;
                // A non-negative block exponent means x is an integer; resultNeg then marks that
                // the sign must come from xNeg.
                if (t1.C >= 0)
                {
                    resultNeg = true;
                    if (t1.S)
                    {
                        // t1 becomes k - x - 1 = n + k - 1 for x = -n, and xNeg is set when k is
                        // odd (checked on a one-block k).
                        bo = t1 | y2 - t1 - 1;
                        xNeg = ((y2.C == 0) & ((y2.V[0] & 1) == 1));
                    }
                    // An integer x below k gives zero.
                    if (MultiFD.CompFF(t1, y2) > 0)
                    {
                        MultiFD.DoneF(t1);
                        MultiFD.DoneF(y2);
                        Calc.ClearN(zI);
                        return;
                    }
                    else
                    {
                        // Symmetry C(n, k) = C(n, n-k) when k exceeds n/2, halving the loop at
                        // most.
                        x2 = new MultiF(t1.N + 1);
                        bo = x2 | t1 / 2;
                        if (MultiFD.CompFF(x2, y2) > 0)
                        {
                            bo = y2 | t1 - y2;
                        }
                        MultiFD.DoneF(x2);
                    }
                }
                // k = 0 gives 1, negative when xNeg is set.
                if (MultiFD.ZTestF(y2))
                {
                    Calc.SetToN(MultiFD.fOne, zI);
                    Common.nList[zI].S = xNeg;
                    MultiFD.DoneF(t1);
                    MultiFD.DoneF(y2);
                    return;
                }

                bool exT = MultiFD.expanded;
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;

                Expand();
                MultiF M1 = new MultiF(Calc.fMC);
                // M1 briefly holds int.MaxValue as the bound on k, because k is read into an int.
                bo = M1 | int.MaxValue;
                if (MultiFD.CompFF(M1, y2) > 0)
                {
                    Calc.ClearN(zI);
                    MultiID.MuWriteErr("BinoN: numbers too large for binomial coefficient");
                }
                else
                {
                    MultiF num = new MultiF(Calc.fMC);
                    MultiF den = new MultiF(Calc.fMC);
                    // num starts at x, den at 1, and M1 at x, the first factor.
                    bo = num | t1;
                    bo = den | 1;
                    bo = M1 | num;
                    Double muD;
                    MultiFD.GetDbF(out muD, y2);
                    int mU = (int)muD;
                    int i = 1;
                    // The loop runs k - 1 times; with i starting at 1, each pass multiplies by the
                    // next (num - 1) and divides by the next den.
                    while (true)
                    {
                        if (i >= mU)
                        {
                            Calc.SetToN(M1, zI);
                            break;
                        }
                        MultiID.MuInterrupt();
                        // An abort leaves M1 zero and a non-negative sign.
                        if (MultiID.muAbort)
                        {
                            MultiFD.ClearF(M1);
                            xNeg = false;
                            break;
                        }
                        if (MultiID.statReq2)
                        {
                            MultiID.WriteLn("BinoN: Done " + i + " of " + mU);
                            RunForm.FocusBothUs();
                            MultiID.statReq2 = false;
                        }
                        // Multiplying before dividing keeps each partial result as C(x, i+1); for
                        // integer x these are whole numbers.
                        MultiFD.AddF(num, MultiFD.fMOne, num);
                        MultiFD.AddF(den, MultiFD.fOne, den);

                        MultiFD.MulF(M1, num, M1);

                        MultiFD.DivF(M1, den, M1);

                        i += 1;
                    } /* End of while */
                    Calc.SetToN(M1, zI);
                    // Integer x receives the sign from the negative-x transformation; for
                    // non-integer x the product's own sign stands.
                    if (resultNeg)
                    {
                        Common.nList[zI].S = xNeg;
                    }

                    MultiFD.DoneF(den);
                    MultiFD.DoneF(num);
                }
                MultiFD.DoneF(M1);
                MultiFD.DoneF(t1);
                MultiFD.DoneF(y2);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// Beta function B(x, y) into slot zI. Let "non-positive integer" mark each of x, y and
        /// x+y. If only x+y is one, B is 0. If x or y is one while x+y is not, or both are, B is
        /// infinite and reported. If one of x, y and x+y are all such, a gamma ratio with a parity
        /// sign is used. Otherwise B = 1/(x·C(x+y-1, y-1)).
        /// </summary>
        public static void BetaCN(MultiF x, MultiF y, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            MultiF xPlusY = new MultiF(Calc.fMC);
            bo = xPlusY | x + y;
            // A non-negative block exponent with the sign set, or zero, marks a non-positive
            // integer.
            bool xNeg = ((x.C >= 0) && x.S) || MultiFD.ZTestF(x);
            bool yNeg = ((y.C >= 0) && y.S) || MultiFD.ZTestF(y);
            bool xPyNeg = ((xPlusY.C >= 0) && xPlusY.S) || MultiFD.ZTestF(xPlusY);
            // Γ(x+y) has a pole while Γ(x)·Γ(y) is finite, so B is zero.
            if (!xNeg && !yNeg && xPyNeg)
            {
                Calc.ClearN(zI);
            }

            /* Don't know how to handle negative infinity */
            else if (((xNeg || yNeg) && !xPyNeg) || (xNeg && yNeg))
            {
                MultiID.MuWriteErr("BetcC(x' y) error: BetaC is infinite");
                Calc.ClearN(zI);
            }
            /* Either x or y or both are negative, and x + y is either Zero or Positive */
            else if (xPyNeg)
            {
                // After the swap, y is the non-positive integer and x the other argument.
                if (xNeg)
                {
                    MultiF temp = x;
                    x = y;
                    y = temp;
                }
                // Sign is the XOR of the oddness of y and of x + y, each read from a one-block
                // integer.
                bool sign1 = ((y.C == 0) && ((y.V[0] & 1) == 1)) ^ ((xPlusY.C == 0) && ((xPlusY.V[0] & 1) == 1));
                /* xPlusY = 1 - xPlusY */
                bo = xPlusY | 1 - xPlusY;
                MultiF numerator = new MultiF(Calc.fMC);
                /* numerator = 1 - y */
                bo = numerator | 1 - y;
                int tem;

                Common.InitNAdd(1, "BetaCN-t2I", out tem);
                /* Calculate denominator*/
                GamN(xPlusY, tem);
                // xPlusY now holds Γ(1 - (x+y)) and is then multiplied by Γ(x); dividing by Γ(1 -
                // y) gives the magnitude of B.
                bo = xPlusY | Common.nList[tem];
                GamN(x, tem);
                xPlusY = xPlusY * Common.nList[tem];
                GamN(numerator, tem);
                xPlusY.S = sign1;
                DivN(xPlusY, Common.nList[tem], zI);
                Common.LDelete(tem);
                MultiFD.DoneF(numerator);
            }
            else
            {
                // Generic case: B(x, y) = 1/(x·C(x+y-1, y-1)).
                xPlusY = xPlusY - 1;
                MultiF m = new MultiF(Calc.fMC);
                bo = m | y - 1;
                int tem;
                Common.InitNAdd(1, "BetaCN-tI", out tem);
                BinoGN(xPlusY, m, tem);
                bo = xPlusY | x * Common.nList[tem];
                InvN(xPlusY, zI);
                Common.LDelete(tem);
                MultiFD.DoneF(m);
            }
            MultiFD.DoneF(xPlusY);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Generalized binomial C(x, y) into slot zI. Trivial cases: y = 0 or x = y give 1, and y =
        /// 1 gives x. For integer y it applies the negative-x transformation and zero cases, using
        /// BinoN's product when y ≤ limFac + 1. Otherwise it uses Γ(x+1)/(Γ(x-y+1)·Γ(y+1)), giving
        /// 0 when x - y is a negative integer.
        /// </summary>
        public static void BinoGN(MultiF x, MultiF y, int zI)
        {
            // Exact shortcuts before any precision change.
            if (MultiFD.ZTestF(y) || (MultiFD.CompFF(x, y) == 0))
            {
                Calc.SetToN(MultiFD.fOne, zI);
            }

            else if (MultiFD.CompFF(MultiFD.fOne, y) == 0)
            {
                Calc.SetToN(x, zI);
            }
            else
            {

                bool xNeg = false; /* sign */
                MultiF t1 = new MultiF(Calc.fMC);
                bo = t1 | x;
                // Integer y branch; a negative integer y gives 0.
                if (y.C >= 0)
                {
                    if (y.S)
                    {
                        MultiFD.DoneF(t1);
                        Calc.ClearN(zI);
                        return;
                    }
                    if (t1.C >= 0)
                    {
                        // Integer negative x: same transformation as BinoN, with a quick ±1 result
                        // when the transformed x equals y.
                        if (t1.S)
                        {
                            bo = t1 | y - t1 - 1;
                            xNeg = ((y.C == 0) && ((y.V[0] & 1) == 1));
                            if (MultiFD.CompFF(t1, y) == 0)
                            {
                                MultiFD.DoneF(t1);
                                Calc.SetToN(MultiFD.fOne, zI);
                                Common.nList[zI].S = xNeg;
                                return;
                            }
                        }
                        // Integer x below integer y gives zero.
                        if (MultiFD.CompFF(t1, y) > 0)
                        {
                            MultiFD.DoneF(t1);
                            Calc.ClearN(zI);
                            return;
                        }
                    }

                    // Small integer y goes through BinoN's product; the sign from the
                    // transformation is XORed in afterwards.
                    MultiF tF = new MultiF(1);
                    bo = tF | limFac + 1;
                    if (MultiFD.CompFF(tF, y) <= 0)
                    {
                        MultiFD.DoneF(tF);
                        BinoN(t1, y, zI);
                        MultiFD.DoneF(t1);

                        // BinoN already set a non-negative sign for integer t1, so this XOR leaves
                        // just the transformation's sign.
                        Common.nList[zI].S = Common.nList[zI].S ^ xNeg;

                        return;
                    }
                    MultiFD.DoneF(tF);
                }

                bool exT = MultiFD.expanded;
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;

                Expand();

                MultiF tem1 = new MultiF(Calc.fMC);
                // tem1 = x - y; a negative integer means Γ(x - y + 1) has a pole, so the
                // coefficient is 0.
                bo = tem1 | t1 - y;
                int temp;

                // Zero is returned for a pole in the denominator gamma.
                if (tem1.C >= 0 && tem1.S)
                {
                    Calc.ClearN(zI);
                }
                else if (MultiFD.CompFF(MultiFD.fOne, tem1) == 0)
                {
                    Calc.SetToN(t1, zI);
                }
                else
                {
                    // Shifts to x - y + 1 and x + 1 for the gamma arguments.
                    bo = tem1 | tem1 + 1;
                    bo = t1 | t1 + 1;
                    Common.InitNAdd(1, "BinoGN-tI", out temp);
                    GamNF(t1, temp);
                    if ((MultiID.muErr || MultiID.muAbort))
                    {
                        Calc.ClearN(zI);
                    }
                    else
                    {
                        int tem2;
                        Common.InitNAdd(1, "BinoGN-t2I", out tem2);
                        GamNF(tem1, tem2);
                        MultiF res = new MultiF(Calc.fMC);
                        // Divides Γ(x+1) by Γ(x-y+1), then by Γ(y+1), reusing tem1 and tem2.
                        bo = res | Common.nList[temp] / Common.nList[tem2];
                        bo = tem1 | y + 1;
                        GamNF(tem1, tem2);
                        res /= Common.nList[tem2];
                        Calc.SetToN(res, zI);
                        Common.nList[zI].S = Common.nList[zI].S ^ xNeg;
                        MultiFD.DoneF(res);
                        Common.LDelete(tem2);
                    }
                    Common.LDelete(temp);
                }
                MultiFD.DoneF(tem1);
                MultiFD.DoneF(t1);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// Greatest common divisor into slot zI. Both values are copied into buffers sized by their
        /// integer-block counts and shifted so their low zero blocks are stored, and the integer
        /// routine RGCDSI runs with rounding off.
        /// </summary>
        public static void GCDN(MultiF x, MultiF y, int zI)
        {
            int rN;

            rN = MultiFD.fRound;
            // Rounding is off so the shifts and the integer routine work on the exact digits.
            MultiFD.fRound = 0;
            Int64 m1 = (x.N + x.C);
            Int64 m2 = (y.N + y.C);
            MultiF zT = new MultiF((int)m1);
            MultiF z = new MultiF((int)m2);
            MultiFD.SetToF(x, zT);
            MultiFD.SetToF(y, z);
            // Shifting by C turns the block exponent into stored zero blocks, giving plain integer
            // block arrays.
            MultiFD.ShiftL(zT.C, zT);
            MultiFD.ShiftL(z.C, z);
            MultiID.RGCDSI(z, zT);
            Calc.NormNM(zT);
            Calc.SetToN(zT, zI);
            MultiFD.DoneF(z);
            MultiFD.DoneF(zT);
            MultiFD.fRound = rN;
        }

        /// <summary>
        /// Least common multiple, set up the same way as GCDN but through RLCMSI.
        /// </summary>
        public static void LCMN(MultiF x, MultiF y, int zI)
        {
            int rN;

            rN = MultiFD.fRound;
            MultiFD.fRound = 0;
            Int64 m1 = (x.N + x.C);
            Int64 m2 = (y.N + y.C);
            MultiF zT = new MultiF((int)m1);
            MultiF z = new MultiF((int)m2);
            MultiFD.SetToF(x, zT);
            MultiFD.SetToF(y, z);
            MultiFD.ShiftL(zT.C, zT);
            MultiFD.ShiftL(z.C, z);
            MultiID.RLCMSI(z, zT);
            Calc.NormNM(zT);
            Calc.SetToN(zT, zI);
            MultiFD.DoneF(z);
            MultiFD.DoneF(zT);
            MultiFD.fRound = rN;
        }

        /// <summary>
        /// asin x = atan2(x, √(1 - x²)) into slot zI, with |x| &gt; 1 rejected. A vanishingly small
        /// x returns x, converted to degrees in degree mode.
        /// </summary>
        public static void ASinN(MultiF x, int zI)
        {
            /* Returns Asin(x) */
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            if (x.C < -715860649)
            {
                Calc.SetToN(x, zI);
                if (Calc.degMode)
                {
                    RToDegN(zI);
                }
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
            else
            {
                // Error reporting is turned off around forming 1 - x² and then restored. A raised
                // muErr, or a negative result, is then reported with the ASin-specific message.
                bool ef = MultiID.muErrRep;
                MultiID.muErrRep = false;
                MultiF xTemp = new MultiF(Calc.fMC);
                MultiFD.SqF(x, xTemp); /* x^2 */
                xTemp.S = true;
                MultiFD.RAdd1F(1, xTemp); /* 1 - x^2 */
                MultiID.muErrRep = ef;
                if (MultiID.muErr || xTemp.S)
                {
                    MultiID.MuWriteErr("ASin(x) error: |x| > 1.0");
                    Calc.ClearN(zI);
                }
                else
                {
                    MultiFD.RSqRtF(xTemp);
                    // ATan2N places the result in the correct half-plane, so x = ±1 gives ±90°.
                    ATan2N(x, xTemp, zI);  /* atan (x/ sqrt (1-x^2) ) */
                }
                MultiFD.DoneF(xTemp);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        public static void RASinN(int zI)
        {
            ASinN(Common.nList[zI], zI);
        }

        /// <summary>
        /// acos x = atan2(√(1 - x²), x) into slot zI, with the same |x| &gt; 1 check as ASinN.
        /// Negative x lands in the second quadrant, e.g. -1 gives 180°.
        /// </summary>
        public static void ACosN(MultiF x, int zI)
        {
            /* Returns Acos(x) */
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            bool ef = MultiID.muErrRep;
            MultiID.muErrRep = false;
            MultiF xTemp = new MultiF(Calc.fMC);
            MultiFD.SqF(x, xTemp); /* x^2 */
            xTemp.S = true;
            MultiFD.RAdd1F(1, xTemp); /* 1 - x^2 */
            MultiID.muErrRep = ef;
            if (MultiID.muErr || xTemp.S)
            {
                MultiID.MuWriteErr("ACos(x) error: |x| > 1.0");
                Calc.ClearN(zI);
            }
            else
            {
                MultiFD.RSqRtF(xTemp);
                // Arguments are swapped relative to ASinN, putting the result in [0°, 180°].
                ATan2N(xTemp, x, zI);  /* atan ( sqrt (1-x^2)/x ) */
            }
            MultiFD.DoneF(xTemp);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RACosN(int zI)
        {
            ACosN(Common.nList[zI], zI);
        }


        /// <summary>
        /// Taylor series for exp x, or exp x - 1 when bL1 is set, into slot zI. Terms are x^k/k!,
        /// with precision shrinking as in SSinN. When bL1 is set and x is vanishingly small, exp x
        /// - 1 equals x.
        /// </summary>
        public static void SExpLN(MultiF x, bool bL1, int zI)
        {
            /* Returns exp(x) or exp(x)-1 using Taylor series */
            if (bL1 && x.C < -1073774590)
            {
                // Tiny argument with bL1: the result is x itself.
                Calc.SetToN(x, zI);
            }
            else
            {
                int muL = Calc.fMC;
                int muPM = MultiID.mMax;
                int tN = Calc.fMC;
                bool done;
                int nEx;
                MultiF k = new MultiF(2);
                MultiF wKN = new MultiF(Calc.fMC);
                MultiF xSq = new MultiF(Calc.fMC);
                MultiF t = new MultiF(Calc.fMC);
                // xSq holds x and wKN the current term x^k/k!; the sum starts at x, plus 1 for the
                // full exponential.
                MultiFD.SetTo1F(1, k);
                MultiFD.SetToF(x, wKN);
                MultiFD.SetToF(wKN, xSq);
                MultiFD.SetToF(wKN, t);
                if (!bL1)
                {
                    MultiFD.RAdd1F(1, t);
                }
                done = false;
                MultiID.nDone = 1;
                while (!done)
                {
                    // Next term: multiply by x and divide by the new k, giving x²/2, then x³/6,
                    // and so on.
                    MultiFD.RAdd1F(1, k);
                    MultiFD.RMulF(xSq, wKN);
                    MultiFD.RDivF(k, wKN);
                    Calc.fMC = muL;
                    MultiID.mMax = muPM;
                    // Same block-count test as SSinN.
                    Int64 t0 = Calc.fMC - t.N - t.C + wKN.N + wKN.C;
                    if (t0 > int.MaxValue)
                    {
                        t0 = int.MaxValue;
                    }
                    if (t0 < int.MinValue)
                    {
                        t0 = int.MinValue;
                    }
                    MultiID.nToGo = (int)t0;
                    MultiID.nDone += 1;
                    if ((MultiID.nToGo < 0) || (MultiFD.ZTestF(wKN)) || (MultiID.muErr) || (MultiID.muAbort))
                    {
                        done = true;
                    }
                    else
                    {
                        MultiFD.RAddF(wKN, t);
                        /* Know NToGo >= 0 since not done and new answer not zero */
                        Calc.fMC = MultiID.nToGo + 1;
                        /*Stop calculation when term will have no effect on answer */
                        if (Calc.fMC < tN)
                        {
                            tN = Calc.fMC;
                            nEx = xSq.N - Calc.fMC;
                            if (nEx > 0)
                            {
                                MultiFD.ShiftR(nEx, xSq);
                            }
                            nEx = wKN.N - Calc.fMC;
                            if (nEx > 0)
                            {
                                MultiFD.ShiftR(nEx, wKN);
                            }
                        }
                        else
                        {
                            Calc.fMC = tN;
                        }
                    }
                }

                MultiID.nToGo = 0;
                Calc.fMC = muL;
                MultiID.mMax = muPM;
                Calc.SetToN(t, zI);
                MultiFD.DoneF(t);
                MultiFD.DoneF(xSq);
                MultiFD.DoneF(wKN);
                MultiFD.DoneF(k);
            }
        }

        /// <summary>
        /// exp x or exp x - 1 into slot zI by halving. x is halved until it is at most 3/2^NN, exp
        /// - 1 of the small value comes from SExpLN, and e^(2t) - 1 = (e^t - 1)·(e^t - 1 + 2) is
        /// applied per halving. Working with exp - 1 throughout avoids cancellation near 1. NN
        /// defaults to 3.418 + 0.9·√(digits), overridable by a slot named MExpLNN.
        /// </summary>
        public static void MExpLN(MultiF x, bool bL1, int zI)
        {
            /* Returns exp(x) or exp(x)-1 */
            int t, i;
            Double muR;
            muR = 3.418 + Math.Sqrt(Calc.fMC * MultiID.muDMax) * 0.9;

            Common.LFind("MExpLNN", out t);
            if (t != 0)
            {
                MultiFD.GetDbF(out muR, Common.nList[t]);
            }
            Int32 N1 = (int)(Math.Round(muR));
            if (MultiID.diagOn)
            {
                MultiID.WriteLn("MExpL: NN = " + muR.ToString("0.000"));
            }
            Int32 N2;
            // Copy of x that gets halved; the caller's x is not modified.
            MultiF x2 = new MultiF(Calc.fMC);
            MultiFD.SetToF(x, x2);
            MultiF xt = new MultiF(2);
            MultiFD.SetTo1F(3, xt);
            // Threshold 3/2^NN. Example: NN 10 gives 3/1024 ≈ 0.0029.
            for (i = 1; i <= N1; i++)
            {
                MultiFD.RDiv1F(2, xt);
            }

            MultiID.nDone = 0;
            N2 = N1;
            MultiID.nToGo = N2;
            N1 = 0;
            Calc.ti0 = MultiID.TimerF();
            // Halves while the argument is above the threshold; N1 counts the actual halvings, and
            // an error or abort sets it to 0 to stop.
            while (MultiFD.CompFF(xt, x2) > 0)
            {
                MultiFD.RDiv1F(2, x2);
                N1++;

                if (MultiID.muErr || MultiID.muAbort)
                {
                    MultiFD.SetTo1F(0, x2);
                }

                MultiID.nDone += 1;
                MultiID.nToGo = N2 - MultiID.nDone;
            }

            Calc.ti1 = MultiID.TimerF() - Calc.ti0;
            if (MultiID.diagOn)
            {
                MultiID.WriteLn("MExpL: NN = " + N1);
            }

            MultiFD.DoneF(xt);

            Calc.ti0 = MultiID.TimerF();
            // Always asks for exp - 1 of the reduced argument; the + 1 for the full exponential is
            // added only after the doublings.
            SExpLN(x2, true, zI);
            muR = MultiID.TimerF();
            Calc.ti2 = muR - Calc.ti0;
            Calc.ti0 = muR;
            // Doubling step: z = z·(z + 2).
            for (i = 1; i <= N1; i++)
            {
                MultiFD.Add1F(Common.nList[zI], 2, x2);
                RMulN(x2, zI);
                MultiID.nToGo = N1 - i;
                MultiID.nDone = i;
            }

            if (MultiID.diagOn)
            {
                ReportBest(N1);
            }

            // Full exponential: adds the 1 back.
            if (!bL1)
            {
                RAdd1N(1, zI);
            }
            MultiFD.DoneF(x2);
        }

        /// <summary>
        /// exp x or exp x - 1 into slot zI. When the integer part of x is at least 2, x = n·ln 10 +
        /// r, exp r comes from MExpLN, and 10^n is applied. n is split into whole blocks, added to
        /// the block exponent C, and leftover digits, multiplied in as 10^i. Overflow is reported.
        /// Underflow gives 0, or -1 for exp - 1.
        /// </summary>
        public static void ExpLN(MultiF x, bool bL1, int zI)
        {
            /* Returns exp(x) or exp(x)-1  */
            int j, i;
            int muL = 0;
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();

            MultiF d1 = new MultiF(Calc.fMC);
            // d2 has room for about 25 decimal digits of n. Example: muDMax 4 gives 1 + 6 = 7
            // blocks.
            Int32 ccL = 1 + 25 / MultiID.muDMax;
            MultiF d2 = new MultiF(ccL);
            // Split only when x has a nonzero integer part.
            if (x.N + x.C > 0)
            {
                // More than one integer block, or a units block above 1; V[-C] is the units block.
                // So 1.5 is not split but 2.5 is.
                if (x.N + x.C > 1 || x.V[-x.C] > 1)
                {
                    muL = GetLn10Ptr();
                    MultiFD.DivF(x, Common.nList[muL], d1);
                    MultiFD.IntF(d1, d2);
                }
            }

            // No split needed: the halving method handles x directly.
            if (MultiFD.ZTestF(d2))
            {
                MExpLN(x, bL1, zI);
            }
            else
            {
                if (muL == 0)
                {
                    muL = GetLn10Ptr();
                }

                // r = frac(x/ln 10)·ln 10, so exp r stays between 0.1 and 10.
                FracN(d1, zI);
                RMulN(Common.nList[muL], zI);
                MExpLN(Common.nList[zI], false, zI);
                Decimal de0, extraE;

                // n's length in blocks; a longer n than d2 can hold is replaced by a fixed large
                // sentinel that the range tests below reject.
                extraE = d2.N;
                extraE += d2.C;

                if (extraE > ccL)
                {
                    extraE = 73786976294838206456m;
                }
                else
                {
                    MultiFD.GetDeF(out de0, d2);
                    extraE = de0;
                }

                // The sign of n is applied to the magnitude read from d2.
                if ((d2.S) && (extraE > 0))
                {
                    extraE = -extraE;
                }
                Decimal ex1;
                // Splits n into ex1 blocks and i leftover digits, with i between 0 and muDMax - 1.
                // Example: muDMax 4 and n = 10 give ex1 2 and i 2, so multiply by 100 and add 2 to
                // C, i.e. 10^(8+2). n = -10 gives ex1 -3 and i 2, i.e. 10^(-12+2).
                ex1 = Decimal.Floor(extraE / MultiID.muDMax);
                i = (int)(extraE - ex1 * MultiID.muDMax);
                if (i < 0)
                {
                    i += MultiID.muDMax;
                    ex1 -= 1;
                }
                // Multiplies by 10^i for the leftover digits.
                if (i > 0 && i < MultiID.muDMax)
                {
                    Int32 p10 = 10;
                    for (j = 2; j <= i; j++)
                    {
                        p10 *= 10;
                    }
                    RMul1N(p10, zI);
                }
                // New block exponent = current C + ex1, checked against the long range before it
                // is stored.
                extraE = Common.nList[zI].C;

                extraE += ex1;
                // Exponent too large to represent.
                if (extraE > long.MaxValue)
                {
                    Calc.ClearN(zI);
                    MultiID.MuWriteErr("Exp overflow, continuing...");
                }
                else if (extraE < long.MinValue)
                {
                    // Exponent too small: for exp - 1 the slot becomes 1 and ChSN makes it -1. For
                    // the full exponential it stays 0, and the underflow flag is set.
                    Calc.ClearN(zI);
                    if (bL1)
                    {
                        Common.nList[zI].V[0] = 1;
                    }
                    else
                    {
                        MultiID.MuWriteErr("Exp underflow, continuing...");
                        MultiID.muUnderflow = true;
                    }
                    Common.ChSN(zI);
                }
                else
                {
                    // Applies the whole-block part of 10^n by shifting the block exponent.
                    Common.nList[zI].C += (Int64)ex1;
                    if (bL1)
                    {
                        RAdd1N(-1, zI);
                    }
                }
            }
            MultiFD.DoneF(d2);
            MultiFD.DoneF(d1);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RExpLN(int zI)
        {
            ExpLN(Common.nList[zI], true, zI);
        }

        public static void ExpN(MultiF x, int zI)
        {
            ExpLN(x, false, zI);
        }

        public static void RExpN(int zI)
        {
            ExpN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Series ln y = 2·(w + w³/3 + w⁵/5 + …) with w = (y-1)/(y+1), or for ln(1 + y) with w =
        /// y/(y+2), into slot zI. Precision shrinks as in SSinN. When bL1 is set and y is
        /// vanishingly small, ln(1 + y) equals y.
        /// </summary>
        public static void SLnLN(MultiF y, bool bL1, int zI)
        {
            /* Returns ln(1 + y) or ln(y) using series method*/
            if (bL1 && y.C < -1073774590)
            {
                Calc.SetToN(y, zI);
            }
            else
            {
                int muL = Calc.fMC;
                int muPM = MultiID.mMax;
                int tN = Calc.fMC;
                bool done;
                Int32 nEx;
                MultiF k = new MultiF(2);
                MultiF wKN = new MultiF(Calc.fMC);
                MultiF xSq = new MultiF(Calc.fMC);
                MultiF t = new MultiF(Calc.fMC);
                MultiF tt = new MultiF(Calc.fMC);
                // For ln y, t briefly holds y - 1 so that w = (y - 1)/((y - 1) + 2).
                if (!bL1)
                {
                    MultiFD.Add1F(y, -1, t);
                    MultiFD.Add1F(t, 2, wKN);
                    MultiFD.DivF(t, wKN, wKN);
                }
                else
                {
                    MultiFD.Add1F(y, 2, wKN);
                    MultiFD.DivF(y, wKN, wKN);
                }
                // xSq holds 2w and then the odd powers 2w^k; t holds w², and the sum tt starts at
                // 2w.
                MultiFD.AddF(wKN, wKN, xSq);
                MultiFD.SetTo1F(1, k);
                MultiFD.SqF(wKN, t);
                MultiFD.SetToF(xSq, tt);
                done = false;
                MultiID.nDone = 1;
                while (!done)
                {
                    // Next odd power of w, divided by the next odd k for the term.
                    MultiFD.RMulF(t, xSq);
                    MultiFD.RAdd1F(2, k);

                    MultiFD.DivF(xSq, k, wKN);
                    Calc.fMC = muL;
                    MultiID.mMax = muPM;
                    // Same block-count test as SSinN, measured against the sum tt.
                    Int64 t0 = Calc.fMC - tt.N - tt.C + wKN.N + wKN.C;
                    if (t0 > int.MaxValue)
                    {
                        t0 = int.MaxValue;
                    }
                    if (t0 < int.MinValue)
                    {
                        t0 = int.MinValue;
                    }
                    MultiID.nToGo = (int)t0;
                    MultiID.nDone += 1;
                    if ((MultiID.nToGo < 0) || (MultiFD.ZTestF(wKN)) || (MultiID.muErr) || (MultiID.muAbort))
                    {
                        done = true;
                    }
                    else
                    {
                        MultiFD.RAddF(wKN, tt);
                        /* Know NToGo >= 0 since not done and new answer not zero */
                        Calc.fMC = MultiID.nToGo + 1;
                        /*Stop calculation when term will have no effect on answer */
                        if (Calc.fMC < tN)
                        {
                            tN = Calc.fMC;
                            nEx = wKN.N - Calc.fMC;
                            if (nEx > 0)
                            {
                                MultiFD.ShiftR(nEx, wKN);
                            }
                            nEx = t.N - Calc.fMC;
                            if (nEx > 0)
                            {
                                MultiFD.ShiftR(nEx, t);
                            }
                        }
                        else
                        {
                            Calc.fMC = tN;
                        }
                    }
                }

                MultiID.nToGo = 0;
                Calc.fMC = muL;
                MultiID.mMax = muPM;
                Calc.SetToN(tt, zI);
                MultiFD.DoneF(tt);
                MultiFD.DoneF(t);
                MultiFD.DoneF(xSq);
                MultiFD.DoneF(wKN);
                MultiFD.DoneF(k);
            }
        }

        /// <summary>
        /// ln(1 + y), or ln y when bL1 is clear, into slot zI. With d = y or y - 1, it applies d →
        /// d/(1 + √(1 + d)), which halves ln(1 + d), until |d| is at most a threshold. It then sums
        /// the series and doubles once per step. NN defaults to 0.6795 + 0.24·√(digits),
        /// overridable by a slot named MLnLNN.
        /// </summary>
        public static void MLnLN(MultiF y, bool bL1, int zI)
        {
            /* Returns ln(1 + y) or ln(y) */
            int j;
            Double tNN;
            tNN = 0.6795 + Math.Sqrt(Calc.fMC * MultiID.muDMax) * 0.24;

            Common.LFind("MLnLNN", out j);
            if (j != 0)
            {
                MultiFD.GetDbF(out tNN, Common.nList[j]);
            }
            bool sn;
            Int32 N1 = (int)(Math.Round(tNN));
            if (MultiID.diagOn)
            {
                MultiID.WriteLn("MLnL: NN = " + tNN.ToString("0.000"));
            }
            MultiF x2 = new MultiF(2);
            MultiF x22 = new MultiF(2);
            // Threshold starts at 9 and is passed through the same map NN times. Example: 9/(1 +
            // √10) ≈ 2.16, then 2.16/(1 + √3.16) ≈ 0.78.
            MultiFD.SetTo1F(9, x2);
            for (j = 1; j <= N1; j++)
            {
                MultiFD.Add1F(x2, 1, x22);
                MultiFD.RSqRtF(x22);
                MultiFD.RAdd1F(1, x22);
                MultiFD.RDivF(x22, x2);
            }
            MultiFD.DoneF(x22);
            MultiF d1 = new MultiF(Calc.fMC);
            // For ln y the working value is y - 1; this first copy is replaced below when bL1 is
            // clear.
            MultiFD.SetToF(y, d1);
            if (!bL1)
            {
                MultiFD.Add1F(y, -1, d1);
            }
            // The comparison uses |d|; the sign is put back for each reduction step and removed
            // again after it.
            sn = d1.S;
            d1.S = false;
            MultiID.nDone = 0;
            Int32 N2 = N1;
            MultiID.nToGo = N2;
            N1 = 0;
            Calc.ti0 = MultiID.TimerF();
            // Each step: zI = 1 + d, then √, then + 1, and d is divided by that sum; (√(1+d) - 1)
            // equals d/(1 + √(1+d)).
            while (MultiFD.CompFF(x2, d1) > 0)
            {
                d1.S = sn;
                Add1N(d1, 1, zI);
                RSqRtN(zI);
                RAdd1N(1, zI);
                MultiFD.RDivF(Common.nList[zI], d1);
                N1 += 1;

                if (MultiID.muErr || MultiID.muAbort)
                {
                    MultiFD.SetTo1F(0, d1);
                }
                d1.S = false;
                MultiID.nDone += 1;
                MultiID.nToGo = N2 - MultiID.nDone;
            }
            Calc.ti1 = MultiID.TimerF() - Calc.ti0;
            // The sign is restored only on a nonzero value.
            if (!MultiFD.ZTestF(d1))
            {
                d1.S = sn;
            }

            if (MultiID.diagOn)
            {
                MultiID.WriteLn("MLnL: NN = " + N1);
            }
            Calc.ti0 = MultiID.TimerF();
            SLnLN(d1, true, zI);
            tNN = MultiID.TimerF();
            Calc.ti2 = tNN - Calc.ti0;
            Calc.ti0 = tNN;

            // Each reduction halved the logarithm, so doubling N1 times undoes it.
            for (j = 1; j <= N1; j++)
            {
                RMul1N(2, zI);
                MultiID.nToGo = N1 - j;
                MultiID.nDone = j;
            }

            if (MultiID.diagOn)
            {
                ReportBest(N1);
            }
            MultiFD.DoneF(d1);
            MultiFD.DoneF(x2);
        }

        /// <summary>
        /// ln(1 + y), or ln y when bL1 is clear, into slot zI. A y below about 0.1 with bL1 goes
        /// straight to MLnLN, so 1 + y is never formed and low digits are not lost. Otherwise the
        /// argument u is scaled to a mantissa near 1 or in [0.1, 1) with a decimal exponent exs.
        /// The result is ln(mantissa) + exs·ln 10, and zero or negative u is rejected.
        /// </summary>
        public static void LnLN(MultiF y, bool bL1, int zI)
        {
            /* Returns ln(1 + y) or ln(y) */
            int u;
            decimal exs;

            if (bL1)
            {
                // Top block below the first fractional block, or in it but below baseM/10, means
                // |y| < 0.1.
                if (-y.C > y.N || (-y.C == y.N && y.V[y.N - 1] < MultiID.baseM / 10))
                {
                    MLnLN(y, true, zI);
                    return;
                }
            }
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;
            bool exT = MultiFD.expanded;
            Expand();
            Common.InitNAdd(1, "LnLN-tI", out u);
            Calc.SetToN(y, u);
            if (bL1)
            {
                RAdd1N(1, u);
            }
            // ln 0 is reported and gives 0.
            if (Common.ZTestN(u))
            {
                MultiID.MuWriteErr("LnL: Cannot take Ln of zero, continuing...");
                Common.LDelete(u);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.ClearN(zI);
                return;
            }
            // A negative argument is reported and gives 0.
            if (Common.nList[u].S)
            {
                MultiID.MuWriteErr("LnL: Cannot take Ln of X < 0, continuing...");
                Common.LDelete(u);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.ClearN(zI);
                return;
            }

            /* This makes many calculations easier later on */
            if (Common.nList[u].V[Common.nList[u].N - 1] == 1)
            {
                // A top block of exactly 1 puts the value in the form 1.xxx, with exs = (C + N -
                // 1)·muDMax. Example: 1.5 as blocks [5000, 1] with C -1 gives exs 0 and the value
                // unchanged.
                exs = Common.nList[u].C;
                exs += Common.nList[u].N - 1;
                exs *= MultiID.muDMax;
                Common.nList[u].C = 1 - Common.nList[u].N;
            }
            else
            {
                // Multiplies by 10 until the top block has a nonzero leading digit, then sets C =
                // -N so the value is in [0.1, 1). Example: muDMax 4 and u = 25 become 2500 with
                // exs -2; adding (0 + 1)·4 gives exs 2, and u becomes 0.25, so ln 25 = ln 0.25 +
                // 2·ln 10.
                exs = 0;
                // The loop also stops on error or abort, so a failed multiplication cannot loop
                // forever.
                while (Common.nList[u].V[Common.nList[u].N - 1] < MultiID.baseM / 10 && !MultiID.muErr
                    && !MultiID.muAbort)
                {
                    RMul1N(10, u);
                    exs -= 1;
                }
                exs += ((Decimal)Common.nList[u].C + Common.nList[u].N) * MultiID.muDMax;
                Common.nList[u].C = -Common.nList[u].N;
            }
            // MLnLN with bL1 clear takes the log of the scaled mantissa itself.
            MLnLN(Common.nList[u], false, zI);
            // exs·ln 10 is added back when the argument was scaled.
            if (exs != 0)
            {
                int neL;
                neL = GetLn10Ptr();
                MultiF x2r1 = new MultiF(5);
                MultiFD.SetToDeF(exs, x2r1);
                MulN(Common.nList[neL], x2r1, u);
                MultiFD.DoneF(x2r1);
                RAddN(Common.nList[u], zI);
            }
            Common.LDelete(u);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RLnLN(int zI)
        {
            LnLN(Common.nList[zI], true, zI);
        }

        public static void LnN(MultiF x, int zI)
        {
            LnLN(x, false, zI);
        }

        public static void RLnN(int zI)
        {
            LnN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Base-10 logarithm as ln x / ln 10 at widened precision.
        /// </summary>
        public static void LogN(MultiF x, int zI)
        {
            int tem;
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            LnN(x, zI);
            tem = GetLn10Ptr();
            RDivN(Common.nList[tem], zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RLogN(int zI)
        {
            LogN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Hyperbolic sine into slot zI; zero or vanishingly small x is returned as is. Below about
        /// 0.1 it uses e = exp(2|x|) - 1 and sinh = e/(2·√(e + 1)), which avoids the cancellation
        /// in e^x - e^-x. Larger values use (e^x - e^-x)/2. The sign of x is reapplied at the end.
        /// </summary>
        public static void SinHN(MultiF x, int zI)
        {
            int temp;
            bool sign;

            Calc.SetToN(x, zI);
            // Zero or tiny input: the copy in the slot is already the answer.
            if (Common.ZTestN(zI) || Common.nList[zI].C < -715860649)
            {
                return;
            }
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            Common.InitNAdd(1, "SinHN-tI", out temp);
            sign = Common.nList[zI].S;
            Common.nList[zI].S = false;

            /* Switch methods when underflow would occur */
            if (-Common.nList[zI].C > Common.nList[zI].N || ((-Common.nList[zI].C == Common.nList[zI].N) && Common.nList[zI].V[Common.nList[zI].N - 1] < MultiID.baseM / 10))
            {
                // √(e + 1) = e^|x|, so e/(2·e^|x|) = (e^(2x) - 1)/(2e^x) = sinh x.
                RMul1N(2, zI);
                RExpLN(zI);
                Add1N(Common.nList[zI], 1, temp);
                RSqRtN(temp);
                RMul1N(2, temp);
                RDivN(Common.nList[temp], zI);
            }
            else
            {
                // The reciprocal is skipped when exp underflowed to zero.
                RExpN(zI);
                if (!Common.ZTestN(zI))
                {
                    InvN(Common.nList[zI], temp);
                }
                RSubN(Common.nList[temp], zI);
                RDiv1N(2, zI);
            }
            Common.LDelete(temp);
            Common.nList[zI].S = sign;
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RSinHN(int zI)
        {
            SinHN(Common.nList[zI], zI);
        }


        /// <summary>
        /// Sums n!/x^(n+1) over n = 0, 1, 2, … until a term no longer changes the sum, then
        /// multiplies by e^x, into slot zI. E1N uses this, with -x, for large positive arguments.
        /// </summary>
        public static void EiN(MultiF x, int zI)
        {
            /* Loses accuracy when x < 0 */
            MultiF sum = new MultiF(Calc.fMC);
            MultiF n = new MultiF(Calc.fMC);
            MultiF fact = new MultiF(Calc.fMC);
            MultiF t2 = new MultiF(Calc.fMC);
            MultiF t1 = new MultiF(Calc.fMC);
            MultiF resS = new MultiF(Calc.fMC);
            bo = n | 0;
            bo = fact | 1;
            bo = t2 | x;
            bo = sum | 0;
            while (true)
            {
                MultiID.MuInterrupt();
                if (MultiID.muAbort || MultiID.muErr)
                {
                    break;
                }
                // t1 = n!/x^(n+1): fact carries n! and t2 carries x^(n+1).
                bo = t1 | fact / t2;
                /* add, see if anything got lost */
                bo = resS | sum;
                sum += t1;
                // resS is reused as the change in the sum; zero means the term was lost at working
                // precision.
                bo = resS | sum - resS;
                if (MultiFD.ZTestF(resS))
                {
                    break;
                }
                n += 1;
                fact *= n;
                t2 *= x;
            }
            MultiFD.DoneF(resS);
            MultiFD.DoneF(t1);
            MultiFD.DoneF(t2);
            MultiFD.DoneF(fact);
            MultiFD.DoneF(n);
            if (MultiID.muAbort || MultiID.muErr)
            {
                Calc.ClearN(zI);
            }
            else
            {
                Int32 tI;
                Common.InitNAdd(1, "EiN-tI", out tI);
                // The sum is scaled by e^x.
                ExpN(x, tI);
                sum = sum * Common.nList[tI];
                Calc.SetToN(sum, zI);
                Common.LDelete(tI);
            }
            MultiFD.DoneF(sum);
        }

        /// <summary>
        /// Exponential integral E1(x) into slot zI; x = 0 is rejected. Positive x of at least 10 +
        /// fMC·ln(baseM) uses -EiN(-x). Other positive x above 1 get 1 + int(x/9.22) extra blocks
        /// for cancellation. The series is E1 = -(ψ(1) subtracted...) i.e. -(Σ (-x)^k/(k·k!) +
        /// ln|x| - ψ(1)), and the digits lost to cancellation are reported in diagnostic mode.
        /// </summary>
        public static void E1N(MultiF x, int zI)
        {
            /* returns Exponential Integral of (x)*/
            int extra = 0;
            long howLoseB = 0;
            MultiF igX;

            if (MultiFD.ZTestF(x))
            {
                MultiID.MuWriteErr("E1(x) error: x = 0");
                Calc.ClearN(zI);
            }
            else
            {
                bool exT = MultiFD.expanded;
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;

                Expand();
                igX = new MultiF(x.N);
                bo = igX | x;
                // igX = -x.
                igX.S = !x.S;
                // Positive x above 1 (igX negative): pick between the asymptotic route and extra
                // precision.
                if (igX.S && MultiFD.CompFF(MultiFD.fOne, x) > 0)
                {

                    MultiF rLa = new MultiF(2);

                    // Size threshold 10 + fMC·ln(baseM) for using the asymptotic EiN route.
                    bo = rLa | (int)(10 + Calc.fMC * Math.Log(MultiID.baseM));
                    if (MultiFD.CompFF(rLa, x) >= 0)
                    {
                        // E1(x) = -Ei(-x) for positive x; the sign is cleared to give the positive
                        // E1.
                        EiN(igX, zI);
                        Common.nList[zI].S = false;
                        MultiFD.DoneF(rLa);
                        MultiFD.DoneF(igX);
                        MultiFD.expanded = exT;
                        Calc.fMC = fCT;
                        MultiID.mMax = mMT;
                        Calc.NormN(zI);
                        return;
                    }

                    Double cR;
                    MultiFD.GetDbF(out cR, x);
                    // Extra blocks grow with x. Example: x = 30 gives 1 + int(3.25) = 4 blocks.
                    // CheckNMax is called right after fMC is raised.
                    extra = 1 + (int)(cR / 9.22);
                    Calc.fMC += extra;
                    Calc.CheckNMax();
                    if (MultiID.diagOn)
                    {
                        MultiID.WriteLn("E1: added " + extra * MultiID.muDMax + " more digits");
                    }
                }
                MultiF sum = new MultiF(Calc.fMC);
                MultiF kN = new MultiF(Calc.fMC);
                MultiF t1 = new MultiF(Calc.fMC);
                MultiF t2 = new MultiF(Calc.fMC);
                MultiF t3 = new MultiF(Calc.fMC);
                MultiF res2 = new MultiF(Calc.fMC);
                MultiF res = new MultiF(Calc.fMC);
                // Sum starts with the k = 1 term -x; t1 carries (-x)^k and t2 carries k!.
                bo = kN | 1;
                bo = t1 | igX;
                bo = t2 | 1;
                bo = sum | igX;
                while (true)
                {
                    MultiID.MuInterrupt();
                    if (MultiID.muAbort || MultiID.muErr)
                    {
                        break;
                    }
                    // Term (-x)^k/(k!·k).
                    kN += 1;
                    t1 *= igX;
                    t2 *= kN;
                    bo = t3 | t2 * kN;
                    bo = res2 | t1 / t3;
                    bo = res | sum;
                    sum += res2;
                    // howLoseB records the largest partial sum's size in blocks, to measure
                    // cancellation.
                    if (sum.N + sum.C > howLoseB)
                    {
                        howLoseB = sum.N + sum.C;
                    }
                    bo = t3 | sum - res;
                    if (MultiFD.ZTestF(t3))
                    {
                        break;
                    }
                }//End of while
                MultiFD.DoneF(res);
                MultiFD.DoneF(res2);
                MultiFD.DoneF(t3);
                MultiFD.DoneF(t2);
                MultiFD.DoneF(t1);
                MultiFD.DoneF(kN);
                if (MultiID.muAbort || MultiID.muErr)
                {
                    Calc.ClearN(zI);
                }
                else
                {
                    Int32 tI;
                    Common.InitNAdd(1, "E1N-tI", out tI);
                    igX.S = false;
                    // ln|x|, since igX's sign was cleared.
                    LnN(igX, tI);
                    howLoseB += sum.N;
                    sum = sum + Common.nList[tI];
                    // Subtracts ψ(1) after adding ln|x|; the final negation gives E1.
                    PsiN(MultiFD.fOne, tI);
                    sum = sum - Common.nList[tI];
                    // Blocks lost = peak size plus the sum's length before the ln term, minus its
                    // final length; this is printed in digits when diagnostics are on.
                    howLoseB -= sum.N;
                    if (MultiID.diagOn)
                    {
                        MultiID.WriteLn("E1: lost " + howLoseB * MultiID.muDMax + " digits");
                    }
                    // The negation is skipped on zero, so no negative zero is produced.
                    if (!(MultiFD.ZTestF(sum)))
                    {
                        sum.S = !sum.S;
                    }
                    Calc.SetToN(sum, zI);
                    Common.LDelete(tI);
                }
                MultiFD.DoneF(sum);
                MultiFD.DoneF(igX);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// Dilogarithm into slot zI. At x = 1 it is π²/6 and at x = -1 it is -π²/12. Otherwise it
        /// is x times the Lerch sum Σ x^k/(k+1)², which is Σ x^(k+1)/(k+1)².
        /// </summary>
        public static void DilogN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            bool isOne = MultiFD.CompFF(x, MultiFD.fOne) == 0;
            bool negOne = MultiFD.CompFF(x, MultiFD.fMOne) == 0;
            // Exact values avoid the slowly converging series at the ends of the range.
            if (isOne || negOne)
            {
                int piPtr = GetPiPtr();
                MultiF y = new MultiF(Calc.fMC);
                bo = y | Common.nList[piPtr] * Common.nList[piPtr];

                if (isOne)
                {
                    y /= 6;
                }
                else
                {
                    y /= -12;
                }
                Calc.SetToN(y, zI);
                MultiFD.DoneF(y);
            }
            else
            {
                MultiF xc2 = new MultiF(x.N);
                bo = xc2 | x;
                // x is copied first because LerchN overwrites slot zI, and x may be that slot.
                LerchN(x, MultiFD.fTwo, MultiFD.fOne, zI);
                MulN(xc2, Common.nList[zI], zI);
                MultiFD.DoneF(xc2);
            }
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        /// <summary>
        /// Polylogarithm of order s into slot zI, x times the Lerch sum Σ x^k/(k+1)^s; s = 2 goes
        /// to DilogN for its exact end values.
        /// </summary>
        public static void PolylogN(MultiF s, MultiF x, int zI)
        {
            if (MultiFD.CompFF(s, MultiFD.fTwo) == 0)
            {
                DilogN(x, zI);
            }
            else
            {
                bool exT = MultiFD.expanded;
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;

                Expand();

                MultiF xc2 = new MultiF(x.N);
                bo = xc2 | x;
                LerchN(x, s, MultiFD.fOne, zI);
                MulN(xc2, Common.nList[zI], zI);
                MultiFD.DoneF(xc2);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        /// <summary>
        /// Hyperbolic cosine (e^x + e^-x)/2 into slot zI; zero gives 1. If exp raised an error, the
        /// slot is left holding exp's result.
        /// </summary>
        public static void CosHN(MultiF x, int zI)
        {
            Int32 temp;

            Calc.SetToN(x, zI);
            if (Common.ZTestN(zI))
            {
                SetTo1N(1, zI);
            }
            else
            {
                bool exT = MultiFD.expanded;
                int fCT = Calc.fMC;
                int mMT = MultiID.mMax;

                Expand();
                Common.InitNAdd(1, "CosHN-tI", out temp);
                Common.nList[zI].S = false;
                ExpN(x, zI);
                if (!MultiID.muErr)
                {
                    InvN(Common.nList[zI], temp);
                    RAddN(Common.nList[temp], zI);
                    RDiv1N(2, zI);
                }
                Common.LDelete(temp);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        public static void RCosHN(int zI)
        {
            CosHN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Hyperbolic tangent into slot zI as e/(e + 2) with e = exp(2|x|) - 1, which equals
        /// (e^(2x) - 1)/(e^(2x) + 1). Zero, vanishingly small x, or a pending error returns the
        /// copy unchanged. An exp overflow gives magnitude 1, and the sign of x is reapplied.
        /// </summary>
        public static void TanHN(MultiF x, int zI)
        {
            Int32 tem;
            bool ef, sign;

            Calc.SetToN(x, zI);
            if (Common.ZTestN(zI) || Common.nList[zI].C < -715860649 || MultiID.muErr)
            {
                return;
            }
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            Common.InitNAdd(1, "TanHN-tI", out tem);
            sign = Common.nList[zI].S;
            Common.nList[zI].S = false;
            // Error reporting is off around exp so an overflow can be absorbed quietly.
            ef = MultiID.muErrRep;
            MultiID.muErrRep = false;
            RMul1N(2, zI);
            RExpLN(zI);
            MultiID.muErrRep = ef;
            // Overflow means tanh has reached 1: the error flag is cleared and the slot set to 1.
            if (MultiID.muErr)
            {
                MultiID.muErr = false;
                Calc.ClearN(zI);
                Common.nList[zI].V[0] = 1;
            }
            else
            {
                // e + 2 in the temporary slot, then e divided by it.
                Add1N(Common.nList[zI], 2, tem);
                RDivN(Common.nList[tem], zI);
            }
            Common.LDelete(tem);
            Common.nList[zI].S = sign;
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RTanHN(int zI)
        {
            TanHN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Inverse hyperbolic sine into slot zI, computed on |x| with the sign reapplied. Below
        /// about 0.1 it uses ln(1 + x + x²/(1 + √(1 + x²))), which avoids cancellation. Larger
        /// values use ln(x + √(x² + 1)). If x² overflows, √(x² + 1) is replaced by x.
        /// </summary>
        public static void ASinHN(MultiF x, int zI)
        {
            Int32 tem;
            bool ef, sign;

            Calc.SetToN(x, zI);
            if (Common.ZTestN(zI) || Common.nList[zI].C < -715860649 || MultiID.muErr)
            {
                return;
            }
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            Common.InitNAdd(1, "ASinHN-tI", out tem);
            sign = Common.nList[zI].S;
            Common.nList[zI].S = false;

            /* Switch methods when underflow would occur */
            if (-Common.nList[zI].C > Common.nList[zI].N || ((-Common.nList[zI].C == Common.nList[zI].N) && Common.nList[zI].V[Common.nList[zI].N - 1] < MultiID.baseM / 10))
            {
                // Builds x²/(1 + √(1 + x²)), which equals √(1 + x²) - 1, and adds it to x before
                // ln(1 + ·).
                SqN(Common.nList[zI], tem);
                RAdd1N(1, tem);
                RSqRtN(tem);
                RAdd1N(1, tem);
                DivN(Common.nList[zI], Common.nList[tem], tem);
                RMulN(Common.nList[zI], tem);
                RAddN(Common.nList[tem], zI);
                Common.LDelete(tem);
                RLnLN(zI);
            }
            else
            {
                // Error reporting is off while squaring so an overflow can be absorbed.
                ef = MultiID.muErrRep;
                MultiID.muErrRep = false;
                SqN(Common.nList[zI], tem);
                MultiID.muErrRep = ef;
                if (MultiID.muErr)
                {
                    MultiID.muErr = false;
                    // Overflow: √(x² + 1) ≈ x, so the result becomes ln(2x).
                    Calc.SetToII(zI, tem);
                }
                else
                {
                    RAdd1N(1, tem);
                    RSqRtN(tem);
                }

                RAddN(Common.nList[tem], zI);
                Common.LDelete(tem);
                RLnN(zI);
            }
            Common.nList[zI].S = sign;
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RASinHN(int zI)
        {
            ASinHN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Inverse hyperbolic cosine ln(x + √(x² - 1)) into slot zI. If x² raises an error, the
        /// slot is cleared.
        /// </summary>
        public static void ACosHN(MultiF x, int zI)
        {
            Int32 tem;
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            // Rejects zero, negatives, and values with no integer block; -C ≥ N means every stored
            // block is fractional, so x < 1.
            if (MultiFD.ZTestF(x) || x.S || (-x.C >= x.N))
            {
                MultiID.MuWriteErr("ACosH(x) error: x < 1.0");
                Calc.ClearN(zI);
            }
            else
            {
                Expand();
                Calc.SetToN(x, zI);
                Common.InitNAdd(1, "ACosHN-tI", out tem);
                SqN(x, tem);
                if (!MultiID.muErr)
                {
                    RAdd1N(-1, tem);
                    RSqRtN(tem);
                    RAddN(Common.nList[tem], zI);
                    RLnN(zI);
                }
                else
                {
                    Calc.ClearN(zI);
                }

                Common.LDelete(tem);
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Calc.NormN(zI);
            }
        }

        public static void RACosHN(int zI)
        {
            ACosHN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Inverse hyperbolic tangent ½·ln(1 + 2|x|/(1 - |x|)) into slot zI, since (1 + x)/(1 - x)
        /// = 1 + 2x/(1 - x). Zero and vanishingly small x return the copy, and |x| ≥ 1 is rejected.
        /// </summary>
        public static void ATanHN(MultiF x, int zI)
        {
            Int32 tem;
            bool sign;

            Calc.SetToN(x, zI);
            if (Common.ZTestN(zI) || Common.nList[zI].C < -715860649)
            {
                return;
            }
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            Common.InitNAdd(1, "ATanHN-tI", out tem);
            sign = Common.nList[zI].S;
            Common.nList[zI].S = false;
            // tem = 1 - |x|, formed as -(|x| - 1).
            Add1N(Common.nList[zI], -1, tem);
            Common.ChSN(tem);
            // A zero or negative 1 - |x| means |x| ≥ 1.
            if (Common.ZTestN(tem) || Common.nList[tem].S)
            {
                MultiID.MuWriteErr("ATanH(x) error: |x| >= 1.0");
                MultiFD.expanded = exT;
                Calc.fMC = fCT;
                MultiID.mMax = mMT;
                Common.LDelete(tem);
                Calc.ClearN(zI);
                return;
            }
            // Computes |x|/(1 - |x|), doubles it, takes ln(1 + ·) and halves the result.
            RDivN(Common.nList[tem], zI);
            Common.LDelete(tem);
            RMul1N(2, zI);
            RLnLN(zI);
            RDiv1N(2, zI);
            Common.nList[zI].S = sign;
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RATanHN(int zI)
        {
            ATanHN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Integer part of x into slot zI via MultiFD.RIntF, then normalized.
        /// </summary>
        public static void IntN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            MultiFD.RIntF(Common.nList[zI]);
            Calc.NormN(zI);
        }

        public static void RIntN(int zI)
        {
            IntN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Fractional part of x into slot zI via MultiFD.RFracF, then normalized.
        /// </summary>
        public static void FracN(MultiF x, int zI)
        {
            Calc.SetToN(x, zI);
            MultiFD.RFracF(Common.nList[zI]);
            Calc.NormN(zI);
        }

        public static void RFracN(int zI)
        {
            FracN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Applies MultiFD.LopF from x into slot zI and normalizes.
        /// </summary>
        public static void LopN(MultiF x, int zI)
        {
            MultiFD.LopF(x, Common.nList[zI]);
            Calc.NormN(zI);
        }


        /// <summary>
        /// Applies MultiFD.RLopF to slot zI in place and normalizes.
        /// </summary>
        public static void RLopN(int zI)
        {
            MultiFD.RLopF(Common.nList[zI]);
            Calc.NormN(zI);
        }

        /// <summary>
        /// Scales slot zI by 180/π at widened precision; the value worked on is the one already in
        /// slot zI.
        /// </summary>
        public static void ToDegN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            int pi;
            pi = GetPiPtr();
            RMul1N(180, zI);
            RDivN(Common.nList[pi], zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RToDegN(int zI)
        {
            ToDegN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Scales slot zI by π/180 at widened precision, operating on the slot's current value.
        /// </summary>
        public static void ToRadN(MultiF x, int zI)
        {
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();
            int pi;
            pi = GetPiPtr();
            RMulN(Common.nList[pi], zI);
            RDiv1N(180, zI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
            Calc.NormN(zI);
        }

        public static void RToRadN(int zI)
        {
            ToRadN(Common.nList[zI], zI);
        }

        /// <summary>
        /// Sets MultiFD.fTn to the block count covering the digit count held in slot zI, which is
        /// read as a double between 0 and int.MaxValue. Example: 25 digits with muDMax 9 give 1 +
        /// floor(24/9) = 3 blocks. CheckNMax is then called.
        /// </summary>
        public static void CalSFTn(Int32 zI)
        {
            Double muR;
            MultiFD.GetDbInF(out muR, 0.0, int.MaxValue, Common.nList[zI]);
            muR = 1 + Math.Floor((muR - 1) / MultiID.muDMax);
            MultiFD.fTn = (Int32)muR;
            Calc.CheckNMax();
        }

        /// <summary>
        /// Writes z in fixed-point notation in output base baseO. The integer part is written
        /// whole. Fraction digits are produced by multiplying by the base and taking the integer
        /// part, until the fraction is zero or the significant digits reach a limit. It ends with
        /// "(i.f Digits Base b)" when long, and on screen with the count of decimal digits stored
        /// in z.
        /// </summary>
        public static void WriteFixedB(System.Windows.Forms.RichTextBox outB, System.IO.StreamWriter outF, MultiF z, int tot, Int32 width)
        {
            string nst;
            Int32 akW, wI, aK;
            Int32 intD, cOff, fracD;
            int dG;
            string vA, qR;
            MultiF vR = new MultiF();

            // Digit values 10 and up are written as letters: 10 + 55 = 65 is 'A'.
            cOff = 55;
            intD = 0;
            fracD = 0;
            dG = 0;
            // File output starts with an empty line through WriteTLn2.
            if (outB == null)
            {
                MultiID.WriteTLn2(outB, outF, "", ref tot, width);
            }

            MultiF l = new MultiF(z.N + 1);
            MultiFD.SetToF(z, l);
            if (z.S)
            {
                MultiID.WriteT(outB, outF, "-", ref tot, width);
            }
            l.S = false;
            // Nonzero integer part: an integer-valued copy is written through WriteSI, except that
            // 1 is written directly.
            if (z.N + z.C > 0)
            {
                MultiFD.ReSizeF((int)(z.N + z.C), vR);
                MultiFD.IntF(l, vR);
                MultiFD.RFracF(l);
                // intD counts integer digits written; WriteSI leaves its count in MultiID.nOutSI.
                if (MultiID.EQ1SI(1, vR))
                {
                    MultiID.WriteT(outB, outF, "1", ref tot, width);
                    intD = 1;
                }
                else
                {
                    MultiID.WriteSI(outB, outF, vR, ref tot, width, false);
                    intD = MultiID.nOutSI;
                }
                MultiFD.DoneF(vR);
            }
            else
            {
                MultiID.WriteT(outB, outF, "0", ref tot, width);
            }

            MultiID.WriteT(outB, outF, ".", ref tot, width);

            MultiFD.ReSizeF(1, vR);
            // Digit limit = precision in output-base digits, plus one. The screen version
            // subtracts fTn blocks, and both are clamped to [2, maxDis]. Example: fMC 10, muDMax
            // 9, base 16 give 1 + round(90/1.204) = 76.
            if (outB == null)
            {
                aK = 1 + (Int32)(Math.Round(Calc.fMC * MultiID.muDMax / Math.Log10(MultiID.baseO)));
            }
            else
            {
                aK = 1 + (Int32)Math.Round((Calc.fMC - MultiFD.fTn) * MultiID.muDMax / Math.Log10(MultiID.baseO));
            }
            aK = Math.Min(aK, MultiID.maxDis);
            aK = Math.Max(aK, 2);
            // Each pass multiplies the fraction by the base, writes the integer part as one digit,
            // and keeps the fraction.
            do
            {
                MultiFD.RMul1F(MultiID.baseO, l);
                MultiFD.IntF(l, vR);
                MultiFD.RFracF(l);
                MultiFD.Get1F(out wI, vR);
                if (wI < 10)
                {
                    nst = wI.ToString();
                }
                else
                {
                    nst = ((char)(wI + cOff)).ToString();
                }
                // A comma is placed before every muDpG-th fraction digit.
                if (MultiID.muDpG > 0 && dG > 0 && dG % MultiID.muDpG == 0)
                {
                    MultiID.WriteT(outB, outF, ",", ref tot, width);
                }
                MultiID.WriteT(outB, outF, nst, ref tot, width);
                dG++;
                // Leading zeros of a pure fraction are not counted as significant.
                if (nst != "0" || intD + fracD > 0)
                {
                    fracD++;
                }
            }
            while (!MultiFD.ZTestF(l) && intD + fracD < aK);
            dG = intD + fracD;
            if (outF != null)
            {
                MultiID.Write(outB, outF, "\n");
                tot = 0;
                nst = "";
            }
            else
            {
                nst = " ";
            }
            qR = "";
            // The digit summary appears only when the total exceeds muLenD.
            if (dG > MultiID.muLenD)
            {
                qR = intD.ToString() + "." + fracD.ToString() + " Digits ";
            }


            MultiID.WriteT(outB, outF, nst + "(" + qR + "Base " + MultiID.baseO
                + ")", ref tot, width);
            // Screen output adds the count of decimal digits stored in z: the digits of the top
            // block, plus muDMax per lower block, minus the trailing zeros of the lowest block.
            // Example: blocks [450000000, 123] with muDMax 9 give 3 + (3 - 1 - 9) + 9 = 5.
            if (outF == null)
            {
                akW = z.V[z.N - 1].ToString().Length; /* first block digits */
                vA = (MultiID.baseM + z.V[0]).ToString();
                while (vA[vA.Length - 1] == '0')
                {
                    vA = vA.Remove(vA.Length - 1, 1);
                }
                akW += vA.Length - 1 - MultiID.muDMax; /* tail end zeros */

                vA = (akW + (z.N - 1) * MultiID.muDMax).ToString();
                MultiID.WriteT(outB, outF, " [" + vA + "]", ref tot, width);
            }

            MultiFD.DoneF(vR);
            MultiFD.DoneF(l);
            return;
        }

        /// <summary>
        /// Writes z in scientific notation in base baseO. Values of modest size, when scientific
        /// mode is off, go to WriteFixedB. It estimates the base-b exponent from the decimal size,
        /// divides by b^dE, and corrects until the mantissa is in [1, b). It optionally adds half a
        /// unit in the last place, extracts digits via Save1, strips trailing zeros and commas, and
        /// writes mantissa, exponent and digit counts.
        /// </summary>
        public static void WriteFB(System.Windows.Forms.RichTextBox outB,
            System.IO.StreamWriter outF, MultiF z, ref int tot, Int32 width)
        {
            Int32 bI;
            string nst, stE, uK;
            decimal dE;
            MultiF kF = new MultiF();
            bool xsp;
            Int32 y, aK, cOff;
            Int32 nI, fC;
            Int32 wI;
            MultiF bsp = new MultiF(1);

            Int32 ss;
            Int32 zM;
            zM = 2;
            // Fixed layout applies when the top block is at most two blocks above the units and C
            // ≥ -2.
            xsp = !MultiFD.scieN && z.N + z.C <= zM && !(z.C < -zM);
            if (xsp)
            {
                WriteFixedB(outB, outF, z, tot, 0);
                return;
            }
            // File output uses the full precision in output-base digits; screen output subtracts
            // fTn and is clamped to [2, maxDis].
            if (outF != null)
            {
                aK = (int)(Math.Round(Calc.fMC * MultiID.muDMax / Math.Log10(MultiID.baseO))); /* Essentially set to infinity */
            }
            else
            {
                aK = (int)Math.Round((Calc.fMC - MultiFD.fTn) * MultiID.muDMax / Math.Log10(MultiID.baseO));
                aK = Math.Min(aK, MultiID.maxDis);
                aK = Math.Max(aK, 2);
            }
            bool exT = MultiFD.expanded;
            int fCT = Calc.fMC;
            int mMT = MultiID.mMax;

            Expand();

            Double mS;
            /*Get rid of as much garbage on left as possible, but leave M >= one block of digits */
            mS = MultiID.maxDis * Math.Log10(MultiID.baseO);
            // For screen output, low blocks beyond what maxDis digits can need are dropped before
            // scaling, while at least two blocks are kept; ss is never below fTn.
            ss = (int)(Math.Round(Math.Max(Calc.fMC - (mS + 12) / 7, MultiFD.fTn)));
            ss = Math.Min(ss, Calc.fMC - 2);
            // kF is sized with ss blocks fewer only for screen output.
            if ((ss > 0) && (outF == null))
            {
                MultiFD.ReSizeF(Calc.fMC - ss, kF);
            }
            else
            {
                MultiFD.ReSizeF(Calc.fMC, kF);
            }

            MultiFD.SetToF(z, kF);
            kF.S = false;
            MultiF W = new MultiF(Calc.fMC);
            MultiFD.SetTo1F(MultiID.baseO, W);

            Common.InitNAdd(6, "WriteFB-nI", out nI);
            Common.InitNAdd(1, "WriteFB-bI", out bI);
            // Digits in the top block, used to find the decimal position of the leading digit.
            y = kF.V[kF.N - 1].ToString().Length;
            // Estimated exponent dE = floor(decimal position of the leading digit / log10(baseO)).
            dE = Decimal.Floor(
            (((Decimal)kF.C + (Decimal)kF.N - 1) * MultiID.muDMax + y)
            / (Decimal)Math.Log10(MultiID.baseO));

            MultiFD.SetToDeF(dE, Common.nList[nI]);
            MultiFD.SetTo1F(MultiID.baseO, Common.nList[bI]);
            bool powOk = true;
            // Negative dE multiplies by b^|dE| and positive dE divides by b^dE. If the power
            // raises an error, no digits are written.
            if (dE < 0)
            {
                Common.nList[nI].S = false;
                RPowN(Common.nList[nI], bI);
                if (MultiID.muErr)
                {
                    powOk = false;
                }
                else
                {
                    MultiFD.MulF(kF, Common.nList[bI], kF);
                }
            }
            else if (dE > 0)
            {
                RPowN(Common.nList[nI], bI);
                if (MultiID.muErr)
                {
                    powOk = false;
                }
                else
                {
                    MultiFD.DivF(kF, Common.nList[bI], kF);
                }
            }
            if (powOk)
            {
                // Correction loops leave 1 ≤ kF < baseO and adjust dE for each step.
                while (MultiFD.CompFF(MultiFD.fOne, kF) < 0)
                {
                    MultiFD.RMul1F(MultiID.baseO, kF);
                    dE--;
                }
                // CompFF(W, kF) ≥ 0 means kF ≥ baseO.
                while (MultiFD.CompFF(W, kF) >= 0)
                {
                    MultiFD.RDiv1F(MultiID.baseO, kF);
                    dE++;
                }
                /* Now get one base digit in odd bit of Work */
                MultiFD.ReSizeF(1, bsp);
                // Rounding adds ½·b^(1-aK), half a unit in the last digit shown.
                if (MultiFD.fRound > 0)
                {
                    SetTo1N(MultiID.baseO, bI);
                    MultiFD.SetTo1F(-aK + 1, bsp);
                    RPowN(bsp, bI);
                    RDiv1N(2, bI);
                    MultiFD.RAddF(Common.nList[bI], kF);
                }
                MultiFD.IntF(kF, bsp);
                MultiFD.Get1F(out wI, bsp);
                // Rounding can carry the leading digit up to the base itself; one more division
                // fixes this and raises dE.
                if (wI == MultiID.baseO)
                {
                    MultiFD.RDiv1F(MultiID.baseO, kF);
                    dE++;
                    MultiFD.IntF(kF, bsp);
                    MultiFD.Get1F(out wI, bsp);
                }
                FormatStE(out stE, dE);
                if (outF != null)
                {
                    MultiID.WriteLn2((RichTextBox)null, outF, " m.n " + stE + ", m.n =");
                }
                MultiFD.RFracF(kF);

                fC = 0;
                cOff = 55;
                uK = "";
                // The leading digit is stored first; Save1 adds commas only to the digits after
                // it.
                Save1(ref uK, ref fC, wI, cOff);
                do
                {
                    MultiFD.RMul1F(MultiID.baseO, kF);
                    MultiFD.IntF(kF, bsp);
                    MultiFD.RFracF(kF);
                    MultiFD.Get1F(out wI, bsp);
                    Save1(ref uK, ref fC, wI, cOff);
                }
                while (fC < aK && !MultiFD.ZTestF(kF));

                /* Remove trailing zeros and stray comma */
                y = uK.Length - 1;
                // Strips trailing '0' characters (reducing the digit count) and any comma left at
                // the end, never going below the first two characters.
                while (y > 1)
                {
                    nst = uK.Substring(y, 1);
                    if (nst == "0")
                    {
                        uK = uK.Substring(0, y);
                        fC--;
                    }
                    else if (nst == ",")
                    {
                        uK = uK.Substring(0, y);
                    }
                    else
                    {
                        break;
                    }
                    y--;
                }
                if (z.S)
                {
                    MultiID.WriteT(outB, outF, "-", ref tot, width);
                }
                // A leading digit written as a letter gets a "0" in front.
                if (uK[0] > '9')
                {
                    MultiID.WriteT(outB, outF, "0", ref tot, width);
                }
                MultiID.WriteT(outB, outF, uK.Substring(0, 1) + ".", ref tot, width);
                if (outF != null)
                {
                    MultiID.WriteTLn((RichTextBox)null, outF, "", ref tot);
                }
                MultiID.WriteT(outB, outF, uK.Substring(1), ref tot, width);
                if (outF != null)
                {
                    MultiID.WriteTLn((RichTextBox)null, outF, "", ref tot);
                }
                uK = "";
                // Digit summary only above muLenD digits; the screen form also appends the stored
                // decimal digit count as in WriteFixedB.
                if (fC > MultiID.muLenD)
                {
                    uK = fC.ToString() + " Digits ";
                }
                MultiID.WriteT(outB, outF, stE + " (" + uK + "Base " + MultiID.baseO + ")", ref tot, width);
                if (outF == null)
                {
                    y = z.V[z.N - 1].ToString().Length; /* first block digits */
                    uK = (MultiID.baseM + z.V[0]).ToString();
                    while (uK[uK.Length - 1] == '0')
                    {
                        uK = uK.Remove(uK.Length - 1, 1);
                    }
                    y += uK.Length - 1 - MultiID.muDMax; /* tail end zeros */
                    uK = (y + (z.N - 1) * MultiID.muDMax).ToString();
                    MultiID.WriteT(outB, outF, " [" + uK + "]", ref tot, width);
                }
            }
            MultiFD.DoneF(bsp);
            MultiFD.DoneF(W);
            MultiFD.DoneF(kF);
            Common.LDelete(bI);
            Common.LDelete(nI);
            MultiFD.expanded = exT;
            Calc.fMC = fCT;
            MultiID.mMax = mMT;
        }

        /// <summary>
        /// Builds the exponent text: "E", or "`" when baseO is above 10, then the sign and the
        /// magnitude with commas every muDpG digits, as in FormatN.
        /// </summary>
        static void FormatStE(out string stE, decimal dE)
        {
            // Bases above 10 use a backtick instead of "E" as the exponent mark.
            if (MultiID.baseO > 10)
            {
                stE = "`";
            }
            else
            {
                stE = "E";
            }
            if (dE >= 0)
                stE = stE + "+";
            else
                stE = stE + "-";
            string isBC = Math.Abs(dE).ToString();
            int ldd = isBC.Length;
            int mDA, gn, i;
            // Example: muDpG 3 and dE 1234567 give "1,234,567".
            if (ldd > MultiID.muDpG && MultiID.muDpG != 0)
            {
                mDA = ldd + 1;
                gn = (ldd - 1) / MultiID.muDpG;
                for (i = 1; i <= gn; i++)
                {
                    mDA -= MultiID.muDpG;
                    isBC = isBC.Substring(0, mDA - 1) + "," + isBC.Substring(mDA - 1);
                }
            }
            stE = stE + isBC;
        }

        /// <summary>
        /// Appends one digit to st, with a letter for values from 10 up, offset by k. did counts
        /// the digits already stored.
        /// </summary>
        static void Save1(ref string st, ref Int32 did, int d, Int32 k)
        {
            // A comma goes before the digit when did - 1 is a positive multiple of muDpG. With
            // muDpG 3 and leading digit d0, the commas fall after every three fraction digits: d0
            // d1 d2 d3 , d4 d5 d6 , d7.
            if (MultiID.muDpG > 0 && (did - 1) % MultiID.muDpG == 0 && did > 1)
            {
                st = st + ",";
            }
            string nst;
            if (d < 10)
            {
                nst = d.ToString();
            }
            else
            {
                // With k = 55, value 10 maps to 'A' and 15 to 'F'.
                nst = ((char)(d + k)).ToString();
            }
            st = st + nst;
            did = did + 1;
        }
    }
}
