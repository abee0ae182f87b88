/*
 * These tests drive the app end to end through Phone, giving it tap, type, select and menu lines
 * and checking the screens it prints. Each Run launches a new process on the same test folder, so
 * a second Run sees only what the first one saved. Screen keeps the last page printed. Items keeps
 * each list row up to its first comma. In those rows '*' is a filled star and '.' an empty one.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace MyBlackBook.Tests
{
    public class ContactTests
    {
        [Fact]
        public void StartListsTheSavedContactsInTheSavedOrderWithTheAd()
        {
            using Phone phone = new Phone();
            // Run with no input lines just starts and closes the app, so this is the main page as
            // first shown on an empty store.
            string first = Phone.Screen(phone.Run());
            Assert.Contains("MY BLACK BOOK\n[ad]\n(empty list)\nbtnAdd (add)\nmenu: Settings | About", first);

            // Zoe is added before Amy, yet Amy comes first, so the default order is by first name
            // and not by when a contact was added.
            phone.Run(Phone.Add("Zoe", "Adams", "555").Concat(Phone.Add("Amy", "Brown", "777")).ToArray());
            string next = phone.Run();
            // Items drops the phone number after the comma, and a contact saved without a star tap
            // shows one filled star.
            Assert.Equal(new[] { "1. * . . . . Amy Brown", "2. * . . . . Zoe Adams" }, Phone.Items(next));
            Assert.Contains("MY BLACK BOOK\n[ad]\n1. ", next);
            // The last page printed must be the finished list, with no loading marker left on it.
            Assert.DoesNotContain("[loading]", Phone.Screen(next));
        }

        [Fact]
        public void AddedContactIsListedAndKept()
        {
            using Phone phone = new Phone();
            // A type line takes the rest of the line as its value, so "555 1234" and "1 Main St"
            // are kept whole, spaces included.
            string added = phone.Run("tap btnAdd", "type txtFirstName Ann", "type txtLastName Lee", "type txtPhoneNumber 555 1234",
                "type txtEmail ann@example.org", "type txtNotes met at work", "type txtAddress 1 Main St", "tap btnSave");
            Assert.Contains("1. * . . . . Ann Lee, 555 1234", Phone.Screen(added));

            // The email, notes and address fields are not shown in the list, so they are checked
            // on the edit page of the saved contact.
            string edit = Phone.Screen(phone.Run("select 1", "tap btnEdit"));
            Assert.Contains("== NewPersonPage\nMy Black Book - Ann Lee", edit);
            Assert.Contains("txtEmail [ann@example.org]", edit);
            Assert.Contains("txtNotes [met at work]", edit);
            Assert.Contains("txtAddress [1 Main St]", edit);
        }

        [Fact]
        public void EditChangesTheContactWithoutADuplicate()
        {
            using Phone phone = new Phone();
            // Saving from btnEdit must update the same record, so only row 1 exists afterwards.
            string edited = Phone.Screen(phone.Run(Phone.Add("Ann", "Lee", "555").Concat(new[] { "select 1", "tap btnEdit", "type txtPhoneNumber 999", "tap btnSave" }).ToArray()));
            Assert.Contains("1. * . . . . Ann Lee, 999", edited);
            Assert.DoesNotContain("2. ", edited);
            // A fresh launch still shows 999, so the edit reached the store and not just the
            // screen.
            Assert.Contains("1. * . . . . Ann Lee, 999", Phone.Screen(phone.Run()));

            // a photo picked and then cancelled leaves a name with no file, which Save must pass over
            phone.Run("select 1", "tap btnEdit", "tap btnSelectPhoto", phone.Picture(8, 6), "tap btnCancel");
            Assert.Contains("1. * . . . . Ann Lee, 777", Phone.Screen(phone.Run("select 1", "tap btnEdit", "type txtPhoneNumber 777", "tap btnSave")));
        }

        [Fact]
        public void DeleteAsksAndRemovesTheContactAndItsPhoto()
        {
            using Phone phone = new Phone();
            // Picture writes a PNG into the test folder and returns its path, which is given as
            // the chooser's answer line.
            phone.Run("tap btnAdd", "type txtFirstName Ann", "tap btnSelectPhoto", phone.Picture(16, 16), "tap btnSave");
            // Photos skips the settings file, so exactly one file here is the saved photo.
            Assert.Single(phone.Photos());

            // Answering "no" to the confirmation must leave both the contact and its photo in
            // place.
            string kept = phone.Run("select 1", "tap btnDelete", "no");
            Assert.Contains("[Confirmation] Are you sure you want to delete Ann ? (yes/no)", kept);
            Assert.Contains("1. > [photo 16x16]", Phone.Screen(kept));

            string deleted = Phone.Screen(phone.Run("select 1", "tap btnDelete", "yes"));
            Assert.Contains("(empty list)\nbtnAdd (add)\nmenu", deleted);
            Assert.Empty(phone.Photos());
            Assert.Contains("(empty list)", Phone.Screen(phone.Run()));
        }

        [Fact]
        public void StarTapRatesTheContactAndKeepsWhatWasTyped()
        {
            using Phone phone = new Phone();
            // Tapping the third star fills stars one to three and redraws the page without losing
            // the first name typed.
            string rated = Phone.Screen(phone.Run("tap btnAdd", "type txtFirstName Ann", "tap ThreeStars"));
            Assert.Contains("OneStars * TwoStars * ThreeStars * FourStars . FiveStars .", rated);
            Assert.Contains("txtFirstName [Ann]", rated);

            phone.Run("tap btnAdd", "type txtFirstName Ann", "tap ThreeStars", "tap btnSave");
            Assert.Contains("1. * * * . . Ann", Phone.Screen(phone.Run()));
        }

        [Fact]
        public void PhotoIsSavedAsJpegAndListed()
        {
            using Phone phone = new Phone();
            // Before Save the photo appears only on the page, and the store holds no file yet.
            string chosen = Phone.Screen(phone.Run("tap btnAdd", "type txtFirstName Ann", "tap btnSelectPhoto", phone.Picture(64, 48)));
            Assert.Contains("[photo 64x48] OneStars *", chosen);
            Assert.Empty(phone.Photos());

            // An empty answer line cancels the chooser. The title is then "My Black Book - " plus
            // an empty first name, a space and an empty last name.
            string cancelled = Phone.Screen(phone.Run("tap btnAdd", "tap btnSelectPhoto", ""));
            Assert.Contains("== NewPersonPage\nMy Black Book -  \nOneStars *", cancelled);

            phone.Run("tap btnAdd", "type txtFirstName Ann", "tap btnSelectPhoto", phone.Picture(64, 48), "tap btnSave");
            byte[] jpeg = File.ReadAllBytes(phone.Photos().Single());
            // A JPEG begins with the bytes FF D8, so the chosen PNG was re-encoded when the
            // contact was saved.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
            Assert.Contains("1. [photo 64x48] * . . . . Ann", Phone.Screen(phone.Run()));
        }

        [Fact]
        public void SmallerPhotoReplacesTheWholeFile()
        {
            using Phone phone = new Phone();
            phone.Run("tap btnAdd", "type txtFirstName Ann", "tap btnSelectPhoto", phone.Picture(64, 48), "tap btnSave");
            long large = new FileInfo(phone.Photos().Single()).Length;
            phone.Run("select 1", "tap btnEdit", "tap btnSelectPhoto", phone.Picture(8, 6), "tap btnSave");

            byte[] jpeg = File.ReadAllBytes(phone.Photos().Single());
            // The 8x6 photo must give a smaller file than the 64x48 one.
            Assert.True(jpeg.Length < large);
            // The first FF D9 end marker must be the file's last two bytes, so no bytes of the
            // larger earlier photo remain after it.
            int end = Enumerable.Range(0, jpeg.Length - 1).First(i => jpeg[i] == 0xFF && jpeg[i + 1] == 0xD9);
            Assert.Equal(jpeg.Length - 2, end);
        }

        [Fact]
        public void CallEmailSmsAndMapShowWhatThePhoneOpens()
        {
            using Phone phone = new Phone();
            // "tap 1 btnCall" taps a button on list row 1, and each launcher prints its task name
            // in brackets followed by its fields.
            string list = phone.Run(Phone.Add("Ann", "Lee", "555").Concat(new[] { "tap 1 btnCall", "tap 1 btnEmail", "tap 1 btnSMS" }).ToArray());
            Assert.Contains("[PhoneCallTask]\n  PhoneNumber: 555\n  DisplayName: Ann Lee\n", list);
            // The email body lists the name, phone, email and notes, leaving a label blank when
            // its field is empty.
            Assert.Contains("[EmailComposeTask]\n  Subject: Contact\n  Body: Name: Ann Lee\nPhone #: 555\nEmail: \nNotes: \n", list);
            Assert.Contains("[SmsComposeTask]\n  Body: Name: Ann Lee\nPhone #: 555\n", list);

            // The same launchers are tried from the edit page, and btnMapIt searches for the
            // address typed just before it.
            string page = phone.Run("select 1", "tap btnEdit", "tap bnCall", "tap btnEmail", "tap btnSMS", "type txtAddress 1 Main St", "tap btnMapIt");
            Assert.Contains("[PhoneCallTask]\n  PhoneNumber: 555\n  DisplayName: Ann Lee\n", page);
            Assert.Contains("[EmailComposeTask]\n  Subject: Contact\n", page);
            Assert.Contains("[SmsComposeTask]\n  Body: Name: Ann Lee\n", page);
            Assert.Contains("[BingMapsTask]\n  SearchTerm: 1 Main St\n", page);

            string noPhone = Phone.Screen(phone.Run(Phone.Add("Bob", "Ray", "")));
            // A contact with an empty phone number gets no call button on its row, only email and
            // SMS.
            Assert.Contains("2. * . . . . Bob Ray,  btnEmail (email) btnSMS (sms)", noPhone);
        }

        [Fact]
        public void CancelReturnsWithoutAddingTheContact()
        {
            using Phone phone = new Phone();
            // Cancel returns to the main page without saving, and a fresh launch confirms the list
            // is still empty.
            string cancelled = Phone.Screen(phone.Run("tap btnAdd", "type txtFirstName Ann", "tap btnCancel"));
            Assert.Contains("== MainPage\nMY BLACK BOOK\n[ad]\n(empty list)", cancelled);
            Assert.Contains("(empty list)", Phone.Screen(phone.Run()));
        }
    }
}
