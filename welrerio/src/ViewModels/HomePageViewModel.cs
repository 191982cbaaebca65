/*
 * Declares an empty view model that has a parameterless constructor and holds no state.
 */
namespace welrerio.ViewModels
{
    class HomePageViewModel
    {
        public HomePageViewModel()
        {
        }
    }
}
