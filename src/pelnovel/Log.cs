using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Tekla.Structures;
using Tekla.Structures.Model;

namespace pelnovel
{
	/// <summary>
	/// This usercontrol enable the use of log form.
	/// To enable this user control drop it in the toolbar panel for example.
	/// In a custom component this user control can be accessed from the toolbar panel.
	/// To open it up inside the toolbar panel, call via a method or event.
	/// Ex. toolbarPanel.csLog.SetBasicParametersAndEvetns(model, toolLocalization);
	/// </summary>
	public partial class Log : UserControl
	{
		#region enums
		/// <summary>
		/// Event types, equivalent to pen coloring in log window
		/// </summary>
		public enum EventType
		{
			/// <summary>
			/// Used when user want to display all events
			/// </summary>
			All = 0,
			/// <summary>
			/// Information event - black pen, also for success events
			/// </summary>
			INFO = 1,
			/// <summary>
			/// Error event - red pen
			/// </summary>
			ERROR = 2,
			/// <summary>
			/// Warning event - orange pen
			/// </summary>
			WARNING = 3,
		}

		/// <summary>
		/// Properties of log event for getting correct index from row list as 
		/// they hold process class method from highest to lowest
		/// ex. process_guid is colum 1, event has method 2, ... and summary has method 6
		/// </summary>
		public enum EventProperties
		{
			/// <summary>
			/// Index for accessing Event type property list
			/// </summary>
			EVENT_TYPE = 0,
			/// <summary>
			/// Index for accessing GUID property list
			/// </summary>
			PROCESS_GUID = 1,
			/// <summary>
			/// Index for accessing event message list
			/// </summary>
			EVENT = 2,
			/// <summary>
			/// Index for accessing parent GUID property list
			/// </summary>
			PARENT_GUID = 3,
			/// <summary>
			/// Index for accessing parent name property list
			/// </summary>
			PARENT_NAME = 4,
			/// <summary>
			/// Index for accessing parent profile property list
			/// </summary>
			PARENT_PROFILE = 5,
			/// <summary>
			/// Index for accessing summary property list
			/// </summary>
			SUMMARY = 6
		}
		#endregion

		#region fields
		private const string CsvExtension = ".csv";
		private const string XlsxExtension = ".xlsx";
		private const string InfoLabelKey = "albl_Info";
		private const string ErrorLabelKey = "albl_Error";
		private const string WarningLabelKey = "albl_Warning";
		private const int SaveLoadEntriesCount = 3;
		private const int ExcelColumnsCount = 7;

		private Model _model;
		private CSLocalization _localization;
		private LogForm _logForm;
		private bool _allowChanges;
		private List<LogEvent> _logEvents;
		private string _logFormCaption;
		private string _fileName;
		private string _filePath;
		private int _logFileMode;
		private List<EventProperties> _columnsVisibility;
		private List<string> _columnsOrder;
		private bool _showEventType;
		private bool _showProcessGuid;
		private bool _showEvent;
		private bool _showParentGuid;
		private bool _showParentName;
		private bool _showParentProfile;
		private bool _showSummary;
		#endregion

		#region log properties
		/// <summary>
		/// Get or set should log file have event type
		/// </summary>
		[Category("pelnovel log columns"), Description("Gets or sets show event type")]
		[DefaultValue(true)]
		public bool ShowEventType
		{
			get
			{
				return _showEventType;
			}
			set
			{
				_showEventType = value;
			}
		}

		/// <summary>
		/// Get or set should log file have process GUID
		/// </summary>
		[Category("pelnovel log columns"), Description("Gets or sets show process guid")]
		[DefaultValue(true)]
		public bool ShowProcessGuid
		{
			get
			{
				return _showProcessGuid;
			}
			set
			{
				_showProcessGuid = value;
			}
		}

