// Stands in for Rg.Plugins.Popup.Pages.PopupPage (package Rg.Plugins.Popup).
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    // A page shown over the current one through PopupNavigation, not through the page navigation stack.
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty HasSystemPaddingProperty = BindableProperty.Create(
            nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);

        public bool HasSystemPadding
        {
            get => (bool)GetValue(HasSystemPaddingProperty);
            set => SetValue(HasSystemPaddingProperty, value);
        }
    }
}
