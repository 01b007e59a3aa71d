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
            string EnameTemp = value.ToString();
            if (EnameTemp.Contains("main.xaml"))
            {
                return "主界面";
            }
            else if (EnameTemp.Contains("Login.xaml"))
            {
                return "登录";
            }
            else if (EnameTemp.Contains("CashRegister.xaml"))
            {
                return "收银";
            }
            else if (EnameTemp.Contains("Statistics.xaml"))
            {
                return "统计";
            }
            else if (EnameTemp.Contains("Set.xaml"))
            {
                return "设置";
            }
            else if (EnameTemp.Contains("DishesProduced.xaml"))
            {
                return "多出品";
            }
            else if (EnameTemp.Contains("ProductionCard.xaml"))
            {
                return "出品机卡";
            }
            else if (EnameTemp.Contains("DishCard.xaml"))
            {
                return "菜品卡";
            }
            else if (EnameTemp.Contains("ServerCard.xaml"))
            {
                return "Server卡";
            }
            else if (EnameTemp.Contains("FlipCard.xaml"))
            {
                return "翻页卡";
            }
            else if (EnameTemp.Contains("Help.xaml"))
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