		/// <summary>
		/// Get or set should log file have event
		/// </summary>
		[Category("pelnovel log columns"), Description("Gets or sets show event")]
		[DefaultValue(true)]
		public bool ShowEvent
		{
			get
			{
				return _showEvent;
			}
			set
			{
				_showEvent = value;
			}
		}

		/// <summary>
		/// Get or set should log file have parent GUID
		/// </summary>
		[Category("pelnovel log columns"), Description("Gets or sets show parent GUID")]
		[DefaultValue(false)]		
		public bool ShowParentGuid
		{
			get
			{
				return _showParentGuid;
			}
			set
			{
				_showParentGuid = value;
			}
		}

		/// <summary>
		/// Get or set should log file have parent name
		/// </summary>
		[Category("pelnovel log columns"), Description("Gets or sets show parent name")]
		[DefaultValue(false)]
		public bool ShowParentName
		{
			get
			{
				return _showParentName;
			}
			set
			{
				_showParentName = value;
			}
		}

		/// <summary>
		/// Get or set should log file have parent profile
		/// </summary>
		[Category("pelnovel log columns"), Description("Gets or sets show parent profile")]
		[DefaultValue(false)]
		public bool ShowParentProfile
		{
			get
			{
				return _showParentProfile;
			}
			set
			{
				_showParentProfile = value;
			}
		}

		/// <summary>
		/// Get or set should log file have summary
		/// </summary>
		[Category("pelnovel log columns"), Description("Gets or sets show summary")]
		[DefaultValue(true)]
		public bool ShowSummary
		{
			get
			{
				return _showSummary;
			}
			set
			{
				_showSummary = value;
			}
		}

		/// <summary>
		/// Get or set log form caption
		/// </summary>
		[Category("pelnovel"), Description("Gets or sets log form caption")]
		public string LogFormCaption
		{
			get
			{
				return _logFormCaption;
			}
			set
			{
				_logFormCaption = value;
			}
		}

		/// <summary>
		/// Gets or sets log file name
		/// </summary>
		[Category("pelnovel"), Description("Gets or sets log file name")]
		public string FileName
		{
			get
			{
				return _fileName;
			}
			set
			{
				_fileName = value;
			}
		}

		/// <summary>
		/// Gets or sets log file path
		/// </summary>
		[Category("pelnovel"), Description("Gets or sets log file path")]
		public string FilePath
		{
			get
			{
				return _filePath;
			}
			set
			{
				_filePath = value;
			}
		}

		/// <summary>
		/// Gets or sets save load text box for preserving values
		/// </summary>
		[Category("pelnovel"), Description("This must remain empty")]
		public string SaveLoadProperty
		{
			get
			{
				return textBoxSaveLoad.Text;
			}
			set
			{
				textBoxSaveLoad.Text = value;
			}
		}
		#endregion

		#region class constructor and calls
		/// <summary>
		/// Custom class constructor
		/// </summary>
		public Log()
		{
			InitializeComponent();

			_logFileMode = 0;
			_allowChanges = true;
			ShowEventType = true;
			ShowProcessGuid = true;
			ShowEvent = true;
			ShowParentGuid = false;
			ShowParentName = false;
			ShowParentProfile = false;
			ShowSummary = true;

			_localization = new CSLocalization(string.Empty);
		}

		/// <summary>
		/// This method set basic log parameters and events
		/// </summary>
		/// <param name="model">Tekla Model</param>
		/// <param name="toolLocalization">Localization for toolbar</param>
		public void SetBasicParametersAndEvetns(Model model, CSLocalization toolLocalization)
		{
			// ParentForm is used here, so this must be called after the control is placed on a
			// form; calling it twice would attach these handlers twice.
			ParentForm.FormClosing += new FormClosingEventHandler(ParentFormClosing);
			ParentForm.Resize += new EventHandler(ParentResize);

			_model = model;

			// Column lists are built from the Show* flags at this moment; flags changed later have
			// no effect on the form or saved files.
			FillColumnsVisibilityList();
			_logEvents = new List<LogEvent>();
			// _logEvents is handed to the form by reference, so events added later are visible to
			// it without being passed again.
			_logForm = new LogForm(_model, _localization, _logEvents, (EventType)comboBoxEventType.SelectedIndex);

			_logForm.SetColumnsVisibility(_columnsVisibility);
			_logForm.Text = toolLocalization.GetText(LogFormCaption);
			_localization.Localize(this);

			_logForm.Show(TeklaStructures.MainWindow);
			// Applies the stored visibility selection now that the log form exists.
			SetLogVisibility();
		}
		#endregion

