namespace Ellemex.CloudAccess
{
    /// <summary>
    /// A service plan as offered by the service; prices, savings and capacity are display strings,
    /// not numbers.
    /// </summary>
    public interface ICloudPlan
    {
        /// <summary>
        /// Get Plan ID
        /// </summary>
        string ID { get; }
        /// <summary>
        /// Get IsFree attribute
        /// </summary>
        bool IsFree { get; }
        /// <summary>
        /// Get Plan name
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Get Plan monthly price description
        /// </summary>
        string MonthlyPriceSescription { get; }
        /// <summary>
        /// Display text kept as delivered by the service; it is not parsed into amounts.
        /// </summary>
        string YearlyPriceSescription { get; }
        string SavePrice { get; }
        string Currency { get; }
        string Upgrades { get; }
        string UpgradeUrl { get; }
        string CapacityDescription { get; }
    }
}
