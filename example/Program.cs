/*
 * Builds a 45-row table in memory, opens a window showing it in a PagedDataGrid, and copies the
 * message of each exception the grid reports into a text line below it.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PagedDataGridControls;

namespace PagedDataGridExample
{
    /// <summary>
    /// Plays the host: fills a DataTable in code, shows it in a PagedDataGrid and writes the grid's
    /// errors into a status line.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// WPF needs its UI thread to run as a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application app = new Application();

            DataTable table = new DataTable("Items");
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Picture", typeof(byte[]));
            byte[] png = MakePng();
            for (int i = 1; i <= 45; i++)
                table.Rows.Add(i, "Item " + i, i % 3 == 0 ? (object)png : DBNull.Value);

            TextBlock status = new TextBlock() { Margin = new Thickness(4) };
            PagedDataGrid grid = new PagedDataGrid() { DataCountPerPage = 10 };
            grid.RaiseExceptionNotify += (sender, e) => status.Text = ((MyEventRoutedArgs)e).CurrentException.Message;
            grid.MyDataSource = table;

            DockPanel root = new DockPanel();
            // The status line is added first and docked to the bottom, so the grid, added last,
            // fills the rest of the panel.
            DockPanel.SetDock(status, Dock.Bottom);
            root.Children.Add(status);
            root.Children.Add(grid);
            app.Run(new Window() { Title = "PagedDataGrid example", Width = 900, Height = 700, Content = root });
        }

        /// <summary>
        /// Encodes a small two-colour PNG, so the example needs no image file.
        /// </summary>
        static byte[] MakePng()
        {
            const int size = 32;
            int[] pixels = new int[size * size];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = (i / size + i % size) % 8 < 4 ? unchecked((int)0xFF3070C0) : unchecked((int)0xFFF0C040);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            // The stride is 32 pixels times 4 bytes of Bgra32, which is 128 bytes per row.
            encoder.Frames.Add(BitmapFrame.Create(BitmapSource.Create(size, size, 96, 96, PixelFormats.Bgra32, null, pixels, size * 4)));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
