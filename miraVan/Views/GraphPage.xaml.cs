/*
 * Builds the graph page after making sure the shared language model exists, so
 * AppResources.Culture is already set before InitializeComponent loads the XAML.
 */
using System;
using Xamarin.Forms;

namespace miraVan.Views
{
    public partial class GraphPage : ContentPage
    {
        public GraphPage()
        {
            if (miraVan.Model.LanguagePickerModel.Language == null)
                miraVan.Model.LanguagePickerModel.Language = new Model.LanguagePickerModel(System.Globalization.CultureInfo.CurrentUICulture);
            try
            {
                InitializeComponent();
            }catch(Exception e) { }
        }

    }
}
