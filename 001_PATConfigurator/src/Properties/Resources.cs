using System.Drawing;

namespace PATConfigurator.Properties
{
    /// <summary>
    /// The images the controls show on their tabs, buttons and radio buttons. The original
    /// pictures are not in the project: each is a blank, transparent placeholder of the size its
    /// name gives.
    /// </summary>
    internal class Resources
    {
        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }

        internal static Bitmap configureMeter_38 { get { return Blank(38); } }
        internal static Bitmap computer_38 { get { return Blank(38); } }
        internal static Bitmap autoTest_38 { get { return Blank(38); } }
        internal static Bitmap add_32 { get { return Blank(32); } }
        internal static Bitmap delete_32 { get { return Blank(32); } }
        internal static Bitmap open_directory_32 { get { return Blank(32); } }
        internal static Bitmap save_32 { get { return Blank(32); } }
        internal static Bitmap start_32 { get { return Blank(32); } }
        internal static Bitmap userProcedure32 { get { return Blank(32); } }
    }
}
