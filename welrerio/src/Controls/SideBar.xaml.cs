using System;
using System.Linq;
using welrerio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Controls
{
    /// <summary>
    /// The menu beside every page: home (1), repeat prescription (2), notifications (3), chat (4), settings (5).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideBar : ContentView
    {
        int notificationCount;

        public SideBar()
        {
            InitializeComponent();
            updateSelected(1);
            UpdateNotificationCount();
        }

        /// <summary>
        /// Unread messages shown on the notifications item.
        /// </summary>
        public int NotificationCount
        {
            get => notificationCount;
            set
            {
                notificationCount = value;
                NotificationCountLabel.Text = value.ToString();
                NotificationBadge.IsVisible = value > 0;
            }
        }

        public void UpdateNotificationCount()
        {
            NotificationCount = App.MessageList.Count(message => !message.IsRead);
        }

        /// <summary>
        /// Marks the item with this number (1 to 5) as the current one.
        /// </summary>
        public void updateSelected(int item)
        {
            for (var i = 0; i < Items.Children.Count; i++)
                Items.Children[i].BackgroundColor = i == item - 1 ? (Color)Application.Current.Resources["ThemeBackgroundColor"] : Color.Transparent;
        }

        void HomeTapped(object sender, EventArgs e) => Open(new HomePage());

        void RepeatPrescriptionTapped(object sender, EventArgs e)
        {
            Preferences.Remove("IsChatClicked");
            var main = Application.Current.MainPage;
            var page = new RepeatPrescription();
            // With saved details the page has already moved on to the pharmacy selection.
            if (Application.Current.MainPage == main) Open(page);
        }

        void NotificationsTapped(object sender, EventArgs e) => Open(new Messages());

        void ChatTapped(object sender, EventArgs e) => Open(new Chat());

        void SettingsTapped(object sender, EventArgs e) => Open(new SettingsPage());

        static void Open(Page page)
        {
            Application.Current.MainPage = new NavigationPage(page);
        }
    }
}
