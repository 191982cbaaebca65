#pragma warning disable 1591

namespace welrerio.Droid
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class Drawable
		{
			public const int appicon = 0x7f020000;
		}

		public partial class Layout
		{
			public const int Tabbar = 0x7f030000;
			public const int Toolbar = 0x7f030001;
		}

		public partial class Style
		{
			public const int MainTheme = 0x7f040000;
		}
	}
}
#pragma warning restore 1591
