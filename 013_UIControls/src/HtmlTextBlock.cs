/*
 * A text block that shows its Html string as plain text and clickable hyperlinks. Every change of
 * Html clears the inlines, parses the string with HtmlParserHelper and rebuilds the inlines in
 * order. If Html is still empty when the control loads, Text is copied into it, so markup written
 * as plain text is parsed too. Each link gets the control's Command, with the link value as its
 * parameter, and a shared navigation handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Diagnostics;

namespace UIControls
{
    public class HtmlTextBlock : AutoTrimmingTextBlock
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(HtmlTextBlock), null);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.Register("Html", typeof(string), typeof(HtmlTextBlock), new UIPropertyMetadata(null, OnHtmlChanged));
        public string Html
        {
            get { return (string)GetValue(HtmlProperty); }
            set { SetValue(HtmlProperty, value); }
        }


        public HtmlTextBlock()
            : base()
        {
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(Html))
                this.Html = Text;
        }

        /// <summary>
        /// Opens any absolute URI through the shell. The event is marked handled only if a process
        /// object comes back; a null URI, or a failure to start, leaves it unhandled.
        /// </summary>
        public void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (e.Uri == null)
                return;

            try
            {
                if (e.Uri.IsAbsoluteUri && !string.IsNullOrEmpty(e.Uri.AbsoluteUri))
                {
                    Process process = Process.Start(e.Uri.AbsoluteUri);
                    if (process != null)
                        e.Handled = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public static void OnHtmlChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            var hypergramTextBox = (HtmlTextBlock)s;
            // Clearing first means a null or empty Html leaves the block empty, since Parse then
            // returns null.
            hypergramTextBox.Inlines.Clear();

            var tags = HtmlParserHelper.Parse(e.NewValue as string);
            if (tags == null)
                return;

            foreach (var tag in tags)
            {
                switch (tag.TagType)
                {
                    case HtmlTag.Type.Normal:
                        hypergramTextBox.Inlines.Add(tag.TagText);
                        break;

                    case HtmlTag.Type.HyperLink:
                        {
                            var hyperLink = new Hyperlink();
                            hyperLink.Inlines.Add(tag.TagText);
                            try
                            {
                                // A value that the Uri constructor rejects goes to TargetName
                                // instead, and NavigateUri stays unset.
                                hyperLink.NavigateUri = new Uri(tag.TagValue, UriKind.RelativeOrAbsolute);
                            }
                            catch (Exception ex)
                            {
                                hyperLink.TargetName = tag.TagValue;
                            }
                            // Command is copied when the links are built, so it must be set before
                            // Html changes for the links to receive it.
                            hyperLink.Command = hypergramTextBox.Command;
                            hyperLink.CommandParameter = tag.TagValue;
                            hyperLink.RequestNavigate += new RequestNavigateEventHandler(OnRequestNavigate2);
                            hypergramTextBox.Inlines.Add(hyperLink);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Static, so one handler serves every generated link. When the link has a Command, nothing
        /// is launched here. Otherwise only absolute http, https and mailto URIs are opened, and
        /// errors from starting them are ignored. The event is always marked handled.
        /// </summary>
        static public void OnRequestNavigate2(object sender, RequestNavigateEventArgs e)
        {
            var hyperlink = sender as Hyperlink;
            if (hyperlink != null)
            {
                if (hyperlink.Command == null)
                {
                    if (e.Uri.IsAbsoluteUri && !string.IsNullOrEmpty(e.Uri.AbsoluteUri)
                        && (e.Uri.Scheme == Uri.UriSchemeHttp || e.Uri.Scheme == Uri.UriSchemeHttps || e.Uri.Scheme == Uri.UriSchemeMailto))
                    {
                        try
                        {
                            Process.Start(e.Uri.AbsoluteUri);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            e.Handled = true;
        }
    }
}
