/*
 * Inserts one plugin instance for each selected object in Tekla Structures, either into the view
 * of each selected drawing object or into the model. On load, the filter combo box is filled with
 * the names of the .xml files found in the XS_SYSTEM, XS_FIRM and XS_USER folders and in the
 * model's Temp folder. When filtering is on, selected objects that do not match the chosen filter
 * are dropped. On Create, the hosting FormBase saves its values to ".FormData", and each inserted
 * plugin loads its attributes from that file. Events are raised around each insertion, the model
 * is committed, and one saved ".FormData" file is deleted from the work folders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Model.Operations;
using Tekla.Structures.Drawing;
using Tekla.Structures.Geometry3d;
using System.IO;
using System.Reflection;
using Tekla.Structures.Dialog;
using Assembly = Tekla.Structures.Model.Assembly;
using Component = Tekla.Structures.Model.Component;
using ModelObject = Tekla.Structures.Model.ModelObject;
using Part = Tekla.Structures.Model.Part;
using Point = Tekla.Structures.Geometry3d.Point;

namespace pelnovel
{
    public class CreatePluginOnSelectedAdv : UserControl
    {
        const string csGTWorkDir = ".SOBJGRP";
        const string csStandardFilterCode = "standard";

        /// <summary>
        /// Subfolder name that GetModelWorkFolder appends to the model path.
        /// </summary>
        const string tempWorkDirName = "CS_temp";
        private CSLocalization localizer;
        /// <summary>
        /// Current filter name passed to Operation.ObjectMatchesToFilter; the FilterName setter
        /// falls back to "standard" when it is given null or "".
        /// </summary>
        private string selectedFilterName = "standard";
        /// <summary>
        /// Replaced by a fresh Model on every refresh of the filter list and on every Create click.
        /// </summary>
        private Model model;
        /// <summary>
        /// Set by UpdatePluginDataList only when the model is connected; GetValidFilterNames reads
        /// its Temp subfolder.
        /// </summary>
        private string modelPath = string.Empty;
        /// <summary>
        /// Cached folder list, rebuilt only when folders are reloaded; GetValidFilterNames sorts it
        /// and drops duplicates from it in place.
        /// </summary>
        private List<string> filterFolders = new List<string>();

        // Private flags
        private bool useNameFilter = true, showProgress = true;
        private IContainer components;
        private Button btnCreate;
        private Label lblPartsProcesed;
        private ProgressBar progressPartsProcess;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private ComboBox cbFilterSelection;
        private Panel panel1;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel2;
        private Panel panel3;

        /// <summary>
        /// Returns the work folder inside the model folder. Returns an empty string if the model
        /// info cannot be read.
        /// </summary>
        private string GetModelWorkFolder()
        {


            string workFolderPath = string.Empty;
            try
            {
                // If reading the model info throws, the result is an empty string, which
                // GetValidWorkFolders still adds as its first entry.
                workFolderPath = model.GetInfo().ModelPath + @"\" + tempWorkDirName;

            }
            catch (System.Exception ex)
            {
                workFolderPath = string.Empty;

            }

            return workFolderPath;
        }


        /// <summary>
        /// Gets the current model selection and keeps objects by UsedOn; PartComponentAssebly mode
        /// gathers components plus deduplicated assemblies; the name filter runs last when enabled.
        /// </summary>
        private List<ModelObject> GetModelObjects()
        {
            var selector = new Tekla.Structures.Model.UI.ModelObjectSelector();
            var enumerator = selector.GetSelectedObjects();
            List<ModelObject> modelObjects = new List<ModelObject>();

            enumerator.SelectInstances = false;
            Dictionary<string, ModelObject> assemblReferences = new Dictionary<string, ModelObject>();

            while (enumerator.MoveNext())
            {

                // special object types - have more items
                switch (this.UsedOn)
                {
                    case ModelObjectTypes.Assemblies:
                        if (enumerator.Current is Assembly)
                            modelObjects.Add(enumerator.Current);
                        break;
                    case ModelObjectTypes.Beams:
                        if (enumerator.Current is Beam)
                            modelObjects.Add(enumerator.Current);
                        break;
                    case ModelObjectTypes.ContourPlates:
                        if (enumerator.Current is ContourPlate)
                            modelObjects.Add(enumerator.Current);
                        break;
                    case ModelObjectTypes.ModelObjects:
                        if (enumerator.Current != null)
                            modelObjects.Add(enumerator.Current);
                        break;
                    case ModelObjectTypes.Parts:
                        if (enumerator.Current is Part)
                            modelObjects.Add(enumerator.Current);
                        break;
                    // UsedOn -  PartComponentAssebly
                    case ModelObjectTypes.PartComponentAssebly:
                        // for defined option type makes `GetAssembly`
                        if (enumerator.Current is Part || enumerator.Current is Component || enumerator.Current is Assembly)
                        {

                            // In PartComponentAssebly mode, a part is replaced by its own
                            // assembly, an assembly is kept as is, and a component goes straight
                            // into the result list; the assemblies are keyed by GUID so that one
                            // picked several times is kept once.
                            Assembly assambly = null;

                            if (enumerator.Current is Part)
                            {
                                assambly = (enumerator.Current as Part).GetAssembly();
                                // Select fills the assembly from the model before its identifier
                                // is read for the key.
                                assambly.Select();
                            }
                            else if (enumerator.Current is Component)
                            {
                                modelObjects.Add(enumerator.Current);
                            }
                            else
                            {
                                assambly = enumerator.Current as Assembly;
                                assambly.Select();
                            }

                            if (assambly != null)
                                if (!assemblReferences.ContainsKey(assambly.Identifier.GUID.ToString()))
                                    assemblReferences.Add(assambly.Identifier.GUID.ToString(), assambly);

                        }
                        break;
                }




            }

            // Only PartComponentAssebly mode fills assemblReferences, so this block runs only in
            // that mode.
            if (assemblReferences.Count > 0)
            {
                if (modelObjects.Count > 0)
                {
                    // Up to here only components have been added in this mode, so the cast holds
                    // for each entry.
                    foreach (Component selectedComponent in modelObjects)
                    {
                        var enumHideComponent = selectedComponent.GetChildren();

                        // Each child assembly or part of a selected component is resolved to its
                        // top assembly, and stored assemblies under the same top assembly are
                        // dropped, so an object that a component already covers is not processed a
                        // second time; the stored values are copied before removal so the
                        // dictionary can change during the loop.
                        while (enumHideComponent.MoveNext())
                        {
                            Assembly assambly = null;
                            if (enumHideComponent.Current is Assembly)
                            {
                                assambly = FindTopAssemblyLoop(enumHideComponent.Current as Assembly);
                                assambly.Select();
                            }
                            else if (enumHideComponent.Current is Part)
                            {
                                assambly = FindTopAssemblyLoop((enumHideComponent.Current as Part).GetAssembly());
                                assambly.Select();
                            }
                            // Every stored assembly under this top assembly is covered, also a
                            // sub-assembly reached through a selected part.
                            if (assambly != null)
                                foreach (ModelObject stored in new List<ModelObject>(assemblReferences.Values))
                                    if (FindTopAssemblyLoop(stored as Assembly).Identifier.GUID == assambly.Identifier.GUID)
                                        assemblReferences.Remove(stored.Identifier.GUID.ToString());

                        }
                    }
                }
                // The remaining assemblies come after the components in the result order.
                modelObjects.AddRange(assemblReferences.Values);
            }


            if (useNameFilter == true)
            {
                RemoveModelObjectfromFilter(modelObjects);
            }




            return modelObjects;
        }

        /// <summary>
        /// Keeps only selected drawing objects that stand for model objects; the name filter then
        /// checks each one against its model counterpart.
        /// </summary>
        private List<Tekla.Structures.Drawing.ModelObject> GetDrawingObjects()
        {
            DrawingHandler handler = new DrawingHandler();
            DrawingObjectEnumerator enumerator = handler.GetDrawingObjectSelector().GetSelected();
            List<Tekla.Structures.Drawing.ModelObject> drawingObjects = new List<Tekla.Structures.Drawing.ModelObject>();


            while (enumerator.MoveNext())
            {
                // droping some request drawing object types
                if (enumerator.Current is Tekla.Structures.Drawing.ModelObject)
                    drawingObjects.Add(enumerator.Current as Tekla.Structures.Drawing.ModelObject);

            }

            if (useNameFilter == true)
            {
                RemoveDrawingObjectfromFilter(drawingObjects);
            }

            return drawingObjects;
        }
        /// <summary>
        /// Walks up through GetAssembly until there is no parent; for example, sub-assembly S in
        /// assembly A in top assembly T returns T, and an assembly with no parent returns itself.
        /// </summary>
        private static Assembly FindTopAssemblyLoop(Assembly assambly)
        {

            while (true)
            {
                Assembly mainAssambly = assambly.GetAssembly();

                if (mainAssambly == null)
                    return assambly;

                assambly = mainAssambly;
            }
        }
        private void RemoveDrawingObjectfromFilter(List<Tekla.Structures.Drawing.ModelObject> drawingObjects)
        {

            // The loop runs backwards so RemoveAt does not shift entries that are still unchecked;
            // with [a,b,c] where only b fails, i=2 keeps c, i=1 removes b, and i=0 keeps a.
            for (int i = drawingObjects.Count - 1; i > -1; i--)
            {
                // The filter works on model objects, so each drawing object's model identifier is
                // looked up in the model first.
                bool match = Operation.ObjectMatchesToFilter(model.SelectModelObject(drawingObjects[i].ModelIdentifier), FilterName);

                if (match)
                    continue;

                drawingObjects.RemoveAt(i);
            }
        }
        private void RemoveModelObjectfromFilter(List<ModelObject> modelObjects)
        {


            // Same backward removal as the drawing version, so indices that have not yet been
            // visited stay valid.
            for (int i = modelObjects.Count - 1; i > -1; i--)
            {
                bool match = Operation.ObjectMatchesToFilter(modelObjects[i], FilterName);

                if (match)
                    continue;

                modelObjects.RemoveAt(i);
            }
        }

        /// <summary>
        /// Leaves folders unchanged when the option is not found or is empty; otherwise adds each
        /// folder that is not already listed, in option order.
        /// </summary>
        private void AddFoldersFromOption(List<string> folders, string optionName)
        {

            string optionValue = string.Empty;

            if (TeklaStructuresSettings.GetAdvancedOption(optionName, ref optionValue) == false)
                return;

            if (optionValue == string.Empty)
                return;

            // The string resolved for this id is turned into ';' so that one split handles both
            // separators; empty pieces are dropped.
            optionValue = optionValue.Replace(StringResolver.GetString(37423), ";");
            string[] optionFolders = optionValue.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < optionFolders.Length; i++)
            {
                string folder = optionFolders[i];

                if (folders.Contains(folder))
                    continue;

                folders.Add(folder);
            }
        }


        /// <summary>
        /// Does nothing when no model is connected. With reloadFolders, the folder list is rebuilt
        /// from the three options and the selection is reset to "standard"; without it, the cached
        /// folders are rescanned and the current selection is kept.
        /// </summary>
        private void UpdatePluginDataList(bool reloadFolders)
        {
            model = new Model();
            bool isModelConected = model.GetConnectionStatus();

            if (!isModelConected)
                return;

            modelPath = model.GetInfo().ModelPath;

            if (reloadFolders)
            {
                string systemFolders = string.Empty;
                string firmFolders = string.Empty;
                string userFolders = string.Empty;

                TeklaStructuresSettings.GetAdvancedOption("XS_SYSTEM", ref systemFolders);
                TeklaStructuresSettings.GetAdvancedOption("XS_FIRM", ref firmFolders);
                TeklaStructuresSettings.GetAdvancedOption("XS_USER", ref userFolders);

                filterFolders.Clear();
                // Unlike AddFoldersFromOption, this split keeps empty entries; a folder that
                // cannot be listed is skipped by the empty catch in GetValidFilterNames.
                filterFolders.AddRange(systemFolders.Split(new[] { ';' }));
                filterFolders.AddRange(firmFolders.Split(new[] { ';' }));
                filterFolders.AddRange(userFolders.Split(new[] { ';' }));

                cbFilterSelection.Items.Clear();

                cbFilterSelection.Items.AddRange(GetValidFilterNames(filterFolders).ToArray());
                SetSelectedFilterName("standard");
                return;
            }
            else
            {
                // The current choice is saved before Clear so it can be selected again after the
                // refill.
                if (cbFilterSelection.SelectedItem != null)
                    FilterName = cbFilterSelection.SelectedItem.ToString();

                cbFilterSelection.Items.Clear();
            }

            cbFilterSelection.Items.AddRange(GetValidFilterNames(filterFolders).ToArray());
            SetSelectedFilterName(FilterName);



        }

        /// <summary>
        /// Returns filter names as .xml file names without their extension, matched
        /// case-insensitively, gathered from every folder and the model Temp folder, sorted and
        /// with duplicates removed.
        /// </summary>
        private List<string> GetValidFilterNames(List<string> filterFolders)
        {
            List<string> fileHolder = new List<string>();

            // Sorting puts duplicate folders next to each other, so comparing each entry with the
            // next one finds them; this also reorders the caller's list.
            filterFolders.Sort();

            List<string> allWorkFolder = filterFolders;

            for (int i = 0; i < allWorkFolder.Count; i++)
            {
                string folderPath = allWorkFolder[i];

                // removing dub entries 
                {
                    // The last entry is compared with the first; on a single remaining entry next
                    // equals i, so it is kept. For [a,a,b], i=0 removes one a, then a≠b and b≠a
                    // are kept.
                    int next = i + 1;

                    if (next == allWorkFolder.Count)
                        next = 0;

                    if (allWorkFolder[i] == allWorkFolder[next] && i != next)
                    {
                        allWorkFolder.RemoveAt(i);
                        i--;
                        continue;
                    }
                }
                
                // A missing or unreadable folder adds no names and is otherwise ignored.
                try
                {
                    foreach (string fileName in Directory.GetFiles(folderPath))
                    {
                        if (Path.GetExtension(fileName).ToUpper() != ".XML")
                            continue;

                        fileHolder.Add(Path.GetFileNameWithoutExtension(fileName));
                    }
                }
                catch
                {
                }
                
            }


            try
            {
                foreach (string fileName in Directory.GetFiles(modelPath + @"\Temp"))
                {
                    if (Path.GetExtension(fileName).ToUpper() != ".XML")
                        continue;

                    fileHolder.Add(Path.GetFileNameWithoutExtension(fileName));

                }
            }
            catch (Exception)
            {
                
                
            }

            // The same sort-and-compare pass removes names found in more than one folder.
            fileHolder.Sort();
            for (int i = 0; i < fileHolder.Count; i++)
            {
                int next = i + 1;
                if (next == fileHolder.Count)
                    next = 0;

                if (fileHolder[i] == fileHolder[next] && i != next)
                {
                    fileHolder.RemoveAt(i);
                    i--;
                    continue;
                }
            }
            return fileHolder;
        }

        #region Events

        /// <summary>
        /// Senders differ: AllCreationStarted gets this control, BeforePluginCreate the object
        /// about to get a plugin, PluginCreated the inserted plugin, and AllCreationDone an
        /// ArrayList of all inserted plugins.
        /// </summary>
        [Description("All creation done"), Category("pelnovel")]
        public event EventHandler AllCreationDone;
        [Description("All creation started"), Category("pelnovel")]
        public event EventHandler AllCreationStarted;
        [Description("Before plugin will be created"), Category("pelnovel")]
        public event EventHandler BeforePluginCreate;
        [Description("One instance of plugin was created"), Category("pelnovel")]
        public event EventHandler PluginCreated;
        #endregion

        #region Properties
        /// <summary>
        /// filter used to separate drawings
        /// </summary>
        [Description("Used on selected types"), Category("pelnovel"), DefaultValue("standard")]
        public string FilterName
        {
            // Setting the property also pushes the value into the combo box through
            // SetSelectedFilterName.
            set
            {
                switch (value)
                {
                    case null:
                    case "":
                        selectedFilterName = "standard";
                        break;
                    default:
                        selectedFilterName = value;
                        break;
                }
                SetSelectedFilterName(selectedFilterName);
            }
            get
            {
                return selectedFilterName;
            }
        }
        [Description("Plugin name"), Category("pelnovel")]
        public string PluginName { set; get; }

        [Description("ProgressBar on separate line"), Category("pelnovel"), DefaultValue(false)]
        public bool ProgressBarOnSeparateLine
        {
            set
            {
                // Changes which layout row holds the progress panel and the control's height.
                progressBarOnSeparateLine = value;
                UpdatePluginPanelVisability();
            }
            get
            {
                return progressBarOnSeparateLine;
            }
        }

        /// <summary>
        /// Show filter is able disable filtering by selected guided template extension (*.xml).
        /// </summary>
        [Description("Show Filter"), Category("pelnovel"), DefaultValue(true)]
        public bool ShowFilter
        {
            set
            {
                // Besides the combo box's visibility, this flag decides whether GetModelObjects
                // and GetDrawingObjects apply the name filter at all.
                useNameFilter = value;
                UpdatePluginPanelVisability();
            }
            get
            {
                return useNameFilter;
            }
        }

        [Description("Show progress"), Category("pelnovel"), DefaultValue(true)]
        public bool ShowProgress
        {
            set
            {
                showProgress = value;
                UpdatePluginPanelVisability();
            }
            get
            {
                return showProgress;
            }
        }



        /// <summary>
        /// This property defile wheter this plugin is able to craete drawing on Drawing or ModelObjects
        /// or to mixed them togighter. 
        /// </summary>
        public enum ModelObjectTypes
        {
            Beams,
            ContourPlates,
            Assemblies,
            Parts,
            ModelObjects,
            DrawingParts,
            PartComponentAssebly,
        };

        /// <summary>
        /// Selects the drawing branch (DrawingParts) or the model branch on Create, and the type
        /// test in GetModelObjects.
        /// </summary>
        ModelObjectTypes usedOn;
        [Description("Used on selected types"), Category("pelnovel"), DefaultValue(ModelObjectTypes.ModelObjects)]
        public ModelObjectTypes UsedOn
        {
            set
            {
                usedOn = value;
            }
            get
            {
                return usedOn;
            }
        }

        /// <summary>
        /// When set, an object with a part is placed at its solid's centre plus the offset, and one
        /// extra empty input position is added for every object.
        /// </summary>
        private bool useOffset;

        [Description("Position by offset or picked point"), Category("Adv"), DefaultValue(false)]
        public bool UseOffset
        {
            set
            {
                useOffset = value;
            }
            get
            {
                return useOffset;
            }
        }

        private double cordX;
        private double cordY;
        private double cordZ;

        private double stepOverDist;

        private double deltaX;
        private double deltaY;
        private double deltaZ;

        /// <summary>
        /// 0, 1 and 2 step along +X, +Y and +Z; 3, 4 and 5 step along −X, −Y and −Z; any other
        /// value keeps every object on the base position.
        /// </summary>
        private int offsetDirection;

        [Description("Base position of part"), Category("Adv"), DefaultValue(0.0)]
        public double PositionX
        {
            set
            {
                cordX = value;
            }
            get
            {
                return cordX;
            }
        }

        [Description("Base position of part"), Category("Adv"), DefaultValue(0.0)]
        public double PositionY
        {
            set
            {
                cordY = value;
            }
            get
            {
                return cordY;
            }
        }

        [Description("Base position of part"), Category("Adv"), DefaultValue(0.0)]
        public double PositionZ
        {
            set
            {
                cordZ = value;
            }
            get
            {
                return cordZ;
            }
        }

        [Description("Distance between parts"), Category("Adv"), DefaultValue(0.0)]
        public double StepOverDistance
        {
            set
            {
                stepOverDist = value;
            }
            get
            {
                return stepOverDist;
            }
        }

        [Description("Offset position from part"), Category("Adv"), DefaultValue(0.0)]
        public double OffsetX
        {
            set
            {
                deltaX = value;
            }
            get
            {
                return deltaX;
            }
        }

        [Description("Offset position from part"), Category("Adv"), DefaultValue(0.0)]
        public double OffsetY
        {
            set
            {
                deltaY = value;
            }
            get
            {
                return deltaY;
            }
        }
        [Description("Offset position from part"), Category("Adv"), DefaultValue(0.0)]
        public double OffsetZ
        {
            set
            {
                deltaZ = value;
            }
            get
            {
                return deltaZ;
            }
        }
        [Description("Direction of offset"), Category("Adv"), DefaultValue(0.0)]
        public int OffsetDirection
        {
            set
            {
                offsetDirection = value;
            }
            get
            {
                return offsetDirection;
            }
        }
        #endregion



        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>  
        public CreatePluginOnSelectedAdv()
        {
            // Must run before UpdatePluginPanelVisability, which reads the controls and row styles
            // created here.
            InitializeComponent();
            UsedOn = ModelObjectTypes.ModelObjects;
            localizer = new CSLocalization(string.Empty);

            selectedFilterName = "standard";

            filterFolders = new List<string>();
            showProgress = true;
            useNameFilter = true;
            progressBarOnSeparateLine = false;
            UpdatePluginPanelVisability();
        }
        #endregion

        #region Update and set Settings on form visability
        /// <summary>
        /// Sets absolute heights from the filter flag first, then adjusts them for where the
        /// progress panel sits. For example, filter shown with progress inline gives 90, then 60;
        /// filter hidden with progress inline gives 60, then 30.
        /// </summary>
        private void UpdatePluginPanelVisability()
        {
            // visibility of FitlerSwitch and its label
            cbFilterSelection.Visible = useNameFilter;
            label1.Visible = useNameFilter;

            if (useNameFilter)
            {
                tableLayoutPanel1.RowStyles[0].Height = 50;
                tableLayoutPanel1.RowStyles[1].Height = 50;
                MinimumSize = new Size(MinimumSize.Width, 90);
                MaximumSize = new Size(MaximumSize.Width, 90);
                tableLayoutPanel1.Height = 60;
            }
            else
            {
                tableLayoutPanel1.RowStyles[0].Height = 0;
                tableLayoutPanel1.RowStyles[1].Height = 100;
                MinimumSize = new Size(MinimumSize.Width, 60);
                MaximumSize = new Size(MaximumSize.Width, 60);
                tableLayoutPanel1.Height = 30;
            }

            // On a separate line, the progress panel moves to the outer table's second row and the
            // full height is kept; inline, it sits next to the Create button and 30 is taken off
            // the height.
            if (showProgress && progressBarOnSeparateLine)
            {
                tableLayoutPanel1.Controls.Remove(panel1); ;
                tableLayoutPanel2.Controls.Add(panel1, 0, 1);
                MinimumSize = new Size(MinimumSize.Width, MaximumSize.Height);
                MaximumSize = new Size(MaximumSize.Width, MaximumSize.Height);
            }
            else
            {
                tableLayoutPanel2.Controls.Remove(panel1);
                tableLayoutPanel1.Controls.Add(panel1, 1, 1);
                MinimumSize = new Size(MinimumSize.Width, MaximumSize.Height - 30);
                MaximumSize = new Size(MaximumSize.Width, MaximumSize.Height - 30);
            }
        }
        /// <summary>
        /// If assigning the item throws, "standard" is tried instead; if that also throws, the
        /// stored name stays as it was.
        /// </summary>
        private void SetSelectedFilterName(string filterName)
        {
            try
            {
                cbFilterSelection.SelectedItem = filterName;
                selectedFilterName = filterName;

            }
            catch
            {
                try
                {
                    cbFilterSelection.SelectedItem = "standard";
                    selectedFilterName = "standard";
                }
                catch
                {
                }
            }
        }
        #endregion


        #region Visual Handlers
        /// <summary>
        /// Localizes the captions, then fills the filter list with a full folder reload.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            localizer.Localize(this);
            UpdatePluginDataList(true);
        }

        /// <summary>
        /// Works only when the control is hosted on a FormBase. Dialog values are saved to
        /// ".FormData" before any insertion because every plugin loads its attributes from that
        /// file.
        /// </summary>
        void btnCreate_Click(object sender, EventArgs e)
        {
            // check if parent is FormBase
            Form parent = this.ParentForm;
            if (parent != null)
            {
                FormBase parentForm = parent as FormBase;
                if (parentForm != null)
                {
                    model = new Model();
                    lblPartsProcesed.Visible = false;
                    parentForm.SaveValues(".FormData");
                    int createdCount = 0;
                    ArrayList pluginDataList = new ArrayList();


                    if (AllCreationStarted != null)
                        AllCreationStarted(this, new EventArgs());
                    if (UsedOn == ModelObjectTypes.DrawingParts)
                    {
                        var drawList = GetDrawingObjects();

                        // Maximum equals the object count and the value is raised before each
                        // object is handled, so the bar is full once the last object starts.
                        progressPartsProcess.Maximum = drawList.Count;
                        progressPartsProcess.Visible = showProgress;

                        int processedCount = 0;

                        foreach (DrawingObject drawingObject in drawList)
                        {
                            progressPartsProcess.Value = ++processedCount;
                            progressPartsProcess.Update();

                            if (drawingObject != null)
                            {
                                if (BeforePluginCreate != null)
                                    BeforePluginCreate(drawingObject, new EventArgs());
                                PluginPickerInput drawingPickerInput = new PluginPickerInput();
                                drawingPickerInput.Add(new PickerInputObject(drawingObject));

                                // The drawing plugin goes into the view that holds the drawing
                                // object, with that object as its picked input.
                                Tekla.Structures.Drawing.Plugin plugin = new Tekla.Structures.Drawing.Plugin(drawingObject.GetView(), PluginName);
                                plugin.SetPickerInput(drawingPickerInput);
                                plugin.LoadStandardValues(".FormData");
                                plugin.Insert();

                                createdCount++;

                                pluginDataList.Add(plugin);
                                if (PluginCreated != null)
                                    PluginCreated(plugin, new EventArgs());
                            }
                        }
                    }
                    else
                    {
                        var modelObjectsList = GetModelObjects();
                        progressPartsProcess.Maximum = modelObjectsList.Count;
                        progressPartsProcess.Visible = showProgress;

                        int processedCount = 0;

                        Point currentCorrectionPosition = new Point(cordX, cordY, cordZ);

                        // Moves the base point one step against the stepping direction, because
                        // the first object takes the position before it is advanced. With X=1000,
                        // a step of 500 and direction 0, objects get X=500, 1000, 1500.
                        switch (offsetDirection)
                        {
                            case 0:
                                currentCorrectionPosition.X = currentCorrectionPosition.X - StepOverDistance;
                                break;
                            case 1:
                                currentCorrectionPosition.Y = currentCorrectionPosition.Y - StepOverDistance;
                                break;
                            case 2:
                                currentCorrectionPosition.Z = currentCorrectionPosition.Z - StepOverDistance;
                                break;

                            case 3:
                                currentCorrectionPosition.X = currentCorrectionPosition.X + StepOverDistance;
                                break;
                            case 4:
                                currentCorrectionPosition.Y = currentCorrectionPosition.Y + StepOverDistance;
                                break;
                            case 5:
                                currentCorrectionPosition.Z = currentCorrectionPosition.Z + StepOverDistance;
                                break;

                        }

                        foreach (ModelObject modelObject in modelObjectsList)
                        {
                            progressPartsProcess.Value = ++processedCount;
                            progressPartsProcess.Update();

                            if (modelObject != null)
                            {
                                if (BeforePluginCreate != null)
                                    BeforePluginCreate(modelObject, new EventArgs());

                                ComponentInput componentInput = new ComponentInput();
                                Component plugin;

                                #region positionWithOffset
                                // With an offset, each plugin sits at the centre of the part's
                                // solid bounding box plus the offset. For example, min (0,0,0),
                                // max (1000,200,300) and offset (0,0,100) give (500,100,250). The
                                // stepped position is not advanced in this mode. An assembly is
                                // placed by its main part; an object with no part, such as a
                                // component, takes the stepped position.
                                Part solidPart = modelObject is Assembly ? (modelObject as Assembly).GetMainPart() as Part : modelObject as Part;
                                if (useOffset && solidPart != null)
                                {
                                    Point offset = new Point(deltaX, deltaY, deltaZ);
                                    componentInput.AddOneInputPosition(Geo.GetCenterPoint3D((solidPart.GetSolid()).MaximumPoint, solidPart.GetSolid().MinimumPoint) + offset);
                                }
                                else
                                {
                                    componentInput.AddOneInputPosition(currentCorrectionPosition);

                                    #region AddStepOverDistance
                                    // Advanced only after the current position was handed to the
                                    // input, so the next object lands one step further on.
                                    switch (offsetDirection)
                                    {
                                        case 0:
                                            currentCorrectionPosition.X = currentCorrectionPosition.X + stepOverDist;
                                            break;
                                        case 1:
                                            currentCorrectionPosition.Y = currentCorrectionPosition.Y + stepOverDist;
                                            break;
                                        case 2:
                                            currentCorrectionPosition.Z = currentCorrectionPosition.Z + stepOverDist;
                                            break;
                                        case 3:
                                            currentCorrectionPosition.X = currentCorrectionPosition.X - stepOverDist;
                                            break;
                                        case 4:
                                            currentCorrectionPosition.Y = currentCorrectionPosition.Y - stepOverDist;
                                            break;
                                        case 5:
                                            currentCorrectionPosition.Z = currentCorrectionPosition.Z - stepOverDist;
                                            break;
                                    }
                                    #endregion
                                }
                                #endregion

                                // The input order is the placement position, then the object, then
                                // an empty point, then, when useOffset is set, a second empty
                                // point, even if the object had no part and took the stepped
                                // position.
                                componentInput.AddInputObject(modelObject);

                                componentInput.AddOneInputPosition(new Point());
                                if (useOffset)
                                    componentInput.AddOneInputPosition(new Point());

                                plugin = new Tekla.Structures.Model.Component(componentInput) { Name = PluginName, Number = -100000 };

                                // Loads the attributes that the parent form saved just before the
                                // loop.
                                plugin.LoadAttributesFromFile(".FormData");

                                plugin.Insert();

                                createdCount++;

                                pluginDataList.Add(plugin);
                                if (PluginCreated != null)
                                    PluginCreated(plugin, new EventArgs());
                            }
                        }
                    }
                    progressPartsProcess.Visible = false;

                    // The localized message has its {0} placeholder replaced by the number of
                    // plugins inserted.
                    lblPartsProcesed.Text = localizer.GetText("$CS_CreatePluginSelectedOutput").Replace("{0}", createdCount.ToString());
                    lblPartsProcesed.Visible = showProgress;
                    // A single commit after all insertions applies them to the model.
                    model.CommitChanges();
                    // The suffix is built from resolved strings around the parent form's type
                    // name, and only files whose names also contain ".FormData" are deleted.
                    RemoveExtentionFiles(StringResolver.GetString(37477) + this.ParentForm.GetType().Name + StringResolver.GetString(37483), ".FormData");

                    if (AllCreationDone != null)
                        AllCreationDone(pluginDataList, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Each click on the combo box rescans the cached folders, so new filter files appear while
        /// the current selection is kept.
        /// </summary>
        void cbFilterSelection_Click(object sender, EventArgs e)
        {
            UpdatePluginDataList(false);
        }

        void cbFilterSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            FilterName = cbFilterSelection.SelectedItem.ToString();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The outer table has the inner table in row 0 and the progress panel (progress bar plus
        /// result label) in row 1. The inner table holds the filter label at (0,0), the combo box
        /// at (1,0) and the Create button at (0,1).
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCreate = new System.Windows.Forms.Button();
            this.lblPartsProcesed = new System.Windows.Forms.Label();
            this.progressPartsProcess = new System.Windows.Forms.ProgressBar();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cbFilterSelection = new System.Windows.Forms.ComboBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(3, 33);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(174, 23);
            this.btnCreate.TabIndex = 2;
            this.btnCreate.Text = "Create";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // lblPartsProcesed
            // 
            this.lblPartsProcesed.AutoSize = true;
            this.lblPartsProcesed.Location = new System.Drawing.Point(0, 6);
            this.lblPartsProcesed.Name = "lblPartsProcesed";
            this.lblPartsProcesed.Size = new System.Drawing.Size(173, 13);
            this.lblPartsProcesed.TabIndex = 1;
            this.lblPartsProcesed.Text = "$CS_CreatePluginSelectedOutput";
            this.lblPartsProcesed.Visible = false;
            // 
            // progressPartsProcess
            // 
            this.progressPartsProcess.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressPartsProcess.Location = new System.Drawing.Point(0, 0);
            this.progressPartsProcess.Name = "progressPartsProcess";
            this.progressPartsProcess.Size = new System.Drawing.Size(394, 24);
            this.progressPartsProcess.TabIndex = 2;
            this.progressPartsProcess.Visible = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.btnCreate, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 60);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cbFilterSelection);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(183, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(214, 24);
            this.panel2.TabIndex = 1;
            // 
            // cbFilterSelection
            // 
            this.cbFilterSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterSelection.FormattingEnabled = true;
            this.cbFilterSelection.Items.AddRange(new object[] {
            "standard"});
            this.cbFilterSelection.Location = new System.Drawing.Point(25, 2);
            this.cbFilterSelection.Name = "cbFilterSelection";
            this.cbFilterSelection.Size = new System.Drawing.Size(186, 21);
            this.cbFilterSelection.TabIndex = 1;
            this.cbFilterSelection.SelectedIndexChanged += new System.EventHandler(this.cbFilterSelection_SelectedIndexChanged);
            this.cbFilterSelection.Click += new System.EventHandler(this.cbFilterSelection_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(3, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(174, 24);
            this.panel3.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(150, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "$CS_CreatePluginSelectedFilter";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblPartsProcesed);
            this.panel1.Controls.Add(this.progressPartsProcess);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 63);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(394, 24);
            this.panel1.TabIndex = 4;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(400, 90);
            this.tableLayoutPanel2.TabIndex = 4;
            // 
            // CreatePluginOnSelectedAdv
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tableLayoutPanel2);
            this.MinimumSize = new System.Drawing.Size(400, 90);
            this.Name = "CreatePluginOnSelectedAdv";
            this.Size = new System.Drawing.Size(400, 90);
            this.Load += new System.EventHandler(this.OnLoad);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #region helper mathod for cleaning
        /// <summary>
        /// Searches the work folders in order and deletes only the first matching file it finds,
        /// then stops. Missing folders are skipped, and an error in one folder moves the search on
        /// to the next.
        /// </summary>
        private void RemoveExtentionFiles(string fileNameSuffix, string targetExtention)
        {
            foreach (string folder in GetValidWorkFolders())
            {
                try
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(folder);
                    if (directoryInfo.Exists)
                        foreach (FileInfo file in directoryInfo.GetFiles("*" + fileNameSuffix))
                        {
                            if (file.Name.Contains(targetExtention))
                            {
                                file.Delete();
                                return;
                            }

                        }
                }
                catch (Exception)
                {
                    

                }
            }
        }
        #endregion
        #region helper path method
        /// <summary>
        /// The model work folder comes first, so RemoveExtentionFiles searches it before the
        /// XS_SYSTEM, XS_FIRM and XS_USER folders, in that order.
        /// </summary>
        private List<string> GetValidWorkFolders()
        {
            List<string> validDirectoryList = new List<string>();
            validDirectoryList.Add(GetModelWorkFolder());
            AddFoldersFromOption(validDirectoryList, "XS_SYSTEM");
            AddFoldersFromOption(validDirectoryList, "XS_FIRM");
            AddFoldersFromOption(validDirectoryList, "XS_USER");

            return validDirectoryList;
        }
        #endregion
        #region Variables

        // Private helpers
        private bool progressBarOnSeparateLine = false;


        #endregion
    }
}
