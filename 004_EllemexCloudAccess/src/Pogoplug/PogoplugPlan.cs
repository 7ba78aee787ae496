using System;

namespace Ellemex.CloudAccess.Pogoplug
{
    /// <summary>
    /// Plan details read once from a COM data-pair set; every property is a string copied out, so
    /// the source object can be released right after construction.
    /// </summary>
    class PogoplugPlan : ICloudPlan, IDisposable
    {
        /// <summary>
        /// Gets the unique ID for the plan.
        /// </summary>
        public string ID { get; private set; }

        /// <summary>
        /// IsFree indicates if this plan is free.
        /// </summary>
        public bool IsFree { get; private set; }

        /// <summary>
        /// Gets the name of the plan.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the monthly price sescription.
        /// </summary>
        public string MonthlyPriceSescription { get; private set; }
        /// <summary>
        /// Gets the yearly price sescription.
        /// </summary>
        public string YearlyPriceSescription { get; private set; }
        /// <summary>
        ///  Gets the save price.
        /// </summary>
        public string SavePrice { get; private set; }
        /// <summary>
        /// Gets the currency.
        /// </summary>
        public string Currency { get; private set; }
        /// <summary>
        /// Gets the upgrades.
        /// </summary>
        public string Upgrades { get; private set; }
        /// <summary>
        /// Gets the upgrade URL.
        /// </summary>
        public string UpgradeUrl { get; private set; }

        /// <summary>
        /// Gets the capacity description.
        /// </summary>
        public string CapacityDescription { get; private set; }


        #region IDisposable - Part of the dispose pattern, this is the implementation of the interface
        public void Dispose()
        {
            // Pass true to say that we are disposing, as the finalizer must pass false
            // when executing Dispose(bool).
            Dispose(true);
            // For efficiencies sake, if you never created a finalizer
            // (i.e. never created a destructor, then tell the garbage
            // collector not to run it
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
        }
        #endregion IDisposable

        #region Constructor/Destructor
        /// <summary>
        /// Throws ArgumentNullException on a null data set; any failure while reading is swallowed,
        /// leaving later properties unset.
        /// </summary>
        public PogoplugPlan(NBOnlineServiceLib.INBDataPaires dataService)
        {
            Assign(dataService);
        }		
        #endregion


        #region Public Methods
        public void Assign(NBOnlineServiceLib.INBDataPaires dataService)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                ID = dataService.GetData((short)CloudService.Pogoplug.PlanDataPairNames.POGOPLUG_PLAN_DATAPAIR_PRODUCT_ID);
                Name = dataService.GetData((short)CloudService.Pogoplug.PlanDataPairNames.POGOPLUG_PLAN_DATAPAIR_NAME);
                String capacity = dataService.GetData((short)CloudService.Pogoplug.PlanDataPairNames.POGOPLUG_PLAN_DATAPAIR_CAPACITY);
                CapacityDescription = convertToGB(capacity);
                string isFree = dataService.GetData((short)CloudService.Pogoplug.PlanDataPairNames.POGOPLUG_PLAN_DATAPAIR_IS_PAID_PLAN);
                // The pair read here is the paid flag, so an exact, case-sensitive "true" means a
                // paid plan and any other value, including null, marks the plan free.
                if (String.Compare(isFree, "true") == 0)
                {
                    IsFree = false;
                } 
                else
                {
                    IsFree = true;
                }
                Upgrades = dataService.GetData((short)CloudService.Pogoplug.PlanDataPairNames.POGOPLUG_PLAN_DATAPAIR_UPGRADE_DESC);
                UpgradeUrl = dataService.GetData((short)CloudService.Pogoplug.PlanDataPairNames.POGOPLUG_PLAN_DATAPAIR_UPGRADE_URL);
                Currency = dataService.GetData((short)CloudService.Pogoplug.PlanDataPairNames.POGOPLUG_PLAN_DATAPAIR_PRICE_CURRENCY);
                double monthlyPrice = 0;
                double yearlyPrice = 0;
                MonthlyPriceSescription = dataService.GetData((short)CloudService.Pogoplug.PlanDataPairNames.POGOPLUG_PLAN_DATAPAIR_MONTH_PRICE_DESC);
                YearlyPriceSescription = dataService.GetData((short)CloudService.Pogoplug.PlanDataPairNames.POGOPLUG_PLAN_DATAPAIR_YEAR_PRICE_DESC);
                // An empty price counts as zero; a non-numeric one throws from Double.Parse and is
                // swallowed by the catch below, so SavePrice stays unset.
                if (!string.IsNullOrEmpty(MonthlyPriceSescription))
                {
                    monthlyPrice = Double.Parse(MonthlyPriceSescription);
                }
                if (!String.IsNullOrEmpty(YearlyPriceSescription))
                {
                    yearlyPrice = Double.Parse(YearlyPriceSescription);
                }
                // Yearly saving is twelve months minus the yearly price, e.g. 9.99 a month and
                // 99.99 a year give 119.88 - 99.99 = 19.89.
                double savePrice = monthlyPrice * 12 - yearlyPrice;
                SavePrice = savePrice.ToString();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Input is a byte count. 5368709120 becomes "5GB", and 1610612736 becomes "1.5GB".
        /// Unparsable text falls back to 0 and yields "0GB". Only null or empty returns an empty
        /// string.
        /// </summary>
        private string convertToGB(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            long capacity = 0;
            long.TryParse(value,out capacity);
            return (capacity / 1024.0 / 1024 / 1024).ToString() + "GB";
        }
    }
}
