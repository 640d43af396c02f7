// The resource ids of src/Droid/Resources that the code uses, as aapt numbers them.
namespace Fenriro.App.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f0b0001;
            public const int Toolbar = 0x7f0b0002;
        }

        public partial class Style
        {
            public const int GreenButton = 0x7f0f0001;
        }
    }
}
