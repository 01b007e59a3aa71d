/*
 * Turns a page path bound from XAML into the title shown for that page. The path text is tested
 * against a list of known file names in a fixed order, and the first name it contains decides the
 * title. Null or unrecognised paths give null, and converting back returns the value unchanged.
 */
using System;
using System.Windows.Data;

namespace POS.ViewModel.ValueConverter
{
    public class PathToTitleConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            string path = value.ToString();
            // Contains is case-sensitive and matches anywhere in the text. So a path ending in
            // Main.xaml gets no title, while any path ending in ...Set.xaml, such as SubSet.xaml,
            // is titled as the settings page.
            if (path.Contains("main.xaml"))
            {
                return "主界面";
            }
            else if (path.Contains("Login.xaml"))
            {
                return "登录";
            }
            else if (path.Contains("CashRegister.xaml"))
            {
                return "收银";
            }
            else if (path.Contains("Statistics.xaml"))
            {
                return "统计";
            }
            else if (path.Contains("Set.xaml"))
            {
                return "设置";
            }
            else if (path.Contains("DishesProduced.xaml"))
            {
                return "多出品";
            }
            else if (path.Contains("ProductionCard.xaml"))
            {
                return "出品机卡";
            }
            else if (path.Contains("DishCard.xaml"))
            {
                return "菜品卡";
            }
            else if (path.Contains("ServerCard.xaml"))
            {
                return "Server卡";
            }
            else if (path.Contains("FlipCard.xaml"))
            {
                return "翻页卡";
            }
            else if (path.Contains("Help.xaml"))
            {
                return "帮助";
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
