/*
 * Printing and drawing helpers centred on converting millimetres to pixels and back through two
 * shared static scale factors in pixels per millimetre. The static constructor fills these factors
 * from the screen's DPI, and CorectScale overwrites them for a given paper size. Every later
 * conversion in any caller then uses the page scale until CorectScale runs again. The class also
 * formats Roman numerals, converts bitmaps to grayscale, resizes images proportionally, maps grid
 * cell alignment to string alignment, and checks a ten-digit checksum number and an e-mail
 * pattern.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;


internal class BraroRaTools
{
    private const double MM_PER_INCH = 25.4;
    /// <summary>
    /// Horizontal pixels per millimetre, shared by all conversion methods. It is NaN until the
    /// static constructor runs.
    /// </summary>
    private static double wspułczynnik_X_DPItoMM = Double.NaN;
    private static double wspułczynnik_Y_DPItoMM = Double.NaN;
    [DllImport("user32.dll")] private static extern IntPtr GetDC(IntPtr hwnd);
    [DllImport("user32.dll")] private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);
    /// <summary>
    /// Reads the DPI of the whole-screen device context. For example, 96 DPI gives 96 / 25.4 ≈ 3.78
    /// pixels per millimetre.
    /// </summary>
    static BraroRaTools()
    {
        IntPtr hdc = GetDC(IntPtr.Zero);
        using (Graphics gc = Graphics.FromHdc(hdc))
        {
            wspułczynnik_X_DPItoMM = (gc.DpiX / MM_PER_INCH);
            wspułczynnik_Y_DPItoMM = (gc.DpiY / MM_PER_INCH);
        }
        // The device context is released and the return value of ReleaseDC is not acted on.
        if (ReleaseDC(IntPtr.Zero, hdc) != 0) { }
    }

    /// <summary>
    /// Portrait overload of CorectScale.
    /// </summary>
    internal static void CorectScale(Graphics gg, PaperSize page)
    {
        CorectScale(gg, page, false);

    }
    /// <summary>
    /// A4 uses its nominal size; any other paper takes its size from the PaperSize, which is given
    /// in hundredths of an inch.
    /// </summary>
    internal static void CorectScale(Graphics gg, PaperSize page, bool landscape)
    {
        float widthInMilimeter = 0;
        float heightInMilimeter = 0;
        // Only A4 is special-cased. For any other kind, a Letter page of 850 x 1100 hundredths of
        // an inch becomes 215.9 x 279.4 mm.
        switch (page.Kind)
        {
            case PaperKind.A4:
                widthInMilimeter = 210;
                heightInMilimeter = 297;
                break;
            default:
                widthInMilimeter = (float)(page.Width * MM_PER_INCH / 100.0);
                heightInMilimeter = (float)(page.Height * MM_PER_INCH / 100.0);
                break;
        }
        // The factors are the page size in hundredths of an inch divided by the size in
        // millimetres, about 3.94 for every paper. Landscape keeps each dimension paired with its
        // own millimetre size and only swaps which factor is X and which is Y.
        if (landscape)
        {
            wspułczynnik_X_DPItoMM = page.Height / heightInMilimeter;
            wspułczynnik_Y_DPItoMM = page.Width / widthInMilimeter;
        }
        else
        {
            wspułczynnik_X_DPItoMM = page.Width / widthInMilimeter;
            wspułczynnik_Y_DPItoMM = page.Height / heightInMilimeter;
        }
    }

#region Convert to pixels & mm

    /// <summary>
    /// Convert.ToInt32 rounds to the nearest integer, with halves going to even. For example, 10 mm
    /// at 3.78 px/mm gives 37.8, which becomes 38.
    /// </summary>
    internal static int ConvertToPixelX(int valueIn_mm)
    { return Convert.ToInt32(valueIn_mm * wspułczynnik_X_DPItoMM); }
    internal static int ConvertToPixelY(int valueIn_mm)
    { return Convert.ToInt32(valueIn_mm * wspułczynnik_Y_DPItoMM); }

    internal static int ConvertToPixelX(double valueIn_mm)
    { return Convert.ToInt32(valueIn_mm * wspułczynnik_X_DPItoMM); }
    internal static int ConvertToPixelY(double valueIn_mm)
    { return Convert.ToInt32(valueIn_mm * wspułczynnik_Y_DPItoMM); }

    internal static int ConvertToPixelX(decimal valueIn_mm)
    { return Convert.ToInt32(decimal.ToDouble(valueIn_mm) * wspułczynnik_X_DPItoMM); }
    internal static int ConvertToPixelY(decimal valueIn_mm)
    { return Convert.ToInt32(decimal.ToDouble(valueIn_mm) * wspułczynnik_Y_DPItoMM); }

    /// <summary>
    /// The float versions return the scaled value without rounding.
    /// </summary>
    internal static float ConvertToPixelXf(int valueIn_mm)
    { return Convert.ToSingle(valueIn_mm * wspułczynnik_X_DPItoMM); }
    internal static float ConvertToPixelYf(int valueIn_mm)
    { return Convert.ToSingle(valueIn_mm * wspułczynnik_Y_DPItoMM); }

    internal static float ConvertToPixelXf(double valueIn_mm)
    { return Convert.ToSingle(valueIn_mm * wspułczynnik_X_DPItoMM); }
    internal static float ConvertToPixelYf(double valueIn_mm)
    { return Convert.ToSingle(valueIn_mm * wspułczynnik_Y_DPItoMM); }

    internal static float ConvertToPixelXf(decimal valueIn_mm)
    { return Convert.ToSingle(decimal.ToDouble(valueIn_mm) * wspułczynnik_X_DPItoMM); }
    internal static float ConvertToPixelYf(decimal valueIn_mm)
    { return Convert.ToSingle(decimal.ToDouble(valueIn_mm) * wspułczynnik_Y_DPItoMM); }


    /// <summary>
    /// Inverse conversion: 38 px / 3.78 ≈ 10.05, which rounds to 10 mm, so a round trip can differ
    /// by a millimetre.
    /// </summary>
    internal static int ConvertPixelXToMM(int valueInPixel)
    { return Convert.ToInt32(valueInPixel / wspułczynnik_X_DPItoMM); }
    internal static int ConvertPixelYToMM(int valueInPixel)
    { return Convert.ToInt32(valueInPixel / wspułczynnik_Y_DPItoMM); }

    internal static int ConvertPixelXToMM(double valueInPixel)
    { return Convert.ToInt32(valueInPixel / wspułczynnik_X_DPItoMM); }
    internal static int ConvertPixelYToMM(double valueInPixel)
    { return Convert.ToInt32(valueInPixel / wspułczynnik_Y_DPItoMM); }



#endregion

#region Roman number converter

    /// <summary>
    /// Values above 3000 return an empty string, and zero or negative values also produce an empty
    /// string because no digit is above zero.
    /// </summary>
    internal static string ToRomaValueString(int value)
    {
        if (value > 3000) return "";

        // The row is the digit minus one and the column is the place (thousands, hundreds, tens,
        // units). The thousands column only has entries for 1 to 3.
        string[,] wynik = new string[,] { 
            {"M", "C", "X", "I"}, {"MM", "CC", "XX", "II"}, {"MMM", "CCC", "XXX", "III"}, 
            {null, "CD", "XL", "IV"}, {null, "D","L", "V"}, {null, "DC", "LX", "VI"}, 
            {null, "DCC", "LXX", "VII"}, {null, "DCCC", "LXXX", "VIII"}, {null, "CM", "XC",  "IX"}};
        StringBuilder str = new StringBuilder(15);
        // Tracing 1994: the place values 1000, 100, 10 and 1 give digits 1, 9, 9 and 4. These map
        // to "M", "CM", "XC" and "IV", giving "MCMXCIV".
        for (int i = 0; i < 4; i++)
        {
            int pow = (int)Math.Pow(10, (3 - i));
            int val = value / pow;
            value -= val * pow;
            if (val > 0)
                str.Append(wynik[val - 1, i]);
        }
        return str.ToString();
    }

#endregion

#region Make Image to grayscale

    /// <summary>
    /// Each output colour channel becomes 0.3R + 0.59G + 0.11B and alpha is kept. On any exception
    /// the error is logged and the unchanged original bitmap is returned.
    /// </summary>
    public static Bitmap MakeColorImageToGrayscale(Bitmap original)
    {
  
        try
        {
            //create a blank bitmap the same size as original
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);
            //get a graphics object from the new image
            Graphics g = Graphics.FromImage(newBitmap);

            //create the grayscale ColorMatrix
            ColorMatrix colorMatrix = new ColorMatrix(
                new float[][]{
                new float[] {.3f, .3f, .3f, 0, 0},
                new float[] {.59f, .59f, .59f, 0, 0},
                new float[] {.11f, .11f, .11f, 0, 0},
                new float[] {0, 0, 0, 1, 0},
                new float[] {0, 0, 0, 0, 1}});

            //create some image attributes
            ImageAttributes attributes = new ImageAttributes();

            //set the color matrix attribute
            attributes.SetColorMatrix(colorMatrix);

            //draw the original image on the new image
            //using the grayscale color matrix
            g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
               0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);

            //dispose the Graphics object
            g.Dispose();
            return newBitmap;
        }
        catch (Exception exp)
        {
            Logger.WriteError(String.Concat("MakeColorImageToGrayscale: ", exp.Message));
        }
        return original;
    }

    public static Image MakeColorImageToGrayscale(Image original)
    {
        // The image is copied into a new Bitmap first, so the caller's image is never drawn on.
        // The result is either the grayscale bitmap or, on failure, that copy.
        Bitmap temp = new Bitmap(original);
        temp = BraroRaTools.MakeColorImageToGrayscale(temp);
        return temp;
    }


#endregion

#region ResizeImage

    public static Image ResizeProportionalImage(Image imgToResize, Size size)
    {
        // A null image yields a white blank bitmap of the requested size.
        if (imgToResize == null)
        {
            imgToResize = new Bitmap(size.Width, size.Height);
            Graphics gg = Graphics.FromImage(imgToResize);
            gg.Clear(Color.White);
            gg.Flush();
            gg.Dispose();
            return imgToResize;
        }
        int sourceWidth = imgToResize.Width;
        int sourceHeight = imgToResize.Height;

        float nPercent = 0;
        float nPercentW = 0;
        float nPercentH = 0;

        nPercentW = ((float)size.Width / (float)sourceWidth);
        nPercentH = ((float)size.Height / (float)sourceHeight);
        // The smaller ratio is used so that the whole image fits inside the requested size without
        // distortion.
        if (nPercentH < nPercentW)
            nPercent = nPercentH;
        else
            nPercent = nPercentW;

        int destWidth = (int)(sourceWidth * nPercent);
        // Both sides are rounded down to a multiple of 4. For example, 800x600 into 300x300 uses a
        // ratio of 0.375, giving 300x225 and then 300x224.
        destWidth -= destWidth % 4;
        int destHeight = (int)(sourceHeight * nPercent);
        destHeight -= destHeight % 4;

        Bitmap b = new Bitmap(destWidth, destHeight);
        Graphics g = Graphics.FromImage((Image)b);
        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

        g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
        g.Flush();
        g.Dispose();
        return (Image)b;
    }



#endregion

#region ConvertWyrownanie

    /// <summary>
    /// Left-aligned cells map to Near and right-aligned cells map to Far. Centre alignments and any
    /// other value map to Center.
    /// </summary>
    public static StringAlignment ConvertAlignment(DataGridViewContentAlignment wyrownanie)
    {
        switch (wyrownanie)
        {
            case DataGridViewContentAlignment.TopLeft:
            case DataGridViewContentAlignment.MiddleLeft:
            case DataGridViewContentAlignment.BottomLeft:
                return StringAlignment.Near;
            case DataGridViewContentAlignment.TopRight:
            case DataGridViewContentAlignment.MiddleRight:
            case DataGridViewContentAlignment.BottomRight:
                return StringAlignment.Far;
        }
        return StringAlignment.Center;
    }

#endregion

#region Validate NIP

    public static bool ValidateNIP(string nip)
    {
        try
        {
            // Surrounding spaces and dashes are removed first, so "123-456-32-18" is checked as
            // "1234563218".
            nip = nip.Trim().Replace("-", null);
            if (nip.Length != 10) return false;
            long number;
            if (!long.TryParse(nip, out number)) return false;
            // The first nine digits are weighted 6,5,7,2,3,4,5,6,7. For 1234563218 the sum is 118,
            // and 118 mod 11 = 8, which matches the last digit.
            int sum = int.Parse(nip[0]+"") * 6 +
                      int.Parse(nip[1]+"") * 5 +
                      int.Parse(nip[2]+"") * 7 +
                      int.Parse(nip[3]+"") * 2 +
                      int.Parse(nip[4]+"") * 3 +
                      int.Parse(nip[5]+"") * 4 +
                      int.Parse(nip[6]+"") * 5 +
                      int.Parse(nip[7]+"") * 6 +
                      int.Parse(nip[8]+"") * 7;
            number = sum % 11;
            // A remainder of 10 is treated as a check digit of 0.
            if (number == 10)
                number = 0;

            return (number == int.Parse(nip[9] + ""));
        }
        catch (Exception)
        { /* do nothing */ }
        // Reached for null input or a sign character that passed long.TryParse but fails int.Parse
        // on a single character. All of these give false.
        return false;
    }
#endregion

#region Validate EMail
    public static bool ValidateEMail(string email)
    {
            // The local part is dotted runs of allowed characters or a quoted string. The domain
            // is a bracketed four-part number or labels ending in a top-level part of at least two
            // letters. Null input throws from IsMatch.
            string check_string = @"^(([^<>()[\]\\.,;:\s@\""]+(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$";
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(check_string);
            return re.IsMatch(email);
    }
#endregion


}
