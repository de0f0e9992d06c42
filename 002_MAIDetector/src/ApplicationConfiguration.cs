using System.Windows.Forms;

namespace MAIDetector
{
    /// <summary>
    /// What newer SDKs generate for a default Windows Forms project; net48 has no generator for it.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
