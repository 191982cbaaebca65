// Stands in for Rg.Plugins.Popup.Services.PopupNavigation (package Rg.Plugins.Popup).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    // The popup stack: the last page is the one on top. Whatever shows the screen listens to
    // Pushed/Popped (and reads PopupStack) to show the top popup and send it OnAppearing/OnDisappearing.
    public sealed class PopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        PopupNavigation()
        {
        }

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => stack;

        public event EventHandler<PopupNavigationEventArgs> Pushed;

        public event EventHandler<PopupNavigationEventArgs> Popped;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            if (stack.Contains(page))
                throw new InvalidOperationException("The page is already in the popup stack.");
            // Shown over the app's current page: with that page as its parent the popup finds the app's
            // resources, and Navigation.PushAsync from inside it reaches that page's navigation.
            page.Parent = (Element)Application.Current?.MainPage ?? Application.Current;
            stack.Add(page);
            Pushed?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0)
                throw new InvalidOperationException("The popup stack is empty.");
            var page = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            Popped?.Invoke(this, new PopupNavigationEventArgs(page, animate));
            page.Parent = null;
            return Task.CompletedTask;
        }
    }

    public sealed class PopupNavigationEventArgs : EventArgs
    {
        public PopupNavigationEventArgs(PopupPage page, bool isAnimated)
        {
            Page = page;
            IsAnimated = isAnimated;
        }

        public PopupPage Page { get; }

        public bool IsAnimated { get; }
    }
}
