using System.Collections.Generic;
using Mobile.Core.Markets;

namespace Mobile.Core.Configurations
{
    /// <summary>
    /// Base of the markets; each one sets its texts and countries and builds its configuration.
    /// </summary>
    public abstract class Market : IMarket
    {
        private IMarketConfiguration _configurations;

        public string Description { get; set; }
        public string CultureCode { get; set; }
        public bool IsDefault { get; set; }
        public IEnumerable<string> Countries { get; set; }

        public IMarketConfiguration Configurations
        {
            get { return _configurations ?? (_configurations = GetConfigurations()); }
            set { _configurations = value; }
        }

        public abstract IMarketConfiguration GetConfigurations();
    }
}
