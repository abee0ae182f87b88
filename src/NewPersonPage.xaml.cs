/*
 * Edits one contact, the Person held in Data.AppSettings.SelectedPerson. On load the shared data
 * is loaded if needed, a new Person is made when none is selected, and UpdateUI fills the text
 * boxes, star controls and photo from it. UpdateValues copies the text back on a star tap or on
 * Save. Save also writes the shown photo as a JPEG to isolated storage, adds a new person to
 * Data.People, persists everything and returns to the main page. The other buttons pass the
 * contact's details to the phone's call, SMS, email and map tasks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.Windows.Navigation;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using System.IO;

namespace MyBlackBook
{
    public partial class NewPersonPage : PhoneApplicationPage
    {
        public NewPersonPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each star control sets the rating to its own rank, so tapping ThreeStars sets Stars to
        /// 3. UpdateValues must run before UpdateUI, because UpdateUI rewrites every text box from
        /// the person and would otherwise discard text typed since the last copy.
        /// </summary>
        private void Star_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender == OneStars)
            {
                Data.AppSettings.SelectedPerson.Stars = 1;
            }
            if (sender == TwoStars)
            {
                Data.AppSettings.SelectedPerson.Stars = 2;
            }
            if (sender == ThreeStars)
            {
                Data.AppSettings.SelectedPerson.Stars = 3;
            }
            if (sender == FourStars)
            {
                Data.AppSettings.SelectedPerson.Stars = 4;
            }
            if (sender == FiveStars)
            {
                Data.AppSettings.SelectedPerson.Stars = 5;
            }
            UpdateValues();
            UpdateUI();

        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Data.Load runs only when nothing has loaded the data yet, so opening this page
                // directly still finds People and AppSettings filled.
                if (!Data.Loaded)
                {
                    Data.Load();
                }

                if (Data.AppSettings.SelectedPerson == null)
                {
                    // No selected person means a new contact; a person who is already selected is
                    // edited in place, so changes land on that same object.
                    Data.AppSettings.SelectedPerson = new Person();
                }

                UpdateUI();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to load data.", "Information", MessageBoxButton.OK);
            }

        }
        

        /// <summary>
        /// Copies the selected person into every control, so text typed but not yet copied back by
        /// UpdateValues is overwritten.
        /// </summary>
        private void UpdateUI()
        {
            ApplicationTitle.Text = "My Black Book - " + Data.AppSettings.SelectedPerson.ToString();

            // Each star control receives the person together with its own rank, from 1 to 5.
            OneStars.Update(Data.AppSettings.SelectedPerson, 1);
            TwoStars.Update(Data.AppSettings.SelectedPerson, 2);
            ThreeStars.Update(Data.AppSettings.SelectedPerson, 3);
            FourStars.Update(Data.AppSettings.SelectedPerson, 4);
            FiveStars.Update(Data.AppSettings.SelectedPerson, 5);

            txtFirstName.Text = Data.AppSettings.SelectedPerson.FirstName;
            txtLastName.Text = Data.AppSettings.SelectedPerson.LastName;
            txtPhoneNumber.Text = Data.AppSettings.SelectedPerson.PhoneNumber;
            txtEmail.Text = Data.AppSettings.SelectedPerson.Email;
            txtNotes.Text = Data.AppSettings.SelectedPerson.Notes;
            txtAddress.Text = Data.AppSettings.SelectedPerson.Address;

            try
            {
                // An empty photo name means no stored picture, so imgPerson keeps whatever it
                // showed before.
                if (Data.AppSettings.SelectedPerson.PhotoFileName != string.Empty)
                {
                    IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();

                    // A name whose file does not exist is skipped without a message, leaving the
                    // image unchanged.
                    if (isoFile.FileExists(Data.AppSettings.SelectedPerson.PhotoFileName))
                    {
                        using (IsolatedStorageFileStream isfs = isoFile.OpenFile(Data.AppSettings.SelectedPerson.PhotoFileName, FileMode.OpenOrCreate))
                        {
                            StreamReader sr = new StreamReader(isfs);

                            BitmapImage bi = new BitmapImage();
                            // The reader wraps isfs, so BaseStream is the same file stream; it is
                            // handed to the bitmap before both are closed.
                            bi.SetSource(sr.BaseStream);
                            imgPerson.Source = bi;

                            sr.Close(); // close the reader
                            isfs.Close(); // close the file
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                System.Windows.MessageBox.Show("Sorry ware are unable to load that photo from the media library.", "Information", System.Windows.MessageBoxButton.OK);
            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Only the reference is cleared; stars and text that a star tap already copied onto
            // the Person stay on that object.
            Data.AppSettings.SelectedPerson = null; // if we are going back clear selected person out
            Data.Save();

            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));

        }

        /// <summary>
        /// Runs when the photo chooser returns, and a cancelled choice changes nothing. The picture
        /// is only shown here; btnSave_Click writes it to storage.
        /// </summary>
        private void pct_Completed(object sender, PhotoResult e)
        {
            try
            {
                if (e.TaskResult == TaskResult.OK)
                {
                    // A GUID name is made once per person. A person who already has a name keeps
                    // it, so the next save overwrites the same file.
                    if (Data.AppSettings.SelectedPerson.PhotoFileName == string.Empty)
                    {
                        Data.AppSettings.SelectedPerson.PhotoFileName = Guid.NewGuid().ToString();
                    }

                    // A null name is left null by the step above, so such a person gets no preview
                    // here.
                    if (Data.AppSettings.SelectedPerson.PhotoFileName != null)
                    {
                        BitmapImage bi = new BitmapImage();
                        bi.SetSource(e.ChosenPhoto); // get the photo
                        imgPerson.Source = bi;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                System.Windows.MessageBox.Show("Sorry ware are unable to load that photo from the media library.", "Information", System.Windows.MessageBoxButton.OK);
            }

        }

        /// <summary>
        /// Copies the six text fields onto the person. Stars and the photo name are not read from
        /// the controls, because the star and photo handlers set them directly.
        /// </summary>
        private void UpdateValues()
        {
            if (Data.AppSettings.SelectedPerson != null)
            {
                Data.AppSettings.SelectedPerson.FirstName = txtFirstName.Text;
                Data.AppSettings.SelectedPerson.LastName = txtLastName.Text;
                Data.AppSettings.SelectedPerson.PhoneNumber = txtPhoneNumber.Text;
                Data.AppSettings.SelectedPerson.Notes = txtNotes.Text;
                Data.AppSettings.SelectedPerson.Email = txtEmail.Text;
                Data.AppSettings.SelectedPerson.Address = txtAddress.Text;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With no selected person nothing is written, but the page still returns to the main
            // page.
            if (Data.AppSettings.SelectedPerson != null)
            {
                UpdateValues();

                // save the photo if it exists
                if (Data.AppSettings.SelectedPerson.PhotoFileName != string.Empty && imgPerson.Source != null)
                {
                    // The file is named by PhotoFileName, so a person's photo is rewritten in
                    // place on each save.
                    IsolatedStorageFile isoFile =
                                            IsolatedStorageFile.GetUserStoreForApplication();

                    // open from media library and save as a file to be stored
                    IsolatedStorageFileStream isoFileStream = isoFile.OpenFile(Data.AppSettings.SelectedPerson.PhotoFileName, FileMode.Create);

                    // imgPerson holds a bitmap once a photo is picked or loaded; a name whose photo
                    // was never loaded, such as one picked and then cancelled, writes no file.
                    WriteableBitmap wb = new WriteableBitmap(imgPerson.Source as BitmapSource);

                    // Written at quality 100 and full size. Create empties an existing file first,
                    // so a smaller new JPEG leaves none of the old file's bytes after its end.
                    wb.SaveJpeg(isoFileStream, wb.PixelWidth, wb.PixelHeight, 0, 100);

                    // Closing flushes the JPEG to storage before Data.Save runs below.
                    isoFileStream.Close();
                }

                // Contains decides whether the person is new or existing. A new person is added
                // and the selection is cleared; an existing one stays selected, since it is
                // already in the list.
                if (!Data.People.Contains(Data.AppSettings.SelectedPerson))
                {
                    Data.People.Add(Data.AppSettings.SelectedPerson);
                    Data.AppSettings.SelectedPerson = null; // if we are going back clear selected person out
                }
                
                Data.Save();

                imgPerson.Source = null; // clear the image for the next contact
            }

            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        private void btnSelectPhoto_Click(object sender, RoutedEventArgs e)
        {
            // A new chooser is made for each tap with its Completed handler attached, and the
            // result arrives later in pct_Completed.
            PhotoChooserTask pct = new PhotoChooserTask();
            pct.Completed += new EventHandler<PhotoResult>(pct_Completed);
            pct.Show();
        }

        private void bnCall_Click(object sender, RoutedEventArgs e)
        {
            // Uses the stored number, not txtPhoneNumber, so a number typed but not yet copied by
            // UpdateValues is not dialled.
            PhoneCallTask pct = new PhoneCallTask();
            pct.DisplayName = Data.AppSettings.SelectedPerson.ToString();
            pct.PhoneNumber = Data.AppSettings.SelectedPerson.PhoneNumber;
            pct.Show();
        }

        private void btnSMS_Click(object sender, RoutedEventArgs e)
        {
            // The message is four labelled lines built from the stored person, so unsaved text box
            // edits are left out; btnEmail_Click builds the same lines.
            SmsComposeTask sct = new SmsComposeTask();
            sct.Body += "Name: " + Data.AppSettings.SelectedPerson.ToString() + Environment.NewLine;
            sct.Body += "Phone #: " + Data.AppSettings.SelectedPerson.PhoneNumber + Environment.NewLine;
            sct.Body += "Email: " + Data.AppSettings.SelectedPerson.Email + Environment.NewLine; ;
            sct.Body += "Notes: " + Data.AppSettings.SelectedPerson.Notes + Environment.NewLine;
            sct.Show();
        }

        private void btnEmail_Click(object sender, RoutedEventArgs e)
        {
            EmailComposeTask ect = new EmailComposeTask();
            // Sends the same four lines as the SMS under the fixed subject "Contact".
            ect.Subject = "Contact";
            ect.Body = "Name: " + Data.AppSettings.SelectedPerson.ToString() + Environment.NewLine;
            ect.Body += "Phone #: " + Data.AppSettings.SelectedPerson.PhoneNumber + Environment.NewLine;
            ect.Body += "Email: " + Data.AppSettings.SelectedPerson.Email + Environment.NewLine; ;
            ect.Body += "Notes: " + Data.AppSettings.SelectedPerson.Notes + Environment.NewLine;
            ect.Show();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on the page's own Loaded event, separate from LayoutRoot_Loaded, which fills
            // the data.
            Animation.Begin();
        }

        private void btnMapIt_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BingMapsTask bmt = new BingMapsTask();
                // Unlike call, SMS and email, the map search takes the address box text as it
                // stands, whether or not it has been saved.
                bmt.SearchTerm = txtAddress.Text;
                bmt.Show();
            }
            catch (Exception ex)
            {

            }
        }


    }
}
