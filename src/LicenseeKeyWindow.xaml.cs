/*
 * Shows a key in an editable text box, exposes its text as LicenseeKey, and closes on the button's
 * click.
 */
using System;
using System.Windows;

namespace selnevex.Games.TicTacToe
{
   public partial class LicenseeKeyWindow: Window
   {
      public LicenseeKeyWindow()
      {
         InitializeComponent();
      }

      public String LicenseeKey
      {
         get { return _licenseKeyTextBox.Text; }
         set { _licenseKeyTextBox.Text = value; }
      }

      private void _closeLicenseKeyButton_Click(Object sender, RoutedEventArgs e)
      {
         Close();
      }
   }
}
