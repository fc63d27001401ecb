/*
 * Builds a list cell for a customer's rank, showing a badge icon, the rank description with a
 * progress bar under it, and a percentage label beside it. Each change of binding context builds
 * the whole layout again, with the bar at zero. When the cell appears, the bar animates from zero
 * up to the bound progress.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Mobile.Core.Models;
using Mobile.Core.Controls;

namespace Mobile.Core.Views
{
    class RankListItemCell : ViewCell
    {
        /// <summary>
        /// Kept as a field so OnAppearing can animate the bar created in OnBindingContextChanged.
        /// </summary>
        ProgressBar progressBar;
        ListItemLayout layout;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var customerRankProgress = (CustomerRankProgress)BindingContext;

            var primaryLabel = App.Controls.PrimaryContentLabel();
            primaryLabel.SetBinding(Label.TextProperty, nameof(CustomerRankProgress.RankDescription));
            primaryLabel.HeightRequest = 24;

            var secondaryLabel = App.Controls.SecondaryContentLabel();
            secondaryLabel.SetBinding(Label.TextProperty, new Binding(nameof(CustomerRankProgress.Progress), converter: new PercentageValueConverter()));

            // Progress bar work
            progressBar = new ProgressBar
            {
                Progress = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 8
            };
            

            var icon = new Image();
            icon.SetBinding(Image.SourceProperty, "Badge");

            layout = new ListItemLayout()
            {
                PrimaryIcon = icon,
                PrimaryIconSize = IconSize.Full,
                PrimaryContent = new List<View> { primaryLabel, progressBar },
                SecondaryContent = secondaryLabel,
                SecondaryContentWidth = 0
            };

            View = layout;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Progress is on a 0–100 scale, and ProgressTo expects 0–1, so it is multiplied by
            // 0.01. For example, 75 becomes 0.75, reached in 350 ms with a cubic ease-out.
            var customerRankProgress = (CustomerRankProgress)BindingContext;

            // Progress bar stuff
            progressBar.ProgressTo((double)customerRankProgress.Progress * 0.01, 350, Easing.CubicOut);
        }
    }
}
