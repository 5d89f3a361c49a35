/*
 * Draws a tooltip with up to four optional pointer tails around a body, and each time it opens it
 * points one tail at its placement target. OnApplyTemplate caches the template parts in fields.
 * OnOpened reads where the target sits relative to the tooltip, shows one tail, slides that tail
 * along the body edge toward the target, and shifts the popup by half the size difference between
 * tooltip and body. Side tails are used only for Left or Right placement and only when both exist;
 * otherwise the top and bottom tails are tried. OnClosed clears the offsets that OnOpened set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Torritix.Clarity.Controls
{
    [TemplatePart(Name = "PART_Top_Tail", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_Bottom_Tail", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_Left_Tail", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_Right_Tail", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_Body", Type = typeof(FrameworkElement))]
    public class Torritix_ToolTip : ToolTip
    {
        /// <summary>
        /// Tail and body parts cached from the template; any of them may be null when the template
        /// lacks that part, and OnOpened checks before each use.
        /// </summary>
        private FrameworkElement _topTail, _bottomTail, _leftTail, _rightTail, _body;

        /// <summary>
        /// Origin of the placement target, translated into tooltip coordinates to find where the
        /// target sits relative to the tooltip.
        /// </summary>
        private static readonly Point __origin = new Point(0, 0);

        /// <summary>
        /// Public Properties
        /// </summary>
        #region Properties
        public static readonly DependencyProperty ToolTipTypeProperty = 
            DependencyProperty.Register("ToolTipType", typeof(TorritixToolTipType), typeof(Torritix_ToolTip), 
            new FrameworkPropertyMetadata(TorritixToolTipType.Standard));
        public TorritixToolTipType ToolTipType
        {
            get { return (TorritixToolTipType)GetValue(ToolTipTypeProperty); }
            set { SetValue(ToolTipTypeProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty = 
            DependencyProperty.Register("Title", typeof(string), typeof(Torritix_ToolTip), new FrameworkPropertyMetadata(""));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty TitleBrushProperty = 
            DependencyProperty.Register("TitleBrush", typeof(Brush), typeof(Torritix_ToolTip), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public Brush TitleBrush
        {
            get { return (Brush)GetValue(TitleBrushProperty); }
            set { SetValue(TitleBrushProperty, value); }
        }
        #endregion

        #region Static Ctor
        /// <summary>
        /// Points the default style key at this type so the control looks up its own theme style
        /// rather than the plain ToolTip one.
        /// </summary>
        static Torritix_ToolTip()
        {
            // override style key
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_ToolTip), new FrameworkPropertyMetadata(typeof(Torritix_ToolTip)));
        }
        #endregion
        #region Private Properties
        #endregion
        #region Public Methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Parts are found by name; a missing part, or one that is not a FrameworkElement,
            // leaves its field null, which OnOpened tolerates.
            _body = Template.FindName("PART_Body", this) as FrameworkElement;
            _topTail = Template.FindName("PART_Top_Tail", this) as FrameworkElement;
            _bottomTail = Template.FindName("PART_Bottom_Tail", this) as FrameworkElement;
            _leftTail = Template.FindName("PART_Left_Tail", this) as FrameworkElement;
            _rightTail = Template.FindName("PART_Right_Tail", this) as FrameworkElement;
        }
        #endregion
        #region Private Methods
        protected override void OnOpened(RoutedEventArgs e)
        {
            base.OnOpened(e);

            // Without a target or a body there is nothing to align, so the tooltip keeps its
            // default placement and tails.
            if (PlacementTarget != null && _body != null)
            {
                // A negative X means the target's origin lies left of the tooltip's origin, and a
                // negative Y means it lies above; these signs pick the tail and the offset
                // direction below.
                var targetLocation = PlacementTarget.TranslatePoint(__origin, this);
                
                // Half the extra space the tooltip takes beyond its body: a tooltip 220 wide with
                // a body 200 wide gives 10, applied below as a positive or negative offset.
                var horizontalShift = (ActualWidth - _body.ActualWidth) / 2;
                var verticalShift = (ActualHeight - _body.ActualHeight) / 2;

                if (Placement == PlacementMode.Left || Placement == PlacementMode.Right)
                {
                    if (_leftTail != null && _rightTail != null)
                    {
                        // A target to the left of the tooltip gets the left tail; any other
                        // position, including X of exactly 0, uses the right tail.
                        if (targetLocation.X < 0)
                        {
                            // A template with side tails may lack the top and bottom ones.
                            if (_topTail != null) { _topTail.Visibility = Visibility.Hidden; }
                            if (_bottomTail != null) { _bottomTail.Visibility = Visibility.Hidden; }
                            _rightTail.Visibility = Visibility.Hidden;

                            _leftTail.Visibility = Visibility.Visible;

                            // Slides the tail down to the target's Y but keeps it inside the body:
                            // with body 100 high and tail 20, a target Y of 90 gives 90 + 20 >
                            // 100, so the offset is 80; a target Y of 30 gives 30.
                            var offset = targetLocation.Y + _leftTail.ActualHeight > _body.ActualHeight
												? _body.ActualHeight - _leftTail.ActualHeight
												: targetLocation.Y;

                            // A target above the body yields a negative Y, clamped so the tail
                            // rests at the top edge; a tail taller than the body also lands here.
                            if (offset < 0)
                            {
                                offset = 0;
                            }

                            _leftTail.RenderTransform = new TranslateTransform(0, offset);
                        }
                        else
                        {
                            if (_topTail != null) { _topTail.Visibility = Visibility.Hidden; }
                            if (_bottomTail != null) { _bottomTail.Visibility = Visibility.Hidden; }
                            _leftTail.Visibility = Visibility.Hidden;

                            _rightTail.Visibility = Visibility.Visible;

                            var offset = targetLocation.Y + _rightTail.ActualHeight > _body.ActualHeight
											   ? _body.ActualHeight - _rightTail.ActualHeight
											   : targetLocation.Y;

                            if (offset < 0)
                            {
                                offset = 0;
                            }

                            _rightTail.RenderTransform = new TranslateTransform(0, offset);
                        }

                        // Shifts the popup down by the half difference when the target lies below
                        // the tooltip origin, and up otherwise.
                        if (targetLocation.Y > 0)
                        {
                            VerticalOffset = verticalShift;
                        }
                        else
                        {
                            VerticalOffset = -verticalShift;
                        }

                        // Skips the top/bottom logic; with either side tail missing, Left and
                        // Right placements fall through to it instead.
                        return;
                    }
                }

                // Used for every placement other than Left and Right, and as their fallback; with
                // either of these tails missing, nothing is changed.
                if (_topTail != null && _bottomTail != null)
                {
                    
                    if (targetLocation.Y < 0)
                    {
                        // A template with top and bottom tails may lack the side ones.
                        _bottomTail.Visibility = Visibility.Hidden;
                        if (_leftTail != null) { _leftTail.Visibility = Visibility.Hidden; }
                        if (_rightTail != null) { _rightTail.Visibility = Visibility.Hidden; }

                        _topTail.Visibility = Visibility.Visible;

                        // Same clamp along X: with body 200 wide and tail 30, a target X of 190
                        // gives offset 170; a target X of -15 gives -15, then 0.
                        var offset = targetLocation.X + _topTail.ActualWidth > _body.ActualWidth
										? _body.ActualWidth - _topTail.ActualWidth
										: targetLocation.X;

                        if (offset < 0)
                        {
                            offset = 0;
                        }

                        _topTail.RenderTransform = new TranslateTransform(offset, 0);
                    }
                    else
                    {
                        _topTail.Visibility = Visibility.Hidden;
                        if (_leftTail != null) { _leftTail.Visibility = Visibility.Hidden; }
                        if (_rightTail != null) { _rightTail.Visibility = Visibility.Hidden; }

                        _bottomTail.Visibility = Visibility.Visible;

                        var offset = targetLocation.X + _bottomTail.ActualWidth > _body.ActualWidth
											? _body.ActualWidth - _bottomTail.ActualWidth
											: targetLocation.X;

                        if (offset < 0)
                        {
                            offset = 0;
                        }

                        _bottomTail.RenderTransform = new TranslateTransform(offset, 0);
                    }

                    // Shifts the popup right by the half difference when the target lies right of
                    // the tooltip origin, and left otherwise.
                    if (targetLocation.X > 0)
                    {
                        HorizontalOffset = horizontalShift;
                    }
                    else
                    {
                        HorizontalOffset = -horizontalShift;
                    }
                }
            }
        }
        protected override void OnClosed(RoutedEventArgs e)
        {
            base.OnClosed(e);

            // Clears the offsets set in OnOpened so the next opening starts from the popup's own
            // placement.
            HorizontalOffset = 0;
            VerticalOffset = 0;
        }
        #endregion
    }
}
