// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init and ExportRendererAttribute (namespace Xamarin.Forms).
using System;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Installs the headless platform: platform services on Android's main thread, device info, the phone idiom.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            if (IsInitialized) return;
            IsInitialized = true;
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResources>();
            Platform.Android.Platform.Install();
        }
    }

    /// <summary>[assembly: ExportRenderer(typeof(View), typeof(Renderer))]: the renderer used for that view type.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { ViewType = handler; RendererType = target; }
        internal Type ViewType { get; }
        internal Type RendererType { get; }
    }
}
