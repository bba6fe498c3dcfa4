using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WNAEdit
{
    /// <summary>
    /// The recognised ink image with the boxes of the selected characters drawn over it.
    /// </summary>
    public class InkShow : Grid
    {
        private readonly System.Windows.Controls.Image m_Image = new System.Windows.Controls.Image { Stretch = Stretch.Fill };
        private readonly Canvas m_Boxes = new Canvas();

        public InkShow()
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Children.Add(m_Image);
            Children.Add(m_Boxes);
        }

        public ImageSource ImgSource
        {
            set { m_Image.Source = value; }
        }

        public FrameworkElement Box
        {
            get { return this; }
        }

        public void AddRectangle(Rect rect)
        {
            Rectangle box = new Rectangle { Width = rect.Width, Height = rect.Height, Stroke = Brushes.Red, StrokeThickness = 2 };
            Canvas.SetLeft(box, rect.Left);
            Canvas.SetTop(box, rect.Top);
            m_Boxes.Children.Add(box);
        }

        public void ClearRectangle()
        {
            m_Boxes.Children.Clear();
        }
    }
}
