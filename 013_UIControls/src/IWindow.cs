/*
 * Lists the window members callers use: content, closing and modal display.
 */
using System;
using System.Windows;

namespace UIControls
{
    public interface IWindow
    {
        object Content { get; set; }
        void Close();
        event EventHandler Closed;
        Nullable<bool> ShowDialog();
    }
}
