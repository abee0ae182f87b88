/*
 * Renders one Person as a list row showing stars, name, phone and photo, with call, email and SMS
 * buttons that pass the contact's details to phone tasks. The row fills itself in through UpdateUI
 * when its layout root loads. It exposes a Loaded flag that the main page polls before revealing
 * the list. ShowSelection and HideSelection switch between the Selected and Unselected visual
 * states, driven by the main page's selection handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Tasks;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using System.IO;

namespace MyBlackBook
{
    public partial class PersonControl : UserControl
    {
        private Person _person;
        private bool _loaded = false;

        public Person LoadedPerson
        {
            get
            {
                return _person;
            }
        }

        public bool Loaded
        {
            get
            {
                return _loaded;
            }
        }


        public PersonControl(Person p)
        {
            InitializeComponent();
            _person = p;
            
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateUI();
        }

        private void UpdateUI()
        {

            // Each star compares its own position with the person's rating, so a three-star person
            // lights the first three stars.
            OneStars.Update(_person, 1);
            TwoStars.Update(_person, 2);
            ThreeStars.Update(_person, 3);
            FourStars.Update(_person, 4);
            FiveStars.Update(_person, 5);

            // The label reads the name, a comma, then the phone; with an empty phone it ends in ",
            // ".
            lblName.Text = _person.ToString() + ", " + _person.PhoneNumber;
            // The call button is enabled only when a phone number is stored.
            if (_person.PhoneNumber.Length > 0)
            {
                btnCall.IsEnabled = true;
            }
            else
            {
                btnCall.IsEnabled = false;
            }
            try
            {
                if (_person.PhotoFileName != string.Empty)
                {
                    IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication();

                    if (myStore.FileExists(_person.PhotoFileName))
                    {

                        // OpenOrCreate here runs only after the FileExists check, so the file is
                        // expected to be present.
                        using (IsolatedStorageFileStream myFileStream = myStore.OpenFile(_person.PhotoFileName, FileMode.OpenOrCreate))
                        {
                            StreamReader sr = new StreamReader(myFileStream);
                            BitmapImage image = new BitmapImage();
                            image.SetSource(sr.BaseStream);
                            // ImageOpened marks the row as loaded once the bitmap has opened.
                            imgPerson.ImageOpened += new EventHandler<RoutedEventArgs>(imgPerson_ImageOpened);
                            imgPerson.Source = image;
                        
                       
                            sr.Close();
                            myFileStream.Close();
                        }
                    }
                }
                else
                {
                    _loaded = true;
                }
            
                // Loaded becomes true here whether or not a photo was set, and the catch sets it
                // as well, so a missing or unreadable photo never holds up the main page's list.
                _loaded = true;
                
            }
            catch (Exception ex)
            {
                _loaded = true;
            }
        }

        private void btnCall_Click(object sender, RoutedEventArgs e)
        {
            PhoneCallTask callTask = new PhoneCallTask();
            callTask.DisplayName = _person.ToString();
            callTask.PhoneNumber = _person.PhoneNumber;
            callTask.Show();
        }

        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            
        }

        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            
        }

        private void MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
           
        }

        private void btnEmail_Click(object sender, RoutedEventArgs e)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.Subject = "Contact";
            // The body lists name, phone, email and notes, one per line, even when some of them
            // are empty.
            emailComposeTask.Body = "Name: " + _person.ToString() + Environment.NewLine;
            emailComposeTask.Body += "Phone #: " + _person.PhoneNumber + Environment.NewLine;
            emailComposeTask.Body += "Email: " + _person.Email + Environment.NewLine;
            emailComposeTask.Body += "Notes: " + _person.Notes + Environment.NewLine;
            emailComposeTask.Show();
        }

        private void btnSMS_Click(object sender, RoutedEventArgs e)
        {
            // Sends the same details as the email body, without a subject.
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            smsComposeTask.Body += "Name: " + _person.ToString() + Environment.NewLine;
            smsComposeTask.Body += "Phone #: " + _person.PhoneNumber + Environment.NewLine;
            smsComposeTask.Body += "Email: " + _person.Email + Environment.NewLine;
            smsComposeTask.Body += "Notes: " + _person.Notes + Environment.NewLine;
            smsComposeTask.Show();
        }

        private void imgPerson_ImageOpened(object sender, RoutedEventArgs e)
        {
            _loaded = true;
        }

        public void ShowSelection()
        {
            // These state names must match the visual states defined for this control in its XAML.
            VisualStateManager.GoToState(this, "Selected", true);
        }

        public void HideSelection()
        {
            VisualStateManager.GoToState(this, "Unselected", true);
        }
    }
}
