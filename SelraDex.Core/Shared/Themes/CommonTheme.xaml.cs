namespace SelraDex.Core.Shared.Themes {
    
    
    /// <summary>
    /// Common XAML Styles that can be used throughout the app project (and library)
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CommonTheme : global::Xamarin.Forms.ResourceDictionary {
        
        /// <summary>
        /// Loads the XAML styles; DynamicResource colours resolve later, so swapping PrimaryColor,
        /// SecondaryColor or BackgroundColor restyles live.
        /// </summary>
        public CommonTheme() {
            this.InitializeComponent();
        }
    }
}
