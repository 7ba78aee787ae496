/*
 * Single page kinds, where the explicit 3 on UpgradeWeb equals its implicit position.
 */
namespace TalriZa.Wizard
{
    public enum SinglePageType
    {
        Unkonwn,
        CloudSignIn,
        Options,
        UpgradeWeb = 3
    }
}
