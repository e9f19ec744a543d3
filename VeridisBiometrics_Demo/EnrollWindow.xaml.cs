using System;
using System.Windows;

namespace VeridisBiometrics_Demo
{
    /// <summary>
    /// Three accepted captures of 30 fill the progress bar; then the merged template and the last
    /// image are kept and the dialog ends with success. The core calls in on the reader's thread.
    /// </summary>
    public partial class EnrollWindow : Window
    {
        public byte[] image;
        public byte[] tpt;
        private BiometricCore core;

        public EnrollWindow()
        {
            InitializeComponent();
            core = BiometricCore.Initialize(this);
            BiometricCore.state = 2;
        }

        public void ChangeImage(byte[] _image)
        {
            Dispatcher.BeginInvoke((Action)(() => imgFinger.Source = Util.ByteArray2Image(_image)));
        }

        public void SetProgress(int _step)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                pbEnroll.Value += _step;
                if (pbEnroll.Value >= pbEnroll.Maximum)
                {
                    core.FinishEnroll(ref tpt);
                    image = core.bioSample.buffer;
                    DialogResult = true;
                }
            }));
        }

        public void ShowErr(string _message)
        {
            MessageBox.Show(this, _message);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            BiometricCore.RemoveCore(this);
            BiometricCore.state = -1;
        }
    }
}
