namespace TalriZa.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;

    public partial class UserControlProgressBar : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
         
        public static readonly System.Windows.DependencyProperty IsIndeterminateProperty =  System.Windows.DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(UserControlProgressBar), (System.Windows.PropertyMetadata)new System.Windows.FrameworkPropertyMetadata((object)false, new System.Windows.PropertyChangedCallback(IsIndeterminatePropertyChanged)));
        
         
        public static readonly System.Windows.DependencyProperty MinimumProperty =  System.Windows.DependencyProperty.Register("Minimum", typeof(double), typeof(UserControlProgressBar), (System.Windows.PropertyMetadata)new System.Windows.FrameworkPropertyMetadata((object)0.0));
        
         
        public static readonly System.Windows.DependencyProperty MaximumProperty =  System.Windows.DependencyProperty.Register("Maximum", typeof(double), typeof(UserControlProgressBar), (System.Windows.PropertyMetadata)new System.Windows.FrameworkPropertyMetadata((object)100.0));
        
         
        public static readonly System.Windows.DependencyProperty ValueProperty =  System.Windows.DependencyProperty.Register("Value", typeof(double), typeof(UserControlProgressBar), (System.Windows.PropertyMetadata)new System.Windows.FrameworkPropertyMetadata((object)0.0));

        private const double ANIMATION_SPEED = 0.1;
        private Storyboard indeterminateAnimation;

        public UserControlProgressBar()
        {
            InitializeComponent();
        }

        public bool IsIndeterminate
        {
            get { return (bool)GetValue(IsIndeterminateProperty); }
            set { SetValue(IsIndeterminateProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private void PART_Indicator_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Border indicator = (Border)sender;
            int stripeCount = (int)Math.Floor(e.NewSize.Width / 9d);
            StackPanel stripes = (StackPanel)indicator.Child;
            stripes.Children.Clear();

            for (int index = 0; index <= stripeCount; index++)
            {
                Path stripe = new Path();
                stripe.Data = Geometry.Parse("M 52.2187,429.375L 36.0334,450.13L 52.2187,429.375 Z ");
                stripe.Width = 18d;
                stripe.Margin = new Thickness(-9d, -2d, 0d, -2d);
                stripe.Stretch = Stretch.Fill;
                stripe.StrokeThickness = 2d;
                stripe.StrokeLineJoin = PenLineJoin.Round;
                stripe.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#80FFFFFF"));
                stripes.Children.Add(stripe);
            }
        }

        private void userControlProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateAnimationSettings();
            BeginIndeterminateAnimation();
        }

        private void UpdateAnimationSettings()
        {
            double distance = Track.ActualWidth - Indicator.ActualWidth;
            double moveDuration = distance / ANIMATION_SPEED;
            double wrapDuration = Indicator.ActualWidth / ANIMATION_SPEED;

            indeterminateAnimation = new Storyboard();
            indeterminateAnimation.RepeatBehavior = RepeatBehavior.Forever;

            // The single indicator slides from the left to the right end of the track.
            AddVisibilityAnimation(Indicator, 0d, Visibility.Visible);
            AddVisibilityAnimation(Indicator1, 0d, Visibility.Hidden);
            AddVisibilityAnimation(Indicator2, 0d, Visibility.Hidden);
            AddDoubleAnimation(Indicator, "(UIElement.RenderTransform).(TransformGroup.Children)[3].(TranslateTransform.X)", 0d, 0d, distance, moveDuration);

            // At the right end the indicator wraps around: one part shrinks on the right, the other grows on the left.
            AddVisibilityAnimation(Indicator, moveDuration, Visibility.Hidden);
            AddVisibilityAnimation(Indicator1, moveDuration, Visibility.Visible);
            AddVisibilityAnimation(Indicator2, moveDuration, Visibility.Visible);
            AddDoubleAnimation(Indicator1, "Width", moveDuration, 0d, Indicator.ActualWidth, wrapDuration);
            AddDoubleAnimation(Indicator2, "Width", moveDuration, Indicator.ActualWidth, 0d, wrapDuration);
        }

        private void AddVisibilityAnimation(DependencyObject target, double beginMilliseconds, Visibility visibility)
        {
            ObjectAnimationUsingKeyFrames animation = new ObjectAnimationUsingKeyFrames();
            indeterminateAnimation.Children.Add(animation);
            animation.BeginTime = TimeSpan.FromMilliseconds(beginMilliseconds);
            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath("(FrameworkElement.Visibility)", target));
            animation.KeyFrames.Add(new DiscreteObjectKeyFrame(visibility, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0d))));
        }

        private void AddDoubleAnimation(DependencyObject target, string propertyPath, double beginMilliseconds, double from, double to, double durationMilliseconds)
        {
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            indeterminateAnimation.Children.Add(animation);
            animation.BeginTime = TimeSpan.FromMilliseconds(beginMilliseconds);
            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath(propertyPath, target));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(from, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0d))));
            animation.KeyFrames.Add(new SplineDoubleKeyFrame(to, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(durationMilliseconds))));
        }

        private void BeginIndeterminateAnimation()
        {
            if (IsIndeterminate && indeterminateAnimation != null)
                indeterminateAnimation.Begin();
        }

        private void StopIndeterminateAnimation()
        {
            if (indeterminateAnimation != null)
                indeterminateAnimation.Stop();
        }

        private void Track_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            StopIndeterminateAnimation();
            UpdateAnimationSettings();
            BeginIndeterminateAnimation();
        }

        private static void IsIndeterminatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            UserControlProgressBar progressBar = sender as UserControlProgressBar;
            if (progressBar == null)
                return;

            if ((bool)e.NewValue)
            {
                progressBar.UpdateAnimationSettings();
                progressBar.BeginIndeterminateAnimation();
            }
            else
            {
                progressBar.StopIndeterminateAnimation();
            }
        }
        
    }
}
