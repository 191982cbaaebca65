/*
 * Checks the home page: the pharmacy image, the notification badge, the tiles, the bottom bar and
 * the side bar. One unread message is saved to the local database before the app starts, so the
 * badge has something to count. That message is deleted at the end so later tests are not
 * affected.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using welrerio.Data;
using welrerio.model;
using welrerio.Resources;
using welrerio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static welrerio.Tests.AppDriver;
using static welrerio.Tests.SettingsDriver;

namespace welrerio.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task HomeShowsThePharmacyImageAndUnreadBadgeAndItsTilesAndBottomBarOpenTheirPages()
        {
            // Saved before the app starts, so the message is loaded into App.MessageList.
            var unread = new Message { Title = "Griepprik gehaald?", isPushAsyncNotification = true };
            await (await MessageDatabase.Instance).SaveItemAsync(unread);
            StartSignedIn(SavePatientDetails);
            WaitFor(() => App.MessageList.Any(m => m.Id == unread.Id) && Find<Frame>("NotificationIcon").IsVisible);
            // The badge shows the number of unread messages in App.MessageList.
            Assert.Equal(App.MessageList.Count(m => !m.IsRead).ToString(), Find<Label>("NumberOfNotifications").Text);
            Assert.Equal(App.AppData.Setting.IconUrl, ((UriImageSource)Find<CachedImage>("PharmacyImage").Source).Uri.ToString());
            foreach (var (text, page) in new[] { (AppLanguage.VCMenuMenuRepeatPrescription, typeof(SelectPharmacy)), (AppLanguage.VCMenuMenuNotifications, typeof(Messages)),
                (AppLanguage.VCMenuMenuChat, typeof(Chat)), (AppLanguage.VCMenuMenuSettings, typeof(SettingsPage)), (AppLanguage.contact_info, typeof(HomePageTabbed)) })
            {
                Tap(text);
                // Pages that sit inside a TabbedPage are matched through that TabbedPage.
                Assert.IsType(page, CurrentPage is ContentPage { Parent: TabbedPage tabs } ? tabs : CurrentPage);
                // Contact info stays on the tabbed page; every other page goes back home through
                // the home tile.
                if (page != typeof(HomePageTabbed)) Tap(AppLanguage.home);
            }
            await (await MessageDatabase.Instance).DeleteItemAsync(unread);
        }

        [Fact]
        public void TheSideBarOpensItsPageAndMarksItsItem()
        {
            // With saved patient details the repeat prescription item goes straight on to the medicines.
            StartSignedIn(SavePatientDetails);
            // On start, item 1 (home) is the marked side-bar item.
            Assert.Equal(1, MarkedSideBarItem());
            var pages = new[] { typeof(HomePage), typeof(SelectPharmacy), typeof(Messages), typeof(Chat), typeof(SettingsPage) };
            // Side-bar item n opens pages[n - 1] and becomes the marked item.
            for (var item = 1; item <= 5; item++)
            {
                TapSideBarItem(item);
                WaitFor(() => CurrentPage.GetType() == pages[item - 1]);
                Assert.Equal(item, MarkedSideBarItem());
            }
        }
    }
}
