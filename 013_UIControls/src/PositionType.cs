/*
 * The two ways a window can be positioned when it is placed.
 */
namespace UIControls
{
    public enum PositionType
    {
        Normal,
        Center  /* 启动时用中心点定位 */
    }
}
