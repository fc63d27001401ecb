using System.Collections.Generic;

namespace Mobile.Core.Markets
{
    /// <summary>
    /// Provides market configuration values for various aspects of the application
    /// </summary>
    public interface IMarket
    {
        /// <summary>
        /// Gets or sets a friendly description of the market
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the culture code to be used to control the culture of the application
        /// </summary>
        string CultureCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the market is the default market
        /// </summary>
        bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets the Country Codes that are associated with the market
        /// </summary>
        IEnumerable<string> Countries { get; set; }

        /// <summary>
        /// Gets or sets the object containing any number of configurations for the market
        /// </summary>
        IMarketConfiguration Configurations { get; set; }
    }
}
