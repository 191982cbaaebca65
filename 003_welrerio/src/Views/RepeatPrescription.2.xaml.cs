using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RepeatPrescription : ContentPage
    {
        public RepeatPrescription()
        {
            // Builds the XAML tree; named fields such as NavBar stay null until this runs.
            InitializeComponent();
            
        }
    }
}
