/*
 * Builds a list row on a RelativeLayout from a leading icon slot, a vertical stack of primary
 * views and a trailing column with content above an icon. The primary and trailing areas get
 * gesture overlays. The properties only store values and raise change notifications. The children
 * are built when the layout gets a parent: GetColumnCount picks a single-column or a multi-column
 * path, and any earlier children are discarded first. The constructor supplies a default trailing
 * image, so rows take the multi-column path unless SecondaryIcon is set to null. Each transparent
 * HitBox overlay that carries recognizers is raised or lowered depending on whether it has any.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    public class ListItemLayout
        : RelativeLayout
    {
        /// <summary>
        /// Side length of the square icon slot. It is also the default SecondaryContentWidth and
        /// the minimum row height when no full-size primary icon is reserved.
        /// </summary>
        private const int IconDimension = 48;

        public View PrimaryIcon
        {
            get
            {
                return _PrimaryIcon;
            }
            set
            {
                if (Equals(_PrimaryIcon, value))
                {
                    return;
                }
                _PrimaryIcon = value;
                OnPropertyChanged();
            }
        }
        private View _PrimaryIcon;


        /// <summary>
        /// Reserves the icon slot, and counts it as a column, even when PrimaryIcon is null. Text
        /// then starts at the same x as in rows that have an icon.
        /// </summary>
        public bool ForcePrimaryIconSpacing
        {
            get
            {
                return _ForcePrimaryIconSpacing;
            }
            set
            {
                if (_ForcePrimaryIconSpacing == value)
                {
                    return;
                }
                _ForcePrimaryIconSpacing = value;
                OnPropertyChanged();
            }
        }
        private bool _ForcePrimaryIconSpacing;


        /// <summary>
        /// When true, both layout paths replace the top and bottom padding with a quarter of
        /// App.Layouts.Margin and keep the left inset.
        /// </summary>
        public bool Flat
        {
            get
            {
                return _Flat;
            }
            set
            {
                if (_Flat == value)
                {
                    return;
                }
                _Flat = value;
                OnPropertyChanged();
            }
        }
        private bool _Flat;


        /// <summary>
        /// Views stacked vertically in the main column. It must not be null, since GetColumnCount
        /// reads its Count.
        /// </summary>
        public ICollection<View> PrimaryContent
        {
            get
            {
                return _PrimaryContent;
            }
            set
            {
                if (Equals(_PrimaryContent, value))
                {
                    return;
                }
                _PrimaryContent = value;
                OnPropertyChanged();
            }
        }
        private ICollection<View> _PrimaryContent;


        /// <summary>
        /// Recognizers attached to an overlay over the primary content. In the multi-column path
        /// they are used only when PrimaryContent is non-empty.
        /// </summary>
        public ICollection<IGestureRecognizer> PrimaryGestures
        {
            get
            {
                return _PrimaryGestures;
            }
            set
            {
                if (Equals(_PrimaryGestures, value))
                {
                    return;
                }
                _PrimaryGestures = value;
                OnPropertyChanged();
            }
        }
        private ICollection<IGestureRecognizer> _PrimaryGestures;


        public View SecondaryIcon
        {
            get
            {
                return _SecondaryIcon;
            }
            set
            {
                if (Equals(_SecondaryIcon, value))
                {
                    return;
                }
                _SecondaryIcon = value;
                OnPropertyChanged();
            }
        }
        private View _SecondaryIcon;


        /// <summary>
        /// Recognizers for the overlay behind the trailing icon. They are used only when
        /// SecondaryIcon is not null.
        /// </summary>
        public ICollection<IGestureRecognizer> SecondaryGestures
        {
            get
            {
                return _SecondaryGestures;
            }
            set
            {
                if (Equals(_SecondaryGestures, value))
                {
                    return;
                }
                _SecondaryGestures = value;
                OnPropertyChanged();
            }
        }
        private ICollection<IGestureRecognizer> _SecondaryGestures;


        public View SecondaryContent
        {
            get
            {
                return _SecondaryContent;
            }
            set
            {
                if (Equals(_SecondaryContent, value))
                {
                    return;
                }
                _SecondaryContent = value;
                OnPropertyChanged();
            }
        }
        private View _SecondaryContent;


        /// <summary>
        /// Width of the trailing column. A value of 0 means unset, and RenderMultiColumnLayout
        /// replaces it with IconDimension; that replacement raises a change notification and
        /// persists.
        /// </summary>
        public double SecondaryContentWidth
        {
            get
            {
                return _SecondaryContentWidth;
            }
            set
            {
                if (_SecondaryContentWidth == value)
                {
                    return;
                }
                _SecondaryContentWidth = value;
                OnPropertyChanged();
            }
        }
        private double _SecondaryContentWidth;

        
        /// <summary>
        /// Plain fields with no change notification. Their integer values are used directly as each
        /// icon's width and height.
        /// </summary>
        public IconSize PrimaryIconSize = IconSize.Full;
        public IconSize SecondaryIconSize = IconSize.Half;


        /// <summary>
        /// Sets defaults: empty content and gesture lists, a navigate-next image as the trailing
        /// icon, and flat padding. No children are added here; that happens in OnParentSet.
        /// </summary>
        public ListItemLayout()
        {
            MinimumHeightRequest = 40;
            BackgroundColor = Color.Transparent;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Fill;
            PrimaryContent = new List<View>();
            PrimaryGestures = new List<IGestureRecognizer>();
            SecondaryGestures = new List<IGestureRecognizer>();
            SecondaryIcon = new Image
            {
                Source = "icon_navigate_next.png",
            };
            Flat = true;
        }

        /// <summary>
        /// Rebuilds the children from the current property values each time the parent is set.
        /// Nothing here reacts to the setters' notifications, so configure the row before giving it
        /// a parent.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Clearing first keeps a re-parented row from accumulating duplicate children.
            Children.Clear();
            // A lone icon or lone trailing column also counts as one column; it takes the
            // multi-column path, which draws it.
            switch (GetColumnCount())
            {
                case 0:          // There's no content
                    break;
                // A count of 1 with content means only PrimaryContent is present. That requires
                // SecondaryIcon to have been set to null and no icon spacing.
                case 1 when PrimaryContent.Count > 0:          // It's simple text
                    RenderSingleColumnLayout();
                    break;
                default:         // It's multiple columns of information
                    RenderMultiColumnLayout();
                    break;
            }
        }

        /// <summary>
        /// Counts the icon column, the content column and the trailing column, giving 0 to 3. For
        /// example, the default trailing image plus one label gives 2.
        /// </summary>
        protected int GetColumnCount()
        {
            var count = 0;
            if (PrimaryIcon != null || ForcePrimaryIconSpacing)
            {
                count++;
            }
            if (PrimaryContent.Count > 0)
            {
                count++;
            }
            if (SecondaryContent != null || SecondaryIcon != null)
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// Lays the content stack across the full width inside the padding, with a full-width
        /// overlay for the primary gestures. With Flat and a margin of 16, padding is 16 left and
        /// right and 4 top and bottom. The stack then sits at (16, 4) and spans the width minus 32,
        /// and the overlay is the stack's height plus 8.
        /// </summary>
        protected void RenderSingleColumnLayout()
        {
            var boundaries = new Thickness(App.Layouts.Margin);
            if (Flat)
            {
                boundaries = new Thickness(boundaries.Left, App.Layouts.Margin / 4);
            }

            StackLayout primaryContentContainer = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = IconDimension,
            };
            for (var i = 0; i < PrimaryContent.Count; i++)
            {
                primaryContentContainer.Children.Add(PrimaryContent.ElementAt(i));
            }
            Children.Add(primaryContentContainer,
                xConstraint: Constraint.Constant(boundaries.Left),
                yConstraint: Constraint.Constant(boundaries.Top),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width - boundaries.HorizontalThickness),
                heightConstraint: null);

            HitBox primaryGestureContainer = new HitBox();
            foreach (var gesture in PrimaryGestures)
            {
                primaryGestureContainer.GestureRecognizers.Add(gesture);
            }
            Children.Add(primaryGestureContainer,
                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.Constant(0),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToView(primaryContentContainer, (parent, sibling) => sibling.Height + boundaries.VerticalThickness));

            // The overlay was added after the stack and so sits on top. Without recognizers it is
            // sent to the back so it does not cover the content.
            if (PrimaryGestures.Count == 0)
            {
                LowerChild(primaryGestureContainer);
            }
        }

        /// <summary>
        /// Places up to three columns: an optional 48-wide icon slot, the content stack, and a
        /// right-aligned trailing column. Side widths are accumulated from the padding, so the
        /// content stack gets the space left between them.
        /// </summary>
        protected void RenderMultiColumnLayout()
        {
            var boundaries = new Thickness(App.Layouts.Margin);
            var hasPrimaryIcon = PrimaryIcon != null;
            var hasPrimaryIconSpacing = hasPrimaryIcon || ForcePrimaryIconSpacing;
            var hasSecondaryColumn = SecondaryIcon != null || SecondaryContent != null;
            // hasMultipleLines is true when any primary Label wraps by word. isSingleLine needs
            // exactly one Label and no wrapping.
            var hasMultipleLines = PrimaryContent.Any(c => (c is Label) && ((Label)c).LineBreakMode == LineBreakMode.WordWrap);
            var isSingleLine = PrimaryContent.Count == 1 && PrimaryContent.First() is Label && !hasMultipleLines;
            // A lone non-wrapping item beside an icon slot gets tighter vertical padding: none for
            // a half-size icon, a quarter margin for a full-size one. Other sizes keep the full
            // margin.
            if (hasPrimaryIconSpacing && PrimaryContent.Count == 1 && !hasMultipleLines)
            {
                switch (PrimaryIconSize)
                {
                    case IconSize.Half:
                        boundaries = new Thickness(App.Layouts.Margin, 0);
                        break;
                    case IconSize.Full:
                        boundaries = new Thickness(App.Layouts.Margin, App.Layouts.Margin / 4);
                        break;
                }
            }
            // Flat overrides whatever top and bottom padding was chosen above.
            if (Flat)
            {
                boundaries = new Thickness(boundaries.Left, App.Layouts.Margin / 4);
            }


            var margin = App.Layouts.Margin;
            // Both side widths start as the outer padding and grow as columns are added.
            var primaryIconColumnWidth = boundaries.Left;
            var secondaryContentColumnWidth = boundaries.Right;
            if (SecondaryContentWidth == 0)
            {
                SecondaryContentWidth = ListItemLayout.IconDimension;
            }
            // A full-size primary icon makes the row taller: 56 instead of 48.
            var minHeight = hasPrimaryIconSpacing && PrimaryIconSize == IconSize.Full ? 56 : ListItemLayout.IconDimension;
            // For a single label, this estimates the line height as 1.5 times the font size and
            // centres it in minHeight. For example, minHeight 56 and font size 14 give 28 - 10.5 =
            // 17.5. Otherwise the content starts at the top padding.
            var contentBodyY = isSingleLine ? (minHeight / 2) - (((Label)PrimaryContent.First()).FontSize * 1.5) / 2 : boundaries.Top;

            #region Compile the icons
            if (hasPrimaryIconSpacing)
            {
                // Half the spare space in the 48 slot, rounded down by integer division. It
                // centres the icon vertically in single-line rows.
                var iconMargin = (ListItemLayout.IconDimension - (int)PrimaryIconSize) / 2;
                // The 48 by 48 slot is added even without an icon, so ForcePrimaryIconSpacing
                // still reserves space.
                HitBox primaryIconContainer = new HitBox();
                Children.Add(primaryIconContainer,
                    xConstraint: Constraint.Constant(boundaries.Left),
                    yConstraint: Constraint.Constant(boundaries.Top),
                    widthConstraint: Constraint.Constant(ListItemLayout.IconDimension),
                    heightConstraint: Constraint.Constant(ListItemLayout.IconDimension));
                if (hasPrimaryIcon)
                {
                    // The icon is inset 4 from the slot's left edge. It is centred vertically only
                    // in single-line rows and is otherwise top-aligned.
                    Children.Add(PrimaryIcon,
                        xConstraint: Constraint.RelativeToView(primaryIconContainer,
                            (parent, sibling) => (sibling.X + 4)),
                        yConstraint: Constraint.RelativeToView(primaryIconContainer, (parent, sibling)
                            => sibling.Y + (isSingleLine ? iconMargin : 0)),
                        widthConstraint: Constraint.Constant((int)PrimaryIconSize),
                        heightConstraint: Constraint.Constant((int)PrimaryIconSize));
                }
                // With a margin of 16, the content starts at 16 + 48 + 16 = 80.
                primaryIconColumnWidth += ListItemLayout.IconDimension + margin;
            }
            // The trailing column's left edge is the parent width minus the right padding minus
            // SecondaryContentWidth. The content and the icon overlay share that edge.
            if (hasSecondaryColumn)
            {
                // Secondary content
                var secondaryContentX = Constraint.RelativeToParent(parent => parent.Width - boundaries.Right - SecondaryContentWidth);
                // Without trailing content, the icon overlay starts at the top of the row.
                var secondaryIconY = Constraint.Constant(0);
                if (SecondaryContent != null)
                {
                    // If the secondary content is a label, max it out
                    var label = SecondaryContent as Label;
                    if (label != null)
                    {
                        label.HorizontalOptions = LayoutOptions.FillAndExpand;
                        label.HorizontalTextAlignment = TextAlignment.End;
                    }
                    Children.Add(
                        SecondaryContent,
                        xConstraint: secondaryContentX,
                        yConstraint: Constraint.Constant(contentBodyY),
                        widthConstraint: Constraint.Constant(SecondaryContentWidth),
                        heightConstraint: null);
                    // The trailing icon is placed directly below the trailing content.
                    secondaryIconY = Constraint.RelativeToView(SecondaryContent, (parent, sibling) => sibling.Y + sibling.Height);
                }
                if (SecondaryIcon != null)
                {
                    // Computed from SecondaryIconSize, so it does not depend on the primary icon's
                    // margin.
                    var iconMargin = (ListItemLayout.IconDimension - (int)SecondaryIconSize) / 2;
                    HitBox secondaryGestureContainer = new HitBox();
                    foreach (var gesture in SecondaryGestures)
                    {
                        secondaryGestureContainer.GestureRecognizers.Add(gesture);
                    }
                    // The overlay is IconDimension plus the right padding wide, and its height
                    // adds the top padding. With the default SecondaryContentWidth of 48, it
                    // reaches from the column's left edge to the row's right edge.
                    Children.Add(secondaryGestureContainer,
                        xConstraint: secondaryContentX,
                        yConstraint: secondaryIconY,
                        widthConstraint: Constraint.Constant(ListItemLayout.IconDimension + boundaries.Right),
                        heightConstraint: Constraint.Constant(ListItemLayout.IconDimension + boundaries.Top)
                    );
                    // Offsetting by twice iconMargin puts the icon's right edge at the overlay's x
                    // plus 48 when the size difference is even. Vertically, the icon is inset by
                    // iconMargin in single-line rows or below content, otherwise by the top
                    // padding.
                    Children.Add(SecondaryIcon,
                        xConstraint: Constraint.RelativeToView(secondaryGestureContainer, (parent, sibling)
                            => sibling.X + iconMargin * 2),
                        yConstraint: Constraint.RelativeToView(secondaryGestureContainer, (parent, sibling)
                            => sibling.Y + (isSingleLine || SecondaryContent != null ? iconMargin : boundaries.Top)),
                        widthConstraint: Constraint.Constant((int)SecondaryIconSize),
                        heightConstraint: Constraint.Constant((int)SecondaryIconSize));

                    // An overlay with recognizers is raised above its siblings so it receives
                    // touches. An empty one is lowered so it does not block them.
                    if (!SecondaryGestures.Any())
                    {
                        LowerChild(secondaryGestureContainer);
                    }
                    else
                    {
                        RaiseChild(secondaryGestureContainer);
                    }
                }
                // With a margin of 16 and the default width of 48, the content stack loses 16 + 48
                // + 16 = 80 on the right.
                secondaryContentColumnWidth += SecondaryContentWidth + margin;
            }
            #endregion

            // When PrimaryContent is empty, no content stack or primary overlay is created, so
            // PrimaryGestures are ignored.
            if (PrimaryContent.Any())
            {
                // Primary content
                StackLayout primaryContentContainer = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                for (var i = 0; i < PrimaryContent.Count; i++)
                {
                    primaryContentContainer.Children.Add(PrimaryContent.ElementAt(i));
                }
                // A single wrapping item gets the view returned by App.Controls.HorizontalSpacer
                // appended below it.
                if (PrimaryContent.Count == 1 && hasMultipleLines)
                {
                    primaryContentContainer.Children.Add(App.Controls.HorizontalSpacer());
                }
                // The width is what remains between the side columns. For example, a 360-wide row
                // with both sides at 80 leaves 200.
                Children.Add(primaryContentContainer,
                    xConstraint: Constraint.Constant(primaryIconColumnWidth),
                    yConstraint: Constraint.Constant(contentBodyY),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width - secondaryContentColumnWidth - primaryIconColumnWidth),
                    heightConstraint: null);

                // The overlay starts at the left edge and is raised above the content. When the
                // trailing icon has its own recognizers, the overlay stops before the icon slot so
                // the two overlays do not overlap.
                if (PrimaryGestures.Any())
                {
                    HitBox primaryGestureContainer = new HitBox();
                    foreach (var gesture in PrimaryGestures)
                    {
                        primaryGestureContainer.GestureRecognizers.Add(gesture);
                    }
                    Children.Add(primaryGestureContainer,
                        xConstraint: Constraint.Constant(0),
                        yConstraint: Constraint.Constant(0),
                        widthConstraint: SecondaryIcon != null && SecondaryGestures.Any() ? Constraint.RelativeToParent(parent => parent.Width - boundaries.Right - ListItemLayout.IconDimension) : Constraint.RelativeToParent(parent => parent.Width),
                        heightConstraint: Constraint.RelativeToView(primaryContentContainer, (parent, sibling) =>
                        {
                            // The height never falls below minHeight. For example, a 30-high stack
                            // with 4 top and bottom padding gives 38, which is lifted to 48.
                            var heightWithBoundaries = sibling.Height + boundaries.VerticalThickness;
                            return heightWithBoundaries < minHeight ? minHeight : heightWithBoundaries;
                        }));
                    if (!PrimaryGestures.Any())
                    {
                        LowerChild(primaryGestureContainer);
                    }
                    else
                    {
                        RaiseChild(primaryGestureContainer);
                    }
                }
            }
        }
    }
}
