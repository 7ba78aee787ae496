/*
 * Shows a modal task dialog: a heading, a description, optional images, an optional "show me"
 * check box, a keep-backups check box and an expander, then one command-link button for each
 * ButtonInfo in Buttons. The caller fills Buttons and the other properties, then calls ShowDialog
 * or ShowDialogHandleCloseButton. Window_Loaded turns the ButtonInfo list into buttons.
 * Button_Click closes the window and records the pressed button's id in PressedButtonId. The
 * ShowDialog methods map that id to true for Yes, false for No and null for anything else.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace TalriZa.Common
{
    public partial class WindowTaskDialog : CustomToolWindow
    {
        #region Fields (8)

        /// <summary>
        /// Heading, Description and both images back plain properties that raise no change
        /// notification, so set them before the window is shown for the bound controls to pick them
        /// up.
        /// </summary>
        private string heading;
        private string description;
        private ImageSource imageSource;
        private ImageSource descriptionImage;
        /// <summary>
        /// Each bound control keeps one of these instances as its DataContext for the window's
        /// life, so the CheckBox, KeepBackupsCheckBox and Expander setters copy values into them
        /// instead of replacing them.
        /// </summary>
        private TaskDialogCheckBox dialogCheckBox;
        private TaskDialogExpander dialogExpander;
        /// <summary>
        /// Holds only the most recently created button; each pass of the Window_Loaded loop
        /// overwrites it.
        /// </summary>
        private CommandLinkButton commandLinkButton;
        private TaskDialogCheckBox keepBackupsCheckBox;
        ObservableCollection<ButtonInfo> buttons;

        #endregion Fields

        #region Constructors (1)
        public WindowTaskDialog()
        {
            InitializeComponent();
            buttons = new ObservableCollection<ButtonInfo>();
            dialogCheckBox = new TaskDialogCheckBox();
            dialogExpander = new TaskDialogExpander();
            keepBackupsCheckBox = new TaskDialogCheckBox();
            // Heading, description and both images bind straight to the window; the expander parts
            // and the "show me" check box bind to their helper objects.
            this.textBlockHeading.DataContext = this;
            this.textBlockDescription.DataContext = this;
            this.imageMain.DataContext = this;
            this.imageDescription.DataContext = this;
            this.textBlockExpanderBodyText.DataContext = this.dialogExpander;
            this.expanderDetails.DataContext = this.dialogExpander;
            this.checkBoxShowMe.DataContext = this.dialogCheckBox;
            // The constructor overrides the nested classes' Hidden default with Collapsed, so
            // these parts take no layout space until a caller makes them visible.
            dialogCheckBox.CheckBoxVisibility = Visibility.Collapsed;
            dialogExpander.ExpanderVisibility = Visibility.Collapsed;
            keepBackupsCheckBox.CheckBoxVisibility = Visibility.Collapsed;
            // Keep-backups starts checked, and its setter copies only visibility, so a caller can
            // hide or show it without resetting this.
            keepBackupsCheckBox.IsChecked = true;
            this.KeepBackups.DataContext = keepBackupsCheckBox;
        }
        #endregion Constructors

        #region Methods (4)

        // Private Methods (4) 

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // now we will add buttons according to button info
            CommandLinkButton markedDefaultButton = null;
            // Buttons are built once, on load, in Buttons order, so items added to Buttons after
            // the window has loaded are not shown.
            foreach (ButtonInfo info in buttons)
            {
                commandLinkButton = new CommandLinkButton();
                // The id is stored as an integer and turned back into a TaskDialogButton by
                // Enum.Parse in Button_Click.
                commandLinkButton.ButtonID = (Int32)info.Id;

                // Yes becomes the Enter button and Cancel the Escape button; any other id gets
                // neither role.
                if (info.Id == TaskDialogButton.TaskYesButton)
                {
                    commandLinkButton.IsDefault = true;
                }
                else if (info.Id == TaskDialogButton.TaskCancelButton)
                {
                    commandLinkButton.IsCancel = true;
                }

                commandLinkButton.Content = info.MainText;
                commandLinkButton.Description = info.Description;
                commandLinkButton.Margin = new Thickness(0, 0, 0, 16);
                commandLinkButton.Click += Button_Click;
                commandLinkButton.IsUsageRestriction = info.IsRestricted;
                this.stackPanelButtons.Children.Add(commandLinkButton);
                // Only the first ButtonInfo marked default counts; later ones with IsDefaultButton
                // set are ignored for focus.
                if (info.IsDefaultButton && markedDefaultButton == null)
                {
                    markedDefaultButton = commandLinkButton;
                }
            }

            // Focus goes to the button whose ButtonInfo is marked default (No when deleting a
            // job); without one, to the Yes button, otherwise to the first button in Buttons order.
            if (this.stackPanelButtons.Children.Count > 0)
            {
                UIElement focusTarget = markedDefaultButton
                    ?? this.stackPanelButtons.Children.OfType<CommandLinkButton>().FirstOrDefault(b => b.IsDefault)
                    ?? this.stackPanelButtons.Children[0];
                focusTarget.Focus();
            }
        }

        /// <summary>
        /// Works like ShowDialog, but also sets isHandleCloseButton to true when the window closed
        /// without any button click. In every other case the flag keeps the value the caller passed
        /// in.
        /// </summary>
        public Nullable<bool> ShowDialogHandleCloseButton(ref Nullable<bool> isHandleCloseButton)
        {
            // The check box is removed when its visibility is anything but Visible, including the
            // Hidden default, so a hidden check box leaves no empty space in the grid.
            if (CheckBox.CheckBoxVisibility != System.Windows.Visibility.Visible)
                this.gridMain.Children.Remove(checkBoxShowMe);

            // Blocks until the window closes; PressedButtonId has been set by then if a button was
            // clicked.
            base.ShowDialog();
            Nullable<bool> returnValue = null;
            if (this.PressedButtonId == TaskDialogButton.TaskYesButton)
            {
                returnValue = true;
            }
            else if (this.PressedButtonId == TaskDialogButton.TaskNoButton)
            {
                returnValue = false;
            }
            else if (this.PressedButtonId == (TaskDialogButton)0)
            {
                isHandleCloseButton = true;
            }
            return returnValue;
        }
        /// <summary>
        /// Hides the base ShowDialog with new, so only calls made through a WindowTaskDialog
        /// reference get the Yes/No mapping. Other ids, and closing without a click, give null.
        /// </summary>
        public new Nullable<bool> ShowDialog()
        {
            if (CheckBox.CheckBoxVisibility != System.Windows.Visibility.Visible)
                this.gridMain.Children.Remove(checkBoxShowMe);

            base.ShowDialog();

            Nullable<bool> returnValue = null;
            if (this.PressedButtonId == TaskDialogButton.TaskYesButton)
            {
                returnValue = true;
            }
            else if (this.PressedButtonId == TaskDialogButton.TaskNoButton)
            {
                returnValue = false;
            }
            return returnValue;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Close runs before PressedButtonId is set, so any Closing or Closed handler still
            // sees the earlier value.
            this.Close();

            CommandLinkButton button = sender as CommandLinkButton;
            try
            {
                if (button != null)
                {
                    // Parses the number's text back into the enum; for example, ButtonID 3 gives
                    // "3" and then (TaskDialogButton)3. If parsing throws, the catches below
                    // swallow it and PressedButtonId keeps its previous value.
                    PressedButtonId = (TaskDialogButton)Enum.Parse(typeof(TaskDialogButton), button.ButtonID.ToString());
                }
                else
                {
                    // Reached only when the event did not come from a CommandLinkButton.
                    PressedButtonId = TaskDialogButton.TaskCloseButton; //Focus dialog is not on button
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (ArgumentException)
            {
            }
        }
        #endregion Methods

        #region Properties (6)

        public string Heading
        {
            get { return heading; }
            set
            {
                heading = value;
                // The heading also becomes the window title, so the two always match.
                this.Title = value;
            }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public ImageSource MainImageSource
        {
            get { return imageSource; }
            set
            {
                imageSource = value;
            }
        }

        public ImageSource DescriptionImageSource
        {
            get { return descriptionImage; }
            set
            {
                descriptionImage = value;
            }
        }


        public TaskDialogButton PressedButtonId { get; set; }

        /// <summary>
        /// The setter copies only visibility and text into the existing bound instance; IsChecked
        /// is not copied, and a null value throws a NullReferenceException.
        /// </summary>
        public TaskDialogCheckBox CheckBox
        {
            get { return dialogCheckBox; }
            set
            {
                dialogCheckBox.CheckBoxVisibility = value.CheckBoxVisibility;
                dialogCheckBox.CheckBoxText = value.CheckBoxText;
            }
        }

        public TaskDialogCheckBox KeepBackupsCheckBox
        {
            get { return keepBackupsCheckBox; }
            set
            {
                keepBackupsCheckBox.CheckBoxVisibility = value.CheckBoxVisibility;
            }
        }

        /// <summary>
        /// Copies visibility, heading text and body text into the bound expander instance; the
        /// instance itself is never replaced.
        /// </summary>
        public TaskDialogExpander Expander
        {
            get { return dialogExpander; }
            set
            {
                dialogExpander.ExpanderVisibility = value.ExpanderVisibility;
                dialogExpander.ExpanderHeadingText = value.ExpanderHeadingText;
                dialogExpander.ExpanderBodyText = value.ExpanderBodyText;
            }
        }

        /// <summary>
        /// Read-only: callers add ButtonInfo items to this collection and cannot swap it for
        /// another one.
        /// </summary>
        public ObservableCollection<ButtonInfo> Buttons
        {
            get
            {
                return this.buttons;
            }
        }
        #endregion Properties


        #region Nested Classes

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged, so bound controls update whenever the window copies values in.
        /// </summary>
        public class TaskDialogCheckBox : INotifyPropertyChanged
        {
            public bool IsChecked
            {
                get
                {
                    return this.isChecked;
                }
                set
                {
                    this.isChecked = value;
                    if (null != PropertyChanged)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                    }
                }
            }

            public Visibility CheckBoxVisibility
            {
                get
                {
                    return this.checkboxVisibility;
                }
                set
                {
                    this.checkboxVisibility = value;
                    if (null != PropertyChanged)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs("CheckBoxVisibility"));
                    }
                }
            }

            public string CheckBoxText
            {
                get
                {
                    return this.checkBoxText;
                }
                set
                {
                    this.checkBoxText = value;
                    if (null != PropertyChanged)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs("CheckBoxText"));
                    }
                }
            }

            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;

            #endregion
            #region Private fields
            private bool isChecked;
            /// <summary>
            /// Hidden keeps layout space while invisible, unlike Collapsed; the window's own
            /// instances are switched to Collapsed in its constructor.
            /// </summary>
            private Visibility checkboxVisibility = Visibility.Hidden;
            private string checkBoxText = "";
            #endregion
        }

        /// <summary>
        /// Follows the same notify-on-every-set pattern as TaskDialogCheckBox, for the details
        /// expander's visibility, heading and body text.
        /// </summary>
        public class TaskDialogExpander : INotifyPropertyChanged
        {

            public Visibility ExpanderVisibility
            {
                get
                {
                    return this.expanderVisibility;
                }
                set
                {
                    this.expanderVisibility = value;
                    if (null != PropertyChanged)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs("ExpanderVisibility"));
                    }
                }
            }

            public string ExpanderHeadingText
            {
                get
                {
                    return this.expanderHeadingText;
                }
                set
                {
                    this.expanderHeadingText = value;
                    if (null != PropertyChanged)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs("ExpanderHeadingText"));
                    }
                }
            }
            public string ExpanderBodyText
            {
                get
                {
                    return this.expanderBodyText;
                }
                set
                {
                    this.expanderBodyText = value;
                    if (null != PropertyChanged)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs("ExpanderBodyText"));
                    }
                }
            }

            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;

            #endregion
            #region Private fields
            private Visibility expanderVisibility = Visibility.Hidden;
            private string expanderHeadingText = "";
            private string expanderBodyText = "";
            #endregion
        }

        /// <summary>
        /// Describes one button for Window_Loaded: Id sets the button's role, MainText and
        /// Description fill its text, IsDefaultButton claims initial focus, and IsRestricted is
        /// passed to IsUsageRestriction.
        /// </summary>
        public class ButtonInfo
        {
            #region Constructors (2)

            /// <summary>
            /// Leaves every field at its default until the properties are set; Id is then 0 and
            /// IsDefaultButton is false.
            /// </summary>
            public ButtonInfo()
            {
            }

            /// <summary>
            /// IsRestricted is not a parameter here and stays false unless set afterwards.
            /// </summary>
            public ButtonInfo(TaskDialogButton id, string mainText, string description, ImageSource imageSrc, bool isDefault)
            {
                this.buttonId = id;
                this.buttonText = mainText;
                this.buttonDesc = description;
                this.buttonImgSrc = imageSrc;
                this.buttonIsDefault = isDefault;
            }

            #endregion Constructors

            #region Properties (6)

            public bool IsDefaultButton
            {
                get { return this.buttonIsDefault; }
                set { this.buttonIsDefault = value; }
            }

            public ImageSource ImgSource
            {
                get { return this.buttonImgSrc; }
                set { this.buttonImgSrc = value; }
            }

            public TaskDialogButton Id
            {
                get { return this.buttonId; }
                set { this.buttonId = value; }
            }

            public string MainText
            {
                get { return this.buttonText; }
                set { this.buttonText = value; }
            }

            public string Description
            {
                get { return this.buttonDesc; }
                set { this.buttonDesc = value; }
            }

            public bool IsRestricted
            {
                get { return this.bIsRestricted; }
                set { this.bIsRestricted = value; }
            }

            #endregion Properties

            #region Fields (6)

            private bool buttonIsDefault;
            private TaskDialogButton buttonId;
            private string buttonText;
            private string buttonDesc;
            private ImageSource buttonImgSrc;
            bool bIsRestricted;

            #endregion Fields
        }


        #endregion

        /// <summary>
        /// Escape closes the window without a click, so PressedButtonId is not updated and both
        /// ShowDialog methods return null.
        /// </summary>
        private void windowTaskDialog_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Close TaskDialog with Escape key.
                this.Close();
            }
        }

    }
}