		#region Adding messages in to Log
		/// <summary>
		/// Add event in log - List datagridview
		/// </summary>
		/// <param name="type">Event type - essentialy pen colors</param>
		/// <param name="guid">Process GUID</param>
		/// <param name="message">Event message</param>
		/// <param name="summary">Optional summary, usually if display error or else of the catch exception</param>
		/// <param name="parentGUID">Parent item GUID</param>
		/// <param name="parentName">Parent item name</param>
		/// <param name="parentProfile">Parent item profile</param>
		public void AddEvent(EventType type, string guid, string message, string summary, 
			string parentGUID, string parentName, string parentProfile)
		{
			string localizedType;
			switch (type)
			{
				case EventType.ERROR:
					localizedType = _localization.GetText(pelnovel.Properties.Resources.LogErrorMessage);
					break;
				case EventType.WARNING:
					localizedType = _localization.GetText(pelnovel.Properties.Resources.LogWarningMessage);
					break;
				case EventType.INFO:
					localizedType = _localization.GetText(pelnovel.Properties.Resources.LogInfoMessage);
					break;
				default:
					localizedType = _localization.GetText(pelnovel.Properties.Resources.LogInfoMessage);
					break;
			}

			// The session start entry is added lazily, before the first real event, so an empty
			// log never holds a lone start line and each cleared log gets its own start timestamp
			// on the next event.
			if (_logEvents.Count == 0)
			{
				_logEvents.Add(new LogEvent(EventType.INFO, _localization.GetText(pelnovel.Properties.Resources.LogInfoMessage),
					string.Empty, _localization.GetText(pelnovel.Properties.Resources.LogMessageSessionStart) 
					+ @":" + System.DateTime.Now.ToString(), 
					string.Empty, string.Empty, string.Empty, string.Empty));
				// The form is told once per appended entry, so the start entry and the event each
				// raise their own AddLogFormText call.
				_logForm.AddLogFormText();
			}

			// The event keeps both the raw type (used for filtering and Excel colouring) and the
			// localized type text (used as the written cell value).
			_logEvents.Add(new LogEvent(type, localizedType, guid, message, summary, parentGUID, parentName, parentProfile));
			
			_logForm.AddLogFormText();
		}

		/// <summary>
		/// Add event in log - List datagridview
		/// </summary>
		/// <param name="type">Event type - essentialy pen colors</param>
		/// <param name="guid">Process GUID</param>
		/// <param name="message">Event message</param>
		/// <param name="summary">Optional summary, usually if display error or else of the catch exception</param>
		public void AddEvent(EventType type, string guid, string message, string summary)
		{
			AddEvent(type, guid, message, summary, string.Empty, string.Empty, string.Empty);
		}

		/// <summary>
		/// Clears log form text. 
		/// Start now add start session event message when true.
		/// </summary>
		/// <param name="startNow">Add session start event message in log after log has been cleared</param>
		public void ClearLogText(bool startNow = false)
		{
			_logForm.ClearLogText();
			_logEvents.Clear();
			if (startNow)
			{
				_logEvents.Add(new LogEvent(EventType.INFO, _localization.GetText(Properties.Resources.LogInfoMessage),
					string.Empty, _localization.GetText(Properties.Resources.LogMessageSessionStart) + @":" + System.DateTime.Now.ToString(),
					string.Empty, string.Empty, string.Empty, string.Empty));
				_logForm.AddLogFormText();
			}
		}

