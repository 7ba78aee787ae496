namespace Burn
{
    /// <summary>
    /// The other Ellemex products offered in the store builds' menu.
    /// </summary>
    public enum EllemexProduct
    {
        Burn,
        BurnForEllemexForever,
        Clean,
        Recode,
        RecodeForEllemexForever,
        PlayDVD,
        Vision
    }
}
