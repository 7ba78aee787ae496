/*
 * Edits a time of day through hour, minute and second text boxes, an optional AM/PM box and two
 * repeat buttons, all taken from the control template. SelectedTime is kept inside
 * MinTime..MaxTime by coercion, and each change redraws the boxes through DisplaySelectedTime and
 * raises the bubbling SelectedTimeChanged event. Input flows the other way: OnKeyDown filters
 * keys, every text change rebuilds SelectedTime in OnTextChanged, and arrow keys or the buttons
 * step whichever field is held in _selectedTextBox. The _isTextUpdating flag stops the
 * text-to-time path from writing back into the boxes while the user types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace UIControls
{
    /// <summary>
    /// OnApplyTemplate fetches each declared part with an as cast and wires only those found, so a
    /// template may omit any of them without an exception.
    /// </summary>
    [TemplatePart(Name = ElementHourTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = ElementDecrementButton, Type = typeof(RepeatButton))]
    [TemplatePart(Name = ElementMinuteTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = ElementSecondTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = ElementAMPMDesignator, Type = typeof(TextBox))]
    [TemplatePart(Name = ElementIncrementButton, Type = typeof(RepeatButton))]
    public class TimePicker : UserControl
    {
        /*外观和样式文件*/
        #region 外观和样式文件

        private const string ElementHourTextBox = "PART_HourTextBox";
        /// <summary>
        /// Each string must equal the x:Name of the matching template element, since
        /// GetTemplateChild finds parts by name only.
        /// </summary>
        private const string ElementMinuteTextBox = "PART_MinuteTextBox";
        private const string ElementSecondTextBox = "PART_SecondTextBox";
        private const string ElementAMPMDesignator = "PART_AMPMDesignator";
        private const string ElementIncrementButton = "PART_IncrementButton";
        private const string ElementDecrementButton = "PART_DecrementButton";

        #endregion

        /*对象增加、减少等属性和方法*/
        #region 对象增加、减少等属性和方法

        private readonly string _amDesignator = "AM";
        private readonly string _pmDesignator = "PM";
        /// <summary>
        /// Bounds of one day to the second, 00:00:00 and 23:59:59; they validate MinTime and
        /// MaxTime and supply the fixed 0 to 59 range for minutes and seconds.
        /// </summary>
        private readonly static TimeSpan MinValidTime;
        private readonly static TimeSpan MaxValidTime;

        /// <summary>
        /// Whether the shown hour is in the morning; DisplaySelectedTime rewrites it on each call
        /// (true in 24-hour mode), and in 12-hour mode GetValidHour adds 12 to the typed hour when
        /// it is false.
        /// </summary>
        private bool _isMorning = true;//当前是否上午
        public bool IsMorning
        {
            get { return _isMorning; }
            set { _isMorning = value; }
        }

        /// <summary>
        /// A plain field, not a dependency property, so changing it triggers nothing: AM/PM box
        /// visibility is read from it only in OnApplyTemplate, and the boxes keep their text until
        /// the next DisplaySelectedTime.
        /// </summary>
        private bool _use12Hour;//是否是12小时制
        public bool Use12Hour
        {
            get { return _use12Hour; }
            set
            {
                if(_use12Hour!=value)
                    _use12Hour = value;
            }
        }

        static TimePicker()
        {
            // Assigned before the registrations below because the defaults and IsValidTime read
            // them; registered first, both would still be TimeSpan.Zero and MaxTime would default
            // to 00:00:00.
            MinValidTime = new TimeSpan(00, 00, 00);
            MaxValidTime = new TimeSpan(23, 59, 59);
            // Every set of SelectedTime passes through CoerceSelectedTime first, and
            // OnSelectedTimeChanged runs only when the coerced result differs from the previous
            // value.
            SelectedTimeProperty = DependencyProperty.Register("SelectedTime", typeof(TimeSpan), typeof(TimePicker),
                new FrameworkPropertyMetadata(MinValidTime, OnSelectedTimeChanged, CoerceSelectedTime));
            // MinTime and MaxTime share IsValidTime as a validate callback, so values outside one
            // day throw on set; a MinTime change re-coerces MaxTime and SelectedTime.
            MinTimeProperty = DependencyProperty.Register("MinTime", typeof(TimeSpan), typeof(TimePicker),
                new FrameworkPropertyMetadata(MinValidTime, OnMinTimeChanged), IsValidTime);
            // MaxTime is also coerced to be no earlier than MinTime, so MinTime..MaxTime is never
            // an empty range for SelectedTime.
            MaxTimeProperty = DependencyProperty.Register("MaxTime", typeof(TimeSpan), typeof(TimePicker),
                new FrameworkPropertyMetadata(MaxValidTime, OnMaxTimeChanged, CoerceMaxTime), IsValidTime);
            // Registered without metadata, so these booleans default to false; the constructor
            // then sets IsTimeSelector to true.
            IsTimeSelectorProperty = DependencyProperty.Register("IsTimeSelector", typeof(bool), typeof(TimePicker));
            ShortTimePatternProperty = DependencyProperty.Register("ShortTimePattern", typeof(bool), typeof(TimePicker));
            HourReadOnlyProperty = DependencyProperty.Register("HourReadOnly", typeof(bool), typeof(TimePicker));
            SelectedTimeChangedEvent = EventManager.RegisterRoutedEvent("SelectedTimeChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<TimeSpan>), typeof(TimePicker));
            CornerRadiusProperty = DependencyProperty.Register(
                "CornerRadius",
                typeof(CornerRadius),
                typeof(TimePicker),
                new UIPropertyMetadata(new CornerRadius(0.0)));

            DisplaySecondProperty = DependencyProperty.Register("DisplaySecond",
              typeof(bool),
              typeof(TimePicker),
              new UIPropertyMetadata(false));
            // Makes the theme style keyed by TimePicker apply instead of the UserControl one; the
            // PART_ elements come from that style's template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimePicker),
                new FrameworkPropertyMetadata(typeof(TimePicker)));

        }

        /// <summary>
        /// Template parts, null until OnApplyTemplate runs and left null when the template lacks
        /// the part; the display and value code test each for null before use.
        /// </summary>
        private TextBox _hourTextBox;
        private TextBox _minuteTextBox;
        private TextBox _secondTextBox;
        private TextBox _ampmTextBox;
        private RepeatButton _incrementButton;
        private RepeatButton _decrementButton;
        /// <summary>
        /// The box that arrow keys and the repeat buttons act on; set on focus, on each key press
        /// and by navigation, and also reached through the SelectedTextBox wrapper.
        /// </summary>
        private TextBox _selectedTextBox;
        /// <summary>
        /// True only while OnTextChanged writes SelectedTime, so the change callback skips
        /// redrawing the boxes being typed in.
        /// </summary>
        private bool _isTextUpdating;

        /// <summary>选中的时间</summary>
        public static readonly DependencyProperty SelectedTimeProperty;

        /// <summary>允许的开始时间</summary>
        public static readonly DependencyProperty MinTimeProperty;

        /// <summary>允许的结束时间</summary>
        public static readonly DependencyProperty MaxTimeProperty;

        /// <summary>是否是时间选择器</summary>
        public static readonly DependencyProperty IsTimeSelectorProperty;

        /// <summary>是否短时间样式</summary>
        public static readonly DependencyProperty ShortTimePatternProperty;

        /// <summary>小时的TextBox是否可编辑</summary>
        public static readonly DependencyProperty HourReadOnlyProperty;

        /// <summary>正在编辑的文本框</summary>
        private TextBox SelectedTextBox
        {
            get { return _selectedTextBox; }
            set
            {
                _selectedTextBox = value;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public TimePicker()
        {
            /*是否是时间选择器*/
            this.IsTimeSelector = true;
            //获取上午、下午的字符串
            CultureInfo cultureInfo = CultureInfo.CurrentCulture;
            // The culture's designators, such as AM and PM under an English culture, replace the
            // defaults; they are only displayed, never read back.
            if (cultureInfo != null && cultureInfo.DateTimeFormat != null)
            {
                this._amDesignator = cultureInfo.DateTimeFormat.AMDesignator;
                this._pmDesignator = cultureInfo.DateTimeFormat.PMDesignator;
            }
            // Starts at the current time of day, coerced into range. No boxes exist yet, so the
            // redraw returns early; fractional seconds remain until a text change rebuilds the
            // value from whole hours, minutes and seconds.
            this.SelectedTime = DateTime.Now.TimeOfDay;
        }

        #endregion

        /*时间选择时携带参数*/
        #region 时间选择时携带参数

        /// <summary>
        /// 选择的时间参数
        /// </summary>
        public TimeSpan SelectedTime
        {
            get
            {
                return (TimeSpan)GetValue(SelectedTimeProperty);
            }
            set
            {
                this.SetValue(SelectedTimeProperty, value);
            }
        }

        /// <summary>
        /// 最小的时间间隔
        /// </summary>
        public TimeSpan MinTime
        {
            get
            {
                return (TimeSpan)GetValue(MinTimeProperty);
            }
            set
            {
                this.SetValue(MinTimeProperty, value);
            }
        }

        /// <summary>
        /// 最大的时间间隔
        /// </summary>
        public TimeSpan MaxTime
        {
            get
            {
                return (TimeSpan)GetValue(MaxTimeProperty);
            }
            set
            {
                this.SetValue(MaxTimeProperty, value);
            }
        }

        /// <summary>
        /// 是否是时间选择器
        /// </summary>
        public bool IsTimeSelector
        {
            get
            {
                return (Boolean)GetValue(IsTimeSelectorProperty);
            }
            set
            {
                this.SetValue(IsTimeSelectorProperty, value);
            }
        }

        /// <summary>
        /// 是否短时间样式
        /// </summary>
        public bool ShortTimePattern
        {
            get
            {
                return (bool)GetValue(ShortTimePatternProperty);
            }
            set
            {
                this.SetValue(ShortTimePatternProperty, value);
            }
        }

        /// <summary>
        /// 小时的TextBox是否可编辑
        /// </summary>
        public bool HourReadOnly
        {
            get
            {
                return (bool)GetValue(HourReadOnlyProperty);
            }
            set
            {
                this.SetValue(HourReadOnlyProperty, value);
            }
        }

        /// <summary>
        /// 为TimePicker提供 SelectedTimeChanged 路由事件
        /// </summary>
        public static readonly RoutedEvent SelectedTimeChangedEvent;

        /// <summary>
        /// 处理 TimePicker 提供的  SelectedTime 路由事件
        /// </summary>
        public event RoutedPropertyChangedEventHandler<TimeSpan> SelectedTimeChanged
        {
            add { this.AddHandler(TimePicker.SelectedTimeChangedEvent, value); }
            remove { this.RemoveHandler(TimePicker.SelectedTimeChangedEvent, value); }
        }

        /// <summary>
        /// 边框圆角
        /// </summary>
        public CornerRadius CornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }
        public static readonly DependencyProperty CornerRadiusProperty;//边框圆角

        /// <summary>
        /// 是否显示秒
        /// </summary>
        public bool DisplaySecond
        {
            get
            {
                return (bool)this.GetValue(DisplaySecondProperty);
            }
            set
            {
                this.SetValue(DisplaySecondProperty, value);
            }
        }

        public static readonly DependencyProperty DisplaySecondProperty;//是否显示秒


        #endregion

        /*初始化模版*/
        #region 初始化模版

        /// <summary>
        /// 初始化模版
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this._hourTextBox = this.GetTemplateChild(ElementHourTextBox) as TextBox;
            if (this._hourTextBox != null)
            {
                // HourReadOnly is copied once here, so later changes do not reach the box; a
                // read-only hour box is also skipped by navigation and rejects typed digits.
                this._hourTextBox.IsReadOnly = this.HourReadOnly;
                this._hourTextBox.MaxLength = 2;//最大输入两位数
                // Focus selects all text so the next digit overwrites it, TextChanged keeps
                // SelectedTime in step, and PreviewKeyDown runs before the box sees the key so
                // OnKeyDown can swallow or replace input.
                this._hourTextBox.GotFocus += SelectTextBox;
                this._hourTextBox.TextChanged += OnTextChanged;
                this._hourTextBox.PreviewKeyDown += OnKeyDown;

            }

            this._minuteTextBox = this.GetTemplateChild(ElementMinuteTextBox) as TextBox;
            if (this._minuteTextBox != null)
            {
                this._minuteTextBox.MaxLength = 2;
                this._minuteTextBox.GotFocus += SelectTextBox;
                this._minuteTextBox.TextChanged += OnTextChanged;
                this._minuteTextBox.PreviewKeyDown += OnKeyDown;
            }

            this._secondTextBox = this.GetTemplateChild(ElementSecondTextBox) as TextBox;
            if (_secondTextBox != null)
            {
                this._secondTextBox.MaxLength = 2;
                this._secondTextBox.GotFocus += SelectTextBox;
                this._secondTextBox.TextChanged += OnTextChanged;
                this._secondTextBox.PreviewKeyDown += OnKeyDown;
            }

            this._ampmTextBox = this.GetTemplateChild(ElementAMPMDesignator) as TextBox;
            if (this._ampmTextBox != null)
            {
                // Visibility follows Use12Hour at this moment only; this box gets no TextChanged
                // handler, so its text never feeds SelectedTime.
                this._ampmTextBox.Visibility = this.Use12Hour ? Visibility.Visible : Visibility.Collapsed;
                this._ampmTextBox.GotFocus += SelectTextBox;
                this._ampmTextBox.PreviewKeyDown += OnKeyDown;
            }

            this._incrementButton = this.GetTemplateChild(ElementIncrementButton) as RepeatButton;
            if (this._incrementButton != null)
            {
                this._incrementButton.Click += IncrementTime;
            }

            this._decrementButton = this.GetTemplateChild(ElementDecrementButton) as RepeatButton;
            if (this._decrementButton != null)
            {
                this._decrementButton.Click += DecrementTime;
            }
            // Fills the boxes now that they exist; because TextChanged handlers are already
            // attached, each box write also rebuilds SelectedTime, which drops fractional seconds.
            this.DisplaySelectedTime(SelectedTime);
        }

        #endregion

        /*注册时间设置值*/
        #region 注册时间设置值

        /// <summary>
        /// 注册SelectedTime
        /// </summary>
        private static object CoerceSelectedTime(DependencyObject d, object value)
        {
            TimePicker timePicker = (TimePicker)d;
            //检验最小值
            TimeSpan minTime = timePicker.MinTime;
            // Clamps into MinTime..MaxTime, lower bound first: with 08:00 and 18:00, 07:30 becomes
            // 08:00, 19:00 becomes 18:00 and 12:00 is kept.
            if ((TimeSpan)value < minTime)
                return minTime;
            TimeSpan maxTime = timePicker.MaxTime;
            if ((TimeSpan)value > maxTime)
                return maxTime;
            return value;
        }

        /// <summary>
        /// 注册MaxTime
        /// </summary>
        private static object CoerceMaxTime(DependencyObject d, object value)
        {
            // WPF coerces from the value that was set, so with MaxTime set to 18:00, raising
            // MinTime to 20:00 makes MaxTime 20:00 and lowering MinTime again restores 18:00.
            TimePicker timePicker = (TimePicker)d;
            TimeSpan minTime = timePicker.MinTime;
            if ((TimeSpan)value < minTime)
                return minTime;
            return value;
        }

        /// <summary>
        /// 过滤时间值
        /// </summary>
        private static bool IsValidTime(object value)
        {
            // Anything outside 00:00:00 to 23:59:59, such as a negative span or 23:59:59.5, makes
            // SetValue throw an ArgumentException.
            TimeSpan timeSpan = (TimeSpan)value;
            return MinValidTime <= timeSpan && timeSpan <= MaxValidTime;
        }

        #endregion

        /*处理所有的变量事件动作*/
        #region 处理所有的变量事件动作

        /// <summary>
        /// 选择时间变化
        /// </summary>
        /// <param name="oldSelectedTime"></param>
        /// <param name="newSelectedTime"></param>
        protected virtual void OnSelectedTimeChanged(TimeSpan oldSelectedTime, TimeSpan newSelectedTime)
        {
            RoutedPropertyChangedEventArgs<TimeSpan> selctedTimeChangedArgs = new RoutedPropertyChangedEventArgs<TimeSpan>(oldSelectedTime, newSelectedTime);
            selctedTimeChangedArgs.RoutedEvent = TimePicker.SelectedTimeChangedEvent;
            // Overrides that do not call base stop SelectedTimeChanged from being raised.
            base.RaiseEvent(selctedTimeChangedArgs);
        }

        /// <summary>
        /// 选择时间变化显示
        /// </summary>
        //显示当前时间
        protected void DisplaySelectedTime(TimeSpan newSelectedTime)
        {
            // Returns before the template is applied. The minute, second and AM/PM boxes are each
            // written only when present.
            if (this._hourTextBox == null)
                return;
            TimeSpan timeSpan = newSelectedTime;
            // D2 pads to two digits, so 7 shows as 07.
            string strFormat = "D2";
            if (this.Use12Hour)
                this.IsMorning = timeSpan.Hours < 12;
            else
                this.IsMorning = true;
            if (this.Use12Hour && this._ampmTextBox != null)
                this._ampmTextBox.Text = this.IsMorning ? _amDesignator : _pmDesignator;
            // Converts to the 12-hour face: 15 shows 03, 12 stays 12, and midnight shows 00; in
            // 24-hour mode IsMorning is true, so the hour is shown as is.
            int hours = this.IsMorning || timeSpan.Hours == 12 ? timeSpan.Hours : timeSpan.Hours - 12;
            this._hourTextBox.Text = hours.ToString(strFormat);
            if (this._minuteTextBox != null)
                this._minuteTextBox.Text = timeSpan.Minutes.ToString(strFormat);
            if (this._secondTextBox != null)
                this._secondTextBox.Text = timeSpan.Seconds.ToString(strFormat);
        }

        /// <summary>
        /// 选择时间变化
        /// </summary>
        private static void OnSelectedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimePicker timePicker = (TimePicker)d;
            // Skipped when typing set the value, so the caret and partly typed text stay put; if
            // coercion clamped the typed value, the boxes keep the typed text. The event is raised
            // either way.
            if (!timePicker._isTextUpdating)
                timePicker.DisplaySelectedTime((TimeSpan)e.NewValue);
            timePicker.OnSelectedTimeChanged((TimeSpan)e.OldValue, (TimeSpan)e.NewValue);
        }

        /// <summary>
        /// 初始时间变化
        /// </summary>
        protected virtual void OnMinTimeChanged(TimeSpan oldMinTime, TimeSpan newMinTime)
        {
        }

        /// <summary>
        /// 初始时间变化
        /// </summary>
        private static void OnMinTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimePicker timePicker = (TimePicker)d;
            // MaxTime is re-coerced first so SelectedTime is then clamped against the updated
            // upper bound.
            timePicker.CoerceValue(MaxTimeProperty);
            timePicker.CoerceValue(SelectedTimeProperty);
            timePicker.OnMinTimeChanged((TimeSpan)e.OldValue, (TimeSpan)e.NewValue);
        }

        /// <summary>
        /// 最大时间变化
        /// </summary>
        protected virtual void OnMaxTimeChanged(TimeSpan oldMaxTime, TimeSpan newMaxTime)
        {
        }

        /// <summary>
        /// 最大时间变化
        /// </summary>
        private static void OnMaxTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimePicker timePicker = (TimePicker)d;
            timePicker.CoerceValue(SelectedTimeProperty);
            timePicker.OnMaxTimeChanged((TimeSpan)e.OldValue, (TimeSpan)e.NewValue);
        }

        #endregion

        /*控件键位变化处理事件*/
        #region 时间控件键位变化处理事件

        /// <summary>
        /// 时间控件键位变化处理事件
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            this._selectedTextBox = sender as TextBox;
            Key key = e.Key;
            // Left and Right cross to another box only at the edge of the text, otherwise the
            // method returns unhandled and the caret moves normally; in the AM/PM box they always
            // cross.
            if (key == Key.Left || key == Key.Right)
            {
                //传统标记的hh:mm:ss
                if (this._selectedTextBox != this._ampmTextBox)
                {
                    if (key == Key.Left)
                    {
                        if (_selectedTextBox.SelectionStart > 0)
                            return;
                    }
                    if (key == Key.Right)
                    {
                        // Right in an empty box returns unhandled, so focus stays there.
                        if (string.IsNullOrEmpty(_selectedTextBox.Text) || _selectedTextBox.SelectionStart < _selectedTextBox.Text.Length)
                            return;
                    }
                }

                TextBox editableTextBox = this.GetPreOrNextEditableTextBox(key == Key.Right);
                if (editableTextBox != null)
                {
                    this._selectedTextBox = editableTextBox;
                    this._selectedTextBox.SelectionStart = 0;
                    this._selectedTextBox.SelectAll();
                }
                // Without an editable box in that direction focus returns to the current box;
                // navigation does not wrap.
                this._selectedTextBox.Focus();
                e.Handled = true;//不处理
                return;
            }
            //先判断AMTextBox
            if (this._selectedTextBox == this._ampmTextBox)
            {
                if (!this.Use12Hour)
                    return;//非12小时制
                // In 24-hour mode the key returns unhandled above. PageUp, Home and M choose
                // morning, PageDown, End and P afternoon, and every other key, Up and Down
                // included, flips the half.
                bool needChange = this.IsMorning;
                switch (key)
                {
                    case Key.PageUp:
                    case Key.Home:
                    case Key.M:
                        needChange = true;
                        break;
                    case Key.PageDown:
                    case Key.End:
                    case Key.P:
                        needChange = false;
                        break;
                    default:
                        needChange = !needChange;
                        break;
                }
                if (needChange != this.IsMorning)
                {
                    this.ChangeToMorningOrAfternoon(needChange);
                }
                this._selectedTextBox = this._ampmTextBox;
                this._selectedTextBox.Focus();
                e.Handled = true;
                return;
            }
            //数字键和小键盘数字0-9
            if ((key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9))
            {
                // D0 to D9 and NumPad0 to NumPad9 are each contiguous in the Key enumeration, so
                // Key.D7 gives 7 and Key.NumPad3 gives 3.
                int line = (int)key - ((int)key < (int)Key.NumPad0 ? (int)Key.D0 : (int)Key.NumPad0);
                string str = line.ToString();
                int position = 0;
                if (!string.IsNullOrEmpty(this._selectedTextBox.Text))
                {
                    string body = this._selectedTextBox.Text;
                    // Overwrite editing: the caret is clamped to 0 or 1 and the selection, or one
                    // character if none, is replaced; with 09 fully selected typing 7 gives 7,
                    // then typing 5 with the caret at 1 gives 75.
                    position = this._selectedTextBox.SelectionStart < 0 ?
                        0 : (this._selectedTextBox.SelectionStart >= 2 ?
                        1 : this._selectedTextBox.SelectionStart);
                    /*删除选择的时间和文字*/
                    if (body.Length > position)
                    {
                        int length = this._selectedTextBox.SelectionLength > 1 ?
                            this._selectedTextBox.SelectionLength : 1;
                        if (length > body.Length - position)
                            length = body.Length - position;
                        body = body.Remove(position, length);
                    }
                    body = body.Insert(position, str);
                    str = body;
                }
                // Text is committed only if valid for this box; an invalid digit is dropped yet
                // still marked handled, so it never appears.
                if (this.IsValidSelectedTextBoxText(str))
                {
                    this._selectedTextBox.Text = str;
                    // After a digit at position 1 focus moves to the next editable box with its
                    // text selected; after position 0 the caret steps past the new digit.
                    if (position + 1 >= 2)
                    {
                        TextBox editableTextBox = this.GetPreOrNextEditableTextBox(true);
                        if (editableTextBox != null)
                        {
                            this._selectedTextBox = editableTextBox;
                            this._selectedTextBox.SelectionStart = 0;
                            this._selectedTextBox.SelectAll();
                        }
                        this._selectedTextBox.Focus();
                    }
                    else
                    {
                        this._selectedTextBox.SelectionStart = position + 1;
                    }
                }
                e.Handled = true;//不处理
                return;
            }
            //上键
            if (key == Key.Up)
            {
                // Up and Down step the selected field through the same path as the repeat buttons.
                this.IncrementDecrementTime(1);
            }
            else if (key == Key.Down)//下键
            {
                this.IncrementDecrementTime(-1);
                e.Handled = true;//不处理
            }
            else if (key == Key.Delete)//删除当前选中数字
            {
            }
            else if (key == Key.Back)//回退最多删除当前选中数字
            {
            }
            else
            {
                // Every other key is swallowed, so letters and punctuation never reach the box;
                // Delete and Backspace fall through unhandled above, and OnTextChanged then reads
                // an emptied field as 0.
                e.Handled = true;//不处理
            }
        }

        /// <summary>
        /// 是否可用的选中文本值
        /// </summary>
        private bool IsValidSelectedTextBoxText(string str)
        {
            bool isOk = false;
            int timeValue = 0;
            // Text that is not one or two digits counts as 0 and is checked like any other value.
            if (this.IsTimeNumeric(str))
            {
                timeValue = Int32.Parse(str);
            }
            // Read-only boxes, and any box other than hour, minute or second, reject every value.
            if (_selectedTextBox != null && !_selectedTextBox.IsReadOnly)
            {
                if (_selectedTextBox == _hourTextBox)
                {
                    // Only the lower limit follows MinTime, component by component: with MinTime
                    // 08:30:00 the hour box takes 8 to 23 (8 to 12 in 12-hour mode) and the minute
                    // box 30 to 59 whatever the hour.
                    int maxHour = Use12Hour ? 12 : MaxValidTime.Hours;
                    isOk = timeValue >= MinTime.Hours && timeValue <= maxHour;
                }
                else if (_selectedTextBox == _secondTextBox)
                    isOk = timeValue >= MinTime.Seconds && timeValue <= MaxValidTime.Seconds;
                else if (_selectedTextBox == _minuteTextBox)
                    isOk = timeValue >= MinTime.Minutes && timeValue <= MaxValidTime.Minutes;
            }
            return isOk;
        }

        /// <summary>
        /// Walks the order hour, minute, second, then AM/PM in 12-hour mode (reversed when next is
        /// false) past the current box, skipping null, read-only and non-visible boxes; returns
        /// null at the end, without wrapping.
        /// </summary>
        private TextBox GetPreOrNextEditableTextBox(bool next) //forward持续的
        {
            List<TextBox> orderedTextBoxes = new List<TextBox>();
            orderedTextBoxes.Add(_hourTextBox);
            orderedTextBoxes.Add(_minuteTextBox);
            orderedTextBoxes.Add(_secondTextBox);
            if (Use12Hour)
            {
                orderedTextBoxes.Add(_ampmTextBox);
            }
            //是否反序
            if (!next)
            {
                orderedTextBoxes.Reverse();
            }
            // A current box not in the list gives -1, so the search starts at the first box.
            int index = orderedTextBoxes.IndexOf(SelectedTextBox);
            if (index < 0)
            {
                index = -1;
            }
            index++;
            TextBox targetTextBox = null;
            for (; index < orderedTextBoxes.Count; index++)
            {
                TextBox textBox = orderedTextBoxes[index];
                if (textBox != null && !textBox.IsReadOnly && textBox.Visibility == Visibility.Visible)
                {
                    targetTextBox = textBox;
                    break;
                }
            }
            return targetTextBox;
        }

        private int GetValidHour(TextBox hourBox)//处理有效小时
        {
            if (hourBox == null)
            {
                return SelectedTime.Hours;
            }
            int actualHour = 0;
            string strHours = hourBox.Text;
            if (IsTimeNumeric(strHours))
            {
                actualHour = int.Parse(strHours);
            }
            // In 12-hour afternoon 12 is added except to 12, so 07 gives 19 and 12 stays 12; a
            // missing box keeps the current hour, non-numeric text gives 0, and the result is
            // clamped to 0 to 23.
            if (Use12Hour && !IsMorning && actualHour != 12)
            {
                actualHour += 12;
            }
            if (actualHour < 0)
            {
                actualHour = 0;
            }
            if (actualHour > 23)
            {
                actualHour = 23;
            }
            return actualHour;
        }

        /// <summary>
        /// 是否符合规格的时间数字（最大99）
        /// </summary>
        /// <param name="stringToBeTest"></param>
        /// <returns></returns>
        public bool IsTimeNumeric(string stringToBeTest)
        {
            if (stringToBeTest == null || stringToBeTest.Trim() == "")
            {
                return false;
            }
            // Only one or two ASCII digits match, so 5 and 05 pass while -1, 123 and 1.5 fail;
            // null or blank text returns false before the regex runs.
            bool flag = Regex.IsMatch(stringToBeTest, "^[0-9]{1,2}$");
            return flag;
        }

        private int GetValidMinute(TextBox minuteBox)//处理有效分
        {
            if (minuteBox == null)
            {
                // A missing minute box keeps the current minutes instead of resetting them to 0.
                return SelectedTime.Minutes;
            }
            return GetCheckedMinuteOrSecond(minuteBox.Text);
        }

        private int GetValidSecond(TextBox secondBox)//处理有效秒
        {
            if (secondBox == null)
            {
                return SelectedTime.Seconds;
            }
            return GetCheckedMinuteOrSecond(secondBox.Text);
        }

        /// <summary>
        /// 处理检验过后的值
        /// </summary>
        private int GetCheckedMinuteOrSecond(string timeString)
        {
            // Blank or non-numeric text gives 0 and values above 59 are capped, so 75 becomes 59.
            int timeValue = 0;
            if (IsTimeNumeric(timeString))
                timeValue = Int32.Parse(timeString);
            if (timeValue < 0) timeValue = 0;
            if (timeValue > 59) timeValue = 59;
            return timeValue;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Any hour, minute or second text change rebuilds SelectedTime from all three fields;
            // finally clears the flag even if coercion or an event handler throws.
            this._isTextUpdating = true;
            try
            {
                this.SelectedTime = new TimeSpan(this.GetValidHour(_hourTextBox),
                                                 this.GetValidMinute(_minuteTextBox),
                                                 this.GetValidSecond(_secondTextBox));
            }
            finally
            {
                this._isTextUpdating = false;
            }
        }

        /// <summary>
        /// 处理选择字符串状况
        /// </summary>
        private void SelectTextBox(object sender, RoutedEventArgs e)
        {
            // Selecting all makes the next typed digit replace the whole field instead of being
            // inserted.
            this.SelectedTextBox = sender as System.Windows.Controls.TextBox;
            this.SelectedTextBox.SelectAll();
        }

        private void IncrementTime(object sender, RoutedEventArgs e)
        {
            this.IncrementDecrementTime(1);
        }

        private void DecrementTime(object sender, RoutedEventArgs e)
        {
            this.IncrementDecrementTime(-1);
        }

        /// <summary>
        /// 改变上午下午
        /// </summary>
        /// <param name="isMorning"></param>
        private void ChangeToMorningOrAfternoon(bool isMorning)
        {
            if (!this.Use12Hour)
                return;
            if (isMorning == this.IsMorning)
                return;
            // Shifts the 24-hour value by 12 and clamps: 14:30 to morning gives 02:30, 09:15 to
            // afternoon gives 21:15; the redraw updates IsMorning and the AM/PM text.
            int value = this.SelectedTime.Hours + (isMorning ? -12 : 12);
            if (value < 0) value = 0;
            if (value > 23) value = 23;
            this.SelectedTime = new TimeSpan(value, this.SelectedTime.Minutes, this.SelectedTime.Seconds);
            this.DisplaySelectedTime(this.SelectedTime);
        }

        private void IncrementDecrementTime(int step)
        {
            // Falls back to the next editable box when nothing usable is selected, for example
            // before any box has had focus; if none exists the step is ignored.
            if (this._selectedTextBox == null || this._selectedTextBox.IsReadOnly ||
                this._selectedTextBox.Visibility != Visibility.Visible)
                this._selectedTextBox = this.GetPreOrNextEditableTextBox(true);
            if (this._selectedTextBox == null)
                return;
            TimeSpan timeSpan = this.SelectedTime;
            if(this._selectedTextBox == this._hourTextBox)
            {
                int num = this.SelectedTime.Hours + step;
                // Hours wrap within MinTime.Hours..MaxTime.Hours: with 08:00 to 18:00, up from 18
                // gives 8 and down from 8 gives 18, and the whole time is still coerced.
                if (num > this.MaxTime.Hours)
                    num = this.MinTime.Hours;
                else if (num < this.MinTime.Hours)
                    num = this.MaxTime.Hours;
                timeSpan = new TimeSpan(num, this.SelectedTime.Minutes, this.SelectedTime.Seconds);
            }
            else if(this._selectedTextBox == this._minuteTextBox)
            {
                // Minutes and seconds wrap through 0 to 59 without carrying, so stepping up from
                // 10:59 gives 10:00.
                int num = this.SelectedTime.Minutes + step;
                if (num > MaxValidTime.Minutes)
                    num = MinValidTime.Minutes;
                else if (num < MinValidTime.Minutes)
                    num = MaxValidTime.Minutes;
                timeSpan = new TimeSpan(this.SelectedTime.Hours, num, this.SelectedTime.Seconds);
            }
            else if(this._selectedTextBox == this._secondTextBox)
            {
                int num = this.SelectedTime.Seconds + step;
                if (num > MaxValidTime.Seconds)
                    num = MinValidTime.Seconds;
                else if (num < MinValidTime.Seconds)
                    num = MaxValidTime.Seconds;
                timeSpan = new TimeSpan(this.SelectedTime.Hours, this.SelectedTime.Minutes, num);
            }
            else
            {
                // With the AM/PM box selected, a step either way flips the half of the day.
                this.ChangeToMorningOrAfternoon(!this.IsMorning);
                return;
            }
            // The explicit redraw covers a coerced value equal to the old one, when the change
            // callback does not fire and the boxes would keep stale text.
            this.SelectedTime = timeSpan;
            this.DisplaySelectedTime(this.SelectedTime);
        }

        #endregion
    }
}
