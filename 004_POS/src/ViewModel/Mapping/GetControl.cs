using System;
using System.Windows;
using System.Windows.Media;

namespace POS.ViewModel.Mapping
{
    class GetControl
    {
        /// <summary>
        /// 根据控件的名称 来查找控件
        /// </summary>
        public T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            T grandChild = null;
            T find = default(T);
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                T temp = default(T);
                if (child is T)
                {
                    temp = (T)child;
                    if (temp.Name == name || string.IsNullOrEmpty(name))
                    {
                        return temp;
                    }
                }
                grandChild = this.GetChildObject<T>(child, name);
                if (grandChild != null)
                {
                    return grandChild;
                }
            }
            return find;
        }
        /// <summary>
        /// 根据控件的类型和条件 来查找第一个符合条件的控件
        /// </summary>
        public T GetVisualChild<T>(DependencyObject parent, Func<T, bool> predicate) where T : Visual
        {
            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < numVisuals; i++)
            {
                var v = VisualTreeHelper.GetChild(parent, i);
                var child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v, predicate);

                    if (child != null)
                    {
                        return child;
                    }
                }
                else if (predicate(child))
                {
                    return child;
                }
            }

            return default(T);
        }
    }
}
