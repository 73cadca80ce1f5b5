using System;
using System.Windows;

namespace IXVEVO.WebServices.OptIn.GUI
{
    public static class Program
    {
        private const string Usage =
            "HP.WebServices.OptIn.GUI <printer address> <firmware version> <firmware url> [/showuionly]";

        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                MessageBox.Show(Usage, "Web Services OptIn");
                return;
            }
        }
    }
}
