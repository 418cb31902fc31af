using System;
using Xamarin.Forms;

namespace MzansiStats.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            // Builds the controls declared in the page's XAML; it must run before any of them are
            // used.
            InitializeComponent();
        }

        void DownladDataBttn_Clicked(object sender, EventArgs e)
        {
            // Passes CovidData's Prov_cum_conf_cases member to Download, and nothing here checks
            // the outcome.
            MzansiStats.Core.Server.CovidData.Download(MzansiStats.Core.Server.CovidData.Prov_cum_conf_cases);
          
        }
        
    }
}