		/// <summary>
		/// Saves log in .csv if Excel is not installed on machine, if is installed log is saved in .xlsx
		/// </summary>
		public void WriteLogFile()
		{
			// The Excel ProgID being registered is taken as the test for whether Excel is
			// installed; a runtime without ProgIDs (Mono throws NotImplementedException) has no Excel.
			Type excelType = null;
			try { excelType = Type.GetTypeFromProgID("Excel.Application"); } catch (NotImplementedException) { }
			if (excelType == null)
			{
				//Here save as csv file, there is not Excel installed
				SaveToCSV();
			}
			else
			{
				SaveToExcel();
			}
		}
		#endregion
		
		#region Log event methods - Column visibility, Form closing, Form resize, Fill Columns Visibility, 
		
		//Called only when text box content change
		private void SaveLoadChanged(object sender, EventArgs e)
		{
			// _allowChanges is a re-entrancy guard: setting SelectedIndex below fires the combo
			// handlers, which would otherwise rewrite this text box and recurse back here.
			if(_allowChanges)
			{ 
				_allowChanges = false;

				// The hidden text box holds three fields "visibility;eventType;fileMode", each a
				// combo box SelectedIndex, for example "1;0;1" means shown, all types, append.
				string[] parsedText = textBoxSaveLoad.Text.Split(';');

				// A string with other than three fields resets all three combo boxes to index 0.
				ParseTextBoxSaveLoad(parsedText);

				_allowChanges = true;
			}
		}

		//Called when log form visibility selection changes
		private void LogVisibilityChanged(object sender, EventArgs e)
		{
			if (_allowChanges)
			{ 
				_allowChanges = false;

				string[] parsedText = textBoxSaveLoad.Text.Split(';');

				// When the stored string is well formed only field 0 is replaced, so the other two
				// settings survive; otherwise a new string is built with the other fields left
				// empty, e.g. "1;;".
				if (parsedText.Length == SaveLoadEntriesCount)
				{
					parsedText[0] = comboBoxLogVisibility.SelectedIndex.ToString();
					ConstructTextBoxSaveLoad(parsedText);
				}
				else
				{
					textBoxSaveLoad.Text = comboBoxLogVisibility.SelectedIndex.ToString() + ";;";
				}

				_allowChanges = true;
			}
			// Visibility is applied even while changes are suppressed, so restoring saved values
			// also shows or hides the log window.
			SetLogVisibility();
		}

		//Called when displayed event type selection changes
		private void EventTypeFilterChanged(object sender, EventArgs e)
		{
			if (_allowChanges)
			{ 
				_allowChanges = false;

				string[] parsedText = textBoxSaveLoad.Text.Split(';');

				// Field 1 is the event type filter; its index is cast straight to EventType, so
				// the combo item order must stay All, info, error, warning to match the enum
				// values 0 to 3.
				if (parsedText.Length == SaveLoadEntriesCount)
				{
					parsedText[1] = comboBoxEventType.SelectedIndex.ToString();
					ConstructTextBoxSaveLoad(parsedText);
				}
				else
				{
					textBoxSaveLoad.Text = ";" + comboBoxEventType.SelectedIndex.ToString() + ";";
				}

				_allowChanges = true;
			}
			// The filter is pushed to the log form on every selection change, including ones made
			// while parsing the saved string, and the rows shown are rebuilt with it.
			_logForm.SetAllowedTypes = (EventType)comboBoxEventType.SelectedIndex;
			_logForm.RefreshLogFormText();
		}

