// Stand-in for Xamarin.Forms.Platform.Android: no such class in the package — the host API that a start program and
// tests use in place of a screen: run code on the main thread, wait until it is idle, read the page, answer dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class HeadlessHost
    {
        static readonly List<object> dialogs = new List<object>();
        static readonly List<Uri> opened = new List<Uri>();
        static global::Android.OS.MainThreadContext Main => global::Android.App.Application.SynchronizationContext;

        /// <summary>Runs the action on the main thread and waits; its exception is rethrown here.</summary>
        public static void Invoke(Action action) => Main.Send(_ => action(), null);

        public static T Invoke<T>(Func<T> func) { T result = default; Invoke(() => { result = func(); }); return result; }

        /// <summary>Starts the function on the main thread; the task ends when the function's task ends.</summary>
        public static Task InvokeAsync(Func<Task> func) => Invoke(func);

        public static Task<T> InvokeAsync<T>(Func<Task<T>> func) => Invoke(func);

        /// <summary>
        /// Waits until the main thread has had nothing to run, and no animation ticking, for <paramref name="quiet"/>
        /// (default 200 ms). False when <paramref name="timeout"/> (default 10 s) passes first. Not on the main thread.
        /// </summary>
        public static bool WaitIdle(TimeSpan? timeout = null, TimeSpan? quiet = null)
        {
            if (Main.IsMainThread) throw new InvalidOperationException("WaitIdle cannot run on the main thread.");
            var deadline = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
            var needed = quiet ?? TimeSpan.FromMilliseconds(200);
            var since = DateTime.UtcNow;
            while (DateTime.UtcNow < deadline)
            {
                if (!Main.IsIdle || HeadlessTicker.IsActive) since = DateTime.UtcNow;
                else if (DateTime.UtcNow - since >= needed) return true;
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>The page in front: top popup, else top modal page, else MainPage, through navigation, tabbed and flyout pages.</summary>
        public static Page CurrentPage => Invoke(() =>
        {
            var popups = PopupNavigation.Instance.PopupStack;
            var main = Application.Current?.MainPage;
            Page page = popups.Count > 0 ? popups[popups.Count - 1] : main?.Navigation.ModalStack.LastOrDefault() ?? main;
            while (true)
            {
                if (page is NavigationPage nav && nav.CurrentPage != null) page = nav.CurrentPage;
                else if (page is MultiPage<Page> multi && multi.CurrentPage != null) page = multi.CurrentPage;
                else if (page is FlyoutPage flyout) page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else return page;
            }
        });

        /// <summary>The open dialog in front (an AlertArguments or an ActionSheetArguments), or null.</summary>
        public static object CurrentDialog { get { lock (dialogs) return dialogs.LastOrDefault(); } }
        public static AlertArguments CurrentAlert => CurrentDialog as AlertArguments;
        public static ActionSheetArguments CurrentActionSheet => CurrentDialog as ActionSheetArguments;
        public static event Action<object> DialogOpened;

        /// <summary>Presses the alert's accept button (true) or its cancel button (false).</summary>
        public static void AnswerAlert(bool accept)
        {
            var alert = CurrentAlert ?? throw new InvalidOperationException("No alert is open.");
            Close(alert);
            Invoke(() => alert.SetResult(accept));
        }

        /// <summary>Picks a button of the action sheet by its text (its cancel text, or null, dismisses it).</summary>
        public static void AnswerActionSheet(string button)
        {
            var sheet = CurrentActionSheet ?? throw new InvalidOperationException("No action sheet is open.");
            Close(sheet);
            Invoke(() => sheet.SetResult(button));
        }

        /// <summary>Exceptions that escaped work on the main thread (on Android they would end the app).</summary>
        public static IReadOnlyList<Exception> Errors => Main.Errors;

        /// <summary>Addresses given to Device.OpenUri.</summary>
        public static IReadOnlyList<Uri> OpenedUris { get { lock (opened) return opened.ToArray(); } }

        internal static void Open(object dialog)
        {
            lock (dialogs) dialogs.Add(dialog);
            DialogOpened?.Invoke(dialog);
        }

        static void Close(object dialog) { lock (dialogs) dialogs.Remove(dialog); }

        internal static void ClearDialogs() { lock (dialogs) dialogs.Clear(); }

        internal static void AddOpenedUri(Uri uri) { lock (opened) opened.Add(uri); }
    }
}
