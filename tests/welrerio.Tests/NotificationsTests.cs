/*
 * Covers push messages and the messages page. SignIn restarts the app signed in, waits for the
 * message load, and returns the home badge count. Each test uses that count as a baseline, because
 * messages from earlier runs remain. The first test delivers a push through the messaging service,
 * expects a posted Android notification and a stored message, reads the message, and then checks
 * both badges and the row's unread dot, including after a restart. The second test opens an unread
 * server message from the sidebar and expects the backend to report it read on the next sign-in.
 * The third test checks when the notification permission is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Firebase.Messaging;
using welrerio.Droid;
using welrerio.model;
using welrerio.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static welrerio.Tests.AppDriver;

namespace welrerio.Tests
{
    /// <summary>The notifications page, its unread counts, reading a message, and push messages arriving.</summary>
    public class NotificationsTests
    {
        [Fact]
        public void APushIsNotifiedStoredListedAndStaysReadOnceOpened()
        {
            var unread = SignIn();
            // A fresh Guid makes the title unique, so rows left by earlier runs cannot match.
            var title = "Recept klaar " + Guid.NewGuid().ToString("N");
            FirebaseMessagingService.Deliver(new RemoteMessage(title, "Uw medicijnen liggen klaar."));
            Assert.Contains(Headless.NotificationManager.Posted, n => n.Notification.Title == title && n.Notification.Text == "Uw medicijnen liggen klaar.");
            // The message reaches App.MessageList asynchronously after delivery, so the test waits
            // for it instead of asserting.
            WaitFor(() => App.MessageList.Any(m => m.Title == title));

            Tap("Notifications");
            Assert.IsType<Messages>(CurrentPage);
            // Assert.Single with a value requires exactly one matching text on the page.
            Assert.Single(Texts(), title);
            // The new push is unread, so the sidebar shows one more than the baseline.
            Assert.Equal(unread + 1, SideBarBadge());
            OpenMessage(title);
            Assert.Equal(new[] { title, "Uw medicijnen liggen klaar." }, new[] { Find<Label>("TitleLabel").Text, Find<Label>("ContentLabel").Text });
            Assert.Equal(unread, SideBarBadge());
            // Presses back on the UI thread, then Idle lets the list refresh before the dot is
            // read.
            HeadlessHost.Invoke(() => Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed());
            Idle();
            Assert.False(UnreadDot(title));

            // A push read on the device stays read across a restart, so the count equals the
            // baseline.
            Assert.Equal(unread, SignIn());
            Tap("Notifications");
            Assert.False(UnreadDot(title));

            // A later push does not change where the earlier notification leads.
            var earlier = new RemoteMessage("Afspraak " + title, "Morgen om 10:00.");
            FirebaseMessagingService.Deliver(earlier);
            FirebaseMessagingService.Deliver(new RemoteMessage("Herinnering " + title, "Vergeet uw medicijnen niet."));
            // The first notification's intent still carries its own MessageId under "Action" after
            // a second push has been posted.
            Assert.Equal(earlier.MessageId, Headless.NotificationManager.Posted.Single(n => n.Notification.Title == "Afspraak " + title).Notification.ContentIntent.Intent.GetStringExtra("Action"));
        }

        [Fact]
        public void AServerMessageOpenedFromTheSidebarIsMarkedReadOnTheBackend()
        {
            var unread = SignIn();
            // Child 2 of the sidebar's Items layout is expected to open Messages.
            Tap(HeadlessHost.Invoke(() => Find<Controls.SideBar>("SideBar").FindByName<StackLayout>("Items").Children[2]));
            Assert.IsType<Messages>(CurrentPage);
            Assert.False(Find<Label>("EmptyText").IsVisible);
            // Picks an unread message that came from the server and not from a push, so its read
            // state can be checked on the backend.
            var message = App.MessageList.First(m => !m.isPushAsyncNotification && !m.IsRead);
            OpenMessage(message.Title);
            Assert.Equal(message.Content, Find<Label>("ContentLabel").Text);

            // After the restart the backend's unread count is one lower, and the reloaded message
            // is marked read.
            Assert.Equal(unread - 1, SignIn());
            Assert.True(App.MessageList.Single(m => m.Title == message.Title).IsRead);
        }

        [Fact]
        public void TheNotificationPermissionIsAskedOnlyFromAndroid13WhenNotGranted()
        {
            // When the permission is already granted, no request is made.
            StartSignedIn(() => Headless.Grant(Android.Manifest.Permission.PostNotifications));
            Assert.Empty(Headless.PermissionRequests);
            // On SDK level S no request is made either, but the notification channel is still
            // created.
            StartSignedIn(() => Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.S);
            Assert.Empty(Headless.PermissionRequests);
            Assert.Contains(Headless.NotificationManager.Channels, c => c.Id == MyFirebaseMessagingService.CHANNEL_ID);
        }

        /// <summary>Starts the app signed in, as a fresh process does, once the messages are loaded; the home badge's count.</summary>
        static int SignIn()
        {
            // Clearing LoadingCompleted before the start makes the wait below track this start's
            // load and not a flag left over from before.
            StartSignedIn(() => App.LoadingCompleted = false);
            WaitFor(() => App.LoadingCompleted);
            // The home badge is hidden when nothing is unread, so a hidden badge counts as zero.
            return Find<Frame>("NotificationIcon").IsVisible ? int.Parse(Find<Label>("NumberOfNotifications").Text) : 0;
        }

        static int SideBarBadge() => HeadlessHost.Invoke(() =>
        {
            var sideBar = Find<Controls.SideBar>("SideBar");
            return sideBar.FindByName<Frame>("NotificationBadge").IsVisible ? int.Parse(sideBar.FindByName<Label>("NotificationCountLabel").Text) : 0;
        });

        /// <summary>
        /// Gives the message's index in the list's source, or -1 when it is absent.
        /// </summary>
        static int Row(string title) => HeadlessHost.Invoke(() => ((List<Message>)Find<ListView>("MessagesList").ItemsSource).FindIndex(m => m.Title == title));

        static void OpenMessage(string title)
        {
            TapRow(Find<ListView>("MessagesList"), Row(title));
            WaitFor(() => CurrentPage is MessageDetail);
        }

        /// <summary>Whether the row of this message shows its unread dot.</summary>
        static bool UnreadDot(string title) => HeadlessHost.Invoke(() =>
            ((ViewCell)Find<ListView>("MessagesList").TemplatedItems[Row(title)]).View.LogicalChildren.OfType<Frame>().Single().IsVisible);
    }
}
