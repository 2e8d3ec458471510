/*
 * Shows a shared list of log events in a read-only grid, one row per event, and lets the selected
 * rows drive selection and zooming in the Tekla model. Rows come from the event list either one at
 * a time through AddLogFormText or all at once through RefreshLogFormText. Both paths pass each
 * event through HandleLogEvent, which filters by allowedTypes, and then ShowLogEvent, which adds
 * and colors the row on the UI thread. Columns start hidden and are turned on by
 * SetColumnsVisibility. A selection change hands the selected rows to ExportTools, which reads the
 * GUID column, selects those objects in the model and zooms to the parts they cut.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Geometry3d;
using System.Drawing;
using static pelnovel.Log;
using Color = System.Drawing.Color;
using Point = Tekla.Structures.Geometry3d.Point;
using Boolean = Tekla.Structures.Model.Boolean;

namespace pelnovel
{
    public class LogForm : Form
    {
        /// <summary>
        /// Last frame drawn around a selected row; it is kept between paints so LogForm_SizeChanged
        /// can invalidate the same area after a resize.
        /// </summary>
        Rectangle selectedRowFrame;
        private Model model;
        private CSLocalization logLocalization;
        /// <summary>
        /// List held by the caller and only read here; the grid mirrors it, filtered by
        /// allowedTypes.
        /// </summary>
        private List<LogEvent> logEvents;
        private EventType allowedTypes;                     // event types that can pe recorded to log

        /// <summary>
        /// Write-only; changing the filter leaves rows already shown as they are until
        /// RefreshLogFormText rebuilds the grid.
        /// </summary>
        public EventType SetAllowedTypes
        {
            set
            {
                allowedTypes = value;        
            }
        }

        public LogForm(Model model, CSLocalization logLocalization, List<LogEvent> logEvents, EventType allowedTypes)
        {
            InitializeComponent();
            this.model = model;
            this.logLocalization = logLocalization; 
            this.logEvents = logEvents;
            this.allowedTypes = allowedTypes;
            selectedRowFrame = new Rectangle();
        }

        /// <summary>
        /// Shows only the last event in the list, so the caller is expected to call this once after
        /// each append; an empty list does nothing.
        /// </summary>
        public void AddLogFormText()
        {
            if (logEvents.Count > 0)
            {
                this.SuspendLayout();
                LogEvent logEvent = logEvents[logEvents.Count - 1];
                HandleLogEvent(logEvent);
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Clears the grid and re-adds every event through the filter; when called from a worker
        /// thread the whole rebuild runs on the UI thread through Invoke, and both branches do the
        /// same work.
        /// </summary>
        public void RefreshLogFormText()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => {
                    this.SuspendLayout();
                    dataGridView.Rows.Clear();

                    for (int i = 0; i < logEvents.Count; i++)
                    {
                        LogEvent logEvent = logEvents[i];
                        HandleLogEvent(logEvent);
                    }
                    this.ResumeLayout();
                }));
            }
            else
            {
                this.SuspendLayout();
                dataGridView.Rows.Clear();

                for (int i = 0; i < logEvents.Count; i++)
                {
                    LogEvent logEvent = logEvents[i];
                    HandleLogEvent(logEvent);
                }
                this.ResumeLayout();
            }
        }

        public void ClearLogText()
        {
            dataGridView.Rows.Clear();
        }

        /// <summary>
        /// Only turns columns on; columns not listed keep their current visibility, which is hidden
        /// after InitializeComponent. The indexes follow the column order set in
        /// InitializeComponent, so reordering the columns there means changing these cases.
        /// </summary>
        public void SetColumnsVisibility(List<EventProperties> allowedProperties)
        {
            foreach(EventProperties property in allowedProperties)
            {
                switch (property)
                {
                    case EventProperties.EVENT_TYPE:
                        dataGridView.Columns[0].Visible = true;    
                        break;
                    case EventProperties.PROCESS_GUID:
                        dataGridView.Columns[1].Visible = true;
                        break;
                    case EventProperties.EVENT:
                        dataGridView.Columns[2].Visible = true;
                        break;
                    case EventProperties.PARENT_GUID:
                        dataGridView.Columns[3].Visible = true;
                        break;
                    case EventProperties.PARENT_NAME:
                        dataGridView.Columns[4].Visible = true;
                        break;
                    case EventProperties.PARENT_PROFILE:
                        dataGridView.Columns[5].Visible = true;
                        break;
                    case EventProperties.SUMMARY:
                        dataGridView.Columns[6].Visible = true;
                        break;
                }
            }
        }

        private void HandleLogEvent(LogEvent logEvent)
        {
            // The default EventType value acts as "show everything"; otherwise only events whose
            // type equals allowedTypes exactly are shown.
            if (allowedTypes == default(EventType) || allowedTypes == logEvent.Type)
            {
                ShowLogEvent(logEvent);
            }
        }

        private void ShowLogEvent(LogEvent logEvent)
        {
            // Array order must match the column order, since index 1 is the GUID that ExportTools
            // reads to find model objects.
            string[] row = { logEvent.TypeString, logEvent.GUID, logEvent.Message, 
                             logEvent.ParentGUID, logEvent.ParentName, logEvent.ParentProfile, logEvent.Summary };

            if (dataGridView.InvokeRequired)
            {
                // Re-enters this method on the UI thread, so the else branch always runs on the
                // thread that owns the grid.
                dataGridView.Invoke(new AddRowDelegate(ShowLogEvent), new object[] { logEvent });
            }
            else
            {
                // The handler is detached while adding so that a selection change caused by the
                // new row does not select and zoom objects in the model.
                dataGridView.SelectionChanged -= dataGridView_SelectionChanged;
                dataGridView.Rows.Add(row);
                ColorRow(logEvent);
                dataGridView.SelectionChanged += dataGridView_SelectionChanged;
            }
        }

        private void ColorRow(LogEvent logEvent)
        {
            // Always styles the last row, so this must run right after Rows.Add.
            DataGridViewRow row = dataGridView.Rows[dataGridView.Rows.Count - 1];
            DataGridViewCellStyle cellStyle = row.DefaultCellStyle;

            // All columns but the last take the event's color, and types other than INFO, ERROR
            // and WARNING keep the default color. SelectionForeColor is copied so the text keeps
            // its color when the row is selected.
            for (int i = 0; i < dataGridView.ColumnCount - 1; i++)
            {
                switch (logEvent.Type)
                {
                    case EventType.INFO:
                        row.Cells[i].Style.ForeColor = Color.Green;
                        break;
                    case EventType.ERROR:
                        row.Cells[i].Style.ForeColor = Color.Red;
                        break;
                    case EventType.WARNING:
                        row.Cells[i].Style.ForeColor = Color.Orange;
                        break;
                }
                row.Cells[i].Style.SelectionForeColor = row.Cells[i].Style.ForeColor;
            }
            // color last cell 
            row.Cells[dataGridView.ColumnCount - 1].Style.ForeColor = Color.Blue;
            row.Cells[dataGridView.ColumnCount - 1].Style.SelectionForeColor = Color.Blue;
            // The row style outranks the alternating style's light blue, so a selected row keeps a
            // white background and the selection shows only as the black frame drawn in
            // RowPostPaint.
            cellStyle.SelectionBackColor = Color.White;
        }
        private void dataGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (dataGridView.Rows[e.RowIndex].Selected)
            {
                // Create pen.
                Pen blackPen = new Pen(Color.Black);
                blackPen.Width = 2;
                int pen_width = 2;
                int padding = 0;
                // A 2-pixel pen is centered on the rectangle edge, so moving the top down by 1 and
                // shrinking the height by 2 keeps the stroke inside the row; for RowBounds Top 40
                // and Height 22 the frame gets Y 41 and Height 20.
                int row_top = e.RowBounds.Top + pen_width / 2;
                int total_width = GetTotalWidthFromColumns(e.RowIndex);
                int row_height = e.RowBounds.Height - pen_width;

                selectedRowFrame.X = padding;
                selectedRowFrame.Y = row_top;
                selectedRowFrame.Width = total_width;
                selectedRowFrame.Height = row_height;

                e.Graphics.DrawRectangle(blackPen, selectedRowFrame);
                blackPen.Dispose();
            }
        }

        /// <summary>
        /// Sums the widths of every cell in the row to size the frame horizontally, starting from x
        /// 0.
        /// </summary>
        private int GetTotalWidthFromColumns(int curRow)
        {
            int total_width = 0;
            foreach (DataGridViewCell cell in dataGridView.Rows[curRow].Cells)
            {
                total_width += cell.Size.Width;
            }
            return total_width;
        }

        private void dataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // RowsAdded only fires with at least one row, so the index is never negative;
            // scrolling to the last row keeps the newest event in view.
            dataGridView.SuspendLayout();
            dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.Rows.Count - 1;
            dataGridView.ResumeLayout();
        }
        
        private void LogForm_SizeChanged(object sender, EventArgs e)
        {
            // Repaints only the area of the last frame so the old outline is redrawn after a
            // resize.
            dataGridView.Invalidate(selectedRowFrame);
        }

        /// <summary>
        /// Fires on user selection; row additions are kept out because ShowLogEvent detaches this
        /// handler while adding.
        /// </summary>
        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            ExportTools.HighlightAndZoomToObjects(dataGridView.SelectedRows);
        }

        // --------------------------------------------------------------------------------
        // THIS PART HANDLES GUID OF SELECTED ROWS. OBJECTS ARE THEN HIGHLIGHTED AND ZOOMED
        // --------------------------------------------------------------------------------
        public static class ExportTools
        {
            public static void HighlightAndZoomToObjects(DataGridViewSelectedRowCollection selectedRows)
            {
                // Tracks GUIDs already taken so that several rows with the same GUID yield one
                // model object; rows with a blank GUID are skipped.
                List<string> queuedGuids = new List<string>();

                Model myModel = new Model();
                ModelObjectSelector objectSelector = new ModelObjectSelector();

                System.Collections.ArrayList arrayListToSelect = new System.Collections.ArrayList();

                foreach (DataGridViewRow selectedRow in selectedRows)
                {
                    string currGuid = Convert.ToString(selectedRow.Cells[1].Value);      // GET GUID FROM ROW

                    if (string.IsNullOrWhiteSpace(currGuid))
                    {
                        continue;
                    }

                    if (queuedGuids.Contains(currGuid))                                  // IF ADDED, SKIP IT
                    {
                        continue;
                    }

                    queuedGuids.Add(currGuid);                                           // ADD SELECTED GUIDS WITHOUT DUPLICATES TO COLLECTION
                    arrayListToSelect.Add(myModel.SelectModelObject(new Tekla.Structures.Identifier(currGuid)));      // ADD GUID TO EMPTY CONTAINER FOR LATER PROCESS
                }

                if (arrayListToSelect.Count > 0)
                {
                    // Selects the objects in the model UI first and then zooms; nothing happens
                    // when no row had a usable GUID.
                    objectSelector.Select(arrayListToSelect);
                    ZoomToCutParts(arrayListToSelect);
                }
            }

            /// <summary>
            /// Only Boolean objects count, and only through their Father when it is a Part; any
            /// other object is selected but not used for zooming, and a part cut by several
            /// selected objects is added once.
            /// </summary>
            private static void ZoomToCutParts(System.Collections.ArrayList arrayList)
            {
                List<Part> partsList = new List<Part>();

                foreach (ModelObject modelObject in arrayList)
                {
                    Boolean boolean = modelObject as Boolean;
                    if (boolean == null)
                    {
                        continue;
                    }
                    
                    Part currPart = boolean.Father as Part;      
                                                                                 
                    if (currPart == null)
                    {
                        continue;
                    }

                    if (partsList.Contains(currPart))
                    {
                        continue;
                    }
                    partsList.Add(currPart);
                }
                // An empty parts list would leave min values at double.MaxValue and max values at
                // double.MinValue, an inverted box, so the view is then left as it is.
                if (partsList.Count > 0)
                    ViewHandler.ZoomToBoundingBox(GetBoundingBox(partsList));
            }

            private static AABB GetBoundingBox(List<Part> partsList)
            {
                AABB box = new AABB();

                double minX = double.MaxValue, minY = double.MaxValue, minZ = double.MaxValue;
                double maxX = double.MinValue, maxY = double.MinValue, maxZ = double.MinValue;

                foreach (Part currPart in partsList)
                {
                    // The box is the union of all part solids: the per-axis minimum of the minimum
                    // points and maximum of the maximum points. For parts spanning
                    // (0,0,0)-(100,50,20) and (-10,5,0)-(80,60,30) the result is
                    // (-10,0,0)-(100,60,30).
                    Solid solid = currPart.GetSolid();
                    Point maxPoint = solid.MaximumPoint;
                    Point minPoint = solid.MinimumPoint;
                   
                    // min
                    if (Compare.LT(minPoint.X, minX))
                        minX = minPoint.X;
                    if (Compare.LT(minPoint.Y, minY))
                        minY = minPoint.Y;
                    if (Compare.LT(minPoint.Z, minZ))
                        minZ = minPoint.Z;

                    // max
                    if (Compare.GT(maxPoint.X, maxX))
                        maxX = maxPoint.X;
                    if (Compare.GT(maxPoint.Y, maxY))
                        maxY = maxPoint.Y;
                    if (Compare.GT(maxPoint.Z, maxZ))
                        maxZ = maxPoint.Z;
                }
                box.MinPoint = new Point(minX, minY, minZ);
                box.MaxPoint = new Point(maxX, maxY, maxZ);

                return box;
            }
        }

        /// <summary>
        /// Matches ShowLogEvent's signature so Control.Invoke can call it with the event as its
        /// single argument.
        /// </summary>
        private delegate void AddRowDelegate(LogEvent line);

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true when called through Dispose and false from a finalizer; managed
            // components are released only in the first case.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternativeCellStyle = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogForm));
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.eventTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.guidColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.eventColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.parentGuidColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.parentNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.parentProfileColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.summaryColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            alternativeCellStyle.SelectionBackColor = Color.LightBlue;
            alternativeCellStyle.SelectionForeColor = Color.Black;
            this.dataGridView.AlternatingRowsDefaultCellStyle = alternativeCellStyle;
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.ColumnHeadersVisible = false;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.eventTypeColumn,
            this.guidColumn,
            this.eventColumn,
            this.parentGuidColumn,
            this.parentNameColumn,
            this.parentProfileColumn,
            this.summaryColumn});
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.Location = new System.Drawing.Point(0, 0);
            this.dataGridView.Name = StringResolver.GetString(129601);
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new System.Drawing.Size(575, 466);
            this.dataGridView.TabIndex = 0;
            this.dataGridView.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dataGridView_RowPostPaint);
            this.dataGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridView_RowsAdded);
            this.dataGridView.SelectionChanged += new System.EventHandler(dataGridView_SelectionChanged);
            //
            // eventTypeColumn
            // 
            this.eventTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.eventTypeColumn.HeaderText = StringResolver.GetString(129609);
            this.eventTypeColumn.MinimumWidth = 30;
            this.eventTypeColumn.Name = StringResolver.GetString(129609);
            this.eventTypeColumn.ReadOnly = true;
            this.eventTypeColumn.Visible = false;
            // 
            // guidColumn
            // 
            this.guidColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.guidColumn.HeaderText = StringResolver.GetString(129586);
            this.guidColumn.MinimumWidth = 215;
            this.guidColumn.Name = StringResolver.GetString(129586);
            this.guidColumn.ReadOnly = true;
            this.guidColumn.Visible = false;
            // 
            // eventColumn
            // 
            this.eventColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.eventColumn.HeaderText = StringResolver.GetString(129591);
            this.eventColumn.MinimumWidth = 100;
            this.eventColumn.Name = StringResolver.GetString(129591);
            this.eventColumn.ReadOnly = true;
            this.eventColumn.Visible = false;
            // 
            // parentGuidColumn
            // 
            this.parentGuidColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.parentGuidColumn.HeaderText = StringResolver.GetString(129599);
            this.parentGuidColumn.MinimumWidth = 215;
            this.parentGuidColumn.Name = StringResolver.GetString(129599);
            this.parentGuidColumn.ReadOnly = true;
            this.parentGuidColumn.Visible = false;
            // 
            // parentNameColumn
            // 
            this.parentNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.parentNameColumn.HeaderText = StringResolver.GetString(129578);
            this.parentNameColumn.MinimumWidth = 20;
            this.parentNameColumn.Name = StringResolver.GetString(129578);
            this.parentNameColumn.ReadOnly = true;
            this.parentNameColumn.Visible = false;
            // 
            // parentProfileColumn
            // 
            this.parentProfileColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.parentProfileColumn.HeaderText = StringResolver.GetString(129553);
            this.parentProfileColumn.MinimumWidth = 35;
            this.parentProfileColumn.Name = StringResolver.GetString(129553);
            this.parentProfileColumn.ReadOnly = true;
            this.parentProfileColumn.Visible = false;
            // 
            // summaryColumn
            // 
            this.summaryColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.summaryColumn.HeaderText = StringResolver.GetString(129539);
            this.summaryColumn.MinimumWidth = 10;
            this.summaryColumn.Name = StringResolver.GetString(129539);
            this.summaryColumn.ReadOnly = true;
            this.summaryColumn.Visible = false;
            // 
            // LogForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(575, 466);
            this.ControlBox = false;
            this.Controls.Add(this.dataGridView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringResolver.GetString(129547))));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(9999, 505);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(591, 505);
            this.Name = StringResolver.GetString(130038);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = StringResolver.GetString(130046);
            this.SizeChanged += new System.EventHandler(LogForm_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private DataGridView dataGridView;
        /// <summary>
        /// Field order matches the index order in Columns.AddRange: event type 0, GUID 1, event 2,
        /// parent GUID 3, parent name 4, parent profile 5, summary 6.
        /// </summary>
        private DataGridViewTextBoxColumn eventTypeColumn;
        private DataGridViewTextBoxColumn guidColumn;
        private DataGridViewTextBoxColumn eventColumn;
        private DataGridViewTextBoxColumn parentGuidColumn;
        private DataGridViewTextBoxColumn parentNameColumn;
        private DataGridViewTextBoxColumn parentProfileColumn;
        private DataGridViewTextBoxColumn summaryColumn;
    }
}
