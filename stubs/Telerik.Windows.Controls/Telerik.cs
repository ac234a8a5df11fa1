// Stand-in for Telerik UI for WPF (commercial, served by no registry here): only what WPFRowDragDrop calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using Telerik.Windows.Controls.GridView;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.DragDrop")]

namespace Telerik.Windows.Controls
{
    public class RadGridView : DataGrid
    {
        public RadGridView()
        {
            this.CanUserAddRows = false;
            this.SelectionMode = DataGridSelectionMode.Single;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewRow();
        }
    }

    public static class ParentOfTypeExtensions
    {
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = VisualTreeHelper.GetParent(element);
            }
            return element as T;
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRow : DataGridRow
    {
    }
}

namespace Telerik.Windows.Controls.DragDrop
{
    public enum DragStatus
    {
        DragQuery,
        DropQuery,
        DropPossible,
        DropImpossible,
        DropComplete,
        DragComplete
    }

    public class DragDropOptions
    {
        public UIElement Source { get; set; }

        public UIElement Destination { get; set; }

        public object Payload { get; set; }

        public UIElement DragCue { get; set; }

        public Line ArrowCue { get; set; }

        public DragStatus Status { get; set; }

        public Point MouseClickPoint { get; set; }

        public Point CurrentDragPoint { get; set; }
    }

    public class DragDropEventArgs : RoutedEventArgs
    {
        public DragDropOptions Options { get; set; }
    }

    public class DragDropQueryEventArgs : DragDropEventArgs
    {
        public bool? QueryResult { get; set; }
    }

    public static class RadDragAndDropManager
    {
        public static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached(
            "AllowDrag", typeof(bool), typeof(RadDragAndDropManager), new PropertyMetadata(false, OnAllowDragChanged));

        public static readonly DependencyProperty AllowDropProperty = DependencyProperty.RegisterAttached(
            "AllowDrop", typeof(bool), typeof(RadDragAndDropManager), new PropertyMetadata(false));

        private static readonly RoutedEvent DragQueryEvent = Register("DragQuery", typeof(EventHandler<DragDropQueryEventArgs>));
        private static readonly RoutedEvent DragInfoEvent = Register("DragInfo", typeof(EventHandler<DragDropEventArgs>));
        private static readonly RoutedEvent DropQueryEvent = Register("DropQuery", typeof(EventHandler<DragDropQueryEventArgs>));
        private static readonly RoutedEvent DropInfoEvent = Register("DropInfo", typeof(EventHandler<DragDropEventArgs>));

        // The drag under way: its options from the press, its cues once it has started.
        private static DragDropOptions options;
        private static Popup cues;

        public static void SetAllowDrag(DependencyObject element, bool value)
        {
            element.SetValue(AllowDragProperty, value);
        }

        public static void SetAllowDrop(DependencyObject element, bool value)
        {
            element.SetValue(AllowDropProperty, value);
        }

        public static bool GetAllowDrop(DependencyObject element)
        {
            return (bool)element.GetValue(AllowDropProperty);
        }

        public static void AddDragQueryHandler(UIElement element, EventHandler<DragDropQueryEventArgs> handler)
        {
            element.AddHandler(DragQueryEvent, handler);
        }

        public static void AddDragInfoHandler(UIElement element, EventHandler<DragDropEventArgs> handler)
        {
            element.AddHandler(DragInfoEvent, handler);
        }

        public static void AddDropQueryHandler(UIElement element, EventHandler<DragDropQueryEventArgs> handler)
        {
            element.AddHandler(DropQueryEvent, handler);
        }

        public static void AddDropInfoHandler(UIElement element, EventHandler<DragDropEventArgs> handler)
        {
            element.AddHandler(DropInfoEvent, handler);
        }

        public static Line GenerateArrowCue()
        {
            return new Line { Stroke = Brushes.Gray, StrokeThickness = 3, StrokeEndLineCap = PenLineCap.Triangle };
        }

        private static RoutedEvent Register(string name, Type handlerType)
        {
            return EventManager.RegisterRoutedEvent(name, RoutingStrategy.Bubble, handlerType, typeof(RadDragAndDropManager));
        }

