/*
 * Button subclass that adds an Icon image dependency property. Its default style key points at its
 * own type, so its look comes from a style keyed by ImageButton rather than from the Button theme.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POS.View.Styles.ButtonStyle
{
    internal class ImageButton : Button
    {
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        static ImageButton()
        {
            IconProperty = DependencyProperty.Register("Icon",             //属性名字
                                                typeof(ImageSource),      //属性类型
                                                typeof(ImageButton),      //所有者类型
                                                new PropertyMetadata(null));  //属性元数据

            // Without this override the control would take Button's default style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        /// <summary>
        /// Assigned in the static constructor with a null default, meaning no icon.
        /// </summary>
        public static readonly DependencyProperty IconProperty;
    }
}
