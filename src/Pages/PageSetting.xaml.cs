/*
 * Backs a settings page whose controls read the shared CommLib.SystemSettingModel, which becomes
 * the page's DataContext, and write changes back to it before saving through
 * CommFuns.SaveSystemConfigData. When the page loads, the controls are set from the model:
 * language radio buttons, on/off images and the temperature colour bar. Screen brightness is
 * handled in two steps: moving the slider only records the value, and a separate confirm press
 * applies it. Every update-check button runs the same CheckUpdateClick flow, which queries Updater
 * on a worker task, asks the user and may install an update.
 */
using MiteRex.Base;
using MiteRex.CommLibs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using System.Threading.Tasks;
using AutoUpdater.Base;

namespace MiteRex.Pages
{
    /// <summary>
    /// 设置界面 
    /// </summary>
    public partial class PageSetting : Page
    {
        /// <summary>
        /// 当前屏幕亮度
        /// </summary>
        private double curScreenBrightness = 0;

        public PageSetting()
        {
            try
            {
                // If InitializeComponent throws, the catch logs it and the page is left without
                // its handlers or DataContext, because the next lines never run.
                InitializeComponent();

                this.Loaded += PageSetting_Loaded; 
                this.DataContext = CommLib.SystemSettingModel;

                // Borders are collected in child order, and DisplayWenDuHint matches each border's
                // position in borderList to a position in borderBackgroundList, so reordering the
                // XAML children changes the colours.
                LoadBorderToList(this.img_Open);
            }
            catch (Exception ex)
            {
                LogHelper.Error("PageSetting构造函数：", ex);
            }
        }

        /// <summary>
        /// 温度级别边框集合
        /// </summary>
        List<Border> borderList = new List<Border>();

        /// <summary>
        /// 温度层级背景色集合
        /// </summary>
        List < string > borderBackgroundList = new List<string>() { "#3CFD00", "#ADFD00", "#C0AE0A", "#D06B12", "#D94417", "#800000" };


        /// <summary>
        /// 加载边框集合
        /// </summary>
        /// <param name="grid"></param>
        private void LoadBorderToList(Grid grid)
        {
            // A null grid leaves borderList empty, so DisplayWenDuHint then colours nothing.
            if (grid == null)
            {
                return;
            }

            if (borderList == null)
            {
                borderList = new List<Border>();
            }

            foreach (UIElement ui in grid.Children)
            {
                // Only children that are Border elements are kept, and each must carry a Tag that
                // int.Parse accepts, because DisplayWenDuHint parses every kept border's Tag.
                Border border = ui as Border;
                if (border != null)
                {
                    borderList.Add(border);
                }
            }
        }

        /// <summary>
        /// The page_ loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void PageSetting_Loaded(object sender, RoutedEventArgs e)
        {
            //设置语言ComboBox控件
            if (CommLib.SystemSettingModel.Language == 0)
            {
                // Only Language values 0 and 1 select a button; any other value leaves both radio
                // buttons as the XAML set them.
                this.rb_China.IsChecked = true;
            }
            else if (CommLib.SystemSettingModel.Language == 1)
            {
                this.rb_English.IsChecked = true;
            } 

            // Seeding the field from the slider means pressing confirm without moving the slider
            // applies the slider's current value, not 0.
            this.curScreenBrightness = this.slider_LD.Value;
            if (CommLib.SystemSettingModel.WenDuHint == true)
            {
                this.img_Open.Visibility = Visibility.Visible;
                this.img_Close.Visibility = Visibility.Hidden;
            }
            else
            {
                this.img_Open.Visibility = Visibility.Hidden;
                this.img_Close.Visibility = Visibility.Visible;
            }

            //显示温度色块警告
            if (CommLib.SystemSettingModel.WenDuThreshold > 0)
            {
                // The bar is recoloured only for a threshold above zero; at zero or below the
                // borders keep the backgrounds set in the XAML.
                this.DisplayWenDuHint(CommLib.SystemSettingModel.WenDuThreshold);
            }
        }

     

        /// <summary>
        /// 设置为中文界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_China_Click(object sender, RoutedEventArgs e)
        { 
            // Three steps in order: set the language in the program, pass the same code through
            // ADBFileHelper, then save the configuration; the English handler repeats them with
            // code 1.
            CommFuns.Set_SystemLanguage(0);
            ADBFileHelper.Set_Language(0);
            CommFuns.SaveSystemConfigData();
        }

        /// <summary>
        /// 设置为英文界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_English_Click(object sender, RoutedEventArgs e)
        { 
            CommFuns.Set_SystemLanguage(1);
            ADBFileHelper.Set_Language(1);
            CommFuns.SaveSystemConfigData();
        }


