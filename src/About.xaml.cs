/*
 * Shows the running assembly's version number on the About page when its layout loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace MyBlackBook
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            string[] theVersion = System.Reflection.Assembly.GetExecutingAssembly().FullName.Split(',');
            AppVersion.Text = "My Black Book version is " + theVersion[1].Replace("Version=", "");
        }

    }
}
