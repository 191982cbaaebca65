using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPharmacy : ContentPage
    {
        public SelectPharmacy()
        {
            // Loads the XAML-defined controls; must run before any named element is accessed.
            InitializeComponent();
        }
    }
}
