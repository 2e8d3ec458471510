using System.Drawing;
using System.Windows.Forms;

namespace pelnovel
{
    /// <summary>
    /// A combo box that draws the image of the same index from its image list before each item's
    /// text.
    /// </summary>
    public class ImageListComboBox : ComboBox
    {
        public ImageListComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        /// <summary>The images of the items, by item index.</summary>
        public ImageList ImageList
        {
            get { return imageList; }
            set
            {
                imageList = value;
                if (value != null && value.ImageSize.Height > ItemHeight)
                    ItemHeight = value.ImageSize.Height;
            }
        }

        private ImageList imageList;

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                int left = e.Bounds.Left;
                if (ImageList != null && e.Index < ImageList.Images.Count)
                {
                    ImageList.Draw(e.Graphics, left, e.Bounds.Top, e.Index);
                    left += ImageList.ImageSize.Width + 2;
                }
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font,
                    new Rectangle(left, e.Bounds.Top, e.Bounds.Right - left, e.Bounds.Height), e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
