/*
 * Entry point that runs a CreateModWindow as the Windows Forms main window.
 */
using System;
using System.Windows.Forms;

namespace CreateMod
{
    static class Program
    {
        /// <summary>
        /// Windows Forms requires a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new CreateModWindow());
        }
    }
}
