// Stand-in for Xamarin.Forms.Platform.Android: the Platform that shows pages — appearing/disappearing, renderers,
// focus, alerts and action sheets, WebView navigation events, Rg popups — all on Android's main thread.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Content;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static readonly ConditionalWeakTable<Element, object> attached = new ConditionalWeakTable<Element, object>();
        static Dictionary<Type, Type> registered;
        static Context context;
        static Application app;
        static VisualElement focused;
        static bool installed;
        // MessagingCenter holds its subscribers weakly: the host is kept here so its alert handlers live as long as the app.
        static readonly object host = new object();

        /// <summary>The renderer made for the element when it was shown (Entry and Picker, and any [ExportRenderer] type), or null.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            element != null && renderers.TryGetValue(element, out var r) ? r : null;

        internal static void Install()
        {
            if (installed) return;
            installed = true;
            // Alerts and action sheets open no dialog here; they are only recorded for
            // HeadlessHost until it answers them, whereas Xamarin.Forms on Android shows a native
            // dialog.
            MessagingCenter.Subscribe<Page, AlertArguments>(host, Page.AlertSignalName, (p, a) => HeadlessHost.Open(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(host, Page.ActionSheetSignalName, (p, a) => HeadlessHost.Open(a));
            PopupNavigation.Instance.Pushed += (s, e) => Run(() => { Attach(e.Page); e.Page.SendAppearing(); });
            PopupNavigation.Instance.Popped += (s, e) => Run(() => e.Page.SendDisappearing());
        }

        internal static void Load(Context activity, Application application)
        {
            context = activity;
            Run(() =>
            {
                if (app != null) { app.PropertyChanging -= MainPageChanging; app.PropertyChanged -= MainPageChanged; app.MainPage?.SendDisappearing(); }
                app = application;
                HeadlessHost.ClearDialogs();
                Application.SetCurrentApplication(application);
                app.PropertyChanging += MainPageChanging;
                app.PropertyChanged += MainPageChanged;
                Show(app.MainPage);
            });
        }

        static void Run(Action a) => global::Android.App.Application.SynchronizationContext.Send(_ => a(), null);

        static void MainPageChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage)) app.MainPage?.SendDisappearing();
        }

        static void MainPageChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage)) Show(app.MainPage);
        }

        static void Show(Page page)
        {
            if (page == null) return;
            Attach(page);
            page.SendAppearing();
        }

        // Makes an element and everything below it live: pages platform-enabled with their navigation hooked,
        // renderers created, focus handled, web views navigated; elements added later follow through DescendantAdded.
        static void Attach(Element root)
        {
            if (attached.TryGetValue(root, out _)) return;
            if (root.Parent == null || root is Page) root.DescendantAdded += (s, e) => Attach(e.Element);
            foreach (var e in new[] { root }.Concat(root.Descendants()))
            {
                if (attached.TryGetValue(e, out _)) continue;
                attached.Add(e, null);
                if (e is VisualElement ve) ve.FocusChangeRequested += OnFocusChangeRequested;
                if (e is Page page) ((IVisualElementController)page).IsPlatformEnabled = true;
                if (e is NavigationPage nav)
                {
                    nav.Pushed += (s, a) => { Previous(nav, a.Page)?.SendDisappearing(); Attach(a.Page); a.Page.SendAppearing(); };
                    nav.Popped += (s, a) => { a.Page.SendDisappearing(); nav.CurrentPage?.SendAppearing(); };
                    nav.PoppedToRoot += (s, a) => nav.CurrentPage?.SendAppearing();
                }
                if (e is MultiPage<Page> multi)
                {
                    Page current = multi.CurrentPage;
                    multi.CurrentPageChanged += (s, a) => { current?.SendDisappearing(); current = multi.CurrentPage; current?.SendAppearing(); };
                }
                if (e is WebView web) AttachWebView(web);
                if (e is VisualElement v) CreateRenderer(v);
            }
        }

        static Page Previous(NavigationPage nav, Page pushed)
        {
            var stack = nav.Navigation.NavigationStack;
            int i = stack.ToList().IndexOf(pushed);
            return i > 0 ? stack[i - 1] : null;
        }

        static void CreateRenderer(VisualElement element)
        {
            if (registered == null)
            {
                // Only Entry and Picker have built-in renderers here, while Xamarin.Forms has
                // renderers for all its views, so other views get none and GetRenderer gives null
                // for them.
                registered = new Dictionary<Type, Type> { [typeof(Entry)] = typeof(EntryRenderer), [typeof(Picker)] = typeof(PickerRenderer) };
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                    foreach (var attr in asm.GetCustomAttributes<ExportRendererAttribute>())
                        if (typeof(IVisualElementRenderer).IsAssignableFrom(attr.RendererType)) registered[attr.ViewType] = attr.RendererType;
            }
            Type rendererType = null;
            for (var t = element.GetType(); t != null && rendererType == null; t = t.BaseType) registered.TryGetValue(t, out rendererType);
            if (rendererType == null || renderers.TryGetValue(element, out _)) return;
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, context ?? global::Android.App.Application.Context);
            renderers.Add(element, renderer);
            renderer.SetElement(element);
        }

        /// <summary>
        /// Focus is only bookkept: IsFocused is set, the previous element is unfocused and Result
        /// is always true, whereas in Xamarin.Forms the native view takes the focus and may refuse
        /// it.
        /// </summary>
        static void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            var element = (VisualElement)sender;
            if (e.Focus && focused != null && focused != element) ((IVisualElementController)focused).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            focused = e.Focus ? element : (focused == element ? null : focused);
            ((IVisualElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
            e.Result = true;
        }

        // A web view loads nothing here: each source it is given raises Navigating and, unless cancelled, Navigated.
        static void AttachWebView(WebView web)
        {
            void Navigate()
            {
                if (!(web.Source is UrlWebViewSource src)) return;
                Device.BeginInvokeOnMainThread(() =>
                {
                    var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, src, src.Url);
                    ((IWebViewController)web).SendNavigating(navigating);
                    if (!navigating.Cancel)
                        ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, src, src.Url, WebNavigationResult.Success));
                });
            }
            web.PropertyChanged += (s, e) => { if (e.PropertyName == WebView.SourceProperty.PropertyName) Navigate(); };
            Navigate();
        }
    }
}
