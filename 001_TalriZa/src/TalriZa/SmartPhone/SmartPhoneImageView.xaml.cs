/*
 * Cycles a list box's selection through its items every two seconds while the control is visible.
 * Becoming visible resets the selection to the first item and starts a System.Timers timer.
 * Becoming hidden stops the timer and detaches its handler. Elapsed fires on a thread-pool thread,
 * so each tick queues the selection change onto the UI dispatcher. ItemsSource and SelectedItem
 * are exposed for binding, but the cycling reads only the list box's own ItemsSource and Items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Point = System.Windows.Point;
using Timer = System.Timers.Timer;

namespace TalriZa.SmartPhone
{
    /// <summary>
    /// SmartPhoneImageView.xaml 的交互逻辑
    /// </summary>
    public partial class SmartPhoneImageView : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable),
            typeof(SmartPhoneImageView),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty SelectedItemProperty =
             DependencyProperty.Register("SelectedItem", typeof(object),
             typeof(SmartPhoneImageView),
             new UIPropertyMetadata(null));

        private readonly Timer _timer;

        public SmartPhoneImageView()
        {
            InitializeComponent();

            _timer = new Timer();
            IsVisibleChanged += SmartPhoneImageView_IsVisibleChanged;
        }


        private void SmartPhoneImageView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged alternates between true and false. So each show attaches the
            // Elapsed handler once and the matching hide removes it, which keeps ticks from
            // doubling up.
            if ((bool) e.NewValue)
            {
                // Queued rather than set immediately, so the reset runs on the dispatcher after
                // the current visibility change has been handled.
                Dispatcher.BeginInvoke(new Action(()=>
                                                      {
                                                          listbox.SelectedIndex = 0;
                                                      }));
                _timer.Elapsed += OnChangingPhoneImageTimer;
                _timer.Interval = 2000; //两秒切换一次
                _timer.Start();
            }
            else
            {
                _timer.Stop();
                _timer.Elapsed -= OnChangingPhoneImageTimer;
            }
        }

        private void OnChangingPhoneImageTimer(object source, ElapsedEventArgs e)
        {
            Dispatcher.BeginInvoke(
                new Action(() =>
                               {
                                   // A tick that arrives after a hide, or while no source is set,
                                   // still runs here. The null check skips only the second case.
                                   if (listbox.ItemsSource == null)
                                   {
                                       return;
                                   }

                                   var index = listbox.SelectedIndex;
                                   index++;
                                   // Worked example: with 3 items and index 2, the next value 3 is
                                   // not below 3, so it wraps to 0. With no selection, -1 becomes
                                   // 0.
                                   if (index >= listbox.Items.Count)
                                   {
                                       index = 0;
                                   }
                                   listbox.SelectedIndex = index;
                               }));
        }

        #region Public Properties


        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        #endregion
    }
}
