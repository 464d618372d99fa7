using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace GalneRia.Controls
{
    public class Definition
    {
        private static readonly Definition instance = new Definition();

        public static Definition Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 取可视树中parent下所有类型为type的子元素
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject parent, Type type) where T : DependencyObject
        {
            List<T> childList = new List<T>();
            if (parent == null) return childList;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T && type.IsInstanceOfType(child))
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjects<T>(child, type));
            }
            return childList;
        }
    }
}
