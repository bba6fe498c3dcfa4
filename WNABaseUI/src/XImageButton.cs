using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace WNABaseUI
{
    /// <summary>
    /// A button that shows the image NormalImage names, and PressedImage while it is pressed;
    /// without an image it shows its Content (its text).
    /// </summary>
    public class XImageButton : Button
    {
        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register(
            "NormalImage", typeof(string), typeof(XImageButton), new PropertyMetadata(null, OnImageChanged));
        public static readonly DependencyProperty PressedImageProperty = DependencyProperty.Register(
            "PressedImage", typeof(string), typeof(XImageButton), new PropertyMetadata(null, OnImageChanged));

        private readonly Image m_Image = new Image();

        public string NormalImage
        {
            get { return (string)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }

        public string PressedImage
        {
            get { return (string)GetValue(PressedImageProperty); }
            set { SetValue(PressedImageProperty, value); }
        }

        private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XImageButton)d).ShowImage();
        }

        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPressedChanged(e);
            ShowImage();
        }

        private void ShowImage()
        {
            string file = (IsPressed && !string.IsNullOrEmpty(PressedImage)) ? PressedImage : NormalImage;
            m_Image.Source = string.IsNullOrEmpty(file) ? null : new BitmapImage(new Uri(file, UriKind.RelativeOrAbsolute));
            if (m_Image.Source != null) Content = m_Image;
        }
    }
}