        private static void OnAllowDragChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            UIElement source = (UIElement)element;
            // Setting AllowDrag back to false leaves the press, move and release handlers attached
            // in this stub, so the element can still start drags. In Telerik, clearing AllowDrag
            // stops the element from starting drags.
            if ((bool)e.NewValue)
            {
                source.PreviewMouseLeftButtonDown += OnPress;
                source.PreviewMouseMove += OnMove;
                source.PreviewMouseLeftButtonUp += OnRelease;
            }
        }

        private static void OnPress(object sender, MouseButtonEventArgs e)
        {
            UIElement source = (UIElement)sender;
            options = new DragDropOptions { Source = source, MouseClickPoint = e.GetPosition(source) };
        }

        private static void OnMove(object sender, MouseEventArgs e)
        {
            if (options == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Window window = Window.GetWindow(options.Source);
            Point pointer = e.GetPosition(window);
            if (cues == null)
            {
                Vector moved = e.GetPosition(options.Source) - options.MouseClickPoint;
                if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                    && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                {
                    return;
                }
                if (!Query(options.Source, DragQueryEvent, DragStatus.DragQuery))
                {
                    options = null;
                    return;
                }

                options.Source.CaptureMouse();
                Point press = options.Source.TranslatePoint(options.MouseClickPoint, window);
                options.ArrowCue.X1 = press.X;
                options.ArrowCue.Y1 = press.Y;
                Canvas canvas = new Canvas { Width = window.ActualWidth, Height = window.ActualHeight, IsHitTestVisible = false };
                canvas.Children.Add(options.ArrowCue);
                canvas.Children.Add(options.DragCue);
                cues = new Popup { Child = canvas, AllowsTransparency = true, Placement = PlacementMode.Relative, PlacementTarget = window, IsOpen = true };
            }

            e.Handled = true;
            options.ArrowCue.X2 = pointer.X;
            options.ArrowCue.Y2 = pointer.Y;
            Canvas.SetLeft(options.DragCue, pointer.X + 12);
            Canvas.SetTop(options.DragCue, pointer.Y + 12);

            HitTestResult hit = VisualTreeHelper.HitTest(window, pointer);
            DependencyObject destination = hit == null ? null : hit.VisualHit;
            while (destination != null && !GetAllowDrop(destination))
            {
                destination = VisualTreeHelper.GetParent(destination);
            }

            options.Destination = destination as UIElement;
            options.Status = DragStatus.DropImpossible;
            if (options.Destination != null)
            {
                options.CurrentDragPoint = e.GetPosition(options.Destination);
                bool possible = Query(options.Destination, DropQueryEvent, DragStatus.DropQuery);
                Raise(options.Destination, DropInfoEvent, possible ? DragStatus.DropPossible : DragStatus.DropImpossible);
            }
        }

        private static void OnRelease(object sender, MouseButtonEventArgs e)
        {
            if (cues != null)
            {
                cues.IsOpen = false;
                cues = null;
                options.Source.ReleaseMouseCapture();
                // When the drag ends without a possible drop, this stub raises no event at all,
                // and while the pointer moves it raises nothing on the source. Telerik's manager
                // also reports an ongoing drag and a cancelled drag through the info events.
                if (options.Status == DragStatus.DropPossible)
                {
                    Raise(options.Destination, DropInfoEvent, DragStatus.DropComplete);
                    Raise(options.Source, DragInfoEvent, DragStatus.DragComplete);
                }
            }
            options = null;
        }

        private static bool Query(UIElement element, RoutedEvent routedEvent, DragStatus status)
        {
            options.Status = status;
            DragDropQueryEventArgs args = new DragDropQueryEventArgs { RoutedEvent = routedEvent, Options = options };
            element.RaiseEvent(args);
            return args.QueryResult == true;
        }

        private static void Raise(UIElement element, RoutedEvent routedEvent, DragStatus status)
        {
            options.Status = status;
            element.RaiseEvent(new DragDropEventArgs { RoutedEvent = routedEvent, Options = options });
        }
    }
}
