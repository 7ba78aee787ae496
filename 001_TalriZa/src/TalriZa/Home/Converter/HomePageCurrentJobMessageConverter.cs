/*
 * Multi-binding converter that decides whether the home page's current-job message looks like a
 * link. The "TextDecorations" parameter returns an underline or null, and "Cursor" returns a hand
 * or an arrow cursor. Both helpers read the same two bound values in order, the UIJobData first
 * and the JobRunningStatus second, and test the same rule, so the underline and the hand appear
 * together. Any other parameter returns null, and a null parameter throws inside the try and is
 * swallowed by the empty catch.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using TalriZa.Common;
using TalriZa.Models;
using TalriZa.ViewModels;

namespace TalriZa.Home.Converter
{
    class HomePageCurrentJobMessageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object outObj = null;

            try
            {
                string converterName = parameter.ToString();

                // The helpers write through ref, so outObj keeps what they set, while a parameter
                // matching neither case leaves it null.
                switch (converterName)
                {
                    case "TextDecorations":
                        SetTextDecorationsStyle(values, ref outObj);
                        break;

                    case "Cursor":
                        SetCursorStyle(values, ref outObj);
                        break;
                }
            }
            catch{}

            return outObj;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        // Set TextDecorations (UnderLine) for this TextBlock;
        private void SetTextDecorationsStyle(object[] values, ref object outObj)
        {
            outObj = null;

            // Only a null or empty array returns early; a one-element array reaches values[1],
            // throws, and is caught below with outObj still null, as is a value of the wrong type.
            if (values == null || values.Length == 0)
            {
                return;
            }

            try
            {
                var jobData = (UIJobData)values[0];
                var jobRunningStatus = (PageWelcomeViewModel.JobRunningStatus)values[1];

                // The link look is offered only for a stopped job and only for two failure codes:
                // NoEnoughSpace when the job is a cloud backup, and SourceSharingViolation for any
                // job. Example: a stopped non-cloud job failing with NoEnoughSpace gets no
                // underline.
                if (PageWelcomeViewModel.JobRunningStatus.Stopped == jobRunningStatus)
                {
                    if (jobData != null && jobData.FailedReasons != null && ResultCode.NoEnoughSpace == jobData.FailedReasons.Code && jobData.IsCloudBackup)
                    {
                        outObj = TextDecorations.Underline;
                    }
                    else if (jobData != null && jobData.FailedReasons != null && ResultCode.SourceSharingViolation == jobData.FailedReasons.Code)
                    {
                        outObj = TextDecorations.Underline;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("SetTextDecorationsStyle, Exception:" + ex.Message);
            }
        }

        // Set Cursor Style for this TextBlock;
        private void SetCursorStyle(object[] values, ref object outObj)
        {
            // Arrow is set first, so early returns, exceptions and non-matching jobs all fall back
            // to the normal cursor.
            outObj = Cursors.Arrow;

            if (values == null || values.Length == 0)
            {
                return;
            }

            try
            {
                var jobData = (UIJobData)values[0];
                var jobRunningStatus = (PageWelcomeViewModel.JobRunningStatus)values[1];

                // Same condition as SetTextDecorationsStyle; changing one without the other would
                // show a hand over text that is not underlined, or the reverse.
                if (PageWelcomeViewModel.JobRunningStatus.Stopped == jobRunningStatus)
                {
                    if (jobData != null && jobData.FailedReasons != null && ResultCode.NoEnoughSpace == jobData.FailedReasons.Code && jobData.IsCloudBackup)
                    {
                        outObj = Cursors.Hand;
                    }
                    else if (jobData != null && jobData.FailedReasons != null && ResultCode.SourceSharingViolation == jobData.FailedReasons.Code)
                    {
                        outObj = Cursors.Hand;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("SetTextDecorationsStyle, Exception:" + ex.Message);
            }
        }
    }
}
