// Stands in for starting Excel with the add-in: ExcelStandIn.exe <add-in dll> [file.csv] [--set Name=Value ...]
using System;
using System.Collections.Generic;

namespace ExcelStandIn
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            string csv = null;
            var settings = new List<string>();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--set") settings.Add(args[++i]);
                else csv = args[i];
            }
            System.Windows.Forms.Application.Run(Host.Load(args[0], csv, settings.ToArray()));
        }
    }
}
