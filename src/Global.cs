/*
 * Program-wide names and state: the captions and banner lines, the startup command line, the
 * windows that are open, and the run window's two boxes.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace MyNamespace
{
	public class Global
	{
		public static string title = "Calc";
		public static string name1 = "Arbitrary-Precision Calculator";
		public static string name2 = "Extended-precision arithmetic for Windows";
		public static string version = "Version 1.0";
		public static string author = "The Calc developers";
		public static string address = "calc.example";
		public static string pName = "Calc"; // short name in prompts and file names
		public static string programURL;
		public static string command = ""; // the startup command line, each argument after a blank
		public static bool parmsDone;      // the startup command line has been used
		public static bool runFormUp;      // a run window is open
		public static int helpUp;          // number of open help windows
		public static RichTextBox runTextIn, runTextOut;
		public static RunForm objRunForm;

		public Global()
		{
		}

		public static bool IsInt32(string s)
		{ // true when s reads as an int
			int i;
			return int.TryParse(s, NumberStyles.Integer, CultureInfo.CurrentCulture, out i);
		}
	}
}