		//Called when log file write mode selection changes
		private void FileModeChanged(object sender, EventArgs e)
		{
			if (_allowChanges)
			{ 
				_allowChanges = false;

				string[] parsedText = textBoxSaveLoad.Text.Split(';');

				if (parsedText.Length == SaveLoadEntriesCount)
				{
					// Field 2 is the file write mode: 0 overwrites, any other value appends when
					// the file already exists.
					parsedText[2] = comboBoxFileMode.SelectedIndex.ToString();
					ConstructTextBoxSaveLoad(parsedText);
				}
				else
				{
					// With a malformed string the mode is stored alone as ";;mode", keeping three
					// fields so later handlers take the well-formed branch.
					textBoxSaveLoad.Text = ";;" + comboBoxFileMode.SelectedIndex.ToString();
				}

				_allowChanges = true;
			}
			_logFileMode = comboBoxFileMode.SelectedIndex;
		}

		/// <summary>
		/// Joins the fields back with ";" and no trailing separator, e.g. {"1","0","1"} becomes
		/// "1;0;1"; setting Text re-enters SaveLoadChanged, which the caller's guard blocks.
		/// </summary>
		private void ConstructTextBoxSaveLoad(string[] parsedText)
		{
			string text = string.Empty;
			bool first = true;

			for (int index = 0; index < parsedText.Length; index++)
			{
				string splitted = parsedText[index];
				if (first)
				{
					text = text + splitted;
					first = false;
				}
				else
				{
					text = text + ";" + splitted;
				}
			}

			textBoxSaveLoad.Text = text;
		}

		private void ParseTextBoxSaveLoad(string[] parsedText)
		{
			int numberOfEntries = parsedText.Length;

			if (numberOfEntries == SaveLoadEntriesCount)
			{
				// An empty or non-numeric field, as in "1;;" built by the handlers above, reads as
				// the default 0.
				int index;
				comboBoxLogVisibility.SelectedIndex = int.TryParse(parsedText[0], out index) ? index : 0;
				comboBoxEventType.SelectedIndex = int.TryParse(parsedText[1], out index) ? index : 0;
				comboBoxFileMode.SelectedIndex = int.TryParse(parsedText[2], out index) ? index : 0;
			}
			else
			{
				//Set deafult values if count is different from 3
				comboBoxLogVisibility.SelectedIndex = 0;
				comboBoxEventType.SelectedIndex = 0;
				comboBoxFileMode.SelectedIndex = 0;
			}
		}

		private void SetLogVisibility()
		{
			// Index 1 of this combo box means the log window is shown; every other index hides it.
			int visibilityIndex = comboBoxLogVisibility.SelectedIndex;

			//If is visible
			if (visibilityIndex == 1)
			{
				// The log window is docked to the right edge of the parent form each time it is
				// shown, not kept where the user moved it.
				_logForm.Location = new Point(ParentForm.Location.X + ParentForm.Size.Width,
						ParentForm.Location.Y);
				_logForm.Visible = true;
				// The text is rebuilt on showing, since events may have been added while the
				// window was hidden.
				_logForm.RefreshLogFormText();
			}
			//If is collapsed
			else
			{
				_logForm.Visible = false;
			}
		}

		private void ParentResize(object sender, EventArgs e)
		{
			if (ParentForm.WindowState == FormWindowState.Normal)
			{
				_logForm.WindowState = FormWindowState.Normal;
			}
			else if (ParentForm.WindowState == FormWindowState.Minimized)
			{
				_logForm.WindowState = FormWindowState.Minimized;
			}
			else if (ParentForm.WindowState == FormWindowState.Maximized)
			{
				// A maximized parent leaves the log window at normal size rather than maximizing
				// it too.
				_logForm.WindowState = FormWindowState.Normal;
			}
		}

		private void ParentFormClosing(object sender, FormClosingEventArgs e)
		{
			if( _logForm != null )
            {
				// Focus goes back to the parent before the owned log window is disposed.
				ParentForm.Focus();
				_logForm.Dispose();
			}
		}

