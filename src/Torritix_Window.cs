/*
 * Provides a custom-chrome window that keeps a static registry of window stacks, so each dialog is
 * shown over the topmost window of a stack and shades it. A non-modal window registers its own
 * stack once it becomes visible. ShowDialog joins the owner's stack, pushes itself and shades the
 * owner; once the modal loop returns, it unshades the owner and pops. Close and OnClosed remove a
 * base window's stack and move the default stack on, so a ShowDialog call without an id finds a
 * live owner. Template resize parts send native system-size commands, and a window-procedure hook
 * fits the maximized size to the nearest monitor's work area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Torritix.Clarity.ViewModels;

namespace Torritix.Clarity.Controls
{
    [TemplatePart(Name = "PART_ContentShade", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeTopEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeBottomEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeLeftEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeRightEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeTopLeftCorner", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeTopRightCorner", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeBottomLeftCorner", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeBottomRightCorner", Type = typeof(FrameworkElement))]
    public class Torritix_Window : Window
    {
        #region WinAPI
        /// <summary>
        /// Native handle, zero until OnSourceInitialized; the resize messages and the
        /// window-procedure hook both use it.
        /// </summary>
        private nint _hwnd = IntPtr.Zero;
        #endregion
        #region Static Public Properties
        /// <summary>
        /// Set this to true (default) to apply the fix for the dialog stacking/flipping behavior seen on Windows 10 computers running in Tablet Mode.
        /// </summary>
        public static bool ApplyWin10TabletModeDialogBehaviorFix { get; set; }
        #endregion
        #region Static Dictionaries
        /// <summary>
        /// Each stack holds a base window and the dialogs opened over it, with the topmost last.
        /// The first stack created becomes the default one that ShowDialog() with no id uses. When
        /// its window closes, a remaining stack, if any, takes its place.
        /// </summary>
        private static Dictionary<string, Stack<Torritix_Window>> __windowStacks = new Dictionary<string, Stack<Torritix_Window>>();
        /// <summary>
        /// Stack used when ShowDialog gets no id; null until the first stack is created, and null
        /// again once no stacks remain.
        /// </summary>
        private static Stack<Torritix_Window> __defaultWindowStack = null;
        #endregion
        #region Private Variables
        /// <summary>
        /// Stack this window sits in: its own for a visible non-modal window, or the owner's for a
        /// dialog shown with an owner.
        /// </summary>
        private Stack<Torritix_Window> _windowStack;
        /// <summary>
        /// Window this dialog was shown over; it is shaded while the dialog is open and unshaded
        /// when the dialog leaves the top of the stack.
        /// </summary>
        private Torritix_Window _owner;
        #endregion
        #region Static Enums
        /// <summary>
        /// Edge codes added to the native SC_SIZE command so the system starts a resize from that
        /// edge or corner; the values follow the Win32 WMSZ constants.
        /// </summary>
        private enum ResizeDirectionValue
        {
            Left = 1,
            Right = 2,
            Top = 3,
            TopLeft = 4,
            TopRight = 5,
            Bottom = 6,
            BottomLeft = 7,
            BottomRight = 8
        }
        #endregion
        #region Template Parts
        /// <summary>
        /// Overlay over this window's content while a dialog sits above it; null when the template
        /// has no PART_ContentShade.
        /// </summary>
        private FrameworkElement _shade;
        #endregion
        #region Static DependencyProperties
        public static readonly DependencyProperty GripBrushProperty =
            DependencyProperty.Register("GripBrush", typeof(Brush), typeof(Torritix_Window), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// When true, HandleSizeChanged clamps the window to the screen after every size change.
        /// </summary>
        public static readonly DependencyProperty AutoShrinkToDisplaySizeProperty =
            DependencyProperty.Register("AutoShrinkToDisplaySize", typeof(bool), typeof(Torritix_Window), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Changing the type swaps the whole Style through WindowTypeChanged.
        /// </summary>
        public static readonly DependencyProperty WindowTypeProperty = 
            DependencyProperty.Register(
                "WindowType", 
                typeof(TorritixWindowType), 
                typeof(Torritix_Window), 
                new FrameworkPropertyMetadata(
                    TorritixWindowType.Standard, 
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    WindowTypeChanged));
        #endregion
        #region Static Ctor
        static Torritix_Window()
        {
            // override defaultstylekey
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_Window), new FrameworkPropertyMetadata(typeof(Torritix_Window)));

            // The flag is static, so it applies to every dialog later shown with a native owner.
            ApplyWin10TabletModeDialogBehaviorFix = true;
        }
        #endregion
        #region Public Properites
        public Brush GripBrush
        {
            get { return (Brush)this.GetValue(GripBrushProperty); }
            set { SetValue(GripBrushProperty, value); }
        }

        public bool AutoShrinkToDisplaySize
        {
            get { return (bool)this.GetValue(AutoShrinkToDisplaySizeProperty); }
            set { SetValue(AutoShrinkToDisplaySizeProperty, value); }
        }

        public TorritixWindowType WindowType
        {
            get { return (TorritixWindowType)this.GetValue(WindowTypeProperty); }
            set { SetValue(WindowTypeProperty, value); }
        }
        #endregion
        #region Ctor
        public Torritix_Window()
        {
            this.ShowInTaskbar = true;
            
            // Gives each window a fresh id, so unless a subclass sets another one, each non-modal
            // window gets a stack of its own under a unique key.
            this.WindowStackId = Guid.NewGuid().ToString();
            this.SizeChanged += HandleSizeChanged;
            this.IsClosing = false;
            this.IsModal = false;

            this.Style = Application.Current.TryFindResource("ClarityLightWindow") as Style;

            // Stack registration waits until the window is shown, which is why ShowDialog may call
            // the owner's SetupWindowStack itself.
            this.IsVisibleChanged += HandleIsVisibleChanged;

            this.CommandBindings.Add(new CommandBinding(WindowCommands.CloseCommand, HandleCloseCommand));
            this.CommandBindings.Add(new CommandBinding(WindowCommands.MinimizeCommand, HandleMinimizeCommand));
            this.CommandBindings.Add(new CommandBinding(WindowCommands.MaximizeCommand, HandleMaximizeCommand));
        }
        #endregion

        #region Private Static Methods
        /// <summary>
        /// Maps the type to a style resource; any value other than Blue falls back to the light
        /// style, matching the constructor.
        /// </summary>
        private static void WindowTypeChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
        {
            var window = instance as Torritix_Window;

            if (window != null)
            {
                switch (window.WindowType)
                {
                    case TorritixWindowType.Standard: window.Style = Application.Current.TryFindResource("ClarityLightWindow") as Style; break;
                    case TorritixWindowType.Blue: window.Style = Application.Current.TryFindResource("ClarityBlueWindow") as Style; break;
                    default: window.Style = Application.Current.TryFindResource("ClarityLightWindow") as Style; break;
                }
            }
        }
        #endregion
        public string WindowStackId { get; protected set; }
        public bool IsClosing { get; protected set; }
        public bool IsModal { get; protected set; }

        #region Private Methods
        /// <summary>
        /// Registers this window at the bottom of the stack for its id, at most once per window
        /// because an already set _windowStack short-circuits; an empty id registers nothing.
        /// </summary>
        private void SetupWindowStack()
        {
            if (string.IsNullOrEmpty(WindowStackId)) { return; }

            if(this._windowStack == null)
            {
                // create a new windows stack?
                if (Torritix_Window.__windowStacks.ContainsKey(WindowStackId))
                {
                    this._windowStack = Torritix_Window.__windowStacks[WindowStackId];
                }
                else
                {
                    this._windowStack = new Stack<Torritix_Window>();
                    Torritix_Window.__windowStacks.Add(WindowStackId, this._windowStack);

                    // The first stack ever created, or the first created after the default was
                    // cleared, becomes the default.
                    if(Torritix_Window.__defaultWindowStack == null)
                    {
                        Torritix_Window.__defaultWindowStack = this._windowStack;
                    }
                }
                
                this._windowStack.Push(this);
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Hides Window.Close, so calls made through a Window reference skip it. OnClosed still
        /// drops a non-modal window's stack, and ShowDialog pops a dialog.
        /// </summary>
        public void Close()
        {
            // Set before the base close runs, so the flag is already true while closing events
            // fire.
            this.IsClosing = true;

            // A closing non-modal window drops its whole stack from the registry. OnClosed moves
            // the default stack on.
            if (!IsModal)
            {
                if (this._windowStack != null)
                {
                    // Dictionary.Remove does nothing for a missing key, so OnClosed repeating this
                    // removal changes nothing.
                    Torritix_Window.__windowStacks.Remove(WindowStackId);
                }
            }
            else
            {
                // if my stack has more than one item, we have to clean up the previous 'owner' ShadeUp
                if (this._owner != null && Object.ReferenceEquals(this._windowStack.Peek(), this))
                {
                    _owner.ShadeUp();

                    _windowStack.Pop();
                }
            }

            base.Close();
        }
        public bool? ShowDialog()
        {
            return ShowDialog(string.Empty);
        }
        public bool? ShowDialog(string windowStackId)
        {
            Torritix_Window topWindow = null;

            // An empty id uses the default stack; a non-empty unknown id, or no default stack,
            // leaves the owner null, and the dialog is then shown without a stack, shading or
            // sizing.
            if (string.IsNullOrEmpty(windowStackId) && Torritix_Window.__defaultWindowStack != null)
            {
                topWindow = Torritix_Window.__defaultWindowStack.Peek();
            }
            else if (Torritix_Window.__windowStacks.ContainsKey(windowStackId))
            {
                topWindow = Torritix_Window.__windowStacks[windowStackId].Peek();
            }

            return ShowDialog(topWindow);
        }
        public bool? ShowDialog(Torritix_Window owner)
        {
            // Set first, so the visibility handler does not register this dialog as the base
            // window of a new stack.
            IsModal = true;

            if (owner != null)
            {
                _owner = owner;

                // this will create the stack, if it doesn't already exist
                this._owner.SetupWindowStack();
                
                // Shares the owner's stack, so a dialog opened from this one stacks above it.
                this._windowStack = _owner._windowStack;

                try
                {
                    var thisInteropHelper = new WindowInteropHelper(this);
                    var ownerHwnd = new WindowInteropHelper(owner).Handle;

                    // An owner not yet shown has no handle, so the native owner link and the
                    // taskbar change are skipped.
                    if (ownerHwnd != IntPtr.Zero)
                    {
                        thisInteropHelper.Owner = ownerHwnd;

                        if (ApplyWin10TabletModeDialogBehaviorFix) 
                        {
                            this.ShowInTaskbar = false;
                        }
                    }
                }
                catch (Exception)
                {
                    // do nothing
                }
                // Shades the owner, then pushes, so this dialog is the top of the stack by the
                // time it shows.
                this._owner.ShadeDown();

                this._windowStack.Push(this);

                if (WindowStartupLocation == WindowStartupLocation.CenterOwner)
                {
                    try
                    {
                        // A width that is unset (NaN) or at least the owner's is cut to 150 less
                        // than the owner's, but not below MinWidth: owner 1000 and MinWidth 300
                        // give 850, while owner 400 gives 300.
                        if (double.IsNaN(this.Width) || this.Width >= _owner.ActualWidth)
                        {
                            // fit the dialog within the main window's width
                            var maxWidth = _owner.ActualWidth - 150;

                            if (maxWidth >= this.MinWidth)
                            {
                                this.Width = maxWidth;
                            }
                            else
                            {
                                this.Width = this.MinWidth;
                            }
                        }
                        
                        // Height follows the same rule: an owner 700 high with MinHeight 200 gives
                        // 550.
                        if (double.IsNaN(this.Height) || this.Height >= _owner.ActualHeight)
                        {
                            // fit the dialog within the main window's height
                            var maxHeight = _owner.ActualHeight - 150;

                            if (maxHeight >= this.MinHeight)
                            {
                                this.Height = maxHeight;
                            }
                            else
                            {
                                this.Height = this.MinHeight;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // do nothing, just proceed to dialog
                    }
                }
            }

            // Blocks until the dialog closes; the cleanup below runs only afterwards.
            var dialogResult = base.ShowDialog();

            // Count guards Peek, which throws on an empty stack; if Close already popped this
            // dialog, another window is on top and nothing is done twice.
            if (owner != null && this._windowStack.Count > 0 && Object.ReferenceEquals(_windowStack.Peek(), this))
            {
                // this is the topmost dialog
                _owner.ShadeUp();

                _windowStack.Pop();
            }

            return dialogResult;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Missing parts come back null and are skipped below, so a template may leave out the
            // shade or any resize edge.
            this._shade = Template.FindName("PART_ContentShade", this) as FrameworkElement;

            List<FrameworkElement> resizingEdges = new List<FrameworkElement>();
            resizingEdges.Add(Template.FindName("PART_ResizeTopEdge", this) as FrameworkElement);
            resizingEdges.Add(Template.FindName("PART_ResizeBottomEdge", this) as FrameworkElement);
            resizingEdges.Add(Template.FindName("PART_ResizeLeftEdge", this) as FrameworkElement);
            resizingEdges.Add(Template.FindName("PART_ResizeRightEdge", this) as FrameworkElement);
            resizingEdges.Add(Template.FindName("PART_ResizeTopLeftCorner", this) as FrameworkElement);
            resizingEdges.Add(Template.FindName("PART_ResizeTopRightCorner", this) as FrameworkElement);
            resizingEdges.Add(Template.FindName("PART_ResizeBottomLeftCorner", this) as FrameworkElement);
            resizingEdges.Add(Template.FindName("PART_ResizeBottomRightCorner", this) as FrameworkElement);

            foreach (FrameworkElement resizingEdge in resizingEdges)
            {
                if (resizingEdge != null)
                {
                    // The preview event sees the press before child elements of the edge can
                    // handle it.
                    resizingEdge.PreviewMouseDown += new MouseButtonEventHandler(HandleResizeWindow);
                }
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Runs however the window closes, so a closed non-modal window leaves no stack behind
        /// and is no longer the default dialog owner.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Dialogs share their owner's stack and must not remove it; only a base window does.
            if (!IsModal && this._windowStack != null)
            {
                Torritix_Window.__windowStacks.Remove(WindowStackId);

                if (Object.ReferenceEquals(Torritix_Window.__defaultWindowStack, this._windowStack))
                {
                    // Any remaining stack becomes the default, or null when none is left, in which
                    // case the next ShowDialog without an id has no owner.
                    Torritix_Window.__defaultWindowStack = Torritix_Window.__windowStacks.Values.FirstOrDefault();
                }
            }
        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The native handle first exists here, so neither _hwnd nor the hook can be set up
            // earlier.
            this._hwnd = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(this._hwnd).AddHook(new HwndSourceHook(WndProc));
        }
        private void HandleSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A single-monitor setup clamps to the work area, which leaves out the taskbar; a
            // multi-monitor setup clamps to the whole virtual screen. For example, a window 1200
            // high with a work area 1040 high becomes 1040 high at the work area's top.
            if (!this.AutoShrinkToDisplaySize)
            {
                return;
            }

            // if the window is maximizable to the entire desktop size
            if (System.Windows.SystemParameters.PrimaryScreenHeight == System.Windows.SystemParameters.VirtualScreenHeight && System.Windows.SystemParameters.PrimaryScreenWidth == System.Windows.SystemParameters.VirtualScreenWidth)
            {
                // check width
                if (System.Windows.SystemParameters.WorkArea.Width < this.Width)
                {
                    // Setting Width raises SizeChanged again, but the new width no longer exceeds
                    // the limit, so the clamping stops after one pass.
                    this.Width = System.Windows.SystemParameters.WorkArea.Width;
                    this.Left = System.Windows.SystemParameters.WorkArea.Left;
                }

                // check height
                if (System.Windows.SystemParameters.WorkArea.Height < this.Height)
                {
                    this.Height = System.Windows.SystemParameters.WorkArea.Height;
                    this.Top = System.Windows.SystemParameters.WorkArea.Top;
                }
            }
            else
            {
                // check width
                if (System.Windows.SystemParameters.VirtualScreenWidth < this.Width)
                {
                    this.Width = System.Windows.SystemParameters.VirtualScreenWidth;
                    this.Left = System.Windows.SystemParameters.VirtualScreenLeft;
                }

                // check height
                if (System.Windows.SystemParameters.VirtualScreenHeight < this.Height)
                {
                    this.Height = System.Windows.SystemParameters.VirtualScreenHeight;
                    this.Top = System.Windows.SystemParameters.VirtualScreenTop;
                }
            }
        }
        private void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a non-modal window that becomes visible sets up its stack; hiding, or a modal
            // dialog, changes nothing.
            if (this.IsVisible && !IsModal)
            {
                this.SetupWindowStack();
            }
            else
            {
                return;
            }
        }
        /// <summary>
        /// Closes through this window's own Close, so the dialog stacks stay right.
        /// </summary>
        private void HandleCloseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }
        private void HandleMinimizeCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        private void HandleMaximizeCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Toggles between maximized and normal; a minimized window goes to maximized.
            this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }
        private void HandleResizeWindow(object sender, MouseButtonEventArgs ea)
        {
            // Only a left-button press starts a resize; the part's Name picks the edge, so the
            // names must match the template part names.
            if (ea.ButtonState == MouseButtonState.Pressed)
            {
                if (ea.ChangedButton == MouseButton.Left)
                {
                    var resizingEdge = sender as FrameworkElement;

                    if (resizingEdge != null)
                    {
                        switch (resizingEdge.Name)
                        {
                            case "PART_ResizeTopEdge": SendResizeWindowMessage(ResizeDirectionValue.Top); break;
                            case "PART_ResizeBottomEdge": SendResizeWindowMessage(ResizeDirectionValue.Bottom); break;
                            case "PART_ResizeLeftEdge": SendResizeWindowMessage(ResizeDirectionValue.Left); break;
                            case "PART_ResizeRightEdge": SendResizeWindowMessage(ResizeDirectionValue.Right); break;
                            case "PART_ResizeTopLeftCorner": SendResizeWindowMessage(ResizeDirectionValue.TopLeft); break;
                            case "PART_ResizeTopRightCorner": SendResizeWindowMessage(ResizeDirectionValue.TopRight); break;
                            case "PART_ResizeBottomLeftCorner": SendResizeWindowMessage(ResizeDirectionValue.BottomLeft); break;
                            case "PART_ResizeBottomRightCorner": SendResizeWindowMessage(ResizeDirectionValue.BottomRight); break;
                        }
                    }
                }
            }
        }
        private void SendResizeWindowMessage(ResizeDirectionValue resizeDirection)
        {
            // Builds WM_SYSCOMMAND with SC_SIZE plus a direction, e.g. TopLeft gives 61440 + 4 =
            // 61444; the system then runs its own resize loop from that edge.
            uint WM_SYSCOMMAND = 274;
            int SC_SIZE = 61440 + (int)resizeDirection;

            //Use Windows API to resize the window
            WinAPI.SendMessage(this._hwnd, WM_SYSCOMMAND, SC_SIZE, IntPtr.Zero);
        }
        /// <summary>
        /// Hook on the native window procedure; messages for other handles are ignored, and none is
        /// marked handled, so default processing still runs.
        /// </summary>
        private nint WndProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
        {
            if (hwnd == this._hwnd)
            {
                switch ((WM)msg)
                {
                    case WM.GETMINMAXINFO:
                        HandleGetMinMaxInfo(wParam, lParam);
                        handled = false; // false - to continue to other sub window procedures declared in a chain for other components.
                        break;
                    case WM.DISPLAYCHANGE:
                        // Display resolution changed
                        // First resize to normal. This is just in case the max dimensions are less than the normal dimensions.
                        if (this.WindowState == WindowState.Maximized)
                        {
                            // A maximized window is restored and maximized again so its maximized
                            // size is worked out anew for the new resolution.
                            this.WindowState = WindowState.Normal;
                            //Resize back to max size
                            this.WindowState = WindowState.Maximized;
                        }
                        
                        break;
                }
            }

            return IntPtr.Zero;
        }
        private nint HandleGetMinMaxInfo(nint wParam, nint lParam)
        {
            // lParam points to the structure the system will use; it is copied out, edited and
            // written back.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            uint MONITOR_DEFAULTTONEAREST = 2;
            // Takes the nearest monitor, so a window that straddles screens or sits off-screen
            // still gets one.
            IntPtr monitor = WinAPI.MonitorFromWindow(this._hwnd, MONITOR_DEFAULTTONEAREST);

            if (monitor != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = WinAPI.GetMonitorInfo(monitor);

                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                // The max position is the work area's offset within the monitor and the max size
                // is its extent: a 1920x1080 monitor with a 40-pixel taskbar on the left gives
                // position (40, 0) and size 1880x1080.
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.Right - rcWorkArea.Left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top);
            }

            // Writes back into the system's buffer; without this the edits would stay in the local
            // copy only.
            Marshal.StructureToPtr(mmi, lParam, true);

            return IntPtr.Zero;
        }
        
        #endregion

        #region Helpers

        /// <summary>
        /// Helper method to enable the shade element
        /// </summary>
        public void ShadeDown()
        {
            if (_shade != null)
            {
                _shade.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Helper method to disable the shade element
        /// </summary>
        public void ShadeUp()
        {
            if (_shade != null)
            {
                _shade.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Closes all currently opened dialogs
        /// </summary>
        public static void CloseAll()
        {
            if (__windowStacks.Count == 0) { return; }

            // Keys are copied because closing a base window removes its stack from the dictionary,
            // which would break an enumeration over it.
            var stackKeys = new List<string>(__windowStacks.Keys);

            foreach (var windowStackKey in stackKeys)
            {
                var windowStack = __windowStacks[windowStackKey];

                while (windowStack.Count > 0)
                {
                    // Pops before closing, topmost first, so dialogs close before the windows
                    // under them and Close's own top-of-stack check finds nothing to pop.
                    var window = windowStack.Pop();

                    window.Close();
                }
            }
        }
        #endregion
    }
}
