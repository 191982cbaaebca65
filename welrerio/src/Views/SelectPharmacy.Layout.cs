/*
 * Builds the order page in code as a two-column grid with a sidebar and a main column. The main
 * column holds a navigation bar and a scrolling form: medicines, delivery and pickup headers,
 * pickup locations, a hidden comment editor and an order button. Taps and text edits call the
 * class's handlers. Bindings supply list heights, visibility and the selected pharmacy name.
 */
using welrerio.Controls;
using welrerio.Resources;
using welrerio.Theme;
using welrerio.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    public partial class SelectPharmacy : ContentPage
    {
        private ColumnDefinition SidebarColumn;
        private ColumnDefinition MainColumn;
        private SideBar SideBar;
        private StackLayout MainStackLayout;
        private NavigationBar NavBar;
        private StackLayout SelectAllMedicineHeader;
        private Label MedicinesToggleIcon;
        private Label LocationsToggleIcon;
        private ListView Medicines;
        private ListView Locations;
        private StackLayout DeliveryHeader;
        private StackLayout PickupHeader;
        private Label PickupHeading;
        /// <summary>
        /// This label and PickupPharmacyName both bind SelectedPharmacyName, so the delivery and
        /// pickup headers always show the same name.
        /// </summary>
        private Label DeliveryPharmacyName;
        private Label PickupPharmacyName;
        private StackLayout CommentSection;
        private Editor Comment;
        private Label WordCount;
        private Button PlaceOrderButton;
        /// <summary>
        /// This overlay shares column 1 with MainStackLayout. It is added after it, so it draws on
        /// top whenever it is shown.
        /// </summary>
        private StackLayout IndicatorSL;
        private ActivityIndicator Indicator;

        /// <summary>
        /// Builds the page fully in code: sidebar column, scrolling order form, and a busy overlay
        /// sharing the main column.
        /// Styles are added to Resources before the controls that reference them dynamically.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            var readOnlyLabel = new Style(typeof(Label));
            readOnlyLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#9098B1") });
            readOnlyLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
            readOnlyLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["Ubuntu"] });
            Resources.Add("readOnlyLabel", readOnlyLabel);

            var mainLabel = new Style(typeof(Label));
            mainLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#224C63") });
            mainLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            mainLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["Ubuntu"] });
            Resources.Add("MainLabel", mainLabel);

            var pageGrid = new Grid
            {
                ColumnSpacing = 0,
                BackgroundColor = Color.White
            };
            SidebarColumn = new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) };
            pageGrid.ColumnDefinitions.Add(SidebarColumn);
            MainColumn = new ColumnDefinition { Width = new GridLength(8.5, GridUnitType.Star) };
            pageGrid.ColumnDefinitions.Add(MainColumn);

            var sideBarLayout = new StackLayout();
            Grid.SetColumn(sideBarLayout, 0);
            SideBar = new SideBar();
            sideBarLayout.Children.Add(SideBar);
            pageGrid.Children.Add(sideBarLayout);

            MainStackLayout = new StackLayout { Spacing = 0 };
            Grid.SetColumn(MainStackLayout, 1);

            NavBar = new NavigationBar { Margin = new Thickness(0, 0, 0, 0) };
            NavBar.SetBinding(NavigationBar.TitleProperty, new Binding(".", source: AppLanguage.overview));
            MainStackLayout.Children.Add(NavBar);

            var scrollView = new ScrollView();
            var contentLayout = new StackLayout { Spacing = 0 };

            SelectAllMedicineHeader = new StackLayout
            {
                BackgroundColor = (Color)Application.Current.Resources["ThemeBackgroundColor"],
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(20),
                VerticalOptions = LayoutOptions.Start
            };

            var selectAllLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            var checkGrid = new Grid();
            var selectAllTap = new TapGestureRecognizer();
            selectAllTap.Tapped += SelectAllDrugsTapped;
            selectAllTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            checkGrid.GestureRecognizers.Add(selectAllTap);

            var uncheckedIcon = new Label
            {
                TextColor = (Color)Application.Current.Resources["ThemeColor"],
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                MinimumHeightRequest = 20
            };
            uncheckedIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.UnCheckedButton));
            uncheckedIcon.SetDynamicResource(StyleProperty, "IconLabelRegular");
            checkGrid.Children.Add(uncheckedIcon);

            var checkedIcon = new Label
            {
                TextColor = (Color)Application.Current.Resources["ThemeColor"],
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                MinimumHeightRequest = 20
            };
            checkedIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.CheckedButton));
            checkedIcon.SetBinding(IsVisibleProperty, "AllSelected");
            checkedIcon.SetDynamicResource(StyleProperty, "IconLabelSolid");
            checkGrid.Children.Add(checkedIcon);

            selectAllLayout.Children.Add(checkGrid);

            var selectAllLabel = new Label
            {
                Padding = new Thickness(10, 0, 0, 0),
                Margin = new Thickness(0, -2, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            selectAllLabel.SetBinding(Label.TextProperty, new Binding(".", source: AppLanguage.select_all_drugs));
            selectAllLabel.SetDynamicResource(StyleProperty, "MainLabel");
            selectAllLayout.Children.Add(selectAllLabel);

            SelectAllMedicineHeader.Children.Add(selectAllLayout);

            MedicinesToggleIcon = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#9098B1"),
                Padding = new Thickness(15, 5)
            };
            MedicinesToggleIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.DropUp));
            MedicinesToggleIcon.SetDynamicResource(StyleProperty, "IconLabelSolid");
            var selectDrugsTap = new TapGestureRecognizer();
            selectDrugsTap.Tapped += SelectDrugsTapped;
            MedicinesToggleIcon.GestureRecognizers.Add(selectDrugsTap);
            SelectAllMedicineHeader.Children.Add(MedicinesToggleIcon);

            contentLayout.Children.Add(SelectAllMedicineHeader);

            Medicines = new ListView
            {
                BackgroundColor = Color.White,
                IsVisible = true,
                RowHeight = 60,
                SelectionMode = ListViewSelectionMode.Single,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Medicines.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.ListView.RowAnimationsEnabledProperty, false);
            Medicines.ItemSelected += Medicines_ItemSelected;
            Medicines.SetBinding(ListView.ItemsSourceProperty, "MedicinesList");
            Medicines.SetBinding(HeightRequestProperty, "MedicineStackHeight");
            Medicines.ItemTemplate = CreateMedicineTemplate();
            contentLayout.Children.Add(Medicines);

            DeliveryHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Padding = new Thickness(20),
                Margin = new Thickness(0, 0, 0, 10),
                VerticalOptions = LayoutOptions.Start
            };

            var deliveryTextLayout = new StackLayout { Orientation = StackOrientation.Vertical };

            var deliveryLabel = new Label();
            deliveryLabel.SetBinding(Label.TextProperty, new Binding(".", source: AppLanguage.to_deliver));
            deliveryLabel.SetDynamicResource(StyleProperty, "MainLabel");
            deliveryTextLayout.Children.Add(deliveryLabel);

            DeliveryPharmacyName = new Label();
            DeliveryPharmacyName.SetBinding(Label.TextProperty, "SelectedPharmacyName");
            DeliveryPharmacyName.SetDynamicResource(StyleProperty, "readOnlyLabel");
            deliveryTextLayout.Children.Add(DeliveryPharmacyName);

            DeliveryHeader.Children.Add(deliveryTextLayout);

            var deliveryIcon = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#9098B1"),
                Padding = new Thickness(10, 0)
            };
            deliveryIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.DropDown));
            deliveryIcon.SetDynamicResource(StyleProperty, "IconLabelSolid");
            var deliveryTap = new TapGestureRecognizer();
            deliveryTap.Tapped += DeliveryHeaderTapped;
            deliveryIcon.GestureRecognizers.Add(deliveryTap);
            DeliveryHeader.Children.Add(deliveryIcon);

            contentLayout.Children.Add(DeliveryHeader);

            PickupHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = (Color)Application.Current.Resources["ThemeBackgroundColor"],
                Padding = new Thickness(20),
                VerticalOptions = LayoutOptions.Start
            };

            var pickupTextLayout = new StackLayout();

            PickupHeading = new Label();
            PickupHeading.SetBinding(Label.TextProperty, new Binding(".", source: AppLanguage.choose_a_pickup_location));
            PickupHeading.SetDynamicResource(StyleProperty, "MainLabel");
            pickupTextLayout.Children.Add(PickupHeading);

            PickupPharmacyName = new Label();
            PickupPharmacyName.SetBinding(Label.TextProperty, "SelectedPharmacyName");
            PickupPharmacyName.SetDynamicResource(StyleProperty, "readOnlyLabel");
            pickupTextLayout.Children.Add(PickupPharmacyName);

            PickupHeader.Children.Add(pickupTextLayout);

            LocationsToggleIcon = new Label
            {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#9098B1"),
                Padding = new Thickness(15, 15)
            };
            LocationsToggleIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.DropUp));
            LocationsToggleIcon.SetDynamicResource(StyleProperty, "IconLabelSolid");
            var pickupTap = new TapGestureRecognizer();
            pickupTap.Tapped += PickupHeaderTapped;
            LocationsToggleIcon.GestureRecognizers.Add(pickupTap);
            PickupHeader.Children.Add(LocationsToggleIcon);

            contentLayout.Children.Add(PickupHeader);

            Locations = new ListView
            {
                BackgroundColor = Color.White,
                IsVisible = true,
                RowHeight = 50,
                SelectionMode = ListViewSelectionMode.None,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Locations.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.ListView.RowAnimationsEnabledProperty, false);
            Locations.SetBinding(ListView.ItemsSourceProperty, "PickupLocationsList");
            Locations.SetBinding(HeightRequestProperty, "LocationStackHeight");
            Locations.ItemTemplate = LoadPharmacyTemplate();
            contentLayout.Children.Add(Locations);

            CommentSection = new StackLayout
            {
                IsVisible = false,
                Margin = new Thickness(0, 20, 0, 0)
            };

            Comment = new Editor
            {
                Placeholder = "255 Characters Max    ",
                HeightRequest = 70,
                MaxLength = 255,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                PlaceholderColor = Color.FromHex("#9098B1")
            };
            Comment.TextChanged += IncreaseCount;
            Comment.SetDynamicResource(StyleProperty, "readOnlyLabel");
            CommentSection.Children.Add(Comment);

            WordCount = new Label
            {
                TextColor = Color.FromHex("#9098B1"),
                Margin = new Thickness(20, 20, 0, 0)
            };
            WordCount.SetDynamicResource(StyleProperty, "readOnlyLabel");
            CommentSection.Children.Add(WordCount);

            contentLayout.Children.Add(CommentSection);

            PlaceOrderButton = new Button
            {
                FontFamily = (string)Application.Current.Resources["Lato"],
                HeightRequest = 53,
                FontSize = 14,
                TextColor = Color.White,
                Margin = new Thickness(20, 20, 20, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 5
            };
            PlaceOrderButton.SetBinding(IsVisibleProperty, "PlaceOrderFlag");
            PlaceOrderButton.SetDynamicResource(BackgroundColorProperty, "ThemeColor");
            PlaceOrderButton.Clicked += ConfirmOrder;
            PlaceOrderButton.SetBinding(Button.TextProperty, new Binding(".", source: AppLanguage.place_order));
            contentLayout.Children.Add(PlaceOrderButton);

            scrollView.Content = contentLayout;
            MainStackLayout.Children.Add(scrollView);
            pageGrid.Children.Add(MainStackLayout);

            IndicatorSL = new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(IndicatorSL, 1);

            Indicator = new ActivityIndicator
            {
                Margin = new Thickness(-10, 0, 0, 0),
                IsRunning = false,
                Color = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            IndicatorSL.Children.Add(Indicator);
            pageGrid.Children.Add(IndicatorSL);

            Content = pageGrid;
        }
    }
}
