/*
 * Lists every stored userinfo row and lets a button delete them all. The page gets its database
 * connection from a platform service when it is built. The table is reread into MyListView each
 * time the page appears and after a delete.
 */
using miraVan.Models;
using miraVan.SQLite;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using SQLite;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserList : ContentPage
    {
        private readonly SQLiteConnection _sqLiteConnection;
        public UserList()
        {
            InitializeComponent();
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
        }

        public void RefreshListView()
        {
            // The whole table is loaded each time, so changes made elsewhere show up on the next
            // refresh.
            List<userinfo> list = _sqLiteConnection.Table<userinfo>().ToList();
            this.MyListView.ItemsSource = list;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            RefreshListView();

        }

        void ImageButton_Clicked(object sender, EventArgs e)
        {
            Deleteall();
            DisplayAlert("Delete", "Delete all: All users deleted", "OK");
        }
        private void Deleteall()
        {
            try
            {
                // If this throws, the exception is caught and ignored, so the refresh below is
                // skipped.
                this._sqLiteConnection.DeleteAll <userinfo> ();
                RefreshListView();
            }
            catch(Exception)
            {

            }

        }

    }
}
