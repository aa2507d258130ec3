/*
 * Starts the Form2 window, passing it the first command-line argument when one is given.
 */
using System;
using System.Windows.Forms;

namespace ServiceTuner
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.Run(args.Length>0 ? new Form2(args[0]) : new Form2());
		}
	}
}