		/// <summary>
		/// Builds two parallel lists in fixed enum order: header texts and the property each column
		/// shows. Both the CSV and Excel writers rely on position i in one list matching position i
		/// in the other.
		/// </summary>
		private void FillColumnsVisibilityList()
		{
			_columnsOrder = new List<string>(); _columnsVisibility = new List<EventProperties>();
			if (ShowEventType)
			{
				_columnsOrder.Add(_localization.GetText(Properties.Resources.LogColumnEventtype));
				_columnsVisibility.Add(EventProperties.EVENT_TYPE);
			}

			if (ShowProcessGuid)
			{
				_columnsOrder.Add(_localization.GetText(Properties.Resources.LogColumnProcessGUID));
				_columnsVisibility.Add(EventProperties.PROCESS_GUID);
			}

			if (ShowEvent)
			{
				_columnsOrder.Add(_localization.GetText(Properties.Resources.LogColumnEvent));
				_columnsVisibility.Add(EventProperties.EVENT);
			}

			if (ShowParentGuid)
			{
				_columnsOrder.Add(_localization.GetText(Properties.Resources.LogColumnParentGUID));
				_columnsVisibility.Add(EventProperties.PARENT_GUID);
			}

			if (ShowParentName)
			{
				_columnsOrder.Add(_localization.GetText(Properties.Resources.LogColumnParentName));
				_columnsVisibility.Add(EventProperties.PARENT_NAME);
			}

			if (ShowParentProfile)
			{
				_columnsOrder.Add(_localization.GetText(Properties.Resources.LogColumnParentProfile));
				_columnsVisibility.Add(EventProperties.PARENT_PROFILE);
			}

			if (ShowSummary)
			{
				_columnsOrder.Add(_localization.GetText(Properties.Resources.LogColumnSummary));
				_columnsVisibility.Add(EventProperties.SUMMARY);
			}
		}
		#endregion

		#region Saving log to file
		private void SaveToCSV()
		{
			try
			{
				string fileName = Path.Combine(_filePath, String.Format("{0}{1}", _fileName, ".csv"));
				FileMode fileMode = FileMode.Create;
				// Append is used only when mode is non-zero and the file exists; otherwise the
				// file is created or truncated.
				if (_logFileMode != 0 && File.Exists(fileName))
				{
					fileMode = FileMode.Append;
				}
				//Have to dispose usings, or file stream and stream writer stays occupied on windows
				using (FileStream fileStream = new FileStream(fileName, fileMode, FileAccess.Write))
				{
					using (StreamWriter fileWriter = new StreamWriter(fileStream, System.Text.Encoding.UTF8))
					{
						//Writes column headers
						WriteColumnHeaderIntoFile(_columnsOrder, fileWriter);

						foreach (LogEvent item in _logEvents)
						{
							//Writes data in colums
							WriteEventCells(fileWriter, item);
						}

						// The blank line separates this save from the next block when appending.
						fileWriter.WriteLine();
					}
				}
			}
			catch (Exception ex)
			{
				// The caller learns that the file was not written.
				throw;
			}
		}

		/// <summary>
		/// This is developed for future agile implementation of different kind of event properties
		/// </summary>
		/// <param name="fileWriter">File writer</param>
		private void WriteEventCells(StreamWriter fileWriter, LogEvent item)
		{
			//Writes data in colums
			for (int eventPropertyId = 0;
				eventPropertyId < _columnsVisibility.Count; eventPropertyId++)
			{
				switch (_columnsVisibility[eventPropertyId])
				{
					case EventProperties.EVENT_TYPE:
						fileWriter.Write(item.TypeString);
						break;
					case EventProperties.PROCESS_GUID:
						fileWriter.Write(item.GUID);
						break;
					case EventProperties.EVENT:
						fileWriter.Write(item.Message);
						break;
					case EventProperties.PARENT_GUID:
						fileWriter.Write(item.ParentGUID);
						break;
					case EventProperties.PARENT_NAME:
						fileWriter.Write(item.ParentName);
						break;
					case EventProperties.PARENT_PROFILE:
						fileWriter.Write(item.ParentProfile);
						break;
					case EventProperties.SUMMARY:
						fileWriter.Write(item.Summary);
						break;
				}

				//Column separator ";"
				fileWriter.Write(";");
			}

			// Every cell, including the last, is followed by ";", so each data row has one more
			// separator than the header row.
			fileWriter.Write(fileWriter.NewLine);
		}

