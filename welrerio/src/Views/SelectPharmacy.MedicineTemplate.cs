/*
 * Builds the row template for a medicine list on the pharmacy selection page. The factory runs for
 * each cell the list creates, building fresh views whose bindings resolve against that row's item:
 * MedicineName, StatusString, StatusBg, StatusColor and IsSelected. Each row shows a radio-style
 * selection icon, the name above an uppercase status badge, and a right arrow. Tapping the arrow
 * area passes the row's item to GetMedicineInformation.
 */
using welrerio.Theme;
using welrerio.ViewModels;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    public partial class SelectPharmacy : ContentPage
    {
        DataTemplate CreateMedicineTemplate()
        {
            return new DataTemplate(() =>
            {
                // Page resources are checked before application resources, so the page can
                // override ThemeColor; the lookup runs once per built cell.
                Color themeColor = Resources.TryGetValue("ThemeColor", out var themeValue)
                    ? (Color)themeValue
                    : (Color)Application.Current.Resources["ThemeColor"];

                var unselectedIcon = new Label
                {
                    TextColor = themeColor,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20d,
                    MinimumHeightRequest = 20d
                };
                // A "." path with an explicit source binds to the source itself, so the text is
                // the FontIcons glyph rather than a value from the row item.
                unselectedIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.UnCheckedButton));
                // A dynamic resource reference keeps the style current if IconLabelRegular is
                // replaced at runtime.
                unselectedIcon.SetDynamicResource(VisualElement.StyleProperty, "IconLabelRegular");

                var selectedIcon = new Label
                {
                    TextColor = themeColor,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20d,
                    MinimumHeightRequest = 20d
                };
                selectedIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.CheckedButton));
                // Only the checked glyph follows IsSelected; the unchecked one is always visible.
                selectedIcon.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
                selectedIcon.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");

                // Both icons share the grid's single cell, and the later child is drawn on top, so
                // the checked glyph covers the unchecked one when IsSelected is true.
                var iconGrid = new Grid();
                iconGrid.Children.Add(unselectedIcon);
                iconGrid.Children.Add(selectedIcon);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "MedicineName");
                nameLabel.SetDynamicResource(VisualElement.StyleProperty, "MainLabel");

                var statusLabel = new Label
                {
                    TextTransform = TextTransform.Uppercase,
                    Padding = new Thickness(3d, 3d),
                    FontSize = 8d,
                    FontAttributes = FontAttributes.Bold
                };
                // The text, background and text colour all come from the row item, so each status
                // sets its own badge colours.
                statusLabel.SetBinding(Label.TextProperty, "StatusString");
                statusLabel.SetBinding(VisualElement.BackgroundColorProperty, "StatusBg");
                statusLabel.SetBinding(Label.TextColorProperty, "StatusColor");

                var textStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(10d, 0d, 0d, 0d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                textStack.Children.Add(nameLabel);
                textStack.Children.Add(statusLabel);

                var infoStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                infoStack.Children.Add(iconGrid);
                infoStack.Children.Add(textStack);

                var tapGesture = new TapGestureRecognizer();
                // A handler is subscribed on every cell the factory builds.
                tapGesture.Tapped += GetMedicineInformation;
                // The tapped row's medicine line travels as the CommandParameter, which
                // GetMedicineInformation reads from this recognizer.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var arrowLabel = new Label
                {
                    FontSize = 20d,
                    Padding = new Thickness(0d, 0d, 0d, 0d),
                    TextColor = Color.FromHex("#9098B1"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                arrowLabel.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.Right));
                arrowLabel.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSolid");

                var arrowStack = new StackLayout
                {
                    Padding = new Thickness(20d, 0d)
                };
                // Only the arrow's stack gets the recognizer, so taps on the icon or text never
                // reach GetMedicineInformation.
                arrowStack.GestureRecognizers.Add(tapGesture);
                arrowStack.Children.Add(arrowLabel);

                var rowStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(20d, 0d),
                    Padding = new Thickness(0d, 10d)
                };
                rowStack.Children.Add(infoStack);
                rowStack.Children.Add(arrowStack);

                var rootStack = new StackLayout();
                rootStack.Children.Add(rowStack);

                // The row sits inside an extra outer stack, which becomes the ViewCell's view.
                return new ViewCell { View = rootStack };
            });
        }
    }
}
