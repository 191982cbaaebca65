using welrerio.model;

namespace welrerio.ViewModels
{
    /// <summary>
    /// View model base: bindable properties and the IsBusy flag that pages bind their activity indicator to.
    /// </summary>
    public class BaseViewModel : BaseModel
    {
        bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }
    }
}
