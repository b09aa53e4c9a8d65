/*
 * Stand-in for Xceed's WPF toolkit, which no package registry here serves: MessageBox is a small
 * dialog window showing a text and an OK button whose content the given style can set through
 * OkButtonContentProperty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit
{
    public class MessageBox : Window
    {
        public static readonly DependencyProperty OkButtonContentProperty =
            DependencyProperty.Register("OkButtonContent", typeof(object), typeof(MessageBox), new PropertyMetadata("OK"));

        public object OkButtonContent
        {
            get { return GetValue(OkButtonContentProperty); }
            set { SetValue(OkButtonContentProperty, value); }
        }

        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, Style messageBoxStyle)
        {
            var box = new MessageBox
            {
                Title = caption,
                Style = messageBoxStyle,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            var ok = new Button { Margin = new Thickness(5), MinWidth = 70, IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right };
            ok.SetBinding(ContentControl.ContentProperty, new Binding("OkButtonContent") { Source = box });
            ok.Click += (s, e) => box.Close();
            var panel = new StackPanel { Margin = new Thickness(15) };
            panel.Children.Add(new TextBlock { Text = messageText, Margin = new Thickness(0, 0, 0, 10), TextWrapping = TextWrapping.Wrap, MaxWidth = 400 });
            panel.Children.Add(ok);
            box.Content = panel;
            box.ShowDialog();
            // Always OK with only an OK button, whatever button asks for; Xceed's dialog shows the
            // buttons named by button and returns the one clicked.
            return MessageBoxResult.OK;
        }
    }
}
