/*
 * Starts the app by running the main window as a Windows Forms Eto application.
 */
using System;
using Eto.Forms;

namespace X2CharacterCreator
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            new Application(Eto.Platforms.WinForms).Run(new MainForm());
        }
    }
}