        /// <summary>
        /// 设置屏幕亮度
        /// </summary>
        /// <param name="sender"></param>
        private void slider_LD_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // Convert.ToInt32 rounds half to even, so 36.5 shows as 36 and 37.5 shows as 38.
                tb_CurLD.Text = Convert.ToInt32(e.NewValue).ToString();
            });

            // The new value is only recorded here; the brightness changes only when
            // btnSetting_MouseDown passes this field to CommFuns.SetScreenBrightness.
            this.curScreenBrightness = e.NewValue;
           
            CommFuns.SaveSystemConfigData();
        }


        /// <summary>
        /// 显示或隐藏温度过高开关图
        /// </summary>
        /// <param name="b"></param>
        private void DisplayWDJGImage(bool b)
        {
            // true shows img_Open and hides img_Close, false does the reverse; Hidden keeps each
            // image's layout space, so swapping them does not shift the layout.
            if (b)
            {
                this.img_Open.Visibility = Visibility.Visible;
                this.img_Close.Visibility = Visibility.Hidden;
            }
            else
            {
                this.img_Open.Visibility = Visibility.Hidden;
                this.img_Close.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 点击确定按钮时，更新屏幕亮度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSetting_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommFuns.SetScreenBrightness(this.curScreenBrightness);
        }


        /// <summary>
        /// 设置开关状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_WDJG_Checked(object sender, RoutedEventArgs e)
        { 
            LogHelper.Debug($"{CommLib.SystemSettingModel.WenDuHint}");
            // The toggle's current state, not WenDuHint, decides which image is shown; the log
            // lines record WenDuHint before and after the swap.
            bool value = (bool)this.tb_WDJG.IsChecked;
            this.DisplayWDJGImage(value);
            LogHelper.Debug($"{CommLib.SystemSettingModel.WenDuHint}");
        }


        /// <summary>
        /// 设置屏幕亮度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void slider_LD_GotFocus(object sender, RoutedEventArgs e)
        {
            // CanMoveWindow is a shared flag cleared while the slider has focus; only
            // slider_LD_LostFocus sets it back, so the two handlers must stay paired.
            CommLib.CanMoveWindow = false;
        }

        /// <summary>
        /// 设置屏幕亮度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void slider_LD_LostFocus(object sender, RoutedEventArgs e)
        {
            CommLib.CanMoveWindow = true;
        }
 
        /// <summary>
        /// 点击终端检查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_Terminal_Click(object sender, MouseButtonEventArgs e)
        {
  
            // Each update button has a mouse-button handler and a routed-event handler, and all
            // six run the same CheckUpdateClick with no information about which button was
            // pressed.
            CheckUpdateClick(); 
        } 

        /// <summary>
        /// 点击系统软件检查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_Software_Click(object sender, MouseButtonEventArgs e)
        {
  
            CheckUpdateClick();
        } 
 
        /// <summary>
        /// 点击固件检查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_GuJian_Click(object sender, MouseButtonEventArgs e)
        {
 
           CheckUpdateClick();
        }



        /// <summary>
        /// 点击固件检查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_GuJian_Click(object sender, RoutedEventArgs e)
        {
 
            CheckUpdateClick();
        }

        /// <summary>
        /// 点击系统软件检查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_Software_Click(object sender, RoutedEventArgs e)
        {
  
            CheckUpdateClick();
        }

        /// <summary>
        /// 点击终端检查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rb_Terminal_Click(object sender, RoutedEventArgs e)
        {

            CheckUpdateClick();
        }
 

        /// <summary>
        /// 点击温度条显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void border1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked border's Tag is both the displayed level and the stored threshold, so
            // the bar and the saved WenDuThreshold always agree after a click.
            string tag = (sender as Border).Tag.ToString(); 
            this.DisplayWenDuHint(int.Parse(tag));

            CommLib.SystemSettingModel.WenDuThreshold = int.Parse(tag);

            CommFuns.SaveSystemConfigData();
        }

        /// <summary>
        /// 显示温度层级色块
        /// </summary>
        /// <param name="value"></param>
        private void DisplayWenDuHint(int value)
        {
            // Every border whose Tag is greater than value gets the transparent colour; the rest
            // get the colour at their own index. Example: with value 3, a border tagged 4 becomes
            // transparent and the border at index 2 tagged 3 gets "#C0AE0A".
            string transparentColor = CommLib.TransparentColor;
            try
            {
                //设置全部边框
                for (int i = 0; i < borderList.Count; i++)
                {
                    //选中
                    string selectedColor = "#D94417";
                    if(i < this.borderBackgroundList.Count)
                    {
                        selectedColor = borderBackgroundList[i];
                    }
                    else
                    {
                        // Borders beyond the sixth reuse the last colour, "#800000"; with eight
                        // borders, indices 6 and 7 both get it.
                        selectedColor = borderBackgroundList[borderBackgroundList.Count - 1];
                    } 
                    var colorBorder1 = borderList[i];
                    // The Tag is parsed inside the try, so a Tag that does not parse stops the
                    // loop at that border and is only logged; borders before it keep their new
                    // colours.
                    if (int.Parse(colorBorder1.Tag.ToString()) > value)
                    {
                        var brush1 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(transparentColor));
                        colorBorder1.Background = brush1;
                    }
                    else
                    {
                        var brush1 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(selectedColor));
                        colorBorder1.Background = brush1;
                    }
                }
            }
            catch (Exception ex)
            {

                LogHelper.Error($"PageSetting.DisplayWenDuHint:设置温度警告显示失败:" + ex.Message, ex);
            }

        }
 

        /// <summary>
        /// 开启或关闭 断连菜单检查
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_DJMS_Click(object sender, RoutedEventArgs e)
        {
            // This handler changes no value itself; it only triggers the save, and the same holds
            // for tb_WDJG_Click and tbMediaVolumeClick.
            CommFuns.SaveSystemConfigData();
        }

        /// <summary>
        /// 开启或关闭 温度过高警告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_WDJG_Click(object sender, RoutedEventArgs e)
        {
            CommFuns.SaveSystemConfigData();
        }


        /// <summary>
        /// 检查升级
        /// </summary>
        public async void CheckUpdateClick()
        {
            try
            {
                string strResult = "";

                App.DisplayLoadingImg((string)Application.Current.FindResource("Txt_检查更新"), (string)Application.Current.FindResource("Txt_请稍后正在检查更新"), true);
                // strResult is captured by the task closure and written on a worker thread; the
                // await below ensures it is set before any check reads it.
                Task DeployTask = new Task(() =>
                {
                    strResult = Updater.CheckUpdate(App.FanVersion, App.OtaVersion);
                });
                DeployTask.Start();
                await DeployTask;
                 

                // Three outcomes: any text other than "" and "0" is shown as the newer version and
                // offered for install, "0" means up to date, and "" means the update information
                // could not be fetched.
                if (strResult != "" && strResult != "0")
                {
                    if (AduSkin.Controls.Metro.AduMessageBox.ShowYesNo((string)Application.Current.FindResource("Txt_发现新版本") + strResult + "," + (string)Application.Current.FindResource("Txt_是否现在更新") + "？", (string)Application.Current.FindResource("Txt_检查更新"), (string)Application.Current.FindResource("Txt_是"), (string)Application.Current.FindResource("Txt_否")) == MessageBoxResult.Yes)
                    {
                        // Language 0 sends the Simplified Chinese label to the updater, and any
                        // other value sends the English label.
                        var language = "";
                        if (CommLib.SystemSettingModel.Language == 0)
                        {
                            language = "简体中文";
                        }
                        else
                        {
                            language = "英文";
                        }
                        await Task.Run(() =>
                        {
                            Updater.CheckUpdateStatus(language);
                        });
                    }
                    else
                    {
                        // The early returns still run the finally block, so the loading overlay is
                        // hidden on every path.
                        return;
                    }

                }
                else if (strResult == "0")
                {
                    AduSkin.Controls.Metro.AduMessageBox.Show((string)Application.Current.FindResource("Txt_已经是最新版本无需更新"), (string)Application.Current.FindResource("Txt_检查更新"), MessageBoxButton.OK);
                    return;
                }
                else
                {
                    AduSkin.Controls.Metro.AduMessageBox.Show((string)Application.Current.FindResource("Txt_获取更新配置文件失败请稍后再试"), (string)Application.Current.FindResource("Txt_检查更新"), MessageBoxButton.OK);
                    return;
                }

                if (!string.IsNullOrWhiteSpace(strResult))
                {
                    // The prefix test is case-insensitive because of ToUpper, so "apk:" and "Ota:"
                    // also trigger UpdateAPKAndOTA followed by a version refresh on a worker task.
                    if (strResult.ToUpper().StartsWith("APK:") || strResult.ToUpper().StartsWith("OTA:"))
                    {
                        App.UpdateAPKAndOTA();

                        await Task.Run(() => { App.GetVersion(); });

                        AduSkin.Controls.Metro.AduMessageBox.Show((string)Application.Current.FindResource("Txt_更新完成"), (string)Application.Current.FindResource("Txt_检查更新"), MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                // The method is async void, so exceptions must be caught here; otherwise they
                // would reach the dispatcher and could not be seen by any caller.
                LogHelper.Error("Error:PageSZViewModel-254:" + ex.Message);
            }
            finally
            {
                // Passing false with empty texts hides the overlay that was shown at the start of
                // the method.
                App.DisplayLoadingImg("", "", false);
            }

        }

        /// <summary>
        ///打开或关闭背压
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbMediaVolumeClick(object sender, RoutedEventArgs e)
        {
            CommFuns.SaveSystemConfigData();
        }
    }
}
