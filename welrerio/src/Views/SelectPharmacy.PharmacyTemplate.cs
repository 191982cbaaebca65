/*
 * Builds the row template for a pharmacy list, where each row is a tappable cell showing a
 * radio-style icon beside the pharmacy's name and address. The selected state comes from the row
 * item's IsSelected and the address visibility from its Show, both through bindings. Icon colour
 * comes from GetThemeColor, which checks the page's resources before the application's.
 */
using welrerio.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    public partial class SelectPharmacy : ContentPage
    {
        private DataTemplate LoadPharmacyTemplate()
        {
            // The factory runs for each realized cell, so every row gets its own controls and its
            // own subscription to the Tapped event.
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();
                // Every row's tap goes to the same PharmacyTapped handler.
                cell.Tapped += PharmacyTapped;

                var outerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0, 0, 0, 0)
                };

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(20, 0),
                    Padding = new Thickness(0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // Both icons sit in the same grid cell, so the checked icon is drawn on top of the
                // unchecked one.
                var iconGrid = new Grid();

                var unselectedIcon = new Label
                {
                    TextColor = GetThemeColor(),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20,
                    MinimumHeightRequest = 20
                };
                // A "." path with an explicit source binds to the source object itself, so this
                // text is a fixed glyph and does not come from the row item.
                unselectedIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.UnCheckedButton));
                unselectedIcon.SetDynamicResource(VisualElement.StyleProperty, "IconLabelRegular");
                iconGrid.Children.Add(unselectedIcon);

                var selectedIcon = new Label
                {
                    TextColor = GetThemeColor(),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20,
                    MinimumHeightRequest = 20
                };
                selectedIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.CheckedButton));
                // Only the checked icon's visibility follows IsSelected, and the unchecked icon
                // stays visible beneath it.
                selectedIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
                selectedIcon.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");
                iconGrid.Children.Add(selectedIcon);

                rowLayout.Children.Add(iconGrid);

                var textLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(10, 10, 0, 0)
                };

                var nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "MainLabel");
                textLayout.Children.Add(nameLabel);

                var addressLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                addressLabel.SetBinding(Label.TextProperty, new Binding("Address"));
                addressLabel.SetDynamicResource(VisualElement.StyleProperty, "readOnlyLabel");
                // The address is hidden unless the row item's Show is true.
                addressLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Show"));
                textLayout.Children.Add(addressLabel);

                rowLayout.Children.Add(textLayout);
                outerLayout.Children.Add(rowLayout);
                cell.View = outerLayout;
                return cell;
            });
        }

        private Color GetThemeColor()
        {
            // Page resources are checked first, so a page-level ThemeColor overrides the
            // application's value.
            if (Resources != null && Resources.TryGetValue("ThemeColor", out var pageValue))
                return (Color)pageValue;
            // There is no further fallback, so a missing key or a value that is not a Color fails
            // here.
            return (Color)Application.Current.Resources["ThemeColor"];
        }
    }
}
