using FFImageLoading.Forms;

using welrerio.ViewModels;


using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageTabbed : TabbedPage
    {
        public HomePageTabbed()
        {
            // Builds the tabs and controls declared in the XAML; named elements are null before
            // this call.
            InitializeComponent();
        }
    }
}
