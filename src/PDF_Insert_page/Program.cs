/*
 * Starts the desktop program: it needs an id and a password on the command line, signs in through
 * ApiService, and opens Form1 for that account only when sign-in succeeds; otherwise it shows a
 * message and returns.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace PDF_Insert_page
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length < 2)
            {
                MessageBox.Show("PDF_Insert_page.exe <id> <password>", "PDF Insert Page");
                return;
            }

            // If the ServerBaseUrl setting is missing, ApiService keeps the base address it
            // already holds.
            ApiService.ServerBaseUrl = ConfigurationManager.AppSettings["ServerBaseUrl"] ?? ApiService.ServerBaseUrl;
            var (success, message, data) = ApiService.LoginAsync(args[0], args[1]).GetAwaiter().GetResult();
            if (!success)
            {
                MessageBox.Show(message, "PDF Insert Page");
                return;
            }

            Application.Run(new Form1(data.Id, data.Name));
        }
    }
}
