/*
 * Arithmetic on arbitrary-precision floating-point values held as arrays of base-baseM digits.
 * Results are built in temporaries, worked on through the MultiID integer routines, and stored
 * through SetToF or NormF. Those two strip zero low digits, cut the value to Calc.fMC digits, and
 * round up when the highest dropped digit reaches fRound, with ties going to even. The settings
 * fRound, fGuard, expanded and Calc.fMC are shared by every routine, so a routine that changes one
 * for a nested call puts it back afterwards. The constructor must run before any other routine,
 * because it sets these values and builds the shared constants.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace MyNamespace
{
    public partial class MultiFD
    {
        #region "module MultiFD"
        // Auxiliary subroutines multiple precision floating point.
        // Variables
        public static bool bo;// For returning from MultiD subroutines.
        /// <summary>
        /// When digits are dropped below the kept precision, the result is rounded up if the
        /// highest dropped digit is at least fRound. Zero turns rounding off; IntF, FracF and the
        /// square root set it to zero briefly so that their copies truncate.
        /// </summary>
        public static int fRound; // rounding factor for floating
        /// <summary>
        /// WriteF uses this as the least number of base-baseM digits it removes before printing in
        /// scientific form.
        /// </summary>
        public static int fTn; // truncation factor for floating
        /// <summary>
        /// Sums, products, quotients and square roots add this to their working size so that
        /// rounding into the destination sees digits below its precision. DivF and SqRootF skip it
        /// when expanded is set, and MulSlowF then uses a single guard digit.
        /// </summary>
        public static int fGuard; // extra guard digits for inner loops
        public static bool scieN; // if true, then scientific notation is always used (if  possible) for big floatings.
        public static bool expanded; // if true then extra guards digits are always used.

        public static int fMCB; // Used for holding Calc.fMC value.
        public static int mMaxB; // Used for holding MultiID.muNMax value.

        public static MultiF fM3, fM1P5, fMOne, fMHalf, fZero, fP25, fHalf, fP75; // Commonly used floats.
        public static MultiF fOne;
        public static MultiF f1P5;
        public static MultiF fTwo;
        public static MultiF fThree;
        public static MultiF fFour;
        public static MultiF fFive; // Commonly used floats.

        #region "MultiFD constructor"
        /// <summary>
        /// Resets the shared settings and builds the constants. The order matters: ValueF and
        /// SetTo1F finish in NormF, which reads fRound and Calc.fMC, so those are set before any
        /// constant is made.
        /// </summary>
        public MultiFD()
        {
            int nL;
            fRound = MultiID.baseM / 2; /* default setting */
            // This is integer division of 23 by the digit width. With muDMax 4 it gives 2 + 5 = 7
            // digits.
            Calc.fMC = 2 + 23 / MultiID.muDMax; // Precision for default division, sqrt and default function evaluation.
            fTn = 1;
            // maxDis is counted in decimal characters: muDMax characters for each base-baseM
            // digit, times Common.nMax.
            MultiID.maxDis = Common.nMax * MultiID.muDMax;
            scieN = false; // if true, the scientific notation is always used for big floatings.
            expanded = false; // if true, then extra guards are always used.
            fGuard = 3;

            fM3 = new MultiF(1);
            SetTo1F(-3, fM3);

            fM1P5 = new MultiF(2);
            ValueF("-1.5", out nL, fM1P5);

            fMOne = new MultiF(1);
            SetTo1F(-1, fMOne);

            fMHalf = new MultiF(1);
            ValueF("-0.5", out nL, fMHalf);

            fP25 = new MultiF(1);
            ValueF("0.25", out nL, fP25);

            fHalf = new MultiF(1);
            ValueF("0.5", out nL, fHalf);

            fZero = new MultiF(1);

            fOne = new MultiF(1);

            fP75 = new MultiF(1);
            ValueF("0.75", out nL, fP75);

            fOne.V[0] = 1;   // For this assignment the MultiF fOne may be unnormalized.

            f1P5 = new MultiF(2);
            ValueF("1.5", out nL, f1P5);

            fTwo = new MultiF(1);
            SetTo1F(2, fTwo);

            fThree = new MultiF(1);
            SetTo1F(3, fThree);

            fFour = new MultiF(1);
            SetTo1F(4, fFour);

            fFive = new MultiF(1);
            SetTo1F(5, fFive);

        }
        #endregion
        // Storage
        #region "DoneF etc. and Set..."
        public static void DoneF(MultiF z) // Destroys MultiF z
        {
            MultiID.DoneSI(z); /* destroy array of digits */
            z.C = 0;
        }

        public static void ReSizeF(int m, MultiF z)
        // Multiple floating point allocation.  Make sure that 
        // Multiple floating point variables are allocated below and destroyed above.
        {
            MultiID.ReSizeSI(m, z);
            z.C = 0;
        }

        // REGION "Seting... "

        public static void ClearF(MultiF z)
        { // assigns zero to z
            MultiID.ClearSI(z);
            z.C = 0;
        }

        public static void ChSF(MultiF z)
        { // change sign of z
            // A zero result always ends with S false, so a zero never carries a negative sign. Any
            // other value has S flipped.
            if (MultiID.ZTestSI(z))
                z.S = false;  // keep z equal to zero, but cleanup any funny z
            else
                z.S = (!z.S);
        }

        public static void SetToF(MultiF x, MultiF z)
        { // copies x to z, preserving location of radix point in z. Truncates or extends number of digits in z.
            // Will round x, if z has less significance than x.
            if (object.ReferenceEquals(x, z))
            {
                // When x and z are the same object there is nothing to copy, but NormF still
                // applies the Calc.fMC cut and rounding.
                NormF(z);
                return; // Trivial SetTo
            }
            int k, Extra;
            // n is how many digits z may keep: the smaller of its capacity and the working
            // precision Calc.fMC.
            long n = z.M;
            if (n > Calc.fMC) n = Calc.fMC;
            // If x already fits, the copy is exact and needs no rounding.
            if (n >= x.N)
            {
                MultiID.SetToSI(x, z); /* SetTo lower level significance */
                z.C = x.C;
                return;
            }
            z.N = (int)n;
            z.S = x.S;
            // Extra counts the low digits of x that do not fit. The top n are kept and C grows by
            // Extra, so the scale is unchanged. Example: x with N 5 into z with n 3 gives Extra 2
            // and z.V[0..2] = x.V[2..4].
            Extra = x.N - (int)n;
            for (k = 0; k < n; k++)
            {
                z.V[k] = x.V[k + Extra];
            }

            // The new C is checked in decimal first, since x.C + Extra can pass the long range. On
            // overflow z is cleared and an error is written.
            decimal dC;
            dC = x.C;
            dC += Extra;
            if (dC > long.MaxValue)
            {
                ClearF(z);
                MultiID.MuWriteErr("Floating SetTo overflow, continuing...");
                return;
            }
            z.C = x.C + Extra;

            // Check rounding
            if ((fRound > 0) && (x.V[Extra - 1] >= fRound))
            {
                // Only the highest dropped digit, x.V[Extra-1], is tested. The tie rule applies
                // only when exactly one digit is dropped and it equals fRound; then the parity of
                // the kept low digit decides. Example with fRound 5000: a dropped 5000 above a
                // kept 3 rounds it to 4, while above a kept 2 it stays 2.
                int xx;
                bool doit = true;
                if ((x.V[Extra - 1] == fRound) && Extra == 1)
                {
                    xx = x.V[Extra];
                    if ((xx % 2) == 0) doit = false; // The round and even rule.
                }
                if (doit) // Then round
                {
                    // The rounding unit is a one-digit value with z's sign and C, so adding it
                    // through RAddF raises the magnitude of z's lowest kept digit by one and
                    // carries upward.
                    MultiF xR = new MultiF(1);
                    xR.V[0] = 1;
                    xR.S = z.S;
                    xR.C = z.C;
                    RAddF(xR, z);
                    DoneF(xR);
                    return;
                }
            }
            NormF(z);
        }
        public static void SetToSIF(MultiSI x, MultiF z)
        { // assigns x (this is SI) to z (this is F)
            int dd;
            // An integer that fits is copied at the MultiSI level with C zero and then normalized;
            // bo keeps the operator's result.
            if (x.N <= z.M)
            {
                bo = (MultiSI)z | x;
                z.C = 0;
                NormF(z);// assign
                return;
            }
            // Otherwise the dd low digits are dropped and C is set to dd so the scale is kept.
            // Rounding follows the same fRound test as SetToF.
            dd = x.N - z.M;
            z.C = dd;
            z.N = z.M;
            z.S = x.S;
            int k;
            for (k = 0; k < z.M; k++)
            {
                z.V[k] = x.V[k + dd];
            }
            if ((fRound > 0) && (x.V[dd - 1] >= fRound))
            {
                bool doit = true;
                // Here a tie is decided by the parity of the kept lowest digit z.V[0], whatever dd
                // is.
                if ((x.V[dd - 1] == fRound) && ((z.V[0] & 1) == 0)) doit = false;
                // The round to even rule here
                if (doit) // round         
                {
                    MultiF xR = new MultiF(1);
                    xR.V[0] = 1;
                    xR.S = z.S;
                    xR.C = z.C;
                    RAddF(xR, z);
                    DoneF(xR);
                }
            }
            NormF(z); // Normalize
        }

        public static void SetToFS(MultiF x, MultiF z)
        { // Makes z a full length copy of x with possible rounding to z.M significance in z.
            MultiID.SetToSIS(x, z);
            z.C = x.C; //  SIS is SI with full length of x, including guards, if any.
        }

        public static void NormF(MultiF z)
        {
            // Normalize floating point z 
            // Digits in z are greater than or equal to zero and less than MultiD.muBase.
            // Leading zeroes are eliminated.
            // Sign is preserved (except for zero)
            int j = 0, ii;
            decimal dC;
            MultiID.NormSI(z);

            // Every zero leaves with C zero, so all zeros have the same C.
            if (ZTestF(z))
            {
                z.C = 0;
                return;
            }

            /* next statement is quite important! */
            if (z.N > Calc.fMC)
            {
                // Above Calc.fMC digits, the j lowest digits go. They are first used for rounding;
                // then N drops and C rises by j. The kept digits still sit at V[j..] and are moved
                // down at the end.
                j = z.N - Calc.fMC; // pointer to least significant digit
                dC = z.C;
                dC += j;
                if (dC > long.MaxValue)
                {
                    MultiID.MuWriteErr("Floating Norm overflow, continuing...");
                    ClearF(z);
                    return;
                }
                // The tie rule here is exact. When the highest dropped digit equals fRound over an
                // even kept digit, the value rounds up only if some lower dropped digit is
                // nonzero; setting ii to 0 ends the scan at the first one found. Example with
                // fRound 5000: dropped [0, 5000] over a kept 8 stays 8, but dropped [1, 5000] over
                // 8 becomes 9.
                if ((fRound > 0) && (z.V[j - 1] >= fRound)) // Check rounding
                {
                    int xx, fRoundB, plL;
                    bool doit = true;
                    if (z.V[j - 1] == fRound)
                    { // The round to even rule.
                        xx = z.V[j];
                        if ((xx % 2) == 0) // Then number is even
                        {
                            doit = false; // no round if preceded by even digits
                            for (ii = j - 2; ii >= 0; ii--)//  look for nonzero digits
                            {
                                if (z.V[ii] != 0)
                                {
                                    ii = 0; doit = true; // Round if any nonzero less significant digit
                                }
                            }
                        }
                    }
                    if (doit)// round         
                    {
                        // fRound is set to zero and Calc.fMC raised to the capacity so that the
                        // addition's own normalization neither rounds nor cuts z again. Both are
                        // restored afterwards.
                        fRoundB = fRound;
                        fRound = 0;
                        plL = Calc.fMC;
                        Calc.fMC = z.M;  // To avoid overflow in add.
                        MultiF xR = new MultiF(1);
                        xR.V[0] = 1;
                        xR.S = z.S;
                        xR.C = z.C + j;
                        // The unit's C is z.C + j, so it adds one at V[j], the lowest kept digit.
                        // V[0] lies in the dropped part; making it nonzero stops the addition from
                        // stripping low zero digits, which would move the kept digits away from
                        // V[j..], where the code below expects them.
                        if (z.V[0] == 0) z.V[0] = 1;
                        RAddF(xR, z);
                        DoneF(xR);
                        fRound = fRoundB;
                        Calc.fMC = plL;
                    }
                }
                z.N -= j;
                z.C += j;
            }
            else j = 0;

            // Zero digits are stripped from the low end, starting at j, and C rises by one for
            // each so the value is unchanged. A nonzero value guarantees the loop stops.
            while (z.V[j] == 0)
            {
                j++;
                z.N--;
                dC = z.C;
                dC++;
                if (dC > long.MaxValue)
                {
                    MultiID.MuWriteErr("Floating Norm overflow, continuing...");
                    ClearF(z);
                    return;
                }
                z.C++;
            }

            // The kept digits are moved down so they start at V[0] again.
            if (j > 0)
                for (ii = 0; ii < z.N; ii++)
                {
                    z.V[ii] = z.V[j];
                    j++;

                }
        }

        public static void ShiftL(long iL, MultiF z)
        {
            int ii;
            int i;

            // Moves every digit i places up and lowers C by i, so the value is unchanged but gains
            // i zero digits at the bottom. AddF and DivF use this to line up or widen operands. A
            // negative count is handed to ShiftR.
            if (iL == 0) return;
            if (iL < 0) { ShiftR(-iL, z); return; }
            // The shift is limited to the int range.
            if (iL > int.MaxValue) iL = int.MaxValue;
            if (iL < int.MinValue) iL = int.MinValue;
            i = (int)iL;

            // There must be i free places above N within the capacity M. Otherwise z is cleared
            // with an error rather than losing its high digits.
            if (i > z.M - z.N)
            {
                MultiID.MuWriteErr("Floating shift left overflow, continuing...");
                ClearF(z);
                return;
            }

            // Copying from the top down moves each digit before anything overwrites it.
            for (ii = z.N - 1; ii >= 0; ii--) z.V[ii + i] = z.V[ii];
            for (ii = 0; ii < i; ii++) z.V[ii] = 0;
            z.N += i;
            // This is the same test as z.C - iL < -long.MaxValue, written so that the test itself
            // cannot overflow.
            if (z.C < iL - long.MaxValue)
            {
                ClearF(z);// Clear if overflow
                return;
            }
            z.C -= iL;
        }

        public static void ShiftR(long iR, MultiF z)
        {
            int ii;
            int i;

            // Moves every digit i places down and raises C by i; the i low digits are dropped
            // without rounding, and a shift of N or more leaves zero. A negative count is handed
            // to ShiftL.
            if (iR == 0) return;
            if (iR < 0) { ShiftL(-iR, z); return; }
            if (iR >= z.N) { ClearF(z); return; }
            i = (int)iR;

            for (ii = 0; ii < z.N - i; ii++) z.V[ii] = z.V[ii + i];
            for (ii = z.N - i; ii < z.N; ii++) z.V[ii] = 0;
            z.N -= i;
            if (z.C > long.MaxValue - iR)
            {
                ClearF(z);// Clear if overflow
                return;
            }
            z.C += iR;
        }

        // REGION "Mul, Add, Div..."
        public static void RAddF(MultiF x, MultiF z)
        {
            // AddF copies both inputs into temporaries before writing z, so passing z as both an
            // input and the output is allowed.
            AddF(z, x, z);
        }
        public static void RSubF(MultiF x, MultiF z)
        { // z <-- z - x   result placed in z.
            // If x and z are the same object the result is zero at once; flipping the sign of x
            // would otherwise flip z too and double it.
            if (object.ReferenceEquals(x, z))
            {
                ClearF(z);
                return;
            }
            x.S = !x.S;
            RAddF(x, z);// Change sign of x, then add, then change sign of x to preserve x
            x.S = !x.S;
        }
        public static void AddF(MultiF x, MultiF y,
              MultiF z)
        { // Addition floating point.  Result in z. x and y DO NOT change.
            int j, i;

            // A zero operand makes the result a rounded copy of the other one.
            if (ZTestF(x)) { SetToF(y, z); return; }
            if (ZTestF(y)) { SetToF(x, z); return; }

            /* next bit is to deal with large exponent difference */
            decimal dk = (decimal)x.C + x.N;
            // For each operand, C + N is one above the place of its top digit. The sums are taken
            // in decimal so that extreme C values cannot overflow.
            decimal dj = (decimal)y.C + y.N;
            bool xLBig = (dk >= dj); // true if x larger
            if (!xLBig)
            { dk = (decimal)y.C + y.N; dj = (decimal)x.C + x.N; }

            // If the smaller number's top digit lies at least z.M + 3 places below the larger's,
            // it cannot reach z's digits, so the larger is returned alone.
            if (dk - dj - 3 >= z.M) // Floating overflow z                           
            { // must be that y is too small, return x
                if (xLBig) { SetToF(x, z); return; }
                else { SetToF(y, z); return; }
            }
            // The span runs from the higher top down to the lower of the two C values. The working
            // size j is that span capped at z.M, plus fGuard. Example: x with C 0, N 3 and y with
            // C -2, N 2 give dk 3 and a span of 3 - (-2) = 5, so j is min(5, z.M) + fGuard.
            dk = dk - Math.Min(x.C, y.C); // span of both numbers

            j = Math.Min((int)dk, z.M);
            j += fGuard; // size of largest zdd

            MultiF xR = new MultiF(j);
            MultiF yR = new MultiF(j);
            /* align z */
            if (xLBig) { SetToF(x, xR); SetToF(y, yR); }
            else { SetToF(y, xR); SetToF(x, yR); }

            // xR is shifted so its top digit sits one place below its capacity, leaving room for a
            // carry. yR is then shifted by the C difference so both share xR's C, and
            // MultiID.RAddSI can add their digit arrays as integers.
            ShiftL(xR.M - xR.N - 1, xR);
            ShiftR(xR.C - yR.C, yR);
            MultiID.RAddSI(yR, xR);
            DoneF(yR);
            // The sum is normalized in the wide temporary and rounded once into z; this single
            // late write to z is what lets z alias x or y.
            NormF(xR);
            SetToF(xR, z);
            DoneF(xR);
        } // AddF

        public static void SubF(MultiF x, MultiF y, MultiF z)
        { /*   z := x - y */
            // Aliasing is handled first. x - x is zero without reading the digits. With z as x, z
            // - y is done in place. With z as y, z - x is computed and then negated. Otherwise y's
            // sign is flipped around the add and restored.
            if (object.ReferenceEquals(x, y))
            {
                ClearF(z);
                return;
            }
            if (object.ReferenceEquals(x, z))
            {
                RSubF(y, z);
                return;
            }
            if (object.ReferenceEquals(y, z))
            {
                RSubF(x, z);
                ChSF(z);
                return;
            }
            y.S = !y.S;
            AddF(x, y, z);
            y.S = !y.S;
        } // SubF

        public static void ValueF(string st, out int i, MultiF z)
        {// z := value of decimal string ending in a non digit, i := position of non digit
            int i2, j, jj;
            MultiF tL = new MultiF();
            MultiF bS = new MultiF(1);
            int did;
            decimal dids, didr;
            bool minus, eVal;
            char ch, ch2, ch3;
            int did2;

            // maxD[0] is the highest digit character allowed in the input base baseI. The checks
            // compare upper-cased characters against it and also reject the characters lying
            // between '9' and 'A'.
            string maxD = MultiID.MaxDig(MultiID.baseI);
            // First deal with regular floating point notation
            minus = (st[0] == '-');
            // MultiID.ValueSI reads the integer part and i2 is the number of characters it used.
            // minus is taken from the first character so the unsigned fraction read later can get
            // the same sign.
            MultiID.ValueSI(st, out i2, z);
            i = i2;
            z.C = 0; NormF(z);

            // The used characters are removed, so st now starts at whatever follows the integer
            // part. Fewer than two characters left means no fraction or exponent can follow.
            MultiID.Delete(ref st, 0, i2);
            if (st.Length < 2)
                return;
            ch = st[0];
            ch2 = char.ToUpper((st[1]));
            if ((ch == '.') && (ch2 >= '0') && (ch2 <= maxD[0]) && (ch2 <= '9' || ch2 >= 'A'))
            {
                MultiID.Delete(ref st, 0, 1);

                // tL is sized for the digits after the point. In base ten that is one base-baseM
                // digit per muDMax characters; in other bases it comes from the number of decimal
                // digits the text stands for, and is at least Calc.fMC.
                if (MultiID.baseI == 10)
                {
                    ReSizeF(1 + st.Length / MultiID.muDMax, tL);
                }
                else
                {
                    i2 = (int)Math.Max(2 + st.Length * Math.Log10(MultiID.baseI) / (MultiID.muDMax), Calc.fMC);
                    ReSizeF(i2, tL);
                }
                MultiID.ValueSI(st, out i2, tL);
                // i gains the fraction's characters plus one for the point. j counts the
                // fraction's digits, skipping grouping commas.
                i = i + (i2 + 1);
                j = 0;
                for (jj = 1; jj <= i2; jj++)
                {
                    ch = st[jj - 1];
                    if (ch != ',') j++;
                }
                if (MultiID.baseI == 10)
                {
                    // In base ten the fraction integer is placed just below the point and padded
                    // to whole digits. C becomes minus the number of base-baseM digits it fills,
                    // and the integer is multiplied by 10 to the number of unused places. Example
                    // with muDMax 4: ".123" gives j 3, C -1 and padding 1, so 1230 at C -1, that
                    // is 0.1230; ".12345" gives C -2 and 12345000.
                    tL.C = -((j - 1) / MultiID.muDMax) - 1;
                    j = MultiID.muDMax - ((j - 1) % (MultiID.muDMax)) - 1;
                    did = 1;
                    for (jj = 1; jj <= j; jj++)
                    {
                        did *= 10;
                    }
                    MultiID.RMul1SI(did, tL);
                }
                else
                {
                    // In other bases the fraction integer is divided by the value XPCalLst.PowNF
                    // returns for baseI and the digit count j.
                    tL.C = 0;
                    SetTo1F(MultiID.baseI, bS);
                    MultiF xL = new MultiF(1);
                    SetTo1F(j, xL);
                    MultiF zL = new MultiF(1);
                    XPCalLst.PowNF(bS, xL, zL);
                    RDivF(zL, tL);
                    DoneF(zL);
                    DoneF(xL);
                    DoneF(bS);
                }
                // The fraction takes the sign read from the text before it is added, so "-0.5"
                // yields -0.5 even though its integer part is zero.
                tL.S = (minus);
                RAddF(tL, z);
                MultiID.Delete(ref st, 0, i2);
                DoneF(tL); // destroy temporary tL.
            }
            if (st.Length < 2)
                return;
            ch = st[0];
            ch2 = st[1];
            if (st.Length > 2)
                ch3 = st[2];
            else
                ch3 = ' ';
            // An exponent marker ('e', 'E' or a backtick) counts only when a digit, or a sign and
            // then a digit, follows it. Otherwise the number ends before the marker.
            eVal = false;
            if (ch == 'e' || ch == 'E' || ch == '`')
            {
                if ((ch2 >= '0') && (ch2 <= '9'))
                {
                    eVal = true;
                }
                else if ((ch2 == '+') || (ch2 == '-'))
                {
                    if ((ch3 >= '0') && (ch3 <= '9')) eVal = true;
                }
            }
            if (eVal)
            { // Deal with scientific notation exponent.
                MultiID.Delete(ref st, 0, 1);
                ReSizeF(1 + st.Length / MultiID.muDMax, tL);
                // The exponent is always read in base ten: baseI is swapped for the call and put
                // back.
                did2 = MultiID.baseI; MultiID.baseI = 10;
                MultiID.ValueSI(st, out i2, tL);
                MultiID.baseI = did2;
                i = i + (i2 + 1);
                if (MultiID.baseI == 10)
                {
                    MultiID.GetDeSI(out dids, tL); DoneF(tL); // tL not used again.
                    // In base ten the exponent is split into whole base-baseM digits, which are
                    // added to C, and a remainder from 0 to muDMax-1, applied by multiplying with
                    // a power of ten. Floor keeps the remainder non-negative for negative
                    // exponents. Example with muDMax 4 and e-5: floor(-5/4) = -2 with remainder 3,
                    // so z is multiplied by 1000 and C drops by 2, giving the factor 10^-5.
                    didr = Decimal.Floor(dids / MultiID.muDMax);
                    decimal dC = didr;
                    dC += z.C;
                    // The new C is formed in decimal and checked against the long range. Too large
                    // writes an overflow error; too small sets muUnderflow. Both cases clear z.
                    if (dC > long.MaxValue)
                    {
                        MultiID.MuWriteErr("Floating Value overflow, continuing...");
                        ClearF(z);
                        return;
                    }
                    if (dC < long.MinValue)
                    {
                        ClearF(z);
                        MultiID.MuWriteErr("Floating value underflow, continuing...");
                        MultiID.muUnderflow = true;
                        return;
                    }
                    z.C = (long)dC;
                    did2 = (int)(dids - didr * MultiID.muDMax);
                    did = 1;
                    for (jj = 1; jj <= did2; jj++)
                    {
                        did *= 10;
                    }
                    RMul1F(did, z);
                }
                else
                {
                    // In other bases z is multiplied by what XPCalLst.PowNF returns for baseI and
                    // the exponent.
                    SetTo1F(MultiID.baseI, bS);
                    MultiF xL = new MultiF(1);
                    XPCalLst.PowNF(bS, tL, xL);
                    RMulF(xL, z);
                    DoneF(xL);
                    DoneF(bS);
                    DoneF(tL);
                }
            }
            NormF(z);
        }

        public static bool aDigit(string st, string maxD)
        // true if st[0] is a digit.
        {
            char ch;
            // This is the same digit test ValueF uses: upper-cased, not above maxD[0], and not one
            // of the characters between '9' and 'A'.
            ch = char.ToUpper(st[0]);
            return (ch >= '0') && (ch <= maxD[0]) && (ch <= '9' || ch >= 'A');
        }


        public static void SetTo1F(int d1, MultiF z)
        {
            // The integer routine fills the digits with C zero. NormF then moves low zero digits
            // into C and applies the Calc.fMC cut. SetToDeF and SetToDbF follow the same pattern.
            MultiID.SetTo1SI(d1, z);
            z.C = 0;
            NormF(z);
        }

        public static void SetToDeF(decimal de, MultiF z)
        { // z := de
            MultiID.SetToDeSI(de, z); /* base conversion */
            z.C = 0;
            NormF(z);
        }

        public static void SetToDbF(double db, MultiF z)
        { // Converts double to MultiF.
            MultiID.SetToDbSI(db, z);
            z.C = 0;
            NormF(z);
        }

        public static void Get1F(out int d1, MultiF z)
        { // Gets single digit integer that floating number z is closest to.
            bool me;
            // Error reports are turned off during the conversion. The saved flag is restored
            // before this routine's own overflow message, so that message is still shown.
            me = MultiID.muErrRep; MultiID.muErrRep = false;
            MultiF zL = new MultiF(5);// Size needed for MaxInt.

            // The copy keeps at most five digits and rounds by fRound when z has more.
            SetToF(z, zL);
            // A C above 4 is reported as overflow. Otherwise shifting by a positive C brings C to
            // zero, so Get1SI reads the integer digits directly; a negative C goes through ShiftR.
            if (zL.C > 4)
            {
                MultiID.muErrRep = me; ClearF(zL);
                MultiID.MuWriteErr("Get1 overflow, continuing...");
            } // Note that Int.MaxValue = 2.147483647E+09
            else
            {
                ShiftL(zL.C, zL);
            }
            MultiID.Get1SI(out d1, zL);
            DoneF(zL);
            MultiID.muErrRep = me;
        }

        public static void GetDeF(out decimal ext, MultiF z)
        { // Gets decimal number that floating number z is (hopefully) closest to.
            // If z has too many significant digits the output is a number very close to zero.
            bool me;
            me = MultiID.muErrRep; MultiID.muErrRep = false;
            int iL = 1 + 28 / MultiID.muDMax; // Current size limit for decimal.
            MultiF zL = new MultiF(iL);

            SetToF(z, zL);
            // This follows the Get1F scheme with a temporary of iL digits; a C of iL or more
            // cannot be shifted into range.
            if (zL.C >= iL)
            {
                MultiID.muErrRep = me; ClearF(zL);
                MultiID.MuWriteErr("GetD overflow, continuing...");
            } // Note that Decimal.MaxValue = 7.9228162514264337593543950335E+28
            else
            {
                ShiftL(zL.C, zL);
            }
            MultiID.GetDeSI(out ext, zL);
            DoneF(zL);
            MultiID.muErrRep = me;
        }

        public static void GetDbF(out double db, MultiF z)
        { // Gets double nearest to floating number z.
            bool me;
            me = MultiID.muErrRep; MultiID.muErrRep = false;
            MultiF zL = new MultiF(5); // enough for max double
            SetToF(z, zL);
            // As in GetDeF, but with five digits: a C of 5 or more is reported as overflow, and
            // the temporary is cleared before it is read.
            if (zL.C >= 5)
            {
                MultiID.muErrRep = me; ClearF(zL);
                MultiID.MuWriteErr("GetD overflow, continuing...");
            }
            else
            {
                ShiftL(zL.C, zL);
            }
            MultiID.GetDbSI(out db, zL);
            DoneF(zL);
            MultiID.muErrRep = me;
        }
        public static void GetDbInF(out double db, double low, double high, MultiF z)
        { // returns a double close to integer z with low and high limits
            // The double returned should always be close to z
            // in the range of low to high.  Sets it to low (high) if it can't.
            long j;
            // N + C is the number of digit places above the point. Five or more returns low for a
            // negative z and high otherwise, without converting. Smaller values are converted and
            // clamped to the range from low to high.
            j = z.N + z.C;
            if (j >= 5)
            { // number to big to be represented as a double, so return high or low
                if (z.S) db = low; else db = high;
                return;
            }
            GetDbF(out db, z);
            if (db < low) db = low;
            if (db > high) db = high;
        }
        
        public static void RAdd1F(int d1, MultiF z)
        { // z <-- z + d1    where d1 single digit
            MultiF xL = new MultiF(2);
            SetTo1F(d1, xL);
            RAddF(xL, z);
            DoneF(xL);
        }

        public static void RSub1F(int d1, MultiF z)
        { // z <-- z - d1    where d1 single digit
            MultiF xL = new MultiF(2);
            SetTo1F(d1, xL);
            RSubF(xL, z);
            DoneF(xL);
        }

        public static void Add1F(MultiF x, int d1, MultiF z)
        { // z := x + d1    where d1 is a single digit
            SetToF(x, z);
            RAdd1F(d1, z);
        }

        public static int CompFF(MultiF x, MultiF z)
        { // Compare two floats, z > x gets a 1, z=x gets zero, z < x gets a -1.
            MultiF zz; int ii;
            // The difference goes into a temporary one digit longer than the longer operand, and
            // only its zero test and sign are used. SubF restores any sign it flips, so x and z
            // come back unchanged.
            zz = new MultiF(1 + Math.Max(z.N, x.N));
            SubF(z, x, zz);
            if (ZTestF(zz)) ii = 0;
            else
            {
                if (zz.S) ii = -1; else ii = 1;
            }
            DoneF(zz); return ii;
        }

        public static void WriteFixed(RichTextBox outB, StreamWriter outF, MultiF z, ref int tot, int width)
        {
            int j, L;
            int did, didF, didZ = 0;
            string st;
            // Prints z without an exponent. WriteF calls this only when N + C and -C are both at
            // most 2, so at most two base-baseM digits lie on each side of the point.
            if (z.S) MultiID.WriteT(outB, outF, "-", ref tot, width);
            if (z.N + z.C > 0)
            {
                // Adding baseM before ToString gives muDMax + 1 characters: a leading 1, then the
                // digit padded with zeros, so each decimal place can be read by position. Example
                // with muDMax 4 and digit 42: "10042".
                st = (MultiID.baseM + z.V[z.N - 1]).ToString();
                j = 1; // this is the part to account for trailing zeros.
                // The loop finds the first nonzero character after the leading 1 but stops at the
                // last character, so a zero digit still prints one character.
                do
                {
                    j++;
                } while ((st[j - 1] == '0') && (j != MultiID.muDMax + 1));
                // didZ starts at minus the number of integer digits: those of the top digit, plus
                // muDMax more when a second integer digit follows. It is then reduced modulo muDpG
                // into the range 0 to muDpG-1, so counting up from it puts commas every muDpG
                // digits counted from the point. Example with muDpG 3 and five integer digits:
                // didZ is 1, and the comma goes before the third printed digit, "12,345".
                didZ = j - 2 - MultiID.muDMax; // didZ=1 if terminal zeros are required to represent z
                if (z.N + z.C > 1) didZ -= MultiID.muDMax;
                if (MultiID.muDpG > 0) didZ %= MultiID.muDpG;
                if (didZ < 0) didZ += MultiID.muDpG;
                did = didZ;
                L = MultiID.muDMax + 1;
                // j is stepped back because Write1F advances it before writing.
                j--;
                Write1F(st, ref j, L, ref didZ, did, outB, outF, ref tot, width);
                if (z.N + z.C > 1)
                {
                    // When N + C is 2 but N is 1, the lower integer digit is an implicit zero. It
                    // is printed from baseM alone, as muDMax zeros.
                    if (z.N > 1)
                    {
                        st = (MultiID.baseM + z.V[z.N - 2]).ToString();
                    }
                    else
                    {
                        st = (MultiID.baseM).ToString();
                    }
                    L = MultiID.muDMax + 1;
                    j = 1;
                    Write1F(st, ref j, L, ref didZ, did, outB, outF, ref tot, width);
                }
            }
            else MultiID.WriteT(outB, outF, "0", ref tot, width);
            MultiID.WriteT(outB, outF, ".", ref tot, width);
            // The group counter carries on from the integer part, so commas in the fraction are
            // also counted from the point, and none comes straight after it.
            didF = didZ;
            // With C -2, both V[1] and V[0] are fractional. V[1] (an implicit zero when N is 1) is
            // written in full; then V[0] is written with its trailing zeros trimmed from the end.
            if (-z.C == 2)
            {
                st = (MultiID.baseM + (z.N > 1 ? z.V[1] : 0)).ToString();
                L = MultiID.muDMax + 1;
                j = 1;
                Write1F(st, ref j, L, ref didZ, didF, outB, outF, ref tot, width);
            }
            if (-z.C > 0)
            {
                st = (MultiID.baseM + z.V[0]).ToString();
                j = MultiID.muDMax + 2;
                do
                {
                    j--;
                } while (st[j - 1] == '0');
                L = j;
                j = 1;
                Write1F(st, ref j, L, ref didZ, didF, outB, outF, ref tot, width);
            }
            else MultiID.WriteT(outB, outF, "0", ref tot, width);
        }

        private static void Write1F(string st, ref int j, int k, ref int did, int didZ,
             RichTextBox outB, StreamWriter outF, ref int tot, int width)
        {
            string s;
            // Writes characters j+1 through k of st (1-based) and returns with j at k. did counts
            // printed digits for grouping. A comma goes before a digit whose count is a multiple
            // of muDpG, unless the count still equals its starting value didZ.
            while (j < k)
            {
                j++;
                if ((did != didZ) && (MultiID.muDpG > 0) && ((did % MultiID.muDpG) == 0))
                {
                    MultiID.WriteT(outB, outF, ",", ref tot, width);
                }
                MultiID.WriteT(outB, outF, st.Substring(j - 1, 1), ref tot, width);
                did++;
            }
        }

        public static void WriteF(MultiF z, ref int tot)
        {
            WriteF(MultiID.outS, null, z, ref tot, 0);
        }

        public static void WriteF(RichTextBox outB, StreamWriter outF, MultiF z, ref int tot, int width)
        {
            int j, k, L, m, didZ;
            decimal ex;
            string cc;
            string st;
            MultiF zT = new MultiF(1);
            bool fix;
            const int mxDg = 60;
            int n;
            // A width of zero takes a default: mxDg when there is no RichTextBox, 80 otherwise.
            if (width == 0)
            {
                if (outB == null) width = mxDg;
                else width = 80;
            }
            // Zero and exactly positive one get fixed texts with a truth label instead of a
            // number.
            if (ZTestF(z))
            {
                MultiID.WriteT(outB, outF, "0.0 (False)", ref tot, width);
            }
            else
            {
                if ((z.C == 0 && !z.S && MultiID.EQ1UI(1, z)))
                    MultiID.WriteT(outB, outF, "1.0 (True) ", ref tot, width);
                else
                {
                    if (MultiID.baseO != 10)
                    {
                        XPCalLst.WriteFB(outB, outF, z, ref tot, width); // print with fixed point, output in any base
                    }
                    else
                    {
                        n = 2; // number of leading zeroes before using scientific notation.
                        // Fixed notation is used unless scieN is set, or z has more than n digit
                        // places above the point (C + N > n), or more than n below it (-C > n).
                        fix = ((!scieN) && ((z.C <= (n - z.N)) && ((-z.C) <= n)));
                        // Check if z can be printed using the usual floating point notation
                        if (fix)
                        {
                            WriteFixed(outB, outF, z, ref tot, 0);
                            return;
                        }
                        // If not, do scientific output.
                        // truncate so output makes sense.
                        k = Math.Max(Calc.fMC - (MultiID.maxDis + 12) / MultiID.muDMax, fTn);
                        // k is Calc.fMC minus (maxDis + 12)/muDMax, at least fTn and at most
                        // Calc.fMC - 2, counted in base-baseM digits. When z has more than
                        // Calc.fMC - k digits, it is rounded into that many through SetToF.
                        // Otherwise SetToFS keeps every digit, guards included.
                        k = Math.Min(k, Calc.fMC - 2);
                        if (k > 0)
                        {
                            if (z.N > Calc.fMC - k)
                            {
                                ReSizeF(Calc.fMC - k, zT);
                                SetToF(z, zT); // Truncate
                            }
                            else
                            {
                                SetToFS(z, zT); // Make a temporary copy that includes guard digits (if any) for rounding.
                            }
                        }
                        else
                        {
                            SetToFS(z, zT);
                        }

                        if (zT.S) MultiID.WriteT(outB, outF, "-", ref tot, width); // From here on sign is positive.
                        st = (MultiID.baseM + zT.V[zT.N - 1]).ToString();
                        j = 1; // this is the part to right justify output (if needed)
                        do
                        {
                            j++;
                        } while ((st[j - 1] == '0') && (j != MultiID.muDMax + 1));
                        // The first significant decimal character is written alone before the
                        // point. didZ records how many zero characters preceded it in the top
                        // digit, which the exponent needs.
                        MultiID.WriteT(outB, outF, st.Substring(j - 1, 1) + ".", ref tot, width); // Write first digit
                        didZ = j - 2; // Update, number of non zero digits written so far
                        k = 0; // digit counter
                        L = MultiID.muDMax + 1;
                        // For a one-digit zT the trailing zeros are trimmed. If nothing remains
                        // after the first character, a 0 is written, giving a form such as 5.0.
                        if (zT.N == 1)
                        {
                            while (st.Substring(L - 1, 1) == "0") L--;
                        }
                        if ((j >= L) && (zT.N == 1)) MultiID.WriteT(outB, outF, "0", ref tot, width);

                        // k counts the characters after the point, both for grouping and for the
                        // maxDis limit. Reaching maxDis - 1 sets L to 0, which ends the loop.
                        while (j < L) // loop for each digit
                        {
                            j++;
                            if ((k != 0) && (MultiID.muDpG > 0) && ((k % MultiID.muDpG) == 0))
                            {
                                MultiID.WriteT(outB, outF, ",", ref tot, width);
                            }
                            MultiID.WriteT(outB, outF, st.Substring(j - 1, 1), ref tot, width);
                            k++;
                            if (k >= MultiID.maxDis - 1) L = 0;
                        }

                        // The remaining digits run from V[N-2] down to V[0], and the last one is
                        // trimmed of trailing zeros. m starts past N when the limit was already
                        // reached.
                        if (k < MultiID.maxDis - 1) m = 2; else m = zT.N + 1;
                        cc = "";
                        for (; m <= zT.N; m++)
                        {
                            st = (MultiID.baseM + zT.V[zT.N - m]).ToString();
                            L = MultiID.muDMax + 1;
                            if (m == zT.N)
                                while (st[L - 1] == '0') L--;
                            j = 2;
                            while (j <= L)
                            {
                                if ((k != 0) && (MultiID.muDpG > 0) && ((k % MultiID.muDpG) == 0))
                                {
                                    cc += ",";
                                    // Characters are gathered in cc and written whenever cc fills
                                    // what is left of the current line, width - tot % width, so
                                    // long mantissas break at the line width.
                                    if (cc.Length >= (width - tot % width))
                                    {
                                        MultiID.WriteT(outB, outF, cc, ref tot, width);
                                        cc = "";
                                    }
                                }
                                cc += st.Substring(j - 1, 1);
                                if (cc.Length >= (width - tot % width))
                                {
                                    MultiID.WriteT(outB, outF, cc, ref tot, width);
                                    cc = "";
                                }
                                j++;
                                k++;
                                if (k >= MultiID.maxDis - 1) { L = 0; m = zT.N; }
                            }
                            // MuInterrupt runs after each base-baseM digit, and muAbort ends the
                            // loop by setting m to N.
                            MultiID.MuInterrupt();
                            if (MultiID.muAbort) m = zT.N;
                        } // end of loop for each mult.
                        MultiID.WriteT(outB, outF, cc, ref tot, width);

                        // This is the decimal exponent of the first printed character: muDMax
                        // places per digit up to the top of zT, less the leading zeros and one.
                        // Example with muDMax 4, N 2, C 1 and a top digit of 0042: didZ is 2, so
                        // ex = 4·3 - 2 - 1 = 9, and the 4 indeed stands at 10^9.
                        ex = MultiID.muDMax * (zT.C + (decimal)zT.N) - didZ - 1;
                        if (ex >= 0) cc = "+";
                        else cc = "-";
                        if (outB == null) tot = width;
                        MultiID.WriteT(outB, outF, "E" + cc, ref tot, width);
                        st = Math.Abs(ex).ToString(); // output exponent
                        L = st.Length;
                        // Commas are inserted from the right every muDpG characters. Example with
                        // muDpG 3 and "1234567": n is 2, and commas go before positions 5 and then
                        // 2, giving "1,234,567".
                        if ((L > MultiID.muDpG) && (MultiID.muDpG != 0))
                        {
                            // put in the commas
                            j = L + 1; n = (L - 1) / MultiID.muDpG;
                            for (m = 1; m <= n; m++)
                            {
                                j -= MultiID.muDpG;
                                st = st.Substring(0, j - 1) + "," + st.Substring(j - 1);
                            }
                        }
                        MultiID.WriteT(outB, outF, st, ref tot, width);
                        // When at least muLenD characters were printed after the point, the total
                        // printed count is shown in parentheses: k + 1, counting the leading
                        // character.
                        if (k >= MultiID.muLenD)
                        {
                            st = (k + 1).ToString(); // if logl needed add 1
                            MultiID.WriteT(outB, outF, " (" + st + ")", ref tot, width);
                        }
                        // The bracketed figure counts the significant decimal digits of z itself:
                        // those of its top digit without leading zeros, plus muDMax for each lower
                        // digit, minus the trailing zeros of V[0]. Example with muDMax 4, N 3, top
                        // digit 42 and V[0] 1200: 2 + 8 - 2 = 8.
                        st = z.V[z.N - 1].ToString();
                        k = st.Length;
                        st = (MultiID.baseM + z.V[0]).ToString();
                        while (st[st.Length - 1] == '0') // Eliminate trailing zeroes.
                            st = st.Remove(st.Length - 1, 1);
                        k += st.Length - 1 - MultiID.muDMax; // So now k is number of significant digits.
                        st = (k + (z.N - 1) * MultiID.muDMax).ToString();
                        MultiID.WriteT(outB, outF, " [" + st + "]", ref tot, width);
                        DoneF(zT);
                    }
                }
            }
        }

        public static void WriteFLn(RichTextBox outB, StreamWriter outF, MultiF z, ref int tot)
        {
            WriteF(outB, outF, z, ref tot, 0);
            // tot is reset after the newline so the width count for the next line starts at zero.
            MultiID.Write(outB, outF, "\n"); tot = 0;
        }

        public static void WriteFLn(MultiF z, ref int tot)
        {
            WriteFLn(MultiID.outS, null, z, ref tot);
        }

        public static void RMul1F(int d1, MultiF z)
        { // z := z * d1   where d1 is small
            MultiF zT; // intermediate RETURN value
            // The product needs at most one digit more than z. It is formed at z's C and sign,
            // then rounded back into z by SetToF.
            zT = new MultiF(z.N + 1);
            zT.C = z.C;
            zT.S = z.S;
            MultiID.Mul1SI(z, d1, zT);
            SetToF(zT, z);
            DoneF(zT);
            NormF(z);
        }

        public static void Mul1F(MultiF x, int d1, MultiF z)
        { // z := x * d1
            SetToF(x, z);
            RMul1F(d1, z);
        }

        public static void MulF(MultiF x, MultiF y, MultiF z)
        {
            bool usesimple;
            // With allowFHT off, the schoolbook method always runs; with forceFHT on, the
            // transform always runs. Otherwise the cheaper one by a rough cost estimate is chosen.
            if (!MultiID.allowFHT)
            {
                usesimple = true;
            }
            else if (MultiID.forceFHT)
            {
                usesimple = false;
            }
            else
            {
                double simpcost, fhtcost;
                int numBits, transformLength;
                int numDigitsx = x.N;
                int numDigitsy = y.N;
                // The schoolbook cost is the product of the two digit counts. Small products, and
                // operands of at most two digits, always use it. Example: 50 by 60 digits costs
                // 3000, which is below the threshold, so MulSlowF runs.
                simpcost = numDigitsx * (double)numDigitsy; // Just the basic cost
                if (simpcost < 3387.25 || numDigitsx <= 2 || numDigitsy <= 2)
                {
                    usesimple = true;
                }
                else
                {
                    // The transform estimate is 9 times the halved length times one less than the
                    // bit count that XIMult.FHTnLdn reports for these sizes. The transform is
                    // chosen only when that estimate is below the schoolbook cost.
                    XIMult.FHTnLdn(numDigitsx, numDigitsy, out transformLength, out numBits);
                    transformLength /= 2; // Since 16 bits is the highest accurate length for the FHT.
                    fhtcost = 3.0 * 3 * transformLength * (numBits - 1);
                    // Not too accurate; we want just the number of complex and F multiplies,
                    // which clearly differs from 3*3, but we want without any huge overhead
                    usesimple = (simpcost < fhtcost);
                }
            }
            if (usesimple) MulSlowF(x, y, z);
            else MulFastF(x, y, z);
            return;
        }

        public static void MulFastF(MultiF x, MultiF y, MultiF z)
        { // Faster multiple precision multiplication
            // XIMult.XIMul fills zz, which is then rounded into z. The C that SetToF and NormF
            // leave in z is added to x.C + y.C in decimal, range-checked, and stored as z's C.
            decimal dS = (decimal)x.C + y.C;
            MultiF zz = new MultiF(x.N + y.N);
            XIMult.XIMul(x, y, zz);
            zz.S = x.S ^ y.S;
            SetToF(zz, z);
            NormF(z);
            dS += z.C;
            if (dS > long.MaxValue)
            {
                ClearF(z);
                MultiID.MuWriteErr("Floating multiply overflow, continuing...");
                return;
            }
            if (dS < long.MinValue)
            {
                ClearF(z);
                MultiID.MuWriteErr("Floating multiply underflow, continuing...");
                MultiID.muUnderflow = true;
                return;
            }
            z.C = (long)dS;
        }

        public static void MulSlowF(MultiF x, MultiF y, MultiF z)
        { // Original multiple precision multiplication
            MultiID.TimerF();
            int i, j, plG, ccIP = 0, kk;
            long c;
            int rr = 0;
            MultiF bL = new MultiF(1);
            MultiF aL = new MultiF(1);
            if (x.N >= y.N)
            {
                // bL gets the longer operand and aL the shorter one, as full copies with any guard
                // digits, so the outer loop runs over the fewer digits.
                SetToFS(x, bL);
                SetToFS(y, aL);// aL is always the shortest argument in this subroutine
            }
            else
            {
                SetToFS(y, bL);
                SetToFS(x, aL);// aL is always the shortest argument in this subroutine
            }
            // There are fGuard guard digits normally, or one when expanded is set. The product
            // array is the full product size, capped both by z.M and by Calc.fMC plus guards, and
            // by MultiID.muNMax.
            j = 1;
            if (!expanded) j = fGuard;
            i = Math.Min(bL.N + aL.N, z.M + j); // i set to size of array we need, max of 
            i = Math.Min(i, Calc.fMC + j);
            i = Math.Min(i, MultiID.muNMax);

            MultiF ccL = new MultiF(i); // Array to hold the product.
            ccL.S = bL.S ^ aL.S;         // We will drop the most significant digits in this product

            // plG is how many low digits of the full product are left out. Example: bL.N 5, aL.N 3
            // and ccL.M 6 give plG 2, so products landing below place 2 are never formed, and
            // their carries are not included.
            plG = bL.N + aL.N - ccL.M;

            // Pointer to least 
            // most significant significant in the product of bL and aL 
            // that we are interested in.
            if (plG < 0) plG = 0;
            for (j = 0; j < aL.N; j++)
            {
                // For digit j of aL, the row starts at the first bL digit whose product lands at
                // place plG or above. ccIP is that place less plG.
                kk = plG - j;
                if (kk < 0) kk = 0;  // most significant digit in the product for this j.
                ccIP = kk + j - plG;
                rr = 0;
                for (i = kk; i < bL.N; i++)
                {
                    // The low digit of each partial sum goes to ccL.V[ccIP], the carry to rr.
                    c = (Math.BigMul(bL.V[i], aL.V[j]) + ccL.V[ccIP] + rr);
                    rr = (int)(c / MultiID.baseML);
                    ccL.V[ccIP] = (int)(c - Math.BigMul(rr, MultiID.baseM));
                    ccIP++;
                }
                // The final carry of each row goes one place above the row's last digit.
                ccL.V[ccIP] = rr;
                MultiID.MuInterrupt();
                // An abort frees the product, clears z and returns at once.
                if (MultiID.muAbort)
                {
                    DoneF(ccL); ClearF(z);
                    return;
                }
                if (MultiID.statReq)
                {
                    MultiID.WriteLn("Floating Multiply: " + Math.Floor((double)(100 * (j + 1) / aL.N)) + " Percent done");
                    MultiID.statReq = false;
                }

            }
            // ccIP ends one past the last row's digits, and a nonzero final carry adds one more
            // digit.
            ccL.N = ccIP;
            if (rr != 0) ccL.N++;
            // The product's C is bL.C + aL.C + plG, summed in decimal. Outside the long range the
            // product is cleared and an error is written; muUnderflow is set for the low side.
            decimal dS = bL.C;
            dS += aL.C;
            dS += plG;
            if (dS > long.MaxValue)
            {
                ClearF(ccL);
                MultiID.MuWriteErr("Floating multiply overflow, continuing...");
                }
            else if (dS < long.MinValue)
            {
                ClearF(ccL);
                MultiID.MuWriteErr("Floating multiply underflow, continuing...");
                MultiID.muUnderflow = true;
            }
            else
            { // Overflow and underflow indicate not valid floating point numbers.  Still need this cleaned out of the way, report the overflow.
                ccL.C = (long)dS;
            }
            SetToF(ccL, z); NormF(z); DoneF(ccL); DoneF(aL); DoneF(bL);
        }

        public static void RMulF(MultiF x, MultiF z)
        { // z := x * z
            MulF(z, x, z);
        }

        public static void SqF(MultiF x, MultiF z)
        { // z := x * x
            MulF(x, x, z);
        }

        public static void RSqF(MultiF z)
        { // z := z * z
            MulF(z, z, z);
        }

        public static void RDiv1F(int d1, MultiF z)
        { // z := z/d1
            MultiF xL = new MultiF(2);
            SetTo1F(d1, xL);
            RDivF(xL, z);
            DoneF(xL);
        }

        public static void Div1F(MultiF u, int d1, MultiF z)
        { // z := u/d1
            SetToF(u, z);
            RDiv1F(d1, z);
        }

        public static void DivF(MultiF u, MultiF d, MultiF z)
        { // z := u/d; returns with z normalized
            int j;
            if (Calc.DivFast(u, d, z)) return; // attempts quick divide with small integers higher in significance.
            // j is the quotient size wanted: z's kept precision, plus fGuard unless expanded,
            // capped at muNMax.
            j = Math.Min(z.M, Calc.fMC);
            if (!expanded) j += fGuard;
            if (j > MultiID.muNMax) j = MultiID.muNMax;
            MultiF qq = new MultiF(j + d.N);

            SetToF(u, qq);
            // u is widened to j + d.N digits by shifting, so MultiID.RDivSI, dividing the digits
            // as integers by d's digits, leaves about j quotient digits. The shift lowered qq.C,
            // so the quotient's C is then qq.C - d.C. Example: u.N 2, d.N 3 and j 10 give a shift
            // of 11, qq.N 13, and a quotient of about 10 digits.
            ShiftL(j - qq.N + d.N, qq);
            MultiID.RDivSI(d, qq);
            NormF(qq);
            // Subtracting d.C can overflow only when qq.C and d.C have opposite signs, so those
            // two cases check the range first. A zero quotient keeps C at zero.
            if ((qq.C > 0) && (d.C < 0))
                if (qq.C > long.MaxValue + d.C)
                {
                    ClearF(qq);
                    MultiID.MuWriteErr("Floating divide overflow, continuing...");
                }
                else qq.C -= d.C;
            else if ((qq.C < 0) && (d.C > 0))
            {
                if (qq.C < long.MinValue + d.C)
                {
                    ClearF(qq);
                }
                else qq.C -= d.C;
            }
            else if (!ZTestF(qq))
                qq.C -= d.C;

            SetToF(qq, z); DoneF(qq);
        }
        public static void RDivF(MultiF d, MultiF z)
        { // z := z/d
            DivF(z, d, z);
        }
        public static void FacF(MultiF x, MultiF z)
        {
            double jL;
            if (x.S)
            {
                MultiID.MuWriteErr("Cannot take factorial of number < zero");
                ClearF(z);
                return;
            }
            // A value with more than two digit places above the point is refused by forcing jL
            // past the int range. Smaller values are read as a double.
            if ((x.N + x.C) <= 2)
                GetDbF(out jL, x);
            else jL = 2147483648.0; // So it gives an error.
            if (jL > int.MaxValue)
            {
                MultiID.MuWriteErr("Number too large for factorial function");
                ClearF(z);
                return;
            }

            MultiF tmpL = new MultiF(2);
            SetTo1F(1, z);
            MultiID.nDone = 0;
            // z is built as jL·(jL-1)·… down to the last factor above 1, with one MulF per factor.
            // Factors below baseM go through SetTo1F, whose int cast drops any fraction; larger
            // ones go through SetToDbF. Example: x of 5 gives 5·4·3·2 = 120.
            while (jL > 1)
            {
                if (jL < MultiID.baseM) SetTo1F((int)jL, tmpL);
                else SetToDbF(jL, tmpL);
                MulF(tmpL, z, z);
                MultiID.MuInterrupt();
                if (MultiID.muAbort)
                {
                    // An abort clears z and sets jL to 0, so the loop ends after this pass.
                    MultiID.WriteLn("Factorial function aborted by operator, " + jL + " multiplies to go");
                    ClearF(z); jL = 0.0;
                }
                jL--;
                // nDone and nToGo feed the progress line that is printed when statReq2 is set.
                MultiID.nToGo = (int)jL;
                MultiID.nDone++;
                if (MultiID.statReq2)
                {
                    MultiID.statReq2 = false;
                    MultiID.WriteLn("(NDone=" + MultiID.nDone + " NToGo=" + MultiID.nToGo + ")");
                }
            }
            MultiID.nToGo = 0;
            DoneF(tmpL);
        }
        public static void RFacF(MultiF z)
        {
            FacF(z, z);
        }

        public static void SqRootF(MultiF x, MultiF z)
        {
            // A guess whose V is null tells the four-argument form to find its own first guess.
            MultiF g = new MultiF(1); // to not enter algorithm for predefined good guess.
            g.V = null;

            SqRootF(x, g, 0, z);
        }

        public static void SqRootF(MultiF x, MultiF g, int plG, MultiF z)
        { // Use Newton's method to compute the real square root of x; result in z.
            // plG is precision of initial guess (if any), g.
            int plL, didZ;
            int j, k, pl;
            int allocNM;
            long gC;
            didZ = 0;
            // A negative input writes an error and, like zero, gives zero.
            if (x.S) MultiID.MuWriteErr("Cannot take square root of negative number, continuing...");
            if (x.S || ZTestF(x)) { ClearF(z); return; }

            // allocNM is the working size: z's kept precision plus one, plus fGuard unless
            // expanded, capped at muNMax. Above 14 digits, Newton's iteration with rising
            // precision is used; otherwise an integer square root followed by one Newton step.
            allocNM = Math.Min(z.M, Calc.fMC) + 1;
            if (!expanded) allocNM += fGuard;
            if (allocNM > MultiID.muNMax) allocNM = MultiID.muNMax;

            if (allocNM > 14)
            {
                // When z is a separate object, it is shrunk to one digit during the work and given
                // back its capacity before the result is stored.
                if (!object.ReferenceEquals(x, z))
                {
                    didZ = z.M; ReSizeF(1, z);
                }
                MultiF vF = new MultiF(1);
                MultiF wF = new MultiF(allocNM);
                MultiF gF = new MultiF(allocNM);
                j = 7;
                plL = Calc.fMC;
                // Without a usable guess, the first one comes from a recursive call at Calc.fMC of
                // 9, which with the default fGuard falls into the direct branch below. Otherwise g
                // is taken as accurate to plG digits.
                if ((g.V == null) || (plG <= 5))
                {
                    Calc.fMC = j + 2;
                    SqRootF(x, gF);
                }
                else
                {
                    j = plG;
                    SetToF(g, gF);
                }
                while (j <= allocNM)
                {
                    // Precision roughly doubles each pass. k is found by halving allocNM + 1 until
                    // it fits under the doubled value, so the last pass lands exactly on allocNM +
                    // 1. Example: allocNM 40, starting from 7, gives passes at 11, 21 and 41
                    // digits.
                    j += j;
                    if (j > allocNM) j = allocNM + 1;
                    // determine required precision for new guess
                    k = allocNM + 1;
                    while (k > j) k = (k + 1) / 2;
                    j = k;
                    Calc.fMC = j + 2;
                    // x is cut to j + 2 digits before the division, so each pass works only at the
                    // precision it needs. The pass then sets g to g + (x/g - g)/2.
                    if (x.N > j + 2)
                    {
                        pl = x.N - (j + 2);
                        ReducePrecisionF(pl, x, vF);
                        DivF(vF, gF, wF);
                    }
                    else
                        DivF(x, gF, wF);
                    // g := g + (x/g - g)/2
                    RSubF(gF, wF);
                    RDiv1F(2, wF);
                    RAddF(wF, gF);
                }

                // Calc.fMC is restored before the final copy, so z is rounded at the caller's
                // precision.
                vF.V = null; Calc.fMC = plL;
                ReSizeF(1, wF);
                if (!object.ReferenceEquals(x, z))
                {
                    ReSizeF(didZ, z);
                }
                SetToF(gF, z);
                return;
            }
            else
            {
                // Keep the exponent of rs even.
                if (((allocNM - x.N - x.C) & 1) != 0)
                {
                    // Giving up one digit of working size makes allocNM - N - C even. After the
                    // shift below fills allocNM digits, rs.C equals x's N + C minus allocNM, and
                    // halving it must be exact.
                    allocNM--;
                }

                if (!object.ReferenceEquals(x, z))
                {
                    didZ = z.M; ReSizeF(1, z);
                }
                // We want to round down here, so we set fRound to 0.
                int fRoundB = fRound;
                fRound = 0;
                MultiF rs = new MultiF(allocNM);
                SetToF(x, rs);
                fRound = fRoundB;
                // rs is filled to allocNM digits so that the integer root has about half as many.
                // C is halved, saved, and written back after MultiID.RSqRtSI.
                ShiftL(allocNM - rs.N, rs);
                rs.C = rs.C / 2; // exponent of the root
                gC = rs.C;
                MultiID.RSqRtSI(rs);
                rs.C = gC;
                NormF(rs);
                // A zero root clears z, after z has been given back its capacity.
                if (ZTestF(rs))
                {
                    if (!object.ReferenceEquals(x, z))
                    {
                        ReSizeF(didZ, z);
                    }
                    ClearF(z);
                    return;
                }
                Calc.NormNM(rs);
                MultiF rt = new MultiF(allocNM);
                // One Newton step at precision allocNM, rt = rs + (x/rs - rs)/2, refines the
                // integer-root estimate. Calc.fMC is restored afterwards.
                plL = Calc.fMC;
                Calc.fMC = allocNM;
                DivF(x, rs, rt);
                RSubF(rs, rt);
                RDiv1F(2, rt);
                RAddF(rs, rt);
                Calc.fMC = plL;
                ReSizeF(1, rs);
                if (!object.ReferenceEquals(x, z))
                {
                    ReSizeF(didZ, z);
                }
                SetToF(rt, z);
                return;
            }
        }
        public static void RSqRtF(MultiF z)
        { // z := squareroot(z)
            SqRootF(z, z);
        }

        public static void IntF(MultiF x, MultiF z)
        {/* return z = integer value of x using truncation (rounds toward zero) */
            int j, k;
            long i;
            int fRoundB = fRound;
            // fRound is zero during the copy so the copy truncates; it is restored on both exits.
            fRound = 0;
            SetToF(x, z);
            // integer value is 0 if exponent < 0
            if ((-z.C) >= z.N)
            {
                fRound = fRoundB;
                ClearF(z);
                return;
            }
            // Digits V[0] through V[-C-1] lie below the point and are zeroed. A C of zero or more
            // gives a negative k and zeroes nothing. k is clamped to the int range first. Example:
            // C -2 with N 4 clears V[0] and V[1].
            i = z.C;
            i = -i - 1;
            if (i > int.MaxValue) i = int.MaxValue;
            if (i < int.MinValue) i = int.MinValue;
            k = (int)i;
            for (j = 0; j <= k; j++) z.V[j] = 0;
            NormF(z);
            fRound = fRoundB;
        }
        public static void RIntF(MultiF z)
        {
            IntF(z, z);
        }

        public static void FracF(MultiF x, MultiF z)
        {// z = fractional part of x
            int j, k;
            long i;
            int fRoundB = fRound;
            fRound = 0;
            SetToF(x, z);
            // Digits from V[-C] upward lie above the point and are zeroed; a C of zero or more
            // clears every digit. The clamp at int.MinValue + 1 keeps the negation in range.
            i = z.C;
            if (i < int.MinValue + 1) i = int.MinValue + 1;
            i = -i;
            if (i < 0) i = 0;
            k = (int)i;
            for (j = k; j < z.N; j++) z.V[j] = 0;
            NormF(z);
            fRound = fRoundB;
        }
        public static void RFracF(MultiF z)
        {
            FracF(z, z);
        }

        public static void LopF(MultiF x, MultiF z)
        { // Removes least significant digit of x.
            SetToF(x, z);
            // To round the dropped V[0], a two-digit unit is used, with 1 at V[1] and z's C and
            // sign, so the add raises the next digit. A tie is decided by the parity of V[1].
            // Example with fRound 5000: a V[0] of 5000 over a V[1] of 3 rounds it to 4, while over
            // 2 it stays.
            if ((fRound > 0) && (z.V[0] >= fRound))
            {
                int xx;
                bool doit = true;
                if (z.V[0] == fRound)
                {
                    xx = z.V[1];
                    if ((xx % 2) == 0) doit = false; // The round and even rule.
                }
                if (doit) // Then round
                {
                    MultiF xR = new MultiF(2);
                    xR.V[0] = 0;
                    xR.V[1] = 1;
                    xR.N = 2;
                    xR.S = z.S;
                    xR.C = z.C;
                    z.V[0] = 0;
                    RAddF(xR, z);
                    DoneF(xR);
                    return;
                }
            }
            z.V[0] = 0;
            NormF(z);
            return;
        }
        public static void RLopF(MultiF z)
        {
            LopF(z, z);
            return;
        }
        public static bool ZTestF(MultiF z)
        { // true when z = 0
            // Zero is recognized only in its normalized form of one zero digit, so an unnormalized
            // value holding several zero digits does not count.
            return ((z.N == 1) && (z.V[0] == 0));
        }

        public static void ReducePrecisionF(int ps, MultiF d, MultiF dL)
        {// Returns with dL a MultiF which is equal in value to d to the available
            // precision in dL, less ps digits of least significance.
            // loses ps tail digits of d.
            int mA;
            // The ps low digits are dropped without rounding and C rises by ps; dL grows if it is
            // too small. A ps equal to or above N gives zero.
            mA = d.N - ps;
            if (mA <= 0)
            {
                ClearF(dL);
            }
            else
            {
                if (dL.M < mA) ReSizeF(mA, dL);
                for (int n = ps; n < d.N; n++) dL.V[n - ps] = d.V[n];
                dL.N = mA;
                dL.C = d.C + ps;
            }
        }
        #endregion
        #endregion
    } // MultiFD class
}// MyNamespace
