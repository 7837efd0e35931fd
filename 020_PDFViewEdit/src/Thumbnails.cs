/*
 * Scrollable vertical list of page thumbnails that loads page images lazily and reports clicks.
 * CreateThumbnails builds one Thumbnail per page and sets the scrollable area. OnPaint draws only
 * the items that cross the clip rectangle and fetches an image through GetImage the first time an
 * item is drawn. OnMouseClick maps a click to an index and raises IndexChanged, while Select moves
 * the highlight and scrolls the item into view. All geometry follows GetItemRect, where item i
 * starts at distance/2 + i * (size + 22 + distance).
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Vintasoft.Imaging;

namespace PDFViewEdit
{
    /// <summary>
    /// Элемент управления для навигации по страницам.
    /// </summary>
    public class Thumbnails : System.Windows.Forms.UserControl
    {
        public event GetImageDelegate GetImage;
        public event IndexChangedDelegate IndexChanged;
		private int selected = -1;
		private string pageText = Properties.Resources.page;
		/// <summary>
		/// Разделитель.
		/// </summary>
		private int thumbnailDistance = 16;
		/// <summary>
		/// Размер.
		/// </summary>
		private int thumbnailSize = 96;
		/// <summary>
		/// Создает список мини изображений.
		/// </summary>
		public Thumbnails()
		{
			InitializeComponent();
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string PageText
		{
			get
			{
				return pageText;
			}
			set
			{
				pageText = value;
			}
		}
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (IndexChanged != null && thumbnails.Count>0)
			{
				// AutoScrollPosition is zero or negative, so subtracting it turns the click into a
				// content coordinate.
				int t = e.Y- AutoScrollPosition.Y;
				if (t>thumbnailDistance/2)
				{
					// With size 96 and distance 16 the pitch is 134: a click at content y 150
					// gives index 1, whose rect spans 142 to 260, so IndexChanged(1) is raised; y
					// 130 gives index 0, spanning 8 to 126, and falls in the gap, so nothing is
					// raised. The highlight itself moves only when Select is called.
					int i = (t-thumbnailDistance/2) / (thumbnailSize + 2 + 20 + thumbnailDistance);
					if (i>=0 && i<thumbnails.Count)
					{
						Rectangle rect = GetItemRect(i,false);
						if (rect.Top<t && rect.Bottom>t)
						{
							IndexChanged(i);
						}
					}
				}
			}
		}
        /// <summary>
        /// Расстояние между кртинками.
        /// </summary>
        public int ThumbnailDistance
        {
            get
            {
                return this.thumbnailDistance;
            }
            set
            {
                this.thumbnailDistance =  value;
            }
        }
        /// <summary>
        /// Размер картинок.
        /// </summary>
        public int ThumbnailSize
        {
            get
            {
                return thumbnailSize;
            }
            set
            {
                // Existing Thumbnail objects keep the size they were built with, so a new value
                // takes full effect after the next CreateThumbnails.
                thumbnailSize = value;
            }
        }
        /// <summary>
        /// Выбирает страницу.
        /// </summary>
        public void Select(int index)
        {
            // Clears the old highlight first by resetting selected and repainting the old item's
            // on-screen rectangle.
            if (selected >= 0)
            {
                int old = selected;
                selected = -1;
                Invalidate(GetItemRect(old, true));
            }
            if (index >= 0)
            {
                selected = index;
                Rectangle rect = GetItemRect(index, false);
                // Scrolls up or down just enough to show the item with a half-gap margin; the
                // setter takes positive offsets, hence the negated X. A negative index only clears
                // the selection.
                if (rect.Top < -AutoScrollPosition.Y + thumbnailDistance / 2)
                {
                    AutoScrollPosition = new Point(
                        -AutoScrollPosition.X,
                        rect.Top - thumbnailDistance / 2
                    );
                }
                else if (rect.Bottom > - AutoScrollPosition.Y + ClientRectangle.Height + thumbnailDistance / 2)
                {
                    AutoScrollPosition = new Point(
                        -AutoScrollPosition.X,
                        rect.Bottom + thumbnailDistance / 2 - ClientRectangle.Height
                    );
                }
                Invalidate(GetItemRect(selected, true));
            }
        }

        /// <summary>
        /// Delegate которое вызывается при получении изображения для каждой страницы.
        /// </summary>
        public delegate VintasoftImage GetImageDelegate(int index, Size size);

        /// <summary>
        /// Delegate которое вызывается при изменении страницы.
        /// </summary>
        public delegate void IndexChangedDelegate(int index);

        /// <summary>
        /// Очищает картинки.
        /// </summary>
        public void ClearThumbnails()
        {
            foreach (Thumbnail thumbnail in thumbnails)
            {
				if (thumbnail != null)
				{
					thumbnail.Dispose();
				}
            }
			thumbnails.Clear();
        }
        /// <summary>
        /// Создает картинки.
        /// </summary>
        public void CreateThumbnails(int count)
        {
            ClearThumbnails();

            for (int i = 0; i < count; i++)
            {
                thumbnails.Add(new Thumbnail(i,thumbnailSize,pageText,Font));
            }
            // The scrollable height ends half a gap below the last item, matching the half gap
            // above the first one.
            Rectangle allRect = GetItemRect(thumbnails.Count - 1, true);
            AutoScrollMinSize = new Size(allRect.Right, allRect.Bottom + thumbnailDistance / 2);
            AutoScrollPosition = new Point(0, 0);
			Invalidate();
		}
		/// <summary>
		/// Набор картинок.
		/// </summary>
		private List<Thumbnail> thumbnails = new List<Thumbnail>();
		/// <summary>
		/// При перерисовке окна.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
            if (thumbnails.Count == 0)
			{
				return;
			}
			Rectangle rect = e.ClipRectangle;
			rect.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);

			// первый и конечный элементы для прорисовки
			int t = (rect.Top - thumbnailDistance / 2 ) / ( thumbnailSize + 22 + thumbnailDistance);
            if (t<0)
            {
                t = 0;
            }
			// The last index allows for the item height (size + 22), so partly visible items are
			// kept; e.g. a clip spanning content 0 to 300 with size 96 and distance 16 gives t = 0
			// and b = (300 - 8 - 118) / 134 + 1 = 2, so items 0 to 2 are drawn.
			int b = (rect.Bottom - thumbnailDistance / 2 - thumbnailSize  - 22) / (thumbnailSize + 22 + thumbnailDistance) + 1;
            if (b >= thumbnails.Count)
            {
                b = thumbnails.Count-1;
            }
			for (int i=t;i<=b;i++)
            {
                Thumbnail thumbnail = thumbnails[i];
                // Images are requested once, at size × size; without a GetImage subscriber the
                // status stays none and the request is made again on later paints.
                if (thumbnail.ImageStatusValue == Thumbnail.ImageStatus.none)
                {
                    if (GetImage != null)
                    {
                        thumbnail.SetImage(GetImage(i, new Size(thumbnailSize, thumbnailSize)));
                    }
                }
				thumbnail.Draw(e.Graphics, GetItemRect(i,true).Location, i==selected);
			}
		}
        /// <summary>
        /// Получить координаты картники по индексу.
        /// </summary>
		private Rectangle GetItemRect(int index,bool autoscroll)
		{
			int y = thumbnailDistance / 2 + index * (thumbnailSize + 2 + 20 + thumbnailDistance);
			// Centres the item horizontally and pins it to the left edge when the control is
			// narrower than an item.
			int x = ClientRectangle.Width/2 - thumbnailSize / 2-1;
			if (x<0)
			{
				x = 0;
			}
			Rectangle ret = new Rectangle(x, y,
				thumbnailSize + 2,
				thumbnailSize + 2 + 20
				);
			// With autoscroll the rect is in client coordinates, for drawing and invalidation;
			// without it, in content coordinates, for hit tests and scroll math.
			if (autoscroll)
			{
			    ret.Offset(AutoScrollPosition);
			}
			return ret;
		}

		/// <summary>
		/// Освободить  ресурсы.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Инициализация элементов.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Thumbnails
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Name = "Thumbnails";
			this.Size = new System.Drawing.Size(226, 529);
			this.ResumeLayout(false);
		}
		private System.ComponentModel.IContainer components;
	}
}
