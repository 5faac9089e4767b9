/*
 * A Windows Forms options panel that shows and edits two autosampler settings of a Mercury SDT
 * instrument: whether the autosampler is enabled, and whether pans are unloaded at the end of a
 * sequence. The constructor loads the stored values into check boxes, and OnChecked marks a
 * setting as modified whenever its box changes. SaveDataChanges writes back only the modified
 * settings. Handlers on the instrument's Cortex and AutoSampler property changes decide whether
 * the panel is enabled and keep the unload box in step, moving onto the UI thread when needed.
 * These handlers are attached in the constructor and detached in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalroVex.AppCommonContainer;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.InstrumentSupport;
using CalroVex.InstrumentSupport.TrayAndPans;
using CalroVex.InstrumentTriosMercurySDT;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils;

namespace CalroVex.Mercury.SDTUI.Options
{
    public sealed class SdtAutoSamplerOptions : Panel, IOptionsPanel
    {
        public static string panelName = "OptionsAutoSampler";
        private readonly Bitmap _addIcon = new Bitmap(Resources.row_add);
        private readonly Bitmap _deleteIcon = new Bitmap(Resources.table_delete);
        private readonly TriosMercurySdtInstrument _triosSDTInstrument;
        private readonly Dictionary<MercuryPanTypesEnum, string> panTypeDictionary = new Dictionary<MercuryPanTypesEnum, string>();
        /// <summary>
        /// Set by OnChecked when the enable box changes and cleared after each load from the
        /// instrument; SaveDataChanges writes the enable setting only while it is true.
        /// </summary>
        private bool _enableAutoSamplerModified;
        private IMercuryInstrument _mercuryInstrument;
        /// <summary>
        /// Set by OnChecked when the unload box changes; SaveDataChanges writes the unload setting
        /// only while it is true.
        /// </summary>
        private bool _unloadPanModified;
        private IContainer components;
        private CheckBox chkEnableAutosamplerLid;
        private CheckBox chkHaltResumeOnError;
        private Button btnApply;
        private OptionsBorderBox optionsBorderBox2;
        private ToolTip toolTip1;
        private Label DisabledLabel;
        private OptionsBorderBox optionsBorderBox1;
        private CheckBox chkUnloadPans;

        /// <inheritdoc/>
        public SdtAutoSamplerOptions(IInstrument instrument)
        {
            InitializeComponent();
            // The as cast yields null for any other instrument type, and the setup block below is
            // then skipped.
            _triosSDTInstrument = instrument as TriosMercurySdtInstrument;
            if (_triosSDTInstrument != null)
            {
                _mercuryInstrument = _triosSDTInstrument.TheMercuryInstrument;

                SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
                Dock = DockStyle.Fill;
                Visible = true;
                chkEnableAutosamplerLid.Enabled = true;
                // The halt-and-resume box is always left disabled.
                chkHaltResumeOnError.Enabled = false;
                chkUnloadPans.Checked = _mercuryInstrument.Cortex.UnloadPansEndOfSequence;
                // Attached only after the stored value has been loaded, so that loading it does
                // not set _unloadPanModified.
                chkUnloadPans.CheckedChanged += new EventHandler(OnChecked);
                // Set after InitializeComponent wired OnChecked to this box, so the flag that loading
                // the stored state raises is cleared.
                chkEnableAutosamplerLid.Checked = _triosSDTInstrument.TheMercuryInstrument.AutoSampler.IsEnabled;
                _enableAutoSamplerModified = false;
            }

            // Sets the starting enabled state before any property-change events arrive.
            SetEnabled();
            _mercuryInstrument.Cortex.PropertyChanged += CortexOnPropertyChanged;
            _mercuryInstrument.AutoSampler.PropertyChanged += AutoSamplerOnPropertyChanged;
        }

        private void AutoSamplerOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only IsOnline matters here, because the panel's enabled state depends on that value
            // and on the Cortex busy flag.
            if (propertyChangedEventArgs.PropertyName == nameof(IMercuryNodeBase.IsOnline))
                SetEnabled();
        }

        private void ChkOpenFurnaceOnCheckedChanged(object sender, EventArgs eventArgs)
        {
        }

        private void CortexOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "InstrumentIsBusy")
                SetEnabled();
            // Keeps the box in step with the stored value, on the thread that owns it; the
            // assignment raises CheckedChanged, so the option is then treated as modified.
            if (propertyChangedEventArgs.PropertyName == "UnloadPansEndOfSequence")
            {
                if (InvokeRequired)
                    BeginInvoke(new MethodInvoker(() => chkUnloadPans.Checked = _mercuryInstrument.Cortex.UnloadPansEndOfSequence));
                else
                    chkUnloadPans.Checked = _mercuryInstrument.Cortex.UnloadPansEndOfSequence;
            }
        }

        /// <summary>
        /// Re-enables the enable box and reloads it from the instrument, unless the user has made a
        /// change that is not yet saved.
        /// </summary>
        private void UpdateAutoSamplerCheckBox()
        {
            chkEnableAutosamplerLid.Enabled = true;
            if (!_enableAutoSamplerModified)
            {
                chkEnableAutosamplerLid.Checked = _mercuryInstrument.AutoSampler.IsEnabled;
                // Clears the flag that the assignment raises through OnChecked.
                _enableAutoSamplerModified = false;
            }
        }

        /// <summary>
        /// Runs on every visibility change, each time showing the instrument's stored state in the
        /// enable box unless the user has changed it and not yet saved.
        /// </summary>
        private void OptionAutoSampler_VisibleChanged(object sender, EventArgs e)
        {
            UpdateAutoSamplerCheckBox();
        }

        /// <summary>
        /// Enables the whole panel only when the autosampler is online and the instrument is not
        /// busy; for example, online but busy gives false. Property events may arrive off the UI
        /// thread, so the work is then posted with BeginInvoke and runs later rather than inline.
        /// </summary>
        private void SetEnabled()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() =>
                {
                    Enabled = (_mercuryInstrument.AutoSampler.IsOnline
                               && !_mercuryInstrument.Cortex.InstrumentIsBusy);
                }));
            else
                Enabled = (_mercuryInstrument.AutoSampler.IsOnline
                           && !_mercuryInstrument.Cortex.InstrumentIsBusy);
        }

        /// <inheritdoc />
        public bool SaveDataChanges(bool allPanelsBeforeSucceeded)
        {
            // Settings whose boxes were not changed keep their stored instrument values.
            if (_enableAutoSamplerModified)
                _triosSDTInstrument.TheMercuryInstrument.AutoSampler.IsEnabled = chkEnableAutosamplerLid.Checked;
            if (_unloadPanModified)
                _mercuryInstrument.Cortex.UnloadPansEndOfSequence = chkUnloadPans.Checked;
            // Returns true whatever allPanelsBeforeSucceeded is.
            return true;
        }

        /// <inheritdoc />
        public Control ParentControl { get; set; }

        /// <inheritdoc />
        public string PanelName => panelName;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
                // The panel owns these bitmaps, so it releases them here.
                _addIcon.Dispose();
                _deleteIcon.Dispose();
                // Detaching the handlers stops instrument events from reaching a disposed panel.
                _mercuryInstrument.Cortex.PropertyChanged -= CortexOnPropertyChanged;
                _mercuryInstrument.AutoSampler.PropertyChanged -= AutoSamplerOnPropertyChanged;
            }

            base.Dispose(disposing);
        }

        private void OnChecked(object sender, EventArgs e)
        {
            // Dispatches on the control's Name, which InitializeComponent sets; a sender with any
            // other name falls through and changes nothing.
            switch ((sender as CheckBox).Name)
            {
                case "chkEnableAutosamplerLid":
                    _enableAutoSamplerModified = true;
                    break;
                case "chkUnloadPans":
                    _unloadPanModified = true;
                    break;
            }
        }

        /// <summary>
        /// Builds the controls, applies their localized resources, and wires the enable box's
        /// CheckedChanged and the panel's VisibleChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SdtAutoSamplerOptions));
            chkEnableAutosamplerLid = new CheckBox();
            chkHaltResumeOnError = new CheckBox();
            btnApply = new Button();
            optionsBorderBox2 = new OptionsBorderBox();
            toolTip1 = new ToolTip(components);
            DisabledLabel = new Label();
            optionsBorderBox1 = new OptionsBorderBox();
            chkUnloadPans = new CheckBox();
            SuspendLayout();
            // 
            // chkEnableAutosamplerLid
            // 
            resources.ApplyResources(chkEnableAutosamplerLid, "chkEnableAutosamplerLid");
            chkEnableAutosamplerLid.Name = "chkEnableAutosamplerLid";
            chkEnableAutosamplerLid.UseVisualStyleBackColor = true;
            chkEnableAutosamplerLid.CheckedChanged += new EventHandler(OnChecked);
            // 
            // chkHaltResumeOnError
            // 
            resources.ApplyResources(chkHaltResumeOnError, "chkHaltResumeOnError");
            chkHaltResumeOnError.Name = "chkHaltResumeOnError";
            chkHaltResumeOnError.UseVisualStyleBackColor = true;
            // 
            // btnApply
            // 
            resources.ApplyResources(btnApply, "btnApply");
            btnApply.Name = "btnApply";
            btnApply.UseVisualStyleBackColor = true;
            // 
            // optionsBorderBox2
            // 
            resources.ApplyResources(optionsBorderBox2, "optionsBorderBox2");
            optionsBorderBox2.BackColor = SystemColors.Window;
            optionsBorderBox2.Name = "optionsBorderBox2";
            optionsBorderBox2.TabStop = false;
            // 
            // DisabledLabel
            // 
            resources.ApplyResources(DisabledLabel, "DisabledLabel");
            DisabledLabel.Name = "DisabledLabel";
            // 
            // optionsBorderBox1
            // 
            resources.ApplyResources(optionsBorderBox1, "optionsBorderBox1");
            optionsBorderBox1.BackColor = SystemColors.Window;
            optionsBorderBox1.Name = "optionsBorderBox1";
            optionsBorderBox1.TabStop = false;
            // 
            // chkUnloadPans
            // 
            resources.ApplyResources(chkUnloadPans, "chkUnloadPans");
            chkUnloadPans.Name = "chkUnloadPans";
            chkUnloadPans.UseVisualStyleBackColor = true;
            // 
            // SdtAutoSamplerOptions
            // 
            BackColor = SystemColors.Window;
            resources.ApplyResources(this, "$this");
            Controls.Add(optionsBorderBox1);
            Controls.Add(chkUnloadPans);
            Controls.Add(DisabledLabel);
            Controls.Add(chkEnableAutosamplerLid);
            Controls.Add(optionsBorderBox2);
            Controls.Add(chkHaltResumeOnError);
            Controls.Add(btnApply);
            Name = "SdtAutoSamplerOptions";
            VisibleChanged += new EventHandler(OptionAutoSampler_VisibleChanged);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
