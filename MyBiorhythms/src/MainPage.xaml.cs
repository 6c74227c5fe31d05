/*
 * Shows three sine cycles of 23, 28 and 33 days, counted from a birthday kept as a yyyy-MM-dd
 * string in AppSettingHelper. Opening the page or picking a birthday calls ShowChart, which fills
 * bars, percentage texts and a fifteen-point chart around today. Without a birthday, the user is
 * sent to the third pivot item. The search button does the same bar-and-text work for the date in
 * the search picker, and changing that date hides the results until the button is pressed again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using MyBiorhythms.Utils;
using Visifire.Charts;


namespace MyBiorhythms
{
    public partial class MainPage : PhoneApplicationPage
    {
        // 构造函数
        public MainPage()
        {
            InitializeComponent();
        }

        // 加载页面时执行
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // An empty string is the helper's default when no birthday has been stored, so it
            // means unset.
            if(AppSettingHelper.UserBirthday !="")
            {
                // Restores the saved birthday into the picker by converting the stored yyyy-MM-dd
                // text back to a date.
                pickerUserBirthday.Value = Convert.ToDateTime(AppSettingHelper.UserBirthday);
            }

            base.OnNavigatedTo(e);

            //如果判断已经有了生日，加载生物节律
            if(AppSettingHelper.UserBirthday!="")
            {
                // 显示生物节律
                this.ShowChart();
            }
            else
            {
                MessageBox.Show("请先设置您的生日！");
                // Index 2 selects the third pivot item, the same target btnSearch_Click uses when
                // no birthday is set.
                pivotMain.SelectedIndex = 2;
            }      
        }

        //显示生物节律
        private void ShowChart()
        {
            //读取生日
            string userBirthday = AppSettingHelper.UserBirthday;

            DateTime birthday = DateTime.Parse(userBirthday);//最小的日期：  yyyy-MM-dd
            DateTime now = DateTime.Now;
            // Days is the whole number of elapsed days, truncated toward zero; a future birthday
            // gives a negative count, which the sine formulas still accept.
            TimeSpan ts = now - birthday;
            int days = ts.Days;

            // Each value is sin(2π·days/period), so it lies in [-1, 1]; for example, days = 7
            // gives physical = sin(2π·7/23) ≈ 0.94.
            double physical = 1.0 * Math.Sin(2 * Math.PI * days / 23.0);
            double sensitive = 1.0 * Math.Sin(2 * Math.PI * days / 28.0);
            double intellectual = 1.0 * Math.Sin(2 * Math.PI * days / 33.0);
            double ave = (physical + sensitive + intellectual) / 3;


            //横着显示图表
            borderPhysical.Width = 200 * (physical + 1) / 2;
            // Each bar maps [-1, 1] onto a 0–200 width; physical ≈ 0.94 gives 200·1.94/2 ≈ 194,
            // and a value of 0 gives 100.
            borderSensitive.Width = 200 * (sensitive + 1) / 2;
            borderIntellectual.Width = 200 * (intellectual + 1) / 2;
            // Format "p" multiplies by 100 and adds the culture's percent sign, so 0.94 shows as
            // about 94 %, and negative values show as negative percentages.
            tbPhysical.Text = physical.ToString("p");
            tbSensitive.Text = sensitive.ToString("p");
            tbIntellectual.Text = intellectual.ToString("p");
            tbAve.Text = ave.ToString("p");

            //清空原来的所有Series
            this.chartBiorhythms.Series.Clear();

            #region Physical 体力周期
            // The series were cleared just above, so repeated calls replace the three series
            // instead of adding more.
            DataSeries seriesPhysical = new DataSeries();
            seriesPhysical.RenderAs = RenderAs.QuadraticCurve;
            seriesPhysical.XValueType = ChartValueTypes.DateTime;
            seriesPhysical.Color = new SolidColorBrush(Color.FromArgb(255, 33, 158, 222));
            seriesPhysical.LegendText = "体力";
            // Visifire fills #AxisXLabel and #YValue with each point's x-axis label and y value.
            seriesPhysical.ToolTipText = "#AxisXLabel, #YValue";
            // There are fifteen points, from seven days before the elapsed-day count to seven
            // after. Birthday plus i days puts the point i = days on today's date, and its YValue
            // uses the same 23-day formula, so it matches the physical bar.
            for (int i = days - 7; i <= days + 7; i++)
            {
                DataPoint dataPoint = new DataPoint();
                dataPoint.XValue = Convert.ToDateTime(AppSettingHelper.UserBirthday).AddDays(i);
                dataPoint.YValue = Math.Sin(2 * Math.PI * i / 23.0);
                seriesPhysical.DataPoints.Add(dataPoint);
            }

            this.chartBiorhythms.Series.Add(seriesPhysical);
            #endregion

            #region Sensitive 情绪周期
            // Built the same way as the physical series, with the 28-day period and its own
            // colour.
            DataSeries seriesSensitive = new DataSeries();
            seriesSensitive.RenderAs = RenderAs.QuadraticCurve;
            seriesSensitive.XValueType = ChartValueTypes.DateTime;
            seriesSensitive.Color = new SolidColorBrush(Color.FromArgb(255, 231, 28, 33));
            seriesSensitive.LegendText = "情绪";
            seriesSensitive.ToolTipText = "#AxisXLabel, #YValue";
            for (int i = days - 7; i <= days + 7; i++)
            {
                DataPoint dataPoint = new DataPoint();
                dataPoint.XValue = Convert.ToDateTime(AppSettingHelper.UserBirthday).AddDays(i);
                dataPoint.YValue = Math.Sin(2 * Math.PI * i / 28.0);
                seriesSensitive.DataPoints.Add(dataPoint);
            }

            this.chartBiorhythms.Series.Add(seriesSensitive);
            #endregion

            #region Intellectual 智力周期
            // Built the same way again for the 33-day period; all three series share the date
            // x-axis.
            DataSeries seriesIntellectual = new DataSeries();
            seriesIntellectual.RenderAs = RenderAs.QuadraticCurve;
            seriesIntellectual.XValueType = ChartValueTypes.DateTime;
            seriesIntellectual.Color = new SolidColorBrush(Color.FromArgb(255, 41, 154, 66));
            seriesIntellectual.LegendText = "智力";
            seriesIntellectual.ToolTipText = "#AxisXLabel, #YValue";
            for (int i = days - 7; i <= days + 7; i++) 
            {
                DataPoint dataPoint = new DataPoint();
                dataPoint.XValue = Convert.ToDateTime(AppSettingHelper.UserBirthday).AddDays(i);
                dataPoint.YValue = Math.Sin(2 * Math.PI * i / 33.0);
                seriesIntellectual.DataPoints.Add(dataPoint);
            }

            this.chartBiorhythms.Series.Add(seriesIntellectual);
            #endregion
        }


        // 保存设置生日
        private void pickerUserBirthday_ValueChanged(object sender, Microsoft.Phone.Controls.DateTimeValueChangedEventArgs e)
        {
            // The birthday is saved as yyyy-MM-dd, the text that ShowChart and OnNavigatedTo parse
            // back into a date.
            AppSettingHelper.UserBirthday = (Convert.ToDateTime( pickerUserBirthday.Value)).ToString("yyyy-MM-dd");
            // Index 0 brings the first pivot item into view so the refreshed values are seen.
            pivotMain.SelectedIndex = 0;
            this.ShowChart(); // on the phone, closing the picker page re-ran OnNavigatedTo
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as OnNavigatedTo: without a birthday there is no start date to count
            // from.
            if (AppSettingHelper.UserBirthday == "")
            {
                MessageBox.Show("请先设置您的生日！");
                pivotMain.SelectedIndex = 2;
                return;
            }

            pnlSearch.Visibility = System.Windows.Visibility.Visible;

            string userBirthday = AppSettingHelper.UserBirthday;

            DateTime birthday = DateTime.Parse(userBirthday);//最小的日期：  yyyy-MM-dd
            // The search picker's date takes the place of DateTime.Now; if the picker holds no
            // value, Convert.ToDateTime of null yields DateTime.MinValue and the day count goes
            // negative.
            DateTime now = Convert.ToDateTime(pickerDateSearch.Value);
            TimeSpan ts = now - birthday;
            int days = ts.Days;

            double physical =  Math.Sin(2 * Math.PI * days / 23.0);
            double sensitive = Math.Sin(2 * Math.PI * days / 28.0);
            double intellectual = Math.Sin(2 * Math.PI * days / 33.0);
            double ave = (physical + sensitive + intellectual) / 3;


            //横着显示图表
            borderPhysicalSearch.Width = 200 * (physical + 1) / 2;
            // Same 0–200 bar mapping as in ShowChart, written to the search panel's controls.
            borderSensitiveSearch.Width = 200 * (sensitive + 1) / 2;
            borderIntellectualSearch.Width = 200 * (intellectual + 1) / 2;
            tbPhysicalSearch.Text = physical.ToString("p");
            tbSensitiveSearch.Text = sensitive.ToString("p");
            tbIntellectualSearch.Text = intellectual.ToString("p");
            tbAveSearch.Text = ave.ToString("p");

        }

        private void pickerDateSearch_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            // Hides the results computed for the previous date so they are not shown beside a
            // newly picked date that has not been searched.
            pnlSearch.Visibility = System.Windows.Visibility.Collapsed;
        }

    }
}
