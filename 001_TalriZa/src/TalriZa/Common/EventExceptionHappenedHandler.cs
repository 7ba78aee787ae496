/*
 * Delegate type for handlers given the sender and an exception.
 */
using System;

namespace TalriZa.Common
{
    public delegate void EventExceptionHappenedHandler(object sender, Exception e);
}
