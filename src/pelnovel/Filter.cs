/*
 * A WinForms user control lets the user pick an operation (Off, inclusive or exclusive) and a
 * named object-group filter, then uses that choice to prune lists of Tekla model objects. The two
 * combo boxes and a hidden text box hold the same choice in two forms, and the text box stores it
 * as "operation;filterName" so it can be saved and loaded as one property. Change handlers on each
 * side copy edits to the other, with a shared flag that stops those copies from echoing back. The
 * filter list is built on load from filter files found in configured and model directories.
 * Filtering runs either from a stored string through static methods, or from the live combo state
 * through instance methods that switch to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Operations;
using Tekla.Structures;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using ContourPlate = Tekla.Structures.Model.ContourPlate;
using Assembly = Tekla.Structures.Model.Assembly;
using System.Linq;
using Size = System.Drawing.Size;
using System.IO;
using Beam = Tekla.Structures.Model.Beam;
using Part = Tekla.Structures.Model.Part;
namespace pelnovel
{
    public class Filter : UserControl
    {
        #region Private Properties

        /// <summary>
        /// Inclusive and Exclusive match the OperationCombo indexes and the first field of the
        /// stored string; Inclusive keeps matching objects and Exclusive removes them.
        /// </summary>
        private const int Inclusive = 1;
        private const int Exclusive = 2;
        /// <summary>
        /// Re-entrancy guard shared by the three change handlers: each clears it while it writes to
        /// the other controls, so the change events those writes raise do not write back again.
        /// </summary>
        private bool _changePropertyValue;
        private string _defaultFilter;
        /// <summary>
        /// Compared with file extensions after they are uppercased, so filter files match whatever
        /// the case of their extension.
        /// </summary>
        private const string DefaultFilterName = ".SOBJGRP";
        /// <summary>
        /// The stored string is valid only when splitting on ';' gives exactly this many fields,
        /// operation then filter name.
        /// </summary>
        private const int PropertyValueFieldCount = 2;
        private const int Off = 0;

        private IContainer components;
        private Label labelOperation;
        private Label labelFilter;
        private ComboBox OperationCombo;
        private ComboBox FilterCombo;
        private TextBox saveLoad;

        #endregion

        #region Public Properties

        /// <summary>
        /// Backed by the hidden text box, so setting it raises TextChanged, which pushes the
        /// operation and filter name into the combo boxes.
        /// </summary>
        [Description(@"Don´t change this")]
        [DefaultValue(@"0;standard")]
        [Category(@"pelnovel")]
        public string SaveLoadProperty
        {
            get { return saveLoad.Text; }
            set { saveLoad.Text = value; }
        }

        /// <summary>
        /// Name that is listed first in the filter combo and selected when the list loads.
        /// </summary>
        [Description(@"Gets or sets default filter")]
        [Category(@"pelnovel")]
        [DefaultValue(@"standard")]
        public string DefaultFilter
        {
            get { return _defaultFilter; }
            set { _defaultFilter = value; }
        }

        [DefaultValue(137)]
        [Description(@"Gets or sets operation combo box position on X axis")]
        [Category(@"Filter controls locations")]
        public int OperationComboPosX
        {
            get { return OperationCombo.Location.X; }
            set { OperationCombo.Location = new Point(value, OperationCombo.Location.Y); }
        }

        [Description(@"Gets or sets operation combo box position on Y axis")]
        [Category(@"Filter controls locations")]
        [DefaultValue(6)]
        public int OperationComboPosY
        {
            get { return OperationCombo.Location.Y; }
            // The label is kept 3 pixels below the combo's top edge so the two stay aligned on one
            // row.
            set
            {
                OperationCombo.Location = new Point(OperationCombo.Location.X, value);
                labelOperation.Location = new Point(labelOperation.Location.X, value + 3);
            }
        }

        [Description(@"Gets or sets filter combo box position on X axis")]
        [Category(@"Filter controls locations")]
        [DefaultValue(438)]
        public int FiltersComboPosX
        {
            get { return FilterCombo.Location.X; }
            set { FilterCombo.Location = new Point(value, FilterCombo.Location.Y); }
        }

        [Category(@"Filter controls locations")]
        [DefaultValue(6)]
        [Description(@"Gets or sets filter combo box position on Y axis")]
        public int FiltersComboPosY
        {
            get { return FilterCombo.Location.Y; }
            // The filter label follows the combo vertically with the same 3-pixel offset as the
            // operation label.
            set
            {
                FilterCombo.Location = new Point(FilterCombo.Location.X, value);
                labelFilter.Location = new Point(labelFilter.Location.X, value + 3);
            }
        }

        [DefaultValue(3)]
        [Category(@"Filter controls locations")]
        [Description(@"Gets or sets operation label position on X axis")] 
        public int OperationLabelPositionX
        {
            get { return labelOperation.Location.X; }
            set { labelOperation.Location = new Point(value, labelOperation.Location.Y); }
        }
        
        [Category(@"Filter controls locations")]
        [Description(@"Gets or sets filter label position on X axis")]
        [DefaultValue(370)]
        public int FilterLabelPositionX
        {
            get { return labelFilter.Location.X; }
            set { labelFilter.Location = new Point(value, labelFilter.Location.Y); }
        }

        [DefaultValue(175)]
        [Description(@"Gets or sets operation combo box width")]
        [Category(@"Filter combo boxes width")]
        public int OperationComboWidth
        {
            get { return OperationCombo.Size.Width; }
            set { OperationCombo.Size = new Size(value, OperationCombo.Size.Height); }
        }
        [Description(@"Gets or sets filter combo box width")]
        [DefaultValue(175)]
        [Category(@"Filter combo boxes width")]
        public int FiltersComboWidth
        {
            get { return FilterCombo.Size.Width; }
            set { FilterCombo.Size = new Size(value, FilterCombo.Size.Height); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The guard is turned on before SaveLoadProperty is set, so the TextChanged handler runs
        /// and applies operation Off and the default filter name to the combos. The position values
        /// repeat the DefaultValue attributes on the layout properties.
        /// </summary>
        public Filter()
        {
            InitializeComponent();
            _changePropertyValue = true;
            DefaultFilter = StringResolver.GetString(37526);
            SaveLoadProperty = Off + ";" + DefaultFilter;
            OperationComboPosX = 137;
            OperationComboPosY = 6;
            FiltersComboPosX = 438;
            FiltersComboPosY = 6;
            OperationLabelPositionX = 3;
            FilterLabelPositionX = 370;
        }
        #endregion

        #region Model Objects Filtering From Plugin
        /// <summary>
        /// Copies the parts into a ModelObject list, clears the caller's list, filters the copy,
        /// then refills the caller's list with the survivors. The caller's list is changed in
        /// place, and objects that pass keep their original order.
        /// </summary>
        public static void ModelObjectsByFilterFromPlugin(List<Part> parts, string filterData)
        {
            var modelObjects = new List<ModelObject>();
            foreach (var modelObject in parts) { modelObjects.Add(modelObject); }
            parts.Clear();
            ModelObjectsByFilterFromPlugin(modelObjects, filterData);
            foreach (var modelObject in modelObjects) { parts.Add(modelObject as Part); }
        }
        /// <summary>
        /// Same copy, filter and refill steps as the Part overload, for beams.
        /// </summary>
        public static void ModelObjectsByFilterFromPlugin(List<Beam> beams, string filterData)
        {
            var modelObjects = new List<ModelObject>();
            foreach (var modelObject in beams) { modelObjects.Add(modelObject); }
            beams.Clear();
            ModelObjectsByFilterFromPlugin(modelObjects, filterData);
            foreach (var modelObject in modelObjects) { beams.Add(modelObject as Beam); }
        }
        /// <summary>
        /// Same copy, filter and refill steps, for contour plates.
        /// </summary>
        public static void ModelObjectsByFilterFromPlugin(List<ContourPlate> contourPlates, string filterData)
        {
            var modelObjects = new List<ModelObject>();
            foreach (var modelObject in contourPlates) { modelObjects.Add(modelObject); }
            contourPlates.Clear();
            ModelObjectsByFilterFromPlugin(modelObjects, filterData);
            foreach (var modelObject in modelObjects) { contourPlates.Add(modelObject as ContourPlate); }
        }
        /// <summary>
        /// Same copy, filter and refill steps, for assemblies.
        /// </summary>
        public static void ModelObjectsByFilterFromPlugin(List<Assembly> assemblies, string filterData)
        {
            var modelObjects = new List<ModelObject>();
            foreach (var modelObject in assemblies) { modelObjects.Add(modelObject); }
            assemblies.Clear();
            ModelObjectsByFilterFromPlugin(modelObjects, filterData);
            foreach (var modelObject in modelObjects) { assemblies.Add(modelObject as Assembly); }
        }
        /// <summary>
        /// Same copy, filter and refill steps, for bolt groups.
        /// </summary>
        public static void ModelObjectsByFilterFromPlugin(List<BoltGroup> bolts, string filterData)
        {
            var modelObjects = new List<ModelObject>();
            foreach (var modelObject in bolts) { modelObjects.Add(modelObject); }
            bolts.Clear();
            ModelObjectsByFilterFromPlugin(modelObjects, filterData);
            foreach (var modelObject in modelObjects) { bolts.Add(modelObject as BoltGroup); }
        }
        /// <summary>
        /// Static and independent of any control state, so it can filter from a previously stored
        /// string such as the SaveLoadProperty value, with no form shown.
        /// </summary>
        public static void ModelObjectsByFilterFromPlugin(List<ModelObject> modelObjects, string filterData)
        {
            string[] filterInfo = filterData.Split(';');
            // filterData must have exactly two ';'-separated fields, operation then filter name,
            // e.g. "2;walls" gives Exclusive with filter "walls". Any other field count, such as a
            // name containing ';', leaves the list untouched.
            if (filterInfo.Length != PropertyValueFieldCount) return;
            int operation;
            if (!int.TryParse(filterInfo[0], out operation)) return;
            // Operation 0 (Off) or an empty filter name leaves every object in place. Any number
            // other than 0 or 2 is treated like Inclusive, because only Exclusive sets
            // excludeMatches.
            if (operation == Off || string.IsNullOrEmpty(filterInfo[1])) return;
            // Starts as keep-matches; only operation 2 turns this into remove-matches.
            bool excludeMatches = false;
            if (operation == Exclusive)
            {
                excludeMatches = true;
            }
            // Walking from the last index down keeps the indexes of unvisited items valid after
            // RemoveAt. For example, with "1;walls" and objects [A match, B no match], x=1 removes
            // B and x=0 keeps A.
            for (var x = modelObjects.Count - 1; x > -1; x--)
            {
                // Exclusive mode: a matching object is removed.
                if (Operation.ObjectMatchesToFilter(modelObjects[x], filterInfo[1]) && excludeMatches)
                {
                    modelObjects.RemoveAt(x);
                    continue;
                }
                // Inclusive mode keeps a match; in Exclusive mode a non-match reaches the next
                // line and is kept there.
                if (Operation.ObjectMatchesToFilter(modelObjects[x], filterInfo[1])) { continue; }
                if (excludeMatches) { continue; }
                // Only a non-matching object in Inclusive mode gets here.
                modelObjects.RemoveAt(x);
            }
        }
        #endregion
        #region Model Objects Filtering From APP
        /// <summary>
        /// Copy, filter and refill wrapper over the ModelObject overload, using the current combo
        /// selection instead of a stored string.
        /// </summary>
        public void ModelObjectsByFilterFromApp(List<Part> parts)
        {
            var modelObjects = new List<ModelObject>();
            foreach (var modelObject in parts) { modelObjects.Add(modelObject); }
            parts.Clear();
            ModelObjectsByFilterFromApp(modelObjects);
            foreach (var modelObject in modelObjects) { parts.Add(modelObject as Part); }
        }
        /// <summary>
        /// Same wrapper, for beams.
        /// </summary>
        public void ModelObjectsByFilterFromApp(List<Beam> beams)
        {
            var modelObjects = new List<ModelObject>();
            foreach (var modelObject in beams) { modelObjects.Add(modelObject); }
            beams.Clear();
            ModelObjectsByFilterFromApp(modelObjects);
            foreach (var modelObject in modelObjects) { beams.Add(modelObject as Beam); }
        }
        /// <summary>
        /// Same wrapper, for contour plates.
        /// </summary>
        public void ModelObjectsByFilterFromApp(List<ContourPlate> contourPlates)
        {
            var modelObjects = new List<ModelObject>();
            foreach (var modelObject in contourPlates) { modelObjects.Add(modelObject); }
            contourPlates.Clear();
            ModelObjectsByFilterFromApp(modelObjects);
            foreach (var modelObject in modelObjects) { contourPlates.Add(modelObject as ContourPlate); }
        }
        /// <summary>
        /// Same wrapper, for assemblies.
        /// </summary>
        public void ModelObjectsByFilterFromApp(List<Assembly> assemblies)
        {
            var modelObjects = new List<ModelObject>();
            foreach (var modelObject in assemblies) { modelObjects.Add(modelObject); }
            assemblies.Clear();
            ModelObjectsByFilterFromApp(modelObjects);
            foreach (var modelObject in modelObjects) { assemblies.Add(modelObject as Assembly); }
        }
        /// <summary>
        /// Same wrapper, for bolt groups.
        /// </summary>
        public void ModelObjectsByFilterFromApp(List<BoltGroup> bolts)
        {
            var modelObjects = new List<ModelObject>();
            foreach (var modelObject in bolts) { modelObjects.Add(modelObject); }
            bolts.Clear();
            ModelObjectsByFilterFromApp(modelObjects);
            foreach (var modelObject in modelObjects) { bolts.Add(modelObject as BoltGroup); }
        }

        /// <summary>
        /// Signature used to re-invoke the ModelObject overload on the control's UI thread.
        /// </summary>
        private delegate void ModelObjectsByFilterDelegate(List<ModelObject> modelObjects);
        /// <summary>
        /// Reads the live combo boxes, so it must run on the thread that owns the control. When
        /// called from another thread it re-invokes itself there through Invoke, waits for that
        /// call to finish and returns, so the list has been filtered in place when control comes
        /// back.
        /// </summary>
        public void ModelObjectsByFilterFromApp(List<ModelObject> modelObjects)
        {
            if (InvokeRequired)
            {
                Invoke(new ModelObjectsByFilterDelegate(ModelObjectsByFilterFromApp), modelObjects);
                return;
            }
            // No filter name chosen means no filtering, whatever the operation.
            if (string.IsNullOrEmpty(FilterCombo.Text)) return;
            int operationIndex = OperationCombo.SelectedIndex;
            // OperationCombo index order must stay Off, Inclusive, Exclusive to match the
            // constants 0, 1 and 2. Only index 2 makes the filter exclusive.
            if (operationIndex == Off) return;
            bool excludeMatches = false;
            if (OperationCombo.SelectedIndex == Exclusive)
            {
                excludeMatches = true;
            }
            // Same backward removal loop and keep/remove rules as the static overload, with the
            // selected filter name in place of the stored one.
            for (var x = modelObjects.Count - 1; x > -1; x--)
            {
                if (Operation.ObjectMatchesToFilter(modelObjects[x], FilterCombo.Text) && excludeMatches)
                {
                    modelObjects.RemoveAt(x);
                    continue;
                }
                if (Operation.ObjectMatchesToFilter(modelObjects[x], FilterCombo.Text)) continue;
                if (excludeMatches) continue;
                modelObjects.RemoveAt(x);
            }
        }
        #endregion
        /// <summary>
        /// Signature used to re-run ObjectPassFilter on the UI thread.
        /// </summary>
        private delegate bool ObjectPassFilterDelegate(ModelObject modelObject);
        /// <summary>
        /// Tests one object against the current combo choice instead of pruning a list. It returns
        /// true when filtering is off or no filter name is set, or when the object passes the
        /// selected operation.
        /// </summary>
        public bool ObjectPassFilter(ModelObject modelObject)
        {
            bool result = true;
            if (InvokeRequired)
            {
                // Invoke returns the result boxed as object, so it is turned back into a bool
                // through its text form.
                result = bool.Parse(Invoke(new ObjectPassFilterDelegate(ObjectPassFilter), modelObject).ToString());
                return result;
            }
            if (string.IsNullOrEmpty(FilterCombo.Text) || OperationCombo.SelectedIndex == Off) return result;
            bool excludeMatches = false;
            if (OperationCombo.SelectedIndex == Exclusive)
            {
                excludeMatches = true;
            }
            // Exclusive mode: a match fails.
            if (Operation.ObjectMatchesToFilter(modelObject, FilterCombo.Text) && excludeMatches) result = false;
            // Inclusive mode: a non-match fails. In every other case result keeps its initial
            // true.
            if (!Operation.ObjectMatchesToFilter(modelObject, FilterCombo.Text) && !excludeMatches) result = false;
            return result;
        }

        #region Events
        /// <summary>
        /// Runs when the stored string changes, including when the host sets SaveLoadProperty. The
        /// guard is off while the combos are updated, so their change handlers do not write the
        /// same value back.
        /// </summary>
        private void saveLoadTextChanged(object sender, EventArgs e)
        {
            if (_changePropertyValue)
            {
                _changePropertyValue = false;
                string[] filterInfoSplit = saveLoad.Text.Split(';');
                changingPropertyValue(filterInfoSplit);
                _changePropertyValue = true;
            }
        }
        private void operationComboSelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs before the guard check so the enabled state always follows the selected
            // operation, even when the change came from the stored string.
            updateFilterComboEnabled();
            if (_changePropertyValue)
            {
                _changePropertyValue = false;
                string[] filterInfoSplit = saveLoad.Text.Split(';');
                // With a valid "op;name" string only the operation field is replaced, e.g.
                // "0;walls" and index 2 give "2;walls".
                if(filterInfoSplit.Length == PropertyValueFieldCount) 
                {
                    filterInfoSplit[0] = OperationCombo.SelectedIndex.ToString();
                    updatingPropertyValue(filterInfoSplit);
                }
                else
                {
                    // Without two fields the filter name is lost and the string becomes e.g. "2;",
                    // which the filtering methods treat as no filter because the name is empty.
                    saveLoad.Text = OperationCombo.SelectedIndex + ";";
                }
                _changePropertyValue = true;
            }
        }
        /// <summary>
        /// Copies a newly chosen filter name into the stored string while keeping the stored
        /// operation, e.g. "1;old" becomes "1;walls".
        /// </summary>
        private void filtersComboSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_changePropertyValue)
            {
                _changePropertyValue = false;
                string[] filterInfo = saveLoad.Text.Split(';');
                if (filterInfo.Length == PropertyValueFieldCount) 
                {
                    const int filterNameIndex = 1;
                    filterInfo[filterNameIndex] = FilterCombo.Text;
                    updatingPropertyValue(filterInfo);
                }
                else
                {
                    // When no operation is stored yet, the operation combo shows Off, so Off is
                    // written as the prefix.
                    saveLoad.Text = Off + ";" + FilterCombo.Text;
                }
                _changePropertyValue = true;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Joins the fields back with ';' separators, e.g. ["2","walls"] gives "2;walls". An empty
        /// array gives an empty string.
        /// </summary>
        private void updatingPropertyValue(string[] filterInfo)
        {
            string propertyValue = string.Empty;
            bool isFirst = true;
            foreach (var s in filterInfo)
            {
                if (isFirst) { propertyValue = s; isFirst = false; }
                else { propertyValue += ";" + s; }
            }
            saveLoad.Text = propertyValue;
        }
        /// <summary>
        /// Applies a split stored string to the combos: "1;walls" selects operation index 1 and
        /// filter "walls". Any other field count resets to Off with no filter name.
        /// </summary>
        private void changingPropertyValue(string[] propertyValueSplit)
        {
            if (propertyValueSplit.Length == PropertyValueFieldCount)
            {
                OperationCombo.SelectedIndex = int.Parse(propertyValueSplit[0]);
                FilterCombo.Text = propertyValueSplit[1];
            }
            else
            {
                OperationCombo.SelectedIndex = Off;
                FilterCombo.Text = string.Empty;
            }
        }
        /// <summary>
        /// The filter combo is disabled while the operation is Off, because no filter is applied
        /// then.
        /// </summary>
        private void updateFilterComboEnabled()
        {
            if (OperationCombo.SelectedIndex == Off)
            {
                FilterCombo.Enabled = false;
                return;
            }
            FilterCombo.Enabled = true;
        }
        /// <summary>
        /// Wired to the control's Load event, so the filter list is built once the control is shown
        /// instead of in the constructor.
        /// </summary>
        private void outerLoad(object sender, EventArgs e)
        {
            updateFilterComboEnabled();
            filtersLoad();
        }
        /// <summary>
        /// Widens only the drop-down part: when the widest name is wider than the combo, the list
        /// gets that width plus 15 pixels, e.g. 210 becomes 225 for a 175-pixel combo. Otherwise it
        /// matches the combo width.
        /// </summary>
        private void dropDownFiltersSize()
        {
            if (getWidestItemWidth(FilterCombo) > FilterCombo.Size.Width)
                FilterCombo.DropDownWidth = getWidestItemWidth(FilterCombo) + 15;
            else
                FilterCombo.DropDownWidth = FilterCombo.Size.Width;
        }
        /// <summary>
        /// Measures each item's text in the combo's own font and keeps the largest pixel width. An
        /// empty list gives 0.
        /// </summary>
        private int getWidestItemWidth(ComboBox combo)
        {
            var maxWidth = 0;
            foreach (var fil in combo.Items)
            {
                var strSize = TextRenderer.MeasureText(fil.ToString(),
                    combo.Font);
                var maxwidthstr = strSize.Width;
                if (maxwidthstr <= maxWidth) continue;
                maxWidth = maxwidthstr;
            }
            return maxWidth;
        }
        /// <summary>
        /// Fills the filter combo only when a model connection is available; without one the
        /// current items stay and only the drop-down width is recalculated.
        /// </summary>
        private void filtersLoad()
        {
            var model = new Model();
            var directories = new List<string>();
            if (model.GetConnectionStatus())
            {
                string modelPath = model.GetInfo().ModelPath;
                string filtersDirectoryAppSettings = string.Empty;
                string environmentsDirectoriesAppSettings = string.Empty;
                string filtersDirectoryModel = string.Empty;
                TeklaStructuresSettings.GetAdvancedOption("XS_FIRM", ref filtersDirectoryAppSettings);
                TeklaStructuresSettings.GetAdvancedOption("XS_PROJECT", ref environmentsDirectoriesAppSettings);
                TeklaStructuresSettings.GetAdvancedOption(StringResolver.GetString(37443), ref filtersDirectoryModel);
                // Each advanced option may hold several directories separated by ';', so each
                // value is split and every piece becomes a candidate directory.
                directories.AddRange(filtersDirectoryAppSettings.Split(';'));
                directories.AddRange(environmentsDirectoriesAppSettings.Split(';'));
                directories.AddRange(filtersDirectoryModel.Split(';'));
                FilterCombo.Items.Clear();
                // The default filter is added first and then removed from the scanned names, so it
                // appears once and at the top, ahead of the sorted list.
                FilterCombo.Items.Add(DefaultFilter);
                var comboValues = filesInDirectories(directories, model);
                comboValues.Remove(DefaultFilter);
                FilterCombo.Items.AddRange(comboValues.ToArray());
                FilterCombo.Text = DefaultFilter;
            }
            dropDownFiltersSize();
        }
        /// <summary>
        /// Collects filter names from the given directories and from the model's system folder.
        /// Names are returned sorted and without duplicates, so a filter found in several places
        /// appears once.
        /// </summary>
        private List<string> filesInDirectories(List<string> directories, Model model)
        {
            string modelPath = model.GetInfo().ModelPath;
            var filterNames = new List<string>();
            // Sorting then Distinct removes repeated directories, which are common when several
            // options point to the same folder, so no folder is scanned twice.
            directories.Sort();
            var distinctNames = directories.Distinct().ToList();
            directories.Clear();
            directories.AddRange(distinctNames);
            foreach (string directory in directories)
            {
                // A directory that cannot be read, including an empty piece left by splitting the
                // options, raises an exception here. It is caught so the scan goes on with the
                // next directory.
                try
                {
                    foreach (string filterFile in Directory.GetFiles(directory))
                    {
                        if (Path.GetExtension(filterFile).ToUpper() == DefaultFilterName)
                        {
                            filterNames.Add(Path.GetFileNameWithoutExtension(filterFile));
                        }
                    }
                }
                catch (Exception exception)
                {
                    exception.ToString();
                }
            }
            try
            {
                // Filter files stored with the model itself, in its system subfolder, are added as
                // well.
                foreach (string file in Directory.GetFiles(modelPath + @"\system"))
                {
                    if (Path.GetExtension(file).ToUpper() == DefaultFilterName)
                    {
                        filterNames.Add(Path.GetFileNameWithoutExtension(file));
                    }
                }
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
            filterNames.Sort();
            return filterNames.Distinct().ToList();
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer component container and then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the labels, both combo boxes and the hidden text box, sets their layout, and
        /// wires the change handlers and the Load handler. Both combos use DropDownList, so only
        /// listed entries can be selected. The OperationCombo items are added in index order.
        /// </summary>
        private void InitializeComponent()
        {
            labelOperation = new Label();
            labelFilter = new Label();
            OperationCombo = new ComboBox();
            FilterCombo = new ComboBox();
            saveLoad = new TextBox();
            SuspendLayout();
            // 
            // labelOperation
            // 
            labelOperation.AutoSize = true;
            labelOperation.Location = new Point(3, 9);
            labelOperation.Name = StringResolver.GetString(128163);
            labelOperation.Size = new Size(101, 13);
            labelOperation.TabIndex = 34;
            labelOperation.Text = StringResolver.GetString(128147);
            // 
            // labelFilter
            // 
            labelFilter.AutoSize = true;
            labelFilter.Location = new Point(370, 9);
            labelFilter.Name = StringResolver.GetString(128133);
            labelFilter.Size = new Size(51, 13);
            labelFilter.TabIndex = 33;
            labelFilter.Text = StringResolver.GetString(128113);
            // 
            // OperationCombo
            // 
            OperationCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            OperationCombo.FormattingEnabled = true;
            OperationCombo.Items.AddRange(new object[]
            {
                StringResolver.GetString(128125),
                StringResolver.GetString(128085),
                StringResolver.GetString(128049)
            });
            OperationCombo.Location = new Point(137, 6);
            OperationCombo.Name = StringResolver.GetString(128046);
            OperationCombo.Size = new Size(175, 21);
            OperationCombo.TabIndex = 32;
            OperationCombo.SelectedIndexChanged += operationComboSelectedIndexChanged;
            // 
            // FilterCombo
            // 
            FilterCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            FilterCombo.FormattingEnabled = true;
            FilterCombo.Location = new Point(438, 6);
            FilterCombo.Name = StringResolver.GetString(128029);
            FilterCombo.Size = new Size(175, 21);
            FilterCombo.TabIndex = 31;
            FilterCombo.SelectedIndexChanged += filtersComboSelectedIndexChanged;
            // 
            // saveLoad
            // 
            saveLoad.Location = new Point(319, 27);
            saveLoad.Name = StringResolver.GetString(128013);
            saveLoad.Size = new Size(51, 20);
            saveLoad.TabIndex = 35;
            saveLoad.Visible = false;
            saveLoad.TextChanged += saveLoadTextChanged;
            // 
            // Filter
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(saveLoad);
            Controls.Add(labelOperation);
            Controls.Add(labelFilter);
            Controls.Add(OperationCombo);
            Controls.Add(FilterCombo);
            Name = StringResolver.GetString(128505);
            Size = new Size(620, 32);
            Load += outerLoad;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
