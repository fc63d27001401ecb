using System.Threading.Tasks;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of ItemsService; see that class for paths and fallbacks.
    /// </summary>
    public interface IItemsService
    {
        Task<ItemReply> GetItem(int itemId, int warehouseId, int pricetypeId, int languageId, string currencyCode);
        Task<ItemReply[]> GetItems(GetItemsMobileRequest input);
        Task<WebCategoryReply[]> GetItemCategories(int categoryId);
        Task<ItemSummaryReply[]> GetItemSummaries(int categoryId);
    }
}
