using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using CalroVex.Utils;

namespace CalroVex.Mercury.SDTUI.CalibrationDocuments.HeatFlowCal
{
    // Summary:
    //     Used to display a heat flow calibration document as its view.
    [SuppressMessage("Microsoft.Design", "CA1052:StaticHolderTypesShouldBeSealed")]
    public partial class SdtHeatFlowCalView : UserControl, INotifyPropertyChanged
    {
        private SdtHeatFlowCalViewModel _viewModel;

        public SdtHeatFlowCalViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }

            set
            {
                _viewModel = value;
                // The name must match the property exactly, or bindings on ViewModel are not
                // refreshed. It is raised even when the same object is set again.
                OnPropertyChanged("ViewModel");
            }
        }

        // Summary:
        //     Constructor.
        public SdtHeatFlowCalView(IAppDoc doc)
        {
            // No handler is attached yet, so this notice reaches nobody. Bindings made by
            // InitializeComponent read the value directly.
            ViewModel = new SdtHeatFlowCalViewModel(doc);
            
            // Initialize the viewmodel first, then the xaml file
            InitializeComponent();
        }

        // Summary:
        //     IPropertyChanged interface implementation has to raise this event when
        //     a property has changed.
        public event PropertyChangedEventHandler PropertyChanged;

        // Summary:
        //     This callback function will be called whenever a property is changed.
        //
        // Parameters:
        //   propertyName:
        //     property name to be changed.
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy stops a handler removed on another thread between the check and the
            // call from causing a null dereference.
            PropertyChangedEventHandler propertyChangedEvent = PropertyChanged;
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
