/* STUB: generated placeholder, to be replaced by the real implementation */
using System;
using System.Windows.Forms;

namespace MyNamespace
{
	public class AboutForm : System.Windows.Forms.Form
	{
		public AboutForm() { }

	}
}
