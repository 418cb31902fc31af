namespace SelraDex.Admob
{
    public partial class Resource
    {
        public partial class Styleable
        {
            private Styleable()
            {
            }
        }

        public class Xml
        {
            public static int image_share_filepaths;
            public static int standalone_badge;
            public static int standalone_badge_gravity_bottom_end;
            public static int standalone_badge_gravity_bottom_start;
            public static int standalone_badge_gravity_top_start;
            public static int standalone_badge_offset;
            public static int xamarin_essentials_fileprovider_file_paths;

            static Xml()
            {
                image_share_filepaths = 2131755008;
                standalone_badge = 2131755009;
                standalone_badge_gravity_bottom_end = 2131755010;
                standalone_badge_gravity_bottom_start = 2131755011;
                standalone_badge_gravity_top_start = 2131755012;
                standalone_badge_offset = 2131755013;
                xamarin_essentials_fileprovider_file_paths = 2131755014;
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Xml()
            {
            }
        }
    }
}
