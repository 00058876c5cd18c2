using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BraroRa.Controls;
using KryptonMessageBoxEx;
using Xunit;

namespace Tests.BraroRa
{
    // The message box is a window: it runs with the configurator's window tests, never beside them on
    // another thread (Windows Forms and libgdiplus under Mono are not made for two UI threads at once).
    [Collection("PAT configurator files")]
    public class BraroRaTests
    {
        [Fact]
        public void MessageBoxHelperReturnsTheButtonPressed()
        {
            // Presses "No" once the box is up.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    Control no = form.Controls.Find("No", true).FirstOrDefault();
                    if (no != null)
                    {
                        timer.Stop();
                        ((Button)no).PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
            DialogResult result = MessageBoxHelper.Show("Keep the changes?", "Test", MessageBoxButtons.YesNo, MessageBoxIcon.Question, null, null);
            timer.Dispose();
            Assert.Equal(DialogResult.No, result);
        }

        [Fact]
        public void TreeViewFlatDrawsTheSelectedNodeInItsColour()
        {
            KryptonTreeViewFlat tree = RedSelectedTree();
            // Past the text the row is filled only when the tree draws its nodes itself.
            Assert.Equal(Color.Red.ToArgb(), DrawnPastTheText(tree, null).ToArgb());
        }

        [Fact]
        public void TreeViewFlatStillDrawsAfterAnExpansionIsCancelled()
        {
            KryptonTreeViewFlat tree = RedSelectedTree();
            tree.Nodes[0].Nodes.Add("PAT-815");
            tree.BeforeExpand += (sender, e) => e.Cancel = true;
            Color colour = DrawnPastTheText(tree, () => tree.Nodes[0].Expand());
            Assert.False(tree.Nodes[0].IsExpanded);
            Assert.Equal(Color.Red.ToArgb(), colour.ToArgb());
        }

        [Fact]
        public void TreeViewFlatDrawsANodeWithNoImageChosen()
        {
            KryptonTreeViewFlat tree = new KryptonTreeViewFlat();
            tree.ImageList = new ImageList();
            tree.ImageList.Images.Add(new Bitmap(16, 16));
            // Neither the node nor the tree chooses an image; drawing the node must not throw.
            tree.Nodes.Add("Meters");
            DrawnPastTheText(tree, null);
        }

        private static KryptonTreeViewFlat RedSelectedTree()
        {
            KryptonTreeViewFlat tree = new KryptonTreeViewFlat();
            tree.HideSelection = false;
            tree.SelectedBackColor = Color.Red;
            tree.Nodes.Add("Meters");
            return tree;
        }

        // Shows the tree in a window (the first node selected), runs 'shown', draws the tree and
        // returns the colour just past the first node's text.
        private static Color DrawnPastTheText(KryptonTreeViewFlat tree, Action shown)
        {
            Form form = new Form();
            tree.Dock = DockStyle.Fill;
            form.Controls.Add(tree);
            tree.SelectedNode = tree.Nodes[0];
            form.Show();
            if (shown != null)
            {
                shown();
            }
            Bitmap bitmap = new Bitmap(tree.Width, tree.Height);
            tree.DrawToBitmap(bitmap, new Rectangle(0, 0, tree.Width, tree.Height));
            Rectangle row = tree.Nodes[0].Bounds;
            form.Dispose();
            return bitmap.GetPixel(row.Right + 5, row.Top + row.Height / 2);
        }

        [Fact]
        public void ImageConverterMakesA1BitBitmap()
        {
            // 8 x 2: the top row black, the bottom row white.
            Bitmap bitmap = new Bitmap(8, 2);
            for (int x = 0; x < 8; x++)
            {
                bitmap.SetPixel(x, 0, Color.Black);
                bitmap.SetPixel(x, 1, Color.White);
            }
            byte[] file = PrinterImageConverter.ImageConverter.GetByteArray(bitmap);

            Assert.Equal((byte)'B', file[0]);
            Assert.Equal((byte)'M', file[1]);
            // 14 + 40 header bytes, a 2-entry palette, then two 4-byte rows.
            Assert.Equal(62 + 8, file.Length);
            Assert.Equal(62 + 8, BitConverter.ToInt32(file, 2));
            Assert.Equal(62, BitConverter.ToInt32(file, 10));
            Assert.Equal(8, BitConverter.ToInt32(file, 18));
            Assert.Equal(2, BitConverter.ToInt32(file, 22));
            Assert.Equal(1, BitConverter.ToInt16(file, 28));
            // Rows are stored bottom-up: the white row first, all ones; the black row's 8 pixels are
            // zeros, and its padding stays white.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF }, file.Skip(62).ToArray());
        }

        [Fact]
        public void BraroraUnitParsesAndConvertsAValueWithAPrefix()
        {
            decimal value;
            EnumUnit unit;
            EnumPrefix prefix;
            Assert.True(BraroraUnit.TryParse("[2 kΩ]", out value, out unit, out prefix));
            Assert.Equal(2m, value);
            Assert.Equal(EnumUnit.Ω, unit);
            Assert.Equal(EnumPrefix.k, prefix);
            Assert.Equal("2000 Ω", BraroraUnit.ConvertString("2 kΩ", EnumPrefix.NaN, null, "?"));
            Assert.Equal("500 mA", BraroraUnit.ConvertString("0,5 A", EnumPrefix.m, "0", "?"));
            Assert.Equal(0.25m, BraroraUnit.ConvertFromTo(250m, EnumPrefix.m, EnumPrefix.NaN, 2));
        }

        [Fact]
        public void BraroraUnitGivesTheDefaultForAValueItCannotParse()
        {
            decimal value;
            EnumUnit unit;
            EnumPrefix prefix;
            Assert.False(BraroraUnit.TryParse("n/a", out value, out unit, out prefix));
            Assert.Equal("---", BraroraUnit.ConvertString("n/a", EnumPrefix.k, null, "---"));
        }
    }
}
