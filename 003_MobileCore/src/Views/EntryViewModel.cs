/*
 * Empty view model that EntryView binds to; it adds nothing to ViewModel.
 */
namespace Mobile.Core.Views
{
	using Mobile.Core.ViewModels;

	public class EntryViewModel : ViewModel
	{
		public EntryViewModel() : base()
		{
		}
	}
}
