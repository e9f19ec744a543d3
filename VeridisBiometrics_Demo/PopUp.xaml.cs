/*
 * Window for one sample image; SetImage with null clears the picture instead of decoding.
 */
using System.Windows;

namespace VeridisBiometrics_Demo
{
    public partial class PopUp : Window
    {
        public PopUp()
        {
            InitializeComponent();
        }

        public void SetImage(byte[] _image)
        {
            imgSample.Source = _image == null ? null : Util.ByteArray2Image(_image);
        }
    }
}
