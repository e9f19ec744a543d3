/*
 * Calls BiometricCore.DestroyCore once, when the whole application exits.
 */
using System.Windows;

namespace VeridisBiometrics_Demo
{
    public partial class App : Application
    {
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            BiometricCore.DestroyCore();
        }
    }
}
