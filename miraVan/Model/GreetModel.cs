/*
 * Exposes an empty constructor and an empty map-click handler with the event-handler signature.
 */
using miraVan.Views;
using System;
using Xamarin.Forms;

namespace miraVan.Model
{
    public partial class GreetModel
    {

        public GreetModel()
        {

        }


        public void OnMapClicked(object sender, EventArgs e)
        {

        }
    }
}
