/*
 * A notice at the bottom right of the screen: a small topmost window without a taskbar entry whose
 * bottom edge stands at TopFrom, showing the Title and Content of its DataContext (NotifyData). It
 * closes by itself after a few seconds or when clicked. The WPF window is made only in Show, so that
 * this class, which CommFuns keeps a list of, loads where WPF is absent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace MiteRex.Views.Dialogs
{
    public class NotificationWindow
    {
        public event EventHandler Closed;

        /// <summary>
        /// 窗口底边的位置
        /// </summary>
        public double TopFrom { get; set; }

        public object DataContext { get; set; }

        public void Show()
        {
            var panel = new StackPanel { Margin = new Thickness(12) };
            var title = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 8) };
            title.SetBinding(TextBlock.TextProperty, new Binding("Title"));
            var content = new TextBlock { TextWrapping = TextWrapping.Wrap };
            content.SetBinding(TextBlock.TextProperty, new Binding("Content"));
            panel.Children.Add(title);
            panel.Children.Add(content);

            var window = new Window
            {
                Width = 300,
                SizeToContent = SizeToContent.Height,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                Topmost = true,
                ShowInTaskbar = false,
                ShowActivated = false,
                Background = new SolidColorBrush(Color.FromRgb(0x1B, 0x1B, 0x1B)),
                Foreground = Brushes.White,
                DataContext = DataContext,
                Content = panel
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
            timer.Tick += (s, e) => window.Close();
            window.MouseLeftButtonUp += (s, e) => window.Close();
            window.Loaded += (s, e) =>
            {
                window.Left = SystemParameters.WorkArea.Right - window.ActualWidth - 10;
                window.Top = TopFrom - window.ActualHeight;
                timer.Start();
            };
            window.Closed += (s, e) =>
            {
                timer.Stop();
                Closed?.Invoke(this, e);
            };
            window.Show();
        }
    }
}
