/*
 * A WPF user control that shows an image (animated GIFs play through XamlAnimatedGif), a muted
 * looping video, or only a colored background, with an overlay of a value, its unit and a caption.
 * Each CLR property setter first updates the named XAML elements and then stores the value in its
 * dependency property, so values applied through SetValue, bindings or styles reach only the
 * stored value. SourceUrl has to be set before ImgType, because ImgType reads it to build the
 * media path. DataUnit has to be set before DataVaule, because DataVaule copies the unit into its
 * label.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MiteRex.CustomerControls.ImageTZ
{
	/// <summary>
	/// ImageVideo.xaml 的交互逻辑
	/// </summary>
	public partial class ImageVideo : UserControl
	{
		/// <summary>
		/// Image and the default branch show MyImage, Video shows MyVideo, and Background hides
		/// both media elements.
		/// </summary>
		public enum ImageType
		{
			Image,
			Video,
			Background
		}
		public enum StretchType
		{
			Fill,
			None,
			Uniform,
			UniformToFill,
		}

		/// <summary>
		/// Any value other than NONE picks the caption text and shows the overlay, while NONE hides
		/// the overlay.
		/// </summary>
		public enum ShowType
		{
			CPU温度,
			CPU使用率,
			CPU电压,
			分贝,
			CPU功耗,
			CPU频率,
			GPU温度,
			GPU使用率,
			GPU频率,
			时间,
			NONE
		}


		/// <summary>
		/// There is no change callback here, so the default Image value loads nothing until the
		/// ImgType setter runs.
		/// </summary>
		public static DependencyProperty imgType = DependencyProperty.Register("ImgType", typeof(ImageType), typeof(ImageVideo), new FrameworkPropertyMetadata(ImageType.Image));

		public ImageType ImgType
		{
			get { return (ImageType)GetValue(imgType); }
			set
			{
				// The path is plain string concatenation, so a StartupPath of C:\App plus a
				// SourceUrl of \media\a.gif gives C:\App\media\a.gif.
				var uri = new Uri(System.Windows.Forms.Application.StartupPath + SourceUrl, UriKind.RelativeOrAbsolute);
				switch (value)
				{
					case ImageType.Image:
						MyImage.Visibility = Visibility.Visible;
						MyVideo.Visibility = Visibility.Hidden;
						XamlAnimatedGif.AnimationBehavior.SetSourceUri(MyImage, uri);
						// The extension check is case-insensitive through ToLower. Only GIFs are
						// forced to Uniform, and other images keep their current Stretch.
						if (uri.ToString().ToLower().EndsWith(".gif"))
						{
							MyImage.Stretch = System.Windows.Media.Stretch.Uniform;
						}
						// The video is stopped, unhooked and cleared so that it does not keep
						// looping out of sight.
						MyVideo.Stop();
						MyVideo.MediaEnded -= MyVideo_MediaEnded;
						MyVideo.Source = null;
						break;
						
					case ImageType.Video:
						
						MyVideo.Visibility = Visibility.Visible;
						MyImage.Visibility = Visibility.Hidden;
						// The video takes the full dock panel size, not the smaller size that
						// MyWidth and MyHeight give to it.
						MyVideo.Width = this.MyDockPanel.Width;
						MyVideo.Height = this.MyDockPanel.Height;
						// Removing the handler before adding it keeps it from being attached twice
						// when Video is set more than once.
						MyVideo.MediaEnded -= MyVideo_MediaEnded;
						MyVideo.MediaEnded += MyVideo_MediaEnded;

						MyVideo.Source = new Uri(System.Windows.Forms.Application.StartupPath + SourceUrl, UriKind.RelativeOrAbsolute);
						// This overrides any value applied earlier through the Stretch property.
						MyVideo.Stretch = System.Windows.Media.Stretch.Uniform;
						MyVideo.Volume = 0;
						MyVideo.Play();
						// The GIF source is cleared so the hidden image stops animating.
						XamlAnimatedGif.AnimationBehavior.SetSourceUri(MyImage, null);
						MyImage.Source = null;
						break;
					case ImageType.Background:
						MyVideo.Visibility = Visibility.Hidden;
						MyImage.Visibility = Visibility.Hidden;
						break;
					// This branch catches cast values outside the enum and handles them the same
					// way as Image.
					default:
						MyImage.Visibility = Visibility.Visible;
						MyVideo.Visibility = Visibility.Hidden;
						XamlAnimatedGif.AnimationBehavior.SetSourceUri(MyImage, uri);
						if (uri.ToString().ToLower().EndsWith(".gif"))
						{
							MyImage.Stretch = System.Windows.Media.Stretch.Uniform;
						}
						MyVideo.Stop();
						MyVideo.MediaEnded -= MyVideo_MediaEnded;
						MyVideo.Source = null;
						break;
				}

				SetValue(imgType, value);
			}
		}


		public static DependencyProperty sourceUrl = DependencyProperty.Register("SourceUrl", typeof(string), typeof(ImageVideo), new FrameworkPropertyMetadata(string.Empty));

		public string SourceUrl
		{
			get { return (string)GetValue(sourceUrl); }
			set
			{
				SetValue(sourceUrl, value);
			}
		}

		public static DependencyProperty stretch = DependencyProperty.Register("Stretch", typeof(StretchType), typeof(ImageVideo), new FrameworkPropertyMetadata(StretchType.None));

		public StretchType Stretch
		{
			get { return (StretchType)GetValue(stretch); }
			set
			{
				// Each custom value maps one-to-one onto System.Windows.Media.Stretch and is
				// applied to both the video and the image.
				switch (value)
				{
					case StretchType.None:
						MyVideo.Stretch = System.Windows.Media.Stretch.None;
						MyImage.Stretch = System.Windows.Media.Stretch.None;
						break;
					case StretchType.Fill:
						MyVideo.Stretch = System.Windows.Media.Stretch.Fill;
						MyImage.Stretch = System.Windows.Media.Stretch.Fill;

						break;
					case StretchType.Uniform:
						MyVideo.Stretch = System.Windows.Media.Stretch.Uniform;
						MyImage.Stretch = System.Windows.Media.Stretch.Uniform;
						break;
					case StretchType.UniformToFill:

						MyVideo.Stretch = System.Windows.Media.Stretch.UniformToFill;
						MyImage.Stretch = System.Windows.Media.Stretch.UniformToFill;
						break;
					default:
						MyVideo.Stretch = System.Windows.Media.Stretch.None;
						MyImage.Stretch = System.Windows.Media.Stretch.None;
						break;
				}
				SetValue(stretch, value);
			}
		}


		public static DependencyProperty cornerRadius = DependencyProperty.Register("CornerRadius", typeof(int), typeof(ImageVideo), new FrameworkPropertyMetadata(0));

		public int CornerRadius
		{
			get { return (int)GetValue(cornerRadius); }
			set
			{
				// A single int sets the same radius on all four corners of the border.
				MyBorder.CornerRadius = new CornerRadius(value);

				SetValue(cornerRadius, value);
			}
		}

		public static DependencyProperty myWidth = DependencyProperty.Register("MyWidth", typeof(double), typeof(ImageVideo), new FrameworkPropertyMetadata(0.0));

		public double MyWidth
		{
			get { return (double)GetValue(myWidth); }
			set
			{
				MyDockPanel.Width = value;
				// The inner elements are kept 5 units smaller than the panel, so a value of 200
				// gives the panel 200 and the image and video 195.
				MyImage.Width = value-5;
				MyVideo.Width = value-5;
				SetValue(myWidth, value);
			}
		}

		public static DependencyProperty myHeight = DependencyProperty.Register("MyHeight", typeof(double), typeof(ImageVideo), new FrameworkPropertyMetadata(0.0));

		public double MyHeight
		{
			get { return (double)GetValue(myHeight); }
			set
			{
				MyDockPanel.Height = value;
				// The height follows the same rule as the width, with the inner elements 5 units
				// shorter than the panel.
				MyImage.Height = value-5;
				MyVideo.Height = value-5;
				SetValue(myHeight, value);
			}
		}

		public static DependencyProperty dataType = DependencyProperty.Register("DataType", typeof(ShowType), typeof(ImageVideo), new FrameworkPropertyMetadata(ShowType.NONE));

		public ShowType DataType
		{
			get { return (ShowType)GetValue(dataType); }
			set
			{
				// NONE hides the value, the unit and the caption. Every other value sets the
				// caption and then makes all three visible.
				if (value == ShowType.NONE)
				{
					MainData.Visibility = Visibility.Hidden;
					MainDataUnit.Visibility = Visibility.Hidden;
					SecondData.Visibility = Visibility.Hidden;
				}
				else
				{
					switch (value)
					{
						case ShowType.CPU温度:
							SecondData.Text = "CPU";
							break;
						case ShowType.CPU使用率:
							SecondData.Text = "CPU";
							break;
						case ShowType.CPU电压:
							SecondData.Text = "CPU";
							break;
						case ShowType.分贝:
							SecondData.Text = "CPU";
							break;
						case ShowType.CPU功耗:
							SecondData.Text = "CPU";
							break;
						case ShowType.CPU频率:
							SecondData.Text = "CPU";
							break;
						case ShowType.GPU温度:
							SecondData.Text = "GPU";
							break;
						case ShowType.GPU使用率:
							SecondData.Text = "GPU";
							break;
						case ShowType.GPU频率:
							SecondData.Text = "GPU";
							break;
						case ShowType.时间:
							// The caption for this value is looked up as an application resource
							// by key and cast to string.
							SecondData.Text =(string) Application.Current.FindResource("Txt_时间");
							break;
					}
					MainData.Visibility = Visibility.Visible;
					MainDataUnit.Visibility = Visibility.Visible;
					SecondData.Visibility = Visibility.Visible;
				}

				SetValue(dataType, value);
			}
		}

		public static DependencyProperty dataVaule = DependencyProperty.Register("DataVaule", typeof(string), typeof(ImageVideo), new FrameworkPropertyMetadata(string.Empty));

		public string DataVaule
		{
			get { return (string)GetValue(dataVaule); }
			set
			{
				MainData.Content = value;
				// The unit is copied only at this moment, so changing DataUnit alone does not
				// refresh the label until DataVaule is set again.
				MainDataUnit.Content = DataUnit;
				SetValue(dataVaule, value);
			}
		}

		public static DependencyProperty dataUnit = DependencyProperty.Register("DataUnit", typeof(string), typeof(ImageVideo), new FrameworkPropertyMetadata(string.Empty));

		public string DataUnit
		{
			get { return (string)GetValue(dataUnit); }
			set
			{
				SetValue(dataUnit, value);
			}
		}


		/// <summary>
		/// This value is only stored, and no code shown here reads it.
		/// </summary>
		public static DependencyProperty cpuWarnValue = DependencyProperty.Register("CPUWarnValue", typeof(double), typeof(ImageVideo), new FrameworkPropertyMetadata(0.0));

		public static DependencyProperty fontColors = DependencyProperty.Register("FontColors", typeof(string), typeof(ImageVideo), new FrameworkPropertyMetadata("#ffffff"));

		public string FontColors
		{
			get { return (string)GetValue(fontColors); }
			set
			{
				var brushConverter = new System.Windows.Media.BrushConverter();
				// ConvertFromString accepts values such as "#ffffff", and a separate brush is
				// converted for each label.
				MainData.Foreground = (System.Windows.Media.Brush)brushConverter.ConvertFromString(value);
				MainDataUnit.Foreground = (System.Windows.Media.Brush)brushConverter.ConvertFromString(value);
				SecondData.Foreground = (System.Windows.Media.Brush)brushConverter.ConvertFromString(value);
				SetValue(fontColors, value);
			}
		}

		public static DependencyProperty backgroundColors = DependencyProperty.Register("BackgroundColors", typeof(string), typeof(ImageVideo), new FrameworkPropertyMetadata("#1b1b1b"));

		public string BackgroundColors
		{
			get { return (string)GetValue(backgroundColors); }
			set
			{
				var brushConverter = new System.Windows.Media.BrushConverter();
				mask.Background = (System.Windows.Media.Brush)brushConverter.ConvertFromString(value);
				// Setting a background color also switches the mode to Background and hides both
				// media elements, so ImgType must be set after this for media to show again.
				ImgType = ImageType.Background;
				SetValue(backgroundColors, value);
			}
		}


		public double CPUWarnValue
		{
			get { return (double)GetValue(cpuWarnValue); }
			set
			{
				SetValue(cpuWarnValue, value);
			}
		}


		/// <summary>
		/// The event bubbles up from this control each time the video reaches its end.
		/// </summary>
		public static readonly RoutedEvent PlayCompleteEvent = EventManager.RegisterRoutedEvent("PlayCompleteEvent", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<Object>), typeof(ImageVideo));

		public event RoutedEventHandler PlayComplete
		{
			add { this.AddHandler(PlayCompleteEvent, value); }
			remove { this.RemoveHandler(PlayCompleteEvent, value); }
		}


		public ImageVideo()
		{
			// This builds the named elements (MyImage, MyVideo, MyDockPanel and the others) that
			// every property setter writes to.
			this.InitializeComponent();
		}


		/// <summary>
		/// Stop resets the MediaElement to its start and Play begins again, which makes the video
		/// loop. The volume is set back to zero so it stays muted, and PlayComplete is raised once
		/// per pass.
		/// </summary>
		private void MyVideo_MediaEnded(object sender, RoutedEventArgs e)
		{
			(sender as MediaElement).Position += TimeSpan.FromMilliseconds(1);
			(sender as MediaElement).Stop();
			(sender as MediaElement).Play();
			(sender as MediaElement).Volume = 0;
			RaiseEvent(new RoutedEventArgs(PlayCompleteEvent, this));
		}

	}
}