		/// <summary>
		/// Writes columns header into a file
		/// </summary>
		/// <param name="fileWriter">File writer</param>
		private void WriteColumnHeaderIntoFile(List<string> headerList, StreamWriter fileWriter)
		{
			for (int index = 0; index < headerList.Count; index++)
			{
				// The last header gets NewLine plus WriteLine, leaving one blank line between the
				// header and the first event.
				if (index == headerList.Count - 1)
				{
					//Write top row
					fileWriter.Write(headerList[index] + fileWriter.NewLine);
					fileWriter.WriteLine();
				}
				else
				{
					//Write top row
					fileWriter.Write(headerList[index] + ";");
				}
			}
		}

		private void SaveToExcel()
		{
			Excel.Application excelApp = new Excel.Application();

			try
			{
				excelApp.Visible = false;
				excelApp.DisplayAlerts = false;

				string fileName = Path.Combine(_filePath, String.Format("{0}{1}", _fileName, ".xlsx"));
				// Mode 0, or a missing file, starts a fresh workbook; otherwise the existing file
				// is opened and its active sheet gets this block below its used rows, after one
				// blank row.
				int firstRow = 1;
				if (_logFileMode == 0 || !File.Exists(fileName))
				{
					excelApp.Workbooks.Add(Type.Missing);
				}
				else
				{
					//All other parameters don't have to be set
					excelApp.Workbooks.Open(fileName, Type.Missing, Type.Missing, 
						Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
						Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
					firstRow = ((Excel._Worksheet)excelApp.ActiveSheet).UsedRange.Rows.Count + 2;
				}

				Excel._Worksheet sheet = (Excel._Worksheet)excelApp.ActiveSheet;

				//Color summary column, its header stays black
				if (_columnsVisibility.Contains(EventProperties.SUMMARY))
				{ 
					// The summary column is taken to be the last visible one, because SUMMARY is
					// always added last to the column lists.
					sheet.Columns[_columnsOrder.Count, Type.Missing].Font.Color = System.Drawing.Color.Blue;
					sheet.Cells[firstRow, _columnsOrder.Count].Font.Color = Color.Black;
				}
				// Row 0 holds headers and row i holds event i-1; the width of 7 covers every
				// EventProperties value, and unused cells stay null.
				object[,] logArray = new object[_logEvents.Count + 1, ExcelColumnsCount];

				WriteColumnHeaderIntoExcel(_columnsOrder, logArray);

				//Write event logs
				for (int logEventId = 1; logEventId <= _logEvents.Count; logEventId++)
				{
					//Write cell values
					//It is done this way, so everything can be written in for, so other cells can be added directyly
					//to list event properties.
					WriteEventCells(logArray, logEventId);

					//Fill colors of individual cells, so everything is written in one foreach
					switch (_logEvents[logEventId - 1].Type)
					{
						case EventType.ERROR:
							// The header is on firstRow, so event i lands on sheet row firstRow+i.
							sheet.Range[sheet.Cells[logEventId + firstRow, 1], sheet.Cells[logEventId + firstRow, 6]].Font.Color
								= System.Drawing.Color.Red;
							break;
						case EventType.WARNING:
							sheet.Range[sheet.Cells[logEventId + firstRow, 1], sheet.Cells[logEventId + firstRow, 6]].Font.Color
								= System.Drawing.Color.Orange;
							break;
					}
				}

				//Write all values in range
				Excel.Range excelRangeTop = sheet.Cells[firstRow, 1];
				// The target range is exactly the array size, rows Count+1 by 7 columns, so Value2
				// writes everything in one call.
				Excel.Range excelRangeBottom = sheet.Cells[_logEvents.Count + firstRow, ExcelColumnsCount];
				sheet.Range[excelRangeTop, excelRangeBottom].Value2 = logArray;

				//Set simple autofit, this has to be after cells are filled. Otherwise it does nothing.
				sheet.Columns.AutoFit();

				//Save book
				sheet.SaveAs(fileName, Type.Missing,Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
			}
			catch (Exception ex)
			{
				// The caller learns that the log was not saved.
				throw;
			}
			finally
			{
				// Quit runs even when saving fails so no hidden Excel process is left running.
				excelApp.Quit();
			}
		}

		/// <summary>
		/// This is developed for future agile implementation of different kind of event properties
		/// </summary>
		private void WriteEventCells(object[,] logArray, int row)
		{
			//Writes data in colums
			for (int eventPropertyId = 0;
				eventPropertyId < _columnsVisibility.Count; eventPropertyId++)
			{
				switch (_columnsVisibility[eventPropertyId])
				{
					case EventProperties.EVENT_TYPE:
						// Column index is the position in the visibility list, not the enum value,
						// so hidden columns leave no gaps.
						logArray[row, eventPropertyId] = _logEvents[row - 1].TypeString;
						break;
					case EventProperties.PROCESS_GUID:
						logArray[row, eventPropertyId] = _logEvents[row - 1].GUID;
						break;
					case EventProperties.EVENT:
						logArray[row, eventPropertyId] = _logEvents[row - 1].Message;
						break;
					case EventProperties.PARENT_GUID:
						logArray[row, eventPropertyId] = _logEvents[row - 1].ParentGUID;
						break;
					case EventProperties.PARENT_NAME:
						logArray[row, eventPropertyId] = _logEvents[row - 1].ParentName;
						break;
					case EventProperties.PARENT_PROFILE:
						logArray[row, eventPropertyId] = _logEvents[row - 1].ParentProfile;
						break;
					case EventProperties.SUMMARY:
						logArray[row, eventPropertyId] = _logEvents[row - 1].Summary;
						break;
				}
			}
		}

		/// <summary>
		/// Writes columns header into object
		/// </summary>
		/// <param name="headerList">List of headers</param>
		/// <param name="logArray">Log object</param>
		private void WriteColumnHeaderIntoExcel(List<string> headerList, object[,] logArray)
		{
			//Write top row
			for (int index = 0; index < headerList.Count; index++)
			{
				// Headers start at column 0 and follow the same order as the visibility list used
				// for the data rows.
				logArray[0, index] = headerList[index];
			}
		}
		#endregion

		#region Log event
		/// <summary>
		/// Single event written in log
		/// </summary>
		public class LogEvent
		{
			/// <summary>
			/// Creates log event
			/// </summary>
			public LogEvent(EventType type, string typeString, string guid, string message, string summary,
				string parentGuid, string parentName, string parentProfile)
			{
				Type = type;
				TypeString = typeString;
				GUID = guid;
				Message = message;
				Summary = summary;
				ParentGUID = parentGuid;
				ParentName = parentName;
				ParentProfile = parentProfile;
			}

			/// <summary>
			/// Event type
			/// </summary>
			public EventType Type { get; private set; }

			/// <summary>
			/// Localized event type
			/// </summary>
			public string TypeString { get; private set; }

			/// <summary>
			/// Process GUID
			/// </summary>
			public string GUID { get; private set; }

			/// <summary>
			/// Event message
			/// </summary>
			public string Message { get; private set; }

			/// <summary>
			/// Event summary
			/// </summary>
			public string Summary { get; private set; }

			/// <summary>
			/// Parent item GUID
			/// </summary>
			public string ParentGUID { get; private set; }

			/// <summary>
			/// Parent item name
			/// </summary>
			public string ParentName { get; private set; }

			/// <summary>
			/// Parent item profile
			/// </summary>
			public string ParentProfile { get; private set; }
		}
		#endregion
	}
}
