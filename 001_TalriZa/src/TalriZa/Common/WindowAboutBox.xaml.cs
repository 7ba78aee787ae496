/*
 * Runs the About dialog. On Loaded it fills in the product name, legal text, team list and version
 * from App.NBEngine, and hooks up title-bar dragging and closing. Two storyboards from the
 * window's resources animate it. The legal text scrolls up by however far it overflows its grid,
 * and this is recomputed whenever its size changes. The team list scrolls sideways after a
 * double-click starts it. Keyframe times come from content size divided by ANIMATION_SPEED, and
 * isWindowClosing lets link navigation be ignored once a close path has run.
 */
using System;

using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Runtime.InteropServices;
using NBEngineLib;

namespace TalriZa.Common
{
    /// <summary>
    /// Interaction logic for WindowAboutBox.xaml
    /// </summary>
    public partial class WindowAboutBox : CustomToolWindow
    {
        #region Constant
        /// <summary>
        /// Dividing a distance by 0.01 gives 100 ms per unit. It is applied to both the overflow
        /// height of the legal text and the character count of the team list.
        /// </summary>
        private const double ANIMATION_SPEED = 0.01;
        #endregion

        #region members
        /// <summary>
        /// Filled in by the Loaded handler. Its Length sets the duration of the developer-name
        /// scroll, and it stays "" if loading fails before the query runs.
        /// </summary>
        string BIUTeamList = "";
        /// <summary>
        /// Stays null until the first double-click, which fetches and configures the storyboard.
        /// </summary>
        private Storyboard developerNameAnimaton;
        private bool isWindowClosing = false;
        #endregion

        #region Constructors

        public WindowAboutBox()
        {
            this.InitializeComponent();

            // This load is not inside a try block, unlike the loads in the Loaded handler, so an
            // exception here leaves the constructor.
            this.textBlockEllemexAddress.Text = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ELLEMEX_LICENSE_STRING);
        }
        #endregion

        #region Private Members

