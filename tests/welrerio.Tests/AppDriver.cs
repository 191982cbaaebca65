using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Rg.Plugins.Popup.Services;
using welrerio.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace welrerio.Tests
{
    /// <summary>
    /// Drives the app as a user would, through the Android stand-in: MainActivity starts it, input goes through the
    /// pages' own controls.
    /// </summary>
    static class AppDriver
    {
        /// <summary>Starts the app afresh, as Android starts MainActivity; <paramref name="before"/> runs first (saved state).</summary>
        public static MainActivity Start(Action before = null)
        {
            TestEnvironment.StartServers();
            if (Xamarin.Forms.Application.Current != null)
                HeadlessHost.Invoke(() => { while (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync(false); });
            while (HeadlessHost.CurrentAlert != null) HeadlessHost.AnswerAlert(false);
            Headless.Reset();
            before?.Invoke();
            var activity = Headless.Launch<MainActivity>();
            Idle();
            return activity;
        }

        /// <summary>Starts the app with pharmacy 1001 saved, so it signs in by itself and shows the home page.</summary>
        public static void StartSignedIn(Action before = null)
        {
            Start(() =>
            {
                Xamarin.Essentials.Preferences.Remove("PrivacyCode");
                Xamarin.Essentials.Preferences.Set("PharmacyCode", "1001");
                before?.Invoke();
            });
            WaitFor(() => CurrentPage is Views.HomePage);
        }

        public static void Idle() => HeadlessHost.WaitIdle(TimeSpan.FromSeconds(20), TimeSpan.FromMilliseconds(300));

        public static Page CurrentPage => HeadlessHost.CurrentPage;

        public static string Alert => HeadlessHost.CurrentAlert?.Message;

        public static void Answer(bool accept = true)
        {
            HeadlessHost.AnswerAlert(accept);
            Idle();
        }

        /// <summary>Waits until the condition holds (work may still run on the thread pool, e.g. HTTP calls).</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!HeadlessHost.Invoke(condition))
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException($"Still on {CurrentPage?.GetType().Name}, alert: {Alert}");
                Thread.Sleep(50);
            }
            Idle();
        }

        /// <summary>A named element: from the XAML name scope, or the field of a page built in code.</summary>
        public static T Find<T>(string name) where T : class => HeadlessHost.Invoke(() =>
            CurrentPage.FindByName<T>(name) ?? CurrentPage.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(CurrentPage) as T);

        /// <summary>Every visible element of type T on the current page, in order.</summary>
        public static List<T> All<T>() where T : Element => HeadlessHost.Invoke(() => Walk(CurrentPage).OfType<T>().ToList());

        /// <summary>All visible texts of the current page.</summary>
        public static List<string> Texts() => All<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)).ToList();

        /// <summary>The element and its visible descendants, list rows included.</summary>
        public static IEnumerable<Element> Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible) yield break;
            yield return element;
            var children = element is ListView list ? list.TemplatedItems.Cast<Element>() : ((IElementController)element).LogicalChildren;
            foreach (var child in children)
                foreach (var descendant in Walk(child))
                    yield return descendant;
        }

        public static void Type(InputView input, string text)
        {
            HeadlessHost.Invoke(() => input.Text = text);
            Idle();
        }

        /// <summary>Clicks a button or taps a view with a tap gesture.</summary>
        public static void Tap(View view)
        {
            HeadlessHost.Invoke(() =>
            {
                if (view is Button button) ((IButtonController)button).SendClicked();
                else foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>()) tap.SendTapped(view);
            });
            Idle();
        }

        /// <summary>Clicks the button, or taps the innermost tappable view, that shows this text.</summary>
        public static void Tap(string text)
        {
            var target = HeadlessHost.Invoke(() =>
                (View)Walk(CurrentPage).OfType<Button>().FirstOrDefault(b => b.Text == text)
                ?? Walk(CurrentPage).OfType<View>().Where(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
                        && Walk(v).OfType<Label>().Any(l => l.Text == text))
                    .LastOrDefault());
            Tap(target ?? throw new InvalidOperationException($"Nothing to tap shows '{text}' on {CurrentPage.GetType().Name}"));
        }

        /// <summary>Taps the row of a ListView, as a finger does (ItemSelected, ViewCell.Tapped, ItemTapped).</summary>
        public static void TapRow(ListView list, int index)
        {
            HeadlessHost.Invoke(() => ((IListViewController)list).NotifyRowTapped(index, list.TemplatedItems[index]));
            Idle();
        }
    }
}
