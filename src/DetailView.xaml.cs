/*
 * Shows one data row as a vertical list of labelled fields, filled by PagedDataGrid when a grid
 * row is selected. SetMyData is the entry point: it empties detailPanel and then, for each value
 * in the row, adds a horizontal line. Each line holds a fixed-width header label and either a
 * picture (for byte-array values) or a read-only wrapping text box. The integer dependency
 * properties set the label width, the text-box width limits and the picture size. SetMyData reads
 * them as it builds each line, so a later change shows only after the next call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace PagedDataGridControls
{
    /// <summary>
    /// DetailView.xaml 的交互逻辑
    /// </summary>
    public partial class DetailView : UserControl
    {
        public DetailView()
        {
            // Must run before anything else, because it creates detailPanel and the rest of the
            // XAML tree that SetMyData later fills.
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(DetailView_Loaded);
        }

        void DetailView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public int DetailHeaderWidth
        {
            get { return (int)GetValue(DetailHeaderWidthProperty); }
            set { SetValue(DetailHeaderWidthProperty, value); }
        }

        /// <summary>
        /// Registered with a default of 100. Every header TextBlock gets exactly this width, so the
        /// values line up in one column whatever the header length.
        /// </summary>
        public static readonly DependencyProperty DetailHeaderWidthProperty = DependencyProperty.Register(
          "DetailHeaderWidth",                 // 属性名
          typeof(int),             // 属性类型
          typeof(DetailView),   // 属性拥有者
          new UIPropertyMetadata(100));

        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public int MinDetailContentWidth {
            get { return (int)GetValue(MinDetailContentWidthProperty); }
            set { SetValue(MinDetailContentWidthProperty, value); }
        }

        /// <summary>
        /// Lower bound of each text box's width, default 300. Together with MaxDetailContentWidth
        /// (default 500), it lets a box grow with its text from 300 up to 500 and then wrap onto
        /// more lines.
        /// </summary>
        public static readonly DependencyProperty MinDetailContentWidthProperty = DependencyProperty.Register(
          "MinDetailContentWidth",                 // 属性名
          typeof(int),             // 属性类型
          typeof(DetailView),   // 属性拥有者
          new UIPropertyMetadata(300));


        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public int MaxDetailContentWidth {
            get { return (int)GetValue(MaxDetailContentWidthProperty); }
            set { SetValue(MaxDetailContentWidthProperty, value); }
        }

        /// <summary>
        /// Upper bound read by SetMyData for every text box; past this width the text wraps instead
        /// of widening the line.
        /// </summary>
        public static readonly DependencyProperty MaxDetailContentWidthProperty = DependencyProperty.Register(
          "MaxDetailContentWidth",                 // 属性名
          typeof(int),             // 属性类型
          typeof(DetailView),   // 属性拥有者
          new UIPropertyMetadata(500));



        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public int DetailContentHeight
        {
            get { return (int)GetValue(DetailContentHeightProperty); }
            set { SetValue(DetailContentHeightProperty, value); }
        }

        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public static readonly DependencyProperty DetailContentHeightProperty = DependencyProperty.Register(
          "DetailContentHeight",                 // 属性名
          typeof(int),             // 属性类型
          typeof(DetailView),   // 属性拥有者
          new UIPropertyMetadata(150));

        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public int DetailImageWidth
        {
            // Width in pixels of each image.
            get { return (int)GetValue(DetailImageWidthProperty); }
            set { SetValue(DetailImageWidthProperty, value); }
        }

        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public static readonly DependencyProperty DetailImageWidthProperty = DependencyProperty.Register(
          "DetailImageWidth",                 // 属性名
          typeof(int),             // 属性类型
          typeof(DetailView),   // 属性拥有者
          new UIPropertyMetadata(480));

        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public int DetailImageHeight
        {
            get { return (int)GetValue(DetailImageHeightProperty); }
            set { SetValue(DetailImageHeightProperty, value); }
        }

        /// <summary>
        /// 定义DependencyProperty，供父级XAML引用
        /// </summary>
        public static readonly DependencyProperty DetailImageHeightProperty = DependencyProperty.Register(
          "DetailImageHeight",                 // 属性名
          typeof(int),             // 属性类型
          typeof(DetailView),   // 属性拥有者
          new UIPropertyMetadata(360));



        /// <summary>
        /// 设置详细信息面板数据
        /// </summary>
        public void SetMyData(List<string> headerList, DataRowView view)
        {
            //清除数据
            if (detailPanel.Children.Count > 0)
                detailPanel.Children.RemoveRange(0, detailPanel.Children.Count);

            //添加新元素
            for (int i = 0; i < view.Row.ItemArray.Count(); i++)
            {
                // Each row value gets its own line, and the small top and left margin keeps
                // neighbouring lines from touching.
                StackPanel panel = new StackPanel();
                panel.Margin = new Thickness(2, 2, 0, 0);
                panel.Orientation = System.Windows.Controls.Orientation.Horizontal;                

                // Index i pairs headerList[i] with ItemArray[i]. headerList therefore needs at
                // least as many entries as the row has values, or this lookup throws
                // ArgumentOutOfRangeException.
                TextBlock block = new TextBlock()
                {
                    Text = headerList[i],
                    Width = this.DetailHeaderWidth
                };
                panel.Children.Add(block);

                // Only values whose runtime type is exactly byte[] become pictures. Every other
                // value, including an empty database cell, goes to the text branch and shows its
                // ToString() text.
                if (view.Row.ItemArray[i].GetType() == typeof(byte[]))
                {
                    //构建Image
                    byte[] imageBytes = view.Row.ItemArray[i] as byte[];
                    if (imageBytes != null)
                    {
                        MemoryStream memStream = new MemoryStream(imageBytes);
                        // Rewinding makes the decoder read the stream from its first byte.
                        memStream.Seek(0, System.IO.SeekOrigin.Begin);

                        BitmapImage img = new BitmapImage();
                        // StreamSource has to be set between BeginInit and EndInit, and the bitmap
                        // is set up from the stream when EndInit runs.
                        img.BeginInit();
                        img.StreamSource = memStream;
                        img.EndInit();

                        Image imgControl = new Image();
                        imgControl.Width = this.DetailImageWidth;
                        imgControl.Height = this.DetailImageHeight;
                        // Fill draws the picture at exactly DetailImageWidth by DetailImageHeight
                        // (480 by 360 by default), whatever its own proportions.
                        imgControl.Stretch = Stretch.Fill;
                        imgControl.Source = img;

                        panel.Children.Add(imgControl);
                    }
                }
                else
                {
                    TextBox content = new TextBox();
                    content.MinWidth = this.MinDetailContentWidth;
                    content.MaxWidth = this.MaxDetailContentWidth;
                    content.Text = view.Row.ItemArray[i].ToString();
                    content.TextWrapping = TextWrapping.Wrap;
                    // Read-only keeps the panel display-only while still letting the user select
                    // and copy the text.
                    content.IsReadOnly = true;
                    panel.Children.Add(content);
                }

                // Docking each line to Top makes a DockPanel parent stack the lines downward in
                // the row's column order.
                DockPanel.SetDock(panel, Dock.Top);
                detailPanel.Children.Add(panel);
            }
        }         
    }
}
