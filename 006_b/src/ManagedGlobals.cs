/*
 * Holds one process-wide dictionary that maps string keys to FSWatcher instances.
 */
using System.Collections.Generic;

class ManagedGlobals
{
    public static Dictionary<string, FSWatcher> FSWatcherDict = new Dictionary<string, FSWatcher>();
}
