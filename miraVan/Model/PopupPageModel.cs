namespace miraVan.Model
{
    // Binding context of the result popup.
    public class PopupPageModel
    {
        public PopupPageModel(object parameter)
        {
        }
    }
}
