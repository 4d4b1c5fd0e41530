using System;
using System.Windows.Forms;

namespace Paqueteria
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Paqueteria());
        }
    }
}
