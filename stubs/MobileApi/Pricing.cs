// Replacement API server (stubs/MobileApi): prices an order from the seeded items, ship methods and
// tax rates, for calculate order, create order, create autoorder and the seeded orders alike.
using ObbeTo.RequestModels;

namespace MobileApi
{
    public static class Pricing
    {
        /// <summary>
        /// Fills the order's lines and totals from the details in its warehouse, price type and
        /// currency; returns the errors, empty when every item has a price there.
        /// </summary>
        public static List<string> Apply(Store store, OrderRec o, IEnumerable<OrderDetailMobileRequest> details, decimal? taxRateOverride, decimal? shippingOverride)
        {
            var errors = new List<string>();
            o.Lines.Clear();
            foreach (var d in details ?? Enumerable.Empty<OrderDetailMobileRequest>())
            {
                var item = store.Data.Items.FirstOrDefault(i => string.Equals(i.ItemCode, d.ItemCode, StringComparison.OrdinalIgnoreCase));
                var price = item?.PriceFor(o.WarehouseId, o.PriceTypeId, o.CurrencyCode);
                if (price == null || d.Quantity <= 0)
                {
                    errors.Add(price == null ? $"Item {d.ItemCode} is not sold in warehouse {o.WarehouseId} at price type {o.PriceTypeId} in {o.CurrencyCode}." : $"Item {d.ItemCode} needs a quantity above zero.");
                    continue;
                }
                o.Lines.Add(new LineRec
                {
                    ItemCode = item.ItemCode, Description = d.DescriptionOverride ?? item.Description, Quantity = d.Quantity,
                    PriceEach = d.PriceEachOverride ?? price.Value.Price,
                    BVEach = d.BusinessVolumeEachOverride ?? price.Value.BV,
                    CVEach = d.CommissionableVolumeEachOverride ?? price.Value.CV
                });
                o.Lines[^1].TaxableEach = d.TaxableEachOverride ?? o.Lines[^1].PriceEach;
            }
            if (o.Lines.Count == 0 && errors.Count == 0)
                errors.Add("The order has no items.");
            var method = ShipMethod(store, o.WarehouseId, o.ShipMethodID);
            o.ShipMethodID = method?.ShipMethodID ?? o.ShipMethodID;
            o.SubTotal = o.Lines.Sum(l => l.PriceEach * l.Quantity);
            o.BVTotal = o.Lines.Sum(l => l.BVEach * l.Quantity);
            o.CVTotal = o.Lines.Sum(l => l.CVEach * l.Quantity);
            o.ShippingTotal = shippingOverride ?? Shipping(method, o.Lines);
            o.TaxTotal = Math.Round(o.Lines.Sum(l => l.TaxableEach * l.Quantity) * (taxRateOverride ?? TaxRate(store, o.ShipTo)), 2, MidpointRounding.AwayFromZero);
            o.Total = o.SubTotal + o.ShippingTotal + o.TaxTotal;
            return errors;
        }

        /// <summary>The warehouse's ship method with this id, or its first one.</summary>
        public static ShipMethodDef ShipMethod(Store store, int warehouseId, int shipMethodId)
        {
            var methods = store.Data.ShipMethods.Where(m => m.WarehouseId == warehouseId).ToList();
            return methods.FirstOrDefault(m => m.ShipMethodID == shipMethodId) ?? methods.FirstOrDefault();
        }

        public static decimal Shipping(ShipMethodDef method, IEnumerable<LineRec> lines) =>
            method == null || !lines.Any() ? 0 : method.Base + method.PerUnit * lines.Sum(l => l.Quantity);

        /// <summary>The state's rate where one is set, else the country's, else none.</summary>
        public static decimal TaxRate(Store store, Address a)
        {
            if (a == null)
                return 0;
            var rates = store.Data.TaxRates;
            return rates.TryGetValue($"{a.Country}-{a.State}".ToUpperInvariant(), out var r) || rates.TryGetValue((a.Country ?? "").ToUpperInvariant(), out r) ? r : 0;
        }
    }
}
