/*
 * Three display states; Shield assigns them to items relative to its Level.
 */
namespace UIControls
{
    public enum LevelItemState
    {
        Normal,
        Highlight,
        Selected
    }
}
