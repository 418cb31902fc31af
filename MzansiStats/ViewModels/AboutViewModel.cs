/*
 * View model for an About page, exposing a fixed title and a command that opens a web page through
 * Xamarin.Essentials' Browser.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MzansiStats.ViewModels
{
    public class AboutViewModel
    {
        public AboutViewModel()
        {
            OpenWebCommand = new Command(async () => await Browser.OpenAsync(new Uri("https://aka.ms/xamarin-quickstart")));
        }

        public string Title { get; } = "About";

        public ICommand OpenWebCommand { get; }
    }
}
