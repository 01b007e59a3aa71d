/*
 * Searches the WPF visual tree below a given element, depth first, for the first descendant of a
 * requested type that matches a name or a caller-supplied test. Both methods walk the children in
 * index order and search each child's subtree before moving to its next sibling, so the match
 * nearest the start of the tree wins. Neither keeps state between calls, and each returns null
 * when nothing matches.
 */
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
            // A null or empty name matches the first element of type T that is found. Each child
            // is tested itself before its own subtree is searched.
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if (child is T match)
                {
                    if (match.Name == name || string.IsNullOrEmpty(name))
                    {
                        return match;
                    }
                }
                grandChild = this.GetChildObject<T>(child, name);
                if (grandChild != null)
                {
                    return grandChild;
                }
            }
            return null;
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
                // A child that is already a T is only tested with the predicate. If it fails, its
                // subtree is not searched, so a match nested inside a non-matching T is never
                // found.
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

            return null;
        }
    }
}
