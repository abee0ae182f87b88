/*
 * These tests check the settings page through the Phone driver: sort order, password protection,
 * the marketplace buttons and the About page. A choice only takes effect once btnSave is tapped.
 * The next launch on the same folder then reads it, so each check after a save runs the app again.
 * Rated builds the input lines that add one contact with a chosen star button tapped.
 */
using System.Linq;
using Xunit;

namespace MyBlackBook.Tests
{
    public class SettingsTests
    {
        private static string[] Rated(string first, string last, string star)
        {
            // No phone number is typed, so the rows Items returns hold only the number, the stars
            // and the name.
            return new[] { "tap btnAdd", "type txtFirstName " + first, "type txtLastName " + last, "tap " + star, "tap btnSave" };
        }

        [Fact]
        public void SortOrderIsFollowedAndKept()
        {
            using Phone phone = new Phone();
            phone.Run(Rated("Bob", "Young", "OneStars").Concat(Rated("Cid", "Adams", "ThreeStars")).Concat(Rated("Amy", "Moss", "TwoStars")).ToArray());
            // By default the list is sorted by first name, Amy, Bob, Cid, whatever order the
            // contacts were added in.
            Assert.Equal(new[] { "1. * * . . . Amy Moss", "2. * . . . . Bob Young", "3. * * * . . Cid Adams" }, Phone.Items(phone.Run()));

            // This run has no Save, so it only shows that ticking chkLastName clears chkFirstName.
            string settings = Phone.Screen(phone.Run("menu Settings", "tap chkLastName"));
            Assert.Contains("chkFirstName [ ] Sort by first name\nchkLastName [x] Sort by last name\nchkStarsHighLow [ ]", settings);
            phone.Run("menu Settings", "tap chkLastName", "tap btnSave");
            // Sorting by last name also shows the last name first, for example "Adams Cid".
            Assert.Equal(new[] { "1. * * * . . Adams Cid", "2. * * . . . Moss Amy", "3. * . . . . Young Bob" }, Phone.Items(phone.Run()));

            phone.Run("menu Settings", "tap chkStarsHighLow", "tap btnSave");
            // Sorting by stars from high to low puts three, two, then one star, and the names go
            // back to first-name-first order.
            Assert.Equal(new[] { "1. * * * . . Cid Adams", "2. * * . . . Amy Moss", "3. * . . . . Bob Young" }, Phone.Items(phone.Run()));
            string lowHigh = phone.Run("menu Settings", "tap chkStarsLowHigh", "tap btnSave");
            Assert.Equal(new[] { "1. * . . . . Bob Young", "2. * * . . . Amy Moss", "3. * * * . . Cid Adams" }, Phone.Items(lowHigh));
        }

        [Fact]
        public void PasswordProtectsTheNextStart()
        {
            using Phone phone = new Phone();
            phone.Run(Phone.Add("Ann", "Lee", "555"));
            // If the two passwords differ, a message is shown and the app stays on the settings
            // page.
            string mismatch = phone.Run("menu Settings", "tap chkPassword", "type txtPassword secret", "type txtVerifyPassword other", "tap btnSave");
            Assert.Contains("[Information] Passwords do not match please try again.", mismatch);
            Assert.StartsWith("== SettingsPage", Phone.Screen(mismatch));

            phone.Run("menu Settings", "tap chkPassword", "type txtPassword secret", "type txtVerifyPassword secret", "tap btnSave");
            // Once a matching password is saved, the next launch opens VerifyPage before the list.
            Assert.StartsWith("== VerifyPage", Phone.Screen(phone.Run()));
            string wrong = phone.Run("type txtPassword guess", "tap btnGo");
            Assert.Contains("[Information] Invalid password", wrong);
            Assert.StartsWith("== VerifyPage", Phone.Screen(wrong));

            string settings = Phone.Screen(phone.Run("type txtPassword secret", "tap btnGo", "menu Settings"));
            // The saved password comes back masked: six asterisks for "secret".
            Assert.Contains("chkPassword [x] Password protect\nPassword\ntxtPassword [******]\nVerify password\ntxtVerifyPassword [******]", settings);

            // Unticking chkPassword and saving removes the prompt, so the next launch goes
            // straight to the list.
            phone.Run("type txtPassword secret", "tap btnGo", "menu Settings", "tap chkPassword", "tap btnSave");
            Assert.Contains("1. * . . . . Ann Lee, 555", Phone.Screen(phone.Run()));
        }

        [Fact]
        public void UpgradeAndReviewOpenTheMarketplace()
        {
            using Phone phone = new Phone();
            string output = phone.Run("menu Settings", "tap btnUpgrade", "tap btnReviewApp");
            Assert.Contains("btnUpgrade (Upgrade)", output);
            Assert.Contains("[MarketplaceDetailTask]\n  ContentType: Applications\n  ContentIdentifier: 00000000-0000-0000-0000-000000000000\n", output);
            Assert.Contains("[MarketplaceReviewTask]\n", output);
        }

        [Fact]
        public void AboutShowsTheAssemblyVersion()
        {
            using Phone phone = new Phone();
            string output = phone.Run("menu About", "back");
            // "back" leaves the About page and returns to the main page, which is the last page
            // printed.
            Assert.Contains("== About\nMY BLACK BOOK\nabout\nMy Black Book version is  1.0.0.0\n", output);
            Assert.StartsWith("== MainPage", Phone.Screen(output));
        }
    }
}
