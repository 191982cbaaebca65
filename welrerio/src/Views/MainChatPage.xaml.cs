/*
 * Builds the whole chat screen in code, gives it a view model over a chat service, and reacts to
 * taps and file actions. The constructor builds the layout, adjusts column widths for the device,
 * then sets the binding context. OnAppearing reloads the chat history each time the page shows.
 * Picking a file stores it in pickedFile and swaps the text entry row for the upload row.
 * Uploading sends that file through the view model and then resets the row through the cancel
 * handler.
 */
using TelveDor.Chat;
using TelveDor.Chat.Model;
using welrerio.Controls;
using welrerio.Resources;
using welrerio.APIServices.Models;
using welrerio.APIServices.WebServices;
using welrerio.Theme;
using welrerio.ViewModels;
using Rg.Plugins.Popup.Pages;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using View = Xamarin.Forms.View;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainChatPage : ContentPage
    {
        private MainChatPage MainChat;
        private ColumnDefinition SidebarColumn;
        private ColumnDefinition MainColumn;
        private SideBar SideBar;
        private StackLayout MainStackLayout;
        private NavigationBar NavBar;
        private ListView MessageList;
        private StackLayout EntryStack;
        private StackLayout AlternateEntryStack;
        private StackLayout UploadStack;
        private StackLayout FileDetails;
        private Label FileName;
        private Label FileSize;
        private Label UploadButton;
        private ActivityIndicator FileUploading;
        private MainChatPageViewModel viewModel;
        /// <summary>
        /// Set by AttachButtonClicked, read by Upload_Button_Clicked and cleared by
        /// Cancel_Button_Clicked. The upload row is only shown after a successful pick.
        /// </summary>
        private FileResult pickedFile;

        public MainChatPage()
        {
            // This must come before HideElements, because it assigns NavBar, SideBar and the
            // column definitions that HideElements changes.
            InitializeComponent();
            HideElements();

            BindingContext = viewModel = new MainChatPageViewModel(new ChatService());
            // The scroll is marshalled to the main thread. On an empty list LastOrDefault yields
            // null as the scroll target.
            viewModel.ScrollToEnd = () => Device.BeginInvokeOnMainThread(() => MessageList.ScrollTo(viewModel.MessagesList.LastOrDefault(), ScrollToPosition.End, false));
        }

        private void HideElements()
        {
            NavBar.HideBackButton = false;
            NavBar.HideNotificationButton = false;
            NavBar.HideSignOutButton = true;
            SideBar.updateSelected(4);

            if (Device.Idiom != TargetIdiom.Tablet)
            {
                // On phones the sidebar keeps 1.5 star against 120, so it gets 1.5/121.5, about
                // 1.2% of the width. The chat area takes nearly all of it.
                MainColumn.Width = new GridLength(120, GridUnitType.Star);
                MainStackLayout.Margin = new Thickness(-7, 0, 0, 0);
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                // iOS tablets get a 23/77 split. Other tablets keep the 15/85 split set in
                // InitializeComponent.
                MainColumn.Width = new GridLength(77, GridUnitType.Star);
                SidebarColumn.Width = new GridLength(23, GridUnitType.Star);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Read receipts go out only while the page is open; the reload marks what came in meanwhile.
            App.IsChatPageOpen = true;
            viewModel.GetChatHistory();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.IsChatPageOpen = false;
        }

        private async void DownloadChatHistoryTapped(object sender, EventArgs e)
        {
            // Guid.Parse throws if HubSessionId is not a valid GUID string.
            var file = App.chatLogic.GetChatHistoryAsPDF(Guid.Parse(App.HubSessionId));
            var path = Path.Combine(DependencyService.Get<IFileSystemHelper>().GetDownloadsFolderPath(), file.Name);
            // The bytes are fetched from the file's link and written under its name in the
            // downloads folder. WriteAllBytes replaces any existing file with that name.
            using (var client = new HttpClient())
                System.IO.File.WriteAllBytes(path, await client.GetByteArrayAsync(file.Link));
            await DisplayAlert(AppLanguage.download_chat_history, path, AppLanguage.okay);
        }

        private async void NotificationTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Messages(), false);
        }

        private void MessageList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The order decides the action: files first, then links, then coach messages. A coach
            // message with a FileLink opens the URL, and one without it opens email. Plain
            // messages do nothing.
            var message = (MessageModel)e.Item;
            if (message.IsFile)
                viewModel.OpenFileCommand.Execute(message);
            else if (message.IsLink)
                viewModel.OpenLinkCommand.Execute(message);
            else if (message.IsApotheekCoach && !string.IsNullOrWhiteSpace(message.FileLink))
                viewModel.OpenUrlCommand.Execute(message);
            else if (message.IsApotheekCoach)
                viewModel.EmailTapped.Execute(message);
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            // Clearing the selection lets the same row be tapped again and keeps it from staying
            // highlighted.
            MessageList.SelectedItem = null;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            viewModel.SendMsg();
        }

        private async void AttachButtonClicked(object sender, EventArgs e)
        {
            pickedFile = await FilePicker.PickAsync();
            if (pickedFile == null)
                return;

            FileName.Text = pickedFile.FileName;
            // For example, a 2560-byte file gives 2560 / 1024.0 = 2.5, shown as "2.5 KB".
            FileSize.Text = $"{new FileInfo(pickedFile.FullPath).Length / 1024.0:0.0} KB";
            EntryStack.IsVisible = false;
            UploadStack.IsVisible = true;
        }

        private void Cancel_Button_Clicked(object sender, EventArgs e)
        {
            pickedFile = null;
            UploadStack.IsVisible = false;
            EntryStack.IsVisible = true;
        }

        private async void Upload_Button_Clicked(object sender, EventArgs e)
        {
            UploadButton.IsVisible = false;
            // The spinner takes the upload icon's place while SendFile runs, so it cannot be
            // tapped twice.
            FileUploading.IsVisible = FileUploading.IsRunning = true;
            await viewModel.SendFile(pickedFile.FullPath);
            FileUploading.IsVisible = FileUploading.IsRunning = false;
            UploadButton.IsVisible = true;
            // Reusing the cancel handler clears pickedFile and brings back the text entry row.
            Cancel_Button_Clicked(sender, e);
        }

        /// <summary>
        /// Builds the whole page in code and assigns every field the view model uses. The star
        /// widths 1.5 and 8.5 split the page into 15% sidebar and 85% chat.
        /// </summary>
        private void InitializeComponent()
        {
            var invertedBoolConverter = new InvertedBoolConverter();
            Resources = new ResourceDictionary { { "InvertedBoolConverter", invertedBoolConverter } };

            MainChat = this;
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.White;

            var latoFont = (string)Application.Current.Resources["Lato"];

            SidebarColumn = new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) };
            MainColumn = new ColumnDefinition { Width = new GridLength(8.5, GridUnitType.Star) };

            var pageGrid = new Grid
            {
                ColumnSpacing = 0,
                BackgroundColor = Color.FromHex("#D9D9D9")
            };
            pageGrid.ColumnDefinitions.Add(SidebarColumn);
            pageGrid.ColumnDefinitions.Add(MainColumn);

            SideBar = new SideBar();
            var sideBarStack = new StackLayout();
            Grid.SetColumn(sideBarStack, 0);
            sideBarStack.Children.Add(SideBar);
            pageGrid.Children.Add(sideBarStack);

            MainStackLayout = new StackLayout();
            Grid.SetColumn(MainStackLayout, 1);

            NavBar = new NavigationBar();
            NavBar.SetBinding(NavigationBar.TitleProperty, new Binding(".", source: AppLanguage.Chat));
            MainStackLayout.Children.Add(NavBar);

            var headerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(20, 20, 20, 0)
            };

            var statusStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start
            };

            var statusIcon = CreateIconLabel(FontIcons.Status, LayoutOptions.Start);
            statusIcon.WidthRequest = 12;
            statusIcon.HeightRequest = 12;
            statusIcon.FontSize = 12;
            statusIcon.TextColor = Color.White;
            statusIcon.Triggers.Add(CreateTrigger("IsOnline", "True", Label.TextColorProperty, Color.Green));
            statusIcon.Triggers.Add(CreateTrigger("IsOnline", "False", Label.TextColorProperty, Color.Red));
            statusStack.Children.Add(statusIcon);

            var statusLabel = new Label
            {
                TextColor = Color.Black,
                HeightRequest = 20,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            statusLabel.Triggers.Add(CreateTrigger("IsOnline", "True", Label.TextProperty, "Online"));
            statusLabel.Triggers.Add(CreateTrigger("IsOnline", "False", Label.TextProperty, "Offline"));
            statusLabel.Triggers.Add(CreateTrigger("IsTyping", "True", Label.TextProperty, "Typing..."));
            statusStack.Children.Add(statusLabel);
            headerStack.Children.Add(statusStack);

            var downloadStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(20, 0, 0, 10),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            AddTapHandler(downloadStack, DownloadChatHistoryTapped);

            var downloadIcon = CreateIconLabel(FontIcons.Download, LayoutOptions.End);
            downloadIcon.WidthRequest = 20;
            downloadIcon.HeightRequest = 20;
            downloadIcon.TextColor = Color.Black;
            downloadStack.Children.Add(downloadIcon);

            var downloadLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                TextColor = Color.Black,
                FontFamily = latoFont,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            downloadLabel.SetBinding(Label.TextProperty, new Binding(".", source: AppLanguage.download_chat_history));
            downloadStack.Children.Add(downloadLabel);
            headerStack.Children.Add(downloadStack);
            MainStackLayout.Children.Add(headerStack);

            var leftMessageLabel = new Label
            {
                TextColor = Color.Black,
                IsVisible = true,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(20, 0, 0, 0),
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            leftMessageLabel.Triggers.Add(CreateTrigger("IsLeft", "True", Label.TextProperty, new Binding("LeftMsg")));
            MainStackLayout.Children.Add(leftMessageLabel);

            var chatStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Margin = new Thickness(15, 0, 15, 40)
            };

            var pharmacyStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#E7F4FD"),
                Padding = 15
            };

            var pharmacyIcon = CreateIconLabel(FontIcons.Profile, LayoutOptions.Start);
            pharmacyIcon.WidthRequest = 30;
            pharmacyIcon.HeightRequest = 20;
            pharmacyIcon.TextColor = Color.Black;
            pharmacyStack.Children.Add(pharmacyIcon);

            var pharmacyNameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                TextColor = Color.Black,
                FontFamily = latoFont
            };
            pharmacyNameLabel.SetBinding(Label.TextProperty, new Binding("PharmacyName"));

            var pharmacyFrame = new Frame
            {
                CornerRadius = 10,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = 7,
                HasShadow = false,
                Content = pharmacyNameLabel
            };
            pharmacyStack.Children.Add(pharmacyFrame);
            chatStack.Children.Add(pharmacyStack);

            var notificationStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            AddTapHandler(notificationStack, NotificationTapped);

            var notificationLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                TextColor = Color.Black,
                FontFamily = latoFont
            };
            notificationLabel.SetBinding(Label.TextProperty, new Binding(".", source: AppLanguage.Notification));
            notificationStack.Children.Add(notificationLabel);

            var notificationFrame = new Frame
            {
                CornerRadius = 7,
                BackgroundColor = Color.FromHex("#FFF89C"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(25, 5, 25, 5),
                Padding = 7,
                HasShadow = false,
                Content = notificationStack
            };
            chatStack.Children.Add(notificationFrame);

            var messageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Margin = new Thickness(15, 0, 15, 0),
                Padding = 0
            };

            MessageList = new ListView
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 0, 0, 40),
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorColor = Color.Transparent,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HasUnevenRows = true,
                ItemTemplate = LoadDataTemplate()
            };
            Grid.SetRow(MessageList, 0);
            Grid.SetRowSpan(MessageList, 2);
            MessageList.SetBinding(ListView.ItemsSourceProperty, new Binding("MessagesList"));
            MessageList.ItemTapped += MessageList_ItemTapped;
            messageGrid.Children.Add(MessageList);

            EntryStack = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(0, 0, 0, 0)
            };
            EntryStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsChatEnabled"));
            Grid.SetRow(EntryStack, 1);
            AddTapHandler(EntryStack, TapGestureRecognizer_Tapped);

            var attachIcon = CreateIconLabel(FontIcons.Attach, LayoutOptions.Start);
            attachIcon.SetBinding(Label.TextColorProperty, new Binding("SendIconColor"));
            AddTapHandler(attachIcon, AttachButtonClicked);
            EntryStack.Children.Add(attachIcon);

            var messageEntry = new Entry
            {
                BackgroundColor = Color.White,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            messageEntry.SetBinding(Entry.TextProperty, new Binding("Message", BindingMode.TwoWay));
            EntryStack.Children.Add(messageEntry);

            var sendIcon = CreateIconLabel(FontIcons.Send, LayoutOptions.End);
            sendIcon.SetBinding(Label.TextColorProperty, new Binding("SendIconColor"));
            EntryStack.Children.Add(sendIcon);
            messageGrid.Children.Add(EntryStack);

            AlternateEntryStack = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(0, 0, 0, 0)
            };
            AlternateEntryStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsChatEnabled", converter: invertedBoolConverter));
            Grid.SetRow(AlternateEntryStack, 1);

            var disabledLabel = new Label
            {
                Text = "Uitgeschakeld",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            AlternateEntryStack.Children.Add(disabledLabel);
            messageGrid.Children.Add(AlternateEntryStack);

            UploadStack = new StackLayout
            {
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(UploadStack, 1);

            var cancelIcon = CreateIconLabel(FontIcons.Cross, LayoutOptions.Start);
            cancelIcon.HeightRequest = 40;
            cancelIcon.WidthRequest = 40;
            cancelIcon.VerticalTextAlignment = TextAlignment.Center;
            cancelIcon.HorizontalTextAlignment = TextAlignment.Center;
            cancelIcon.SetBinding(Label.TextColorProperty, new Binding("SendIconColor"));
            AddTapHandler(cancelIcon, Cancel_Button_Clicked);
            UploadStack.Children.Add(cancelIcon);

            FileName = new Label();
            FileSize = new Label();
            FileDetails = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            FileDetails.Children.Add(FileName);
            FileDetails.Children.Add(FileSize);
            UploadStack.Children.Add(FileDetails);

            UploadButton = CreateIconLabel(FontIcons.Upload, LayoutOptions.End);
            UploadButton.HorizontalTextAlignment = TextAlignment.Center;
            UploadButton.VerticalTextAlignment = TextAlignment.Center;
            UploadButton.HeightRequest = 40;
            UploadButton.WidthRequest = 40;
            UploadButton.SetBinding(Label.TextColorProperty, new Binding("SendIconColor"));
            AddTapHandler(UploadButton, Upload_Button_Clicked);
            UploadStack.Children.Add(UploadButton);

            FileUploading = new ActivityIndicator
            {
                Color = Color.Black,
                HeightRequest = 20,
                WidthRequest = 20,
                IsVisible = false,
                IsRunning = false
            };
            UploadStack.Children.Add(FileUploading);
            messageGrid.Children.Add(UploadStack);

            chatStack.Children.Add(messageGrid);
            MainStackLayout.Children.Add(chatStack);
            pageGrid.Children.Add(MainStackLayout);

            var fetchingStack = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            fetchingStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFetching"));
            Grid.SetColumn(fetchingStack, 1);
            fetchingStack.Children.Add(new ActivityIndicator { Color = Color.Black, IsRunning = true });
            pageGrid.Children.Add(fetchingStack);

            Content = pageGrid;

            Label CreateIconLabel(string glyph, LayoutOptions horizontalOptions)
            {
                var label = new Label
                {
                    FontSize = 20,
                    Padding = 0,
                    Margin = 0,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = horizontalOptions
                };
                label.SetBinding(Label.TextProperty, new Binding(".", source: glyph));
                label.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");
                return label;
            }

            DataTrigger CreateTrigger(string path, string value, BindableProperty property, object setterValue)
            {
                var trigger = new DataTrigger(typeof(Label)) { Binding = new Binding(path), Value = value };
                trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
                return trigger;
            }

            void AddTapHandler(View view, EventHandler handler)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += handler;
                view.GestureRecognizers.Add(tap);
            }
        }
    }
}
