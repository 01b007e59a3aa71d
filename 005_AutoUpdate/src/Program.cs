/*
 * Starts the update form only if no other process holds the mutex named after the product name; a
 * second launch shows a message and exits, and GC.KeepAlive keeps the mutex alive until the form
 * closes.
 */
using System;
using System.Windows.Forms;

namespace AutoUpdate
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            bool createNew;
            System.Threading.Mutex instance = new System.Threading.Mutex(true, Application.ProductName, out createNew);

            if (createNew)
            {

                Application.Run(new Form1());
                GC.KeepAlive(instance);
            }
            else
            {
                MessageBox.Show("该程序已经启动", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
    }
}
