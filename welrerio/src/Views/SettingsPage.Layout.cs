/*
 * Builds the settings page in code: a two-column grid holds the sidebar and a stack of header,
 * tappable settings table and bottom tab bar. The fields keep the parts that the constructor and
 * OnAppearing later resize, hide, fill or trim.
 */
using welrerio.Resources;
using welrerio.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Starts at 1.5 stars against 8.5, a 15/85 split.
        /// </summary>
        private ColumnDefinition SidebarColumn;
        private ColumnDefinition MainColumn;
        private Controls.SideBar SideBar;
        private StackLayout MainStackLayout;
        private StackLayout NavBar;
        private StackLayout BottomBar;
        private Label PharmacyCode;
        private Label PharmacyCodeCurrent;
        private Label MobileNumberCurrent;
        private TableSection TableSection;
        private TableView MainTableView;

        /// <summary>
        /// Builds the page in code; named styles must be added before views reference them.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            this.BackgroundColor = Color.White;
            this.Resources.Add("readOnlyLabel", new Style(typeof(Label))
            {
                Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#9098B1")},
                    new Setter { Property = Label.FontSizeProperty, Value = 14d },
                    new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["Ubuntu"]}
                  }
            });
            this.Resources.Add("MainLabel", new Style(typeof(Label))
            {
                Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#224C63")},
                    new Setter { Property = Label.FontSizeProperty, Value = 14d },
                    new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["Ubuntu"]}
                  }
            });
            this.Resources.Add("BoxViewStyle", new Style(typeof(BoxView))
            {
                Setters = {
                    new Setter { Property = BoxView.IsVisibleProperty, Value = false }
                  }
            });

            SidebarColumn = new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) };
            MainColumn = new ColumnDefinition { Width = new GridLength(8.5, GridUnitType.Star) };

            Grid MainGrid = new Grid
            {
                ColumnSpacing = 0,
                BackgroundColor = Color.White,
                ColumnDefinitions =
                    {
                        SidebarColumn,
                        MainColumn
                    }
            };

            SideBar = new Controls.SideBar();
            StackLayout SideBarHolder = new StackLayout
            {
                Children = { this.SideBar }
            };

            MainGrid.Children.Add(SideBarHolder, 0, 0);

            MainStackLayout = new StackLayout
            {
            };

            Grid.SetColumn(MainStackLayout, 1);

            NavBar = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 20, 15, 20),
                Children =
                {
                    new Label{
                        Text = AppLanguage.VCSettingsTitle,
                        FontSize = 24,
                        FontFamily = (string)Application.Current.Resources["Lato"],
                        TextColor = Color.White
                    }
                }
            };
            NavBar.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeColor");
            MainStackLayout.Children.Add(NavBar);

            PharmacyCode = new Label
            {
                StyleId = "PharmacyCode",
                Padding = new Thickness(20, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            PharmacyCode.SetDynamicResource(VisualElement.StyleProperty, "readOnlyLabel");

            PharmacyCodeCurrent = new Label
            {
                StyleId = "PharmacyCodeCurrent",
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            PharmacyCodeCurrent.SetDynamicResource(VisualElement.StyleProperty, "readOnlyLabel");

            Label PharmacyCodeArrow = new Label
            {
                Text = FontIcons.Right,
                FontSize = 20,
                TextColor = Color.FromHex("#9098B1"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            PharmacyCodeArrow.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");

            ViewCell PharmacyCodeCell = new ViewCell
            {
                View = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(15, 10),
                            BackgroundColor = Color.White,
                            Children =
                            {
                                new Label
                                {
                                    Text = AppLanguage.VCSettingsMenuChangePharmacyCode,
                                    FontFamily = (string)Application.Current.Resources["Ubuntu"],
                                    FontSize = 14,
                                    VerticalOptions = LayoutOptions.Center,
                                    TextColor = Color.FromHex("#224C63"),
                                    HorizontalOptions = LayoutOptions.Start
                                },
                                PharmacyCode,
                                PharmacyCodeCurrent,
                                PharmacyCodeArrow
                            }
                        }
                    }
                }
            };
            PharmacyCodeCell.Tapped += ChangePharmacyCode;

            Label LanguageArrow = new Label
            {
                Text = FontIcons.Right,
                FontSize = 20,
                TextColor = Color.FromHex("#9098B1"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            LanguageArrow.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");

            ViewCell LanguageCell = new ViewCell
            {
                View = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(15, 10),
                            BackgroundColor = Color.White,
                            Children =
                            {
                                new Label
                                {
                                    Text = AppLanguage.VCSettingsMenuChangeLanguage,
                                    FontFamily = (string)Application.Current.Resources["Ubuntu"],
                                    FontSize = 14,
                                    VerticalOptions = LayoutOptions.Center,
                                    TextColor = Color.FromHex("#224C63"),
                                    HorizontalOptions = LayoutOptions.StartAndExpand
                                },
                                LanguageArrow
                            }
                        }
                    }
                }
            };
            LanguageCell.Tapped += ChangeLanguage;

            Label PrivacyArrow = new Label
            {
                Text = FontIcons.Right,
                FontSize = 20,
                TextColor = Color.FromHex("#9098B1"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            PrivacyArrow.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");

            ViewCell PrivacyCell = new ViewCell
            {
                View = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(15, 10),
                            BackgroundColor = Color.White,
                            Children =
                            {
                                new Label
                                {
                                    Text = AppLanguage.VCSettingsMenuPincode,
                                    FontFamily = (string)Application.Current.Resources["Ubuntu"],
                                    FontSize = 14,
                                    VerticalOptions = LayoutOptions.Center,
                                    TextColor = Color.FromHex("#224C63"),
                                    HorizontalOptions = LayoutOptions.StartAndExpand
                                },
                                PrivacyArrow
                            }
                        }
                    }
                }
            };
            PrivacyCell.Tapped += SetPrivacy;

            MobileNumberCurrent = new Label
            {
                StyleId = "MobileNumberCurrent",
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            MobileNumberCurrent.SetDynamicResource(VisualElement.StyleProperty, "readOnlyLabel");

            Label MobileNumberArrow = new Label
            {
                Text = FontIcons.Right,
                FontSize = 20,
                TextColor = Color.FromHex("#9098B1"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            MobileNumberArrow.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");

            ViewCell MobileNumberCell = new ViewCell
            {
                View = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(15, 10),
                            BackgroundColor = Color.White,
                            Children =
                            {
                                new Label
                                {
                                    Text = AppLanguage.VCSettingsMenuMobile,
                                    FontFamily = (string)Application.Current.Resources["Ubuntu"],
                                    FontSize = 14,
                                    VerticalOptions = LayoutOptions.Center,
                                    TextColor = Color.FromHex("#224C63"),
                                    HorizontalOptions = LayoutOptions.StartAndExpand
                                },
                                MobileNumberCurrent,
                                MobileNumberArrow
                            }
                        }
                    }
                }
            };
            MobileNumberCell.Tapped += ChangeMobileNumber;

            TableSection = new TableSection
            {
                PharmacyCodeCell,
                LanguageCell,
                PrivacyCell,
                MobileNumberCell
            };
            var LogOutCell = new TextCell { Text = AppLanguage.log_out, TextColor = Color.FromHex("#224C63") };
            LogOutCell.Tapped += LogOut;
            TableSection.Add(LogOutCell);

            MainTableView = new TableView
            {
                Intent = TableIntent.Data,
                RowHeight = 50,
                BackgroundColor = Color.White,
                Root = new TableRoot
                {
                    TableSection
                }
            };
            MainStackLayout.Children.Add(new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.White,
                Children = { MainTableView }
            });

            Label HomeIcon = new Label
            {
                Text = FontIcons.Home,
                TextColor = Color.FromHex("#9098B1"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14
            };
            HomeIcon.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");

            TapGestureRecognizer HomeTap = new TapGestureRecognizer();
            HomeTap.Tapped += GoToHomePage;

            StackLayout HomeTab = new StackLayout
            {
                Padding = 10,
                Orientation = StackOrientation.Vertical,
                GestureRecognizers = { HomeTap },
                Children =
                    {
                        HomeIcon,
                        new Label
                        {
                            Text = AppLanguage.home,
                            TextColor = Color.FromHex("#9098B1"),
                            HorizontalOptions = LayoutOptions.Center,
                            FontSize = 14,
                            FontFamily = (string)Application.Current.Resources["Ubuntu"]
                        }
                    }
            };

            Label SettingsIcon = new Label
            {
                Text = FontIcons.Settings,
                TextColor = Color.FromHex("#224C63"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14
            };
            SettingsIcon.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");

            StackLayout SettingsTab = new StackLayout
            {
                Padding = 10,
                Orientation = StackOrientation.Vertical,
                Children =
                    {
                        SettingsIcon,
                        new Label
                        {
                            Text = AppLanguage.settings,
                            TextColor = Color.FromHex("#224C63"),
                            HorizontalOptions = LayoutOptions.Center,
                            FontSize = 14,
                            FontFamily = (string)Application.Current.Resources["Ubuntu"]
                        }
                    }
            };

            Label ContactIcon = new Label
            {
                Text = FontIcons.Envelope,
                TextColor = Color.FromHex("#9098B1"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14
            };
            ContactIcon.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");

            TapGestureRecognizer ContactTap = new TapGestureRecognizer();
            ContactTap.Tapped += GoToContactPage;

            StackLayout ContactTab = new StackLayout
            {
                Padding = 10,
                Orientation = StackOrientation.Vertical,
                GestureRecognizers = { ContactTap },
                Children =
                    {
                        ContactIcon,
                        new Label
                        {
                            Text = AppLanguage.contact_info,
                            TextColor = Color.FromHex("#9098B1"),
                            HorizontalOptions = LayoutOptions.Center,
                            FontSize = 14,
                            FontFamily = (string)Application.Current.Resources["Ubuntu"]
                        }
                    }
            };

            Grid BottomGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = GridLength.Star },
                    new ColumnDefinition{ Width = GridLength.Star },
                    new ColumnDefinition{ Width = GridLength.Star }
                }
            };
            BottomGrid.Children.Add(HomeTab, 0, 0);
            BottomGrid.Children.Add(SettingsTab, 1, 0);
            BottomGrid.Children.Add(ContactTab, 2, 0);

            BottomBar = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 60,
                MinimumHeightRequest = 60,
                BackgroundColor = Color.FromHex("#f0f0f0"),
                Children = { BottomGrid }
            };
            MainStackLayout.Children.Add(BottomBar);

            MainGrid.Children.Add(MainStackLayout, 1, 0);


            this.Content = MainGrid;
        }
    }
}
