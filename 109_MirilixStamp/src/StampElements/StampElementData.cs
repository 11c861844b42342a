/*
 * Gives stamp elements a common base in which property changes become undo records. Position,
 * size, look, line width and rotation are dependency properties whose change callback leads to an
 * instance handler. That handler copies the element into a before snapshot and an after snapshot
 * and passes them to the transaction manager. A mouse press on an adorner sets a shared flag, so
 * the next change opens one grouped edit holding the before snapshot. Later changes are dropped
 * until mouse-up closes the edit. A static ignore flag turns recording off while snapshots are
 * written.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Markup.Primitives;
using System.Windows.Documents;


namespace Mirilix.Stamp.StampElements
{
    /// <summary>
    /// Base class for Stamp Elements such as StampRectangle, StampText, StampPath classes
    /// </summary>
    abstract public class StampElementData : System.Windows.Controls.Control
    {
        /// <summary>
        /// Shared by every element. It is set when a press lands on an adorner and cleared on a
        /// double-click, on a mouse-up with no open edit, and when a grouped edit ends.
        /// </summary>
        public static bool isTransactionExpected = false;
        /// <summary>
        /// Set once the expected edit is opened with a manager. While this and the expected flag
        /// are both true, the static change callback drops every change, so a drag of many steps
        /// yields one edit.
        /// </summary>
        protected static bool isTransactionStarted = false;

        /// <summary>
        /// May be null. The element is still snapshotted on each change, but nothing is recorded
        /// and startTransaction returns at once.
        /// </summary>
        protected TransactionManager m_oTransactionManager;
          

        /// <summary>
        /// Changes to line width go through OnPropertyChanged and so are recorded for undo, as are
        /// changes to rotation.
        /// </summary>
        public static readonly DependencyProperty LineWidthProperty =
            DependencyProperty.Register("LineWidth", typeof(double), typeof(StampElementData), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnPropertyChanged)));

        public static readonly DependencyProperty RotationProperty =
            DependencyProperty.Register("Rotation", typeof(double), typeof(StampElementData), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnPropertyChanged)));

        /// <summary>
        /// Index has no change callback, so setting it never creates an undo record.
        /// </summary>
        public static readonly DependencyProperty IndexProperty =
            DependencyProperty.Register("Index", typeof(int), typeof(StampElementData), new FrameworkPropertyMetadata(0));

        /// <summary>
        /// The static constructor overrides Canvas.Left's default to 0 for this type, so X reads 0
        /// rather than NaN until a left position is set.
        /// </summary>
        public double X
        {
            get { return Canvas.GetLeft(this); }
        }
        public double Y
        {
            get { return Canvas.GetTop(this); }
        }

        /// <summary>
        /// Each subclass returns a new element of its own type. CopyProperties then fills it to
        /// make an undo snapshot, so returning this would turn the snapshot into the live element.
        /// </summary>
        public abstract StampElementData CreateNewInstance();

        /// <summary>
        /// Routes the inherited Opacity, Width, Height, Background, BorderBrush, Canvas.Left and
        /// Canvas.Top into the same recording callback. It also gives them this type's defaults:
        /// opacity 1, size 0, transparent fill, black border and position 0,0.
        /// </summary>
        static StampElementData()
        {
            StampElementData.OpacityProperty.OverrideMetadata(typeof(StampElementData),
            new FrameworkPropertyMetadata((double)1.0, new PropertyChangedCallback(OnPropertyChanged)));

            StampElementData.WidthProperty.OverrideMetadata(typeof(StampElementData),
                new FrameworkPropertyMetadata((double)0, new PropertyChangedCallback(OnPropertyChanged)));

            StampElementData.HeightProperty.OverrideMetadata(typeof(StampElementData),
                new FrameworkPropertyMetadata((double)0, new PropertyChangedCallback(OnPropertyChanged)));

            StampElementData.BackgroundProperty.OverrideMetadata(typeof(StampElementData),
                new FrameworkPropertyMetadata(Brushes.Transparent, new PropertyChangedCallback(OnPropertyChanged)));

            StampElementData.BorderBrushProperty.OverrideMetadata(typeof(StampElementData),
                new FrameworkPropertyMetadata(Brushes.Black, new PropertyChangedCallback(OnPropertyChanged)));

            Canvas.LeftProperty.OverrideMetadata(typeof(StampElementData),
                new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnPropertyChanged)));

            Canvas.TopProperty.OverrideMetadata(typeof(StampElementData),
                new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnPropertyChanged)));
        }

        public StampElementData()
        {
            this.MouseLeftButtonDown += new MouseButtonEventHandler(StampElementData_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(StampElementData_MouseLeftButtonUp);
        }

        private void StampElementData_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A press whose original source is an adorner marks the next property change as the
            // start of one grouped edit. The event is left unhandled.
            if (e.OriginalSource is Adorner)
            {
                isTransactionExpected = true;
                return;
            }

            // A double-click cancels any expected grouped edit and lets the event keep routing.
            if (e.ClickCount == 2)
            {
                isTransactionExpected = false;
                e.Handled = false;

                ListBox oListBox = (sender as FrameworkElement).Parent as ListBox;
            }
        }

        private void StampElementData_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // On release an open grouped edit is closed. If none was opened, for example because
            // nothing changed during the press, only the expectation is cleared, so the next
            // change is recorded on its own.
            if (isTransactionStarted)
            {
                endTransaction();
            }
            else
            {
                isTransactionExpected = false;
            }
        }

        /// <summary>
        /// With no manager this returns before setting the started flag. The expected flag then
        /// stays set, so each later change comes back here and nothing is recorded.
        /// </summary>
        protected void startTransaction(StampElementData oldData)
        {
            if (m_oTransactionManager == null)
            {
                return;
            }
            isTransactionStarted = true;
            m_oTransactionManager.StartEditTransaction(this, oldData);
        }

        /// <summary>
        /// Clears both shared flags, so recording goes back to one change per transaction.
        /// </summary>
        private void endTransaction()
        {
            m_oTransactionManager.EndEditTransaction(this);
            isTransactionStarted = isTransactionExpected = false;
        }

        private void cancelTransaction()
        {
            m_oTransactionManager.CancelEditTransaction();
            isTransactionStarted = isTransactionExpected = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the mouse handlers are wired here too.
        /// </summary>
        public StampElementData(TransactionManager tm) : this()
        {
            m_oTransactionManager = tm;
        }

        public TransactionManager TransactionManager
        {
            set
            {
                m_oTransactionManager = value;
            }
        }

        public double LineWidth
        {
            get { return (double)GetValue(LineWidthProperty); }
            set { SetValue(LineWidthProperty, value); }
        }

        public double Rotation
        {
            get { return (double)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }



        //Handle any Class specific code OR virtual change notifications
        // and property changed mesages
        protected DependencyProperty m_oLastPropertyChanged;
        /// <summary>
        /// Static, so setting it turns recording off for every element at once. It is set while
        /// snapshot elements are written, because those writes fire the same callback.
        /// </summary>
        protected static bool m_bShouldIgnoreChange = false;

        //Track the current state of the object
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Changes are dropped while recording is off or while a grouped edit is open. The
            // manager is given the element again when that edit ends.
            if (!m_bShouldIgnoreChange)
            {
                if ((isTransactionExpected) && isTransactionStarted)
                {
                    return;
                }

                StampElementData sed = d as StampElementData;
                if (sed != null)
                {
                    UIElement elem = d as UIElement;
                    sed.OnPropertyChanged(e.OldValue, e.NewValue, e.Property);
                }
            }
        }

        public static bool ShouldIgnoreChange
        {
            get
            {
                return m_bShouldIgnoreChange;
            }
            set
            {
                m_bShouldIgnoreChange = value;
            }
        }

        /// <summary>
        /// Runs after the value has changed. The old snapshot is a copy of the current state with
        /// only the changed property put back. Example: Width going from 100 to 150 gives oldData
        /// Width 100 and newData Width 150, with every other copied property equal to the
        /// element's.
        /// </summary>
        protected virtual void OnPropertyChanged(object oldVal, object newVal, DependencyProperty prop)
        {
            if (m_bShouldIgnoreChange)
            {
                return;
            }

            m_oLastPropertyChanged = prop;

            // Turned on before the snapshots are built, because writing into them fires the static
            // callback again, and turned off at the end of the method.
            m_bShouldIgnoreChange = true;
            //Copy the old data and update the Undo stack
            StampElementData oldData = CreateNewInstance();
            CopyProperties(this, oldData);
            
            //Work-around for bug regarding deep cloning of PathSegmentCollections. The Clone() method on 
            //PathSegmentCollections, when called directly, creates a new PathSegmentCollection with correct
            //values. But, when called by the StampPath associated with the PathSegmentCollection, it sometimes
            //reverts the values of the previously clonded PathSegmentCollection. (As opposed to whenever a new
            //PathSegmentCollection is created).
            if (oldVal is PathSegmentCollection)
            {
                // Rebuilds the old segment list with new segment objects. Only line and Bezier
                // segments are copied, so other segment kinds do not appear in the snapshot.
                PathSegmentCollection retVal = oldVal as PathSegmentCollection;
                PathSegmentCollection psc = new PathSegmentCollection();

                foreach (PathSegment ps in retVal)
                {
                    if (ps is LineSegment)
                    {
                        LineSegment seg = ps as LineSegment;
                        psc.Add(new LineSegment(new Point(seg.Point.X, seg.Point.Y), seg.IsStroked));
                    }
                    else if (ps is BezierSegment)
                    {
                        BezierSegment seg = ps as BezierSegment;
                        psc.Add(new BezierSegment(new Point(seg.Point1.X, seg.Point1.Y),
                                                  new Point(seg.Point2.X, seg.Point2.Y),
                                                  new Point(seg.Point3.X, seg.Point3.Y), seg.IsStroked));
                    }
                }
                oldData.SetValue(prop, psc);
            }
            else
            {
                oldData.SetValue(prop, oldVal);
            }
            // Suffixes the Uid so the before and after snapshots can be told apart from the live
            // element.
            oldData.Uid = oldData.Uid + " oldData";
            // When a grouped edit is expected but not yet open, the old snapshot opens it and no
            // single-change record is pushed.
            if ((isTransactionExpected) && (!isTransactionStarted))
            {
                startTransaction(oldData);
            }
            else
            { 
                //Copy the new data and push the transaction on the Undo stack
                StampElementData newData = CreateNewInstance();
                CopyProperties(this, newData);
                newData.Uid = newData.Uid + " newData";
                // Freezable values such as brushes and segment lists are cloned, so the after
                // snapshot does not share the live object. Other values stay as CopyProperties
                // left them.
                if (newVal is Freezable)
                {
                    newData.SetValue(prop, (newVal as Freezable).Clone());
                }
                ElementTransaction trans = new ElementTransaction(TransactionTypes.Edit, this, oldData, newData, 0, "");
                // Without a manager the built record is simply dropped.
                if (m_oTransactionManager != null)
                {
                    m_oTransactionManager.AddTransaction(trans);
                }
            }
            m_bShouldIgnoreChange = false;

        }

        /// <summary>
        /// Copies, by reference, each dependency property that the markup writer reports on the
        /// source into the target. Between two StampPaths it then gives the target new segment
        /// objects, so moving points on one path does not change the other. The ignore flag is
        /// saved and restored, so this can be called while the flag is already set.
        /// </summary>
        public static void CopyProperties<T>(T pFromElement, T pToElement) where T : System.Windows.DependencyObject
        {
            //Prevent cloning when copying the properties
            bool wasShouldIgnoreChange = ShouldIgnoreChange;
            ShouldIgnoreChange = true;

            List<DependencyProperty> properties = GetDependencyProperties(pFromElement);

            foreach(DependencyProperty dp in properties)
            {
                object copY = pFromElement.GetValue(dp);
                pToElement.SetValue(dp, copY);
            }

            StampPath pFromPath = pFromElement as StampPath;
            StampPath pToPath = pToElement as StampPath;

            // Segment copying happens only when both the source and the target are StampPaths.
            if (pFromPath != null && pToPath != null)
            {
                // Make a copy of the segments before they're added to this new StampPath.
                pToPath.Segments = new PathSegmentCollection();

                foreach (PathSegment ps in pFromPath.Segments)
                {
					if (ps is LineSegment)
					{
						LineSegment seg = ps as LineSegment;
                        pToPath.Segments.Add(new LineSegment(seg.Point, seg.IsStroked));
					}
					else if (ps is BezierSegment)
                    {
						BezierSegment seg = ps as BezierSegment;
                        pToPath.Segments.Add(new BezierSegment(seg.Point1, seg.Point2, seg.Point3, seg.IsStroked));
                    }
                }
            }

            ShouldIgnoreChange = wasShouldIgnoreChange;
        }

        //Collects the DependencyProperties that the markup writer reports for the element.
        private static List<DependencyProperty> GetDependencyProperties(object element)
        {
            List<DependencyProperty> list = new List<DependencyProperty>();
            MarkupObject markupObject = MarkupWriter.GetMarkupObjectFor(element);
            // A null markup object yields an empty list, so CopyProperties then copies no
            // properties.
            if (markupObject != null)
            {
                foreach (MarkupProperty itemProperty in markupObject.Properties)
                {
                    if (itemProperty.DependencyProperty != null)
                    {
                        list.Add(itemProperty.DependencyProperty);
                    }
                }
            }
            return list;
        }
    }//end class StampElementData
}//end namespace
