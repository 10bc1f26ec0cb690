/*
 * Shows a DataTable one page at a time in a DataGrid, with first, previous, next and last buttons,
 * a page drop-down and a detail panel for the selected row. Setting MyDataSource stores the table,
 * computes the page count, rebuilds the drop-down and selects its first entry, which draws page 1.
 * The navigation commands change CurrentPosition and call RefreshPage directly. RefreshPage copies
 * the current page's rows into a fresh table with the same columns and rebinds the grid to it.
 * Selecting a grid row passes its values and the column headers to the DetailView hostPanel.
 * Errors in these paths are caught and raised as a tunneling routed event carrying the exception,
 * rather than thrown.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PagedDataGridControls
{
    /// <summary>
    /// PagedDataGrid.xaml 的交互逻辑
    /// </summary>
    public partial class PagedDataGrid : System.Windows.Controls.UserControl
    {
        #region 定义自定义路由事件
        /// <summary>
        /// 定义异常通知路由事件
        /// </summary>
        public static readonly RoutedEvent RaiseExceptionNotifyEvent = EventManager.RegisterRoutedEvent(
                "RaiseExceptionNotifyEvent",             // 路由事件名
                RoutingStrategy.Tunnel,                  // 隧道路由
                typeof(RoutedEventHandler),              // 事件处理器类型
                typeof(PagedDataGrid));                  // 路由事件拥有者

        // 请注意：需要使用CLR包装器支持XAML中的自定义路由事件 add、remove
        public event RoutedEventHandler RaiseExceptionNotify
        {
            // Handlers receive a MyEventRoutedArgs, so cast e to read CurrentException. Because
            // the route tunnels, handlers on ancestor elements run before handlers on this
            // control.
            add { AddHandler(RaiseExceptionNotifyEvent, value); }
            remove { RemoveHandler(RaiseExceptionNotifyEvent, value); }
        }
        #endregion

        public PagedDataGrid()
        {
            InitializeComponent();
            // The bindings sit on this control, so a button inside it finds these handlers as its
            // command routes upward. The CanExecute handlers enable or disable each button.
            CommandBindings.Add(new CommandBinding(nextCmd, nextCmd_Executed, nextCmd_CanExecuted));
            CommandBindings.Add(new CommandBinding(previousCmd, previousCmd_Executed, previousCmd_CanExecuted));
            CommandBindings.Add(new CommandBinding(lastCmd, lastCmd_Executed, lastCmd_CanExecuted));
            CommandBindings.Add(new CommandBinding(firstCmd, firstCmd_Executed, firstCmd_CanExecuted));
            this.butFirst.Command = firstCmd;
            this.butNext.Command = nextCmd;
            this.butLast.Command = lastCmd;
            this.butPrevious.Command = previousCmd;
            // Registers the detail panel under the name hostPanel in this control's name scope, so
            // it can be looked up by name at run time.
            this.RegisterName("hostPanel", hostPanel);
        }

        public bool IsShowDetailView
        {
            get
            {
                return hostPanel.Visibility == Visibility.Visible;
            }
            set
            {
                // Collapsed rather than Hidden, so a hidden detail panel takes no layout space.
                if (value)
                    hostPanel.Visibility = Visibility.Visible;
                else
                    hostPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 记录当前页码
        /// </summary>
        int CurrentPosition
        {
            // One-based number of the page on screen. The CanExecute handlers keep it within
            // 1..AllPosition by disabling any move past either end.
            get;
            set;
        }
        /// <summary>
        /// 总页码
        /// </summary>
        int AllPosition
        {
            // Page count, at least 1 even for an empty table, and set only in the MyDataSource
            // setter.
            get;
            set;
        }

        /// <summary>
        /// 结果集总行数
        /// </summary>
        public int AllRowCount
        {
            // Set from the table's row count when MyDataSource is assigned. RefreshPage stops
            // copying at this index, so it has to match the stored table.
            get { return (int)GetValue(AllRowCountProperty); }
            set { SetValue(AllRowCountProperty, value); }
        }
        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public static readonly DependencyProperty AllRowCountProperty = DependencyProperty.Register(
          "AllRowCount",                 // 属性名
          typeof(int),             // 属性类型
          typeof(PagedDataGrid),   // 属性拥有者
          new UIPropertyMetadata(0));

        /// <summary>
        /// 分页大小
        /// </summary>
        public int DataCountPerPage
        {
            // Rows per page, default 1000. The page count and drop-down are computed from it only
            // when MyDataSource is set, while RefreshPage reads it on every call.
            get { return (int)GetValue(DataCountPerPageProperty); }
            set { SetValue(DataCountPerPageProperty, value); }
        }
        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public static readonly DependencyProperty DataCountPerPageProperty = DependencyProperty.Register(
          "DataCountPerPage",                 // 属性名
          typeof(int),             // 属性类型
          typeof(PagedDataGrid),   // 属性拥有者
          new UIPropertyMetadata(1000));

        /// <summary>
        /// 绑定数据源，这里暂时定义为DataTable
        /// </summary>
        DataTable MyDataContext
        {
            get;
            set;
        }

        /// <summary>
        /// 返回一个数据表模板
        /// </summary>
        DataTable MyTempContext
        {
            get
            {
                // Clone copies the columns and constraints but no rows, giving an empty table with
                // the source's schema.
                return MyDataContext.Clone();
            }
        }

        public object MyDataSource {
            get {
                return this.MyDataContext;
            }
            set {
                try
                {
                    // A value that is not a DataTable fails this cast, and null fails at Rows
                    // below. Either way, the catch reports the exception through the routed event
                    // instead of throwing it to the caller.
                    MyDataContext = (DataTable)value;

                    //计算页数
                    AllRowCount = MyDataContext.Rows.Count;
                    // With 1000 per page, 2500 rows gives 2 whole pages plus a remainder of 500,
                    // so 3 pages; 1000 rows gives 1 with no remainder; 500 rows gives 0, raised to
                    // 1. A DataCountPerPage of 0 throws DivideByZeroException here, which the
                    // catch reports.
                    AllPosition = AllRowCount / DataCountPerPage;
                    if (AllPosition == 0)
                        AllPosition = 1;
                    else
                        if (MyDataContext.Rows.Count % DataCountPerPage > 0)
                            AllPosition += 1;
                    this.txtPageCount.Text = AllPosition.ToString();

                    // Page numbers 1..AllPosition are stored as int Content, which
                    // comboGoTo_SelectionChanged parses back into CurrentPosition.
                    comboGoTo.Items.Clear();
                    for (int i = 1; i <= AllPosition; i++)
                    {
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = i;
                        comboGoTo.Items.Add(item);
                    }

                    // An empty table draws no page; page 1 keeps every navigation button disabled.
                    CurrentPosition = 1;
                    if (AllRowCount > 0)
                    {
                        //重新绘制数据
                        // Selecting the rebuilt list's first item draws page 1 through
                        // comboGoTo_SelectionChanged.
                        comboGoTo.SelectedIndex = 0;
                    }
                }
                catch (Exception ex)
                {
                    NotifyExternalWithException(ex);
                }
            }                
        }

        /// <summary>
        /// 错误抛出事件
        /// </summary>
        /// <param name="ee"></param>
        void NotifyExternalWithException(Exception ee)
        {
            #region 路由抛出
            // Raised from this control, so the route tunnels from the root of the element tree
            // down to this control.
            MyEventRoutedArgs rnerg = new MyEventRoutedArgs(PagedDataGrid.RaiseExceptionNotifyEvent);
            rnerg.CurrentException = ee;
            this.RaiseEvent(rnerg);
            #endregion
        }

        /// <summary>
        /// 假如数据源是在程序运行过程中发生变化，请调用该方法重置数据绑定
        /// </summary>
        public void ResetMyDataSource()
        {
            // Clears only the grid binding. The stored table, page count and drop-down stay as
            // they are until MyDataSource is assigned again or a page is redrawn.
            this.dataGrid.DataContext = null;
        }

        #region 定义分页控件
        /// <summary>
        /// Plain commands with no text or gestures, attached to the four navigation buttons in the
        /// constructor.
        /// </summary>
        RoutedUICommand nextCmd = new RoutedUICommand();
        RoutedUICommand previousCmd = new RoutedUICommand();
        RoutedUICommand lastCmd = new RoutedUICommand();
        RoutedUICommand firstCmd = new RoutedUICommand();

        /// <summary>
        /// 跳转首页命令
        /// </summary>
        private void firstCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CurrentPosition = 1;

            RefreshPage();
        }

        /// <summary>
        /// 刷新当前页码
        /// </summary>
        private void RefreshPage()
        {
            try
            {
                // Each page starts from an empty table with the source's columns, so rows from the
                // previous page never carry over.
                DataTable mycontext = MyTempContext.Clone();

                // Copies rows (page-1)*size through page*size-1. With 1000 per page and 2500 rows,
                // page 3 covers indexes 2000..2999, and the break stops it at 2500, leaving 500
                // rows.
                for (int i = (CurrentPosition - 1) * DataCountPerPage; i < CurrentPosition * DataCountPerPage; i++)
                {
                    if (i == AllRowCount) break;

                    DataRow dr = mycontext.NewRow();
                    // Copying ItemArray into a new row leaves the source table's rows untouched,
                    // since a DataRow can belong to only one table and cannot be added to another
                    // directly.
                    dr.ItemArray = MyDataContext.Rows[i].ItemArray;
                    mycontext.Rows.Add(dr);
                }

                dataGrid.DataContext = null;
                dataGrid.DataContext = mycontext;
            }
            catch (Exception ex)
            {
                NotifyExternalWithException(ex);
            }            
        }

        /// <summary>
        /// 检测跳转首页是否成立
        /// </summary>
        private void firstCmd_CanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            // Until a table is assigned there is nothing to page, so all four commands report
            // false while MyDataContext is null.
            if (MyDataContext == null)
            {
                e.CanExecute = false;
                return;
            }

            if (CurrentPosition > 1)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        /// <summary>
        /// 跳转尾页命令
        /// </summary>
        private void lastCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CurrentPosition = AllPosition;

            RefreshPage();
        }

        /// <summary>
        /// 检测跳转尾页是否成立
        /// </summary>
        private void lastCmd_CanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            if (MyDataContext == null)
            {
                e.CanExecute = false;
                return;
            }
            // Last and next share this test, so both are disabled once the last page is on screen,
            // including the single page of a small or empty table.
            if (CurrentPosition >= AllPosition)
                e.CanExecute = false;
            else
                e.CanExecute = true;
        }

        /// <summary>
        /// 跳转下页命令
        /// </summary>
        private void nextCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // No bounds check is done here; nextCmd_CanExecuted keeps the button disabled on the
            // last page, so this never runs past AllPosition from the button.
            CurrentPosition += 1;

            RefreshPage();
        }

        /// <summary>
        /// 检测到下页是否成立
        /// </summary>
        private void nextCmd_CanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            if (MyDataContext == null)
            {
                e.CanExecute = false;
                return;
            }

            if (CurrentPosition >= AllPosition)
                e.CanExecute = false;
            else
                e.CanExecute = true;
        }

        /// <summary>
        /// 跳转上页命令
        /// </summary>
        private void previousCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // No bounds check is done here; previousCmd_CanExecuted keeps the button disabled on
            // page 1.
            CurrentPosition -= 1;

            RefreshPage();
        }

        /// <summary>
        /// 检测到上页是否成立
        /// </summary>
        private void previousCmd_CanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            if (MyDataContext == null)
            {
                e.CanExecute = false;
                return;
            }

            if (CurrentPosition > 1)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        /// <summary>
        /// 下拉框跳转方式
        /// </summary>
        private void comboGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // AddedItems is empty when a selection is only removed, so no page is drawn in
                // that case.
                if (e.AddedItems.Count > 0)
                {
                    ComboBoxItem item = e.AddedItems[0] as ComboBoxItem;

                    // Content holds the page number placed there by the MyDataSource setter, and
                    // its text is parsed back to an int.
                    CurrentPosition = int.Parse(item.Content.ToString());

                    RefreshPage();
                }
            }
            catch (Exception ex)
            {
                NotifyExternalWithException(ex);
            }
        }

        /// <summary>
        /// 按下数据格某行，显示详细信息
        /// </summary>
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a newly selected row updates the detail panel; clearing the selection leaves
            // the panel showing the last row.
            if (e.AddedItems.Count > 0)
            {
                try
                {
                    System.Collections.Generic.IList<DataGridCellInfo> infos = this.dataGrid.SelectedCells;
                    System.Collections.Generic.List<string> headerList = new System.Collections.Generic.List<string>();
                    foreach (DataGridCellInfo info in infos)
                    {
                        // One header per selected cell, in the order SelectedCells lists them.
                        // DetailView pairs these by index with the row's values.
                        headerList.Add(info.Column.Header.ToString());
                    }
                    // Items of a grid bound to a DataTable are DataRowView objects, and the view
                    // gives DetailView the whole row.
                    DataRowView view = e.AddedItems[0] as DataRowView;

                    hostPanel.SetMyData(headerList, view);
                }
                catch (Exception ex)
                {
                    NotifyExternalWithException(ex);
                }
            }
        }
        #endregion
    }
}
