/*
 * Lets the user reorder people in a Telerik RadGridView by dragging one row onto another row. The
 * drag query takes the selected person as payload and builds the cues, and the drop query accepts
 * only drops over a row. The drop handler inserts the person at the target row, and the drag
 * handler then removes the original. draggedIndex carries the original's shifted position from the
 * drop step to the removal.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.GridView;

namespace WPFRowDragDrop
{
    public partial class Window1 : Window
    {
        /// <summary>
        /// Position of the dragged original after the drop has inserted its copy; set in OnDropInfo
        /// and read in OnDragInfo.
        /// </summary>
        private int draggedIndex;

        public Window1()
        {
            this.InitializeComponent();

            RadDragAndDropManager.AddDragQueryHandler(this.ExampleGrid, this.OnDragQuery);
            RadDragAndDropManager.AddDragInfoHandler(this.ExampleGrid, this.OnDragInfo);
            RadDragAndDropManager.AddDropQueryHandler(this.ExampleGrid, this.OnDropQuery);
            RadDragAndDropManager.AddDropInfoHandler(this.ExampleGrid, this.OnDropInfo);

            // The drag handler casts this source to ObservableCollection<Person>, so it must stay
            // one.
            this.ExampleGrid.ItemsSource = GetData();
        }

        private void OnDropInfo(object sender, DragDropEventArgs e)
        {
            RadGridView grid = e.Options.Destination as RadGridView;
            IList<Person> items = grid.ItemsSource as IList<Person>;
            Person payloadPerson = e.Options.Payload as Person;

            ContentControl cue = e.Options.DragCue as ContentControl;

            if (e.Options.Status == DragStatus.DropPossible)
            {
                cue.Foreground = new SolidColorBrush(Colors.Green);
            }
            else
            {
                cue.Foreground = new SolidColorBrush(Colors.Red);
            }

            if (e.Options.Status == DragStatus.DropComplete)
            {
                GridViewRow row = this.GetRowFromHitTest(ExampleGrid, e.Options.CurrentDragPoint);

                if (row != null)
                {
                    int index = items.IndexOf((Person)row.DataContext);
                    int oldIndex = items.IndexOf(payloadPerson);
                    // Inserting at or before the original shifts it one place down. For example,
                    // with A,B,C,D, dragging D (3) onto B (1) gives A,D,B,C,D after the insert, so
                    // the original is at 4; dragging A (0) onto C (2) leaves the original at 0.
                    this.draggedIndex = index <= oldIndex ? oldIndex + 1 : oldIndex;
                    items.Insert(index, payloadPerson);
                }
            }           
        }

        private void OnDropQuery(object sender, DragDropQueryEventArgs e)
        {
            RadGridView grid = e.Options.Destination as RadGridView;
            Person payloadPerson = e.Options.Payload as Person;

            GridViewRow row = null;
            if (grid != null)
            {
                 row = this.GetRowFromHitTest(grid, e.Options.CurrentDragPoint);
            }

            // Rejects drops over headers or empty grid space, where the hit test finds no row.
            if (payloadPerson == null || grid == null || row == null)
            {
                e.QueryResult = false;
            }
            else
            {
                e.QueryResult = true;
            }
        }

        private void OnDragInfo(object sender, DragDropEventArgs e)
        {
            RadGridView grid = e.Options.Source as RadGridView;

            ObservableCollection<Person> items = grid.ItemsSource as ObservableCollection<Person>;
            Person selectedItem = e.Options.Payload as Person;

            if (e.Options.Status == DragStatus.DragComplete)
            {
                if (selectedItem != null)
                {
                    if (items.Contains(selectedItem))
                    {
                        // Removes by the index saved at drop time rather than by reference, since
                        // the list now holds the person twice.
                        items.RemoveAt(this.draggedIndex);
                    }
                }
            }
        }

        protected virtual void OnDragQuery(object sender, DragDropQueryEventArgs e)
        {
            // A drag may start only when the mouse press landed on a row.
            e.QueryResult = (this.GetRowFromHitTest(ExampleGrid, e.Options.MouseClickPoint) != null);

            if (e.Options.Status == DragStatus.DragQuery && e.QueryResult == true)
            {
                // The payload is the grid's selected item, and the cue shows it through the
                // PersonDragTemplate resource.
                e.Options.Payload = this.ExampleGrid.SelectedItem;
         
                var cue = new ContentControl();
                cue.ContentTemplate = this.Resources["PersonDragTemplate"] as DataTemplate;
                cue.Content = this.ExampleGrid.SelectedItem;
                e.Options.DragCue = cue;

                e.Options.ArrowCue = RadDragAndDropManager.GenerateArrowCue();
       }
        }

        private GridViewRow GetRowFromHitTest(UIElement subTree, Point intersectionPoint)
        {
            // HitTest returns the topmost visual at the point, relative to subTree, and the row is
            // found by walking up from that visual.
            HitTestResult hitTestResults = VisualTreeHelper.HitTest(subTree, intersectionPoint);
            if (hitTestResults != null && hitTestResults.VisualHit != null)
            {
                return hitTestResults.VisualHit.ParentOfType<GridViewRow>();
            }
            return null;
        }

        public ObservableCollection<Person> GetData()
        {
            // Builds Person 1 to Person 100, with ages 1 to 100.
            var data = Enumerable.Range(1, 100).Select(index => new Person() { Age = index, Name = "Person " + index }).ToList();
            return new ObservableCollection<Person>(data);
        }
    }

    public class Person
    {
        public string Name { get; set; }

        public int Age { get; set; }
    }
}
