/* STUB: generated placeholder, to be replaced by the real implementation */
using System;
using System.Windows.Forms;

namespace MyNamespace
{
	public class ConfigForm : System.Windows.Forms.Form
	{
		public ConfigForm() { }
		public void Config() { }
	}
}
