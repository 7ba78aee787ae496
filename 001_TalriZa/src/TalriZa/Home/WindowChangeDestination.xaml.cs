/*
 * A UserControl that hosts the target selection page in its frame. Init binds F5 to the view
 * model's drive-list refresh and navigates the frame to a page sharing this control's DataContext,
 * so DataContext must be set before Init is called. A fade-in storyboard plays when the source
 * initializes.
 */
using System;
using System.IO.IsolatedStorage;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TalriZa.Home;
using TalriZa;
using TalriZa.Commands;
using TalriZa.SetUpWizard;


namespace TalriZa.Home
{
    public partial class WindowChangeDestination : UserControl
    {
        public WindowChangeDestination()
        {
            //Cominciamo con l'inizializzazione dell'oggetto
            InitializeComponent();
        }

        public void Init()
        {
            // If DataContext is not a TargetSelectionViewModel, the as-cast gives null and the
            // next line throws.
            TargetSelectionViewModel target = this.DataContext as TargetSelectionViewModel;

            new KeyCommand(new KeyGesture(Key.F5), this, target.RefreshDriveListCommand);

            framePage.Navigate(new TalriZa.SetUpWizard.TargetSelectionView() { DataContext = this.DataContext });

        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            Storyboard animazioneApertura = null;
            animazioneApertura = (Storyboard)(this.FindResource("animationFadeIn_loaded"));
            // Passing this as the containing object resolves the storyboard's targets against this
            // control.
            animazioneApertura.Begin(this);
        }

        private void windowChangeDestination_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
