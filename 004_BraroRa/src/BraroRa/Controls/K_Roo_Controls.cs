using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BraroRa.Controls
{
    /// <summary>
    /// Table layout panel that paints composited and double-buffered, so redrawing cells do not
    /// flicker.
    /// </summary>
    public class DoubleBufferedTableLayoutPanel : TableLayoutPanel
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_COMPOSITED makes Windows paint this window and its children bottom-up into
                // one off-screen buffer.
                cp.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
                return cp;
            }
        }

        public DoubleBufferedTableLayoutPanel()
        {
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.UpdateStyles();
        }
    }

    /// <summary>
    /// Tree view that draws each node itself: fill, dotted lines, expand sign, image and text.
    /// </summary>
    [ToolboxBitmap(typeof(TreeView))]
    public class KryptonTreeViewFlat : TreeView
    {
        #region Designer Parts

        private System.Windows.Forms.ImageList ilSigns;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList ilCheckBoxes;

        #endregion Designer Parts

        public enum ExpandIconStyle
        {
            Old,
            Metro
        }

        private bool noPaint;

        public KryptonTreeViewFlat()
        {
            SetStyle(ControlStyles.ResizeRedraw
                   | ControlStyles.AllPaintingInWmPaint
                   | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
            DrawMode = TreeViewDrawMode.OwnerDrawAll;
            InitializeComponent();
            // ImageList is still null here, so the setter keeps 32. GetCollapsIcon then picks the
            // 32-pixel Metro signs.
            Indent = 32; //INDENT BETWEEN THIS LEVEL AND PREV
        }

        private Color _HotBackColor = Color.Gray;

        [Browsable(true), Category("Appearance-Extended")]
        public Color HotBackColor
        {
            get => _HotBackColor;
            set
            {
                _HotBackColor = value;
                Invalidate();
            }
        }

        private Color _HotTextColor = Color.Gray;

        [Browsable(true), Category("Appearance-Extended")]
        public Color HotTextColor
        {
            get => _HotTextColor;
            set
            {
                _HotTextColor = value;
                Invalidate();
            }
        }

        private Color _SelectedTextColor = Color.Gray;

        [Browsable(true), Category("Appearance-Extended")]
        public Color SelectedTextColor
        {
            get => _SelectedTextColor;
            set
            {
                _SelectedTextColor = value;
                Invalidate();
            }
        }

        private Color _SelectedBackColor = Color.Gray;

        [Browsable(true), Category("Appearance-Extended")]
        public Color SelectedBackColor
        {
            get => _SelectedBackColor;
            set
            {
                _SelectedBackColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// While an ImageList is set, any assigned value is replaced by the image width. For
        /// example, 16-pixel images force Indent to 16.
        /// </summary>
        private new int Indent
        {
            get => base.Indent;
            set
            {
                if (base.ImageList != null)
                    base.Indent = base.ImageList.ImageSize.Width;
                else
                    base.Indent = value;
            }
        }

        /// <summary>
        /// Assigning a list also resets Indent to its image width. Assigning null leaves Indent at
        /// its last value.
        /// </summary>
        public new ImageList ImageList
        {
            get => base.ImageList;
            set
            {
                base.ImageList = value;
                if (value != null)
                    Indent = value.ImageSize.Width;
            }
        }

        /// <summary>
        /// Write-only. While it is true, both OnDrawNode and OnPaint skip drawing.
        /// </summary>
        public bool NoPaint
        {
            set => noPaint = value;
        }

        /// <summary>
        /// Layout and painting are held from here until OnAfterExpand, so the new child rows appear
        /// in one repaint. A cancelled expansion never reaches OnAfterExpand, so it ends the hold here.
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            // prevent flicker
            SuspendLayout();
            noPaint = true;
            base.OnBeforeExpand(e);
            if (e.Cancel)
            {
                ResumeLayout();
                noPaint = false;
            }
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            ResumeLayout();
            // Painting must be re-enabled before Refresh, or the forced repaint would draw
            // nothing.
            noPaint = false;
            Refresh();
        }

        /// <summary>
        /// The size is given in points, so the result does not depend on the source unit. For
        /// example, 9pt at scale 1.5 gives 13.5pt.
        /// </summary>
        private Font GetScaledFont(Graphics g, Font f, float scale)
        {
            //Font returned will have a PointSize` = x * scale.
            return new Font(f.FontFamily, f.SizeInPoints * scale, f.Style,
                            GraphicsUnit.Point, f.GdiCharSet, f.GdiVerticalFont);
        }

        private Rectangle GetScaledRect(Graphics g, Rectangle r, float scale)
        {
            //Rectangle returned will have:
            //    Rectangle.X = x*scale
            //    Rectangle.Y = y*scale
            //    Rectangle.Width = width*scale
            //    Rectangle.Height = height*scale

            int x = (int)Math.Ceiling(r.X * scale);
            // Each value is rounded up. For example, 5 at scale 1.5 gives 8.
            int y = (int)Math.Ceiling(r.Y * scale);
            int w = (int)Math.Ceiling(r.Width * scale);
            int h = (int)Math.Ceiling(r.Height * scale);

            return new Rectangle(x, y, w, h);
        }

        public ExpandIconStyle ExpandStyle { get; set; }

        /// <summary>
        /// Returns an index into ilSigns. For Metro, expanded nodes get Minus 16/24/32 (4/5/6) and
        /// collapsed nodes get Plus 16/24/32 (7/8/9), matched to Indent. Any other width falls back
        /// to the 24 image. Otherwise the Vista signs: minus (3) expanded, plus (2) collapsed.
        /// </summary>
        private int GetCollapsIcon(bool expand)
        {
            if (expand)
            {
                if (ExpandStyle == ExpandIconStyle.Metro)
                {
                    switch (Indent)
                    {
                        case 16:
                            return 4;

                        case 24:
                            return 5;

                        case 32:
                            return 6;
                    }
                    return 5;
                }
                else
                {
                    return 3;
                }
            }
            else
            {
                if (ExpandStyle == ExpandIconStyle.Metro)
                {
                    switch (Indent)
                    {
                        case 16:
                            return 7;

                        case 24:
                            return 8;

                        case 32:
                            return 9;
                    }
                    return 8;
                }
                else
                {
                    return 2;
                }
            }
        }

        /// <summary>
        ///  Use this event for custom drawing the TreeView with target of flicker free
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            if (noPaint)
                return;

            //
            // SHOW CUSTOM LINES
            //

            Color bkClr = this.BackColor, foreClr = this.ForeColor;
            //BACK FILL COLOR
            if ((e.State & TreeNodeStates.Hot) != 0)
            {
                bkClr = _HotBackColor;
                foreClr = _HotTextColor;
            }
            else if ((e.State & TreeNodeStates.Selected) != 0)
            {
                bkClr = _SelectedBackColor;
                foreClr = _SelectedTextColor;
            }
            else
                e.DrawDefault = true; //LET THE BASE CLASS HANDLE THE REST OF TREE PAINT

            //NOW FILL THE RECTABLE WITH THIS COLOR AND CONSIDER- NODE ITEM HEIGHT/ NO OF LINES and INDENT
            Rectangle r = e.Bounds;
            r.Height -= 1; //just like listview last line is retained to guess actual drawing bounds
            r.Width -= 1;
            e.Graphics.FillRectangle(new SolidBrush(bkClr), r);

            //CONFIGURE DRAWING AREA
            //block icons and line drawing
            r.Offset(ItemHeight / 4, 0);

            // Horizontal start is ItemHeight/4 plus Indent per level. With ItemHeight 20, Indent
            // 32 and level 2, that is 5 + 64 = 69 pixels.
            if (e.Node.Level != 0)
                r.Offset((Indent * e.Node.Level), 0); //type of indent

            if (ShowLines)
            {
                //LINES - THEN ICONS TO COME ON THE LINES - AFTER THAT TEXT BOUNDS GETS
                var p = new Pen(LineColor, 1f);
                p.DashStyle = DashStyle.Dot;

                // DRAW A SHORT VLINE FOR A NODE TO THE TOP
                if ((e.Node.Level > 0) || (e.Node.Index > 0)) //no line for 1st level, first node
                {
                    e.Graphics.DrawLine(p, r.X, r.Y, r.X, r.Y + ItemHeight / 2);
                }

                // DRAW A HALF VLINE FOR SHOWING THE BOTTOM OF THE NODE ON NEXT NODE
                //in a way like ListView reports last line extra, so that bottom/
                //extreme also shows like it could have been clicked
                if (e.Node.NextNode != null)
                {
                    // The lower half is drawn only when a sibling follows, so the last child's
                    // line stops at its branch.
                    e.Graphics.DrawLine(p, r.X, r.Y + ItemHeight / 2, r.X, r.Bottom);
                }

                //
                // DRAW HORIZONTLINE
                if (Indent > ((ItemHeight / 2) + 2))
                {
                    // The stub runs from the trunk to Indent - ItemHeight/2 + 1. With Indent 32
                    // and ItemHeight 20, that is 23 pixels.
                    e.Graphics.DrawLine(p, r.X, r.Y + ItemHeight / 2, r.X + Indent - ItemHeight / 2 + 1, r.Y + ItemHeight / 2);
                }

                //READ NODE ICONS AND BOUNDS

                if (e.Node.Nodes.Count > 0)
                {
                    if (e.Node.IsExpanded)
                    {
                        // The sign is centred on the trunk line and vertically in the row. It is
                        // drawn Width by Width.
                        ilSigns.Draw(e.Graphics, r.X - ilSigns.ImageSize.Width / 2,
                            r.Y + ((ItemHeight - ilSigns.ImageSize.Height) / 2),
                            ilSigns.ImageSize.Width, ilSigns.ImageSize.Width, GetCollapsIcon(true));
                    }
                    else
                    {
                        ilSigns.Draw(e.Graphics, r.X - ilSigns.ImageSize.Width / 2,
                            r.Y + ((ItemHeight - ilSigns.ImageSize.Height) / 2),
                            ilSigns.ImageSize.Width, ilSigns.ImageSize.Width, GetCollapsIcon(false));
                    }
                }

                // Try to draw these parents tree line links as well
                // it gives a look that node is connect to its parent via cutom lines as well
                var parent = e.Node.Parent;
                // Each ancestor's trunk sits one Indent further left. It is drawn only when that
                // ancestor has a later sibling, so finished branches leave no line.
                var lvl = r.X - Indent;
                while (parent != null)
                {
                    // Draw a part of vertical line if needed
                    if (parent.NextNode != null)
                        e.Graphics.DrawLine(p, lvl, r.Y, lvl, r.Bottom);

                    // Next parent
                    parent = parent.Parent;
                    lvl -= Indent;
                }

                p.Dispose();
            }

            // Space for the sign is reserved even without lines or children, so images and text
            // line up across rows.
            r.Offset(ilSigns.ImageSize.Width, 0);

            //NODE ICON FROM IMAGELIST -- if supplied by-DrawMode may need to change
            Point imgP = r.Location;
            if (ImageList != null)
            {
                imgP.Y = imgP.Y + (ItemHeight - ImageList.ImageSize.Height) / 2; //ALIGN CENTER
                // Order of choice: the node's ImageIndex, then its ImageKey, then the tree's
                // ImageIndex. With none of them set, no image is drawn.
                if (e.Node.ImageIndex >= 0)
                {
                    ImageList.Draw(e.Graphics, imgP.X, imgP.Y,
                       ImageList.ImageSize.Width, ImageList.ImageSize.Height, e.Node.ImageIndex);
                }
                else if (!string.IsNullOrEmpty(e.Node.ImageKey))
                {
                    ImageList.Draw(e.Graphics, imgP.X, imgP.Y,
                         ImageList.ImageSize.Width, ImageList.ImageSize.Height,
                         ImageList.Images.IndexOfKey(e.Node.ImageKey));
                }
                else if (ImageIndex >= 0)
                {
                    ImageList.Draw(e.Graphics, imgP.X, imgP.Y,
                         ImageList.ImageSize.Width, ImageList.ImageSize.Height, ImageIndex);
                }

                // Text starts 2 pixels past the image.
                r.Offset(ImageList.ImageSize.Width + 2, 0);
            }
            //WRITE TREE NODE TEXT AS ENSLOSED IN THE RECTANGLE

            //GRAPHIC TEXT - NODE
            TextFormatFlags Flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
                                   | TextFormatFlags.PreserveGraphicsTranslateTransform;
            // NoPrefix shows an ampersand literally. VerticalCenter centres the text within the
            // row height.
            TextRenderer.DrawText(e.Graphics, e.Node.Text, this.Font, r, foreClr, Flags);

            e.Graphics.Flush(FlushIntention.Sync);

            // Cleared on every path, so the base class never draws over this node.
            e.DrawDefault = false; //here we drew all we thought necessary and avoided base.OnDrawNode
        }

        [System.Diagnostics.DebuggerStepThrough]
        private Rectangle NodeBounds(TreeNode node)
        {
            // A null node yields an empty rectangle, so clicks outside nodes select nothing.
            Rectangle NodeBounds = new Rectangle();
            if (!((node == null)))
            {
                NodeBounds = node.Bounds;
                if (!((node.Tag == null)))
                {
                    int offset = (int)this.CreateGraphics().MeasureString(node.Tag.ToString(), this.Font).Width + 6;
                    // Offset then inflate by half widens only the right edge. A 40-pixel offset
                    // shifts the rectangle right by 20 and grows it by 20 on each side, so the
                    // left edge stays put and the right edge moves 40.
                    NodeBounds.Offset((offset / 2), 0);
                    NodeBounds = System.Drawing.Rectangle.Inflate(NodeBounds, (offset / 2), 0);
                }
            }
            return NodeBounds;
        }

        [System.Diagnostics.DebuggerStepThrough]
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Selection changes only on clicks inside the node bounds. base.OnMouseDown is not
            // called, so MouseDown handlers do not fire.
            TreeNode node = this.GetNodeAt(e.X, e.Y);
            if (NodeBounds(node).Contains(e.X, e.Y))
            {
                this.SelectedNode = node;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!noPaint)
                base.OnPaint(e);
        }

        [System.Diagnostics.DebuggerStepThrough]
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Fills only the invalidated area with BackColor.
            pevent.Graphics.FillRectangle(new SolidBrush(this.BackColor), pevent.ClipRectangle);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Row height is the font height plus 4, raised to Indent + 2 when it falls below
            // Indent - 2. For example, font 15 with Indent 32 gives 19, which becomes 34.
            ItemHeight = System.Convert.ToInt32(Font.Height + 4);
            if ((ItemHeight < (Indent - 2)))
            {
                ItemHeight = (Indent + 2);
            }
        }

        /// <summary>
        /// Sign and checkbox images come from the resource file. The key names label the indices
        /// used by GetCollapsIcon.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KryptonTreeViewFlat));
            this.ilSigns = new System.Windows.Forms.ImageList(this.components);
            this.ilCheckBoxes = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            //
            // ilSigns
            //
            this.ilSigns.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSigns.ImageStream")));
            this.ilSigns.TransparentColor = System.Drawing.Color.Transparent;
            this.ilSigns.Images.SetKeyName(0, "XPPlus.png");
            this.ilSigns.Images.SetKeyName(1, "XPMinus.png");
            this.ilSigns.Images.SetKeyName(2, "VistaPlus.png");
            this.ilSigns.Images.SetKeyName(3, "VistaMinus.png");
            this.ilSigns.Images.SetKeyName(4, "Minus16.png");
            this.ilSigns.Images.SetKeyName(5, "Minus24.png");
            this.ilSigns.Images.SetKeyName(6, "Minus32.png");
            this.ilSigns.Images.SetKeyName(7, "Plus16.png");
            this.ilSigns.Images.SetKeyName(8, "Plus24.png");
            this.ilSigns.Images.SetKeyName(9, "Plus32.png");
            //
            // ilCheckBoxes
            //
            this.ilCheckBoxes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilCheckBoxes.ImageStream")));
            this.ilCheckBoxes.TransparentColor = System.Drawing.Color.Transparent;
            this.ilCheckBoxes.Images.SetKeyName(0, "XpNotChecked.gif");
            this.ilCheckBoxes.Images.SetKeyName(1, "XpChecked.gif");
            this.ilCheckBoxes.Images.SetKeyName(2, "VistaNotChecked.png");
            this.ilCheckBoxes.Images.SetKeyName(3, "VistaChecked.png");
            this.LineColor = System.Drawing.Color.Black;
            //
            // KryptonTreeViewFlat
            //
            this.ResumeLayout(false);
        }
    }
}
