/*
 * Declares a parameterless callback for refreshing the jobs list, the job fields a caller can
 * select, and the two jobs view modes, ListView and CalanderView.
 */
using System;
using TalriZa.Home;
using TalriZa.Common;
using System.Windows;
using System.Windows.Controls;
using NBEngineLib;

namespace TalriZa.Home
{
    public delegate void RefreshJobsListDelegate();

    public enum UIJobDataAccessFlag
    {
        Name,
        Date,
        Type,
        Status,
        Schedule,
        Size
    }

    public enum JobsViewMode
    {
        ListView, CalanderView
    }
}