        private void windowAboutBox_Loaded(object sender, RoutedEventArgs e)
        {
            // All loads share one try, so the first exception skips every later step; for example,
            // a failed disclaimer load also leaves the team list and version unset. Both catch
            // blocks discard the exception.
            try
            {
                UtilityFunctions.HookDragAndCloseEventsToDialog(this,
                    new MouseButtonEventHandler(TitleBar_MouseLeftButtonDown),
                    new RoutedEventHandler(buttonClose_Click));

                string productName = (string)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_PRODUCT_NAME);
                this.textBlockProductName.Text = productName;

                //Legal Disclaimer
                string legalDisclaimer = App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_LEGAL_DISCLAIMER);
                // Notices are separated by blank lines and appear in the order they are appended.
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_OPENSSL_COPYRIGHT_NOTICE);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_ADOBE_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_AMDATI_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_LINUX_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_MICROSOFT_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_SANDISK_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_UPNP_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_IAC_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_IEEE_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_PHILIPS_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_MACROVISION_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_UNICODE_LEGAL_TRADEMARK);
                legalDisclaimer += "\n\n" + App.NBEngine.LoadString(NBRES_RESID.NBRES_IDS_THIRDPART_LEGAL_TRADEMARK);
                // Changing the text can resize textBlockLegalDisclaimer, which raises SizeChanged
                // and recomputes the scroll animation.
                this.textBlockLegalDisclaimer.Text = legalDisclaimer;

                // "as string" gives null rather than throwing when the query result is not a
                // string.
                BIUTeamList = App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_GET_BIU_TEAM_LIST, "") as string;
                this.textBlockDevelopersNames.Text = BIUTeamList;
                string sVersion = (string)App.NBEngine.GetProperty(NB_ENGINE_PROPERTY_TYPE.NB_ENGINE_PROPERTY_UNIT_VERSION);
                // The version only replaces the text from the markup when it is non-empty.
                if (!String.IsNullOrEmpty(sVersion))
                    this.textBlockVersionText.Text = sVersion;
            }
            catch (COMException)
            {  
            }
            catch (Exception)
            {
            }
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            this.isWindowClosing = true;
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button to be down; this handler is wired to
            // MouseLeftButtonDown, so that holds.
            this.DragMove();
        }

        private void hyperLinkEllemexWeb_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Setting Handled stops the hyperlink's own navigation, both here and after the
                // process is started; once closing, the link is dropped.
                if (this.isWindowClosing == true)
                {
                    e.Handled = true;
                    return;
                }
                string URI = this.hyperLinkEllemexWeb.NavigateUri.ToString();
                Process.Start(new ProcessStartInfo(URI));
                e.Handled = true;
            }
            catch (Exception)
            {   
            }
        }

        /// <summary>
        /// Rebuilds the legal-text scroll timing from the current layout and restarts it. For
        /// example, text 500 high in a grid 200 high gives heightDiff 300. Frame 1 then reaches a
        /// top margin of -300 at 30000 ms, frame 2 holds it until 31000 ms, and frame 3 snaps back
        /// to 0 at 31001 ms. The opacity frames share those times, and the last one falls at 31002
        /// ms. When the text fits, nothing is changed or started.
        /// </summary>
        private void UpdateCopyrightAnimationSettings()
        {
            double heightDiff = this.textBlockLegalDisclaimer.ActualHeight - this.gridCopyRightNotice.ActualHeight;
            if (heightDiff < 0)
                return;

            double timeNow = heightDiff / ANIMATION_SPEED;
            // FindResource throws when the key is missing, so the null check below only covers a
            // resource that is not a Storyboard. Child 0 must be a thickness animation and child 1
            // a double animation, each with at least four spline keyframes.
            Storyboard s1 = (this.FindResource("StoryboardCopyrightInfo") as Storyboard);

            if (s1 != null)
            {
                SplineThicknessKeyFrame frame1 = (s1.Children[0] as ThicknessAnimationUsingKeyFrames).KeyFrames[1] as SplineThicknessKeyFrame;
                frame1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(timeNow));
                frame1.Value = new Thickness(0, (-1) * heightDiff, 0, 0);

                SplineThicknessKeyFrame frame2 = (s1.Children[0] as ThicknessAnimationUsingKeyFrames).KeyFrames[2] as SplineThicknessKeyFrame;
                timeNow = timeNow + 1000;
                frame2.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(timeNow));
                frame2.Value = new Thickness(0, (-1) * heightDiff, 0, 0);

                SplineThicknessKeyFrame frame3 = (s1.Children[0] as ThicknessAnimationUsingKeyFrames).KeyFrames[3] as SplineThicknessKeyFrame;
                timeNow = timeNow + 1;
                frame3.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(timeNow));
                frame3.Value = new Thickness(0, 0, 0, 0);


                SplineDoubleKeyFrame opacityframe1 = (s1.Children[1] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as SplineDoubleKeyFrame;
                opacityframe1.KeyTime = frame1.KeyTime;

                SplineDoubleKeyFrame opacityframe2 = (s1.Children[1] as DoubleAnimationUsingKeyFrames).KeyFrames[1] as SplineDoubleKeyFrame;
                opacityframe2.KeyTime = frame2.KeyTime;

                SplineDoubleKeyFrame opacityframe3 = (s1.Children[1] as DoubleAnimationUsingKeyFrames).KeyFrames[2] as SplineDoubleKeyFrame;
                opacityframe3.KeyTime = frame3.KeyTime;

                SplineDoubleKeyFrame opacityframe4 = (s1.Children[1] as DoubleAnimationUsingKeyFrames).KeyFrames[3] as SplineDoubleKeyFrame;
                opacityframe4.KeyTime = KeyTime.FromTimeSpan(opacityframe3.KeyTime.TimeSpan.Add(TimeSpan.FromMilliseconds(1)));

                // Begin restarts the storyboard from the start, so every size change replays the
                // scroll with the new timing.
                s1.Begin();
            }
        }

        /// <summary>
        /// Points keyframe 2 at a left margin equal to minus the text width, so the names slide by
        /// their full width. It takes 100 ms per character; for example, 250 characters give 25000
        /// ms. It is reached only while developerNameAnimaton is null.
        /// </summary>
        private void UpdateDeveloperNameAnimatonSettings()
        {
            developerNameAnimaton = (this.FindResource("StoryboardDeveloperNames") as Storyboard);

            if (developerNameAnimaton != null)
            {
                developerNameAnimaton.CurrentStateInvalidated += new EventHandler(developerNameAnimaton_CurrentStateInvalidated);

                SplineThicknessKeyFrame frame1 = (developerNameAnimaton.Children[0] as ThicknessAnimationUsingKeyFrames).KeyFrames[2] as SplineThicknessKeyFrame;
                double actualWidth = -this.textBlockDevelopersNames.ActualWidth;
                frame1.Value = new Thickness(actualWidth, 0, 0, 0);

                double timeNow = BIUTeamList.Length/ANIMATION_SPEED;
                frame1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(timeNow));
            }
        }

        private void developerNameAnimaton_CurrentStateInvalidated(object sender, EventArgs e)
        {

            // Filling means the storyboard has finished its active period and holds its end
            // values; the names grid is then hidden.
            if (this.developerNameAnimaton.GetCurrentState() == System.Windows.Media.Animation.ClockState.Filling)
            {
                this.gridDevelopersNames.Visibility = System.Windows.Visibility.Hidden;
            }

        }

        /// <summary>
        /// The first double-click configures the ticker and starts it. Later double-clicks restart
        /// a finished ticker with the grid shown, pause a running one and resume a paused one. The
        /// three checks run one after another in the same call, not as alternatives.
        /// </summary>
        private void windowAboutBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.developerNameAnimaton != null)
            {
                if (this.developerNameAnimaton.GetCurrentState() == System.Windows.Media.Animation.ClockState.Filling)
                {
                    this.gridDevelopersNames.Visibility = System.Windows.Visibility.Visible;
                    this.developerNameAnimaton.Begin();
                }

                if (this.developerNameAnimaton.GetCurrentState() == ClockState.Active)
                {
                    this.developerNameAnimaton.Pause();
                }

                if (developerNameAnimaton.GetIsPaused())
                {
                    this.developerNameAnimaton.Resume();
                }
            }
            else
            {
                this.gridDevelopersNames.Visibility = System.Windows.Visibility.Visible;
                UpdateDeveloperNameAnimatonSettings();
                this.developerNameAnimaton.Begin();
            }

        }

        private void windowAboutBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // The Escape key sets the flag before Close, whereas the close button sets it
                // after Close returns.
                this.isWindowClosing = true;
                this.Close();
            }
        }

        private void textBlockLegalDisclaimer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the scroll distance and duration matched to the current text height.
            UpdateCopyrightAnimationSettings();
        }

        private void hyperLinkEllemexWeb_KeyDown(object sender, KeyEventArgs e)
        {
            // Space opens the link directly, without consulting isWindowClosing. Any other key
            // moves focus from the hyperlink to the window.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                try
                {
                    string URI = this.hyperLinkEllemexWeb.NavigateUri.ToString();
                    Process.Start(new ProcessStartInfo(URI));
                    e.Handled = true;
                }
                catch (Exception)
                {
                }
            }
            else 
            {
                this.Focus();
            }
             
        }
        #endregion


    }
}
