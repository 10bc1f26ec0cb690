/*
 * Carries the exception that PagedDataGrid reports through its exception routed event; the event
 * identity is fixed when the object is constructed.
 */
using System;
using System.Windows;

namespace PagedDataGridControls
{
    /// <summary>
    /// 异常通知路由事件参数
    /// </summary>
    public class MyEventRoutedArgs : RoutedEventArgs
    {
        public Exception CurrentException
        {
            get;
            set;
        }

        /// <summary>
        /// 构造函数传入RoutedEvent
        /// </summary>
        /// <param name="routedEvent"></param>
        public MyEventRoutedArgs(RoutedEvent routedEvent)
        {
            this.RoutedEvent = routedEvent;
        }
    }
}
